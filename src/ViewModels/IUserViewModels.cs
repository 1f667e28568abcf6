/*
 * Declares login, which returns a user model, plus saving a user, sending and applying a password
 * reset, and email verification with a number model, each reporting success.
 */
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;

namespace NorreVik.Web.Client.ViewModels
{
    public interface IUserViewModels
    {
        Task<UserModel> LoginAsync(UserModel model);
        Task<bool> SaveUser(UserModel model);
        Task<bool> SendResetEmail(ResetPasswordModel model);
        Task<bool> ResetPassword(ResetPasswordModel model);
        Task<bool> VerifyEmail(RandomNumberModel model);
    }
}
