/*
 * Tests for the Scan page, each rendered for the user alice through bUnit. ShopWithDevice creates
 * her store and device through the services and renders the page. ScanCode then feeds a QR string
 * to the mocked LIFF scanner and clicks the scan button. The assertions read the rendered markup,
 * the JS calls the page made (alert, liff.closeWindow, liff.logout) and the work history read back
 * through IUserService. Each test makes its own TestApp, so no data carries over from one test to
 * the next.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using Bunit;
using FenreTix.Layout;
using FenreTix.Pages;
using FunctionApp;
using Microsoft.Extensions.DependencyInjection;
using PriviTec;

namespace FenreTix.Tests;

public class ScanTests
{
    /// <summary>
    /// Upper bound for every WaitForAssertion. The page updates after async service calls, so each
    /// check is retried until it passes or this time runs out.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Culture used to format the Thai short month names that the page shows in its date labels.
    /// </summary>
    static readonly CultureInfo Th = new("th");

    /// <summary>alice's store shop1 with the device dev1, and a Scan page for her whose scanner reads the returned handler's result.</summary>
    static async Task<(BunitContext Ctx, IRenderedComponent<LeanLayout> Cut, JSRuntimeInvocationHandler<ResultScanCode> Scanner)> ShopWithDevice(TestApp app, bool inClient = false)
    {
        // The store and device are set up through a separate context as alice, before the Scan
        // page's context exists, so the page finds them on its first load.
        var users = app.As("alice").Services.GetRequiredService<IUserService>();
        await users.CreateStoreAsync(TestApp.Token("alice"), "shop1", new StoreContract { StoreId = "shop1", StoreName = "Shop One" });
        await users.AddOrUpdateDeviceAsync(TestApp.Token("alice"), "shop1", new DeviceContract { DeviceId = "dev1", DeviceName = "Tablet" });
        var ctx = app.As("alice", inClient);
        // Set up before rendering so that the scan button's liff.scanCodeV2 call is answered by
        // this handler. ScanCode sets its result for each scan.
        var scanner = ctx.JSInterop.Setup<ResultScanCode>("liff.scanCodeV2");
        var cut = ctx.RenderPage<Scan>();
        // The scan button appearing means the page has finished its first load.
        cut.WaitForAssertion(() => cut.Find("a.div-block-62"), Wait);
        return (ctx, cut, scanner);
    }

    /// <summary>
    /// Builds prefix_device_ticks from UTC ticks. For example, Qr("dev1", t) gives QrPrefix.Value +
    /// "_dev1_" + t.Ticks.
    /// </summary>
    static string Qr(string deviceId, DateTime utc) => $"{QrPrefix.Value}_{deviceId}_{utc.Ticks}";

    static void ScanCode(IRenderedComponent<LeanLayout> cut, JSRuntimeInvocationHandler<ResultScanCode> scanner, string code)
    {
        // The result is set before the click, so the scan that the click starts receives this
        // code.
        scanner.SetResult(new ResultScanCode { Value = code });
        cut.Find("a.div-block-62").Click();
    }

    /// <summary>
    /// Reads the time text of today's block, which is the first .div-block-65 whose text contains
    /// เวลา. It is "HH:mm -" after a check-in and "HH:mm - HH:mm" after a check-out.
    /// </summary>
    static string TodayTimes(IRenderedComponent<LeanLayout> cut) =>
        cut.FindAll(".div-block-65").First(e => e.TextContent.Contains("เวลา")).QuerySelector(".text-block-36").TextContent.Trim();

    [Fact]
    public async Task ScanningTheDeviceQrChecksInThenOut()
    {
        using var app = new TestApp();
        var (_, cut, scanner) = await ShopWithDevice(app);

        ScanCode(cut, scanner, Qr("dev1", DateTime.UtcNow));
        // A first scan records only the start time, so the end side of the text is empty.
        cut.WaitForAssertion(() => Assert.Matches(@"^\d\d:\d\d -$", TodayTimes(cut)), Wait);
        // The shown date is today in UTC+7 rather than in UTC.
        Assert.Contains(DateTime.UtcNow.AddHours(7).ToString("d MMM", Th), cut.Find(".div-block-64 .text-block-36").TextContent);

        // A second scan of the same device closes the open shift.
        ScanCode(cut, scanner, Qr("dev1", DateTime.UtcNow));
        cut.WaitForAssertion(() => Assert.Matches(@"^\d\d:\d\d - \d\d:\d\d$", TodayTimes(cut)), Wait);
    }

    [Fact]
    public async Task BadQrCodesShowTheAlertAndRecordNothing()
    {
        using var app = new TestApp();
        var (ctx, cut, scanner) = await ShopWithDevice(app);
        // Three ways a code is refused: the wrong prefix, a device the store does not have, and a
        // code stamped 11 minutes in the past.
        string[] codes = ["other_dev1_" + DateTime.UtcNow.Ticks, Qr("dev9", DateTime.UtcNow), Qr("dev1", DateTime.UtcNow.AddMinutes(-11))];

        for (var i = 0; i < codes.Length; i++)
        {
            ScanCode(cut, scanner, codes[i]);
            // The lambda runs before i moves on, so i + 1 is the number of alerts expected after
            // this code: one for each refused scan.
            cut.WaitForAssertion(() => Assert.Equal(i + 1, ctx.JSInterop.Invocations["alert"].Count), Wait);
        }
        var history = await ctx.Services.GetRequiredService<IUserService>().GetWorkHistoriesAsync(TestApp.Token("alice"), "shop1");
        Assert.Empty(history.Data);
        Assert.DoesNotContain(cut.FindAll(".div-block-65"), e => e.TextContent.Contains("เวลา"));
    }

    [Fact]
    public async Task ACheckInTheServerRefusesShowsItsMessage()
    {
        using var app = new TestApp();
        var (ctx, cut, scanner) = await ShopWithDevice(app);
        // The device is removed on another phone while this page still lists it.
        await app.As("alice").Services.GetRequiredService<IUserService>().RemoveDeviceAsync(TestApp.Token("alice"), "shop1", new DeviceContract { DeviceId = "dev1" });

        ScanCode(cut, scanner, Qr("dev1", DateTime.UtcNow));

        // The page still shows dev1, so the scan reaches the server. The alert text is the
        // server's refusal message, and it is shown exactly once.
        cut.WaitForAssertion(() => Assert.Equal("Error: Invalid or expired QR code", Assert.Single(ctx.JSInterop.Invocations["alert"]).Arguments[0]), Wait);
        Assert.Empty((await ctx.Services.GetRequiredService<IUserService>().GetWorkHistoriesAsync(TestApp.Token("alice"), "shop1")).Data);
    }

    [Fact]
    public async Task SharingTodayInTheChatSendsTheShiftAndClosesTheWindow()
    {
        using var app = new TestApp();
        var (ctx, cut, scanner) = await ShopWithDevice(app, inClient: true);
        ScanCode(cut, scanner, Qr("dev1", DateTime.UtcNow));
        IElement Share() => cut.FindAll("a.div-block-66").Single(a => a.TextContent.Contains("แชร์การทำงานวันนี้"));
        cut.WaitForAssertion(() => Share(), Wait);
        // The handler the test context holds for sendLiffMessage. Setting its result decides
        // whether the share succeeds.
        var share = ctx.JSInterop.TryGetInvokeHandler<bool>("sendLiffMessage", "");

        // A failed send leads to an alert, and the window stays open.
        share.SetResult(false);
        Share().Click();
        cut.WaitForAssertion(() => Assert.Single(ctx.JSInterop.Invocations["alert"]), Wait);
        Assert.Empty(ctx.JSInterop.Invocations["liff.closeWindow"]);

        share.SetResult(true);
        Share().Click();
        cut.WaitForAssertion(() => Assert.Single(ctx.JSInterop.Invocations["liff.closeWindow"]), Wait);
        // The last message sent starts with "#" and today's day of the month in UTC+7 (for example
        // "#5"), then a line ending in a time.
        Assert.Matches($@"^#{DateTime.UtcNow.AddHours(7).Day}\r?\n.* \d\d:\d\d$", ctx.SentMessages().Last());
    }

    [Fact]
    public async Task TheHalfMonthReportShowsTodaysShiftAndPagesAcrossMonthEnds()
    {
        using var app = new TestApp();
        var (_, cut, scanner) = await ShopWithDevice(app);
        ScanCode(cut, scanner, Qr("dev1", DateTime.UtcNow));
        cut.WaitForAssertion(() => Assert.Matches(@"^\d\d:\d\d -$", TodayTimes(cut)), Wait);
        ScanCode(cut, scanner, Qr("dev1", DateTime.UtcNow));
        cut.WaitForAssertion(() => Assert.Matches(@"- \d\d:\d\d$", TodayTimes(cut)), Wait);

        // The last a.div-block-66 link opens the half-month report.
        cut.FindAll("a.div-block-66").Last().Click();
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".raw-tab"), r => Regex.IsMatch(r.TextContent, @"\d\d:\d\d - \d\d:\d\d")), Wait);
        // Worked example: today is 20 March. The period is 15–31 March, back1 is Period(14 March)
        // = 1–15 March, and back2 is Period(28 Feb) = 15–28 Feb. The two ">" clicks then return to
        // back1 and then to the current period.
        var period = Period(DateTime.UtcNow.AddHours(7).Date);
        AssertReport(cut, period);
        // The report's footer total has to match the value in the last of today's blocks.
        Assert.Equal(cut.Find(".raw-tab-ft .bd-desc-dd").TextContent, cut.FindAll(".div-block-65 .text-block-36").Last().TextContent);

        var back1 = Period(period.Start.AddDays(-1));
        var back2 = Period(back1.Start.AddDays(-1));
        foreach (var (button, expected) in new[] { ("<", back1), ("<", back2), (">", back1), (">", period) })
        {
            cut.FindAll("a.btnedsm22").First(a => a.TextContent == button).Click();
            cut.WaitForAssertion(() => AssertReport(cut, expected), Wait);
        }
    }

    /// <summary>The half-month holding the day: the 1st to the 15th, or the 15th to the month's end.</summary>
    static (DateTime Start, DateTime End) Period(DateTime day) => day.Day < 15
        ? (new(day.Year, day.Month, 1), new(day.Year, day.Month, 15))
        : (new(day.Year, day.Month, 15), new(day.Year, day.Month, DateTime.DaysInMonth(day.Year, day.Month)));

    static void AssertReport(IRenderedComponent<LeanLayout> cut, (DateTime Start, DateTime End) period)
    {
        Assert.Equal($"ช่วงวันที่ {period.Start.ToString("d MMM", Th)} - {period.End.ToString("d MMM", Th)}", cut.Find(".bd-ct-c2 .bd-desc").TextContent);
        // There is one row for each day, both ends included. For example, 15–31 March gives 17
        // rows and 1–15 March gives 15.
        Assert.Equal((period.End - period.Start).Days + 1, cut.FindAll(".raw-tab").Count);
    }

    [Fact]
    public async Task LogoutAsksToConfirmOutsideTheChatAndIsNotOfferedInsideIt()
    {
        using var app = new TestApp();
        var (ctx, cut, _) = await ShopWithDevice(app);
        cut.Find("a.div-block-67").Click();
        cut.WaitForAssertion(() => Assert.Equal("ยืนยันออกจากระบบ", cut.Find(".bd-title").TextContent), Wait);
        cut.FindAll("a.bd-ch").First(a => a.TextContent == "ใช่").Click();
        cut.WaitForAssertion(() => Assert.Single(ctx.JSInterop.Invocations["liff.logout"]), Wait);

        // A fresh page rendered inside the chat client, which should offer no logout link at all.
        var inClient = app.As("alice", inClient: true).RenderPage<Scan>();
        inClient.WaitForAssertion(() => inClient.Find("a.div-block-62"), Wait);
        Assert.Empty(inClient.FindAll("a.div-block-67"));
    }
}
