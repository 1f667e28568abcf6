/*
 * Open fills the popup, and AddToCart uses what Open left behind. Open loads the product, its
 * attribute rows and its first image. It groups the rows by attribute into selects and clears the
 * previous choices, quantity and message. It then shows the popup through the quickmodel script.
 * AddToCart groups the same rows by stock line and takes the first line that has the chosen option
 * for every attribute. It stores that line in the basket, tells the parent through Updatecount,
 * and closes. Calling AddToCart before Open finds no rows and only sets the message.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using NorreVik.Web.Client.Models;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace NorreVik.Web.Client.Components
{
    /// <summary>
    /// The product popup: one select per attribute of the product's stock lines, a quantity, and
    /// Add to cart, which stores the stock line whose rows match every choice.
    /// </summary>
    public partial class QuickView : ComponentBase
    {
        [CascadingParameter] public EventCallback Updatecount { get; set; }
        [Inject] public IJSRuntime jsRunTime { get; set; }
        [Inject] protected IProductViewModels _productViewModels { get; set; }
        [Inject] protected IBasketViewModels _basketViewModels { get; set; }

        public OrderProductModel ProductModel;
        public string Image;
        public int Quantity = 1;
        public string Message = "";
        private bool open;
        private List<StockItemProductAttributeModel> rows = new();
        private List<StockItemAttributeModel> attributes = new();
        private Dictionary<int, List<StockItemAttributeOptionModel>> options = new();
        private Dictionary<int, AttributeSelectionModel> selections = new();

        /// <summary>
        /// Loads the product and its attribute rows, as Shop's own QuickView method does, and
        /// groups the rows into attributes and their options.
        /// </summary>
        public async Task Open(int productId)
        {
            ProductModel = await _productViewModels.GetProduct(productId);
            // When the service gives null, the list becomes empty. The popup then has no selects,
            // and AddToCart finds no stock line, so it shows the "not available" message.
            rows = await _productViewModels.GetOrderProductAttributes(productId) ?? new();
            Image = await ImageData.GetDataUri(_productViewModels, ProductModel?.ProductImageLine);
            var byAttribute = rows.GroupBy(r => r.AttributeId).ToList();
            // Each attribute's name is taken from the first row in its group, so rows sharing an
            // AttributeId are expected to share a name.
            attributes = byAttribute.Select(g => new StockItemAttributeModel { AttributeId = g.Key, AttributeName = g.First().AttributeName }).ToList();
            // An option can be chosen when any stock line offers it enabled.
            options = byAttribute.ToDictionary(g => g.Key, g => g.GroupBy(r => r.AttributeOptionId)
                .Select(o => new StockItemAttributeOptionModel { AttributeOptionId = o.Key, AttributeOptionName = o.First().AttributeOptionName, IsEnabled = o.Any(r => r.IsEnabled) })
                .ToList());
            // There is one selection per attribute, keyed by attribute id. The dictionary is
            // rebuilt on every Open, so a previous product's choices never carry over.
            selections = attributes.ToDictionary(a => a.AttributeId, a => new AttributeSelectionModel { AttributeId = a.AttributeId, AttributeName = a.AttributeName });
            Quantity = 1;
            Message = "";
            open = true;
            // This asks for a render with the new product before the quickmodel script runs.
            StateHasChanged();
            await jsRunTime.InvokeVoidAsync("quickmodel");
        }

        private async Task AddToCart()
        {
            var line = rows.GroupBy(r => r.StockItemLineId)
                .FirstOrDefault(l => selections.Values.All(s => l.Any(r => r.AttributeId == s.AttributeId && r.AttributeOptionId == s.AttributeOptionId)));
            if (line == null)
            {
                Message = "This combination is not available, please choose another.";
                return;
            }
            // The basket item's Id is the stock line id, and its lines are that stock line's
            // attribute rows. The price comes from PriceGBP.
            await _basketViewModels.SetBasketItems(new BasketModel
            {
                Id = line.Key,
                basketlines = line.ToList(),
                StockItemId = ProductModel.StockItemId,
                ProductId = ProductModel.ProductId,
                Name = ProductModel.ProductName,
                Price = ProductModel.PriceGBP,
                VatPercentage = ProductModel.VatPercentage,
                Image = Image,
                Quantity = Quantity
            });
            // Updatecount comes from the parent, which can then refresh its basket count before
            // the popup closes.
            await Updatecount.InvokeAsync();
            open = false;
        }
    }
}
