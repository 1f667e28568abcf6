/*
 * Declares one call that sends an email from a parameter model and reports success.
 */
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface IPaymentViewModels
    {
        Task<bool> SendEmail(EmailParameterModel model);
    }
}
