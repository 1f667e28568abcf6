/*
 * Declares saving an order, which returns a string rather than a flag, loading orders by user or
 * order id, and UpdateOrderOrdered, taking an order id and decimal total.
 */
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface IOrderViewModels
    {
        Task<string> SaveOrder(OrderModel model);
        Task<List<OrderModel>> GetAllUserOrders(int UserId);
        Task<OrderModel> GetOrder(int OrderId);
        Task<bool> UpdateOrderOrdered(int OrderId, decimal Total);
    }
}
