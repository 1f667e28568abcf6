namespace NorreVik.Web.Client.Common
{
    /// <summary>
    /// Settings bound from wwwroot/appsettings.json; ApiClient resolves every request against
    /// BaseAddress.
    /// </summary>
    public class AppSettings
    {
        public string BaseAddress { get; set; }
    }
}
