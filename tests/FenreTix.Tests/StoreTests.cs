/*
 * Exercises store management through the Scan page and MainLayout in bUnit contexts from TestApp.
 * The flows cover creating, switching, renaming and deleting stores, access requests, members,
 * devices and the setup message. Stores and joins are seeded straight through IUserService with
 * tokens from TestApp.Token, and results are checked in the markup as well as in the profile or
 * store the service returns. `Click` and `Type` wait for their target, then find and act in one
 * dispatcher call. `Network` lets a test cut every HTTP call from a context partway through a
 * flow, and `Crashes` collects exceptions raised by event handlers so a test can require that none
 * occurred.
 */
using AngleSharp.Dom;
using Bunit;
using FenreTix.Layout;
using FenreTix.Pages;
using FenreTix.Service;
using FunctionApp;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PriviTec;
using System.Reflection;

namespace FenreTix.Tests;

public class StoreTests
{
    /// <summary>
    /// Ten seconds, shared by every wait in these tests.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task CreatedStoreComesBackInTheCallersProfile()
    {
        using var app = new TestApp();
        var users = app.As("alice").Services.GetRequiredService<IUserService>();

        // The store is created with the same id as the path argument and in the StoreContract.
        var created = await users.CreateStoreAsync(TestApp.Token("alice"), "shop1", new StoreContract { StoreId = "shop1", StoreName = "Shop One" });
        var profile = await users.GetProfileAsync(TestApp.Token("alice"));

        Assert.True(created.Success);
        // The creator's profile lists the new store with IsOwner set.
        Assert.Contains(profile.Data.Stores, s => s.StoreId == "shop1" && s.IsOwner);
    }

    /// <summary>The user's own service in this context; the user creates the stores, named "ร้าน {id}".</summary>
    static async Task<IUserService> Owns(BunitContext ctx, string user, params string[] storeIds)
    {
        // One service serves all stores. Each call carries the given user's token, so the token
        // decides whose store it is, not the context. The "ร้าน {id}" names are the texts that
        // later clicks look for, such as "ร้าน shop2".
        var users = ctx.Services.GetRequiredService<IUserService>();
        foreach (var id in storeIds)
            await users.CreateStoreAsync(TestApp.Token(user), id, new StoreContract { StoreId = id, StoreName = "ร้าน " + id });
        return users;
    }

    /// <summary>The user asks to join the store and the owner confirms, through the app's user service.</summary>
    static async Task Joins(TestApp app, string user, IUserService owner, string ownerName, string storeId)
    {
        // The request comes from a new context signed in as the joining user.
        await app.As(user).Services.GetRequiredService<IUserService>().RequestPermissionStoreAsync(TestApp.Token(user), storeId);
        // Single throws unless the owner's profile holds exactly one request for this store.
        var request = (await owner.GetProfileAsync(TestApp.Token(ownerName))).Data.Requests.Single(r => r.StoreId == storeId);
        await owner.RequestPermissionConfirmAsync(TestApp.Token(ownerName), request.RequestId);
    }

    /// <summary>
    /// Last throws when nothing matches, which WaitForAssertion counts as not yet. An empty text
    /// matches any element of the selector, because Contains("") is true.
    /// </summary>
    static IElement Last<T>(IRenderedComponent<T> cut, string selector, string text) where T : IComponent =>
        cut.FindAll(selector).Last(e => e.TextContent.Contains(text));

    /// <summary>Waits for the last element that matches and shows the text, then clicks it (or the inner element),
    /// finding and clicking in one step so that no render comes between.</summary>
    static void Click<T>(IRenderedComponent<T> cut, string selector, string text = "", string inner = null) where T : IComponent
    {
        // Polls until a matching element exists, so the click below does not run before the
        // element has rendered.
        cut.WaitForAssertion(() => Last(cut, selector, text), Wait);
        // `inner` is a CSS selector inside the found element. For example, "a + a" picks the
        // anchor that directly follows the first one. The block waits for the dispatcher call to
        // complete before returning.
        cut.InvokeAsync(() => { var e = Last(cut, selector, text); (inner == null ? e : e.QuerySelector(inner)).Click(); }).GetAwaiter().GetResult();
    }

    /// <summary>Types the value into the input of the last open form (index from the end: 1 = last).</summary>
    static void Type<T>(IRenderedComponent<T> cut, string value, int fromEnd = 1) where T : IComponent
    {
        // Counts from the end of all `.backdrop2` inputs: with two inputs, 2 is the first and 1
        // the second. In the create form, 2 is the store id and 1 the store name.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".backdrop2 input")), Wait);
        cut.InvokeAsync(() => { var inputs = cut.FindAll(".backdrop2 input"); inputs[^fromEnd].Change(value); }).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Matches anywhere in the rendered markup, not in one element.
    /// </summary>
    static void See<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup), Wait);

    /// <summary>Opens the store list from Scan's store card.</summary>
    static void OpenStoreList(IRenderedComponent<LeanLayout> cut)
    {
        // The store card is the `a.sc-zone` link whose text contains "Store Id".
        Click(cut, "a.sc-zone", "Store Id");
        See(cut, "เลือกร้าน");
    }

    /// <summary>The network between the context's services and the stand-in: up until Down is set, then every
    /// call fails as a lost connection does.</summary>
    sealed class Network(HttpMessageHandler standIn) : DelegatingHandler(standIn)
    {
        /// <summary>
        /// A plain field: the test sets it between steps, and each request reads it as it is sent.
        /// </summary>
        public bool Down;
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) =>
            Down ? Task.FromException<HttpResponseMessage>(new HttpRequestException("network is down")) : base.SendAsync(request, token);
    }

    static Network Wire(TestApp app, BunitContext ctx)
    {
        // The handler comes from the test server, so requests go to the app without a socket.
        var network = new Network(app.Server.Server.CreateHandler());
        // The scoped HttpClient goes into the context's services. Every test calls Wire right
        // after As, before anything is rendered or resolved from that context.
        ctx.Services.AddScoped(_ => new HttpClient(network));
        return network;
    }

    /// <summary>MainLayout alone, as the router shows it on a page it does not know.</summary>
    static IRenderedComponent<MainLayout> RenderMainLayout(BunitContext ctx) =>
        ctx.Render<MainLayout>(p => p.Add(x => x.Body, "<p>page</p>"));

    /// <summary>Collects the exceptions that escape the components' async void handlers, which the app would show
    /// as its error bar; the renderer's dispatcher reports them only through an internal event.</summary>
    static List<Exception> Crashes(BunitContext ctx)
    {
        var crashes = new List<Exception>();
        // The event is found by reflection as a non-public instance event and its add accessor is
        // invoked on this renderer's dispatcher. Tests call this before rendering, so handlers are
        // attached before any page code runs.
        typeof(Dispatcher).GetEvent("UnhandledException", BindingFlags.Instance | BindingFlags.NonPublic)
            .AddMethod.Invoke(ctx.Renderer.Dispatcher, [new UnhandledExceptionEventHandler((_, e) => crashes.Add((Exception)e.ExceptionObject))]);
        return crashes;
    }

    [Fact]
    public async Task OwnerConfirmsOneAccessRequestAndDeniesAnother()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        await Owns(alice, "alice", "shop1");
        // bob opens Scan on shop1, a store he cannot access.
        var bob = app.As("bob").RenderPage<Scan>(("StoreId", "shop1"));
        // Clicking the "ใช่" link sends bob's request to join, and the pending text confirms it.
        Click(bob, "a", "ใช่");
        See(bob, "กำลังรอการพิจารณา");
        var carol = app.As("carol");
        // carol's request goes straight through the service, so alice sees two requests.
        await carol.Services.GetRequiredService<IUserService>().RequestPermissionStoreAsync(TestApp.Token("carol"), "shop1");

        var cut = alice.RenderPage<Scan>();
        OpenStoreList(cut);
        // The first anchor in bob's request row confirms it, and his row then leaves the list.
        Click(cut, ".btr22", "bob", "a");
        cut.WaitForAssertion(() => Assert.DoesNotContain("bob", cut.Markup), Wait);
        // In carol's row, "a + a" picks the anchor right after the first, denying her request.
        Click(cut, ".btr22", "carol", "a + a");
        // With no requests left, the section heading for new-user requests is no longer rendered.
        cut.WaitForAssertion(() => Assert.DoesNotContain("คำขอสิทธิ์จากผู้ใช้ใหม่", cut.Markup), Wait);

        // carol's context service is reused for both checks, since the token decides which user
        // each call is for.
        var users = carol.Services.GetRequiredService<IUserService>();
        Assert.True((await users.GetStoreAsync(TestApp.Token("bob"), "shop1")).Success);
        // Denied access comes back as an error message starting "E02".
        Assert.StartsWith("E02", (await users.GetStoreAsync(TestApp.Token("carol"), "shop1")).ErrorMessage);
    }

    [Fact]
    public async Task SwitchingStoreSavesTheDefaultAndTheRouteFollows()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var users = await Owns(alice, "alice", "shop1", "shop2");
        var nav = alice.Services.GetRequiredService<NavigationManager>();
        // The browser location is set to the shop1 route first, so the later switch has a store
        // segment to replace.
        nav.NavigateTo("/shop1/scan");
        var cut = alice.RenderPage<Scan>(("StoreId", "shop1"));
        // Waits for the page to finish loading shop1 as authorized before switching.
        cut.WaitForAssertion(() => Assert.Equal(StateStore.LoadCompleted_Authorized, cut.FindComponent<Scan>().Instance.StoreState), Wait);

        var moved = new TaskCompletionSource<string>();
        // TrySetResult keeps only the first location change and ignores any later ones.
        nav.LocationChanged += (_, e) => moved.TrySetResult(e.Location);
        // The store list opens through IUIService on the dispatcher instead of through a click.
        await cut.InvokeAsync(alice.Services.GetRequiredService<IUIService>().UIShowStore);
        Click(cut, ".btr22", "ร้าน shop2", "a.btr-tt");

        // The route follows the switch: the same page under shop2.
        Assert.EndsWith("/shop2/scan", await moved.Task.WaitAsync(Wait));
        // The switch also saves shop2 as the profile's default store.
        Assert.Equal("shop2", (await users.GetProfileAsync(TestApp.Token("alice"))).Data.DefaultStoreId);
    }

    [Fact]
    public async Task SwitchingStoreAfterANotFoundRouteIdSelectsTheStore()
    {
        using var app = new TestApp();
        var bob = app.As("bob");
        var users = await Owns(bob, "bob", "bobs");
        var crashes = Crashes(bob);
        // "nope" is not a store anyone owns, so the page shows the not-found text.
        var cut = bob.RenderPage<Scan>(("StoreId", "nope"));
        See(cut, "ไม่พบร้านที่ระบุ");

        await cut.InvokeAsync(bob.Services.GetRequiredService<IUIService>().UIShowStore);
        Click(cut, ".btr22", "ร้าน bobs", "a.btr-tt");

        // `?.` covers the time before any store is selected.
        cut.WaitForAssertion(() => Assert.Equal("bobs", bob.Services.GetRequiredService<IUIService>().StoreSelected?.StoreId), Wait);
        Assert.Equal("bobs", (await users.GetProfileAsync(TestApp.Token("bob"))).Data.DefaultStoreId);
        // No handler threw while switching from the not-found state.
        Assert.Empty(crashes);
    }

    [Fact]
    public async Task CreateFormValidatesThenCreatesTheStoreLowerCased()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var cut = alice.RenderPage<Scan>();
        // With no stores yet, the store card offers the create link.
        Click(cut, "a.sc-zone", "เริ่มต้นสร้างร้าน");

        // "a!" in the id field gives both id errors: too short, and a character outside letters,
        // digits and underscores.
        Type(cut, "a!", 2);
        // "ab" in the name field is too short.
        Type(cut, "ab");
        Click(cut, "a", "ตกลง");
        See(cut, "storeId is too short.");
        See(cut, "storeId can only contain letters, digits, and underscores.");
        See(cut, "storeName is too short.");
        // The form also shows its general message asking for complete data.
        See(cut, "กรุณาระบุข้อมูลให้เรียบร้อย");

        // "New_Shop" passes validation, and the store is created and shown under the id new_shop.
        Type(cut, "New_Shop", 2);
        Type(cut, "ร้านใหม่");
        Click(cut, "a", "ตกลง");
        See(cut, "Store Id : new_shop");
        var profile = await alice.Services.GetRequiredService<IUserService>().GetProfileAsync(TestApp.Token("alice"));
        // The profile holds a single store with the lower-cased id.
        Assert.Equal("new_shop", Assert.Single(profile.Data.Stores).StoreId);
    }

    [Fact]
    public async Task OwnerRenamesOneStoreAndDeletesAnother()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var users = await Owns(alice, "alice", "shop1", "shop2");
        var cut = alice.RenderPage<Scan>();
        OpenStoreList(cut);

        // `a.btn-cf` in a store's row opens that store's edit dialog, here for shop1.
        Click(cut, ".btr22", "ร้าน shop1", "a.btn-cf");
        // The last input of the open form holds the store name.
        Type(cut, "ร้านเปลี่ยนชื่อ");
        Click(cut, "a", "ตกลง");
        See(cut, "ร้านเปลี่ยนชื่อ");

        Click(cut, ".btr22", "ร้าน shop2", "a.btn-cf");
        // The delete link's text names the store id in backticks, and the confirmation names the
        // store by its display name.
        Click(cut, "a", "ลบ `shop2`");
        See(cut, "ยืนยันการลบ ร้าน shop2");
        Click(cut, "a", "ใช่");
        cut.WaitForAssertion(() => Assert.DoesNotContain("shop2", cut.Markup), Wait);
        // Only the renamed shop1 remains in the profile.
        Assert.Equal(["ร้านเปลี่ยนชื่อ"], (await users.GetProfileAsync(TestApp.Token("alice"))).Data.Stores.Select(s => s.StoreName));
    }

    [Fact]
    public async Task OwnerEditsAndRemovesAMemberOfTheStoreBeingEdited()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var users = await Owns(alice, "alice", "shop1", "shop2");
        // bob joins shop2 while shop1 also exists, so the member actions must target the store
        // that is being edited.
        await Joins(app, "bob", users, "alice", "shop2");
        var cut = alice.RenderPage<Scan>();
        OpenStoreList(cut);
        Click(cut, ".btr22", "ร้าน shop2", "a.btn-cf");

        // `a.btr-tt2` in bob's row opens the dialog that edits his name in this store.
        Click(cut, ".btr22", "bob", "a.btr-tt2");
        Type(cut, "บี");
        Click(cut, "a", "ตกลง");
        // The member row shows the user and the new name in parentheses.
        See(cut, "bob (บี)");
        // The store's edit dialog stays open after the member edit.
        See(cut, "ลบ `shop2`");

        Click(cut, ".btr22", "bob", "a.remove-member");
        See(cut, "ยืนยันการลบสมาชิก \"bob\"");
        Click(cut, "a", "ใช่");
        cut.WaitForAssertion(() => Assert.DoesNotContain("bob", cut.Markup), Wait);
        // The edit dialog stays open after the member is removed.
        See(cut, "ลบ `shop2`");
        // After removal bob gets the same "E02" error as a user who was never let in.
        Assert.StartsWith("E02", (await users.GetStoreAsync(TestApp.Token("bob"), "shop2")).ErrorMessage);
    }

    [Fact]
    public async Task RemovingAMemberOrDeletingTheStoreOnALostNetworkEndsBusy()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        // Wire comes first, so every later call from alice's context, including the seeding, goes
        // through the switchable network.
        var network = Wire(app, alice);
        // Crashes is attached before rendering.
        var crashes = Crashes(alice);
        var users = await Owns(alice, "alice", "shop1");
        await Joins(app, "bob", users, "alice", "shop1");
        var cut = alice.RenderPage<Scan>();
        OpenStoreList(cut);
        Click(cut, ".btr22", "ร้าน shop1", "a.btn-cf");

        Click(cut, ".btr22", "bob", "a.remove-member");
        See(cut, "ยืนยันการลบสมาชิก \"bob\"");
        // The network goes down only after the confirmation shows, so only the remove call itself
        // fails.
        network.Down = true;
        Click(cut, "a", "ใช่");
        // Back in the edit dialog, not busy (its delete button shows), and bob is still listed.
        cut.WaitForAssertion(() => { Assert.DoesNotContain("ยืนยันการลบสมาชิก", cut.Markup); Assert.Contains("ลบ `shop1`", cut.Markup); }, Wait);
        // The failed remove left bob in the member list.
        Assert.Contains(cut.FindAll(".btr22"), e => e.TextContent.Contains("bob"));

        Click(cut, "a", "ลบ `shop1`");
        See(cut, "ยืนยันการลบ ร้าน shop1");
        // The store deletion fails the same way.
        Click(cut, "a", "ใช่");
        // bUnit marks bound handlers with a `blazor:onclick` attribute. The test waits until the
        // last "ใช่" button carries one.
        cut.WaitForAssertion(() => Assert.Contains("blazor:onclick", Last(cut, "a.bd-ch", "ใช่").OuterHtml), Wait);
        // Neither failure escaped as an unhandled exception.
        Assert.Empty(crashes);
    }

    [Fact]
    public async Task OwnerAddsTwoDevicesByQrRenamesOneAndRemovesTheOther()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var users = await Owns(alice, "alice", "shop1");
        var cut = alice.RenderPage<Scan>();
        OpenStoreList(cut);
        Click(cut, ".btr22", "ร้าน shop1", "a.btn-cf");

        foreach (var (token, name) in new[] { ("tok1", "หน้าร้าน"), ("tok2", "หลังร้าน") })
        {
            // Each round sets what the scan interop returns: QrPrefix.Value, an underscore and the
            // token. The dialog then shows the token as the device id, for example "Device Id :
            // tok1".
            alice.JSInterop.Setup<ResultScanCode>("liff.scanCodeV2").SetResult(new ResultScanCode { Value = $"{QrPrefix.Value}_{token}" });
            Click(cut, "a.add-device");
            Type(cut, name);
            Click(cut, "a", "ตกลง");
            See(cut, "Device Id : " + token);
        }
        // The first device is still listed after the second is added.
        See(cut, "หน้าร้าน");

        // `a.btr-tt2` in the device row opens the rename form for that device.
        Click(cut, ".btr22", "หน้าร้าน", "a.btr-tt2");
        Type(cut, "ประตู");
        Click(cut, "a", "ตกลง");
        // Waits until a row shows the new device name.
        cut.WaitForAssertion(() => Last(cut, ".btr22", "ประตู"), Wait);

        // `a.remove-device` asks for confirmation that names the device.
        Click(cut, ".btr22", "หลังร้าน", "a.remove-device");
        See(cut, "ยืนยันการลบอุปกรณ์ \"หลังร้าน\"");
        Click(cut, "a", "ใช่");
        cut.WaitForAssertion(() => Assert.DoesNotContain("หลังร้าน", cut.Markup), Wait);
        var device = Assert.Single((await users.GetProfileAsync(TestApp.Token("alice"))).Data.Stores[0].Devices);
        // The profile keeps only tok1, under its new name.
        Assert.Equal(("tok1", "ประตู"), (device.DeviceId, device.DeviceName));
    }

    [Fact]
    public async Task UnauthorizedRoutesAskToJoinShowPendingOrNotFound()
    {
        using var app = new TestApp();
        await Owns(app.As("alice"), "alice", "shop1");
        var bobContext = app.As("bob");
        await Owns(bobContext, "bob", "bobs");

        var bob = bobContext.RenderPage<Scan>(("StoreId", "shop1"));
        // A user with no access and no pending request is asked whether to request access, and the
        // prompt names the store.
        See(bob, "คุณยังไม่มีสิทธิ์เข้าถึงร้าน \"ร้าน shop1\"");
        Click(bob, "a", "ไม่");
        // Declining closes the prompt's backdrop.
        bob.WaitForAssertion(() => Assert.Empty(bob.FindAll(".backdrop")), Wait);

        var carol = app.As("carol");
        await carol.Services.GetRequiredService<IUserService>().RequestPermissionStoreAsync(TestApp.Token("carol"), "shop1");
        // With a pending request, carol sees the request status for the store instead of the
        // prompt.
        See(carol.RenderPage<Scan>(("StoreId", "shop1")), "สถานะการขอสิทธิ์ร้าน \"ร้าน shop1\"");

        // The route store is not among bob's stores, nor anywhere: not found, and bob keeps his list.
        var bobAgain = app.As("bob");
        See(bobAgain.RenderPage<Scan>(("StoreId", "nope")), "ไม่พบร้านที่ระบุ");
        // The not-found route leaves bob's store list holding only his own store.
        Assert.Equal("bobs", Assert.Single(bobAgain.Services.GetRequiredService<IUIService>().Stores).StoreId);
    }

    [Fact]
    public async Task SetupLinkPushesTheStartMessageForTheChosenStore()
    {
        using var app = new TestApp();
        var alice = app.As("alice", inClient: true);
        await Owns(alice, "alice", "shop1", "shop2");
        // Closing the window ends the page: the call never returns.
        alice.JSInterop.SetupVoid("liff.closeWindow");
        // The setup parameter and a sender id open the picker that chooses which store's start
        // message is pushed.
        var cut = alice.RenderPage<Scan>(("Parameter", "setup"), ("SenderId", "Usender"));
        See(cut, "เลือกร้านของคุณ");

        // The picker's title link selects shop2, and the `.bd-fc` link confirms.
        Click(cut, ".btr22", "ร้าน shop2", "a.btr-tt");
        Click(cut, ".bd-fc a");

        // The push follows the last render: poll the stand-in.
        for (var until = DateTime.Now + Wait; app.Pushes().Count == 0 && DateTime.Now < until;) await Task.Delay(50);
        // Exactly one push, to the sender, for the chosen store.
        Assert.Equal(("Usender", "shop2"), (Assert.Single(app.Pushes()).TargetId, app.Pushes()[0].StoreId));
    }

    [Fact]
    public async Task MainLayoutOpensTheCreateAndEditDialogs()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        await Owns(alice, "alice", "shop1");
        // The same render as RenderMainLayout, written out in place.
        var cut = alice.Render<MainLayout>(p => p.Add(x => x.Body, "<p>page</p>"));

        Click(cut, "a", "สร้างร้านใหม่");
        // The create dialog has two inputs, the id and the name.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".backdrop2 input").Count), Wait);
        // The `.bd-fc2` link leaves the create dialog before the edit dialog is opened.
        Click(cut, ".bd-fc2 a");

        Click(cut, ".btr22", "ร้าน shop1", "a.btn-cf");
        // The edit dialog's input starts with the store's current name.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".backdrop2 input"), i => i.GetAttribute("value") == "ร้าน shop1"), Wait);
    }

    [Fact]
    public async Task MainLayoutOpensItsDialogsAndIsNotBusyWhenTheProfileFailsToLoad()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var network = Wire(app, alice);
        // The network is down before the first render, so the profile load fails.
        network.Down = true;
        var cut = RenderMainLayout(alice);
        // Waits for a console.log interop call before going on; it is the signal that the failed
        // load has been handled.
        cut.WaitForAssertion(() => Assert.NotEmpty(alice.JSInterop.Invocations["console.log"]), Wait);

        // The create dialog opens through IUIService on the dispatcher.
        await cut.InvokeAsync(() => alice.Services.GetRequiredService<IUIService>().UIShowCreate());
        // A render is forced after the service call, so the dialog's state shows in the markup.
        cut.Render();

        // The OK link shows, so the dialog is usable and not stuck busy.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".backdrop2 a"), a => a.TextContent.Contains("ตกลง")), Wait);
    }

    [Fact]
    public async Task MainLayoutDeletingAStoreReturnsToTheListAndKeepsTheSelectedStore()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var users = await Owns(alice, "alice", "shop1", "shop2", "shop3");
        // shop2 is made the default, so the deleted shop3 is not the selected store.
        await users.SetDefaultStoreAsync(TestApp.Token("alice"), "shop2");
        var cut = RenderMainLayout(alice);

        Click(cut, ".btr22", "ร้าน shop3", "a.btn-cf");
        // `a.del-btn` starts deleting shop3, and the `a.bd-ch` link with "ใช่" confirms.
        Click(cut, "a.del-btn");
        Click(cut, "a.bd-ch", "ใช่");

        cut.WaitForAssertion(() =>
        {
            Assert.Contains(cut.FindAll(".btr22"), e => e.TextContent.Contains("ร้าน shop1"));
            Assert.DoesNotContain(cut.FindAll(".btr22"), e => e.TextContent.Contains("ร้าน shop3"));
            // After the delete the layout is back at the store list without the confirmation.
            Assert.DoesNotContain("ยืนยันการลบ", cut.Markup);
        }, Wait);
        // The selected store is still the saved default, shop2.
        Assert.Equal("shop2", alice.Services.GetRequiredService<IUIService>().StoreSelected.StoreId);
    }

    [Fact]
    public async Task MainLayoutRemovingAMemberOrDeletingTheStoreOnALostNetworkEndsBusy()
    {
        using var app = new TestApp();
        var alice = app.As("alice");
        var network = Wire(app, alice);
        var crashes = Crashes(alice);
        var users = await Owns(alice, "alice", "shop1");
        await Joins(app, "bob", users, "alice", "shop1");
        var cut = RenderMainLayout(alice);

        Click(cut, ".btr22", "ร้าน shop1", "a.btn-cf");
        // In the MainLayout markup, bob's `.btr-tt2` row has its remove link inside
        // `.div-block-56`.
        Click(cut, ".btr-tt2", "bob", ".div-block-56 a");
        See(cut, "ยืนยันการลบสมาชิก \"bob\"");
        // As before, only the confirmed remove call fails.
        network.Down = true;
        Click(cut, "a.bd-ch", "ใช่");

        // Back in the edit dialog, not busy (its delete button shows), and bob is still listed.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("a.del-btn")), Wait);
        Assert.DoesNotContain("ยืนยันการลบสมาชิก", cut.Markup);
        // bob is still listed after the failed remove.
        Assert.Contains(cut.FindAll(".btr-tt2"), e => e.TextContent.Contains("bob"));

        Click(cut, "a.del-btn");
        Click(cut, "a.bd-ch", "ใช่");
        // Waits until the confirm button carries a bound click handler again, as in the Scan
        // version of this test.
        cut.WaitForAssertion(() => Assert.Contains("blazor:onclick", Last(cut, "a.bd-ch", "ใช่").OuterHtml), Wait);
        Assert.Empty(crashes);
    }

    [Fact]
    public async Task MainLayoutSetupPushesTheStartMessageBeforeTheWindowCloses()
    {
        using var app = new TestApp();
        var alice = app.As("alice", inClient: true);
        await Owns(alice, "alice", "shop1", "shop2");
        // Closing the window ends the page: the call never returns.
        alice.JSInterop.SetupVoid("liff.closeWindow");
        var cut = RenderMainLayout(alice);
        // Waits until shop2 is listed, so the stores are loaded before setup starts.
        See(cut, "ร้าน shop2");

        // Setup starts through IUIService with the sender id, instead of through page parameters.
        await cut.InvokeAsync(() => alice.Services.GetRequiredService<IUIService>().UISetupStore("Usender"));
        // A render is forced after the service call, so the picker shows.
        cut.Render();
        See(cut, "เลือกร้านของคุณ");
        Click(cut, ".btr22", "ร้าน shop2", "a.btr-tt");
        Click(cut, ".bd-fc a");

        // Polls the pushes for up to Wait after the confirm click.
        for (var until = DateTime.Now + Wait; app.Pushes().Count == 0 && DateTime.Now < until;) await Task.Delay(50);
        // One push, to the sender, for shop2.
        Assert.Equal(("Usender", "shop2"), (Assert.Single(app.Pushes()).TargetId, app.Pushes()[0].StoreId));
    }
}
