/*
 * Declares reading the basket and its item count, adding an item, updating from a list that
 * returns the resulting items, and removing one or all items.
 */
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface IBasketViewModels
    {
        Task<List<BasketModel>> GetBasketItems();
        Task<int> GetBasketItemsCount();
        Task<bool> SetBasketItems(BasketModel model);
        Task<List<BasketModel>> UpdateBasket(List<BasketModel> model);
        Task<bool> RemoveItemFromBasket(int id);
        Task<bool> RemoveAllFromBasket();
    }
}
