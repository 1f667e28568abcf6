/*
 * Posts an EmailParameterModel to the order-product SendEmail endpoint through the shared API
 * client and returns the boolean the server puts in Data.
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
    public class PaymentViewModels : IPaymentViewModels
    {

        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }
        private readonly ILogger<ProductViewModels> _logger;

        public PaymentViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<ProductViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }

        public async Task<bool> SendEmail(EmailParameterModel model)
        {
            try
            {

                var url = "api/OrderProduct/SendEmail/";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                // The model travels as the POST body, and the path keeps its trailing slash when
                // it is handed to the client.
                var response = await _apiClient.SendAsync<bool, EmailParameterModel>(requestUrl, model, HttpMethod.Post);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"PaymentViewModels SendEmail");
                // Any exception is logged and reported as false, so false can mean either a failed
                // call or a server reply of false.
                return false;
            }
        }
    }

}
