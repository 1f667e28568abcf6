/*
 * Drives a basket panel. Open fetches the items, recomputes the total and re-renders before
 * calling the JavaScript "basket" function on "#basket". Removing an item deletes it, fetches the
 * list again, invokes Updatecount and recomputes the total. GotoCart closes the basket window
 * through JavaScript and then navigates to /Cart.
 */
using NorsaTix.API.Models.NorreVik;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace NorreVik.Web.Client.Components
{
    public partial class Basket
    {
        public async Task Open()
        {

            basketModel = await _basketViewModels.GetBasketItems();

            TotalPrice();

            StateHasChanged();

            await jsRunTime.InvokeVoidAsync("basket", "#basket");
        }

        public async Task RemoveItemFromBasket(int id)
        {

            await _basketViewModels.RemoveItemFromBasket(id);

            basketModel = await _basketViewModels.GetBasketItems();

            await Updatecount.InvokeAsync();


            TotalPrice();

            StateHasChanged();
        }

        public async Task TotalPrice()
        {
            if (basketModel.Count > 0)
            {
                // The total is the sum of Quantity times Price over every item: two items at 5
                // plus one at 3 gives 13.
                total = basketModel.Sum(s => s.Quantity * s.Price);
            }
            else
            {
                total = 0;
            }
        }

        public async Task GotoCart()
        {
            await jsRunTime.InvokeVoidAsync("closebasketwindow");
            _navigationManager.NavigateTo("/Cart", false, false);
        }
    }

}
