/*
 * Groups order status codes, numbered from 1, and product sort choices, numbered from 0.
 */
namespace NorreVik.Web.Client.Common
{
    public class Enums
    {
        public enum OrderStatus
        {
            Ordered = 1,
            Unpaid = 2,
            Cancelled = 3,
            Packing = 4,
            Dispatched = 5
        }
        enum SortBy
        {
            Name = 0,
            PriceLowToHigh = 1,
            PriceHighToLow = 2
        }
    }
}
