/*
 * Keeps the shopping basket as a list of BasketModel entries under the single local storage key
 * "Basket", so every method here reads, rewrites or deletes that one stored list and the class
 * itself holds no basket state. Adding an entry merges it with stored entries that match on every
 * copied field and sums their quantities. Readers give back an empty list or zero when the key is
 * missing, so callers need not check for null.
 */
using Blazored.LocalStorage;
using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Common;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Text.Json;

namespace NorreVik.Web.Client.ViewModels
{
    public class BasketViewModels : IBasketViewModels
    {
        public IApiClient _apiClient { get; }
        public ILocalStorageService _localStorageService { get; }
        private readonly ILogger<ProductViewModels> _logger;

        public BasketViewModels(IApiClient apiClient, ILocalStorageService localStorageService, ILogger<ProductViewModels> logger)
        {
            _apiClient = apiClient;
            _localStorageService = localStorageService;
            _logger = logger;
        }
        /// <summary>
        /// A missing key comes back from local storage as null and is turned into a new empty list.
        /// </summary>
        public async Task<List<BasketModel>> GetBasketItems()
        {
            var result = await _localStorageService.GetItemAsync<List<BasketModel>>("Basket");
            if (result == null)
            { return new List<BasketModel>(); }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Returns true on every path that completes; a failure in local storage is not caught here
        /// and surfaces as an exception, not as false.
        /// </summary>
        public async Task<bool> SetBasketItems(BasketModel model)
        {
            BasketModel basketModel = model;
            List<BasketModel> basketModels = new List<BasketModel>();

            var basketResult = await _localStorageService.GetItemAsync<List<BasketModel>>("Basket");
            // With no stored basket, the new entry is saved alone and no merging is done.
            if (basketResult == null)
            {


                basketModels.Add(basketModel);
                await _localStorageService.SetItemAsync("Basket", basketModels);



            }
            else
            {
                await _localStorageService.RemoveItemAsync("Basket");
                // The stored list is reused and the new entry appended, so for a moment it may
                // hold two entries for the same item.
                basketModels = basketResult;
                basketModels.Add(basketModel);

                // The grouping key holds basketlines as JSON text, so two entries whose lines are
                // equal by value merge, even after the basket has gone through local storage.
                basketModels = basketModels.GroupBy(b => new { b.Id, b.StockItemId, b.ProductId, b.Name, b.Price, b.Image, b.VatPercentage, basketlines = JsonSerializer.Serialize(b.basketlines) })
                   .Select(g => new BasketModel
                   {
                       Name = g.Key.Name,
                       Id = g.Key.Id,
                       StockItemId = g.Key.StockItemId,
                       ProductId = g.Key.ProductId,
                       Price = g.Key.Price,
                       Image = g.Key.Image,
                       VatPercentage = g.Key.VatPercentage,
                       basketlines = g.First().basketlines,
                       Quantity = g.Sum(x => x.Quantity),
                   })
                    .ToList();

                // Groups keep the order of their first entry, so stored [A qty 2, B qty 1] plus a
                // new A qty 1 is saved as [A qty 3, B qty 1]; each merged entry carries only the
                // key fields, the first entry's basketlines and the summed Quantity.
                await _localStorageService.SetItemAsync("Basket", basketModels);
            }
            return true;

        }
        public async Task<bool> RemoveItemFromBasket(int id)
        {
            List<BasketModel> basketModels = new List<BasketModel>();
            var basketResult = await _localStorageService.GetItemAsync<List<BasketModel>>("Basket");

            if (basketResult != null)
            {
                await _localStorageService.RemoveItemAsync("Basket");


                // Only the first entry with the matching Id is removed; if none matches,
                // Remove(null) finds nothing and the list is written back unchanged.
                var itemToRemove = basketResult.FirstOrDefault(r => r.Id == id);
                basketResult.Remove(itemToRemove);

                basketModels = basketResult;
                await _localStorageService.SetItemAsync("Basket", basketModels);

            }
            return true;

        }
          /// <summary>
          /// Counts entries, not quantities: one merged entry with Quantity 3 counts as 1.
          /// </summary>
          public async Task<int> GetBasketItemsCount()
        {
            var result = await _localStorageService.GetItemAsync<List<BasketModel>>("Basket");
            if (result != null)
            { return result.Count(); }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Stores the given list exactly as passed, without the merging that SetBasketItems does.
        /// </summary>
        public async Task<List<BasketModel>> UpdateBasket(List<BasketModel> model)
        {


            await _localStorageService.RemoveItemAsync("Basket");
            await _localStorageService.SetItemAsync("Basket", model);

            return model;
        }

        /// <summary>
        /// After this, GetBasketItems returns an empty list and GetBasketItemsCount returns 0.
        /// </summary>
        public async Task<bool> RemoveAllFromBasket()
        {


            await _localStorageService.RemoveItemAsync("Basket");
            return true;
        }

    }




}
