/*
 * Drives the product quick-view modal and the product page through the whole rendered app. The
 * first test shows that an option pair with no stock line is refused and leaves the basket empty.
 * It then shows that a matching pair adds one line carrying the backend's stock line id. The
 * second test checks the product page's images and stock lines, then opens the same modal from
 * that page's button.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class QuickViewAndProductTests : ShopTestContext
    {
        /// <summary>
        /// Reads the basket through the client's basket service, blocking on its task, so checks
        /// see what the modal saved rather than what the page shows.
        /// </summary>
        private List<BasketModel> Basket() => Services.GetRequiredService<IBasketViewModels>().GetBasketItems().Result;

        /// <summary>
        /// attribute is the zero-based position of the modal's select, not an attribute id: 0 is
        /// the first select, 1 the second.
        /// </summary>
        private static void Choose(IRenderedComponent<App> page, int attribute, string option) =>
            Act(page, () => page.FindAll(".js-modal1 select")[attribute].Change(option));

        [Fact]
        public void QuickViewRefusesAMissingCombinationAndAddsTheMatchingLine()
        {
            var page = Open("/shop");
            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));
            Act(page, () => page.FindAll(".isotope-item").Single(i => i.QuerySelector("a[href='/product/1']") != null).QuerySelector(".js-show-modal1").Click());
            page.WaitForAssertion(() => JSInterop.VerifyInvoke("quickmodel"));
            Assert.Contains("show-modal1", page.Find(".js-modal1").ClassName);
            Assert.StartsWith("data:image/png;base64,", page.Find(".js-modal1 img[alt='IMG-PRODUCT']").GetAttribute("src"));
            // Option 13 is disabled before any choice is made.
            Assert.True(page.Find(".js-modal1 option[value='13']").HasAttribute("disabled"));

            Choose(page, 0, "11");
            Choose(page, 1, "22");
            Press(page, ".js-modal1 button.bg1");
            page.WaitForAssertion(() => Assert.Contains("not available", page.Find(".js-modal1").TextContent));
            Assert.Empty(Basket());

            Choose(page, 0, "12");
            Enter(page, ".js-modal1 input[name=quantity]", "2");
            Press(page, ".js-modal1 button.bg1");

            Eventually(() => Assert.Single(Basket()));
            var line = Basket().Single();
            // Finds item 101's stock line whose attribute rows hold both option 12 and option 22;
            // Single also proves there is exactly one such line.
            var expectedLine = Store.Attributes.Where(r => r.StockItemId == 101).GroupBy(r => r.StockItemLineId)
                .Single(g => g.Any(r => r.AttributeOptionId == 12) && g.Any(r => r.AttributeOptionId == 22));
            Assert.Equal(expectedLine.Key, line.Id);
            Assert.Equal(new[] { 12, 22 }, line.basketlines.Select(r => r.AttributeOptionId));
            Assert.Equal((1, 101, 2, 35.5m), (line.ProductId, line.StockItemId, line.Quantity, line.Price));
            Assert.StartsWith("data:image/png;base64,", line.Image);
            // One line of quantity 2 gives a badge of 1, so the badge counts basket lines, not
            // units.
            page.WaitForAssertion(() => Assert.Equal("1", page.Find("[id=cartnotificationicon]").GetAttribute("data-notify")));
            Assert.DoesNotContain("show-modal1", page.Find(".js-modal1").ClassName);
        }

        [Fact]
        public void ProductPageShowsAllImagesAndStockLinesAndOpensQuickView()
        {
            var page = Open("/product/1");

            page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(".sec-product-detail li").Count));
            Assert.Equal(2, page.FindAll(".sec-product-detail img[src^='data:image/png;base64,']").Count);
            var lines = page.FindAll(".sec-product-detail li").Select(l => l.TextContent.Trim()).ToList();
            Assert.Equal("Size: S, Colour: Black", lines[0]);
            Assert.Equal("Size: L, Colour: Navy (unavailable)", lines[3]);

            Press(page, ".sec-product-detail button");
            page.WaitForAssertion(() => Assert.Equal("Bachelor Gown, University of Exampleton", page.Find(".js-modal1 h4").TextContent));
        }
    }
}
