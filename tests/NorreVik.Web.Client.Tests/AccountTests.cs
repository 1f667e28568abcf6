/*
 * Drives the account pages and services against the in-memory Store and checks the results in
 * client storage, navigation and authentication state. Each test signs in or opens a page, acts on
 * the rendered markup, and then compares what it finds with Store's users, reset numbers, refresh
 * tokens and logged mails. The two token tests overwrite the stored "token" entry with a hand-made
 * JWT. This exercises the client's refresh path and its sign-out path without a real expiry or a
 * server-side rejection having to happen first.
 */
using System.IdentityModel.Tokens.Jwt;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class AccountTests : ShopTestContext
    {
        /// <summary>
        /// Blocks on the registered AuthenticationStateProvider with .Result and is true only when
        /// the current principal's identity is authenticated.
        /// </summary>
        private bool SignedIn() =>
            Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync().Result.User.Identity!.IsAuthenticated;

        [Fact]
        public void SignInKeepsTheTokensAndUserIdOrSaysTheCredentialsAreInvalid()
        {
            // A wrong password must leave storage empty and the user signed out, so nothing from a
            // failed attempt is kept.
            var page = SignIn("wrong-password");
            page.WaitForAssertion(() => Assert.Contains("Invalid email or password", page.Markup));
            Assert.Empty(Storage);
            Assert.False(SignedIn());

            // The successful sign-in must go to /shop and write four entries that agree with what
            // Store issued for this email.
            SignIn();

            Assert.EndsWith("/shop", Navigation.Uri);
            Assert.Equal(ShopperEmail, Stored<string>("email"));
            Assert.Equal(1, Stored<int>("userId"));
            Assert.Equal(Store.RefreshTokens[ShopperEmail], Stored<string>("refreshToken"));
            // The token is read without validating it, and its "userid" claim must carry the same
            // id 1 as the stored userId.
            Assert.Equal("1", new JwtSecurityTokenHandler().ReadJwtToken(Stored<string>("token")).Claims.First(c => c.Type == "userid").Value);
            Assert.True(SignedIn());
        }

        /// <summary>
        /// The same link is pressed three times: with no email, with an unknown email, and with the
        /// shopper's email. Only the last press may send mail.
        /// </summary>
        [Fact]
        public void ForgottenPasswordAsksForTheEmailThenMailsTheResetLink()
        {
            var page = Open("/login");
            Press(page, "a.txt2");
            page.WaitForAssertion(() => Assert.Contains("Please enter your email address first.", page.Markup));

            Enter(page, "#Email", "nobody@example.com");
            Press(page, "a.txt2");
            page.WaitForAssertion(() => Assert.Contains("No account was found for nobody@example.com", page.Markup));

            Enter(page, "#Email", ShopperEmail);
            Press(page, "a.txt2");
            page.WaitForAssertion(() => Assert.Contains("has been sent to " + ShopperEmail, page.Markup));
            // The link ends with the reset number Store drew for this email, so the mail and the
            // stored number must agree. Assert.Single also shows that the two earlier presses sent
            // nothing.
            Assert.Contains($"link=http://localhost:5000/Passwordreset/{ShopperEmail}/{Store.ResetNumbers[ShopperEmail]}", Assert.Single(Store.Mails));
        }

        /// <summary>
        /// The first submit reuses the shopper's existing email and must be refused. Only after the
        /// email changes does the same form create the user and lead to /login.
        /// </summary>
        [Fact]
        public void RegisterAddsANewUserAndRefusesATakenEmail()
        {
            var page = Open("/Register");
            Enter(page, "#Firstname", "Bo");
            Enter(page, "#Lastname", "Sample");
            Enter(page, "#Email", ShopperEmail);
            Enter(page, "#Password", "Hood-2027");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.Contains("This email can't be used", page.Markup));

            Enter(page, "#Email", "bo@example.com");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
            Assert.Equal("Sample", Store.Users.Single(u => u.Email == "bo@example.com").Lastname);
            // Signing in with the new password shows that registration stored a usable password,
            // not just the user row.
            SignIn("Hood-2027", "bo@example.com");
            Assert.EndsWith("/shop", Navigation.Uri);
        }

        [Fact]
        public async Task AccountSidebarShowsTheSignedInUserAndSignsOut()
        {
            var page = Open("/Faqs");
            Assert.NotNull(page.Find("#accountsidebar a[href='/login']"));
            // The signed-out render is disposed before signing in, so the second Open builds a new
            // page with the new authentication state.
            await DisposeComponentsAsync();
            SignIn();

            page = Open("/Faqs");
            Press(page, ".right-top-bar a[href='']");
            // Pressing the top-bar link must call the JS function "accountsidebar" with the
            // sidebar's selector as its only argument.
            page.WaitForAssertion(() => Assert.Equal("#accountsidebar", JSInterop.VerifyInvoke("accountsidebar").Arguments.Single()));
            Assert.Contains(ShopperEmail, page.Find("#accountsidebar").TextContent);
            Act(page, () => page.FindAll("#accountsidebar a").Single(a => a.TextContent == "My Addresses").Click());
            page.WaitForAssertion(() => Assert.EndsWith("/Addresses/1", Navigation.Uri));

            Act(page, () => page.FindAll("#accountsidebar a").Single(a => a.TextContent == "Sign out").Click());
            page.WaitForAssertion(() => Assert.NotNull(page.Find("#accountsidebar a[href='/Register']")));
            // Signing out must remove every one of the four entries that sign-in wrote.
            Assert.Empty(Storage.Keys.Intersect(new[] { "token", "refreshToken", "email", "userId" }));
        }

        [Fact]
        public async Task AnExpiredTokenIsRefreshedBeforeEachRequestOfAPage()
        {
            SignIn();
            // An order is saved first so that /MyOrders has a row, MR-1, to show once the refresh
            // has happened.
            await Services.GetRequiredService<IOrderViewModels>().SaveOrder(new() { UserId = 1, AddressId = 1, Total = 10m, OrderLines = new() });
            // The token is unsigned and both its notBefore and its expiry lie in the past, so any
            // expiry check treats it as expired.
            var expired = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new System.Security.Claims.Claim("email", ShopperEmail) },
                notBefore: DateTime.UtcNow.AddHours(-2), expires: DateTime.UtcNow.AddHours(-1)));
            Storage["token"] = System.Text.Json.JsonSerializer.Serialize(expired);

            // The layout's menus and the page's orders are requested at once, each after a refresh.
            var page = Open("/MyOrders");

            page.WaitForAssertion(() => Assert.Equal("MR-1", page.Find(".table_row .column-1").TextContent));
            // One menu link per sub-category shows that the layout's own request also succeeded
            // after the refresh.
            Assert.Equal(Store.SubCategories.Count, page.FindAll("#mainmenus a[href^='/shop/']").Count);
            Assert.True(new JwtSecurityTokenHandler().ReadJwtToken(Stored<string>("token")).ValidTo > DateTime.UtcNow);
            // The refresh token itself is not replaced by the refresh.
            Assert.Equal(Store.RefreshTokens[ShopperEmail], Stored<string>("refreshToken"));
        }

        [Fact]
        public async Task AnUnauthorizedAnswerSignsTheUserOut()
        {
            SignIn();
            // This token has not expired, so nothing prompts a refresh before it is sent, and it
            // carries no signature.
            var forged = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new System.Security.Claims.Claim("email", ShopperEmail) },
                expires: DateTime.UtcNow.AddHours(1)));
            Storage["token"] = System.Text.Json.JsonSerializer.Serialize(forged);

            // The address call returns null for the unauthorized answer, and the same call must
            // also clear the token and sign the user out.
            Assert.Null(await Services.GetRequiredService<IAddressViewModels>().GetAllAddress(1));

            Assert.False(Storage.ContainsKey("token"));
            Assert.False(SignedIn());
        }

        [Fact]
        public async Task PasswordResetChecksTheRulesAndTheNumberThenSetsTheNewPassword()
        {
            // Drawing a reset number through the user service records it in Store.ResetNumbers,
            // and the test later reads it back as the valid code.
            await Services.GetRequiredService<IUserViewModels>().SendResetEmail(new() { Email = ShopperEmail });
            var number = Store.ResetNumbers[ShopperEmail];

            // A non-numeric code is refused even though both password fields are valid and match.
            // In this page #Email is the confirmation field, as the mismatch message further down
            // shows.
            var page = Open($"/Passwordreset/{ShopperEmail}/code");
            Enter(page, "#Password", "Gown-2027");
            Enter(page, "#Email", "Gown-2027");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.Contains("Password could not be reset", page.Markup));
            await DisposeComponentsAsync();

            // number + 1 is a well-formed but wrong code. The form first flags both empty fields
            // (two messages) and then the mismatch. Only a valid matching pair reaches the check
            // of the number, which reports it as expired.
            page = Open($"/Passwordreset/{ShopperEmail}/{number + 1}");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".validation-message").Count));
            Enter(page, "#Password", "Gown-2027");
            Enter(page, "#Email", "Gown-2028");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.Contains("'ConfirmNewPassword' and 'NewPassword' do not match.", page.Find(".validation-message").TextContent));

            Enter(page, "#Email", "Gown-2027");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.Contains("Reset OTP has been expired", page.Markup));
            await DisposeComponentsAsync();

            // With the right number, a password with no upper case letter is still refused by the
            // password rules before the valid one is accepted.
            page = Open($"/Passwordreset/{ShopperEmail}/{number}");
            Enter(page, "#Password", "gown2027");
            Enter(page, "#Email", "gown2027");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.Contains("Password should contain at least one upper case letter.", page.Markup));

            Enter(page, "#Password", "Gown-2027");
            Enter(page, "#Email", "Gown-2027");
            Submit(page, "form");
            page.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
            SignIn("Gown-2027");
            Assert.EndsWith("/shop", Navigation.Uri);
        }
    }
}
