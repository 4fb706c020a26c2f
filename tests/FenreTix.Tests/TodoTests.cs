using Bunit;
using FenreTix.Layout;
using FenreTix.Pages;
using FenreTix.Service;
using Microsoft.Extensions.DependencyInjection;
using PriviTec;

namespace FenreTix.Tests;

public class TodoTests : IDisposable
{
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// The UTC date shifted by seven hours is the day the tests tick and read, so at 20:00 UTC the
    /// tests already use the next calendar day.
    /// </summary>
    static readonly DateTime Today = DateTime.UtcNow.AddHours(7).Date;
    static readonly string Token = TestApp.Token("alice");
    readonly TestApp app = new();
    BunitContext ctx;
    IRenderedComponent<LeanLayout> cut;
    ITodoService todos;
    IUserService users;

    public void Dispose() => app.Dispose();

    /// <summary>alice owns shop1 (staff แอน, to-dos as (group, name) pairs); the page opens on it.</summary>
    void Open(bool inClient, params (string Group, string Name)[] items)
    {
        ctx = app.As("alice", inClient);
        todos = ctx.Services.GetRequiredService<ITodoService>();
        users = ctx.Services.GetRequiredService<IUserService>();
        // The seeding calls block with Wait() so the store, staff and to-dos all exist before the
        // page renders and loads them.
        users.CreateStoreAsync(Token, "shop1", new StoreContract { StoreId = "shop1", StoreName = "Shop One" }).Wait();
        users.SetStaffsAsync(Token, "shop1", ["แอน", "-"]).Wait();
        foreach (var (group, name) in items)
            todos.AddTodoAsync(Token, "shop1", new CreateOrUpdateTodoContract { GroupName = group, Name = name }).Wait();
        cut = ctx.RenderPage<Todo>();
        // Loading finishes after the first render; waiting for one row per seeded to-do keeps
        // tests from acting on a half-loaded page.
        cut.WaitForAssertion(() => Assert.Equal(items.Length, cut.FindAll(".row-cl").Count), Wait);
    }

    /// <summary>The stand-in's to-dos for the day (call it outside WaitForAssertion: it blocks).</summary>
    List<TodoContract> Day(DateTime day) => todos.GetTodosAsync(Token, "shop1", day).Result.Data;

    /// <summary>The page ticks and names the staff before it saves: waits until the stand-in holds it.</summary>
    void Saved(Func<List<TodoContract>, bool> done)
    {
        // Polls every 50 ms for up to ten seconds and does not fail on timeout; the assertion the
        // caller makes next reports the failure.
        for (var start = DateTime.UtcNow; !done(Day(Today)) && DateTime.UtcNow - start < Wait;) Thread.Sleep(50);
    }

    /// <summary>Clicks the i-th match once it is there, on the renderer's thread (the page re-renders as loads finish).</summary>
    void Click(string selector, int i = 0)
    {
        cut.WaitForAssertion(() => Assert.True(cut.FindAll(selector).Count > i), Wait);
        // The element is found again inside InvokeAsync because a re-render between the wait and
        // the click can replace the earlier match.
        cut.InvokeAsync(() => cut.FindAll(selector)[i].Click()).Wait();
    }

    void ClickText(string text)
    {
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("a"), a => a.TextContent.Trim() == text), Wait);
        // Matches on trimmed link text, so surrounding whitespace in the markup does not matter.
        cut.InvokeAsync(() => cut.FindAll("a").First(a => a.TextContent.Trim() == text).Click()).Wait();
    }

    /// <summary>
    /// Raises the input's change event with the value, as typing and leaving the field would.
    /// </summary>
    void Type(string selector, int i, string value) => cut.InvokeAsync(() => cut.FindAll(selector)[i].Change(value)).Wait();

    /// <summary>
    /// Reads the first row's tick link; the tests read opa100 in its class as ticked and opa00 as
    /// unticked.
    /// </summary>
    string TickClass() => cut.Find(".row-right a").ClassName;

    [Fact]
    public void DayTabsShowTheWeekEndingTodayAndPickingOneLoadsThatDay()
    {
        Open(false, ("เปิดร้าน", "ถูพื้น"));
        // Ticks the to-do for yesterday behind the page's back, so today's view stays unticked
        // until tab 5 is picked.
        todos.SetCheckTodoAsync(Token, "shop1", Day(Today)[0].Id, true, Today.AddDays(-1)).Wait();

        var tabs = cut.FindAll(".div-block-20 a");
        // Tab 6, the last, is today; tab 5 is yesterday.
        Assert.Equal(7, tabs.Count);
        Assert.Equal("tab-d-select w-inline-block", tabs[6].ClassName);
        Assert.Contains("วันนี้", tabs[6].TextContent);
        Assert.Contains("opa00", TickClass());

        Click(".div-block-20 a", 5);
        cut.WaitForAssertion(() => Assert.Contains("opa100", TickClass()), Wait);
        Assert.Equal("tab-d-select w-inline-block", cut.FindAll(".div-block-20 a")[5].ClassName);
    }

    [Fact]
    public void TickAndUntickATaskForTheSelectedDay()
    {
        Open(false, ("เปิดร้าน", "ถูพื้น"));

        Click(".row-right a");
        cut.WaitForAssertion(() => Assert.Contains("opa100", TickClass()), Wait);
        Saved(d => d[0].IsCompleted);
        Assert.True(Day(Today)[0].IsCompleted);

        Click(".row-right a");
        cut.WaitForAssertion(() => Assert.Contains("opa00", TickClass()), Wait);
        Saved(d => !d[0].IsCompleted);
        Assert.False(Day(Today)[0].IsCompleted);
    }

    [Fact]
    public void AssignAStaffMemberToATaskForTheSelectedDay()
    {
        Open(false, ("เปิดร้าน", "ถูพื้น"));

        Click(".lb222");
        ClickText("แอน");

        cut.WaitForAssertion(() => Assert.Equal("แอน", cut.Find(".lb222").TextContent.Trim()), Wait);
        Saved(d => d[0].StaffName == "แอน");
        Assert.Equal("แอน", Day(Today)[0].StaffName);
        // Assigning on today's list leaves yesterday's copy at its default "-".
        Assert.Equal("-", Day(Today.AddDays(-1))[0].StaffName);
    }

    [Fact]
    public void EditModeAddsRenamesAndRemovesGroupsAndTasks()
    {
        Open(false, ("เปิดร้าน", "ถูพื้น"), ("เปิดร้าน", "เปิดไฟ"), ("ปิดร้าน", "ปิดแอร์"));
        var page = cut.FindComponent<Todo>();
        var shown = page.Instance.TodoGroups;
        ClickText("แก้ไข");
        // Edit mode reloads the groups into a new list; waiting for that change keeps the typing
        // below from landing on fields the reload would replace.
        page.WaitForState(() => page.Instance.TodoGroups != shown, Wait);   // edit mode's reload

        Type(".text-field-5", 0, "ก่อนเปิดร้าน");   // rename a group
        Type(".text-field-4", 0, "กวาดพื้น");       // rename a task
        Click(".row-right100 a", 1);               // remove a task
        Click("a.row-edit", 0);                    // a row added, then removed before saving
        Type(".text-field-4", 1, "ทดสอบ");
        Click(".row-right100 a", 1);
        Click(".rh3 a", 1);                        // remove a group
        ClickText("เพิ่มหมวดหมู่");
        Type(".text-field-5", 1, "หลังปิดร้าน");
        Click("a.row-edit", 1);                    // add a task to the new group
        Type(".text-field-4", 1, "ล้างจาน");
        ClickText("ตกลง");

        cut.WaitForAssertion(() => Assert.Equal(new[] { "ก่อนเปิดร้าน", "หลังปิดร้าน" }, cut.FindAll(".tt-rh").Select(e => e.TextContent)), Wait);
        Assert.Equal(new[] { "ก่อนเปิดร้าน/กวาดพื้น", "หลังปิดร้าน/ล้างจาน" }, Day(Today).Select(t => $"{t.GroupName}/{t.Name}"));
    }

    [Fact]
    public void OwnerEditsTheStaffListFromTheCurrentOne()
    {
        Open(false, ("เปิดร้าน", "ถูพื้น"));

        Click(".lb222");
        Click(".fbtn a");
        // The editor opens with a field for each current staff name, and "-" gets no field.
        Assert.Equal("แอน", cut.Find(".txtformst").GetAttribute("value"));
        ClickText("+ เพิ่ม");
        ClickText("+ เพิ่ม");
        // The test expects two fields after two clicks on add, not three.
        Assert.Equal(2, cut.FindAll(".txtformst").Count);
        Type(".txtformst", 1, "บี");
        ClickText("ตกลง");

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".txtformst")), Wait);
        // The saved list keeps "-" last, after the added name.
        Assert.Equal(new[] { "แอน", "บี", "-" }, users.GetStaffsAsync(Token, "shop1").Result.Data);
    }

    [Fact]
    public void InsideTheChatClientShareTheDaysCompletedTasksAndClose()
    {
        Open(true, ("เปิดร้าน", "ถูพื้น"), ("เปิดร้าน", "เปิดไฟ"));
        Click(".row-right a");
        cut.WaitForAssertion(() => Assert.Contains("opa100", TickClass()), Wait);

        ClickText("แชร์");

        // Loose JS mode answers liff.closeWindow, so its single recorded call marks the end of the
        // share.
        cut.WaitForAssertion(() => Assert.Single(ctx.JSInterop.Invocations["liff.closeWindow"]), Wait);
        var text = Assert.Single(ctx.SentMessages());
        // Only ticked tasks are shared, each followed by its staff name in brackets.
        Assert.Contains("✅ ถูพื้น (-)", text);
        Assert.DoesNotContain("เปิดไฟ", text);
    }

    [Fact]
    public void OnARouteStoreWhileTheLayoutSelectsAnotherStoreATickGoesToTheShownStore()
    {
        // Set up by hand because this case needs two stores and a StoreId route parameter.
        ctx = app.As("alice");
        todos = ctx.Services.GetRequiredService<ITodoService>();
        users = ctx.Services.GetRequiredService<IUserService>();
        foreach (var id in new[] { "shop1", "shop2" })
            users.CreateStoreAsync(Token, id, new StoreContract { StoreId = id, StoreName = "Shop " + id }).Wait();
        todos.AddTodoAsync(Token, "shop1", new CreateOrUpdateTodoContract { GroupName = "เปิดร้าน", Name = "ถูพื้น" }).Wait();
        cut = ctx.RenderPage<Todo>(("StoreId", "shop1"));
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".row-cl")), Wait);
        // The layout has fetched the route's store.
        cut.WaitForAssertion(() => Assert.Equal(StateStore.LoadCompleted_Authorized, cut.FindComponent<Todo>().Instance.StoreState), Wait);
        var ui = ctx.Services.GetRequiredService<IUIService>();

        // The store list (as the scan page opens it) switches the selection to shop2; the page still shows shop1.
        cut.InvokeAsync(ui.UIShowStore).Wait();
        cut.InvokeAsync(() => cut.FindAll(".btr-tt").First(a => a.TextContent.Contains("shop2")).Click()).Wait();
        // The layout now selects shop2 while the page still shows shop1's rows.
        cut.WaitForAssertion(() => Assert.Equal("shop2", ui.StoreSelected.StoreId), Wait);
        Assert.Contains("ถูพื้น", cut.Find(".row-cl").TextContent);

        Click(".row-right a");
        // Day reads shop1, so this wait passes only if the tick went to the shown store rather
        // than the selected one.
        Saved(d => d[0].IsCompleted);
        Assert.True(Day(Today)[0].IsCompleted);
    }
}
