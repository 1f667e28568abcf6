/*
 * SignIn sends the form's Credentials to LoginAsync. With a token, it stores four keys, tells the
 * authentication provider and goes to the shop. These are the same keys the provider's sign-out
 * removes. The token must be stored before the provider is told, because the provider's later
 * state reads "token" from local storage. ForgotPassword reuses the email typed into the same
 * form.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace NorreVik.Web.Client.Pages
{
    [Layout(typeof(NorreVik.Web.Client.Layout.LoginLayout))]

    [Route("/login")]
    public partial class Login : ComponentBase
    {
        [Inject] public IUserViewModels userViewModels { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private ILocalStorageService _localStorageService { get; set; }
        [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        public UserModel Credentials = new UserModel();
        public string Message = "";

        /// <summary>
        /// Keeps the token, refresh token, email and user id where ApiClient and the pages read
        /// them, then goes to the shop.
        /// </summary>
        private async Task SignIn()
        {
            var user = await userViewModels.LoginAsync(Credentials);
            // A null user and an empty token give the same message, so a wrong password and an
            // unknown email look alike.
            if (string.IsNullOrEmpty(user?.Token))
            {
                Message = "Invalid email or password";
                return;
            }
            await _localStorageService.SetItemAsync("token", user.Token);
            await _localStorageService.SetItemAsync("refreshToken", user.RefreshToken);
            await _localStorageService.SetItemAsync("email", user.Email);
            await _localStorageService.SetItemAsync("userId", user.UserId);
            ((CustomAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsAuthenticated(user.Token);
            _navigationManager.NavigateTo("/shop");
        }

        private async Task ForgotPassword()
        {
            // A blank email is caught before any request is sent.
            if (string.IsNullOrWhiteSpace(Credentials.Email))
            {
                Message = "Please enter your email address first.";
                return;
            }
            var sent = await userViewModels.SendResetEmail(new ResetPasswordModel { Email = Credentials.Email });
            // The service's false is shown as no account for that email.
            Message = sent ? "A link to reset your password has been sent to " + Credentials.Email : "No account was found for " + Credentials.Email;
        }
    }
}
