using Microsoft.AspNetCore.Components;

namespace NorreVik.Web.Client.Pages
{
    [Route("/Contact")]
    public partial class Contact : ComponentBase
    {
    }
}
