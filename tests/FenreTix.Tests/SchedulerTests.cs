/*
 * Tests for the Scheduler page, which is driven through bUnit as the owner alice. ShopAsync seeds
 * a store, a three-name staff list and one Tuesday shift through the services. OpenAsync renders
 * the page and waits until its loads are done. Each test clicks through the page's dialogs, then
 * reads the result back through ISchedulerService or IUserService rather than trusting the markup,
 * so what is checked is what was saved.
 */
using Bunit;
using FenreTix.Layout;
using FenreTix.Pages;
using FunctionApp;
using Microsoft.Extensions.DependencyInjection;
using PriviTec;

namespace FenreTix.Tests;

public class SchedulerTests
{
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// The access token that every service call in these tests uses.
    /// </summary>
    static readonly string Alice = TestApp.Token("alice");

    /// <summary>Alice's store shop1 with a Tuesday shift 09:00-17:00 and the staff list [Ann, Ben, -].</summary>
    static async Task<(BunitContext Ctx, ISchedulerService Shifts, IUserService Users)> ShopAsync(TestApp app)
    {
        var ctx = app.As("alice");
        var users = ctx.Services.GetRequiredService<IUserService>();
        var shifts = ctx.Services.GetRequiredService<ISchedulerService>();
        await users.CreateStoreAsync(Alice, "shop1", new StoreContract { StoreId = "shop1", StoreName = "Shop One" });
        await users.SetStaffsAsync(Alice, "shop1", ["Ann", "Ben", "-"]);
        // Only the times 09:00 and 17:00 are asserted later. The date part is today's.
        var day = DateTime.Today;
        await shifts.AddRangeAsync(Alice, "shop1", DayOfWeek.Tuesday, new ScheduleRangeContract { StartTime = day.AddHours(9), EndTime = day.AddHours(17) });
        return (ctx, shifts, users);
    }

    /// <summary>The page in LeanLayout, once its loads are done (the create form's times are set last) and rendered.</summary>
    static async Task<IRenderedComponent<LeanLayout>> OpenAsync(BunitContext ctx)
    {
        var cut = ctx.RenderPage<Scheduler>();
        var page = cut.FindComponent<Scheduler>();
        // ModelCreate is set last among the loads, so a non-null value means every load has
        // finished.
        cut.WaitForState(() => page.Instance.ModelCreate != null, Wait);
        // Running an empty action on the renderer's dispatcher lets pending renders complete
        // before the test reads the markup.
        await cut.InvokeAsync(() => { });
        return cut;
    }

    /// <summary>
    /// First throws if the store has no template for that day.
    /// </summary>
    static async Task<List<ScheduleRangeContract>> RangesAsync(ISchedulerService shifts, DayOfWeek day) =>
        (await shifts.GetScheduleTemplatesAsync(Alice, "shop1")).Data.First(t => t.DayOfWeek == day).Ranges;

    [Fact]
    public async Task WeekShowsMondayToSundayWithShifts()
    {
        using var app = new TestApp();
        var (ctx, shifts, _) = await ShopAsync(app);
        // Ann is assigned to the only Tuesday shift, using its OrderId, before the page opens.
        await shifts.SetStaffAsync(Alice, "shop1", DayOfWeek.Tuesday, (await RangesAsync(shifts, DayOfWeek.Tuesday))[0].OrderId, "Ann");

        var cut = await OpenAsync(ctx);

        // There are seven labels in the week pane, starting on Monday.
        cut.WaitForAssertion(() => Assert.Equal(["จันทร์", "อังคาร", "พุธ", "พฤหัสฯ", "ศุกร์", "เสาร์", "อาทิตย์"],
            cut.FindAll("#w-tabs-0-data-w-pane-0 .ttrsd").Select(e => e.TextContent)), Wait);
        Assert.Equal(("09:00 - 17:00", "Ann"), (cut.Find(".lb2lrd .tt").TextContent, cut.Find(".lb2lrd .text-block-34").TextContent));
    }

    [Fact]
    public async Task OwnerAddsAShiftAndRemovesAnother()
    {
        using var app = new TestApp();
        var (ctx, shifts, _) = await ShopAsync(app);
        var cut = await OpenAsync(ctx);
        cut.Find(".btn-bm").Click();

        // The first add button belongs to Monday, the first day listed, which is where the new
        // shift is expected.
        cut.FindAll(".lb2l-add2")[0].Click();
        cut.FindAll("input[type=time]")[0].Change("10:30");
        cut.FindAll("input[type=time]")[1].Change("14:00");
        cut.Find(".backdrop2 .circlebtn").Click();
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".backdrop2")), Wait);
        // Lets the list re-render with the new shift before its remove buttons are indexed.
        await cut.InvokeAsync(() => { });
        // Monday's new shift now comes first, so index 1 is Tuesday's seeded shift. Removing it is
        // confirmed on the next line.
        cut.FindAll(".btn-rm2")[1].Click();
        cut.Find(".backdrop .bd-ch").Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".backdrop")), Wait);
        var monday = Assert.Single(await RangesAsync(shifts, DayOfWeek.Monday));
        Assert.Equal(("10:30", "14:00"), (monday.StartTime.ToString("HH:mm"), monday.EndTime.ToString("HH:mm")));
        Assert.Empty(await RangesAsync(shifts, DayOfWeek.Tuesday));
    }

    [Fact]
    public async Task PickingAStaffMemberAssignsTheShift()
    {
        using var app = new TestApp();
        var (ctx, shifts, _) = await ShopAsync(app);
        var cut = await OpenAsync(ctx);

        cut.Find(".lb2lrd").Click();
        // Picks Ben from the staff choices listed in the dialog.
        cut.FindAll(".backdrop .bd-ch").First(e => e.TextContent == "Ben").Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".backdrop")), Wait);
        Assert.Equal("Ben", (await RangesAsync(shifts, DayOfWeek.Tuesday))[0].StaffName);
    }

    [Fact]
    public async Task OwnerEditsAndSavesTheStaffList()
    {
        using var app = new TestApp();
        var (ctx, _, users) = await ShopAsync(app);
        var cut = await OpenAsync(ctx);

        cut.Find(".lb2lrd").Click();
        cut.Find(".backdrop .fbtn a").Click();
        cut.Find(".bd-ch-ct").Click();
        // The saved list comes back with Cat ahead of "-", so the third field edited here is not
        // the "-" entry.
        cut.FindAll(".txtformst")[2].Change("Cat");
        cut.Find(".btnedsm2").Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".txtformst")), Wait);
        // The order of the saved list is checked, not just the names it contains.
        Assert.Equal(["Ann", "Ben", "Cat", "-"], (await users.GetStaffsAsync(Alice, "shop1")).Data);
    }

    [Fact]
    public async Task HistoryShowsAMembersCheckInAndItsDetail()
    {
        using var app = new TestApp();
        var (ctx, _, users) = await ShopAsync(app);
        // The device is given dev1 as its AccessToken, and the QR codes below name dev1.
        await users.AddOrUpdateDeviceAsync(Alice, "shop1", new DeviceContract { AccessToken = "dev1", DeviceName = "Front" });
        var qr = () => $"{QrPrefix.Value}_dev1_{DateTime.UtcNow.Ticks}";
        await users.CheckInAsync(Alice, "shop1", qr());
        // Two check-ins in quick succession record an in and an out, so the shift's length shows
        // as 0 minutes.
        await users.CheckInAsync(Alice, "shop1", qr());

        var cut = await OpenAsync(ctx);

        // The first row in the second tab pane (the history) opens its detail dialog.
        cut.Find("#w-tabs-0-data-w-pane-1 .lb2lrd").Click();
        Assert.Equal("บันทึกการเข้างาน alice", cut.Find(".backdrop .bd-title").TextContent);
        Assert.Contains("0 นาที", cut.Find(".backdrop .bd-ch").TextContent);
    }
}
