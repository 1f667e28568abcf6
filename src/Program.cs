/*
 * Main creates the WebAssembly host and mounts App at the #app element. It registers the services
 * through ConfigureServices, passing the address the app is served from, then runs the host.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using NorreVik.Web.Client.Common;
using NorreVik.Web.Client.ViewModels;

namespace NorreVik.Web.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            ConfigureServices(builder.Services, builder.Configuration, builder.HostEnvironment.BaseAddress);
            await builder.Build().RunAsync();
        }

        /// <summary>
        /// Every service the client uses; the tests register theirs through this method too.
        /// </summary>
        public static void ConfigureServices(IServiceCollection services, IConfiguration configuration, string baseAddress)
        {
            // This HttpClient's base is the address the app is served from, not
            // AppSettings.BaseAddress.
            services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(baseAddress) });
            services.AddHttpClient();
            services.AddBlazoredLocalStorage();
            services.AddAuthorizationCore();
            // The provider is registered under the base type, while Login and AccountSidebar cast
            // it back to CustomAuthenticationStateProvider, so this registration must keep that
            // type.
            services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
            // The whole configuration root is bound, so BaseAddress is read from a top-level key.
            services.Configure<AppSettings>(configuration);
            services.AddScoped<IApiClient, ApiClient>();
            services.AddScoped<IProductViewModels, ProductViewModels>();
            services.AddScoped<IBasketViewModels, BasketViewModels>();
            services.AddScoped<IUserViewModels, UserViewModels>();
            services.AddScoped<IOrderViewModels, OrderViewModels>();
            services.AddScoped<IPaymentViewModels, PaymentViewModels>();
            services.AddScoped<ICountryViewModels, CountryViewModels>();
            services.AddScoped<IAddressViewModels, AddressViewModels>();
        }
    }
}
