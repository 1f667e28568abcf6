/*
 * Handles the return from a payment at /PaymentError/{Status}, taking the order key, amount,
 * currency and mac2 from the query string. After the first render, a "Pending" status checks an
 * HMAC-SHA256 of key, amount and currency against mac2; any other status is reported as a failure.
 * Each outcome sets IsSuccess and ErrorMessage, calls StateHasChanged and asks the payment view
 * model to send an email. Exceptions inside Pending are caught and shown with a separate message.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Serilog.Events;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Log = Serilog.Log;

namespace NorreVik.Web.Client.Pages
{
    [Route("/PaymentError/{Status}")]

    public partial class PaymentError : ComponentBase
    {
        public OrderModel OrderModel = new OrderModel();
        public string ErrorMessage = "";
        public bool IsSuccess = false;
        public int orderId = 0;
        [Parameter]
        public string Status { get; set; }
        [SupplyParameterFromQuery(Name = "orderKey")]
        [Parameter]
        public string orderKey { get; set; }
        [SupplyParameterFromQuery(Name = "orderAmount")]
        [Parameter]
        public decimal orderAmount { get; set; }
        [SupplyParameterFromQuery(Name = "orderCurrency")]
        [Parameter]
        public string orderCurrency { get; set; }
        [SupplyParameterFromQuery(Name = "mac2")]
        [Parameter]
        public string mac2 { get; set; }

        [Inject] protected NavigationManager _navigation { get; set; }
        [Inject] protected IConfiguration _configuration { get; set; }
        [Inject] protected IPaymentViewModels _paymentViewModels { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // StateHasChanged causes later renders that arrive here with firstRender false, so
            // this guard stops the emails from being sent again.
            if (firstRender)
            {
                // The comparison is case-sensitive, so "pending" takes the failure branch.
                if (Status=="Pending")
                {
                    await Pending();
                }
                else
                {
                    //Send notification to sales team
                    EmailParameterModel _Email = new EmailParameterModel();
                    _Email.EmailParameter = 3;//Payment
                    _Email.ToEmailAddress = "sales.team@shop.example";
                    await _paymentViewModels.SendEmail(_Email);
                    IsSuccess = false;
                    ErrorMessage = "Payment Authentication Failed. If you think this is a mistake please contact us.";
                    // The fields change after rendering, so without this call the message would
                    // not appear until some other render.
                    StateHasChanged();
                }
            }
        }
        private async Task Pending()
        {
            // Reset first so that every failure path leaves orderId at 0.
            orderId = 0;
            try
            {
                EmailParameterModel _Email = new EmailParameterModel();

                //Check if the request is secure
                string macSecret = _configuration.GetValue<string>("MacSecret");
                // Set to true before the check; each failure path sets it back to false, and only
                // the success path leaves it true.
                IsSuccess = true;
                using HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(macSecret));
                // The amount is formatted with the current culture. For example, key "ORD42",
                // amount 10 and currency "EUR" give "ORD42:10:EUR".
                string text = $"{orderKey}:{orderAmount}:{orderCurrency}";
#pragma warning disable CA1308 // Normalize strings to uppercase
                // The 32-byte HMAC becomes 64 lowercase hex characters with the dashes removed, so
                // an uppercase mac2 will not match.
                var hash = BitConverter.ToString(hmac.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "").ToLower();
#pragma warning restore CA1308 // Normalize strings to uppercase
                // This is an ordinal comparison, and a null mac2 never matches.
                if (hash != mac2)
                {
                    IsSuccess = false;
                    ErrorMessage = "Payment Authentication Failed. If you think this is a mistake please contact us.";
                    StateHasChanged();
                    //Send notification to sales team
                    _Email = new EmailParameterModel();
                    _Email.EmailParameter = 3;//Payment
                    _Email.ToEmailAddress = "sales.team@shop.example";
                    await _paymentViewModels.SendEmail(_Email);
                    return;
                }

                //Process the Order
                var matches = Regex.Matches(orderKey, @"\d+");
                // Takes the first run of digits, so "ORD42-7" gives 42. A key with no digits, or
                // digits beyond the int range, throws, and the catch below handles it.
                orderId = Int32.Parse(matches[0].Value);
                if (OrderModel == null)
                {
                    IsSuccess = false;
                    ErrorMessage = "Payment Authentication Failed. If you think this is a mistake please contact us.";
                    StateHasChanged();
                    //Send notification to sales team
                    _Email = new EmailParameterModel();
                    _Email.EmailParameter = 3;//payment
                    _Email.ToEmailAddress = "sales.team@shop.example";
                    await _paymentViewModels.SendEmail(_Email);
                    return;
                }

                // Refreshes the page while IsSuccess is still true, before the stock email is
                // sent.
                StateHasChanged();
                //Send notification to sales team
                _Email = new EmailParameterModel();
                _Email.EmailParameter = 2;//Notify Stock Keeper
                // The stock email carries the order id parsed from the key.
                _Email.Id = orderId;
                _Email.ToEmailAddress = "sales.team@shop.example";
                await _paymentViewModels.SendEmail(_Email);
            }
            catch (Exception)
            {

                //Send notification to sales team
                EmailParameterModel _Email = new EmailParameterModel();
                _Email.EmailParameter = 3;//payment
                _Email.ToEmailAddress = "sales.team@shop.example";
                await _paymentViewModels.SendEmail(_Email);
                // Also reached when a missing MacSecret makes GetBytes throw. An exception from
                // SendEmail here is not caught and leaves the method.
                IsSuccess = false;
                ErrorMessage = "There was an unexpected error, please see the My Orders page to see if your payment was successful.";
                StateHasChanged();

            }
        }
    }
}
