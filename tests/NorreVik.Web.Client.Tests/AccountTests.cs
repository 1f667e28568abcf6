using System.IdentityModel.Tokens.Jwt;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class AccountTests : ShopTestContext
    {
        private bool SignedIn() =>
            Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync().Result.User.Identity!.IsAuthenticated;

        [Fact]
        public void SignInKeepsTheTokensAndUserIdOrSaysTheCredentialsAreInvalid()
        {
            var page = SignIn("wrong-password");
            page.WaitForAssertion(() => Assert.Contains("Invalid email or password", page.Markup));
            Assert.Empty(Storage);
            Assert.False(SignedIn());

            SignIn();

            Assert.EndsWith("/shop", Navigation.Uri);
            Assert.Equal(ShopperEmail, Stored<string>("email"));
            Assert.Equal(1, Stored<int>("userId"));
            Assert.Equal(Store.RefreshTokens[ShopperEmail], Stored<string>("refreshToken"));
            Assert.Equal("1", new JwtSecurityTokenHandler().ReadJwtToken(Stored<string>("token")).Claims.First(c => c.Type == "userid").Value);
            Assert.True(SignedIn());
        }

        [Fact]
        public void ForgottenPasswordAsksForTheEmailThenMailsTheResetLink()
        {
            var page = Open("/login");
            page.Find("a.txt2").Click();
            page.WaitForAssertion(() => Assert.Contains("Please enter your email address first.", page.Markup));

            page.Find("#Email").Change("nobody@example.com");
            page.Find("a.txt2").Click();
            page.WaitForAssertion(() => Assert.Contains("No account was found for nobody@example.com", page.Markup));

            page.Find("#Email").Change(ShopperEmail);
            page.Find("a.txt2").Click();
            page.WaitForAssertion(() => Assert.Contains("has been sent to " + ShopperEmail, page.Markup));
            Assert.Contains($"link=http://localhost:5000/Passwordreset/{ShopperEmail}/{Store.ResetNumbers[ShopperEmail]}", Assert.Single(Store.Mails));
        }

        [Fact]
        public void RegisterAddsANewUserAndRefusesATakenEmail()
        {
            var page = Open("/Register");
            page.Find("#Firstname").Change("Bo");
            page.Find("#Lastname").Change("Sample");
            page.Find("#Email").Change(ShopperEmail);
            page.Find("#Password").Change("Hood-2027");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.Contains("This email can't be used", page.Markup));

            page.Find("#Email").Change("bo@example.com");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
            Assert.Equal("Sample", Store.Users.Single(u => u.Email == "bo@example.com").Lastname);
            SignIn("Hood-2027", "bo@example.com");
            Assert.EndsWith("/shop", Navigation.Uri);
        }

        [Fact]
        public void AccountSidebarShowsTheSignedInUserAndSignsOut()
        {
            var page = Open("/Faqs");
            Assert.NotNull(page.Find("#accountsidebar a[href='/login']"));
            DisposeComponentsAsync().Wait();
            SignIn();

            page = Open("/Faqs");
            page.Find(".right-top-bar a[href='']").Click();
            page.WaitForAssertion(() => Assert.Equal("#accountsidebar", JSInterop.VerifyInvoke("accountsidebar").Arguments.Single()));
            Assert.Contains(ShopperEmail, page.Find("#accountsidebar").TextContent);
            page.FindAll("#accountsidebar a").Single(a => a.TextContent == "My Addresses").Click();
            page.WaitForAssertion(() => Assert.EndsWith("/Addresses/1", Navigation.Uri));

            page.FindAll("#accountsidebar a").Single(a => a.TextContent == "Sign out").Click();
            page.WaitForAssertion(() => Assert.NotNull(page.Find("#accountsidebar a[href='/Register']")));
            Assert.Empty(Storage.Keys.Intersect(new[] { "token", "refreshToken", "email", "userId" }));
        }

        [Fact]
        public void AnExpiredTokenIsRefreshedBeforeTheRequest()
        {
            SignIn();
            var expired = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new System.Security.Claims.Claim("email", ShopperEmail) },
                notBefore: DateTime.UtcNow.AddHours(-2), expires: DateTime.UtcNow.AddHours(-1)));
            Storage["token"] = System.Text.Json.JsonSerializer.Serialize(expired);

            var addresses = Services.GetRequiredService<IAddressViewModels>().GetAllAddress(1).Result;

            Assert.Equal("1 Sample Street", Assert.Single(addresses).Addressline1);
            Assert.NotEqual(expired, Stored<string>("token"));
            Assert.Equal(Store.RefreshTokens[ShopperEmail], Stored<string>("refreshToken"));
        }

        [Fact]
        public void AnUnauthorizedAnswerSignsTheUserOut()
        {
            SignIn();
            var forged = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new System.Security.Claims.Claim("email", ShopperEmail) },
                expires: DateTime.UtcNow.AddHours(1)));
            Storage["token"] = System.Text.Json.JsonSerializer.Serialize(forged);

            Assert.Null(Services.GetRequiredService<IAddressViewModels>().GetAllAddress(1).Result);

            Assert.False(Storage.ContainsKey("token"));
            Assert.False(SignedIn());
        }

        [Fact]
        public void PasswordResetChecksTheRulesAndTheNumberThenSetsTheNewPassword()
        {
            Services.GetRequiredService<IUserViewModels>().SendResetEmail(new() { Email = ShopperEmail }).Wait();
            var number = Store.ResetNumbers[ShopperEmail];

            var page = Open($"/Passwordreset/{ShopperEmail}/{number + 1}");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".validation-message").Count));
            page.Find("#Password").Change("Gown-2027");
            page.Find("#Email").Change("Gown-2028");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.Contains("'ConfirmNewPassword' and 'NewPassword' do not match.", page.Find(".validation-message").TextContent));

            page.Find("#Email").Change("Gown-2027");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.Contains("Reset OTP has been expired", page.Markup));
            DisposeComponentsAsync().Wait();

            page = Open($"/Passwordreset/{ShopperEmail}/{number}");
            page.Find("#Password").Change("gown2027");
            page.Find("#Email").Change("gown2027");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.Contains("Password should contain at least one upper case letter.", page.Markup));

            page.Find("#Password").Change("Gown-2027");
            page.Find("#Email").Change("Gown-2027");
            page.Find("form").Submit();
            page.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
            SignIn("Gown-2027");
            Assert.EndsWith("/shop", Navigation.Uri);
        }
    }
}
