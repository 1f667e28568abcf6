/*
 * Lists a signed-in user's orders, found by the user id kept in local storage. For anyone else the
 * list stays empty. ShowOrder fetches one order by id and keeps it in selectedOrder.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace NorreVik.Web.Client.Pages
{
    [Route("/MyOrders")]
    public partial class MyOrders : ComponentBase
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }
        [Inject] private ILocalStorageService _localStorageService { get; set; }
        [Inject] protected IOrderViewModels _orderViewModels { get; set; }
        public List<OrderModel> orderModels = new List<OrderModel>();
        public OrderModel selectedOrder;

        protected override async Task OnInitializedAsync()
        {
            var state = await authenticationStateTask;
            if (state.User.Identity?.IsAuthenticated == true)
            {
                var userId = await _localStorageService.GetItemAsync<int>("userId");
                // A null answer from the service becomes an empty list.
                orderModels = await _orderViewModels.GetAllUserOrders(userId) ?? new List<OrderModel>();
            }
        }

        private async Task ShowOrder(int orderId)
        {
            selectedOrder = await _orderViewModels.GetOrder(orderId);
        }
    }
}
