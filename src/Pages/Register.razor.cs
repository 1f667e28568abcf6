/*
 * Save hands NewUser to SaveUser. On false it shows an error and stays; on true it goes to the
 * login page.
 */
using NorsaTix.API.Models;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;

namespace NorreVik.Web.Client.Pages
{
    [Layout(typeof(NorreVik.Web.Client.Layout.LoginLayout))]

    [Route("/Register")]
    public partial class Register : ComponentBase
    {
        [Inject] public IUserViewModels userViewModels { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        public UserModel NewUser = new UserModel();
        public string ErrorMessage = "";

        private async Task Save()
        {
            if (!await userViewModels.SaveUser(NewUser))
            {
                ErrorMessage = "This email can't be used, please try another.";
                return;
            }
            _navigationManager.NavigateTo("/login");
        }
    }
}
