// Stands in for the remote backend of the app (Backend.cs: every /api route, in memory), and hosts the
// built app on the same origin, with the LIFF stand-in (wwwroot/liff.js) in place of LINE's SDK.
// Start: dotnet run --project stubs/FunctionApp, then open http://localhost:5000/
using Microsoft.AspNetCore.SignalR;
using System.Text.Json;

namespace FunctionApp;

public partial class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton<Backend>();
        builder.Services.AddSignalR();
        var app = builder.Build();

        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();

        // The `code` query parameter is accepted with any value.
        app.MapHub<StockHub>("/api");
        app.MapPost("/api/StockHub_UpdateStock", (JsonElement item, IHubContext<StockHub> hub) => hub.Clients.All.SendAsync("UpdateStock", item));
        app.MapGet("/api/images/{storeId}/{id:int}", (string storeId, int id, Backend backend) =>
            backend.Image(storeId, id) is { } image ? Results.File(image.Bytes, image.Type) : Results.NotFound());
        app.MapGet("/api/debug/pushes", (Backend backend) => backend.Pushes());
        app.MapPost("/api/{service}/{route}", async (string service, string route, HttpRequest request, Backend backend) =>
            backend.Handle($"{service}/{route}", await new StreamReader(request.Body).ReadToEndAsync()) is { } json
                ? Results.Content(json, "application/json") : Results.NotFound());

        // The app's pages: its index.html, with the LIFF SDK swapped for the stand-in.
        app.MapFallback(async context =>
        {
            var file = app.Environment.WebRootFileProvider.GetFileInfo("index.html");
            if (!file.Exists) { context.Response.StatusCode = 404; return; }
            using var reader = new StreamReader(file.CreateReadStream());
            context.Response.ContentType = "text/html; charset=utf-8";
            await context.Response.WriteAsync((await reader.ReadToEndAsync()).Replace("https://static.line-scdn.net/liff/edge/2/sdk.js", "/liff.js"));
        });

        app.Run();
    }
}

/// <summary>Stands in for the backend's SignalR hub: StockHub_UpdateStock broadcasts "UpdateStock" on it.</summary>
public class StockHub : Hub;
