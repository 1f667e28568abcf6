/*
 * Exercises the basket through IBasketViewModels, the header basket panel and the cart page. Lines
 * are added with SetBasketItems and each add is waited on, so the basket is complete before any
 * page renders. The checkout test then signs in and follows the order into Store.Orders and the
 * payment redirect.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class BasketTests : ShopTestContext
    {
        private IBasketViewModels BasketViewModels => Services.GetRequiredService<IBasketViewModels>();

        /// <summary>
        /// Every line shares stock item 101, product 1 and one enabled Size S attribute, so lines
        /// differ only by id, price and quantity. The attribute's StockItemLineId repeats the id.
        /// </summary>
        private static BasketModel Line(int id, decimal price, int quantity) => new()
        {
            Id = id, StockItemId = 101, ProductId = 1, Name = "Gown " + id, Price = price, VatPercentage = 20, Quantity = quantity,
            basketlines = new() { new() { StockItemLineId = id, AttributeId = 1, AttributeName = "Size", AttributeOptionId = 11, AttributeOptionName = "S", IsEnabled = true } }
        };

        private void Fill(params BasketModel[] lines)
        {
            // Each add is awaited before the next starts, so a repeated id meets the earlier line
            // already stored.
            foreach (var line in lines) BasketViewModels.SetBasketItems(line).Wait();
        }

        [Fact]
        public async Task AddingTheSameLineTwiceKeepsOneLineWithTheQuantitiesSummed()
        {
            Fill(Line(1, 35.5m, 1), Line(2, 40m, 1), Line(1, 35.5m, 2));

            var lines = await BasketViewModels.GetBasketItems();

            // Id 1 added again with quantity 2 merges into the first line, giving (1, 1 + 2 = 3),
            // while (2, 1) keeps its place after it.
            Assert.Equal(new[] { (1, 3), (2, 1) }, lines.Select(l => (l.Id, l.Quantity)));
        }

        [Fact]
        public void BasketPanelShowsTheTotalAndRemovesTheClickedLine()
        {
            Fill(Line(1, 35.5m, 2), Line(2, 40m, 1));
            var page = Open("/Faqs");

            Press(page, "[id=cartnotificationicon]");
            // Total: 2 × 35.5 + 1 × 40 = 111.0.
            page.WaitForAssertion(() => Assert.Contains("Total: £111.0", page.Find(".header-cart-total").TextContent));
            Assert.Equal(2, page.FindAll("#basket .header-cart-item").Count);
            page.WaitForAssertion(() => Assert.Equal("#basket", JSInterop.VerifyInvoke("basket").Arguments.Single()));

            // Clicking the first item's image removes Gown 1. That leaves Gown 2 alone, a total of
            // £40 and a notify count of 1.
            Press(page, "#basket .header-cart-item-img");
            page.WaitForAssertion(() =>
            {
                Assert.Equal("Gown 2", page.Find("#basket .header-cart-item-name").TextContent.Trim());
                Assert.Contains("Total: £40", page.Find(".header-cart-total").TextContent);
                Assert.Equal("1", page.Find("[id=cartnotificationicon]").GetAttribute("data-notify"));
            });

            Press(page, "#basket .header-cart-buttons a");
            page.WaitForAssertion(() => Assert.EndsWith("/Cart", Navigation.Uri));
            // Leaving the panel for /Cart must also close the basket window through JS.
            JSInterop.VerifyInvoke("closebasketwindow");
        }

        [Fact]
        public void CartUpdatesQuantitiesRemovesLinesAndSaysWhenEmpty()
        {
            Fill(Line(1, 35.5m, 1), Line(2, 40m, 1));
            var page = Open("/Cart");
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".table_row").Count));
            Assert.Contains("Size: S", page.Find(".table_row .column-2").TextContent);

            Enter(page, ".table_row input", "4");
            // The first row's quantity becomes 4 once button.bg8 is pressed: 4 × 35.5 + 40 =
            // 182.0.
            Press(page, "button.bg8");
            Eventually(() => Assert.Equal(4, BasketViewModels.GetBasketItems().Result[0].Quantity));
            Assert.Contains("£182.0", page.Find(".mtext-110").TextContent);
            // Signed out, the cart shows a login link.
            Assert.NotNull(page.Find("a[href='/login']"));

            Act(page, () => page.FindAll(".table_row button")[0].Click());
            page.WaitForAssertion(() => Assert.Single(page.FindAll(".table_row")));
            Press(page, ".table_row button");
            page.WaitForAssertion(() => Assert.Contains("Your cart is empty.", page.Markup));
            // Once the cart is empty, the checkout button (button.bg3) is no longer rendered.
            Assert.Empty(page.FindAll("button.bg3"));
        }

        [Fact]
        public async Task CheckoutAsksForAnAddressThenStoresTheOrderEmptiesTheBasketAndGoesToPayment()
        {
            SignIn();
            Fill(Line(1, 35.5m, 2));
            var page = Open("/Cart");
            page.WaitForAssertion(() => Assert.Single(page.FindAll("select option[value='1']")));

            // Checkout without a chosen address must store no order.
            Press(page, "button.bg3");
            page.WaitForAssertion(() => Assert.Contains("Please choose a delivery address.", page.Markup));
            Assert.Empty(Store.Orders);

            Enter(page, "select", "1");
            Press(page, "button.bg3");

            Eventually(() => Assert.True(Navigation.History.First().Options.ForceLoad));
            var order = Assert.Single(Store.Orders);
            // The saved order has status 2 and total 2 × 35.5 = 71.0.
            Assert.Equal((1, 1, 2, 71.0m), (order.UserId, order.AddressId, order.OrderStatus, order.Total));
            Assert.Equal(2, Assert.Single(order.OrderLines).Quantity);
            Assert.Empty(await BasketViewModels.GetBasketItems());
            // The browser is sent to the payment URL with ForceLoad. Its orderKey is NORREVIK^
            // (escaped as %5E) followed by the new order id.
            Assert.Equal($"http://localhost/payment?orderKey=NORREVIK%5E{order.OrderId}&amount=71.0&currency=GBP", Navigation.History.First().Uri);
        }
    }
}
