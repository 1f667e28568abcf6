/*
 * Declares a single call returning the country list.
 */
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface ICountryViewModels
    {
        Task<List<CountryModel>> GetAllCountries();
    }
}
