/*
 * Checks the address book and order history pages against the in-memory Store. Addresses added or
 * edited through the modal form must appear in Store.Addresses. Orders saved through
 * IOrderViewModels must be listed with their numbers, date, status names and lines.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace NorreVik.Web.Client.Tests
{
    public class AddressAndOrderTests : ShopTestContext
    {
        [Fact]
        public async Task AddressesPageAddsAndEditsAnAddressThroughTheForm()
        {
            SignIn();
            var page = Open("/Addresses/1");
            // User 1 starts with one address, and the modal stays out of the markup until "Add
            // address" is pressed.
            page.WaitForAssertion(() => Assert.Single(page.FindAll(".address")));
            Assert.Empty(page.FindAll(".js-modal1"));

            Act(page, () => page.FindAll("button").Single(b => b.TextContent.Trim() == "Add address").Click());
            // A new address form preselects country 223, and the saved address must keep that id.
            page.WaitForAssertion(() => Assert.Equal("223", page.Find(".js-modal1 select").GetAttribute("value")));
            JSInterop.VerifyInvoke("showquickmodel", 2);
            foreach (var (field, value) in new[] { ("Firstname", "Ada"), ("Lastname", "Example"), ("Phone1", "0111"), ("line1", "2 Hood Lane"), ("City", "Sampleford"), ("County", "Testshire"), ("Postcode", "SF1 1AA") })
                Enter(page, "#" + field, value);
            Submit(page, ".js-modal1 form");
            Eventually(() => Assert.Equal(2, Store.Addresses.Count(a => a.UserId == 1)));
            Assert.Equal(("2 Hood Lane", 223), Store.Addresses.Select(a => (a.Addressline1, a.CountryId)).Last());
            // After saving, the page reloads itself with ForceLoad. History.First() is the most
            // recent navigation.
            Eventually(() => Assert.Equal(("/Addresses/1", true), (Navigation.History.First().Uri, Navigation.History.First().Options.ForceLoad)));
            await DisposeComponentsAsync();

            page = Open("/Addresses/1");
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".address").Count));
            // The first .address button opens the modal prefilled from address 1. Editing it must
            // change that address in place, so the count stays at 2.
            Press(page, ".address button");
            page.WaitForAssertion(() => Assert.Equal("1 Sample Street", page.Find("#line1").GetAttribute("value")));
            Enter(page, "#City", "New Exampleton");
            Submit(page, ".js-modal1 form");
            Eventually(() => Assert.Equal("New Exampleton", Store.Addresses.Single(a => a.AddressId == 1).City));
            Assert.Equal(2, Store.Addresses.Count);
        }

        [Fact]
        public async Task MyOrdersListsTheOrdersWithTheirStatusNamesAndShowsOneOrdersLines()
        {
            var page = Open("/MyOrders");
            // Signed out, the page offers only a login link.
            Assert.NotNull(page.Find(".container a[href='/login']"));
            await DisposeComponentsAsync();
            SignIn();
            var orders = Services.GetRequiredService<IOrderViewModels>();
            var line = new BasketModel { Id = 3, Name = "Master Gown", Price = 42.5m, Quantity = 2, basketlines = new() { new() { AttributeName = "Size", AttributeOptionName = "M" } } };
            await orders.SaveOrder(new OrderModel { UserId = 1, AddressId = 1, Total = 85m, OrderLines = new() { line } });
            await orders.SaveOrder(new OrderModel { UserId = 1, AddressId = 1, Total = 10m, OrderLines = new() });
            // Order 2 is moved to the ordered status, so the list must read MR-1 Unpaid and MR-2
            // Ordered, in that order.
            await orders.UpdateOrderOrdered(2, 10m);

            page = Open("/MyOrders");

            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".table_row").Count));
            Assert.Equal(new[] { "MR-1", "MR-2" }, page.FindAll(".table_row .column-1").Select(c => c.TextContent));
            Assert.Equal(new[] { "Unpaid", "Ordered" }, page.FindAll(".table_row .column-4").Select(c => c.TextContent));
            // The date column uses day/month/year and the local clock, so a freshly saved order
            // shows today's date.
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), page.Find(".table_row .column-2").TextContent);
            Press(page, ".table_row button");
            page.WaitForAssertion(() => Assert.Contains("Order MR-1", page.Find(".order-lines").TextContent));
            // The line shows quantity, name, attribute and the line total: 2 × 42.5 = £85.
            Assert.Matches(@"2 x Master Gown\s*, Size: M\s*: £85", page.Find(".order-lines p").TextContent);
        }
    }
}
