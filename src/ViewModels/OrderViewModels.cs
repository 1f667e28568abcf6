/*
 * Sends order requests to the API through the shared client: saving an order, listing a user's
 * orders, calling UpdateOrderOrdered with an order id and a total, and fetching one order. Each
 * method builds its path, turns it into a request URI, sends it and returns the response's Data.
 * Any exception is caught, logged and replaced by a fallback value. The fallbacks differ by method
 * (empty string, empty list, false or a blank OrderModel), so a failed call cannot be told from an
 * empty result by a null check alone.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Net.Http;


namespace NorreVik.Web.Client.ViewModels
{
    public class OrderViewModels : IOrderViewModels
    {
        private readonly ILogger<OrderViewModels> _logger;
        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }
        public OrderViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<OrderViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }

        public async Task<string> SaveOrder(OrderModel model)
        {
            try
            {

                var url = $"api/OrderProduct/SaveOrder";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                // The order is sent as the POST body, and the string the server puts in Data is
                // returned as it is.
                var response = await _apiClient.SendAsync<string, OrderModel>(requestUrl, model, HttpMethod.Post);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"OrderViewModels SaveOrder");
                // An empty string, not null, signals that the save threw.
                return "";
            }
        }

        public async Task<List<OrderModel>> GetAllUserOrders(int UserId)
        {
            try
            {

                var url = $"api/Order/getAllUserOrders/{UserId}";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<OrderModel>, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"OrderViewModels GetAllUserOrders");
                // A failed call yields an empty list, the same result as a user with no orders.
                return new List<OrderModel>();
            }
        }

        public async Task<bool> UpdateOrderOrdered(int OrderId, decimal Total)
        {
            try
            {

                // string.Create with the invariant culture always writes Total with a dot
                // separator, so OrderId 7 and Total 12.50 give
                // "api/Order/UpdateOrderOrdered/7/12.50" whatever the user's culture is.
                var url = string.Create(CultureInfo.InvariantCulture, $"api/Order/UpdateOrderOrdered/{OrderId}/{Total}");

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<bool, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"OrderViewModels UpdateOrderOrdered");
                // False covers both a call that threw and a server reply of false.
                return false;
            }
        }

        public async Task<OrderModel> GetOrder(int OrderId)
        {
            try
            {

                var url = $"api/Order/getorder/{OrderId}";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<OrderModel, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"OrderViewModels GetOrder");
                // A failed fetch returns a new, empty OrderModel rather than null.
                return new OrderModel();
            }
        }
    }

}
