using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.Components;
using NorreVik.Web.Client.ViewModels;
using Microsoft.AspNetCore.Components;

namespace NorreVik.Web.Client.Pages
{
    /// <summary>
    /// The user's delivery addresses. Address shows itself on its first render, so it is rendered
    /// only once an address is opened, and filled after that render.
    /// </summary>
    [Route("/Addresses/{UserId}")]
    public partial class Addresses : ComponentBase
    {
        [Parameter] public string UserId { get; set; }
        [Inject] protected IAddressViewModels _addressViewModels { get; set; }
        public List<AddressModel> addressModels = new List<AddressModel>();
        private Address addressForm;
        private string openedAddressId;
        private bool openPending;

        protected override async Task OnParametersSetAsync()
        {
            addressModels = await _addressViewModels.GetAllAddress(Convert.ToInt32(UserId)) ?? new List<AddressModel>();
        }

        /// <summary>
        /// "new" adds an address; otherwise the id of the one to edit.
        /// </summary>
        private void Open(string addressId)
        {
            openedAddressId = addressId;
            openPending = true;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (openPending)
            {
                openPending = false;
                await addressForm.Open(UserId, openedAddressId);
            }
        }
    }
}
