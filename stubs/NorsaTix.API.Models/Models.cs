// Stand-in for the backend service's model library (namespace NorsaTix.API.Models), which is not
// part of this repository: only the members that the shop client and the stand-in service use.
namespace NorsaTix.API.Models
{
    public class Message<T>
    {
        public T Data { get; set; }
        public bool IsSuccess { get; set; }
        public string ReturnMessage { get; set; }
    }

    public class RefreshRequest
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string Email { get; set; }
    }

    public class LoginModel
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }

    public class UserModel
    {
        public int UserId { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }

    public class APIResponseModel
    {
        public object response { get; set; }
    }
}
