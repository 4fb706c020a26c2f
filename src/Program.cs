using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using PriviTec;
using FenreTix;
using FenreTix.Service;

internal class Program
{
    private static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");
#if (DEBUG)
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
#else
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri("https://app.example")});
#endif
        builder.Services.AddScoped<IUserService, FunctionUserService>();
        builder.Services.AddScoped<ISchedulerService, FunctionSchedulerService>();
        builder.Services.AddScoped<ITodoService, FunctionTodoService>();
        builder.Services.AddScoped<IStockService, FunctionStockService>();
        builder.Services.AddSingleton<IUIService, UIService>();
        await builder.Build().RunAsync();
    }
}
