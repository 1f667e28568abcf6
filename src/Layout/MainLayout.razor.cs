/*
 * Builds the site-wide page shell and refreshes the cart count shown in it. The shell is a desktop
 * header (top bar, product-category dropdown and cart icon), a mobile header and menu, the routed
 * page body, a footer and an account sidebar. On first initialisation it loads the basket count,
 * categories and sub-categories from the injected view models, then calls a JavaScript function to
 * show or hide the cart badge. The page body and the Basket are wrapped in a cascading
 * EventCallback so that descendants can ask the layout to re-read the count and re-render. Menu
 * clicks navigate inside the app and call JavaScript helpers to highlight a menu item or open the
 * account panel.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client;
using NorreVik.Web.Client.Components;
using NorreVik.Web.Client.Components.Modals;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;


namespace NorreVik.Web.Client.Layout
{
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Added as a bare attribute to every element opened through the builder. The same
        /// attribute appears inside the literal markup strings, so isolated CSS selectors match
        /// both kinds of element.
        /// </summary>
        private const string CssScope = "b-vundtlxemz";

        private AccountSidebar accountSidebar { get; set; }
        private NotifyIcons notify { get; set; }
        /// <summary>
        /// Assigned by the reference capture inside the cascading value and null until that child
        /// has rendered. The cart-icon handlers read it only when clicked, so they get whichever
        /// instance was captured last.
        /// </summary>
        private Basket basket { get; set; }

        [Inject] protected IBasketViewModels _basketViewModels { get; set; }
        [Inject] protected IProductViewModels _productViewModels { get; set; }
        /// <summary>
        /// Each read creates a new callback whose receiver is this layout. When a child invokes it,
        /// ComponentBase re-renders the layout after UpdateBasketItemCount's task completes, which
        /// refreshes the data-notify values.
        /// </summary>
        private EventCallback Updatecount => EventCallback.Factory.Create(this, UpdateBasketItemCount);
        /// <summary>
        /// Both lists start empty so that the render before OnInitializedAsync finishes its awaits
        /// produces a Products dropdown with no entries instead of iterating null.
        /// </summary>
        private List<ProductCategoryModel> productCategoryModels = new List<ProductCategoryModel>();
        private List<ProductSubCategoryModel> productSubCategoryModels = new List<ProductSubCategoryModel>();
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private IJSRuntime jsRunTime { get; set; } = null!;
        /// <summary>
        /// Written into the data-notify attribute of both cart icons. Reset to 0 and reloaded by
        /// OnInitializedAsync and UpdateBasketItemCount.
        /// </summary>
        public int basketItemCount { get; set; } = 0;
        public string Home = "active-menu";
        public string Shop = "";
        public string Cart = "";
        public string Contact = "";

        /// <summary>
        /// Emits the tree in order: header (top bar, desktop nav, cart icons), mobile header and
        /// menu, search markup, then the cascading body plus Basket, the footer, the back-to-top
        /// button and the AccountSidebar. Sequence numbers are tied to source positions, and loop
        /// bodies reuse the same numbers for every item, so the renderer can match elements between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "header");
            builder.AddAttribute(1, "class", "header-v4");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-menu-desktop");
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "top-bar");
            builder.AddAttribute(8, CssScope);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "content-topbar flex-sb-m h-full container");
            builder.AddAttribute(11, CssScope);
            // Literal markup is inserted as-is, so no event handlers can be attached inside it.
            builder.AddMarkupContent(12, "<div class=\"left-top-bar\" b-vundtlxemz>Free UK delivery on all orders 'MAINLAND UK ONLY'</div>");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "right-top-bar flex-w h-full");
            builder.AddAttribute(15, CssScope);
            builder.AddMarkupContent(16, "<a href=\"/Faqs\" class=\"flex-c-m trans-04 p-lr-25\" b-vundtlxemz>Help & FAQs</a>");
            builder.OpenElement(17, "a");
            builder.AddAttribute(18, "href", "");
            // MyAccount runs JavaScript only. The prevent-default registration that follows stops
            // the empty href from triggering browser navigation.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MyAccount()));
            builder.AddEventPreventDefaultAttribute(20, "onclick", true);
            builder.AddAttribute(21, "class", "flex-c-m trans-04 p-lr-25");
            builder.AddAttribute(22, CssScope);
            builder.AddMarkupContent(23, "My Account");
            builder.CloseElement();
            builder.AddMarkupContent(24, "<a href=\"#\" class=\"flex-c-m trans-04 p-lr-25\" b-vundtlxemz>GBP</a>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "wrap-menu-desktop");
            builder.AddAttribute(27, CssScope);
            builder.OpenElement(28, "nav");
            builder.AddAttribute(29, "class", "limiter-menu-desktop container");
            builder.AddAttribute(30, CssScope);

            builder.OpenElement(31, "a");
            builder.AddAttribute(32, "href", "/home");
            // The handler forces a full reload of /home. Preventing the default stops the href
            // from also being followed as an ordinary link.
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReloadHome));
            builder.AddEventPreventDefaultAttribute(34, "onclick", true);
            builder.AddAttribute(35, "class", "logo");
            builder.AddAttribute(36, CssScope);
            builder.AddMarkupContent(37, "<img src=\"Theme/images/icons/logo-desktop-white.png\" alt=\"IMG-LOGO\" b-vundtlxemz>");
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "menu-desktop");
            builder.AddAttribute(40, CssScope);
            builder.OpenElement(41, "ul");
            builder.AddAttribute(42, "id", "mainmenus");
            builder.AddAttribute(43, "class", "main-menu");
            builder.AddAttribute(44, CssScope);

            builder.OpenElement(45, "li");
            builder.AddAttribute(46, "id", "mHome");
            builder.AddAttribute(47, "class", "active-menu");
            builder.AddAttribute(48, CssScope);
            builder.OpenElement(49, "a");
            builder.AddAttribute(50, "href", "#");
            // Navigates client-side to /home and then asks JavaScript to highlight the li with id
            // mHome.
            builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectMenu("/home", "mHome")));
            builder.AddEventPreventDefaultAttribute(192, "onclick", true);
            builder.AddAttribute(52, CssScope);
            builder.AddContent(53, "Home");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(54, "li");
            builder.AddAttribute(55, CssScope);
            builder.AddMarkupContent(56, "<a href=\"#\" b-vundtlxemz>Products <span class=\"arrow\" b-vundtlxemz>&#9662;</span></a>");
            builder.OpenElement(57, "ul");
            builder.AddAttribute(58, "class", "sub-menu");
            builder.AddAttribute(59, CssScope);
            // For each category this emits a link with the category name and a nested sub-menu of
            // its sub-categories. The full sub-category list is scanned once per category.
            foreach (var category in productCategoryModels)
            {
                builder.OpenElement(60, "li");
                builder.AddAttribute(61, CssScope);
                builder.OpenElement(62, "a");
                builder.AddAttribute(63, "href", "#");
                builder.AddAttribute(64, CssScope);
                builder.AddContent(65, category.ProductCategoryName);
                builder.CloseElement();
                builder.OpenElement(66, "ul");
                builder.AddAttribute(67, "class", "sub-menu");
                builder.AddAttribute(68, CssScope);
                // Filters by matching ProductCategoryId. A category with no matching entries still
                // gets an empty inner ul.
                foreach (var subCategory in productSubCategoryModels.Where(s => s.ProductCategoryId == category.ProductCategoryId).ToList())
                {
                    if (subCategory != null)
                    {
                        builder.OpenElement(69, "li");
                        builder.AddAttribute(70, CssScope);
                        builder.OpenElement(71, "a");
                        // For category 2 and sub-category 5 this produces the href "/shop/2/5".
                        builder.AddAttribute(72, "href", "/shop/" + category.ProductCategoryId.ToString() + "/" + subCategory.ProductSubCategoryId.ToString());
                        builder.AddAttribute(73, CssScope);
                        builder.AddContent(74, subCategory.ProductSubCategoryName);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(75, "li");
            builder.AddAttribute(76, "id", "mShop");
            builder.AddAttribute(77, CssScope);
            builder.OpenElement(78, "a");
            builder.AddAttribute(79, "href", "");
            // The Shop, Cart and Contact items follow the same pattern as Home: navigate without
            // reload, then highlight the matching li id through JavaScript.
            builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectMenu("/shop", "mShop")));
            builder.AddEventPreventDefaultAttribute(81, "onclick", true);
            builder.AddAttribute(82, CssScope);
            builder.AddContent(83, "Shop");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(84, "li");
            builder.AddAttribute(85, "id", "mCart");
            builder.AddAttribute(86, CssScope);
            builder.OpenElement(87, "a");
            builder.AddAttribute(88, "href", "");
            builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectMenu("/cart", "mCart")));
            builder.AddEventPreventDefaultAttribute(90, "onclick", true);
            builder.AddAttribute(91, CssScope);
            builder.AddContent(92, "Cart");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(93, "li");
            builder.AddAttribute(94, "id", "mContact");
            builder.AddAttribute(95, CssScope);
            builder.OpenElement(96, "a");
            builder.AddAttribute(97, "href", "");
            builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectMenu("/Contact", "mContact")));
            builder.AddEventPreventDefaultAttribute(99, "onclick", true);
            builder.AddAttribute(100, CssScope);
            builder.AddContent(101, "Contact");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "wrap-icon-header flex-w flex-r-m");
            builder.AddAttribute(104, CssScope);
            builder.OpenElement(105, "a");
            builder.AddAttribute(106, "href", "");
            // The lambda reads the basket field at click time, so it uses the Basket captured
            // during the cascading-value render further down.
            builder.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => basket.Open()));
            builder.AddEventPreventDefaultAttribute(108, "onclick", true);
            builder.AddAttribute(109, "id", "cartnotificationicon");
            builder.AddAttribute(110, "class", "icon-header-item cl2 hov-cl1 trans-04 p-l-22 p-r-11 icon-header-noti");
            // Rendered from the current count on every render, so it changes once the layout
            // re-renders after the count is reloaded.
            builder.AddAttribute(111, "data-notify", basketItemCount);
            builder.AddAttribute(112, CssScope);
            builder.AddMarkupContent(113, "<i class=\"zmdi zmdi-shopping-cart\" b-vundtlxemz></i>");
            builder.CloseElement();
            // A second icon whose data-notify is the fixed literal "0". It has no handler.
            builder.AddMarkupContent(114, "<a href=\"#\" class=\"dis-block icon-header-item cl2 hov-cl1 trans-04 p-l-22 p-r-11 icon-header-noti\" data-notify=\"0\" b-vundtlxemz><i class=\"zmdi zmdi-favorite-outline\" b-vundtlxemz></i></a>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "wrap-header-mobile");
            builder.AddAttribute(117, CssScope);
            // The mobile logo is a plain link to "/" with no handler, unlike the desktop logo,
            // which forces a reload of /home.
            builder.AddMarkupContent(118, "<div class=\"logo-mobile\" b-vundtlxemz><a href=\"/\" b-vundtlxemz><img src=\"Theme/images/icons/logo-mobile.jpg\" alt=\"IMG-LOGO\" b-vundtlxemz></a></div>");
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "wrap-icon-header flex-w flex-r-m m-r-15");
            builder.AddAttribute(121, CssScope);
            builder.OpenElement(122, "a");
            builder.AddAttribute(123, "href", "");
            // The mobile cart icon repeats the desktop one: it opens the captured Basket and shows
            // the same basketItemCount.
            builder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => basket.Open()));
            builder.AddEventPreventDefaultAttribute(125, "onclick", true);
            builder.AddAttribute(126, "id", "cartnotificationicon");
            builder.AddAttribute(127, "class", "icon-header-item cl2 hov-cl1 trans-04 p-l-22 p-r-11 icon-header-noti");
            builder.AddAttribute(128, "data-notify", basketItemCount);
            builder.AddAttribute(129, CssScope);
            builder.AddMarkupContent(130, "<i class=\"zmdi zmdi-shopping-cart\" b-vundtlxemz></i>");
            builder.CloseElement();
            builder.AddMarkupContent(131, "<a href=\"#\" class=\"dis-block icon-header-item cl2 hov-cl1 trans-04 p-r-11 p-l-10 icon-header-noti\" data-notify=\"0\" b-vundtlxemz><i class=\"zmdi zmdi-favorite-outline\" b-vundtlxemz></i></a>");
            builder.CloseElement();
            builder.AddMarkupContent(132, "<div class=\"btn-show-menu-mobile hamburger hamburger--squeeze\" b-vundtlxemz><span class=\"hamburger-box\" b-vundtlxemz><span class=\"hamburger-inner\" b-vundtlxemz></span></span></div>");
            builder.CloseElement();

            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", "menu-mobile");
            builder.AddAttribute(135, CssScope);
            builder.OpenElement(136, "ul");
            builder.AddAttribute(137, "class", "topbar-mobile");
            builder.AddAttribute(138, CssScope);
            builder.AddMarkupContent(139, "<li b-vundtlxemz><div class=\"left-top-bar\" b-vundtlxemz>Free UK delivery on all orders *MAINLAND UK ONLY*</div></li>");
            builder.OpenElement(140, "li");
            builder.AddAttribute(141, CssScope);
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "right-top-bar flex-w h-full");
            builder.AddAttribute(144, CssScope);
            builder.AddMarkupContent(145, "<a href=\"/Faqs\" class=\"flex-c-m p-lr-10 trans-04\" b-vundtlxemz>Help & FAQs</a>");
            builder.OpenElement(146, "a");
            builder.AddAttribute(147, "href", "");
            // Same account handler as the desktop top bar.
            builder.AddAttribute(148, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MyAccount()));
            builder.AddEventPreventDefaultAttribute(149, "onclick", true);
            builder.AddAttribute(150, "class", "flex-c-m p-lr-10 trans-04");
            builder.AddAttribute(151, CssScope);
            builder.AddMarkupContent(152, "My Account");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(153, "ul");
            builder.AddAttribute(154, "class", "main-menu-m");
            builder.AddAttribute(155, CssScope);
            // A plain markup link with a fixed active-menu class. No JavaScript highlighting runs
            // for it.
            builder.AddMarkupContent(156, "<li class=\"active-menu\" b-vundtlxemz><a href=\"/\" b-vundtlxemz>Home</a></li>");

            builder.OpenElement(157, "li");
            builder.AddAttribute(158, CssScope);
            builder.OpenElement(159, "a");
            builder.AddAttribute(160, "href", "");
            // The mobile items call LocationChange, which navigates without reload and, unlike
            // SelectMenu, makes no JavaScript call.
            builder.AddAttribute(161, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LocationChange("/shop")));
            builder.AddEventPreventDefaultAttribute(162, "onclick", true);
            builder.AddAttribute(163, CssScope);
            builder.AddContent(164, "Shop");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(165, "li");
            builder.AddAttribute(166, CssScope);
            builder.OpenElement(167, "a");
            builder.AddAttribute(168, "href", "");
            builder.AddAttribute(169, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LocationChange("/cart")));
            builder.AddEventPreventDefaultAttribute(170, "onclick", true);
            builder.AddAttribute(171, CssScope);
            builder.AddContent(172, "Cart");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(173, "li");
            builder.AddAttribute(174, CssScope);
            builder.OpenElement(175, "a");
            builder.AddAttribute(176, "href", "");
            builder.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LocationChange("/Contact")));
            builder.AddEventPreventDefaultAttribute(178, "onclick", true);
            builder.AddAttribute(179, CssScope);
            builder.AddContent(180, "Contact");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // Static search overlay markup. No Blazor handlers are bound to its buttons, form or
            // input.
            builder.AddMarkupContent(181,
                "<div class=\"modal-search-header flex-c-m trans-04 js-hide-modal-search\" b-vundtlxemz>" +
                "<div class=\"container-search-header\" b-vundtlxemz>" +
                "<button class=\"flex-c-m btn-hide-modal-search trans-04 js-hide-modal-search\" b-vundtlxemz><img src=\"Theme/images/icons/icon-close2.png\" alt=\"CLOSE\" b-vundtlxemz></button>" +
                "<form class=\"wrap-search-header flex-w p-l-15\" b-vundtlxemz><button class=\"flex-c-m trans-04\" b-vundtlxemz><i class=\"zmdi zmdi-search\" b-vundtlxemz></i></button>" +
                "<input class=\"plh3\" type=\"text\" name=\"search\" placeholder=\"Search...\" b-vundtlxemz></form>" +
                "</div></div>");
            // Closes the header element opened at the top of the method. Everything after this is
            // rendered outside it.
            builder.CloseElement();

            // Cascades Updatecount to descendants that declare a cascading EventCallback
            // parameter. Body (the routed page) and the Basket are both inside, so either can
            // trigger a count refresh.
            builder.OpenComponent<CascadingValue<EventCallback>>(182);
            builder.AddAttribute(183, "Value", Updatecount);
            builder.AddAttribute(184, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(185, Body);
                childBuilder.OpenComponent<Basket>(186);
                // Stores the rendered Basket instance so the cart-icon click handlers above can
                // call Open on it.
                childBuilder.AddComponentReferenceCapture(187, value => basket = (Basket)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Static footer markup with no bound handlers.
            builder.AddMarkupContent(188,
                "<footer class=\"bg3 p-t-75 p-b-32\" b-vundtlxemz><div class=\"container\" b-vundtlxemz><div class=\"row\" b-vundtlxemz>" +
                "<div class=\"col-sm-6 col-lg-3 p-b-50\" b-vundtlxemz><h4 class=\"stext-301 cl0 p-b-30\" b-vundtlxemz>Categories</h4>" +
                "<ul b-vundtlxemz>" +
                "<li class=\"p-b-10\" b-vundtlxemz><a href=\"#\" class=\"stext-107 cl7 hov-cl1 trans-04\" b-vundtlxemz>Gown</a></li>" +
                "<li class=\"p-b-10\" b-vundtlxemz><a href=\"#\" class=\"stext-107 cl7 hov-cl1 trans-04\" b-vundtlxemz>Hood</a></li>" +
                "<li class=\"p-b-10\" b-vundtlxemz><a href=\"#\" class=\"stext-107 cl7 hov-cl1 trans-04\" b-vundtlxemz>Hat</a></li>" +
                "<li class=\"p-b-10\" b-vundtlxemz><a href=\"#\" class=\"stext-107 cl7 hov-cl1 trans-04\" b-vundtlxemz>Frames</a></li>" +
                "</ul></div>" +
                "<div class=\"col-sm-6 col-lg-3 p-b-50\" b-vundtlxemz><h4 class=\"stext-301 cl0 p-b-30\" b-vundtlxemz>Company Registration</h4>" +
                "<p class=\"stext-107 cl7 size-201\" b-vundtlxemz>Company Number 00000000 (England & Wales). VAT Number GB 000000000. Registered Office, 1 Sample Street, Exampleton, AB1 2CD</p></div>" +
                "<div class=\"col-sm-6 col-lg-3 p-b-50\" b-vundtlxemz><h4 class=\"stext-301 cl0 p-b-30\" b-vundtlxemz>GET IN TOUCH</h4>" +
                "<p class=\"stext-107 cl7 size-201\" b-vundtlxemz>Any questions? Sample Regalia Limited, 2 Example Business Park, Exampleton, AB1 2CD, UK or call us on (+44) 0000 000000</p>" +
                "<div class=\"p-t-27\" b-vundtlxemz>" +
                "<a href=\"#\" class=\"fs-18 cl7 hov-cl1 trans-04 m-r-16\" b-vundtlxemz><i class=\"fa fa-facebook\" b-vundtlxemz></i></a>" +
                "<a href=\"#\" class=\"fs-18 cl7 hov-cl1 trans-04 m-r-16\" b-vundtlxemz><i class=\"fa fa-instagram\" b-vundtlxemz></i></a>" +
                "<a href=\"#\" class=\"fs-18 cl7 hov-cl1 trans-04 m-r-16\" b-vundtlxemz><i class=\"fa fa-pinterest-p\" b-vundtlxemz></i></a>" +
                "</div></div>" +
                "<div class=\"col-sm-6 col-lg-3 p-b-50\" b-vundtlxemz><h4 class=\"stext-301 cl0 p-b-30\" b-vundtlxemz>Newsletter</h4>" +
                "<form b-vundtlxemz><div class=\"wrap-input1 w-full p-b-4\" b-vundtlxemz><input class=\"input1 bg-none plh1 stext-107 cl7\" type=\"text\" name=\"email\" placeholder=\"email@example.com\" b-vundtlxemz>" +
                "<div class=\"focus-input1 trans-04\" b-vundtlxemz></div></div>" +
                "<div class=\"p-t-18\" b-vundtlxemz><button class=\"flex-c-m stext-101 cl0 size-103 bg1 bor1 hov-btn2 p-lr-15 trans-04\" b-vundtlxemz>Subscribe</button></div></form></div>" +
                "</div>" +
                "<div class=\"p-t-40\" b-vundtlxemz><div class=\"flex-c-m flex-w p-b-18\" b-vundtlxemz>" +
                "<a href=\"#\" class=\"m-all-1\" b-vundtlxemz><img src=\"Theme/images/icons/icon-pay-01.png\" alt=\"ICON-PAY\" b-vundtlxemz></a>" +
                "<a href=\"#\" class=\"m-all-1\" b-vundtlxemz><img src=\"Theme/images/icons/icon-pay-02.png\" alt=\"ICON-PAY\" b-vundtlxemz></a>" +
                "<a href=\"#\" class=\"m-all-1\" b-vundtlxemz><img src=\"Theme/images/icons/icon-pay-03.png\" alt=\"ICON-PAY\" b-vundtlxemz></a>" +
                "<a href=\"#\" class=\"m-all-1\" b-vundtlxemz><img src=\"Theme/images/icons/icon-pay-04.png\" alt=\"ICON-PAY\" b-vundtlxemz></a></div>" +
                "<p class=\"stext-107 cl6 txt-center\" b-vundtlxemz>Copyright &copy; 2024 All rights reserved | Made with <i class=\"fa fa-heart-o\" aria-hidden=\"true\" b-vundtlxemz></i> by <a href=\"https://colorlib.com\" target=\"_blank\" b-vundtlxemz>Colorlib</a> &amp; distributed by <a href=\"https://themewagon.com\" target=\"_blank\" b-vundtlxemz>ThemeWagon</a></p>" +
                "</div></div></footer>");

            builder.AddMarkupContent(189, "<div class=\"btn-back-to-top\" id=\"myBtn\" b-vundtlxemz><span class=\"symbol-btn-back-to-top\" b-vundtlxemz><i class=\"zmdi zmdi-chevron-up\" b-vundtlxemz></i></span></div>");

            // Rendered after and outside the cascading value, so the sidebar does not receive the
            // count-refresh callback.
            builder.OpenComponent<AccountSidebar>(190);
            builder.AddComponentReferenceCapture(191, value => accountSidebar = (AccountSidebar)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Awaits run in order: the basket count, then categories, then sub-categories, and finally
        /// the JavaScript badge toggle. The first render happens at the first await with the
        /// initial empty lists. The layout renders again when the method completes. For example, a
        /// count of 3 calls addcartnotifyicon, and 0 calls removecartnotifyicon.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The reset means any render during the pending call shows 0 rather than an older
            // value.
            basketItemCount = 0;
            basketItemCount = await _basketViewModels.GetBasketItemsCount();
            productCategoryModels = await _productViewModels.GetproductCategories();
            productSubCategoryModels = await _productViewModels.GetproductSubCategories();
            // Runs only after all three loads finish, so the badge toggle reflects the count just
            // fetched.
            if (basketItemCount == 0)
                await jsRunTime.InvokeVoidAsync("removecartnotifyicon");
            else
                await jsRunTime.InvokeVoidAsync("addcartnotifyicon");

        }

        /// <summary>
        /// firstRender is not checked, so both loadScript calls are made after every render of the
        /// layout, not only the first, and each waits for the previous one.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await jsRunTime.InvokeVoidAsync("loadScript", "Theme/js/main.js");
            await jsRunTime.InvokeVoidAsync("loadScript", "Theme/vendor/sweetalert/sweetalert.min.js");
        }
        /// <summary>
        /// Reached through the cascaded callback. Because the callback's receiver is this layout, a
        /// re-render follows when this task completes, pushing the new count into both data-notify
        /// attributes. The JavaScript toggle uses the same zero/non-zero rule as initialisation.
        /// </summary>
        protected async Task UpdateBasketItemCount()
        {
            basketItemCount = 0;
            basketItemCount = await _basketViewModels.GetBasketItemsCount();
            if (basketItemCount == 0)
                await jsRunTime.InvokeVoidAsync("removecartnotifyicon");
            else
                await jsRunTime.InvokeVoidAsync("addcartnotifyicon");
        }

        protected void ReloadHome()
        {
            // forceLoad true makes the browser reload the page, so the app starts again and
            // OnInitializedAsync reloads the count and categories.
            NavigationManager.NavigateTo("/home", true);
        }

        /// <summary>
        /// Navigates through the client-side router without reloading, with no menu highlighting.
        /// </summary>
        private void LocationChange(string Path)
        {
            NavigationManager.NavigateTo(Path, forceLoad: false);

        }


        /// <summary>
        /// Passes the selector "#accountsidebar" to the accountsidebar JavaScript function. No .NET
        /// state changes.
        /// </summary>
        protected async Task MyAccount()
        {
            await jsRunTime.InvokeVoidAsync("accountsidebar", "#accountsidebar");
        }

        /// <summary>
        /// NavigateTo is not awaited, so the JavaScript call follows right after navigation starts.
        /// The selector is "#" plus the id, for example "#mShop" for the Shop item.
        /// </summary>
        protected async Task SelectMenu(string path, string id)
        {
            NavigationManager.NavigateTo(path, forceLoad: false);
            await jsRunTime.InvokeVoidAsync("selectmenu", "#" + id);
        }

    }
}
