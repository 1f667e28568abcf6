/*
 * Declares loading addresses by integer id, singly or as a list, and saving one with a success
 * flag.
 */
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface IAddressViewModels
    {
        Task<List<AddressModel>> GetAllAddress(int id);
        Task<AddressModel> GetAddress(int id);
        Task<bool> Save(AddressModel model);
    }
}
