/*
 * Code-behind for a LIFF check-in page that records a shift by scanning a store device's QR code
 * and shows recent shifts plus a half-month hours report. The layout is started from
 * OnAfterRender. The cascading LiffState and StoreState parameters then drive
 * OnParametersSetAsync, which loads the selected store's recent shifts into Ranges (newest first)
 * and builds ReportDates, and OnAfterRenderAsync, which runs the setup/login path once. ScanQR
 * checks the scanned code against the store's devices and a time window, checks in, and rebuilds
 * the same shared fields. Times are stored in UTC and compared or shown shifted by +7 hours.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.Layout;
using FenreTix.Service;
using FenreTix.ViewModel;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

namespace FenreTix.Pages
{
    [Route("/scan")]
    [Route("/{StoreId}/scan")]
    [Route("/scan/{parameter}/{senderid}")]
    [Layout(typeof(LeanLayout))]
    public partial class Scan : ComponentBase
    {
        /// <summary>
        /// Both states are compared with &gt;= elsewhere, so the order of the enum values decides
        /// when loading counts as complete.
        /// </summary>
        [CascadingParameter] public StateLiff LiffState { get; set; }
        [CascadingParameter] public StateStore StoreState { get; set; }
        [Inject] IUIService UIService { get; set; }
        [Inject] IUserService UserService { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        [Inject] IJSRuntime JSRuntime { get; set; }
        [Parameter] public string StoreId { get; set; }
        [Parameter] public string Parameter { get; set; }
        [Parameter] public string SenderId { get; set; }
        public List<StoreViewModel> Stores;

        /// <summary>
        /// Runs once, after the stores are loaded. A logged-in user adopts the layout's selected
        /// store and, on the setup route, triggers store setup for SenderId. A logged-out user
        /// outside the LINE client is sent to login and returned to the setup URL.
        /// </summary>
        private async Task ExeBackground()
        {
            await Task.Run(async () =>
            {
                await LoadStoresAsync();
            });

            if (StoreState >= StateStore.LoadCompleted && UIService.LIFF != null)
            {
                if (UIService.LIFF.IsLogin)
                {
                    StoreSelected = UIService.StoreSelected;

                    // Compared through ToLower, so the "Setup" segment in the login return URL
                    // below still matches the route value "setup".
                    if (Parameter != null && Parameter != "" && Parameter.ToLower() == "setup" && SenderId != null && SenderId != "")
                    {
                        UIService.UISetupStore(SenderId);
                    }
                    StateHasChanged();
                }
                else
                {
                    if (Parameter != null
                        && Parameter.ToLower() == "setup"
                        && !string.IsNullOrEmpty(SenderId)
                        && UIService.LIFF.IsLogin == false
                        && UIService.LIFF.IsInClient == false)
                    {
                        await LIFFv2Extension.LIFF_LoginAsync(JSRuntime, $"{NavigationManager.BaseUri}Scan/Setup/{SenderId}");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only after a successful check-in. Every format, device or time rejection
        /// returns false without a message. CheckInError is set only when the server refuses, so
        /// the caller can tell the two cases apart.
        /// </summary>
        public async Task<bool> ScanQR()
        {
            if (UIService.LIFF != null && UIService.LIFF.IsLogin)
            {
                var result = await LIFFv2Extension.LIFF_ScanCodeV2Async(JSRuntime);

                // IsHaveStore comes from OnParametersSetAsync. Before a store is selected, every
                // scan is rejected here.
                if (IsHaveStore && result != null && result.Value != null && result.Value.IndexOf("zenbero") == 0)
                {
                    string[] RawCodes;
                    // The scanned value must start with "zenbero" and be split by "_" into at
                    // least three parts: the prefix, a device id, then a tick count.
                    if (result.Value.IndexOf("_") == -1)
                    {
                        return false;
                    }

                    RawCodes = result.Value.Split('_');
                    if (RawCodes.Length < 2)
                    {
                        return false;
                    }

                    // The device id must belong to the selected store. For example,
                    // "zenbero_A1_<ticks>" passes only if a device with DeviceId "A1" is in
                    // StoreSelected.Devices. When StoreSelected is null this check is skipped.
                    if (StoreSelected != null)
                        if (StoreSelected.Devices == null || !StoreSelected.Devices.Any(t => t.DeviceId == RawCodes[1]))
                            return false;


                    if (RawCodes.Length < 3)
                    {
                        return false;
                    }
                    // The third part is read as raw DateTime ticks and compared with UtcNow, so
                    // the device must encode a UTC time for the window below to hold.
                    var stringTimestamp = RawCodes[2];

                    //// จาก QR Code
                    DateTime timestampDateTime = new DateTime(Convert.ToInt64(stringTimestamp));
                    TimeSpan timeSpan = DateTime.UtcNow - timestampDateTime;

                    // A code more than 10 minutes older or newer than now is rejected, so a code dated
                    // ahead (a device clock running fast) does not stay valid beyond those minutes.
                    if (timeSpan.Duration().Ticks > 10 * TimeSpan.TicksPerMinute)
                    {
                        return false;
                    }


                    // The whole scanned value is sent, not just its parts, so the server sees the
                    // same code that passed the checks above.
                    var response = await UserService.CheckInAsync(UIService.AccessToken, StoreSelected.StoreId, result.Value, 7);
                    // Cleared before the response is read, so a failed check-in leaves the today
                    // card hidden.
                    IsHaveToday = false;

                    if (response.Success)
                    {
                        // Ranges is replaced only when the first item has a log. Each range takes
                        // just the first log of its item.
                        if (response.Data.Any() && response.Data.First().Logs.Count > 0)
                        {
                            Ranges = response.Data.Select(s => new ScheduleRangeViewModel
                            {
                                StartTime = s.Logs[0].CheckInTime,
                                // A shift still open carries a default check-out time (not after check-in): no end time.
                                EndTime = s.Logs[0].CheckOutTime > s.Logs[0].CheckInTime ? s.Logs[0].CheckOutTime : null,
                                LINE_UserId = s.Logs[0].UserId
                            }).ToList();
                        }
                        if (Ranges.Count > 1)
                        {
                            Ranges = Ranges.OrderByDescending(t => t.StartTime).ToList();
                        }
                        // Today is the UTC+7 day, as the page shows times shifted by +7 hours.
                        IsHaveToday = Ranges.Count > 0 && Ranges[0].StartTime.Value.AddHours(7).Date == DateTime.UtcNow.AddHours(7).Date;
                        // The half-month total on the page counts the shift just scanned.
                        await CalculateReportAsync();
                    }
                    else
                    {
                        // A refused check-in is no success: the caller shows its message.
                        CheckInError = $"Error: {response.ErrorMessage}";
                        return false;
                    }
                    // Redraws today's card now that Ranges and the report reflect the new
                    // check-in.
                    UpdateShared();
                    return true;
                }
            }
            return false;
        }
        List<ScheduleRangeViewModel> Ranges;
        string CheckInError;

        /// <summary>
        /// The error is cleared first so a server message from an earlier scan is not shown for a
        /// later format rejection. Without a server message, the fixed fallback text is used.
        /// </summary>
        private async Task ExecuteScanQR()
        {
            CheckInError = null;
            if (!await ScanQR())
            {
                await JSRuntime.InvokeVoidAsync("alert", CheckInError ?? "QR Code ไม่ถูกต้อง กรุณาทดลองใหม่");
            }
            StateHasChanged();
        }
        /// <summary>
        /// The selected shift and the dialog flags read by the markup. Close resets every flag
        /// except IsHaveToday.
        /// </summary>
        ScheduleRangeViewModel ScheduleSelect;
        bool IsShowLogoutConfirm = false;
        bool IsShowLogoutWarning = false;
        bool IsShowBackDropLog = false;
        bool IsShareTargetPicker = false;
        bool IsShowNoQR = false;
        bool IsHaveToday = false;

        /// <summary>
        /// Local copy of UIService.StoreSelected. OnParametersSetAsync compares the two to detect a
        /// store switch.
        /// </summary>
        public StoreViewModel StoreSelected;

        /// <summary>
        /// Login returns to the current URI, so route values such as StoreId survive the round
        /// trip.
        /// </summary>
        private async Task Login()
        {
            if (UIService.LIFF != null)
            {
                await LIFFv2Extension.LIFF_LoginAsync(JSRuntime, NavigationManager.Uri);
            }
        }

        async Task LoadStoresAsync()
        {
            await Task.Run(() =>
            {
                Stores = UIService.Stores;
            });
        }
        /// <summary>
        /// Dialogs are closed before logging out so none stays open afterwards.
        /// </summary>
        private async Task Logout()
        {
            Close();
            await LIFFv2Extension.LIFF_LogoutAsync(JSRuntime);
        }
        /// <summary>
        /// Outside the LINE client the user gets a confirm dialog; inside the client only a warning
        /// is shown.
        /// </summary>
        private async Task ShowLogout()
        {
            if (!await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime))
            {
                IsShowLogoutConfirm = true;
            }
            else
            {
                IsShowLogoutWarning = true;
            }
            StateHasChanged();
        }
        /// <summary>
        /// Set by CalculateReportAsync and by the OffsetUp/OffsetDown methods. DateStart and
        /// DateEnd are the midnights of the first and last day of the half month shown.
        /// </summary>
        DateTime TodayUTCTH;
        DateTime DateStart;
        DateTime DateAverage;
        DateTime DateEnd;
        /// <summary>
        /// One report row per calendar day. A day with no check-in keeps Hours 0 and default
        /// check-in and check-out times.
        /// </summary>
        public class DateHourViewModel
        {
            public DateTime Date { get; set; }
            public double Hours { get; set; }

            public DateTime CheckOutTime { get; set; }
            public DateTime CheckInTime { get; set; }
        }
        int OffsetStep = 0;
        List<DateHourViewModel> ReportDates;

        /// <summary>
        /// Recalculates for the current half month, so a period picked earlier with OffsetUp or
        /// OffsetDown is reset when the report opens.
        /// </summary>
        async Task ShowReport()
        {
            await CalculateReportAsync();
            IsShowReport = true;
            StateHasChanged();
        }

        /// <summary>
        /// Sends the newest shift as a message, then closes the LIFF window. For example, a shift
        /// from 02:30 to 11:00 UTC on day 9 gives "#9", a line break, then "&lt;nickname&gt; 09:30
        /// - 18:00". An open shift has no end part. If sending fails, an alert is shown and the
        /// window stays open.
        /// </summary>
        async Task ShareToday()
        {
            if (Ranges != null && Ranges.Count > 0)
            {
                var builder = new StringBuilder();
                if (Ranges != null && Ranges.Count > 0)
                {
                    builder.Append("#");
                    builder.Append(Ranges[0].StartTime.Value.AddHours(7).Date.Day);
                    builder.Append(Environment.NewLine);

                    // The nickname is read from UIService.StoreSelected, not from the local
                    // StoreSelected field.
                    builder.Append(UIService.StoreSelected.NickName);
                    builder.Append(" ");
                    builder.Append(Ranges[0].StartTime.Value.AddHours(7).ToString("HH:mm", new CultureInfo("th-TH")));
                    builder.Append(Ranges[0].EndTime == null ? "" : " - " + Ranges[0].EndTime.Value.AddHours(7).ToString("HH:mm", new CultureInfo("th-TH")));

                }
                var message = builder.ToString();
                if (!await LIFFv2Extension.LIFF_SendMessagesAsync(JSRuntime, message))
                {

                    await JSRuntime.InvokeVoidAsync("alert", "ส่งข้อความไม่สำเร็จ");
                    return;
                }
                await LIFFv2Extension.LIFF_CloseWindowAsync(JSRuntime);
            }
        }

        /// <summary>
        /// Both no-store entries (welcome card and button) open the layout's create-store dialog
        /// with a close button, since there is no store list to go back to.
        /// </summary>
        void StartCreateStore() => UIService.UIShowCreate(true);
        void CreateStore() => UIService.UIShowCreate(true);

        /// <summary>
        /// Runs after Ranges is rebuilt: redraws today's card and its share button.
        /// </summary>
        void UpdateShared() => StateHasChanged();

        /// <summary>
        /// Only opens the no-QR dialog; Close hides it again.
        /// </summary>
        async Task NoQr()
        {
            IsShowNoQR = true;
            StateHasChanged();
        }

        void Close()
        {
            IsShareTargetPicker = false;
            IsShowLogoutConfirm = false;
            IsShowLogoutWarning = false;
            IsShowBackDropLog = false;
            IsShowNoQR = false;
            IsShowReport = false;
        }

        bool IsShowReport;
        bool IsBusy;
        bool IsHaveStore;

        /// <summary>
        /// Starts the layout (LIFF, profile, stores) on the first render, as Stock does.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            // A missing route StoreId is passed as an empty string, never null.
            if (firstRender)
                UIService.LayoutInit(StoreId ?? "");
        }

        bool IsBackgroundDone;

        /// <summary>
        /// Runs ExeBackground (the setup path) once, when the layout has loaded the stores.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The flag is set before the await, so renders that happen during ExeBackground cannot
            // start a second run.
            if (!IsBackgroundDone && StoreState >= StateStore.LoadCompleted)
            {
                IsBackgroundDone = true;
                await ExeBackground();
            }
        }

        /// <summary>
        /// Runs on every parameter or cascading-state change once LIFF is loaded and a store is
        /// known. Switching to another store empties Ranges so the previous store's shifts are not
        /// shown. IsBusy is rendered before the history call so the page can show loading. The
        /// report is rebuilt even when there is no history.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (LiffState == StateLiff.LoadCompleted && (UIService.StoreSelected != null || StoreId != null))
            {
                Stores = UIService.Stores;
                if (StoreSelected != UIService.StoreSelected)
                {
                    Ranges = new List<ScheduleRangeViewModel>();
                }
                StoreSelected = UIService.StoreSelected;
                IsHaveStore = UIService.StoreSelected != null;
                IsBusy = true;
                StateHasChanged();
                if (IsHaveStore)
                {
                    var histories = await UserService.GetWorkHistoriesAsync(UIService.AccessToken, StoreSelected.StoreId, 7);
                    IsHaveToday = false;
                    if (histories.Data.Count > 0)
                    {
                        Ranges = new List<ScheduleRangeViewModel>();
                        foreach (var item in histories.Data)
                        {
                            Ranges.Add(new ScheduleRangeViewModel
                            {
                                StartTime = item.Logs[0].CheckInTime,
                                EndTime = item.Logs[0].CheckOutTime > item.Logs[0].CheckInTime ? item.Logs[0].CheckOutTime : null,
                                LINE_UserId = item.Logs[0].UserId
                            });
                        }
                        if (Ranges.Count > 1)
                        {
                            Ranges = Ranges.OrderByDescending(t => t.StartTime).ToList();
                        }
                        // Ranges[0] is the newest shift after sorting, so today counts only if the
                        // latest check-in fell on the current +7-hour day.
                        IsHaveToday = Ranges[0].StartTime.Value.AddHours(7).Date == DateTime.UtcNow.AddHours(7).Date;
                        UpdateShared();
                        StateHasChanged();
                    }

                    await CalculateReportAsync();
                }
                IsBusy = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Moves one half month forward. Adding 4 days to DateEnd always lands inside the next
        /// half. An end on the 15th gives the 19th, so the next half starts on the 15th. An end on
        /// the 31st gives the 4th of the next month, so the next half runs from the 1st to the
        /// 15th.
        /// </summary>
        async Task OffsetUp()
        {
            DateStart = DateEnd.Date.AddDays(4);
            if (DateStart.Date.Day < 15)
            {
                DateStart = DateStart.Date.AddDays(1 - DateStart.Date.Day);
                DateEnd = DateStart.AddDays(14);
            }
            else
            {
                DateStart = DateStart.Date.AddDays(15 - DateStart.Date.Day);
                // Last day of DateStart's month: one month after DateStart, minus that date's day
                // number. In a 28-day February, the 15th becomes the 15th of March, and going back
                // 15 days reaches the 28th of February.
                DateEnd = DateStart.Date.AddMonths(1).Date.AddDays(-DateStart.Date.AddMonths(1).Date.Day);
            }
            var rawReportDates = await UserService.GetWorkHistoryRangesAsync(UIService.AccessToken, StoreSelected.StoreId, DateStart, DateEnd);

            ReportDates = new List<DateHourViewModel>();

            // Inclusive of both ends, so the first half has 15 rows and the second half has 14 to
            // 17 rows depending on the month's length.
            for (var day = DateStart; day <= DateEnd; day = day.AddDays(1))
            {
                // A day's row takes the check-in of that UTC+7 day, as the rows show times at +7 hours.
                if (rawReportDates.Success && rawReportDates.Data.Any(t => t.CheckInTime.AddHours(7).Date == day.Date))
                {
                    // When a day has several check-ins, only the first in the returned order fills
                    // the row.
                    var log = rawReportDates.Data.Where(t => t.CheckInTime.AddHours(7).Date == day.Date).First();
                    ReportDates.Add(new DateHourViewModel
                    {
                        Date = day,
                        Hours = log.TimeSpan.TotalHours,
                        CheckInTime = log.CheckInTime,
                        CheckOutTime = log.CheckOutTime
                    });
                }
                else
                {
                    ReportDates.Add(new DateHourViewModel
                    {
                        Date = day,
                        Hours = 0
                    });
                }
            }
            StateHasChanged();

        }
        /// <summary>
        /// Moves one half month back from DateStart. From the 1st, going back 4 days lands around
        /// the 27th of the previous month, so that month's second half (15th to end) is used. From
        /// the 15th it reaches the 11th, giving the first half (1st to 15th).
        /// </summary>
        async Task OffsetDown()
        {
            DateEnd = DateStart.Date.AddDays(-4);
            if (DateEnd.Date.Day < 15)
            {
                DateStart = DateEnd.Date.AddDays(1 - DateEnd.Date.Day);
                DateEnd = DateStart.AddDays(14);
            }
            else
            {
                DateStart = DateEnd.Date.AddDays(15 - DateEnd.Date.Day);
                DateEnd = DateStart.Date.AddMonths(1).Date.AddDays(-DateStart.Date.AddMonths(1).Date.Day);
            }
            var rawReportDates = await UserService.GetWorkHistoryRangesAsync(UIService.AccessToken, StoreSelected.StoreId, DateStart, DateEnd);

            ReportDates = new List<DateHourViewModel>();

            for (var day = DateStart; day <= DateEnd; day = day.AddDays(1))
            {
                // A day's row takes the check-in of that UTC+7 day, as the rows show times at +7 hours.
                if (rawReportDates.Success && rawReportDates.Data.Any(t => t.CheckInTime.AddHours(7).Date == day.Date))
                {
                    var log = rawReportDates.Data.Where(t => t.CheckInTime.AddHours(7).Date == day.Date).First();
                    ReportDates.Add(new DateHourViewModel
                    {
                        Date = day,
                        Hours = log.TimeSpan.TotalHours,
                        CheckInTime = log.CheckInTime,
                        CheckOutTime = log.CheckOutTime
                    });
                }
                else
                {
                    ReportDates.Add(new DateHourViewModel
                    {
                        Date = day,
                        Hours = 0
                    });
                }
            }
            StateHasChanged();

        }

        /// <summary>
        /// Builds ReportDates for the half month containing today at +7 hours: the 1st through the
        /// 15th when the day is below 15, otherwise the 15th through month end. It does not redraw;
        /// callers call StateHasChanged themselves.
        /// </summary>
        async Task CalculateReportAsync()
        {

            TodayUTCTH = DateTime.UtcNow.AddHours(7);
            if (TodayUTCTH.Date.Day < 15)
            {
                DateStart = TodayUTCTH.Date.AddDays(1 - TodayUTCTH.Date.Day);
                DateEnd = DateStart.AddDays(14);
            }
            else
            {
                DateStart = TodayUTCTH.Date.AddDays(15 - TodayUTCTH.Date.Day);
                DateEnd = DateStart.Date.AddMonths(1).Date.AddDays(-DateStart.Date.AddMonths(1).Date.Day);
            }
            // Needs StoreSelected to be set. Every caller reaches this only after a store is
            // known, through IsHaveStore or a scan that passed its checks.
            var rawReportDates = await UserService.GetWorkHistoryRangesAsync(UIService.AccessToken, StoreSelected.StoreId, DateStart, DateEnd);

            ReportDates = new List<DateHourViewModel>();

            for (var day = DateStart; day <= DateEnd; day = day.AddDays(1))
            {
                // A day's row takes the check-in of that UTC+7 day, as the rows show times at +7 hours.
                if (rawReportDates.Success && rawReportDates.Data.Any(t => t.CheckInTime.AddHours(7).Date == day.Date))
                {
                    var log = rawReportDates.Data.Where(t => t.CheckInTime.AddHours(7).Date == day.Date).First();
                    ReportDates.Add(new DateHourViewModel
                    {
                        Date = day,
                        Hours = log.TimeSpan.TotalHours,
                        CheckInTime = log.CheckInTime,
                        CheckOutTime = log.CheckOutTime
                    });
                }
                else
                {
                    ReportDates.Add(new DateHourViewModel
                    {
                        Date = day,
                        Hours = 0
                    });
                }
            }
        }
    }
}
