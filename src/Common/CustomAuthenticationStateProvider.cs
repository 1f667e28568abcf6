using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace NorreVik.Web.Client.Common
{
    /// <summary>
    /// The user is signed in while local storage holds a token; the user is read from the token's
    /// claims, with the email as the name.
    /// </summary>
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly ILocalStorageService _localStorageService;
        private static readonly AuthenticationState Anonymous = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));

        public CustomAuthenticationStateProvider(ILocalStorageService localStorageService)
        {
            _localStorageService = localStorageService;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var token = await _localStorageService.GetItemAsync<string>("token");
            return string.IsNullOrEmpty(token) ? Anonymous : new AuthenticationState(ReadUser(token));
        }

        public void MarkUserAsAuthenticated(string token)
        {
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(ReadUser(token))));
        }

        /// <summary>
        /// Removes the keys the sign-in stored, then tells the app the user is signed out.
        /// </summary>
        public async Task MarkUserAsLoggedOut()
        {
            await _localStorageService.RemoveItemsAsync(new[] { "token", "refreshToken", "email", "userId" });
            NotifyAuthenticationStateChanged(Task.FromResult(Anonymous));
        }

        private static ClaimsPrincipal ReadUser(string token) =>
            new ClaimsPrincipal(new ClaimsIdentity(new JwtSecurityTokenHandler().ReadJwtToken(token).Claims, "jwt", "email", "role"));
    }
}
