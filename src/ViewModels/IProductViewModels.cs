/*
 * Declares product catalogue reads: filtered product lists, single products, product types,
 * categories, subcategories and institutions, image lines with their images, and stock item lines
 * with the attributes tied to a product or to one stock line.
 */
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface IProductViewModels
    {
        Task<List<OrderProductModel>> GetAllOrderProducts(FilterModel filterModel);
        Task<OrderProductModel> GetProduct(int id);
        Task<List<ProductTypeModel>> GetAllProductType();
        Task<List<StockItemProductAttributeModel>> GetOrderProductAttributes(int id);        
        Task<List<ProductCategoryModel>> GetproductCategories();
        Task<List<ProductSubCategoryModel>> GetproductSubCategories();        
        Task<List<InstitutionModel>> GetInstitutionModels();        
        /// <summary>
        /// Returns a raw Stream rather than a model, for the caller to read.
        /// </summary>
        Task<Stream> GetImage(ProductImageLineModel model);        
        Task<List<ProductImageLineModel>> GetProductImageLines(int Id);        
        Task<List<StockItemLineModel>> GetstockItemLines(int StockItemId);        
        Task<List<StockItemProductAttributeModel>> GetOrderProductAttributesByStockLineId(int StockItemLineId);

    }
}
