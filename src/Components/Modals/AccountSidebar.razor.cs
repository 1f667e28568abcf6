using Blazored.LocalStorage;
using NorreVik.Web.Client.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace NorreVik.Web.Client.Components.Modals
{
    /// <summary>
    /// The account panel that My Account opens through the accountsidebar script; its links close
    /// it through the js-hide-sidebar handler.
    /// </summary>
    public partial class AccountSidebar : ComponentBase
    {
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private ILocalStorageService _localStorageService { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        private async Task GotoAddresses()
        {
            var userId = await _localStorageService.GetItemAsync<int>("userId");
            _navigationManager.NavigateTo("/Addresses/" + userId);
        }

        private async Task SignOut()
        {
            await ((CustomAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsLoggedOut();
        }
    }
}
