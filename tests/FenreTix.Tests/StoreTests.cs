using Microsoft.Extensions.DependencyInjection;
using PriviTec;

namespace FenreTix.Tests;

public class StoreTests
{
    [Fact]
    public async Task CreatedStoreComesBackInTheCallersProfile()
    {
        using var app = new TestApp();
        var users = app.As("alice").Services.GetRequiredService<IUserService>();

        var created = await users.CreateStoreAsync(TestApp.Token("alice"), "shop1", new StoreContract { StoreId = "shop1", StoreName = "Shop One" });
        var profile = await users.GetProfileAsync(TestApp.Token("alice"));

        Assert.True(created.Success);
        Assert.Contains(profile.Data.Stores, s => s.StoreId == "shop1" && s.IsOwner);
    }
}
