/*
 * Checks the shop layout and product listing against the backend's own Store. Each expected list
 * is computed with the same filter and order the page should apply, so no product names are fixed
 * in the tests. Expected builds those lists, Names reads the rendered names in page order, and
 * AssertImages checks which cards carry an image. Every listing test first waits for the 20 cards
 * of the first page. It then sorts, filters, pages or navigates, and waits for the rendered names
 * or counts to match.
 */
using NorsaTix.API;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class ShopTests : ShopTestContext
    {
        /// <summary>
        /// The order is applied after the filter; callers use Take(20) or Skip(20) to model page
        /// one or page two of the 20-per-page listing.
        /// </summary>
        private List<Product> Expected(Func<Product, bool> filter, Func<IEnumerable<Product>, IEnumerable<Product>> order) =>
            order(Store.Products.Where(filter)).ToList();

        private static string[] Names(IRenderedComponent<App> page) =>
            page.FindAll(".isotope-item .js-name-b2").Select(a => a.TextContent).ToArray();

        /// <summary>
        /// Products with at least one image line must show a base64 PNG and the rest the no-image
        /// placeholder; with 20 shown and 15 having images, it expects 15 and 5.
        /// </summary>
        private void AssertImages(IRenderedComponent<App> page, IEnumerable<Product> shown)
        {
            var withImage = shown.Count(p => Store.ImageLines.Any(i => i.ProductId == p.ProductId));
            Assert.Equal(withImage, page.FindAll(".isotope-item img[src^='data:image/png;base64,']").Count);
            Assert.Equal(shown.Count() - withImage, page.FindAll(".isotope-item img[src='images/noimage.jpg']").Count);
        }

        [Fact]
        public async Task LayoutMenusHoldTheCategoriesAndTheBadgeTheBasketCount()
        {
            var basket = Services.GetRequiredService<IBasketViewModels>();
            // Seeded before Open so the layout reads it on load: two lines of quantity 1 and 3
            // give a badge of 2, counting lines, not the 4 units.
            await basket.SetBasketItems(new BasketModel { Id = 1, Name = "Bachelor Gown", Price = 35.5m, Quantity = 1 });
            await basket.SetBasketItems(new BasketModel { Id = 2, Name = "Bachelor Hood", Price = 25.5m, Quantity = 3 });

            var page = Open("/Faqs");

            page.WaitForAssertion(() => Assert.Equal("Bachelor Gowns", page.Find("#mainmenus a[href='/shop/1/1']").TextContent));
            // Links with href '#' are the category headings under each top menu item.
            Assert.Equal(new[] { "Gown", "Hood", "Hat", "Frames" }, page.FindAll("#mainmenus > li > ul > li > a[href='#']").Select(a => a.TextContent));
            // One /shop/ link per subcategory in Store.
            Assert.Equal(Store.SubCategories.Count, page.FindAll("#mainmenus a[href^='/shop/']").Count);
            Assert.All(page.FindAll("[id=cartnotificationicon]"), icon => Assert.Equal("2", icon.GetAttribute("data-notify")));
            JSInterop.VerifyInvoke("addcartnotifyicon");
        }

        [Fact]
        public void ShopFirstPageShowsTwentyProductsWithImagesActiveTypesAndThePager()
        {
            var page = Open("/shop");

            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));
            var shown = Expected(p => true, ps => ps.OrderBy(p => p.ProductName)).Take(20).ToList();
            Assert.Equal(shown.Select(p => p.ProductName), Names(page));
            AssertImages(page, shown);
            Assert.Equal(new[] { "Allproducts", "Hire", "Purchase" }, page.FindAll(".filter-tope-group button").Select(b => b.Id));
            Assert.Equal(new[] { "1", "2", "›" }, page.FindAll(".how-pagination1").Select(a => a.TextContent));
            Assert.Contains("active-pagination1", page.Find(".how-pagination1").ClassName);
        }

        [Fact]
        public void ShopFiltersByCategorySubCategoryAndInstituteThenClears()
        {
            var page = Open("/shop");
            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));

            // Category 2 is compared without Take(20), so it must fit on one page.
            Press(page, "a[id='2']");
            page.WaitForAssertion(() => Assert.Equal(Expected(p => p.CategoryId == 2, ps => ps.OrderBy(p => p.ProductName)).Select(p => p.ProductName), Names(page)));

            Enter(page, ".filter-col1 select", "5");
            Enter(page, ".filter-col2 select", "3");
            Press(page, ".filter-col5 a");
            // Values 5 and 3 are the subcategory and institute ids the filter applies; Single
            // checks the combination matches exactly one product, so the filter does narrow the
            // list.
            var shown = Expected(p => p.CategoryId == 2 && p.SubCategoryId == 5 && p.InstitutionId == 3, ps => ps.OrderBy(p => p.ProductName));
            page.WaitForAssertion(() => Assert.Equal(shown.Select(p => p.ProductName), Names(page)));
            Assert.Single(shown);

            // The second filter-col5 link clears: the listing returns to 20 cards and the category
            // select to 0.
            Act(page, () => page.FindAll(".filter-col5 a")[1].Click());
            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));
            Assert.Equal("0", page.Find(".filter-col1 select").GetAttribute("value"));
        }

        [Fact]
        public void ShopSortsByPriceLoadsPageTwoWithItsImagesThenFilterAndClearStartAtPageOne()
        {
            var page = Open("/shop");
            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));

            Press(page, "#PriceHighToLOw");
            var byPrice = Expected(p => true, ps => ps.OrderByDescending(p => p.PriceGBP)).ToList();
            // The first card's price, without its pound sign, must equal the highest price as
            // decimal.ToString formats it.
            page.WaitForAssertion(() => Assert.Equal(byPrice.Max(p => p.PriceGBP).ToString(), page.Find(".isotope-item .stext-105").TextContent.Trim().TrimStart('£')));

            Press(page, "#PriceLowToHigh");
            page.WaitForAssertion(() => Assert.Equal(byPrice.Min(p => p.PriceGBP).ToString(), page.Find(".isotope-item .stext-105").TextContent.Trim().TrimStart('£')));

            Act(page, () => page.FindAll(".how-pagination1").Single(a => a.TextContent == "2").Click());
            var pageTwo = Expected(p => true, ps => ps.OrderBy(p => p.PriceGBP)).Skip(20).ToList();
            page.WaitForAssertion(() => Assert.Equal(pageTwo.Count, page.FindAll(".isotope-item").Count));
            AssertImages(page, pageTwo);
            // On page two the previous arrow appears and the next arrow goes.
            Assert.Equal(new[] { "‹", "1", "2" }, page.FindAll(".how-pagination1").Select(a => a.TextContent));

            // A category picked on page two starts again at page one; Clear filter goes back to name order.
            Press(page, "a[id='2']");
            page.WaitForAssertion(() => Assert.Equal(Store.Products.Count(p => p.CategoryId == 2), page.FindAll(".isotope-item").Count));
            Act(page, () => page.FindAll(".filter-col5 a")[1].Click());
            page.WaitForAssertion(() => Assert.Equal(Expected(p => true, ps => ps.OrderBy(p => p.ProductName)).Take(20).Select(p => p.ProductName), Names(page)));
        }

        [Fact]
        public void HeaderLinksOpenTheShopFilteredThenTheShopMenuUnfiltered()
        {
            var page = Open("/shop");
            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));

            // Navigating on the page already rendered, without Open, must re-filter it to category
            // 1, subcategory 2.
            Navigation.NavigateTo("/shop/1/2");
            var masters = Expected(p => p.CategoryId == 1 && p.SubCategoryId == 2, ps => ps.OrderBy(p => p.ProductName));
            page.WaitForAssertion(() => Assert.Equal(masters.Select(p => p.ProductName), Names(page)));

            Press(page, "#mShop a");
            page.WaitForAssertion(() => Assert.Equal(20, page.FindAll(".isotope-item").Count));
            Assert.EndsWith("/shop", Navigation.Uri);
        }
    }
}
