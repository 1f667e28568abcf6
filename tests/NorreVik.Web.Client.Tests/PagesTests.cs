/*
 * Renders the home, FAQ and contact pages and checks a piece of fixed content on each.
 */
namespace NorreVik.Web.Client.Tests
{
    public class PagesTests : ShopTestContext
    {
        [Fact]
        public void FaqsPageShowsItsFifteenQuestions()
        {
            var page = Open("/Faqs");

            // Each question is an a.ltext-108 link, so the page must have 15 of them.
            Assert.Equal(15, page.FindAll("a.ltext-108").Count);
        }

        [Fact]
        public void HomePageWelcomesAndLeadsToTheShop()
        {
            var page = Open("/");

            Assert.Contains("Welcome to NorreVik", page.Markup);
            Assert.NotNull(page.Find("section a[href='/shop']"));
        }

        [Fact]
        public void ContactPageGivesTheFootersDetails()
        {
            var page = Open("/Contact");

            Assert.Contains("Sample Regalia Limited, 2 Example Business Park", page.Find("section").TextContent);
        }
    }
}
