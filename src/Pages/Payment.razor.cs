/*
 * Handles the return from a payment provider, reading the outcome from the route segment and the
 * query string. After the first render it takes either the success path or the failure path. The
 * success path recomputes an HMAC-SHA256 signature over the returned fields and compares it with
 * mac2 before marking the order as ordered. Both paths request a notification email through the
 * payment view model and report the result through IsSuccess and ErrorMessage.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace NorreVik.Web.Client.Pages
{
    [Route("/Payment/{Status}")]
    public partial class Payment : ComponentBase
    {
        /// <summary>
        /// Compared case-sensitively with "Success"; any other value, including a differently cased
        /// one, takes the failure path.
        /// </summary>
        [Parameter]
        public string Status{ get; set; }
        [SupplyParameterFromQuery(Name = "orderKey")]
        [Parameter]
        public string orderKey { get; set; }

        [SupplyParameterFromQuery(Name = "paymentStatus")]
        [Parameter]
        public string paymentStatus { get; set; }

        [SupplyParameterFromQuery(Name = "paymentAmount")]
        [Parameter]
        public decimal paymentAmount { get; set; }

        [SupplyParameterFromQuery(Name = "paymentCurrency")]
        [Parameter]
        public string paymentCurrency { get; set; }

        /// <summary>
        /// Signature returned by the provider; Success accepts the payment only when it equals the
        /// lower-case hex HMAC computed locally.
        /// </summary>
        [SupplyParameterFromQuery(Name = "mac2")]
        [Parameter]
        public string mac2 { get; set; }

        [Inject] protected NavigationManager _navigation { get; set; }
        [Inject] protected IConfiguration _configuration { get; set; }
        [Inject] protected IPaymentViewModels _paymentViewModels { get; set; }
        [Inject] protected IOrderViewModels _orderViewModels { get; set; }

        public OrderModel OrderModel = new OrderModel();
        public string ErrorMessage = "";
        public bool IsSuccess;
        /// <summary>
        /// Stays zero until one of the two paths parses it from the digits in orderKey.
        /// </summary>
        public int orderId;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Because this runs only on the first render, the payment result is handled once. Work
            // done here does not re-render the page by itself, which is why each branch below
            // calls StateHasChanged.
            if (firstRender)
            {
                if (Status=="Success")
                {
                    await Success();
                }
                else
                {
                    await Failure();
                }
            }
        }
        private async Task Success()
        {
            orderId = 0;
            try
            {
                EmailParameterModel emailParameterModel = new EmailParameterModel();
                // The secret read from configuration keys the HMAC, so the server and the provider
                // must share it for any signature to match.
                var externalMacSecret = _configuration.GetValue<string>("MacSecret");
                using var internalMacSecretVariable = new HMACSHA256(Encoding.ASCII.GetBytes(externalMacSecret)); // "Hash_Message_Authentication_Code_Generation_Algorithm_ASCII_Format"
                // Joins the fields with colons in this order. For example, orderKey "ORD123",
                // amount 12.50, currency "EUR" and status "AUTHORISED" give
                // "ORD123:12.50:EUR:AUTHORISED". The decimal is formatted with the current
                // culture.
                var input = String.Format("{0}:{1}:{2}:{3}", orderKey, paymentAmount, paymentCurrency, paymentStatus);
                // Dashes are removed and the hex is lower-cased, so mac2 must arrive in the same
                // form to match.
                var internalMacSignature = BitConverter.ToString(internalMacSecretVariable.ComputeHash(Encoding.ASCII.GetBytes(input))).Replace("-", "").ToLower(); // "Generated_Message_Authentication_Code"

                IsSuccess = true;

                if (internalMacSignature != mac2)
                {
                    IsSuccess = false;
                    ErrorMessage = "Payment Authentication Failed. If you think this is a mistake please contact us.";
                    StateHasChanged();
                    emailParameterModel = new EmailParameterModel();
                    emailParameterModel.EmailParameter = 3;
                    emailParameterModel.ToEmailAddress = "sales.notify@shop.example";
                    // The order id is not parsed yet on this path, so the email is sent without an
                    // Id.
                    await _paymentViewModels.SendEmail(emailParameterModel);
                    return;
                }
                // The first run of digits in orderKey becomes the order id, so "ORD123-4" yields
                // 123. A key with no digits throws here and ends in the catch.
                MatchCollection matches = Regex.Matches(orderKey, @"\d+");
                orderId = Int32.Parse(matches[0].Value);

                // Only a signed response whose status is exactly "AUTHORISED" reaches the order
                // update.
                if (OrderModel == null || paymentStatus != "AUTHORISED")
                {
                    IsSuccess = false;
                    ErrorMessage = "Payment Authentication Failed. If you think this is a mistake please contact us.";
                    StateHasChanged();
                    emailParameterModel = new EmailParameterModel();
                    emailParameterModel.EmailParameter = 3;
                    emailParameterModel.ToEmailAddress = "sales.notify@shop.example";
                    await _paymentViewModels.SendEmail(emailParameterModel);
                    return;
                }
                // The order is updated with the amount reported in the query before the
                // confirmation email is requested.
                await _orderViewModels.UpdateOrderOrdered(orderId, paymentAmount);
                StateHasChanged();
                emailParameterModel = new EmailParameterModel();
                emailParameterModel.Id = orderId;
                emailParameterModel.EmailParameter = 1;
                emailParameterModel.ToEmailAddress = "sales.notify@shop.example";
                await _paymentViewModels.SendEmail(emailParameterModel);
            }
            catch (Exception ex)
            {
                // This path sends no email and does not log the exception.
                IsSuccess = false;
                ErrorMessage = "There was an unexpected error, please see the My Orders page to see if your payment was successful.";
                StateHasChanged();
            }
        }
        private async Task Failure()
        {
            // A null or digitless orderKey leaves orderId at zero, so the failure email is still
            // sent.
            int.TryParse(Regex.Match(orderKey ?? "", @"\d+").Value, out orderId);
            EmailParameterModel emailParameterModel = new EmailParameterModel();
            emailParameterModel.EmailParameter = 3;
            emailParameterModel.Id = orderId;
            emailParameterModel.ToEmailAddress = "sales.notify@shop.example";
            await _paymentViewModels.SendEmail(emailParameterModel);
            IsSuccess = false;
            ErrorMessage = "Payment Failed, please go to My Orders page and try again.";
            StateHasChanged();
        }
    }
}
