/*
 * Reads product catalogue data from the order-product API: products, product types, categories,
 * subcategories, institutions, images, image lines, stock item lines and stock item attributes.
 * Every method builds a path under api/OrderProduct, sometimes with an id appended, turns it into
 * a request URI through the shared client with an empty parameter string, sends it and hands back
 * the response's Data. Any exception is logged with a fixed message and turned into null, so
 * callers must null-check every result. GetProductImageLines and GetstockItemLines also turn a
 * null Data into an empty list, which lets their callers tell an empty answer from a failed call.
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
    public class ProductViewModels : IProductViewModels
    {

        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }
        private readonly ILogger<ProductViewModels> _logger;

        public ProductViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<ProductViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }

        /// <summary>
        /// Unlike the other list calls, the filter is posted as the request body rather than
        /// written into the URL.
        /// </summary>
        public async Task<List<OrderProductModel>> GetAllOrderProducts(FilterModel filterModel)
        {
            try
            {

                var url = "api/OrderProduct/getAllorderproduct";

                var parameters = $"";
                // string.Format with no placeholders leaves the path as written, and the client
                // joins it with the empty parameter string.
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<OrderProductModel>, FilterModel>(requestUrl, filterModel, HttpMethod.Post);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"Product GetAll");
                // A call that throws gives null here, not an empty list.
                return null;
            }
        }

        public async Task<List<ProductTypeModel>> GetAllProductType()
        {
            try
            {

                // Product types are requested with no id or filter, so the whole list comes back.
                var url = "api/OrderProduct/getAlltypes";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                // A GET with no body: the string type argument only fills the request-body slot,
                // which is null here.
                var response = await _apiClient.SendAsync<List<ProductTypeModel>, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductType GetAll");
                return null;
            }
        }

        public async Task<OrderProductModel> GetProduct(int id)
        {
            try
            {

                // The id is appended as its decimal text, so id 42 gives
                // "api/OrderProduct/getProduct/42".
                var url = "api/OrderProduct/getProduct/" + id;

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<OrderProductModel, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetProduct");
                return null;
            }
        }

        public async Task<List<StockItemProductAttributeModel>> GetOrderProductAttributes(int id)
        {
            try
            {

                // The id goes onto the stock-item attributes path;
                // GetOrderProductAttributesByStockLineId below asks for the same kind of list by
                // stock line id.
                var url = "api/OrderProduct/getStockItemAttributes/" + id;

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<StockItemProductAttributeModel>, string>(requestUrl, null, HttpMethod.Get);
                // Data is returned without the empty-list substitution used by the line lookups,
                // so an absent answer reaches the caller as null.
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetOrderProductAttributes");
                return null;
            }
        }

        public async Task<List<ProductCategoryModel>> GetproductCategories()
        {
            try
            {

                // The whole category list is requested, with no id or filter.
                var url = "api/OrderProduct/getallcategories";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync <List<ProductCategoryModel>, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetproductCategories");
                return null;
            }
        }

        public async Task<List<ProductSubCategoryModel>> GetproductSubCategories()
        {
            try
            {

                // Subcategories come from their own endpoint and call, apart from the categories
                // above.
                var url = "api/OrderProduct/getallsubcategories";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<ProductSubCategoryModel>, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetproductSubCategories");
                return null;
            }
        }

        public async Task<List<InstitutionModel>> GetInstitutionModels()
        {
            try
            {

                // Institutions come from the same OrderProduct controller as products and are
                // requested with no filter.
                var url = "api/OrderProduct/getallInstitutes";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<InstitutionModel>, string>(requestUrl, null, HttpMethod.Get);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetInstitutionModels");
                return null;
            }
        }

        public async Task<Stream> GetImage(ProductImageLineModel model)
        {
            try
            {

                var url = "api/OrderProduct/productimage";

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                // Uses the client's stream call instead of SendAsync: the image line model is
                // posted as the body and the Stream is returned in Data, unread, to the caller.
                var response = await _apiClient.GetStreamSendAsync<Stream, ProductImageLineModel>(requestUrl, model, HttpMethod.Post);
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"OrderProduct GetImage");
                // On failure the caller gets null instead of a stream.
                return null;
            }
        }

        public async Task<List<ProductImageLineModel>> GetProductImageLines(int Id)
        {
            try
            {

                // Id 5, for example, gives "api/OrderProduct/getProductImagelines/5".
                var url = "api/OrderProduct/getProductImagelines/" + Id;

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<ProductImageLineModel>, string>(requestUrl, null, HttpMethod.Get);
                // A null Data becomes an empty list, so null from this method only means that the
                // call threw.
                if (response.Data != null)
                {
                    return response.Data;
                }
                else
                {
                    return new List<ProductImageLineModel>();
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"ProductViewModels GetProductImageLines");
                return null;
            }
        }


        public async Task<List<StockItemLineModel>> GetstockItemLines(int StockItemId)
        {
            try
            {

                // StockItemId is appended as plain decimal text, the same way as the ids in the
                // other lookups.
                var url = "api/OrderProduct/getstockitemlines/" + StockItemId;

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<StockItemLineModel>, string>(requestUrl, null, HttpMethod.Get);
                // Same rule as GetProductImageLines: an empty list when Data is null, and null
                // only when an exception was caught.
                if (response.Data != null)
                { return response.Data; }
                else { return new List<StockItemLineModel>(); }


            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetstockItemLines");
                return null;
            }
        }

        public async Task<List<StockItemProductAttributeModel>> GetOrderProductAttributesByStockLineId(int StockItemLineId)
        {
            try
            {

                // Differs from GetOrderProductAttributes only in its path and in taking a stock
                // line id.
                var url = "api/OrderProduct/getStockItemAttributesByStockLineId/" + StockItemLineId;

                var parameters = $"";
                var requestUrl = _apiClient.CreateRequestUri(string.Format(CultureInfo.InvariantCulture, url), parameters);

                var response = await _apiClient.SendAsync<List<StockItemProductAttributeModel>, string>(requestUrl, null, HttpMethod.Get);
                // As in GetOrderProductAttributes, Data is passed on without a null check, so an
                // absent answer reaches the caller as null.
                return response.Data;

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, $"ProductViewModels GetOrderProductAttributesByStockLineId");
                return null;
            }
        }


    }

}
