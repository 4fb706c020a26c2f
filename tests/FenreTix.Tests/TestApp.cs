// Test harness: starts the backend stand-in (stubs/FunctionApp) in process and builds bunit contexts whose
// services are the app's own classes, registered as src/Program.cs registers them, on an HttpClient to it.
using Bunit;
using FenreTix.Layout;
using FenreTix.Service;
using FunctionApp;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PriviTec;

namespace FenreTix.Tests;

public sealed class TestApp : IDisposable
{
    /// <summary>The stand-in, fresh (empty) for each TestApp.</summary>
    public WebApplicationFactory<FunctionApp.Program> Server { get; } = new();
    readonly List<BunitContext> contexts = [];

    /// <summary>The access token the LIFF stand-in gives the user.</summary>
    public static string Token(string userName) => StandInUser.TokenOf(userName);

    /// <summary>The PushMessageStart calls the stand-in received (also at GET /api/debug/pushes).</summary>
    public List<Backend.Push> Pushes() => Server.Services.GetRequiredService<Backend>().Pushes();

    /// <summary>
    /// A bunit context signed in as the user (null: signed out), outside or inside the chat client, with the
    /// app's services on the stand-in and the liff.* calls answered (other JS calls: loose, default results).
    /// </summary>
    public BunitContext As(string userName, bool inClient = false)
    {
        var ctx = new BunitContext();
        contexts.Add(ctx);
        var http = Server.CreateClient();
        ctx.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["function_url"] = http.BaseAddress.ToString().TrimEnd('/'),
            ["function_code"] = "test",
            ["LiffId"] = "test"
        }).Build());
        ctx.Services.AddScoped(_ => http);
        ctx.Services.AddScoped<IUserService, FunctionUserService>();
        ctx.Services.AddScoped<ISchedulerService, FunctionSchedulerService>();
        ctx.Services.AddScoped<ITodoService, FunctionTodoService>();
        ctx.Services.AddScoped<IStockService, FunctionStockService>();
        ctx.Services.AddSingleton<IUIService, UIService>();

        var user = userName == null ? null : StandInUser.FromToken(Token(userName));
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.JSInterop.Setup<bool>("liff.isLoggedIn").SetResult(user != null);
        ctx.JSInterop.Setup<bool>("liff.isInClient").SetResult(inClient);
        ctx.JSInterop.Setup<Context>("liff.getContext").SetResult(new Context { Type = inClient ? "utou" : "external", UserId = user?.UserId });
        ctx.JSInterop.Setup<UserProfile>("liff.getProfile").SetResult(new UserProfile { UserId = user?.UserId, DisplayName = user?.DisplayName, PictureUrl = "" });
        ctx.JSInterop.Setup<string>("liff.getAccessToken").SetResult(user == null ? null : Token(userName));
        ctx.JSInterop.Setup<bool>("sendLiffMessage", _ => true).SetResult(true);
        return ctx;
    }

    public void Dispose()
    {
        contexts.ForEach(c => c.Dispose());
        Server.Dispose();
    }
}

public static class BunitContextExtensions
{
    /// <summary>Renders the page inside LeanLayout, as the router does; parameters such as ("StoreId", "shop1").</summary>
    public static IRenderedComponent<LeanLayout> RenderPage<TPage>(this BunitContext ctx, params (string Name, object Value)[] parameters) where TPage : IComponent =>
        ctx.Render<LeanLayout>(p => p.Add(x => x.Body, b =>
        {
            b.OpenComponent<TPage>(0);
            foreach (var (name, value) in parameters) b.AddAttribute(1, name, value);
            b.CloseComponent();
        }));

    /// <summary>The texts the app shared to the chat (sendLiffMessage), oldest first.</summary>
    public static List<string> SentMessages(this BunitContext ctx) =>
        ctx.JSInterop.Invocations["sendLiffMessage"].Select(i => (string)i.Arguments[0]).ToList();
}
