/*
 * Wraps an HttpClient to call a JSON web API with a bearer token kept in browser local storage.
 * Each send method first awaits addHeaders, which reads the stored tokens, asks GetRefreshToken
 * for a new pair once the access token's expiry has passed, saves any new pair and puts the
 * current token in the client's default Authorization header. The send methods then issue the
 * request, throw on a non-success status and wrap the body in a Message with the status and reason
 * phrase. CreateRequestUri and the refresh call both resolve paths against the configured base
 * address.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace NorreVik.Web.Client.Common
{
    public class ApiClient : IApiClient
    {
        /// <summary>
        /// Shared client whose DefaultRequestHeaders addHeaders rewrites before every request, so
        /// the Authorization header is state carried across calls on this instance.
        /// </summary>
        public readonly HttpClient _httpClient;
        /// <summary>
        /// Must be a CustomAuthenticationStateProvider at run time, since the 401 handling casts it
        /// to that type.
        /// </summary>
        public readonly AuthenticationStateProvider AuthenticationStateProvider;
        public readonly IConfiguration _configuration;
        public IHttpClientFactory _clientFactory { get; }
        public ILocalStorageService _localStorageService { get;  }
        public AppSettings _appSettings { get; }
        public ApiClient(
            IOptions<AppSettings> appSettings,
            HttpClient httpClient, 
            IConfiguration configuration,
            ILocalStorageService localStorageService, 
            IHttpClientFactory clientFactory,
            AuthenticationStateProvider authenticationStateProvider)
        {
            AuthenticationStateProvider = authenticationStateProvider;
            _configuration = configuration;
            _appSettings = appSettings.Value;
            // Replaces the bound BaseAddress with the configuration key baseaddress; a null or
            // relative value makes new Uri throw later in CreateRequestUri and GetRefreshToken.
            _appSettings.BaseAddress = _configuration.GetValue<string>("baseaddress");
            _localStorageService = localStorageService;
            _httpClient = httpClient;
            _clientFactory = clientFactory;
        }
        #region API Requests
        /// <summary>
        /// Because EnsureSuccessStatusCode throws on any non-2xx status, a returned Message always
        /// has IsSuccess true; failures reach the caller as exceptions.
        /// </summary>
        public async Task<Message<T1>> SendAsync<T1,T2>(Uri requestUrl, T2 content, HttpMethod method)
        {
            await addHeaders();
            var requestMessage = new HttpRequestMessage();

            if (content != null)
            {
                requestMessage.Content = CreateHttpContent(content);
            }

            requestMessage.Method = method;
            requestMessage.RequestUri = requestUrl;

            var response = await _httpClient.SendAsync(requestMessage);

            // A 401 marks the user logged out before the status check below throws, so sign-out
            // happens even though the caller gets an exception.
            if(response.StatusCode == HttpStatusCode.Unauthorized)
            {
                await ((CustomAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsLoggedOut();
            }

            response.EnsureSuccessStatusCode();

            var stringContent = await response.Content.ReadAsStringAsync();

            var model = new Message<T1>();

            // A body containing a brace or bracket is treated as JSON; anything else is returned
            // as the raw string when T1 is string, and read as a JSON value (such as true) otherwise.
            if (stringContent.Contains("{") || stringContent.Contains("["))
            {
                // Case-insensitive matching lets a body such as {"id":5} fill a property named Id.
                model.Data = JsonSerializer.Deserialize<T1>(stringContent, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            else if (!string.IsNullOrEmpty(stringContent))
            {
                // An empty body leaves Data at its default.
                model.Data = typeof(T1) == typeof(string) ? (T1)(object)stringContent : JsonSerializer.Deserialize<T1>(stringContent);
            }

            model.IsSuccess = response.IsSuccessStatusCode;
            model.ReturnMessage = response.ReasonPhrase;

            return model;
        }
        /// <summary>
        /// Unlike SendAsync there is no 401 sign-out, and a body with no brace or bracket, empty
        /// included, is cast straight to T, which succeeds only when T is string.
        /// </summary>
        public async Task<Message<T>> PostMultipartFormDataAsync<T>(Uri requestUrl, MultipartFormDataContent content)
        {
            await addHeaders();

            var response = await _httpClient.PostAsync(requestUrl.ToString(), content);
            response.EnsureSuccessStatusCode();

            var stringContent = await response.Content.ReadAsStringAsync();
            var model = new Message<T>();

            if (stringContent.Contains("{") || stringContent.Contains("["))
            {
                model.Data = JsonSerializer.Deserialize<T>(stringContent, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            else
            {
                model.Data = (T)(object)stringContent;
            }

            model.IsSuccess = response.IsSuccessStatusCode;
            model.ReturnMessage = response.ReasonPhrase;

            return model;
        }
        /// <summary>
        /// Data is the unread response stream; T1 must be Stream or a type the stream can be cast
        /// to, or the cast throws InvalidCastException.
        /// </summary>
        public async Task<Message<T1>> GetStreamSendAsync<T1, T2>(Uri requestUrl, T2 content, HttpMethod method)
        {
            await addHeaders();
            var requestMessage = new HttpRequestMessage();
            if (content != null)
            {
                requestMessage.Content = CreateHttpContent(content);
            }
            requestMessage.Method = method;
            requestMessage.RequestUri = requestUrl;

            var response = await _httpClient.SendAsync(requestMessage);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                await ((CustomAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsLoggedOut();
            }
            response.EnsureSuccessStatusCode();

            var streamContent = await response.Content.ReadAsStreamAsync();
            var model = new Message<T1>()
            {
                Data = (T1)(object)streamContent,
                IsSuccess = response.IsSuccessStatusCode,
                ReturnMessage = response.ReasonPhrase
            };
            return model;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Uses standard Uri resolution: with a base ending in /api/, Products gives /api/Products,
        /// but without the trailing slash the last segment is replaced, giving /Products. The query
        /// string replaces any existing query.
        /// </summary>
        public Uri CreateRequestUri(string relativePath, string queryString = "", int EndPointType = (int)EndPointTypes.Web, string apiVersion = "1")
        {
            var endpoint = new Uri(new Uri(_appSettings.BaseAddress), relativePath);
            var uriBuilder = new UriBuilder(endpoint);

            uriBuilder.Query = queryString;

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Default System.Text.Json options keep property names in their C# casing.
        /// </summary>
        public HttpContent CreateHttpContent<T>(T content)
        {
            return new StringContent(
                JsonSerializer.Serialize(content), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Tokens are read, possibly refreshed and saved before the header is set, so the header
        /// carries the new token after a refresh; the stored email is not rewritten here.
        /// </summary>
        public async Task addHeaders()
        {
            var refreshRequest = new RefreshRequest();
            refreshRequest.AccessToken = await _localStorageService.GetItemAsync<string>("token");
            refreshRequest.RefreshToken = await _localStorageService.GetItemAsync<string>("refreshToken");
            refreshRequest.Email = await _localStorageService.GetItemAsync<string>("email");

            var user = await GetRefreshToken(refreshRequest);

            if (user != null)
            {
                // Saving the new pair keeps the next call from refreshing again with the old
                // refresh token.
                await _localStorageService.SetItemAsync("token", user.Token);
                await _localStorageService.SetItemAsync("refreshToken", user.RefreshToken);

                _httpClient.DefaultRequestHeaders.Remove("Authorization");
                _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("bearer", user.Token);
            }
            else
            {
                // Without a refresh the stored token, possibly null, is used unchanged.
                _httpClient.DefaultRequestHeaders.Remove("Authorization");
                _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("bearer", refreshRequest.AccessToken);
            }
        }

        /// <summary>
        /// Returns a new LoginModel only when the stored access token has expired, and null when
        /// there is no token or it is still valid.
        /// </summary>
        public async Task<LoginModel> GetRefreshToken(RefreshRequest refreshRequest)
        {
            var token = refreshRequest.AccessToken;

            var tokenHandler = new JwtSecurityTokenHandler();

            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
           
            // The token must be a JWT: ReadToken throws on other text, and a non-JWT result makes
            // the as cast null so ValidTo throws. ValidTo is UTC and is compared with UtcNow
            // without leeway.
            var expirationTimeUTC = (tokenHandler.ReadToken(token) as JwtSecurityToken).ValidTo;
            var currentUTC = DateTime.UtcNow;

            if (expirationTimeUTC < currentUTC)
            {
                var endpointStr = "api/Users/RefreshToken";
                var endpoint = new Uri(new Uri(_appSettings.BaseAddress), endpointStr);
                var endpointUriBuilder = new UriBuilder(endpoint);
                // The refresh uses the same client, so it carries the Authorization header left by
                // the previous call; a failed refresh throws out of addHeaders and the calling
                // send method.
                var refreshResponse = await _httpClient.PostAsync(endpointUriBuilder.Uri.ToString(), CreateHttpContent(refreshRequest));

                refreshResponse.EnsureSuccessStatusCode();

                return JsonSerializer.Deserialize<LoginModel>(await refreshResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                    { PropertyNameCaseInsensitive = true });
            }

            return null;
        }
        #endregion
    }
}
