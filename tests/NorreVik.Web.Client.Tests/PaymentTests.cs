/*
 * Simulates the payment provider's return to the shop. Each test opens a result page with query
 * parameters and a signature, then checks the h3 heading, the single mail logged in Store.Mails
 * and, where an order was placed, its status. A Success return signs key:amount:currency:status,
 * while a PaymentError return signs key:amount:currency without the status.
 */
using System.Security.Cryptography;
using System.Text;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class PaymentTests : ShopTestContext
    {
        private const string OrderKey = "NORREVIK^1";

        /// <summary>
        /// Lower-case hex of an HMAC-SHA256 over the ASCII text, keyed with the ASCII bytes of
        /// MacSecret.
        /// </summary>
        private static string Mac(string text) =>
            Convert.ToHexString(new HMACSHA256(Encoding.ASCII.GetBytes(MacSecret)).ComputeHash(Encoding.ASCII.GetBytes(text))).ToLowerInvariant();

        /// <summary>Signs in and places order 1 of 35.5, Unpaid at the stand-in.</summary>
        private OrderModel PlaceOrder()
        {
            SignIn();
            Services.GetRequiredService<IOrderViewModels>().SaveOrder(new OrderModel { UserId = 1, AddressId = 1, Total = 35.5m, OrderLines = new() }).Wait();
            return Store.Orders.Single();
        }

        /// <summary>
        /// Success returns use payment-prefixed amount and currency names, and PaymentError returns
        /// use order-prefixed ones. Amount 35.5 and GBP match the order PlaceOrder saves.
        /// </summary>
        private IRenderedComponent<App> Return(string path, string status, string mac)
        {
            var amount = path == "Payment" ? "paymentAmount" : "orderAmount";
            var currency = path == "Payment" ? "paymentCurrency" : "orderCurrency";
            return Open($"/{path}/{status}?orderKey={Uri.EscapeDataString(OrderKey)}&paymentStatus=AUTHORISED&{amount}=35.5&{currency}=GBP&mac2={mac}");
        }

        private void AssertPage(IRenderedComponent<App> page, string text, string mail)
        {
            page.WaitForAssertion(() => Assert.Contains(text, page.Find("h3").TextContent));
            Eventually(() => Assert.Contains(mail, Assert.Single(Store.Mails)));
        }

        [Fact]
        public void SuccessWithAValidSignatureConfirmsTheOrderAndMarksItOrdered()
        {
            var order = PlaceOrder();

            var page = Return("Payment", "Success", Mac($"{OrderKey}:35.5:GBP:AUTHORISED"));

            AssertPage(page, "Order Confirmed!", "parameter=1 id=1");
            Assert.Contains("MR-1", page.Markup);
            Assert.Equal(1, order.OrderStatus);
        }

        [Theory]
        [InlineData("AUTHORISED", "wrong")]
        [InlineData("REFUSED", "valid")]
        public void SuccessWithAWrongSignatureOrStatusFailsAndLeavesTheOrderUnpaid(string status, string mac)
        {
            var order = PlaceOrder();
            // In the REFUSED case the signature is correct, so that case fails on the status
            // alone, while the other fails on the signature.
            if (mac == "valid") mac = Mac($"{OrderKey}:35.5:GBP:{status}");

            var page = Open($"/Payment/Success?orderKey={Uri.EscapeDataString(OrderKey)}&paymentStatus={status}&paymentAmount=35.5&paymentCurrency=GBP&mac2={mac}");

            AssertPage(page, "Payment Authentication Failed.", "parameter=3");
            // A failed return leaves the order at status 2, the status a newly saved order has.
            Assert.Equal(2, order.OrderStatus);
        }

        [Fact]
        public void FailureSaysThePaymentFailed()
        {
            var order = PlaceOrder();

            var page = Open($"/Payment/Failure?orderKey={Uri.EscapeDataString(OrderKey)}");

            AssertPage(page, "Payment Failed, please go to My Orders page and try again.", "parameter=3 id=1");
            Assert.Equal(2, order.OrderStatus);
        }

        [Theory]
        [InlineData("Pending", true, "Order Pending!", "parameter=2")]
        [InlineData("Pending", false, "Payment Authentication Failed.", "parameter=3")]
        [InlineData("Cancelled", true, "Payment Authentication Failed.", "parameter=3")]
        public void PaymentErrorPendingNeedsAValidSignature(string status, bool validMac, string text, string mail)
        {
            // A Pending error needs a valid signature to be accepted, and Cancelled fails even
            // when signed. MR-1 is expected only for the accepted Pending case.
            var page = Return("PaymentError", status, validMac ? Mac($"{OrderKey}:35.5:GBP") : "wrong");

            AssertPage(page, text, mail);
            if (validMac && status == "Pending") Assert.Contains("MR-1", page.Markup);
        }
    }
}
