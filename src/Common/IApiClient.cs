/*
 * Declares the request operations ApiClient provides, plus an endpoint kind enum whose Web value,
 * cast to int, is the EndPointType default of CreateRequestUri.
 */
using NorsaTix.API.Models;

namespace NorreVik.Web.Client.Common
{
    internal enum EndPointTypes
    {
        Web = 0,
        User = 1
    }
    public interface IApiClient
    {
        Task<Message<T1>> SendAsync<T1, T2>(Uri requestUrl, T2 content, HttpMethod method);
        Uri CreateRequestUri(string relativePath, string queryString = "", int EndPointType = (int)EndPointTypes.Web, string apiVersion = "1");
        HttpContent CreateHttpContent<T>(T content);
        Task addHeaders();
        Task<Message<T>> PostMultipartFormDataAsync<T>(Uri requestUrl, MultipartFormDataContent content);
        /// <summary>
        /// T1 must be a type the response stream can be cast to, such as Stream.
        /// </summary>
        Task<Message<T1>> GetStreamSendAsync<T1, T2>(Uri requestUrl, T2 content, HttpMethod method);
    }
}
