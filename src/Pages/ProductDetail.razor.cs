/*
 * Runs again whenever id changes. It loads the product, then every image as a data URI, skipping
 * lines that give no image. It then loads the stock lines of the product's stock item, and each
 * line's attribute rows keyed by stock line id. When the product is not found it returns before
 * touching the lists.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using NorreVik.Web.Client.Components;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;

namespace NorreVik.Web.Client.Pages
{
    /// <summary>
    /// The page the shop grid's product names link to: all the product's images and its stock
    /// lines with their options; Add to cart opens the same QuickView as the shop.
    /// </summary>
    [Route("/product/{id:int}")]
    public partial class ProductDetail : ComponentBase
    {
        [Parameter] public int id { get; set; }
        [Inject] protected IProductViewModels _productViewModels { get; set; }
        QuickView Modal { get; set; }
        public OrderProductModel ProductModel;
        public List<string> images = new List<string>();
        public List<StockItemLineModel> stockItemLines = new List<StockItemLineModel>();
        public Dictionary<int, List<StockItemProductAttributeModel>> lineRows = new Dictionary<int, List<StockItemProductAttributeModel>>();

        protected override async Task OnParametersSetAsync()
        {
            ProductModel = await _productViewModels.GetProduct(id);
            if (ProductModel == null)
            {
                return;
            }
            // A new list is made so that a change of id does not append to the previous product's
            // images.
            images = new List<string>();
            // Images are fetched one after another, so they keep the order of the image lines.
            foreach (var line in await _productViewModels.GetProductImageLines(id) ?? new List<ProductImageLineModel>())
            {
                var image = await ImageData.GetDataUri(_productViewModels, line);
                if (image != null)
                {
                    images.Add(image);
                }
            }
            // Stock lines are looked up by the product's StockItemId, not by the product id.
            stockItemLines = await _productViewModels.GetstockItemLines(ProductModel.StockItemId) ?? new List<StockItemLineModel>();
            lineRows = new Dictionary<int, List<StockItemProductAttributeModel>>();
            foreach (var line in stockItemLines)
            {
                // This makes one request per stock line. A line with no rows gets an empty list,
                // so every line id has an entry.
                lineRows[line.StockItemLineId] = await _productViewModels.GetOrderProductAttributesByStockLineId(line.StockItemLineId) ?? new List<StockItemProductAttributeModel>();
            }
        }
    }
}
