/*
 * Each call builds a relative path and turns it into a request URI through
 * IApiClient.CreateRequestUri. It sends the request with SendAsync and returns the answer's Data.
 * Any exception is logged and turned into null or false, so callers can't tell a failed request
 * from a missing result. Cart and Addresses replace a null list with an empty one.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Net.Http;


namespace NorreVik.Web.Client.ViewModels
{
    /// <summary>
    /// Client calls for a user's delivery addresses: the list, one address, and saving one.
    /// </summary>
    public class AddressViewModels : IAddressViewModels
    {
        private readonly ILogger<AddressViewModels> _logger;
        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }
        public AddressViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<AddressViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }

        /// <summary>
        /// The id is the user's; a failure gives null after logging.
        /// </summary>
        public async Task<List<AddressModel>> GetAllAddress(int id)
        {
            try
            {
                var url = $"api/Address/getAllAddress/{id}";
                var getAddressUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), "");
                // The body type is string and the body is null, because a GET carries only the
                // path.
                var response = await _apiClient.SendAsync<List<AddressModel>, string>(getAddressUrl, null, HttpMethod.Get);
                return response.Data;
            }
            catch (Exception ex)
            {
                // The exception is logged with the method's name, and callers receive null
                // instead.
                _logger.LogError(ex, $"AddressViewModels GetAllAddress");
                return null;
            }
        }

        public async Task<AddressModel> GetAddress(int id)
        {
            try
            {
                var url = $"api/Address/getAddress/{id}";
                var getAddressUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), "");
                var response = await _apiClient.SendAsync<AddressModel, string>(getAddressUrl, null, HttpMethod.Get);
                return response.Data;
            }
            catch (Exception ex)
            {
                // A failed lookup is logged and returns null, the same as an address that isn't
                // there.
                _logger.LogError(ex, $"AddressViewModels GetAddress");
                return null;
            }
        }

        /// <summary>
        /// AddressId 0 adds the address, any other replaces it. Returns the service's answer, or
        /// false after logging when the request throws.
        /// </summary>
        public async Task<bool> Save(AddressModel model)
        {
            try
            {
                var url = "api/Address/SaveAddress";
                var saveAddressUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), "");
                // The model is posted as the body, and the service answers with a bool in Data.
                var response = await _apiClient.SendAsync<bool, AddressModel>(saveAddressUrl, model, HttpMethod.Post);
                return response.Data;
            }
            catch (Exception ex)
            {
                // The exception is logged, and callers see false, as if the save had been refused.
                _logger.LogError(ex, $"AddressViewModels Save");
                return false;
            }
        }
    }

}
