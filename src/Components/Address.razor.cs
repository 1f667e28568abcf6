/*
 * Shows a modal for adding or editing a user's address. Open displays the modal through
 * JavaScript, loads the country list, and then either starts a blank address for the given user or
 * fetches an existing one by id before re-rendering. Save stores the model and then does a full
 * reload of that user's addresses page. The modal is also shown once on the first render.
 */
using NorsaTix.API.Models.NorreVik;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace NorreVik.Web.Client.Components
{
    public partial class Address
    {
        public int UserId;
        public List<CountryModel> Countries = new();

        [Inject]
        public IJSRuntime jsRunTime { get; set; }

        [Inject]
        protected NavigationManager _navigation { get; set; }


        [Inject]
        protected ViewModels.ICountryViewModels _countryViewModels { get; set; }


        [Inject]
        protected ViewModels.IAddressViewModels _addressViewModels { get; set; }



        public AddressModel? addressModel = new AddressModel();

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await jsRunTime.InvokeVoidAsync("showquickmodel");
            }
        }

        public async Task Open(string userId, string addressId)
        {
            await jsRunTime.InvokeVoidAsync("showquickmodel");

            Countries = await _countryViewModels.GetAllCountries();

            // Convert.ToInt32 gives 0 for a null userId and throws on non-numeric text.
            UserId = Convert.ToInt32(userId);

            // The literal "new" starts a blank address owned by UserId, with CountryId preset to
            // 223. Any other value must parse as an integer id, or int.Parse throws before the
            // model is replaced.
            if (addressId == "new")
            {
                addressModel = new AddressModel();
                addressModel.UserId = UserId;
                addressModel.CountryId = 223;
            }
            else
            {
                addressModel = await _addressViewModels.GetAddress(int.Parse(addressId));
            }

            StateHasChanged();
        }

        protected async Task Save()
        {
            await _addressViewModels.Save(addressModel);
            // Passing true forces a full page load of /Addresses/{UserId} rather than in-app
            // navigation.
            _navigation.NavigateTo("/Addresses/" + addressModel.UserId, true);
        }
    }
}
