using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop.Infrastructure;
using NorsaTix.API;
using NorsaTix.API.Models;

namespace NorreVik.Web.Client.Tests
{
    /// <summary>
    /// The client's services from the program's own registration, talking to the stand-in backend
    /// in-process; JavaScript calls are bUnit's, with local storage kept in a dictionary.
    /// </summary>
    public abstract class ShopTestContext : BunitContext
    {
        public const string MacSecret = "test-mac-secret";
        public const string ShopperEmail = "shopper@example.com";
        public const string ShopperPassword = "Gown-2026";

        protected readonly WebApplicationFactory<global::Program> Backend = new();
        protected readonly Dictionary<string, string> Storage = new();

        protected ShopTestContext()
        {
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["baseaddress"] = "http://localhost/", ["MacSecret"] = MacSecret })
                .Build();
            // bUnit's stand-in authorization gives way to the program's own.
            Services.RemoveAll<IAuthorizationService>();
            Services.AddSingleton<IConfiguration>(configuration);
            Program.ConfigureServices(Services, configuration, "http://localhost/");
            Services.AddScoped(_ => Backend.CreateClient());
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
            JSInterop.Mode = JSRuntimeMode.Loose;
            JSInterop.AddInvocationHandler(new StorageRead(Storage));
            JSInterop.AddInvocationHandler(new StorageWrite(Storage));
        }

        protected Store Store => Backend.Services.GetRequiredService<Store>();
        protected BunitNavigationManager Navigation => (BunitNavigationManager)Services.GetRequiredService<NavigationManager>();

        /// <summary>
        /// Renders the whole app, as the browser does, at the given address; with the shop's
        /// layout, once the layout has loaded its menus and basket count.
        /// </summary>
        protected IRenderedComponent<App> Open(string uri)
        {
            Navigation.NavigateTo(uri);
            var loaded = LayoutsLoaded();
            var app = Render<App>();
            if (app.FindAll("#mainmenus").Count > 0)
            {
                app.WaitForAssertion(() => Assert.True(LayoutsLoaded() > loaded));
            }
            return app;
        }

        private int LayoutsLoaded() => JSInterop.Invocations.Count(i => i.Identifier.EndsWith("cartnotifyicon"));

        /// <summary>Signs the shopper in through the Login page.</summary>
        protected IRenderedComponent<Pages.Login> SignIn(string password = ShopperPassword, string email = ShopperEmail)
        {
            var page = Render<Pages.Login>();
            Enter(page, "#Email", email);
            Enter(page, "#Password", password);
            Submit(page, "form");
            Eventually(() => Assert.True(Navigation.Uri.EndsWith("/shop") || page.Markup.Contains("Invalid email or password")));
            return page;
        }

        /// <summary>
        /// Runs a user's action on the renderer's dispatcher, so that no render comes between
        /// finding an element and triggering its event.
        /// </summary>
        protected static void Act<T>(IRenderedComponent<T> page, Action action) where T : IComponent =>
            page.InvokeAsync(action).GetAwaiter().GetResult();

        protected static void Enter<T>(IRenderedComponent<T> page, string selector, string value) where T : IComponent =>
            Act(page, () => page.Find(selector).Change(value));

        protected static void Press<T>(IRenderedComponent<T> page, string selector) where T : IComponent =>
            Act(page, () => page.Find(selector).Click());

        protected static void Submit<T>(IRenderedComponent<T> page, string selector) where T : IComponent =>
            Act(page, () => page.Find(selector).Submit());

        /// <summary>
        /// Waits for what happens after a page's last render, such as the stand-in's data, the
        /// browser's storage or a navigation.
        /// </summary>
        protected static void Eventually(Action assertion)
        {
            var until = DateTime.UtcNow + DefaultWaitTimeout;
            while (true)
            {
                try
                {
                    assertion();
                    return;
                }
                catch (Exception) when (DateTime.UtcNow < until)
                {
                    Thread.Sleep(20);
                }
            }
        }

        protected T Stored<T>(string key) => Storage.TryGetValue(key, out var json) ? System.Text.Json.JsonSerializer.Deserialize<T>(json) : default;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing) Backend.Dispose();
        }

        private sealed class StorageRead(Dictionary<string, string> items)
            : JSRuntimeInvocationHandlerBase<string>(new InvocationMatcher(i => i.Identifier == "localStorage.getItem"), false)
        {
            protected override Task<string> HandleAsync(JSRuntimeInvocation invocation)
            {
                base.HandleAsync(invocation);
                return Task.FromResult(items.GetValueOrDefault((string)invocation.Arguments[0]));
            }
        }

        private sealed class StorageWrite(Dictionary<string, string> items)
            : JSRuntimeInvocationHandler(new InvocationMatcher(i => i.Identifier is "localStorage.setItem" or "localStorage.removeItem"), false)
        {
            protected override Task<IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
            {
                base.HandleAsync(invocation);
                var key = (string)invocation.Arguments[0];
                if (invocation.Identifier == "localStorage.setItem") items[key] = (string)invocation.Arguments[1];
                else items.Remove(key);
                return Task.FromResult<IJSVoidResult>(null);
            }
        }
    }
}
