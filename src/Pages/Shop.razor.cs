/*
 * Renders a shop page that lists a paged, filterable product grid and opens a quick-view modal for
 * a product. OnParametersSetAsync builds a fresh FilterModel from the route, loads the first page
 * of products, then loads the category, sub-category and institution lists. Every user action
 * writes into the one shared filterModel and calls FetchProduct, which replaces orderProductModels
 * and productTypeModels. BuildRenderTree reads those fields to draw the type buttons, filter
 * panel, grid and pager. JavaScript interop calls keep the browser-side highlighting and the
 * isotope grid in step with the filter state.
 */
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using NorreVik.Web.Client.Components;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Web;

namespace NorreVik.Web.Client.Pages
{
    /// <summary>
    /// The plain /shop route leaves both int parameters at 0. The :int constraints stop the second
    /// route from matching when a segment is not an integer.
    /// </summary>
    [Route("/shop")]
    [Route("/shop/{CategoryId:int}/{SubCategoryId:int}")]

    public class Shop : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree, and used by each
        /// product's Quick View link.
        /// </summary>
        QuickView Modal { get; set; }
        /// <summary>
        /// Route value, 0 when the page is reached through /shop; it is copied into the filter only
        /// when SubCategoryId is also positive.
        /// </summary>
        [Parameter] public int CategoryId { get; set; }
        [Parameter] public int SubCategoryId { get; set; }
        [Inject] public IJSRuntime jsRunTime { get; set; }
        [Inject] protected NavigationManager _navigation { get; set; }
        [Inject] protected IProductViewModels _productViewModels { get; set; }
        /// <summary>
        /// Current page of products, replaced on every fetch; the pager takes its row total and
        /// page number from the first element.
        /// </summary>
        public List<OrderProductModel> orderProductModels = new List<OrderProductModel>();
        public List<ProductTypeModel> productTypeModels = new List<ProductTypeModel>();
        public OrderProductModel ProductModel = new OrderProductModel();
        /// <summary>
        /// Shared filter state: the handlers below change it, and the two select elements write
        /// into it directly through their binders.
        /// </summary>
        public FilterModel filterModel = new FilterModel();
        public List<StockItemProductAttributeModel> stockItemProductAttributeModels = new List<StockItemProductAttributeModel>();
        public List<ProductCategoryModel> productCategoryModels = new List<ProductCategoryModel>();
        public List<ProductSubCategoryModel> productSubCategoryModels = new List<ProductSubCategoryModel>();
        public List<InstitutionModel> institutionModels = new List<InstitutionModel>();
        public string quickView = "";
        protected override async Task OnParametersSetAsync()
        {
            // A new filter is made each time parameters are set, so moving between the two routes
            // drops any institute, sort or page the user had chosen.
            filterModel = new FilterModel();
            // Both ids must be positive to apply; for example /shop/3/0 leaves both at 0, which
            // the page treats as All.
            if ((CategoryId > 0) && (SubCategoryId > 0))
            {
                filterModel.CategoryId = CategoryId;
                filterModel.SubCategoryId = SubCategoryId;
            }
            // The Pager component is also given 20 as RowsInAPage, so the two values stay in step.
            filterModel.PagerSize = 20;
            filterModel.PagerNumber = 1;
            // Sort codes match the Sort By links in BuildRenderTree: 1 is by name, 2 is price low
            // to high and 3 is price high to low.
            filterModel.OrderBy = 1;
            // Products are fetched before the lookup lists, and those lists are reloaded every
            // time parameters are set.
            await GetAllProducts(filterModel);
            productCategoryModels = await _productViewModels.GetproductCategories();
            productSubCategoryModels = await _productViewModels.GetproductSubCategories();
            institutionModels = await _productViewModels.GetInstitutionModels();
        }
        protected async Task GetAllProducts(FilterModel filterModel)
        {
            await FetchProduct(filterModel);
        }
        /// <summary>
        /// The isotope script is started once, after the first render, when the grid markup exists
        /// in the page.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await jsRunTime.InvokeVoidAsync("isotope");
            }
            // Runs after every render to re-highlight the category link whose id is the current
            // CategoryId. The category anchors use their category id as their element id, and the
            // All link uses "0".
            await jsRunTime.InvokeVoidAsync("selectCategory", "#" + filterModel.CategoryId.ToString());
        }
        /// <summary>
        /// Loads the product and its stock attributes into ProductModel and
        /// stockItemProductAttributeModels. It then re-renders before asking the quickmodel script
        /// to show the modal, so the modal has current data.
        /// </summary>
        protected async Task QuickView(int id)
        {
            ProductModel = await _productViewModels.GetProduct(id);
            stockItemProductAttributeModels = await _productViewModels.GetOrderProductAttributes(id);
            StateHasChanged();
            await jsRunTime.InvokeVoidAsync("quickmodel");
        }
        /// <summary>
        /// Only the name reaches the script, as an id selector. Button ids are "Allproducts" or the
        /// product type name, so the matching button is picked. No server fetch happens here.
        /// </summary>
        protected async Task SelectType(int id, string name)
        {
            await jsRunTime.InvokeVoidAsync("selecttype", "#" + name);
        }
        /// <summary>
        /// Keeps every other filter value and only moves to the requested page.
        /// </summary>
        protected async Task PagerPageChanged(int page)
        {
            filterModel.PagerNumber = page;
            await FetchProduct(filterModel);
        }

        /// <summary>
        /// Applies whatever the sub-category and institute selects have already written into
        /// filterModel. It goes back to page 1, because the old page number may not exist under the
        /// new filter.
        /// </summary>
        async Task Filter()
        {
            filterModel.PagerNumber = 1;
            await FetchProduct(filterModel);
        }
        /// <summary>
        /// The clicked sort link is highlighted by its element id before the new order is fetched
        /// from page 1.
        /// </summary>
        async Task OrderByFilter(int OrderBy, string id)
        {
            await jsRunTime.InvokeVoidAsync("selectOrderBy", "#" + id);
            filterModel.OrderBy = OrderBy;
            filterModel.PagerNumber = 1;
            await FetchProduct(filterModel);
        }
        /// <summary>
        /// The link is highlighted through the category id, which is also the anchor's element id;
        /// the second argument does not take part in the selector.
        /// </summary>
        async Task CategoryFilter(int CategoryId, string id)
        {
            await jsRunTime.InvokeVoidAsync("selectCategory", "#" + CategoryId.ToString());
            filterModel.CategoryId = CategoryId;
            filterModel.PagerNumber = 1;
            await FetchProduct(filterModel);
        }
        async Task ClearFilter()
        {
            // The grid is emptied at once, so any render during the awaited script calls shows no
            // products until the fetch below completes.
            orderProductModels = new List<OrderProductModel>();
            // Highlights the All category link and the Name sort link, matching the defaults set
            // on the lines that follow.
            await jsRunTime.InvokeVoidAsync("selectCategory", "#0");
            await jsRunTime.InvokeVoidAsync("selectOrderBy", "#ByName");
            // Restores the same defaults OnParametersSetAsync uses, with no category, sub-category
            // or institute and name ordering on page 1; PagerSize is left as it was.
            filterModel.InstituteId = 0;
            filterModel.CategoryId = 0;
            filterModel.SubCategoryId = 0;
            filterModel.OrderBy = 1;
            filterModel.PagerNumber = 1;
            await FetchProduct(filterModel);
        }
        /// <summary>
        /// Loads one page of products for the given filter, then rebuilds each row as a new model.
        /// Only the fields the grid and pager use are copied into it, plus an image turned into a
        /// data URI. The product type list is reloaded afterwards and limited to active types.
        /// </summary>
        private async Task FetchProduct(FilterModel filterModel)
        {
            orderProductModels = await _productViewModels.GetAllOrderProducts(filterModel);
            // When the service returns null, no copies are made and orderProductModels stays null.
            if (orderProductModels != null)
            {
                List<OrderProductModel> orderProducts = new List<OrderProductModel>();
                // Below Code is added as GetImage is not getting the Image source 
                foreach (OrderProductModel r in orderProductModels)
                {
                    // Only id, type, name, the two prices and the pager's row count and page
                    // are carried into the new model.
                    OrderProductModel orderProduct = new OrderProductModel();
                    orderProduct.ProductId = r.ProductId;
                    orderProduct.Totalrows = r.Totalrows;
                    orderProduct.PageNumber = r.PageNumber;

                    orderProduct.ProductType = r.ProductType;
                    orderProduct.ProductName = r.ProductName;
                    orderProduct.PriceGBP = r.PriceGBP;
                    orderProduct.PriceEuro = r.PriceEuro;
                    // Only rows that have an image line get a copied image. Its Content is filled
                    // from the data URI, not from the source row.
                    if (r.ProductImageLine != null)
                    {
                        ProductImageLineModel img = new ProductImageLineModel();
                        img.ProductImageId = r.ProductImageLine.ProductImageId;
                        img.FileName = r.ProductImageLine.FileName;
                        img.ProductImageLineId = r.ProductImageLine.ProductImageLineId;

                        // Awaited once per product in turn, so a 20-row page makes 20 separate
                        // image requests, one after another.
                        var imgSource = await ImageData.GetDataUri(_productViewModels, r.ProductImageLine);
                        // With no data URI the product gets no image line, and the grid shows
                        // images/noimage.jpg for it.
                        if (imgSource != null)
                        {
                            img.Content = imgSource;
                            orderProduct.ProductImageLine = img;
                        }
                        else
                        {
                            orderProduct.ProductImageLine = null;
                        }
                    }

                    orderProducts.Add(orderProduct);
                }
                // The copies replace the service result, so the grid and pager read only the
                // rebuilt rows.
                orderProductModels = orderProducts;
            }
            productTypeModels = await _productViewModels.GetAllProductType();
            if (productTypeModels != null)
            {
                // Only types with IsActive set get a button in the type bar.
                productTypeModels = productTypeModels.Where(a => a.IsActive == true).ToList();
            }
        }

        /// <summary>
        /// Builds the page markup by hand. The sequence numbers are fixed constants so Blazor's
        /// diff can match frames between renders. Inside each loop the same numbers repeat for
        /// every item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"bg6 flex-c-m flex-w size-1 p-tb-1\"></div>\r\n\r\n\r\n");
            builder.OpenElement(1, "section");
            builder.AddAttribute(2, "class", "bg0 p-t-23 p-b-140");
            builder.AddMarkupContent(3, "<div class=\"container\"><div class=\"bread-crumb flex-w p-r-15 p-t-30 p-lr-0-lg\"><a href=\"/\" class=\"stext-109 cl8 hov-cl1 trans-04\">\r\n                Home\r\n                <i class=\"fa fa-angle-right m-l-9 m-r-10\" aria-hidden=\"true\"></i></a>\r\n\r\n            <span class=\"stext-109 cl4\">\r\n                Shop\r\n            </span></div></div>\r\n    ");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "flex-w flex-sb-m p-b-52");

            // product type buttons
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "flex-w flex-l-m filter-tope-group m-tb-10");
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "id", "Allproducts");
            // The All Products button's id is the "Allproducts" name that SelectType sends to the
            // selecttype script.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectType(0, "Allproducts")));
            builder.AddAttribute(13, "class", "stext-106 cl6 hov1 bor3 trans-04 m-r-32 m-tb-5 how-active1");
            // "*" is the all-items value, and the type buttons use "." plus the type name. That
            // class form matches the ProductType class added to each grid item.
            builder.AddAttribute(14, "data-filter", "*");
            builder.AddMarkupContent(15, "\r\n                    All Products\r\n                ");
            builder.CloseElement();
            foreach (ProductTypeModel type in productTypeModels)
            {
                builder.OpenElement(16, "button");
                builder.AddAttribute(17, "id", type.Name);
                // Each foreach iteration has its own loop variable, so every button's lambda keeps
                // its own type and does not share the last one.
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectType(type.ProductTypeId, type.Name)));
                builder.AddAttribute(19, "class", "stext-106 cl6 hov1 bor3 trans-04 m-r-32 m-tb-5");
                builder.AddAttribute(20, "data-filter", "." + type.Name);
                builder.AddContent(21, type.Name);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(22, "\r\n\r\n            ");
            builder.AddMarkupContent(23, "<div class=\"flex-w flex-c-m m-tb-10\"><div class=\"flex-c-m stext-106 cl6 size-104 bor4 pointer hov-btn3 trans-04 m-r-8 m-tb-4 js-show-filter show-filter\"><i class=\"icon-filter cl2 m-r-6 fs-15 trans-04 zmdi zmdi-filter-list\"></i>\r\n                    <i class=\"icon-close-filter cl2 m-r-6 fs-15 trans-04 zmdi zmdi-close dis-none\"></i>\r\n                    Filter\r\n                </div>\r\n\r\n                <div class=\"flex-c-m stext-106 cl6 size-105 bor4 pointer hov-btn3 trans-04 m-tb-4 js-show-search\"><i class=\"icon-search cl2 m-r-6 fs-15 trans-04 zmdi zmdi-search\"></i>\r\n                    <i class=\"icon-close-search cl2 m-r-6 fs-15 trans-04 zmdi zmdi-close dis-none\"></i>\r\n                    Search\r\n                </div></div>\r\n\r\n            \r\n            ");
            builder.AddMarkupContent(24, "<div class=\"dis-none panel-search p-t-10 p-b-15\" style=\"width:90%\"><div class=\"bor8 dis-flex p-l-15\"><button class=\"size-113 flex-c-m fs-16 cl2 hov-cl1 trans-04\"><i class=\"zmdi zmdi-search\"></i></button>\r\n\r\n                    <input class=\"mtext-107 cl2 size-114 plh2 p-r-15\" type=\"text\" name=\"search-product\" placeholder=\"Search\">\r\n                    <button class=\"flex-c-m stext-101 cl0 size-121 bg3 bor1 hov-btn3 p-lr-15 trans-04 pointer\">\r\n                        Search\r\n                    </button></div></div>\r\n\r\n            \r\n            ");

            // filter panel
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "dis-none panel-filter w-full p-t-10");
            // The inline display:block overrides the dis-none class, so the filter panel starts
            // open.
            builder.AddAttribute(27, "style", "display: block;");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "wrap-filter flex-w bg6 w-full p-lr-40 p-t-27 p-lr-15-sm");

            // category
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "filter-col1 p-r-15 p-b-27");
            builder.AddMarkupContent(32, "<div class=\"mtext-102 cl2 p-b-15\">\r\n                            Category\r\n                        </div>\r\n                        ");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "filter-Category");
            builder.OpenElement(35, "ul");
            builder.OpenElement(36, "li");
            builder.AddAttribute(37, "class", "p-b-6");
            builder.OpenElement(38, "a");
            builder.AddAttribute(39, "href", "#");
            // This id is what the "#0" selector in ClearFilter and OnAfterRenderAsync targets. The
            // link also starts with the active class.
            builder.AddAttribute(40, "id", "0");
            builder.AddAttribute(41, "class", "filter-link stext-106 trans-04 filter-link-active");
            // Category 0 clears the category filter and fetches from page 1.
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CategoryFilter(0, "All")));
            // Stops the "#" href from changing the URL when the link is clicked.
            builder.AddEventPreventDefaultAttribute(43, "onclick", true);
            builder.AddMarkupContent(44, "\r\n                                        All\r\n                                    ");
            builder.CloseElement();
            builder.CloseElement();
            foreach (ProductCategoryModel category in productCategoryModels)
            {
                builder.OpenElement(45, "li");
                builder.AddAttribute(46, "class", "p-b-6");
                builder.OpenElement(47, "a");
                builder.AddAttribute(48, "href", "#");
                // The numeric category id becomes the element id, which is what selectCategory's
                // "#" + id selector finds.
                builder.AddAttribute(49, "id", category.ProductCategoryId);
                builder.AddAttribute(50, "class", "filter-link stext-106 trans-04");
                builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CategoryFilter(category.ProductCategoryId, category.ProductCategoryName)));
                builder.AddEventPreventDefaultAttribute(52, "onclick", true);
                builder.AddContent(53, category.ProductCategoryName);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(54, "\r\n                    ");

            // sub category
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "filter-col1 p-r-15 p-b-27");
            builder.AddMarkupContent(57, "<div class=\"mtext-102 cl2 p-b-15\">\r\n                            Sub Category\r\n                        </div>\r\n                        ");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "mtext-102 cl2 p-b-15");
            builder.OpenElement(60, "select");
            builder.AddAttribute(61, "class", "form-control");
            // Two-way binding: the current SubCategoryId is shown as the selected value, and a
            // change writes the parsed int back into filterModel. No fetch happens until the
            // Filter button is pressed.
            builder.AddAttribute(62, "value", BindConverter.FormatValue(filterModel.SubCategoryId));
            builder.AddAttribute(63, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => filterModel.SubCategoryId = value, filterModel.SubCategoryId));
            // Tells the renderer that the browser itself changes the value attribute when the user
            // picks an option, so the diff does not overwrite that choice.
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(64, "option");
            // Option value 0 stands for All, the same 0 that ClearFilter and the default filter
            // use.
            builder.AddAttribute(65, "value", "0");
            builder.AddContent(66, "All");
            builder.CloseElement();
            foreach (ProductSubCategoryModel s in productSubCategoryModels)
            {
                builder.OpenElement(67, "option");
                builder.AddAttribute(68, "value", s.ProductSubCategoryId);
                builder.AddContent(69, s.ProductSubCategoryName);
                builder.CloseElement();
            }
            builder.AddMarkupContent(70, "                                .\r\n                            ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(71, "\r\n\r\n                    ");

            // institute
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "filter-col2 p-r-15 p-b-27");
            builder.AddMarkupContent(74, "<div class=\"mtext-102 cl2 p-b-15\">\r\n                            Institute\r\n                        </div>\r\n                        ");
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "mtext-102 cl2 p-b-15");
            builder.OpenElement(77, "select");
            builder.AddAttribute(78, "class", "form-control");
            // Same binding pattern as the sub-category select, writing InstituteId. It too is
            // applied only by the Filter button.
            builder.AddAttribute(79, "value", BindConverter.FormatValue(filterModel.InstituteId));
            builder.AddAttribute(80, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => filterModel.InstituteId = value, filterModel.InstituteId));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(81, "option");
            builder.AddAttribute(82, "value", "0");
            builder.AddContent(83, "All");
            builder.CloseElement();
            foreach (InstitutionModel x in institutionModels)
            {
                builder.OpenElement(84, "option");
                builder.AddAttribute(85, "value", x.InstitutionId);
                builder.AddContent(86, x.InstitutionName);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(87, "\r\n                    ");

            // sort by
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "filter-col3 p-r-15 p-b-27");
            builder.AddMarkupContent(90, "<div class=\"mtext-102 cl2 p-b-15\">\r\n                            Sort By\r\n                        </div>\r\n                        ");
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "filter-li");
            builder.OpenElement(93, "ul");
            builder.OpenElement(94, "li");
            builder.AddAttribute(95, "class", "p-b-6");
            builder.OpenElement(96, "a");
            builder.AddAttribute(97, "href", "#");
            builder.AddAttribute(98, "id", "ByName");
            builder.AddAttribute(99, "class", "filter-link stext-106 trans-04 filter-link-active");
            // Each sort link passes its order code together with its own element id, so the
            // selectOrderBy script can highlight that link.
            builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OrderByFilter(1, "ByName")));
            builder.AddEventPreventDefaultAttribute(101, "onclick", true);
            builder.AddMarkupContent(102, "\r\n                                        Name\r\n                                    ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(103, "\r\n\r\n                                ");
            builder.OpenElement(104, "li");
            builder.AddAttribute(105, "class", "p-b-6");
            builder.OpenElement(106, "a");
            builder.AddAttribute(107, "href", "#");
            builder.AddAttribute(108, "id", "PriceLowToHigh");
            builder.AddAttribute(109, "class", "filter-link stext-106 trans-04");
            builder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OrderByFilter(2, "PriceLowToHigh")));
            builder.AddEventPreventDefaultAttribute(111, "onclick", true);
            builder.AddMarkupContent(112, "\r\n                                        Price: Low to High\r\n                                    ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(113, "\r\n\r\n                                ");
            builder.OpenElement(114, "li");
            builder.AddAttribute(115, "class", "p-b-6");
            builder.OpenElement(116, "a");
            builder.AddAttribute(117, "href", "#");
            builder.AddAttribute(118, "id", "PriceHighToLOw");
            builder.AddAttribute(119, "class", "filter-link stext-106 trans-04");
            builder.AddAttribute(120, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OrderByFilter(3, "PriceHighToLOw")));
            builder.AddEventPreventDefaultAttribute(121, "onclick", true);
            builder.AddMarkupContent(122, "\r\n                                        Price: High to Low\r\n                                    ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(123, "\r\n                    ");

            // filter buttons
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "filter-col5 p-b-27");
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "flex-w p-t-4 m-r--5");
            builder.OpenElement(128, "a");
            builder.AddAttribute(129, "href", "#");
            builder.AddAttribute(130, "class", "flex-c-m mtext-102 cl6 size-301 bor7 p-lr-15 hov-tag1 trans-04 m-r-5 m-b-5");
            // Applies the select values already written into filterModel.
            builder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Filter));
            builder.AddEventPreventDefaultAttribute(132, "onclick", true);
            builder.AddMarkupContent(133, "\r\n                                Filter\r\n                            ");
            builder.CloseElement();
            builder.AddMarkupContent(134, "\r\n\r\n                            ");
            builder.OpenElement(135, "a");
            builder.AddAttribute(136, "href", "#");
            builder.AddAttribute(137, "class", "flex-c-m mtext-102 cl6 size-301 bor7 p-lr-15 hov-tag1 trans-04 m-r-5 m-b-5");
            // Resets every filter and the highlighting, then refetches.
            builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
            builder.AddEventPreventDefaultAttribute(139, "onclick", true);
            builder.AddMarkupContent(140, "\r\n                                Clear filter\r\n                            ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(141, "\r\n\r\n        ");

            // product grid
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "row isotope-grid");
            // Iterates the rebuilt rows from FetchProduct; each item's class carries its
            // ProductType for the isotope type filter.
            foreach (OrderProductModel products in orderProductModels)
            {
                builder.OpenElement(144, "div");
                builder.AddAttribute(145, "class", "col-sm-6 col-md-4 col-lg-3 p-b-35 isotope-item " + products.ProductType);
                builder.OpenElement(146, "div");
                builder.AddAttribute(147, "class", "block2");
                builder.OpenElement(148, "div");
                builder.AddAttribute(149, "class", "block2-pic hov-img0");
                // A null image line falls back to the static placeholder image.
                if (products.ProductImageLine != null)
                {
                    builder.OpenElement(150, "img");
                    builder.AddAttribute(151, "src", products.ProductImageLine.Content);
                    builder.AddAttribute(152, "alt", "IMG-PRODUCT");
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(153, "<img src=\"images/noimage.jpg\" alt=\"IMG-PRODUCT\">");
                }
                builder.OpenElement(154, "a");
                builder.AddAttribute(155, "href", "");
                // Opens the QuickView component through the captured Modal reference with this
                // product's id; preventDefault stops the empty href from navigating.
                builder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Modal.Open(products.ProductId)));
                builder.AddEventPreventDefaultAttribute(157, "onclick", true);
                builder.AddAttribute(158, "class", "block2-btn flex-c-m stext-103 cl2 size-102 bg1 bor2 hov-btn1 p-lr-15 trans-04 js-show-modal1");
                builder.AddMarkupContent(159, "\r\n                                Quick View\r\n                            ");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(160, "\r\n\r\n                        ");
                builder.OpenElement(161, "div");
                builder.AddAttribute(162, "class", "block2-txt flex-w flex-t p-t-14");
                builder.OpenElement(163, "div");
                builder.AddAttribute(164, "class", "block2-txt-child1 flex-col-l ");
                builder.OpenElement(165, "a");
                // The product name links to /product/ followed by the product id.
                builder.AddAttribute(166, "href", "/product/" + products.ProductId.ToString());
                builder.AddAttribute(167, "class", "stext-104 cl4 hov-cl1 trans-04 js-name-b2 p-b-6");
                builder.AddContent(168, products.ProductName);
                builder.CloseElement();
                builder.AddMarkupContent(169, "\r\n\r\n                                ");
                builder.OpenElement(170, "span");
                builder.AddAttribute(171, "class", "stext-105 cl3");
                builder.AddMarkupContent(172, "\r\n                                    £");
                // Only the GBP price is shown, prefixed by the pound sign in the preceding markup.
                builder.AddContent(173, products.PriceGBP);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(174, "\r\n\r\n                            ");
                builder.AddMarkupContent(175, "<div class=\"block2-txt-child2 flex-r p-t-3\"><a href=\"#\" class=\"btn-addwish-b2 dis-block pos-relative js-addwish-b2\"><img class=\"icon-heart1 dis-block trans-04\" src=\"Theme/images/icons/icon-heart-01.png\" alt=\"ICON\">\r\n                                    <img class=\"icon-heart2 dis-block trans-04 ab-t-l\" src=\"Theme/images/icons/icon-heart-02.png\" alt=\"ICON\"></a></div>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(176, "\r\n        ");

            // pager
            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "flex-c-m flex-w w-full p-t-45");
            // The pager is drawn only when there are rows, since its totals come from
            // orderProductModels[0]; an empty page shows no pager.
            if (orderProductModels != null && orderProductModels.Count > 0)
            {
                builder.OpenComponent<Pager>(179);
                builder.AddComponentParameter(180, "Totalrows", orderProductModels[0].Totalrows);
                builder.AddComponentParameter(181, "PageNumber", orderProductModels[0].PageNumber);
                builder.AddComponentParameter(182, "RowsInAPage", 20);
                // Pager layout values: 20 rows per page, the same as the filter's PagerSize, and 5
                // page columns.
                builder.AddComponentParameter(183, "ColumnsInPager", 5);
                // Page changes go to PagerPageChanged, which keeps the other filters and fetches
                // that page.
                builder.AddComponentParameter(184, "PageChanged", EventCallback.Factory.Create<int>(this, PagerPageChanged));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(185, "\r\n");

            // A single QuickView instance is rendered at the end of the page. Its reference is
            // captured into Modal so every Quick View link in the grid can open it.
            builder.OpenComponent<QuickView>(186);
            builder.AddComponentReferenceCapture(187, value => Modal = (QuickView)value);
            builder.CloseComponent();
        }
    }
}
