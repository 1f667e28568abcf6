/*
 * Renders the header's basket and favourites icons and hosts a Basket component, which opens when
 * the basket icon is clicked. The basket link shows basketItemCount through its data-notify
 * attribute, while the favourites link is fixed markup always showing zero. The Basket instance is
 * captured during rendering, so clicking relies on a render having completed first.
 */
using System.Threading.Tasks;
using NorreVik.Web.Client.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace NorreVik.Web.Client.Layout
{
    public class NotifyIcons : ComponentBase
    {
        [Parameter]
        public int basketItemCount { get; set; }
        /// <summary>
        /// Filled by the reference capture at sequence 10 on each render; null before the first
        /// render.
        /// </summary>
        Basket basket { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", "");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenBasket));
            // Stops the click from following the empty href, so only OpenBasket runs.
            builder.AddEventPreventDefaultAttribute(3, "onclick", true);
            builder.AddAttribute(4, "id", "cartnotificationicon");
            builder.AddAttribute(5, "class", "icon-header-item cl2 hov-cl1 trans-04 p-l-22 p-r-11 icon-header-noti");
            builder.AddAttribute(6, "data-notify", basketItemCount);
            builder.AddMarkupContent(7, "<i class=\"zmdi zmdi-shopping-cart\"></i>");
            builder.CloseElement();

            builder.AddMarkupContent(8, "\r\n    <a href=\"#\" class=\"dis-block icon-header-item cl2 hov-cl1 trans-04 p-l-22 p-r-11 icon-header-noti\" data-notify=\"0\"><i class=\"zmdi zmdi-favorite-outline\"></i></a>\r\n    ");

            builder.OpenComponent<Basket>(9);
            builder.AddComponentReferenceCapture(10, reference => basket = (Basket)reference);
            builder.CloseComponent();
        }

        private Task OpenBasket() => basket.Open();
    }
}
