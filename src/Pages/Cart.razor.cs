/*
 * Loads the basket, and for a signed-in user also loads their user id from local storage and their
 * addresses. Removing or updating items goes through IBasketViewModels, then Updatecount is
 * invoked so the parent's count follows. Checkout depends on userId, addressId and the current
 * basketModels. userId stays 0 when the user was not signed in at initialisation.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace NorreVik.Web.Client.Pages
{
    [Route("/Cart")]
    public partial class Cart : ComponentBase
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }
        [CascadingParameter] public EventCallback Updatecount { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private ILocalStorageService _localStorageService { get; set; }
        [Inject] protected IBasketViewModels _basketViewModels { get; set; }
        [Inject] protected IAddressViewModels _addressViewModels { get; set; }
        [Inject] protected IOrderViewModels _orderViewModels { get; set; }
        public List<BasketModel> basketModels = new List<BasketModel>();
        public List<AddressModel> addressModels = new List<AddressModel>();
        public int userId;
        public int addressId;
        public string ErrorMessage = "";
        private bool redirecting;

        /// <summary>
        /// Example: 2 × 12.50 plus 1 × 5.00 gives 30.00. The total is worked out again each time it
        /// is read.
        /// </summary>
        public decimal Total => basketModels.Sum(b => b.Quantity * b.Price);

        /// <summary>
        /// The delivery addresses are only asked for when the user is signed in.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            basketModels = await _basketViewModels.GetBasketItems();
            // The cascaded task is awaited only here, so signing in later is not seen until the
            // page initializes again.
            var state = await authenticationStateTask;
            if (state.User.Identity?.IsAuthenticated == true)
            {
                userId = await _localStorageService.GetItemAsync<int>("userId");
                addressModels = await _addressViewModels.GetAllAddress(userId) ?? new List<AddressModel>();
            }
        }

        private async Task RemoveItem(int id)
        {
            await _basketViewModels.RemoveItemFromBasket(id);
            // The basket is read back from IBasketViewModels instead of edited locally, so the
            // page shows what was actually stored.
            basketModels = await _basketViewModels.GetBasketItems();
            await Updatecount.InvokeAsync();
        }

        private async Task UpdateCart()
        {
            // UpdateBasket's result replaces the local list, including the quantities the user
            // edited.
            basketModels = await _basketViewModels.UpdateBasket(basketModels);
            await Updatecount.InvokeAsync();
        }

        /// <summary>
        /// Saves the basket as an order, empties the basket and hands the browser to the payment
        /// link the service answered with.
        /// </summary>
        private async Task Checkout()
        {
            // 0 counts as no address chosen, and nothing is sent.
            if (addressId == 0)
            {
                ErrorMessage = "Please choose a delivery address.";
                return;
            }
            // OrderLines is the basket list itself, and Total is read at this moment.
            var paymentLink = await _orderViewModels.SaveOrder(new OrderModel { UserId = userId, AddressId = addressId, Total = Total, OrderLines = basketModels });
            // A null or empty link counts as failure. The basket is left intact so the user can
            // try again.
            if (string.IsNullOrEmpty(paymentLink))
            {
                ErrorMessage = "Your order could not be placed, please try again.";
                return;
            }
            // The basket is emptied only once the order has been saved.
            await _basketViewModels.RemoveAllFromBasket();
            await Updatecount.InvokeAsync();
            redirecting = true;
            // Passing true makes the browser load the payment link as a new page instead of
            // routing inside the app.
            _navigationManager.NavigateTo(paymentLink, true);
        }
    }
}
