/*
 * Renders a store's weekly shift table and its recent check-in log as a hand-built Blazor render
 * tree, with overlays for assigning staff, editing the staff name list, adding a shift and
 * removing one. OnParametersSetAsync resolves the target store from the route or UIService, loads
 * the seven day templates, then fetches staff names and work history together and resets the
 * create form. Clicks store the chosen day, range or log in the selection properties and raise one
 * IsShow flag; BuildRenderTree reads those properties for the matching overlay, and Close lowers
 * all four overlay flags. Submit handlers set IsBusy and re-render before awaiting a service call,
 * so the overlays show inert links or a looping icon until the call ends. The create flow needs
 * ResetCreateForm to build ModelCreate before AddNewSchedule wraps it in an EditContext, and
 * SubmitCreate validates that context.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.Layout;
using FenreTix.Service;
using FenreTix.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static FenreTix.Component.Map;

namespace FenreTix.Pages
{
    [Layout(typeof(LeanLayout))]
    [Route("/scheduler")]
    [Route("/{StoreId}/scheduler")]
    public partial class Scheduler : ComponentBase
    {
        /// <summary>
        /// Filled only by the /{StoreId}/scheduler route and null on /scheduler. When set, it takes
        /// precedence over UIService.StoreSelected in OnParametersSetAsync, and OnAfterRender
        /// passes it, or an empty string when null, to UIService.LayoutInit on first render.
        /// </summary>
        [Parameter] public string StoreId { get; set; }

        /// <summary>
        /// Cascaded LIFF loading state. The page body and LoadSchedulesAsync require it to equal
        /// LoadCompleted exactly, whereas OnAfterRender compares with &gt;= LoadCompleted, so that
        /// comparison depends on the enum's declared order.
        /// </summary>
        [CascadingParameter] public StateLiff LiffState { get; set; }
        /// <summary>
        /// Cascaded store loading state. OnParametersSetAsync reloads only when it differs from
        /// LoadedStoreState. TargetStoreId is resolved only for LoadCompleted and
        /// LoadCompleted_Authorized, and only the latter makes OnParametersSetAsync copy
        /// UIService.StoreSelected into StoreSelected afterwards.
        /// </summary>
        [CascadingParameter] public StateStore StoreState { get; set; }
        /// <summary>
        /// Store the history was last loaded for. LoadSchedulesAsync compares it by reference with
        /// UIService.StoreSelected to decide whether to drop the old history, and SubmitSelect
        /// reads its StoreId when saving an assignment.
        /// </summary>
        public StoreViewModel StoreSelected;
        /// <summary>
        /// Switches the select overlay from the staff picker to the staff-name editor. It changes
        /// the title and description, replaces the cog with cancel and confirm links, and hides the
        /// close button. Close, ClickCancel and ClickSettingSubmit all clear it.
        /// </summary>
        private bool IsSetting { get; set; } = false;
        /// <summary>
        /// Working list of staff names for the editor. ClickSetting builds it only while it is
        /// null, so after the first opening it keeps whatever was typed, including edits left
        /// through ClickCancel, until ClickSettingSubmit saves it.
        /// </summary>
        public List<StaffViewModel> EditStaffs;
        /// <summary>
        /// Check-in history for the second tab, with one entry per calendar day holding that day's
        /// logs.
        /// </summary>
        private List<ScheduleViewModel> Schedules { get; set; } = new List<ScheduleViewModel>();
        /// <summary>
        /// Weekly template table. After a load with a non-empty TargetStoreId it holds seven days,
        /// Monday first; while it is empty the first tab shows neither rows nor the edit button.
        /// </summary>
        private List<ScheduleTemplateViewModel> Templates { get; set; } = new List<ScheduleTemplateViewModel>();
        /// <summary>
        /// Names offered by the staff picker. The entry "-" is the unassigned value: choosing it
        /// stores "-" on the range, which the table shows as "+". If this list is null or empty,
        /// the picker and the name editor both render no rows.
        /// </summary>
        public List<StaffViewModel> Staffs;
        /// <summary>
        /// Each IsShow overlay flag adds one overlay near the end of BuildRenderTree. Several can
        /// be true at once and their overlays stack in render order; Close resets the four overlay
        /// flags together.
        /// </summary>
        private bool IsShowBackDropSelect { get; set; } = false;
        private bool IsShowBackDropLog { get; set; } = false;
        /// <summary>
        /// Edit mode for the weekly table: adds a delete link to each range and a "+" link to every
        /// day, and makes ShowSelectBackDrop ignore range clicks. Only ShowEdit and CancelEdit
        /// change it; Close leaves it as it is.
        /// </summary>
        private bool IsShowEdit { get; set; } = false;
        private bool IsShowDelete { get; set; } = false;
        private bool IsShowCreate { get; set; } = false;
        /// <summary>
        /// True while a service call is in flight. The overlays then render their action links
        /// without onclick handlers and show a looping icon in place of the close button, so a
        /// second submit cannot start until the handler clears it.
        /// </summary>
        private bool IsBusy { get; set; } = false;
        /// <summary>
        /// Message shown at the foot of the create form, inside the EditForm. AddNewSchedule and a
        /// successful validation clear it; a failed validation or a service error sets it and
        /// leaves the form open.
        /// </summary>
        private string errorMessage = "";
        /// <summary>
        /// The day chosen by the last range click, delete click or "+" click. The select and delete
        /// overlays dereference it together with RangeSelected while rendering, so their handlers
        /// set both before raising the flag.
        /// </summary>
        private ScheduleTemplateViewModel TemplatesSelected { get; set; }
        private ScheduleRangeViewModel RangeSelected { get; set; }
        /// <summary>
        /// Day and log behind the log overlay, set together by ShowLogBackDrop before
        /// IsShowBackDropLog is raised; the overlay reads both without null checks.
        /// </summary>
        private ScheduleViewModel ScheduleSelect { get; set; }
        private ScheduleLog ScheduleLogSelect { get; set; }
        /// <summary>
        /// Create-form model. ResetCreateForm creates it once and afterwards only rewrites its two
        /// times, so an EditContext built by AddNewSchedule keeps pointing at the same instance.
        /// </summary>
        public ScheduleCreateContract ModelCreate { get; set; }
        /// <summary>
        /// Bound by the create form through DataAnnotationsValidator. DateTime is a value type, so
        /// [Required] is met by any value; unparsable input is reported through the inputs'
        /// ParsingErrorMessage.
        /// </summary>
        public class ScheduleCreateContract
        {
            [Required]
            public DateTime StartTime { get; set; }
            [Required]
            public DateTime EndTime { get; set; }
        }
        /// <summary>
        /// Formats DateDisplay in LoadSchedulesAsync. The th-TH culture uses the Thai Buddhist
        /// calendar by default, so the yy part of "dddd d MMM yy" is the Buddhist-era year: a date
        /// in 2024 shows 67, from 2567.
        /// </summary>
        private System.Globalization.CultureInfo CultureInfo = new System.Globalization.CultureInfo("th-TH");
        private bool IsPassFirstRender { get; set; }
        /// <summary>
        /// Set before the first InitWebflow call so that OnAfterRender, which runs again after its
        /// own StateHasChanged, invokes the script only once per component instance.
        /// </summary>
        private bool IsInitWebflow { get; set; }
        [Inject] private ISchedulerService SchedulerService { get; set; }
        [Inject] private IUserService UserService { get; set; }
        [Inject] private IUIService UIService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Store id used by the load methods: the route StoreId when present, else
        /// UIService.StoreSelected.StoreId. The create, assign, remove and staff-save handlers read
        /// the store id from UIService.StoreSelected or StoreSelected instead of this field.
        /// </summary>
        private string? TargetStoreId;

        /// <summary>
        /// Child content of the PageTitle component opened at sequence 0; a render fragment has its
        /// own sequence space.
        /// </summary>
        private RenderFragment PageTitleContent => builder => builder.AddContent(2, "Scheduler");

        /// <summary>
        /// Body of the create-shift EditForm (sequences 299-329): start and end time inputs bound
        /// to ModelCreate with their validation messages, then errorMessage. The form's
        /// OnValidSubmit and the footer's ตกลง both run SubmitCreate.
        /// </summary>
        private RenderFragment CreateFormContent(EditContext context) => builder =>
        {
            // Registers DataAnnotations validation with the EditContext that EditForm cascades, so
            // editContext.Validate() in SubmitCreate runs the model's attributes.
            builder.OpenComponent<DataAnnotationsValidator>(299);
            builder.CloseComponent();
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "bd-title");
            // The null-conditional keeps the heading from throwing when no day is selected; the
            // "+" links set TemplatesSelected before opening this form.
            builder.AddContent(302, $"เพิ่มกะทำงาน {TemplatesSelected?.DisplayName}");
            builder.CloseElement();

            // The setter lambda writes straight into ModelCreate, and the expression identifies
            // the field whose parsing and validation messages ValidationMessage shows.
            TimeInputContent(builder, "เวลาเริ่ม", "กรุณาระบุเวลาเริ่ม", ModelCreate.StartTime, value => ModelCreate.StartTime = value, () => ModelCreate.StartTime);
            TimeInputContent(builder, "เวลาสิ้นสุด", "กรุณาระบุเวลาสิ้นสุด", ModelCreate.EndTime, value => ModelCreate.EndTime = value, () => ModelCreate.EndTime);

            // Because errorMessage is rendered inside the form, it appears under the end time and
            // disappears once AddNewSchedule or a valid submit clears it.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                builder.OpenElement(327, "div");
                builder.AddAttribute(328, "class", "validation-message");
                builder.AddContent(329, errorMessage);
                builder.CloseElement();
            }
        };

        /// <summary>
        /// One labelled time input of the create-shift form with its validation message; the start
        /// and end times each render one, so both reuse these sequence numbers as a loop would.
        /// </summary>
        private void TimeInputContent(RenderTreeBuilder builder, string Label, string ParsingErrorMessage, DateTime Value, Action<DateTime> ValueChanged, Expression<Func<DateTime>> ValueExpression)
        {
            builder.OpenElement(303, "div");
            builder.AddAttribute(304, "class", "div-block-121");
            builder.AddMarkupContent(305, $"<div class=\"cv-label\">{Label}<span class=\"lbl-red\">*</span></div>");
            // Time-type input: the browser edits only the time of day, and the component converts
            // between that text and a DateTime.
            builder.OpenComponent<InputDate<DateTime>>(306);
            builder.AddComponentParameter(307, "Type", InputDateType.Time);
            builder.AddComponentParameter(308, "ParsingErrorMessage", ParsingErrorMessage);
            builder.AddComponentParameter(309, "class", "cv-input w-input");
            builder.AddComponentParameter(310, "Value", Value);
            // Creating the callback with this as receiver makes the page re-render after each
            // change, so the other input and the error text stay current.
            builder.AddComponentParameter(311, "ValueChanged", EventCallback.Factory.Create(this, ValueChanged));
            builder.AddComponentParameter(312, "ValueExpression", ValueExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<DateTime>>(313);
            // Uses the same expression as ValueExpression, so the message matches the field
            // identifier that InputDate reports its parse errors against.
            builder.AddComponentParameter(314, "For", ValueExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the whole page: the page title, then either the two-tab body or a loading
        /// skeleton, then each raised overlay in a fixed order (staff select, log detail, login,
        /// create, delete), and last a small style block. Overlays later in this order come later
        /// in the DOM. Content repeated in loops reuses the same sequence numbers, as Blazor allows
        /// for loops.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", PageTitleContent);
            builder.CloseComponent();

            // Only the exact LoadCompleted state shows the body; any other LIFF state falls
            // through to the skeleton markup.
            if (LiffState == StateLiff.LoadCompleted)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "liff-fc");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "fc-rd");
                builder.OpenElement(7, "div");
                builder.OpenElement(8, "div");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "zone-product2");
                builder.OpenElement(11, "div");
                // Tab state lives in these data attributes and in the w--current and w--tab-active
                // classes, which mark the first tab as open; the component keeps no record of
                // which tab is shown.
                builder.AddAttribute(12, "data-current", "Tab 1");
                builder.AddAttribute(13, "data-easing", "ease");
                builder.AddAttribute(14, "data-duration-in", "300");
                builder.AddAttribute(15, "data-duration-out", "100");
                builder.AddAttribute(16, "class", "w-tabs");

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "zone-p-tab2 w-tab-menu");
                builder.OpenElement(19, "a");
                // Both tab links reset the create form's default time range through ResetCreateForm, so
                // switching tabs also discards any times entered earlier.
                builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetCreateForm));
                builder.AddAttribute(21, "data-w-tab", "Tab 1");
                builder.AddAttribute(22, "class", "tab-b w-inline-block w-tab-link w--current");
                builder.AddMarkupContent(23, "<div class=\"tab-n\">ตารางงาน</div>\r\n                                    ");
                builder.AddMarkupContent(24, "<div class=\"tab-number\">รายสัปดาห์</div>");
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n                                ");
                builder.OpenElement(26, "a");
                builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetCreateForm));
                builder.AddAttribute(28, "data-w-tab", "Tab 2");
                builder.AddAttribute(29, "class", "tab-b w-inline-block w-tab-link");
                builder.AddMarkupContent(30, "<div class=\"tab-n\">บันทึกการเข้างาน</div>\r\n                                    ");
                builder.AddMarkupContent(31, "<div class=\"tab-number\">28 วันที่ผ่านมา</div>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(32, "\r\n                            ");

                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "tabs-content w-tab-content");

                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "data-w-tab", "Tab 1");
                builder.AddAttribute(37, "class", "w-tab-pane w--tab-active");
                builder.AddAttribute(38, "id", "w-tabs-0-data-w-pane-0");
                builder.AddAttribute(39, "role", "tabpanel");
                builder.AddAttribute(40, "aria-labelledby", "w-tabs-0-data-w-tab-0");
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "ct12");
                builder.AddMarkupContent(43, "<div class=\"rh2\"><div class=\"tt-rh\">ตารางงานรายสัปดาห์</div></div>\r\n                                        ");
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "zone-p-l2");
                builder.OpenElement(46, "div");
                // A null or empty Templates, which is what a page without a TargetStoreId keeps,
                // renders an empty container here and skips the edit button below.
                if (Templates != null && Templates.Count > 0)
                {
                    foreach (var template in Templates)
                    {
                        builder.OpenElement(47, "div");
                        builder.AddAttribute(48, "class", "row-sd");
                        builder.OpenElement(49, "div");
                        builder.AddAttribute(50, "class", "ttrsd");
                        builder.AddContent(51, template.DisplayName);
                        builder.CloseElement();
                        builder.AddMarkupContent(52, "\r\n                                                            ");
                        builder.OpenElement(53, "div");
                        builder.AddAttribute(54, "class", "framersc");
                        // Ranges appear in the order the service returned them; LoadTemplateAsync
                        // does not sort them.
                        foreach (var range in template.Ranges)
                        {
                            // In edit mode each range also gets a delete link. Its range link
                            // still calls ShowSelectBackDrop, which returns at once while
                            // IsShowEdit is true, so in this mode only deleting acts.
                            if (IsShowEdit)
                            {
                                builder.OpenElement(55, "div");
                                builder.AddAttribute(56, "class", "div-block-55");
                                builder.OpenElement(57, "a");
                                builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowSelectBackDrop(template, range)));
                                builder.AddAttribute(59, "href", "#");
                                builder.AddAttribute(60, "class", "lb2l-rd2 fcs w-inline-block");
                                builder.OpenElement(61, "div");
                                builder.AddAttribute(62, "class", "tt");
                                // StartTime and EndTime are nullable and read with .Value, so
                                // every range loaded from the service needs both times.
                                builder.AddContent(63, range.StartTime.Value.ToString("HH:mm"));
                                builder.AddContent(64, " - ");
                                builder.AddContent(65, range.EndTime.Value.ToString("HH:mm"));
                                builder.CloseElement();
                                builder.AddMarkupContent(66, "\r\n                                                                                ");
                                builder.OpenElement(67, "div");
                                builder.AddAttribute(68, "class", "text-block-34");
                                // "-" is the unassigned marker, so such a range shows "+" and
                                // invites a pick from the staff overlay.
                                builder.AddContent(69, range.StaffName == "-" ? "+" : range.StaffName);
                                builder.CloseElement();
                                builder.CloseElement();
                                builder.AddMarkupContent(70, "\r\n                                                                            ");
                                builder.OpenElement(71, "a");
                                // The block lambda discards ShowDelete's return value and opens
                                // the delete overlay for this range.
                                builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowDelete(template, range); }));
                                builder.AddAttribute(73, "href", "#");
                                builder.AddAttribute(74, "class", "btn-rm2 w-inline-block");
                                builder.AddMarkupContent(75, "<div class=\"lb2l-rmg\"><img loading=\"lazy\" src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/665994e2017eeec213fa4d20_system-regular-23-trash-red.svg\" alt class=\"imgg\"></div>");
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                            else
                            {
                                builder.OpenElement(76, "a");
                                // Outside edit mode the whole range is one link that opens the
                                // staff picker for it.
                                builder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowSelectBackDrop(template, range)));
                                builder.AddAttribute(78, "href", "#");
                                builder.AddAttribute(79, "class", "lb2lrd w-inline-block");
                                builder.OpenElement(80, "div");
                                builder.AddAttribute(81, "class", "tt");
                                builder.AddContent(82, range.StartTime.Value.ToString("HH:mm"));
                                builder.AddContent(83, " - ");
                                builder.AddContent(84, range.EndTime.Value.ToString("HH:mm"));
                                builder.CloseElement();
                                builder.AddMarkupContent(85, "\r\n                                                                            ");
                                builder.OpenElement(86, "div");
                                builder.AddAttribute(87, "class", "box-staff");
                                builder.OpenElement(88, "div");
                                builder.AddAttribute(89, "class", "text-block-34");
                                builder.AddContent(90, range.StaffName == "-" ? "+" : range.StaffName);
                                builder.CloseElement();
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                        }
                        // The add link appears on every day in edit mode, and outside edit mode
                        // only on days with no ranges, so an empty day can get its first shift
                        // without switching modes.
                        if (IsShowEdit || template.Ranges.Count == 0)
                        {
                            builder.OpenElement(91, "a");
                            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                            {
                                // TemplatesSelected must be set before AddNewSchedule because the
                                // form heading and SubmitCreate both read the day from it.
                                TemplatesSelected = template;
                                AddNewSchedule();
                            }));
                            builder.AddAttribute(93, "href", "#");
                            builder.AddAttribute(94, "class", "lb2l-add2 w-inline-block");
                            builder.AddMarkupContent(95, "<div>+</div>");
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                if (Templates != null && Templates.Count > 0)
                {
                    // The mode button toggles IsShowEdit: ShowEdit outside edit mode, CancelEdit
                    // inside it. It renders only when templates exist.
                    if (!IsShowEdit)
                    {
                        builder.OpenElement(96, "div");
                        builder.AddAttribute(97, "class", "div-block-69-copy");
                        builder.OpenElement(98, "a");
                        builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowEdit));
                        builder.AddAttribute(100, "href", "#");
                        builder.AddAttribute(101, "class", "btn-bm w-inline-block");
                        builder.AddMarkupContent(102, "<div class=\"tt-btm-bt\">แก้ไข</div>\r\n                                                            <img loading=\"lazy\" src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/667f689965848048a8bd97c9_system-regular-161-trending-flat.svg\" alt class=\"ic-btm\">");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(103, "div");
                        builder.AddAttribute(104, "class", "div-block-69-copy");
                        builder.OpenElement(105, "a");
                        builder.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
                        builder.AddAttribute(107, "href", "#");
                        builder.AddAttribute(108, "class", "btn-bm w-inline-block");
                        builder.AddMarkupContent(109, "<div class=\"tt-btm-bt\">เรียบร้อย</div>\r\n                                                            <img loading=\"lazy\" src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/667f689965848048a8bd97c9_system-regular-161-trending-flat.svg\" alt class=\"ic-btm\">");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(110, "\r\n                                ");

                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "data-w-tab", "Tab 2");
                builder.AddAttribute(113, "class", "w-tab-pane");
                builder.AddAttribute(114, "id", "w-tabs-0-data-w-pane-1");
                builder.AddAttribute(115, "role", "tabpanel");
                builder.AddAttribute(116, "aria-labelledby", "w-tabs-0-data-w-tab-1");
                builder.OpenElement(117, "div");
                builder.AddAttribute(118, "class", "ct12");
                builder.AddMarkupContent(119, "<div class=\"rh2\"><div class=\"tt-rh\">บันทึกการเข้างาน 28 วันที่ผ่านมา</div></div>\r\n                                        ");
                builder.OpenElement(120, "div");
                builder.AddAttribute(121, "class", "zone-p-l2");
                builder.OpenElement(122, "div");
                // Schedules is already grouped by day and sorted newest first in LoadSchedulesAsync.
                // This block only renders it in that order.
                if (Schedules != null && Schedules.Count > 0)
                {
                    foreach (var schedule in Schedules)
                    {
                        builder.OpenElement(123, "div");
                        // Weekend rows get the bgg class, whose background colour is defined in
                        // the style block at the end of BuildRenderTree.
                        builder.AddAttribute(124, "class", "row-sd " + (schedule.IsWeekEnd ? "bgg" : ""));
                        builder.OpenElement(125, "div");
                        builder.AddAttribute(126, "class", "ttrsd");
                        builder.AddContent(127, schedule.DateDisplay);
                        builder.CloseElement();
                        builder.AddMarkupContent(128, "\r\n                                                            ");
                        builder.OpenElement(129, "div");
                        builder.AddAttribute(130, "class", "framersc");
                        // Each log becomes one link that opens the log overlay for this day and
                        // entry.
                        foreach (var log in schedule.Logs)
                        {
                            builder.OpenElement(131, "a");
                            builder.AddAttribute(132, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowLogBackDrop(schedule, log)));
                            builder.AddAttribute(133, "href", "#");
                            builder.AddAttribute(134, "class", "lb2lrd w-inline-block");
                            builder.OpenElement(135, "div");
                            builder.AddAttribute(136, "class", "tt");
                            // Seven hours are added to the stored times before formatting, so a
                            // check-in stored as 01:15 shows as 08:15. The log overlay applies the
                            // same shift.
                            builder.AddContent(137, log.CheckInTime.AddHours(7).ToString("HH:mm"));
                            builder.AddContent(138, " - ");
                            builder.AddContent(139, log.CheckOutTime.AddHours(7).ToString("HH:mm"));
                            builder.CloseElement();
                            builder.AddMarkupContent(140, "\r\n                                                                        ");
                            builder.OpenElement(141, "div");
                            builder.AddAttribute(142, "class", "box-staff");
                            // Only an empty DisplayImage selects the text-only branch; otherwise
                            // the image is shown next to the name.
                            if (log.DisplayImage != "")
                            {
                                builder.OpenElement(143, "img");
                                builder.AddAttribute(144, "loading", "lazy");
                                builder.AddAttribute(145, "src", log.DisplayImage);
                                builder.AddAttribute(146, "alt");
                                builder.AddAttribute(147, "class", "img-staff");
                                builder.CloseElement();
                                builder.AddMarkupContent(148, "\r\n                                                                                ");
                                builder.OpenElement(149, "div");
                                builder.AddAttribute(150, "class", "text-block-34");
                                // DisplayName already falls back to DisplayName when there is no
                                // nickname (see LoadSchedulesAsync). StaffName, which holds the user
                                // id, is the last resort when both are empty.
                                builder.AddContent(151, log.DisplayName != "" ? log.DisplayName : log.StaffName);
                                builder.CloseElement();
                            }
                            else
                            {
                                builder.OpenElement(152, "div");
                                builder.AddAttribute(153, "class", "text-block-34");
                                builder.AddContent(154, log.DisplayName != "" ? log.DisplayName : log.StaffName);
                                builder.CloseElement();
                            }
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(155, "\r\n            ");
                builder.AddMarkupContent(156, "<div class=\"div-block-58\"><div class=\"bd-ct2\"><div class=\"cv-container\"><div class=\"farm-form\"><div class=\"farm-form-content\"><div class=\"form-block-main w-form\"><form id=\"email-form\" name=\"email-form\" data-name=\"Email Form\" method=\"get\" class=\"form-contain\" data-wf-page-id=\"667f61d16afeff0ea94293f5\" data-wf-element-id=\"fe5aac40-ea36-79a9-a38b-6c6511d8d517\" aria-label=\"Email Form\"><div class=\"bd-ch3\">สร้างร้าน</div>\r\n                                        <label for=\"name-2\" class=\"field-label\">Store Id</label>\r\n                                        <input class=\"txt-field w-input\" maxlength=\"256\" name=\"name-2\" data-name=\"Name 2\" placeholder=\"Store Id\" type=\"text\" id=\"name-2\">\r\n                                        <div class=\"validation-message\"><div>The StoreId field is required.</div></div>\r\n                                        <label for=\"email-4\" class=\"field-label\">Store Name</label>\r\n                                        <input class=\"txt-field w-input\" maxlength=\"256\" name=\"email-4\" data-name=\"Email 4\" placeholder=\"Store Name\" type=\"email\" id=\"email-4\" required>\r\n                                        <label for=\"email-4\" class=\"field-label\">Store Image Url</label>\r\n                                        <input class=\"txt-field w-input\" maxlength=\"256\" name=\"email-3\" data-name=\"Email 3\" placeholder=\"Store Image Url\" type=\"email\" id=\"email-3\" required></form></div></div></div></div></div>\r\n                <div class=\"bd-ft-rd\"><div class=\"cv-footer\"><div class=\"bd-fc2\"><a href=\"/liff-menu-layout\" class=\"w-inline-block\"><div class=\"btnce2 w-embed w-script\"><script src=\"https://cdn.lordicon.com/lordicon.js\"></script>\r\n                                    <lord-icon src=\"https://cdn.lordicon.com/nqtddedc.json\" trigger=\"hover\" state=\"hover-cross-2\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div></a></div><div class=\"div-block-52\"><a href=\"#\" class=\"circlebtn w-button\">ตกลง</a></div></div></div></div>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Placeholder skeleton shown until LIFF finishes loading; the overlays below still
                // render after it when their flags are set.
                builder.AddMarkupContent(157, "<div class=\"liff-fc\"><div class=\"fc-rd\"><div><div class=\"sklt w100\"><div class=\"sklt-t\"><div class=\"txtgg\">load...</div></div></div>\r\n                <div class=\"sklt-d w100\"><div class=\"sklt-f\"><div class=\"txtg\">load...</div></div></div>\r\n                <div class=\"sklt-d w100\"><div class=\"sklt-f2\"><div class=\"txtg2\">load...</div>\r\n                        <div class=\"txtg28\">load...</div>\r\n                        <div class=\"txtg26\">load...</div>\r\n                        <div class=\"txtg24\">load...</div>\r\n                        <div class=\"txtg22\">load...</div></div></div></div></div></div>");
            }

            // Overlay for picking a staff member for RangeSelected, or, in IsSetting mode, for
            // editing the staff name list.
            if (IsShowBackDropSelect)
            {
                builder.OpenElement(158, "div");
                builder.AddAttribute(159, "class", "backdrop");
                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "bd-ct");
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "fram-bd");
                builder.OpenElement(164, "div");
                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "class", "bd-title");
                if (!IsSetting)
                {
                    builder.AddContent(167, "เลือกสมาชิก");
                }
                else
                {
                    builder.AddContent(168, "แก้ไข");
                }
                builder.CloseElement();
                builder.AddMarkupContent(169, "\r\n                    ");
                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "bd-desc");
                if (!IsSetting)
                {
                    // DayOfWeek is an enum, so this text shows its English name, such as Monday,
                    // not the Thai DisplayName used in the table.
                    builder.AddContent(172, $"สำหรับตารางงาน {TemplatesSelected.DayOfWeek} ช่วงเวลา {RangeSelected.StartTime.Value.ToString("HH:mm")} - {RangeSelected.EndTime.Value.ToString("HH:mm")}");
                }
                else
                {
                    builder.AddContent(173, "รายชื่อสมาชิก");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(174, "\r\n                ");
                builder.OpenElement(175, "div");
                builder.AddAttribute(176, "class", "fbtn");
                // Only a store owner sees the cog that enters IsSetting and the cancel and confirm
                // links that leave it.
                if (UIService.StoreSelected.IsOwner)
                {
                    if (!IsSetting)
                    {
                        builder.OpenElement(177, "a");
                        builder.AddAttribute(178, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickSetting));
                        builder.AddAttribute(179, "href", "#");
                        builder.AddMarkupContent(180, "<img src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/665096be971c589192173b3c_system-regular-63-settings-cog.svg\" alt class=\"btr-b\" style=\"opacity:50%;\">");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(181, "a");
                        builder.AddAttribute(182, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickCancel));
                        builder.AddAttribute(183, "href", "#");
                        builder.AddAttribute(184, "class", "btnedsm w-button");
                        builder.AddMarkupContent(185, "ยกเลิก");
                        builder.CloseElement();
                        builder.AddMarkupContent(186, "\r\n                            ");
                        builder.OpenElement(187, "a");
                        builder.AddAttribute(188, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickSettingSubmit));
                        builder.AddAttribute(189, "href", "#");
                        builder.AddAttribute(190, "class", "btnedsm2 w-button");
                        builder.AddMarkupContent(191, "ตกลง");
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                // With Staffs null or empty nothing below renders, not even the name editor while
                // IsSetting is true.
                if (Staffs != null && Staffs.Count > 0)
                {
                    if (!IsSetting)
                    {
                        foreach (var staff in Staffs)
                        {
                            // While IsBusy the names render as plain links with no handler, so a
                            // second pick cannot start while SetStaffAsync runs.
                            if (!IsBusy)
                            {
                                builder.OpenElement(192, "a");
                                // The lambda captures RangeSelected and staff as they are at
                                // render time.
                                builder.AddAttribute(193, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SubmitSelect(RangeSelected, staff)));
                                builder.AddAttribute(194, "href", "#");
                                builder.AddAttribute(195, "class", "bd-ch");
                                builder.AddContent(196, staff.KeyName);
                                builder.CloseElement();
                            }
                            else
                            {
                                builder.OpenElement(197, "a");
                                builder.AddAttribute(198, "href", "#");
                                builder.AddAttribute(199, "class", "bd-ch");
                                builder.AddContent(200, staff.KeyName);
                                builder.CloseElement();
                            }
                        }
                    }
                    if (IsSetting)
                    {
                        builder.OpenElement(201, "div");
                        builder.AddAttribute(202, "class", "form-st w-form");
                        builder.OpenElement(203, "form");
                        builder.AddAttribute(204, "id", "email-form");
                        // Each editor row binds an InputText to one EditStaffs item. On the first
                        // opening those items are copies made by ClickSetting, so typing leaves
                        // Staffs untouched; after a ClickSettingSubmit the two lists hold the same
                        // item objects, and typing then changes Staffs too.
                        foreach (var staff in EditStaffs)
                        {
                            builder.OpenElement(205, "div");
                            builder.AddAttribute(206, "class", "f-txt");
                            builder.OpenComponent<InputText>(207);
                            builder.AddComponentParameter(208, "class", "txtformst w-input");
                            builder.AddComponentParameter(209, "maxlength", "256");
                            builder.AddComponentParameter(210, "placeholder", "ระบุชื่อ");
                            builder.AddComponentParameter(211, "Value", staff.KeyName);
                            builder.AddComponentParameter(212, "ValueChanged", EventCallback.Factory.Create<string>(this, value => staff.KeyName = value));
                            builder.AddComponentParameter(213, "ValueExpression", (Expression<Func<string>>)(() => staff.KeyName));
                            builder.CloseComponent();
                            builder.AddMarkupContent(214, "\r\n                                    ");
                            builder.OpenElement(215, "a");
                            // RemoveEditStaff matches by name, so the trash link removes every row
                            // whose text equals this row's current text.
                            builder.AddAttribute(216, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveEditStaff(staff)));
                            builder.AddAttribute(217, "href", "#");
                            builder.AddAttribute(218, "class", "btn-r w-inline-block");
                            builder.AddMarkupContent(219, "<img src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/665994e2017eeec213fa4d20_system-regular-23-trash-red.svg\" alt class=\"im-btn\">");
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(220, "\r\n                    ");
                        builder.OpenElement(221, "a");
                        // AddEditStaff calls no StateHasChanged; a callback created with this as
                        // receiver re-renders the component after the handler returns.
                        builder.AddAttribute(222, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddEditStaff));
                        builder.AddAttribute(223, "href", "#");
                        builder.AddAttribute(224, "class", "bd-ch-ct");
                        builder.AddAttribute(225, "style", "margin-bottom:72px;");
                        builder.AddMarkupContent(226, "+ เพิ่ม");
                        builder.CloseElement();
                    }
                }

                builder.OpenElement(227, "div");
                builder.AddAttribute(228, "class", "bd-fc");
                // Footer: the close link only outside IsSetting and when idle, the looping icon
                // while busy, and nothing while editing names and idle, where cancel and confirm
                // are the way out.
                if (!IsBusy)
                {
                    if (!IsSetting)
                    {
                        builder.OpenElement(229, "a");
                        builder.AddAttribute(230, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                        builder.AddAttribute(231, "href", "#");
                        builder.AddAttribute(232, "class", "w-inline-block");
                        builder.AddMarkupContent(233, "<div class=\"btnce w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/oqdmuxru.json\" trigger=\"morph\" state=\"hover\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div>");
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.AddMarkupContent(234, "<div class=\"w-inline-block\"><div class=\"btnce w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/pxwxddbb.json\" trigger=\"loop\" state=\"loop-build-up\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div></div>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Read-only detail of one check-in, shown over the log tab.
            if (IsShowBackDropLog)
            {
                builder.OpenElement(235, "div");
                builder.AddAttribute(236, "class", "backdrop");
                builder.OpenElement(237, "div");
                builder.AddAttribute(238, "class", "bd-ct");
                builder.OpenElement(239, "div");
                builder.AddAttribute(240, "class", "bd-title");
                builder.AddMarkupContent(241, "บันทึกการเข้างาน ");
                // Same name fallback as the log rows: DisplayName when non-empty, else StaffName,
                // which holds the user id.
                builder.AddContent(242, ScheduleLogSelect.DisplayName != "" ? ScheduleLogSelect.DisplayName : ScheduleLogSelect.StaffName);
                builder.CloseElement();
                builder.AddMarkupContent(243, "\r\n            ");
                builder.OpenElement(244, "div");
                builder.AddAttribute(245, "class", "bd-desc");
                builder.AddContent(246, ScheduleSelect.DateDisplay);
                builder.AddMarkupContent(247, " ช่วงเวลา ");
                builder.AddContent(248, ScheduleLogSelect.CheckInTime.AddHours(7).ToString("HH:mm"));
                builder.AddContent(249, " - ");
                builder.AddContent(250, ScheduleLogSelect.CheckOutTime.AddHours(7).ToString("HH:mm"));
                builder.CloseElement();
                builder.AddMarkupContent(251, "\r\n            ");
                builder.OpenElement(252, "div");
                builder.AddAttribute(253, "class", "bd-ch");
                builder.AddMarkupContent(254, "\r\n                เวลางาน\r\n");
                // Duration breakdown. For a TimeSpan of 2 h 35 min 40 s, TotalHours 2.594 floors
                // to 2, so "2 ชั่วโมง " is written; TotalMinutes 155.67 modulo 60 is 35.67, which
                // N0 rounds to 36; the second line gives TotalHours as 2.59. Below one hour the
                // hour part is left out.
                if (Math.Floor(ScheduleLogSelect.TimeSpan.TotalHours) >= 1)
                {
                    builder.AddContent(255, Math.Floor(ScheduleLogSelect.TimeSpan.TotalHours).ToString("N0") + " ชั่วโมง ");
                }
                builder.AddContent(256, (ScheduleLogSelect.TimeSpan.TotalMinutes % 60).ToString("N0"));
                builder.AddMarkupContent(257, " นาที <br>หรือ ");
                builder.AddContent(258, ScheduleLogSelect.TimeSpan.TotalHours.ToString("N2"));
                builder.AddMarkupContent(259, " ชั่วโมง\r\n            ");
                builder.CloseElement();
                builder.AddMarkupContent(260, "\r\n            ");
                builder.OpenElement(261, "div");
                builder.AddAttribute(262, "class", "bd-fc");
                builder.OpenElement(263, "a");
                builder.AddAttribute(264, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(265, "href", "#");
                builder.AddAttribute(266, "class", "w-inline-block");
                builder.AddMarkupContent(267, "<div class=\"btnce w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/oqdmuxru.json\" trigger=\"morph\" state=\"hover\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Login overlay shown while a LIFF object exists but reports no login; a null LIFF
            // renders nothing here. Its button calls Login.
            if (UIService.LIFF != null && !UIService.LIFF.IsLogin)
            {
                builder.OpenElement(268, "div");
                builder.AddAttribute(269, "class", "liff-login");
                builder.OpenElement(270, "div");
                builder.AddAttribute(271, "class", "login-frame");
                builder.AddMarkupContent(272, "<div class=\"lg-cover\"><img src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/664ee0782f8ae8993ceed354_logo-t-256.png\" loading=\"lazy\" alt class=\"cover-img\"></div>\r\n            ");
                builder.OpenElement(273, "div");
                builder.AddAttribute(274, "class", "lg-ct");
                builder.AddMarkupContent(275, "<div class=\"lg-ct-tt\">จัดการร้าน จัดการคน<br>อย่างเต็มเวลา เพียงพาร์ทไทม์</div>\r\n                ");
                builder.OpenElement(276, "a");
                builder.AddAttribute(277, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Login));
                builder.AddAttribute(278, "href", "#");
                builder.AddAttribute(279, "class", "btr222 w-inline-block");
                builder.AddMarkupContent(280, "<div class=\"btr-t\"><img src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/665737452a5e426c48835c68_LINE1282.png\" loading=\"lazy\" alt=\"LINE Login Logo\" class=\"pfim\">\r\n                        <div>เข้าสู่ระบบ ZenbeRo</div></div>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Create-shift overlay. AddNewSchedule assigns editContext before raising
            // IsShowCreate, and EditForm needs that context to render.
            if (IsShowCreate)
            {
                builder.OpenElement(281, "div");
                builder.AddAttribute(282, "class", "backdrop2");
                builder.OpenElement(283, "div");
                builder.AddAttribute(284, "class", "bd-ct2");
                builder.AddMarkupContent(285, "<div class=\"cv-form\"><img src=\"https://cdn.prod.website-files.com/64bbfe2c0b3b039b77beea50/664ee0782f8ae8993ceed354_logo-t-256.png\" loading=\"lazy\" alt class=\"imgcv\"></div>\r\n            ");
                builder.OpenElement(286, "div");
                builder.AddAttribute(287, "class", "cv-container");
                builder.OpenElement(288, "div");
                builder.AddAttribute(289, "class", "farm-form");
                builder.OpenElement(290, "div");
                builder.AddAttribute(291, "class", "farm-form-content");
                builder.OpenElement(292, "div");
                builder.AddAttribute(293, "class", "form-block-main w-form");
                builder.OpenComponent<EditForm>(294);
                builder.AddComponentParameter(295, "EditContext", editContext);
                builder.AddComponentParameter(296, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitCreate));
                builder.AddComponentParameter(297, "class", "form-contain");
                // Cast to RenderFragment<EditContext> so EditForm passes its context into
                // CreateFormContent, whose inputs then bind to that cascaded context.
                builder.AddAttribute(298, "ChildContent", (RenderFragment<EditContext>)CreateFormContent);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(335, "\r\n\r\n        ");
                builder.OpenElement(336, "div");
                builder.AddAttribute(337, "class", "bd-ct2-f");
                // While busy the whole footer, including the confirm link, is replaced by the
                // looping icon.
                if (!IsBusy)
                {
                    builder.OpenElement(338, "div");
                    builder.AddAttribute(339, "class", "cv-footer");
                    builder.OpenElement(340, "div");
                    builder.AddAttribute(341, "class", "bd-fc2");
                    builder.OpenElement(342, "a");
                    builder.AddAttribute(343, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                    builder.AddAttribute(344, "href", "#");
                    builder.AddAttribute(345, "class", "w-inline-block");
                    builder.AddMarkupContent(346, "<div class=\"btnce2 w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/nqtddedc.json\" trigger=\"hover\" state=\"hover-cross-2\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(347, "\r\n                    ");
                    builder.OpenElement(348, "div");
                    builder.AddAttribute(349, "class", "div-block-52");
                    if (!IsBusy)
                    {
                        builder.OpenElement(350, "a");
                        // The footer link calls SubmitCreate directly, outside the form's submit,
                        // which is why SubmitCreate validates the context itself instead of
                        // relying on OnValidSubmit.
                        builder.AddAttribute(351, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitCreate));
                        builder.AddAttribute(352, "href", "#");
                        builder.AddAttribute(353, "class", "circlebtn w-button");
                        builder.AddMarkupContent(354, "ตกลง");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(355, "<a href=\"#\" class=\"circlebtn w-button\">ตกลง</a>");
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(356, "<div class=\"bd-fc\"><div class=\"w-inline-block\"><div class=\"btnce w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/pxwxddbb.json\" trigger=\"loop\" state=\"loop-build-up\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div></div></div>");
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // Confirmation for removing RangeSelected from TemplatesSelected, both set by
            // ShowDelete.
            if (IsShowDelete)
            {
                builder.OpenElement(357, "div");
                builder.AddAttribute(358, "class", "backdrop");
                builder.OpenElement(359, "div");
                builder.AddAttribute(360, "class", "bd-ct");
                builder.AddMarkupContent(361, "<div class=\"bd-title\">ยืนยันการลบกะทำงาน</div>\r\n            ");
                builder.OpenElement(362, "div");
                builder.AddAttribute(363, "class", "bd-desc");
                builder.AddMarkupContent(364, "คุณต้องการลบกะทำงาน สำหรับตารางงาน ");
                builder.AddContent(365, TemplatesSelected.DayOfWeek);
                builder.AddMarkupContent(366, " ช่วงเวลา ");
                builder.AddContent(367, RangeSelected.StartTime.Value.ToString("HH:mm"));
                builder.AddContent(368, " - ");
                builder.AddContent(369, RangeSelected.EndTime.Value.ToString("HH:mm"));
                builder.AddMarkupContent(370, " ใช่หรือไม่");
                builder.CloseElement();
                if (!IsBusy)
                {
                    builder.OpenElement(371, "a");
                    // Yes runs ConfirmRemove; the no link and the close icon both just call Close
                    // and leave the range in place.
                    builder.AddAttribute(372, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmRemove));
                    builder.AddAttribute(373, "href", "#");
                    builder.AddAttribute(374, "class", "bd-ch");
                    builder.AddMarkupContent(375, "ใช่");
                    builder.CloseElement();
                    builder.AddMarkupContent(376, "\r\n                ");
                    builder.OpenElement(377, "a");
                    builder.AddAttribute(378, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                    builder.AddAttribute(379, "href", "#");
                    builder.AddAttribute(380, "class", "bd-ch");
                    builder.AddMarkupContent(381, "ไม่");
                    builder.CloseElement();
                    builder.AddMarkupContent(382, "\r\n                ");
                    builder.OpenElement(383, "div");
                    builder.AddAttribute(384, "class", "bd-fc");
                    builder.OpenElement(385, "a");
                    builder.AddAttribute(386, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                    builder.AddAttribute(387, "href", "#");
                    builder.AddAttribute(388, "class", "w-inline-block");
                    builder.AddMarkupContent(389, "<div class=\"btnce w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/nqtddedc.json\" trigger=\"hover\" state=\"hover-cross-2\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    // Busy state keeps the same layout with inert links and a looping icon.
                    builder.AddMarkupContent(390, "<a href=\"#\" class=\"bd-ch\">ใช่</a>\r\n                ");
                    builder.AddMarkupContent(391, "<a href=\"#\" class=\"bd-ch\">ไม่</a>\r\n                ");
                    builder.AddMarkupContent(392, "<div class=\"bd-fc\"><div class=\"w-inline-block\"><div class=\"btnce w-embed w-script\"><lord-icon src=\"https://cdn.lordicon.com/pxwxddbb.json\" trigger=\"loop\" state=\"loop-build-up\" colors=\"primary:#415a6c\" style=\"width:48px;height:48px\"></lord-icon></div></div></div>");
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // Page-local classes: bgg shades weekend rows in the log tab and w100 widens the
            // skeleton blocks.
            builder.AddMarkupContent(393, "<style>\r\n    .bgg {\r\n        background-color: #f1f9f6;\r\n    }\r\n\r\n    .unselect {\r\n        background-color: #efefef;\r\n    }\r\n\r\n    .w100 {\r\n        width: 100%;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// StoreState value the last load ran for; OnParametersSetAsync compares against it to skip
        /// repeat loads.
        /// </summary>
        StateStore LoadedStoreState;

        /// <summary>
        /// Reloads everything when the cascaded StoreState changes. Order: resolve TargetStoreId,
        /// await the templates, fetch staff and history concurrently, copy the selected store for
        /// authorized users, then reset the create form's times.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Loads when the layout's store state arrives or changes, not on every cascade.
            if (StoreState == LoadedStoreState)
                return;
            LoadedStoreState = StoreState;

            if (this.StoreState == StateStore.LoadCompleted || this.StoreState == StateStore.LoadCompleted_Authorized)
            {
                if (UIService.StoreSelected != null || StoreId != null)
                {
                    // The route StoreId wins over the UI selection: on /abc/scheduler, abc is
                    // loaded even if UIService.StoreSelected points to another store.
                    TargetStoreId = "";

                    if (StoreId != null)
                        TargetStoreId = StoreId;
                    else if (UIService.StoreSelected != null)
                        TargetStoreId = UIService.StoreSelected.StoreId;
                }
            }

            // Templates load on their own first; staff and history then start together, and
            // WhenAll waits for both. LoadStaffAsync catches its own errors, while an exception
            // from LoadTemplateAsync or LoadSchedulesAsync propagates out of this method.
            await LoadTemplateAsync();

            var loadStaffTask = LoadStaffAsync();
            var loadScheduleTask = LoadSchedulesAsync();

            await Task.WhenAll(new List<Task>() { loadStaffTask, loadScheduleTask });

            // Only the authorized state copies the selected store into StoreSelected and
            // re-renders; LoadSchedulesAsync has already made the same copy when LIFF was loaded.
            if (StoreState == StateStore.LoadCompleted_Authorized)
            {
                StoreSelected = UIService.StoreSelected;
                StateHasChanged();
            }

            // Runs after every load, so each store change also puts the create form back to its
            // default times.
            ResetCreateForm();
        }
        /// <summary>
        /// async void override. The first render hands StoreId, or an empty string, to
        /// UIService.LayoutInit. The script init waits for IsPassFirstRender and a LIFF state at or
        /// past LoadCompleted, then runs once.
        /// </summary>
        protected override async void OnAfterRender(bool firstRender)
        {
            if (firstRender)
                UIService.LayoutInit(StoreId ?? "");
            if (IsPassFirstRender)
            {
                if (LiffState >= StateLiff.LoadCompleted && !IsInitWebflow)
                {
                    IsInitWebflow = true;
                    await JSRuntime.InvokeVoidAsync("InitWebflow", 0);
                    // This StateHasChanged triggers another OnAfterRender, which IsInitWebflow
                    // turns into a no-op for the script.
                    StateHasChanged();
                }
            }
        }
        private async Task LoadSchedulesAsync()
        {
            if (this.LiffState == StateLiff.LoadCompleted)
            {
                if (this.UIService.StoreSelected != null || StoreId != null)
                {
                    var stores = UIService.Stores;

                    // Reference comparison: when the UI's selected store object differs from the
                    // one last loaded, the old history is dropped before anything new arrives.
                    if (this.StoreSelected != this.UIService.StoreSelected)
                    {
                        this.Schedules = new List<ScheduleViewModel>();
                    }

                    this.StoreSelected = this.UIService.StoreSelected;

                    // A store whose id is "-" gets no history request, and neither does a null
                    // selection.
                    var isLoadWorkHistory = StoreSelected != null && StoreSelected.StoreId != "-";

                    // Renders now, so a cleared history is visible while the request is pending.
                    this.StateHasChanged();

                    if (isLoadWorkHistory)
                    {
                        // The request uses TargetStoreId, which may come from the route, while the
                        // guard above looks at UIService.StoreSelected.
                        var result = await UserService.GetWorkStoreHistoriesAsync(UIService.AccessToken, TargetStoreId, 7);

                        // An empty result leaves Schedules unchanged, so history loaded earlier
                        // for the same store stays on screen.
                        if (result.Data.Count > 0)
                        {
                            Schedules = new List<ScheduleViewModel>();

                            foreach (var item in result.Data)
                            {
                                ScheduleViewModel schedule;
                                bool IsAddNew = false;

                                // Items sharing a DateUTC_TH merge into one day entry. Example:
                                // items for days 3, 5 and 3 again, with 2, 1 and 1 logs, give two
                                // entries, day 3 with 3 logs and day 5 with 1, and the sort below
                                // puts day 5 first.
                                if (Schedules.Any(x => x.DateUse == item.DateUTC_TH))
                                {
                                    schedule = Schedules.Where(x => x.DateUse == item.DateUTC_TH).First();
                                }
                                else
                                {
                                    // DateDisplay formats the day with the th-TH culture and
                                    // removes "วัน" wherever the formatted day name includes it.
                                    schedule = new ScheduleViewModel
                                    {
                                        DateUse = item.DateUTC_TH,
                                        DateDisplay = item.DateUTC_TH
                                                   .ToString("dddd d MMM yy", CultureInfo)
                                                   .Replace("วัน", ""),
                                        Logs = new List<ScheduleLog>()
                                    };

                                    IsAddNew = true;
                                }

                                foreach (var log in item.Logs)
                                {
                                    // StaffName keeps the user id as the last-resort label;
                                    // DisplayName prefers a non-empty nickname over the display
                                    // name.
                                    ScheduleLog ScheduleLog = new ScheduleLog()
                                    {
                                        StaffName = log.UserId,
                                        CheckInTime = log.CheckInTime,
                                        CheckOutTime = log.CheckOutTime,
                                        DisplayName = (log.NickName != null && log.NickName != "") ? log.NickName : log.DisplayName,
                                        DisplayImage = log.DisplayImage
                                    };

                                    schedule.Logs.Add(ScheduleLog);
                                }

                                if (IsAddNew)
                                {
                                    Schedules.Add(schedule);
                                }
                            }

                            // Newest day first; logs inside a day keep the order they were
                            // received in.
                            Schedules = Schedules.OrderByDescending(x => x.DateUse).ToList();

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the seven-day table for TargetStoreId; when that is null or empty it does nothing
        /// and Templates stays as it was.
        /// </summary>
        private async Task LoadTemplateAsync()
        {
            if (!string.IsNullOrEmpty(TargetStoreId))
            {
                var result = await SchedulerService.GetScheduleTemplatesAsync(UIService.AccessToken, TargetStoreId);

                // The seven days are rebuilt in Monday-to-Sunday order on every call, so the table
                // shows every day even when the service returns nothing or fails.
                Templates = new List<ScheduleTemplateViewModel>
                {
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Monday,
                        DisplayName = "จันทร์",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Tuesday,
                        DisplayName = "อังคาร",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Wednesday,
                        DisplayName = "พุธ",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Thursday,
                        DisplayName = "พฤหัสฯ",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Friday,
                        DisplayName = "ศุกร์",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Saturday,
                        DisplayName = "เสาร์",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                    new ScheduleTemplateViewModel
                    {
                        DayOfWeek = DayOfWeek.Sunday,
                        DisplayName = "อาทิตย์",
                        Ranges = new List<ScheduleRangeViewModel>()
                    },
                };

                // Only a successful, non-empty result fills ranges. If the result holds two
                // entries for one day, First keeps the earlier one.
                if (result.Success && result.Data.Count > 0)
                {
                    foreach (var template in Templates)
                    {
                        if (result.Data.Any(x => x.DayOfWeek == template.DayOfWeek))
                        {
                            // Ranges are copied into new view models, so page edits such as
                            // SubmitSelect's StaffName change act on these copies, not on the
                            // service result.
                            template.Ranges = result.Data.Where(x => x.DayOfWeek == template.DayOfWeek).First()
                                    .Ranges.Select(x =>
                                        new ScheduleRangeViewModel()
                                        {
                                            OrderId = x.OrderId,
                                            StartTime = x.StartTime,
                                            EndTime = x.EndTime,
                                            StaffName = x.StaffName,
                                        })
                                    .ToList();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills Staffs for the picker. Any exception is shown in an alert and leaves Staffs as it
        /// was, and null hides the staff list in the picker.
        /// </summary>
        private async Task LoadStaffAsync()
        {
            try
            {
                if (string.IsNullOrEmpty(TargetStoreId))
                    return;

                var result = await UserService.GetStaffsAsync(UIService.AccessToken, TargetStoreId);

                // Fallback list: eight placeholder names followed by the "-" unassigned entry.
                var defaultStaffs = new List<StaffViewModel>()
                {
                    new StaffViewModel { KeyName = "Alpha" },
                    new StaffViewModel { KeyName = "Bravo" },
                    new StaffViewModel { KeyName = "Charlie" },
                    new StaffViewModel { KeyName = "Delta" },
                    new StaffViewModel { KeyName = "Echo" },
                    new StaffViewModel { KeyName = "Foxtrot" },
                    new StaffViewModel { KeyName = "Golf" },
                    new StaffViewModel { KeyName = "Hotel" },
                    new StaffViewModel { KeyName = "-" }
                };

                // A failed call or an empty list gives the defaults; a non-empty list maps each
                // name as returned and holds "-" only if the returned list does.
                // ClickSettingSubmit sends its list with "-" appended.
                Staffs = result.Success ? result.Data.Count == 0 ? defaultStaffs : result.Data.Select(x => new StaffViewModel { KeyName = x }).ToList() : defaultStaffs;

            }
            catch (Exception ex)
            {
                // The error goes to a browser alert and is not rethrown, so the WhenAll in
                // OnParametersSetAsync still completes.
                await JSRuntime.InvokeVoidAsync("alert", "Error: " + ex.Message);
            }
        }

        public async void Login()
        {
            // Passes the current page address to the LIFF login helper.
            await LIFFv2Extension.LIFF_LoginAsync(JSRuntime, NavigationManager.Uri);
        }
        public void AddNewSchedule()
        {
            // A fresh EditContext per opening, so earlier validation messages do not carry over.
            this.editContext = new EditContext(ModelCreate);
            this.errorMessage = "";
            // Opening the form does not reset the times; the tab links and each store load do that
            // through ResetCreateForm.
            this.IsShowCreate = true;
            this.StateHasChanged();
        }

        /// <summary>
        /// Null until the first AddNewSchedule; SubmitCreate and the create overlay both use it.
        /// </summary>
        private Microsoft.AspNetCore.Components.Forms.EditContext ? editContext;
        /// <summary>
        /// Sets both times to today at 16:00 and 23:59 in local time. The first call creates the
        /// model; later calls update it in place so an existing EditContext stays attached. Both
        /// paths then call HotFixRangePicker with the same arguments.
        /// </summary>
        public void ResetCreateForm()
        {
            if (ModelCreate == null)
            {
                ModelCreate = new ScheduleCreateContract()
                {
                    StartTime = DateTime.Now.Date.AddHours(16),
                    EndTime = DateTime.Now.Date.AddHours(23).AddMinutes(59)
                };

                this.HotFixRangePicker("CreateScheduleRange", 0, "540");
            }
            else
            {
                ModelCreate.StartTime = DateTime.Now.Date.AddHours(16);
                ModelCreate.EndTime = DateTime.Now.Date.AddHours(23).AddMinutes(59);

                this.HotFixRangePicker("CreateScheduleRange", 0, "540");
            }
        }

        /// <summary>
        /// Empties the history and staff lists and re-renders; it fetches nothing.
        /// </summary>
        public async Task ReloadAsync()
        {
            Schedules = new List<ScheduleViewModel>();
            Staffs = new List<StaffViewModel>();

            this.StateHasChanged();
        }

        /// <summary>
        /// Hides every overlay and leaves IsSetting and IsBusy false, but keeps the selection
        /// properties and IsShowEdit as they are.
        /// </summary>
        public void Close()
        {
            this.IsShowDelete = false;
            this.IsShowBackDropLog = false;
            this.IsShowBackDropSelect = false;
            this.IsShowCreate = false;
            this.IsSetting = false;
            this.IsBusy = false;
            this.StateHasChanged();
        }
        /// <summary>
        /// async void handler for the form's OnValidSubmit and the footer link. A valid model is
        /// sent for TemplatesSelected's day; success reloads the templates and closes the overlay,
        /// failure keeps it open with errorMessage set. An invalid model only sets the Thai prompt.
        /// </summary>
        public async void SubmitCreate() 
        {   
            if (this.editContext.Validate())
            {
                this.errorMessage = "";

                this.IsBusy = true;
                this.StateHasChanged();

                try
                {
                    // The store id comes from UIService.StoreSelected and the day from
                    // TemplatesSelected; only the two times from ModelCreate are sent.
                    var result = await SchedulerService.AddRangeAsync(UIService.AccessToken, UIService.StoreSelected.StoreId, TemplatesSelected.DayOfWeek, new ScheduleRangeContract
                    {
                        StartTime = ModelCreate.StartTime,
                        EndTime = ModelCreate.EndTime
                    });

                    if (result.Success)
                    {
                        // Reloads from the service instead of inserting locally, so the new range
                        // appears where the returned data places it.
                        await LoadTemplateAsync();
                        Close();
                    }
                    else
                    {
                        errorMessage = "Error: " + result.ErrorMessage;
                    }
                }
                catch(Exception ex)
                {
                    errorMessage = "Error: " + ex.Message;
                }

                // Also runs after a successful Close, which already cleared IsBusy; after a
                // failure this is what re-enables the footer.
                this.IsBusy = false;
                this.StateHasChanged();
            }
            else
            {
                // Invalid input keeps the overlay open and shows the prompt below the inputs.
                this.errorMessage = "กรุณาระบุข้อมูลให้เรียบร้อย";
                this.StateHasChanged();
            }
        }
        /// <summary>
        /// Assigns Staff to Range. The range's StaffName changes before the call, so the table
        /// already shows the pick when the overlay closes; the call's result is not read.
        /// </summary>
        public async void SubmitSelect(ScheduleRangeViewModel Range , StaffViewModel Staff)
        {
            Range.StaffName = Staff.KeyName;
            this.IsBusy = true;
            this.StateHasChanged();

            await SchedulerService.SetStaffAsync(UIService.AccessToken, StoreSelected.StoreId, TemplatesSelected.DayOfWeek, Range.OrderId, Staff.KeyName);
            this.IsBusy = false;
            this.Close();
            this.StateHasChanged();
        }
        /// <summary>
        /// Removes RangeSelected through the service and, only when that succeeds, from
        /// TemplatesSelected's list; the overlay closes either way, with no message on failure.
        /// </summary>
        public async void ConfirmRemove()
        {
            this.IsBusy = true;
            this.StateHasChanged();

            var result = await SchedulerService.RemoveRangeAsync(UIService.AccessToken, UIService.StoreSelected.StoreId, TemplatesSelected.DayOfWeek, RangeSelected.OrderId);

            this.IsBusy = false;

            if (result.Success)
            {
                // Removing the local object keeps the table in step without reloading the
                // templates.
                TemplatesSelected.Ranges.Remove(RangeSelected);
            }

            this.Close();
            this.StateHasChanged();
        }
        /// <summary>
        /// Ignored in edit mode, where range clicks give way to the delete links.
        /// </summary>
        public void ShowSelectBackDrop(ScheduleTemplateViewModel Template, ScheduleRangeViewModel Range)
        {
            if (IsShowEdit)
                return;

            TemplatesSelected = Template;
            RangeSelected = Range;
            IsShowBackDropSelect = true;
            this.StateHasChanged();
        }
        public void ShowLogBackDrop(ScheduleViewModel Schedule, ScheduleLog Log)
        {
            ScheduleSelect = Schedule;
            ScheduleLogSelect = Log;
            IsShowBackDropLog = true;
            this.StateHasChanged();
        }
        public void ShowEdit()
        {
            this.IsShowEdit = true;
           
            this.StateHasChanged();
        }
        public void CancelEdit()
        {
            this.IsShowEdit = false;

            this.StateHasChanged();
        }
        /// <summary>
        /// Stores the day and range and raises the delete overlay.
        /// </summary>
        public Task<ValueTask> ShowDelete(ScheduleTemplateViewModel Template, ScheduleRangeViewModel Range)
        {
            TemplatesSelected = Template;
            RangeSelected = Range;
            IsShowDelete = true;

            this.StateHasChanged();

            return null;
        }
        /// <summary>
        /// Builds EditStaffs once, as new items copying the names in Staffs except "-", then
        /// switches the select overlay into editing.
        /// </summary>
        public void ClickSetting()
        {
            if (EditStaffs == null)
            {
                EditStaffs = Staffs.Where(x => x.KeyName != "-").Select(x => new StaffViewModel { KeyName = x.KeyName }).ToList();
            }

            this.IsSetting = true;
            this.StateHasChanged();
        }
        public void ClickCancel()
        {
            this.IsSetting = false;
            this.StateHasChanged();
        }
        /// <summary>
        /// Normalises the edited list so one "-" sits at the end. Example: A, -, B becomes A, B, -.
        /// Staffs then takes a new list holding the same item objects, the full name list goes to
        /// SetStaffsAsync, and editing ends without reading the call's result.
        /// </summary>
        public async void ClickSettingSubmit()
        {
            IsBusy = true;
            StateHasChanged();

            if (EditStaffs.Any(x => x.KeyName == "-"))
            {
                EditStaffs.RemoveAll(x => x.KeyName == "-");
            }

            EditStaffs.Add(new StaffViewModel() { KeyName = "-" });
            Staffs = EditStaffs.ToList();

            await UserService.SetStaffsAsync(
                                UIService.AccessToken,
                                this.UIService.StoreSelected.StoreId,
                                Staffs.Select(x => x.KeyName).ToList());

            this.IsSetting = false;
            IsBusy = false;
            StateHasChanged();
        }
        /// <summary>
        /// Adds a row with the placeholder name เพิ่มใหม่ for the user to overwrite.
        /// </summary>
        public void AddEditStaff()
        {
            EditStaffs.Add(new StaffViewModel { KeyName = "เพิ่มใหม่" });
        }
        /// <summary>
        /// Removes by name rather than by reference. Example: with two untouched เพิ่มใหม่ rows,
        /// the trash link on either removes both.
        /// </summary>
        public void RemoveEditStaff(StaffViewModel staff)
        {
            if (EditStaffs.Any(x => x.KeyName == staff.KeyName))
            {
                EditStaffs.RemoveAll(x => x.KeyName == staff.KeyName);
            }
            StateHasChanged();
        }
    }
}
