using Microsoft.AspNetCore.Components;

namespace NorreVik.Web.Client.Pages
{
    [Route("/")]
    [Route("/home")]
    public partial class Home : ComponentBase
    {
    }
}
