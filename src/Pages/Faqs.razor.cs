/*
 * Renders the FAQ page at /Faqs as three static markup blocks: a banner, a breadcrumb trail and a
 * section holding every question with its answers. The questions live in a fixed array of FaqEntry
 * records. BuildSectionMarkup walks that array in order and concatenates HTML into one string,
 * which is passed to AddMarkupContent. Question and answer text is appended as is, so any markup
 * characters in it are rendered as HTML rather than shown literally.
 */
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace NorreVik.Web.Client.Pages
{
    [Route("/Faqs")]
    public class Faqs : ComponentBase
    {
        /// <summary>
        /// An empty coloured strip above the breadcrumb; the trailing line breaks only add
        /// whitespace between blocks.
        /// </summary>
        private const string BannerMarkup = "<div class=\"bg6 flex-c-m flex-w size-1 p-tb-1\"></div>\r\n\r\n";

        /// <summary>
        /// Links Home back to the site root and labels the current page FAQ, with an icon as the
        /// separator.
        /// </summary>
        private const string BreadcrumbMarkup =
            "<div class=\"container\"><div class=\"bread-crumb flex-w p-l-25 p-r-15 p-t-30 p-lr-0-lg\">" +
            "<a href=\"/\" class=\"stext-109 cl8 hov-cl1 trans-04\"> Home <i class=\"fa fa-angle-right m-l-9 m-r-10\" aria-hidden=\"true\"></i></a> " +
            "<span class=\"stext-109 cl4\"> FAQ </span></div></div>\r\n";

        /// <summary>
        /// Immutable question record; the params array lets each entry list one or more answer
        /// paragraphs directly as constructor arguments.
        /// </summary>
        private sealed class FaqEntry
        {
            public FaqEntry(string question, params string[] answers)
            {
                Question = question;
                // Stores the array as given; every call below passes separate strings, so params
                // builds a fresh array that nothing else holds.
                Answers = answers;
            }

            public string Question { get; }

            public string[] Answers { get; }
        }

        /// <summary>
        /// Array order is display order, and each answer string becomes its own paragraph, so the
        /// first entry with four strings renders four p elements under its heading.
        /// </summary>
        private static readonly FaqEntry[] Entries =
        {
            new FaqEntry("How long does delivery take?",
                "Orders received and paid for or approved before 13:00 Monday to Friday are usually dispatched that working day. This deadline may be moved forward to 12 noon in busy periods, e.g. June/July.",
                "If your order comes in after that time, we normally despatch next working day,.",
                "Arrival time will depend on the shipping method you selected, i.e. post or courier, and destination address. Guidance on this can be found in our shipping times section.",
                "Please note that our courier will deliver next working day (Monday-Friday)."),
            new FaqEntry("Can my order be sent to a different delivery address?",
                "Yes, when ordering you will have the opportunity to select a different delivery address."),
            new FaqEntry("I had a problem whilst ordering, what do I do?",
                "If you have tried to checkout and experienced problems then please give us a call as we will be able to see your order.",
                "If you have not yet tried to checkout and would like to have another attempt please reopen your browser to begin, alternatively please contact us and we can help."),
            new FaqEntry("What do I do if I want a colour that is not listed?",
                "Please contact us to discuss your requirements, we will help to the best of our ability, but please allow 4-6 weeks for customised orders."),
            new FaqEntry("I would like customised stoles, how do I order?",
                "Please contact us to discuss your requirements."),
            new FaqEntry("Which size is best?",
                "Children and Young Students - our sizes are based on the 'average' size given as an age.  If you have children that are significantly larger we would recommend going up a size; or down a size if they are significantly smaller.  Generally because the gowns are a loose garment and the length is not as important as with trousers for example, most children should be fine in the main size for that age. In general it is better to go a littler larger, as a longer gown can be shortened or tacked up if need be, whilst a gown that is too short cannot be lengthened.",
                "Adult Gowns - these are based on your height (total from floor to the top of your head), we also have some XL gowns available if you have a chest size of 50\"+.  Also because UK style gowns are open-fronted, they are a comfortable fit for most."),
            new FaqEntry("How can I pay?",
                "We accept card payments, cheque, bank transfer and PayPal."),
            new FaqEntry("Can I pay or can you dispatch against an invoice?",
                "We are happy to dispatch against the invoice once an official purchase order is received."),
            new FaqEntry("Do the gowns need cleaning?",
                "Gowns should not require much cleaning unless they become marked; either a clothes brush can be used or use a damp cloth to remove any marks. Chldren's gowns can normally be washed by hand or the equivalent of a cool hand wash in a machine. For adult gowns, they can normally be dry cleaned for best results."),
            new FaqEntry("How should I store my gown and hat?",
                "We recommend storing the gowns on a hanger, with a garment cover. Hats should be stored flat or boxed to protect them."),
            new FaqEntry("Why are the hire items always out of stock?",
                "Before we can commit to your date and supplying the number/colour of gowns you require, we need to discuss your requirements with you to avoid any conflict or double booking. So please contact us to discuss your requirements before finalising your plans. Whilst we have very large stocks of hire items and so rarely have availability problems, we do need to arrange the delivery and collection dates with you  so please call or contact us."),
            new FaqEntry("Is it too late to change my order?",
                "Please contact us immediately if you need to amend your order.  If it has already been dispatched it will unfortunately be too late but please contact us to discuss your options."),
            new FaqEntry("What I received was not what I ordered?",
                "Please contact our customer service team and we will be able to help."),
            new FaqEntry("Who can I speak to if I have a complaint or problem?",
                "Please call our office on 01632 960 000 select option 4, and we will be able to help."),
            new FaqEntry("Where can I book a gown for my upcoming College/University ceremony?",
                "Please go to www.events.example or contact your institution for details.")
        };

        /// <summary>
        /// Sequence numbers 0 to 2 are fixed literals as the diffing expects; the section string is
        /// rebuilt on every render even though its content never changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, BannerMarkup);
            builder.AddMarkupContent(1, BreadcrumbMarkup);
            builder.AddMarkupContent(2, BuildSectionMarkup());
        }

        /// <summary>
        /// Produces the question list as one HTML string: a section, container, row and column
        /// wrapper, then one block per entry holding a heading and its answer paragraphs.
        /// </summary>
        private static string BuildSectionMarkup()
        {
            var markup = new StringBuilder();
            markup.Append("<section class=\"bg0 p-t-62 p-b-60\"><div class=\"container\"><div class=\"row\">");
            markup.Append("<div class=\"col-md-8 col-lg-9 p-b-80\"><div class=\"p-r-45 p-r-0-lg\">");

            // An index loop rather than foreach, because the heading level depends on whether this
            // is the first entry.
            for (var index = 0; index < Entries.Length; index++)
            {
                var entry = Entries[index];
                // Only the first question gets h4 and all later ones h5; index 0 gives h4, index 3
                // gives h5.
                var heading = index == 0 ? "h4" : "h5";

                markup.Append("<div class=\"p-b-63\">");
                // Opening and closing tags are both built from the same heading variable, so they
                // always match.
                markup.Append('<').Append(heading).Append(" class=\"p-b-15\">");
                // The question text sits inside a link whose href is only '#'.
                markup.Append("<a href=\"#\" class=\"ltext-108 cl2 hov-cl1 trans-04\">").Append(entry.Question).Append("</a>");
                markup.Append("</").Append(heading).Append('>');

                // One paragraph per answer; an entry with an empty Answers array would still
                // render its heading with nothing beneath it.
                foreach (var answer in entry.Answers)
                {
                    markup.Append("<p class=\"stext-117 cl6\">").Append(answer).Append("</p>");
                }

                // Closes this entry's wrapper div so the next entry starts as its sibling.
                markup.Append("</div>");
            }

            // Closes, in reverse order, the four divs and the section opened at the start of the
            // method.
            markup.Append("</div></div></div></div></section>");
            return markup.ToString();
        }
    }
}
