/*
 * Client-side user account calls to the Users API. Each method builds a request URI through the
 * injected API client, posts the caller's model, and turns the reply into a result. Login reads a
 * nested response payload into a UserModel, while the other four methods parse a string reply as a
 * bool. Every method catches any exception, logs it, and returns null or false instead of
 * throwing, so callers must check what comes back.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace NorreVik.Web.Client.ViewModels
{
    public class UserViewModels : IUserViewModels
    {

        private readonly ILogger<ProductViewModels> _logger;
        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }

        /// <summary>
        /// Dependencies come from the container and are stored as given, with no null checks.
        /// </summary>
        public UserViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<ProductViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }

        /// <summary>
        /// Returns a fresh empty UserModel when the server's envelope has no response payload, so
        /// null means only that an exception was caught.
        /// </summary>
        public async Task<UserModel> LoginAsync(UserModel model)
        {
            try
            {
                UserModel _model = new UserModel();
                APIResponseModel _resp = new APIResponseModel();
                string endPoint = string.Format(CultureInfo.InvariantCulture, "api/Users");
                string queryParams = "";
                // The query string is empty, and the route is resolved against the Web endpoint
                // type.
                Uri uri = _apiClient.CreateRequestUri(endPoint, queryParams, (int)EndPointTypes.Web, "1");
                // Data is the APIResponseModel envelope, and the user itself sits in its response
                // property.
                _resp = (await _apiClient.SendAsync<APIResponseModel, UserModel>(uri, model, HttpMethod.Post)).Data;

                // If Data is null, reading response throws despite the null-forgiving operator,
                // and the catch below turns that into a null result.
                if (_resp!.response != null)
                {
                    // Relies on response's ToString giving JSON text; case-insensitive matching
                    // lets a key such as "userName" fill UserName.
                    _model = JsonSerializer.Deserialize<UserModel>(_resp.response!.ToString()!, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                }
                return _model;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UserViewModels LoginAsync");
                return null;
            }
        }

        /// <summary>
        /// Posts the model to the SaveUser route and expects a string reply.
        /// </summary>
        public async Task<bool> SaveUser(UserModel model)
        {
            try
            {
                string endPoint = string.Format(CultureInfo.InvariantCulture, "api/Users/SaveUser");
                string queryParams = "";
                Uri uri = _apiClient.CreateRequestUri(endPoint, queryParams, (int)EndPointTypes.Web, "1");
                // Convert.ToBoolean accepts "True" or "false" in any case and maps a null reply to
                // false; other text such as "ok" throws FormatException, which is caught and
                // yields false.
                bool success = Convert.ToBoolean((await _apiClient.SendAsync<string, UserModel>(uri, model, HttpMethod.Post)).Data);
                return success;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UserViewModels LoginAsync");
                return false;
            }
        }
        /// <summary>
        /// Posts to the ForgotPassword route and applies the same string-to-bool parsing as
        /// SaveUser.
        /// </summary>
        public async Task<bool> SendResetEmail(ResetPasswordModel model)
        {
            try
            {
                string endPoint = string.Format(CultureInfo.InvariantCulture, "api/Users/ForgotPassword");
                string queryParams = "";
                Uri uri = _apiClient.CreateRequestUri(endPoint, queryParams, (int)EndPointTypes.Web, "1");
                bool success = Convert.ToBoolean((await _apiClient.SendAsync<string, ResetPasswordModel>(uri, model, HttpMethod.Post)).Data);
                return success;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UserViewModels ResetEmail");
                return false;
            }
        }
        /// <summary>
        /// Returns true only when the VerifyEmail reply parses as true; a failed parse or request
        /// yields false.
        /// </summary>
        public async Task<bool> VerifyEmail(RandomNumberModel model)
        {
            try
            {
                string endPoint = string.Format(CultureInfo.InvariantCulture, "api/Users/VerifyEmail");
                string queryParams = "";
                Uri uri = _apiClient.CreateRequestUri(endPoint, queryParams, (int)EndPointTypes.Web, "1");
                bool verified = Convert.ToBoolean((await _apiClient.SendAsync<string, RandomNumberModel>(uri, model, HttpMethod.Post)).Data);
                return verified;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UserViewModels ResetEmail");
                return false;
            }
        }
        /// <summary>
        /// Posts the reset model to the ResetPassword route, and a null or unparsable reply gives
        /// false.
        /// </summary>
        public async Task<bool> ResetPassword(ResetPasswordModel model)
        {
            try
            {
                string endPoint = string.Format(CultureInfo.InvariantCulture, "api/Users/ResetPassword");
                string queryParams = "";
                Uri uri = _apiClient.CreateRequestUri(endPoint, queryParams, (int)EndPointTypes.Web, "1");
                bool success = Convert.ToBoolean((await _apiClient.SendAsync<string, ResetPasswordModel>(uri, model, HttpMethod.Post)).Data);
                return success;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UserViewModels ResetEmail");
                return false;
            }
        }
    }
}
