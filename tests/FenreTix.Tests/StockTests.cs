/*
 * Drives the Stock page in bUnit contexts from TestApp, which render the page inside LeanLayout.
 * Each test seeds alice's store shop1 through the app's own IStockService, acts on the markup, and
 * then checks both the rendered list and what the service stores. `On` finds and acts in a single
 * dispatcher call. `Saved` polls the service because the page saves only after it shows a change.
 * `Route` swaps the layout's Body for a Stock with a new StoreId, so one page instance sees its
 * StoreId change in place.
 */
using AngleSharp.Dom;
using Bunit;
using FenreTix.Layout;
using FenreTix.Pages;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PriviTec;

namespace FenreTix.Tests;

public class StockTests
{
    /// <summary>
    /// Ten seconds, shared by every WaitForAssertion and WaitForElement in these tests.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// The token that every direct service call here passes for alice, the same user the contexts
    /// sign in as through `app.As("alice")`.
    /// </summary>
    static readonly string Alice = TestApp.Token("alice");

    /// <summary>Alice's store shop1 holding the items, set up through the app's own services.</summary>
    static async Task<IStockService> Shop(BunitContext ctx, params CreateOrUpdateStockContract[] items)
    {
        // The store is created before any item is added, so each AddStockAsync targets an existing
        // shop1.
        await ctx.Services.GetRequiredService<IUserService>().CreateStoreAsync(Alice, "shop1", new StoreContract { StoreId = "shop1", StoreName = "Shop One" });
        var stocks = ctx.Services.GetRequiredService<IStockService>();
        // Items are added in argument order, and the tests that compare name arrays rely on that
        // order.
        foreach (var item in items)
            await stocks.AddStockAsync(Alice, "shop1", item);
        return stocks;
    }

    /// <summary>
    /// Every item gets unit "ถุง" and IncrementalStock 2, so one plus click raises the count by 2,
    /// for example from 3 to 5.
    /// </summary>
    static CreateOrUpdateStockContract Item(string name, string group, double count, double minimum = 0) =>
        new() { Name = name, GroupName = group, Unit = "ถุง", NumberStock = count, MinimumStock = minimum, IncrementalStock = 2 };

    /// <summary>Whether the stored item (null: none) comes to match within 5 s: the page saves after it shows a change.</summary>
    static async Task<bool> Saved(IStockService stocks, Func<StockContract, bool> match)
    {
        // Up to 50 checks with a 100 ms delay after each failed one, about 5 s in all.
        // SingleOrDefault passes null when the store is empty, so a test can wait for `x == null`,
        // and it throws if the store holds more than one item.
        for (var i = 0; i < 50; i++, await Task.Delay(100))
            if (match((await stocks.GetStocksAsync(Alice, "shop1")).Data.SingleOrDefault()))
                return true;
        // Returns false instead of throwing, so the caller's Assert.True fails after the 5 s.
        return false;
    }

    /// <summary>Finds and acts in one step on the renderer's thread, so no render in between leaves a stale element.</summary>
    static Task On(IRenderedComponent<LeanLayout> cut, string selector, Action<IElement> act) => cut.InvokeAsync(() => act(cut.Find(selector)));

    /// <summary>
    /// Names come in document order, so tests that compare whole arrays also check the order.
    /// </summary>
    static string[] Names(IRenderedComponent<LeanLayout> cut) => cut.FindAll(".items .name").Select(x => x.TextContent).ToArray();

    /// <summary>The router's in-app navigation to /{id}/stock for each id in turn, in one step: the layout and page stay, the page's StoreId changes.</summary>
    static Task Route(IRenderedComponent<LeanLayout> cut, params string[] storeIds) => cut.InvokeAsync(() =>
    {
        // All ids are rendered back to back inside one dispatcher call, so with several ids the
        // page's StoreId changes again before the load for the earlier id can finish.
        foreach (var id in storeIds)
            cut.Render(p => p.Add(x => x.Body, b => { b.OpenComponent<Stock>(0); b.AddAttribute(1, "StoreId", id); b.CloseComponent(); }));
    });

    [Fact]
    public async Task ItemsShowByGroupTabAndBySearch()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        // Two groups: the first tab holds ข้าวสาร and นมข้น in the order they were added, and the
        // second tab holds only นม.
        await Shop(ctx, Item("ข้าวสาร", "1 ของแห้ง", 5), Item("นม", "2 ของสด", 2), Item("นมข้น", "1 ของแห้ง", 1));
        var cut = ctx.RenderPage<Stock>();

        cut.WaitForAssertion(() => Assert.Equal(["ข้าวสาร", "นมข้น"], Names(cut)), Wait);
        // The second tab narrows the list to its group's single item.
        await On(cut, ".tab:nth-child(2)", x => x.Click());
        Assert.Equal(["นม"], Names(cut));
        // Searching "นม" lists matches from both groups (นม and นมข้น), so a search is not limited
        // to the selected tab.
        await On(cut, ".search input", x => x.Input("นม"));
        Assert.Equal(["นม", "นมข้น"], Names(cut));
        // Clearing the search brings back the second tab's list, so the tab choice outlasts the
        // search.
        await On(cut, ".search .clear", x => x.Click());
        Assert.Equal(["นม"], Names(cut));
    }

    [Fact]
    public async Task CreatedItemsPhotoComesFromTheImageAddress()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        await Shop(ctx);
        byte[] scaled = [1, 2, 3];
        // Whatever image is uploaded, the resize interop answers with these three bytes, and they
        // become the stored photo.
        ctx.JSInterop.Setup<byte[]>("resizeImage", _ => true).SetResult(scaled);
        var cut = ctx.RenderPage<Stock>();

        // The first item is created without a photo and the second with one, so the final list
        // holds one of each.
        foreach (var (name, photo) in new[] { ("เกลือ", false), ("น้ำตาล", true) })
        {
            // The test waits for the add button before each round, since each round starts from
            // the list after the previous create.
            cut.WaitForElement(".add", Wait);
            await On(cut, ".add", x => x.Click());
            await On(cut, ".create .name", x => x.Change(name));
            if (photo)
                await cut.InvokeAsync(() => cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[100], "a.png", contentType: "image/png")));
            await On(cut, ".create form", x => x.Submit());
            cut.WaitForAssertion(() => Assert.Contains(name, Names(cut)), Wait);
        }

        // An item without a photo shows the placeholder logo. The photo item's src is the server's
        // image address with its `rnd` query value empty. The test strips the base address so only
        // the path and query are compared.
        cut.WaitForAssertion(() => Assert.Equal(["images/logo-t-256.png", "/api/images/shop1/2?code=test&rnd="],
            cut.FindAll(".items img").Select(x => x.GetAttribute("src").Replace(app.Server.ClientOptions.BaseAddress.ToString().TrimEnd('/'), ""))), Wait);
        // Fetching that address from the test server returns the resized bytes, not the 100
        // uploaded ones.
        Assert.Equal(scaled, await app.Server.CreateClient().GetByteArrayAsync("/api/images/shop1/2?code=test"));
    }

    [Fact]
    public async Task EditingClearsThePhotoAndDeleteRemovesTheItem()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        var item = Item("นม", "ของสด", 2);
        (item.ImageContentType, item.ImageBytesBase64) = ("image/png", [1, 2, 3]);
        var stocks = await Shop(ctx, item);
        var cut = ctx.RenderPage<Stock>();

        cut.WaitForElement(".items img", Wait);
        // Clicking the item's image opens its edit dialog.
        await On(cut, ".items img", x => x.Click());
        await On(cut, ".edit .name", x => x.Change("นมสด"));
        await On(cut, ".edit .clear-image", x => x.Click());
        await On(cut, ".edit form", x => x.Submit());
        cut.WaitForAssertion(() => Assert.Equal("images/logo-t-256.png", cut.Find(".items img").GetAttribute("src")), Wait);
        // The stored item carries the new name and an empty ImageContentType once the cleared
        // photo is saved.
        Assert.True(await Saved(stocks, x => x.Name == "นมสด" && x.ImageContentType == ""));

        await On(cut, ".items img", x => x.Click());
        // Delete asks for confirmation first, and the item is removed only after the `.yes` click.
        await On(cut, ".edit .delete", x => x.Click());
        await On(cut, ".delete-confirm .yes", x => x.Click());
        cut.WaitForAssertion(() => Assert.Empty(Names(cut)), Wait);
        // Saved receives null when the store has no items, so this waits for the deletion to reach
        // the service.
        Assert.True(await Saved(stocks, x => x == null));
    }

    [Fact]
    public async Task CountChangedByStepOrTypingIsSaved()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        var stocks = await Shop(ctx, Item("ไข่", "ของสด", 3));
        var cut = ctx.RenderPage<Stock>();

        cut.WaitForElement(".items .plus", Wait);
        // One plus click adds IncrementalStock: 3 + 2 = 5.
        await On(cut, ".items .plus", x => x.Click());
        Assert.True(await Saved(stocks, x => x.NumberStock == 5));
        // A typed count replaces the value outright.
        await On(cut, ".items .count", x => x.Change("8"));
        Assert.True(await Saved(stocks, x => x.NumberStock == 8));
        await On(cut, ".items .plus", x => x.Click());
        // The next step starts from the typed 8, so the stored count is 10, not 5 + 2 = 7.
        Assert.True(await Saved(stocks, x => x.NumberStock == 10));
    }

    [Fact]
    public async Task ItemCreatedInsideTheChatClientCanBeEdited()
    {
        using var app = new TestApp();
        // The context runs as inside the chat client (`inClient: true`), so the page follows that
        // path for create and edit.
        var ctx = app.As("alice", inClient: true);
        var stocks = await Shop(ctx);
        var cut = ctx.RenderPage<Stock>();

        cut.WaitForElement(".add", Wait);
        await On(cut, ".add", x => x.Click());
        await On(cut, ".create .name", x => x.Change("เกลือ"));
        await On(cut, ".create form", x => x.Submit());
        // The item as loaded from the stand-in: with no photo it shows the placeholder.
        cut.WaitForAssertion(() => Assert.Equal("images/logo-t-256.png", cut.Find(".items img").GetAttribute("src")), Wait);
        // Editing goes through the item as the page loaded it after the create.
        await On(cut, ".items img", x => x.Click());
        await On(cut, ".edit .name", x => x.Change("เกลือป่น"));
        await On(cut, ".edit form", x => x.Submit());
        Assert.True(await Saved(stocks, x => x.Name == "เกลือป่น"));
    }

    [Fact]
    public async Task ItemIsCreatedInTheStoreThePageShows()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        var stocks = await Shop(ctx);
        await ctx.Services.GetRequiredService<IUserService>().CreateStoreAsync(Alice, "shop2", new StoreContract { StoreId = "shop2", StoreName = "Shop Two" });
        // The page first shows shop2.
        var cut = ctx.RenderPage<Stock>(("StoreId", "shop2"));

        cut.WaitForElement(".add", Wait);
        // It is then routed to shop1 before the create dialog opens.
        await Route(cut, "shop1");
        await On(cut, ".add", x => x.Click());
        await On(cut, ".create .name", x => x.Change("เกลือ"));
        await On(cut, ".create form", x => x.Submit());
        // The `x?.` guards the polls that run while shop1 is still empty and Saved passes null.
        Assert.True(await Saved(stocks, x => x?.Name == "เกลือ"));
        // Nothing lands in the store the page showed first.
        Assert.Empty((await stocks.GetStocksAsync(Alice, "shop2")).Data);
    }

    [Fact]
    public async Task OverlappingLoadsShowEachItemOnce()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        var stocks = await Shop(ctx, Item("ข้าวสาร", "ของแห้ง", 5));
        await ctx.Services.GetRequiredService<IUserService>().CreateStoreAsync(Alice, "shop2", new StoreContract { StoreId = "shop2", StoreName = "Shop Two" });
        await stocks.AddStockAsync(Alice, "shop2", Item("นม", "ของแห้ง", 2));
        var cut = ctx.RenderPage<Stock>(("StoreId", "shop1"));

        cut.WaitForAssertion(() => Assert.Equal(["ข้าวสาร"], Names(cut)), Wait);
        // StoreId moves to shop2 and back to shop1 within one dispatcher call, so the loads for
        // the two stores overlap.
        await Route(cut, "shop2", "shop1");
        cut.WaitForAssertion(() => Assert.Contains("ข้าวสาร", Names(cut)), Wait);
        // A second of slack lets any late load finish and render.
        await Task.Delay(1000);
        // The list must still hold shop1's item exactly once, with nothing from shop2 and no
        // duplicate.
        Assert.Equal(["ข้าวสาร"], Names(cut));
    }

    [Fact]
    public async Task BuyListIsTickedSharedAndReceived()
    {
        using var app = new TestApp();
        var ctx = app.As("alice", inClient: true);
        // A count of 1 against a minimum of 5 puts the item on the buy list short by 4: 5 − 1 = 4.
        var stocks = await Shop(ctx, Item("ไข่", "ของสด", 1, minimum: 5));
        var cut = ctx.RenderPage<Stock>();

        // The buy line reads the name, the shortfall and the unit: "ไข่: 4 ถุง".
        cut.WaitForAssertion(() => Assert.Equal("ไข่: 4 ถุง", cut.Find(".buy").TextContent.Trim()), Wait);
        await On(cut, ".buy input", x => x.Change(true));
        Assert.True(await Saved(stocks, x => x.IsCheck));
        // Sharing sends one message that contains the buy line. The test reads it through
        // SentMessages.
        await On(cut, ".share", x => x.Click());
        Assert.Contains("ไข่: 4 ถุง", ctx.SentMessages().Single());
        await On(cut, ".receive", x => x.Click());
        // Receiving adds the shortfall (1 + 4 = 5) and clears the tick, so the item is no longer
        // short and leaves the buy list.
        Assert.True(await Saved(stocks, x => x.NumberStock == 5 && !x.IsCheck));
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".buy")), Wait);
    }

    [Fact]
    public async Task ReceivingLeavesATickedItemNoLongerShortAsItIs()
    {
        using var app = new TestApp();
        var ctx = app.As("alice");
        // The same shortfall of 4 as in the previous test.
        var stocks = await Shop(ctx, Item("ไข่", "ของสด", 1, minimum: 5));
        var cut = ctx.RenderPage<Stock>();

        cut.WaitForElement(".buy input", Wait);
        await On(cut, ".buy input", x => x.Change(true));
        Assert.True(await Saved(stocks, x => x.IsCheck));
        // Three plus clicks take the count from 1 to 3, 5 and 7, so at 7 the item is above its
        // minimum of 5 while still ticked.
        for (var count = 3; count <= 7; count += 2)
        {
            await On(cut, ".items .plus", x => x.Click());
            Assert.True(await Saved(stocks, x => x.NumberStock == count));
        }
        await On(cut, ".receive", x => x.Click());
        Assert.True(await Saved(stocks, x => !x.IsCheck));
        // Receiving only clears the tick. The count stays at 7 instead of gaining a shortfall that
        // no longer exists.
        Assert.Equal(7, (await stocks.GetStocksAsync(Alice, "shop1")).Data.Single().NumberStock);
    }

    [Fact]
    public async Task CountChangedOnOnePageShowsOnAnother()
    {
        using var app = new TestApp();
        // The server listens through Kestrel on port 0, so the OS picks a free port and both
        // pages' hub connections reach a real socket.
        app.Server.UseKestrel(0);
        app.Server.StartServer();
        // Two separate contexts signed in as the same user, each with its own services and page.
        var (first, second) = (app.As("alice"), app.As("alice"));
        await Shop(first, Item("ไข่", "ของสด", 3));
        var (a, b) = (first.RenderPage<Stock>(), second.RenderPage<Stock>());

        // A page loads its items only after its hub connection has started.
        b.WaitForElement(".items .count", Wait);
        a.WaitForElement(".items .plus", Wait);
        await On(a, ".items .plus", x => x.Click());
        // The second page shows 5 (3 + 2) after the plus click on the first page.
        b.WaitForAssertion(() => Assert.Equal("5", b.Find(".items .count").GetAttribute("value")), Wait);
    }
}
