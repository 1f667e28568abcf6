/*
 * Resets a user's password from a link whose route carries the email and a numeric code. Reset
 * first checks the new password against local rules through ValidatePassword. Only then does it
 * ask the user view model to verify the email and code pair, submit the reset, and navigate to the
 * login page. Any failure leaves a message in ErrorMessage.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Serilog;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace NorreVik.Web.Client.Pages
{
    [Layout(typeof(NorreVik.Web.Client.Layout.LoginLayout))]

    [Route("/Passwordreset/{email}/{id}")]
    public partial class PasswordReset : ComponentBase
    {
        [Parameter] public string email { get; set; }
        [Parameter] public string id { get; set; }
        [Inject] public IUserViewModels userViewModels { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        /// <summary>
        /// Reset copies the route email into this model before sending it, so the model's Email is
        /// always taken from the link.
        /// </summary>
        public ResetPasswordModel ResetPassword = new ResetPasswordModel();
        public string ErrorMessage = "";

        protected override async Task OnInitializedAsync()
        {
            ResetPassword = new ResetPasswordModel();
        }

        private async Task Reset()
        {
            try
            {
                // An empty result means every rule passed. An empty or whitespace password throws
                // instead, and the catch below turns that into the generic reset message.
                var validateResult = ValidatePassword(ResetPassword.NewPassword);
                if (validateResult != string.Empty)
                {
                    ErrorMessage = validateResult;
                    return;
                }

                ResetPassword.Email = email;
                RandomNumberModel otpdata = new RandomNumberModel();
                otpdata.Email = email;
                // The route id must be an integer string; a non-numeric or out-of-range value
                // throws here and ends in the catch.
                otpdata.RandomNumber = Convert.ToInt32(id);
                var validOtp = await userViewModels.VerifyEmail(otpdata);
                // The code is verified before the reset is sent, so a link that fails verification
                // never reaches ResetPassword.
                if (!validOtp) { ErrorMessage = "Reset OTP has been expired"; return; }
                if (!await userViewModels.ResetPassword(ResetPassword)) { ErrorMessage = "Password could not be reset, please try again."; return; }
                _navigationManager.NavigateTo("/login", false, false);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                Log.Error(ex.Message);
                ErrorMessage = "Password could not be reset, please try again.";
            }
        }

        private async Task LocationChange(string path)
        {
            _navigationManager.NavigateTo(path, false, false);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so the user sees one message
        /// at a time. For example, "abcdefgh" fails the upper-case check, while "Abcdefgh" passes
        /// the length check and then fails the numeric check. The method also writes its result
        /// into ErrorMessage.
        /// </summary>
        string ValidatePassword(string password)
        {
            ErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(password)) { throw new Exception("Password should not be empty"); }
            var hasNumber = new Regex(@"[0-9]+");
            var hasUpperChar = new Regex(@"[A-Z]+");
            // Requires eight to fifteen characters over the whole string, and no line breaks.
            var has8To15Chars = new Regex(@"^.{8,15}$");
            var hasLowerChar = new Regex(@"[a-z]+");
            // One character from this fixed set is enough; other punctuation, such as a quote,
            // tilde or backslash, does not count.
            var hasSymbols = new Regex(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]");

            if (!hasLowerChar.IsMatch(password))
            {
                ErrorMessage = "Password should contain at least one lower case letter.";
                return ErrorMessage;
            }
            else if (!hasUpperChar.IsMatch(password))
            {
                ErrorMessage = "Password should contain at least one upper case letter.";
                return ErrorMessage;
            }
            else if (!has8To15Chars.IsMatch(password))
            {
                ErrorMessage = "Password should not be lesser than 8 or greater than 15 characters.";
                return ErrorMessage;
            }
            else if (!hasNumber.IsMatch(password))
            {
                ErrorMessage = "Password should contain at least one numeric value.";
                return ErrorMessage;
            }

            else if (!hasSymbols.IsMatch(password))
            {
                ErrorMessage = "Password should contain at least one special case character.";
                return ErrorMessage;
            }
            // Reached only when every check passed, so this returns the empty string set at the
            // top.
            return ErrorMessage;

        }

    }
}
