/*
 * Fetches the list of countries from the order-product API through the shared API client; if the
 * call throws, the error is logged and null is returned.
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
    public class CountryViewModels : ICountryViewModels
    {

        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }
        private readonly ILogger<ProductViewModels> _logger;

        public CountryViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<ProductViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }
        public async Task<List<CountryModel>> GetAllCountries()
        {
            try
            {

                var url = "api/OrderProduct/GetAllCountries";

                var parameters = $"";
                // The path has no format placeholders, so string.Format returns it unchanged, and
                // the empty parameter string is passed to the client with it.
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                // A GET with no body: the FilterModel type argument only fills the request-body
                // slot, which is null here.
                var response = await _apiClient.SendAsync<List<CountryModel>, FilterModel>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"Product GetAll");
                return null;
            }
        }


    }

}
