using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using FenreTix;

namespace FenreTix
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<FenreTix.App>("#app");
            // HeadOutlet is attached after the existing head content so components can add page
            // title and meta tags without replacing what the host page already declares.
            builder.RootComponents.Add<HeadOutlet>("head::after");

            // --- Dynamically determine BaseAddress for HttpClient ---
            string baseAddress;

            // The API root is chosen from the hosting environment, so a development build calls
            // the tunnel address and any other environment calls the hosted API.
            if (builder.HostEnvironment.IsDevelopment())
            {
                // For local development, use the specific Azure Functions local tunnel or emulator URL.
                baseAddress = "https://dev-tunnel.example/api/";
            }
            else
            {
                // For production, usually the base address of your hosted API on Azure Functions.
                baseAddress = "https://api.example/api/";
            }

            // Set the base address for HttpClient
            builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(baseAddress) });
            // --- END Dynamic BaseAddress Configuration ---

            await builder.Build().RunAsync();
        }
    }
}
