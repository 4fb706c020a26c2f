using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.Layout;
using FenreTix.Service;
using FenreTix.ViewModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace FenreTix.Pages
{
    public partial class Todo 
    {
        [Parameter]
        public string StoreId { get; set; } = "";
        [CascadingParameter] public StateLiff LiffState { get; set; } = StateLiff.Loading;
        [CascadingParameter] public StateStore StoreState { get; set; } = StateStore.Loading; 
        /// <summary>
        /// Popup flags. Close resets every one of them except IsShowEdit, which only the edit
        /// submit and cancel paths turn off.
        /// </summary>
        private bool IsShowEditTodo = false;
        private bool IsShowEdit = false;
        private bool IsShowBackDropSelect = false;
        private bool IsShowDeleteTodo = false;
        private bool IsShowCreateTodo = false;
        private string DisplayTask = "Make center piece";
        /// <summary>
        /// The task ConfirmDelete removes, so its Id must be set before the delete is confirmed.
        /// </summary>
        private TodoViewModel TodoSelect = new();
        private bool IsShowBackDropConfirm = false;
        private bool IsSetting = false; 
        public List<StaffViewModel> EditStaffs = new(); 
        /// <summary>
        /// Thai culture supplies the short weekday names shown on the tabs.
        /// </summary>
        private CultureInfo CultureInfo = CultureInfo.GetCultureInfo("th"); 
        public List<TodoViewModel> Todos = new();
        public List<TodoTab> Tabs = new(); 
        public List<StaffViewModel> Staffs = new(); 
        /// <summary>
        /// The selected tab. Its DateUTC is the day sent with every load, tick and staff
        /// assignment.
        /// </summary>
        private TodoTab TabSelected = new(); 
        private string TargetStoreId = ""; 
        /// <summary>
        /// Last store state acted on, so OnParametersSetAsync does its work once per change rather
        /// than once per cascade.
        /// </summary>
        private StateStore LoadedStoreState;
        protected override void OnInitialized()
        {
            // One tab per day of the week ending today (Thai date at 00:00), today selected, so the
            // first load already asks for today.
            var todayTH = DateTime.UtcNow.AddHours(7).Date;
            // i runs from 6 down to 0, so tabs are added oldest first and the last one is today.
            for (int i = 6; i >= 0; i--)
            {
                // At 20:00 UTC the Thai clock reads 03:00 the next day, so the tab row ends on
                // that next day, not on the UTC date.
                var day = todayTH.AddDays(-i);
                // DateUTC keeps midnight, and DateUTC_TH is the same day at 07:00, which the share
                // message prints.
                this.Tabs.Add(new TodoTab { DisplayDay = i == 0 ? "วันนี้" : day.ToString("ddd", this.CultureInfo), DateUTC = day, DateUTC_TH = day.AddHours(7) });
            }
            this.TabSelected = this.Tabs.Last();
            this.TabSelected.IsSelected = true;
        }
        /// <summary>
        /// Starts the layout (LIFF, profile, stores) on the first render, as Stock does.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
                this.UIService.LayoutInit(this.StoreId ?? "");
        }
        /// <summary>
        /// Loads when the layout's store state arrives or changes, not on every cascade.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Cascades often repeat the same state, so only a different value goes on. Going back
            // to an earlier state after another one loads again.
            if (this.StoreState == this.LoadedStoreState)
                return;
            this.LoadedStoreState = this.StoreState;
            if (this.StoreState == StateStore.LoadCompleted || this.StoreState == StateStore.LoadCompleted_Authorized) // store component
            {
                if (this.UIService.StoreSelected != null || this.StoreId != null)
                {
                    // Reset first, so a store state with no usable id leaves this empty rather
                    // than keeping an earlier store.
                    this.TargetStoreId = "";
                    // The route StoreId wins over the layout's selected store.
                    if (!string.IsNullOrEmpty(this.StoreId))
                    {
                        this.TargetStoreId = this.StoreId;
                    }
                    else if (this.UIService.StoreSelected != null)
                    {
                        this.TargetStoreId = this.UIService.StoreSelected.StoreId;
                    }
                }
            }
            if (this.StoreState == StateStore.LoadCompleted_Authorized)
            {
                this.StateHasChanged();
            }
            var loadTodoTask = this.LoadTodoAsync();
            var loadStaffTask = this.LoadStaffAsync();
            await Task.WhenAll(loadTodoTask, loadStaffTask);
        }

        public Dictionary<string, TodoGroupViewModel> TodoGroups = new();
        private async Task LoadStaffAsync()
        {
            // Built afresh on each call, so Staffs never shares this list with an earlier load.
            var defaultStaffs = new List<StaffViewModel> {
                new StaffViewModel { KeyName = "Mali" },
                new StaffViewModel { KeyName = "Wanda" },
                new StaffViewModel { KeyName = "Chandra" },
                new StaffViewModel { KeyName = "Umi" },
                new StaffViewModel { KeyName = "Mist" },
                new StaffViewModel { KeyName = "Terminator" },
                new StaffViewModel { KeyName = "Crescent" },
                new StaffViewModel { KeyName = "Umbrel" },
                new StaffViewModel { KeyName = "-" },
            };
            try
            {
                // With no store id, the current Staffs stays as it is.
                if (!string.IsNullOrEmpty(this.TargetStoreId))
                {
                    var resultStaffGet = await this.UserService.GetStaffsAsync(this.UIService.AccessToken, this.TargetStoreId);
                    // A failed call, a thrown one (null data too) or an empty staff list all fall
                    // back to the default names.
                    // The fallback list ends with "-", the placeholder for a task with no staff
                    // assigned.
                    this.Staffs = resultStaffGet.Success ? (resultStaffGet.Data.Count == 0 ? defaultStaffs : resultStaffGet.Data.Select(c => new StaffViewModel { KeyName = c }).ToList()) : defaultStaffs;
                }
            }
            catch (Exception)
            {
                this.Staffs = defaultStaffs;
            }
        }
        private async Task LoadTodoAsync()
        {
            if (!string.IsNullOrEmpty(this.TargetStoreId))
            {
                // Only the selected day's tasks are requested, through the tab's DateUTC.
                var resultTodoGet = await this.TodoService.GetTodosAsync(this.UIService.AccessToken, this.TargetStoreId, this.TabSelected.DateUTC);
                if (resultTodoGet.Success && resultTodoGet.Data.Count > 0)
                {
                    this.Todos = resultTodoGet.Data.Select(c => new TodoViewModel
                    {
                        Id = c.Id,
                        StoreId = c.StoreId,
                        Group = c.GroupName,
                        Name = c.Name,
                        StaffName = c.StaffName,
                        CreateDateUtc = c.CreateDateUtc,
                        IsCompleted = c.IsCompleted,
                        IsRemove = c.IsRemove,
                    }).ToList();

                    // Groups are keyed by the exact group name, in the order the names first
                    // appear in the data. Each rebuild drops any unsaved edit-mode rows, removals
                    // and renamed group names.
                    this.TodoGroups = new Dictionary<string, TodoGroupViewModel>();
                    foreach (TodoViewModel item in this.Todos)
                    {
                        // Example: tasks in groups A, B, A give two groups, A holding the first
                        // and third task and B the second.
                        if (!TodoGroups.ContainsKey(item.Group))
                        {
                            TodoGroups[item.Group] = new TodoGroupViewModel
                            {
                                GroupName = item.Group,
                                EditGroupName = item.Group,
                                Todos = new List<TodoRowViewModel>(),
                                IsNewGroup = false,
                            };
                        }
                        TodoGroups[item.Group].Todos.Add(new TodoRowViewModel
                        {
                            Value = item,
                            EditName = item.Name,
                        });
                    }
                }
                else
                {
                    // A failed call and an empty list both clear the page.
                    this.Todos = new List<TodoViewModel>();
                    this.TodoGroups = new Dictionary<string, TodoGroupViewModel>();
                }
                this.StateHasChanged();
            }
        }
        void ShowEdit()
        {
            IsShowEdit = true;
            // Not awaited: edit mode opens at once, and the groups are replaced by fresh server
            // data when the load ends, so editing starts from saved values.
            _ = this.LoadTodoAsync();
        }
        public void TodoGroupNameCancel()
        {
            foreach (var item in TodoGroups)
            {
                item.Value.IsRemove = false;
                item.Value.EditGroupName = item.Value.GroupName;
                // Rows to drop are collected first, since a List can't be changed while it is
                // being enumerated.
                var removeTodos = new List<TodoRowViewModel>();
                foreach (var item2 in item.Value.Todos)
                {
                    // A new row is dropped: it has no saved counterpart to restore. A saved row
                    // gets its saved name back, even when it was cleared.
                    if (item2.IsNewTodo) // ยกเลิกใหม่ ลบทิ้ง
                    {
                        removeTodos.Add(item2);
                    }
                    item2.EditName = item2.Value.Name;
                    if (item2.IsRemove)
                    {
                        item2.IsRemove = false;
                    }
                }
                foreach (var item2 in removeTodos)
                {
                    item.Value.Todos.Remove(item2);
                }

                // A group added in this session has no saved form, so the whole group is removed.
                if (item.Value.IsNewGroup)
                {
                    TodoGroups.Remove(item.Key);
                }
            }
            this.IsShowEdit = false;
            this.StateHasChanged();
        }
        void TodoAddNewGroup()
        {
            // The key is fixed, so a second new group added before saving replaces the first one,
            // rows included.
            this.TodoGroups["กลุ่มงานใหม่"] = new TodoGroupViewModel
            {
                GroupName = "กลุ่มงานใหม่",
                EditGroupName = "กลุ่มงานใหม่",
                Todos = new List<TodoRowViewModel>(),
                IsNewGroup = true,
            }; 
            this.StateHasChanged();
        }
        public TodoCreateContract ModelCreate { get; set; } = new();
        public TodoEditContract ModelEdit { get; set; } = new();
        async void TodoGroupNameSubmit()
        {
            // Requests run one at a time, and their results are not checked. The reload at the end
            // shows what the server kept.
            foreach (var item in this.TodoGroups)
            {
                if (!item.Value.IsRemove)
                {
                    foreach (var item2 in item.Value.Todos)
                    {
                        // The branches are tried in order, so a row gets at most one request, and
                        // new rows with an empty name are not created. Example: group A is renamed
                        // to B, with saved row x unchanged and row y renamed to z. Row y matches
                        // the rename branch and is saved as z in B. Row x falls through to the
                        // last branch and is saved as x in B.
                        if (item2.IsNewTodo && !item2.IsRemove && item2.EditName != "")
                        {
                            await this.TodoService.AddTodoAsync(this.UIService.AccessToken, this.TargetStoreId,
                            new CreateOrUpdateTodoContract { Name = item2.EditName, GroupName = item.Value.EditGroupName, });
                        }
                        else if (item2.IsRemove && !item.Value.IsNewGroup)
                        {
                            await this.TodoService.RemoveTodoAsync(this.UIService.AccessToken, this.TargetStoreId, item2.Value.Id);
                        }
                        else if (!item2.IsNewTodo && !item2.IsRemove && item2.EditName != item2.Value.Name)
                        {
                            await this.TodoService.EditTodoAsync(this.UIService.AccessToken, this.TargetStoreId,
                                item2.Value.Id, new CreateOrUpdateTodoContract
                                {
                                    Id = item2.Value.Id,
                                    Name = item2.EditName,
                                    GroupName = item.Value.EditGroupName,
                                });
                        }
                        else if (item.Value.EditGroupName != item.Key)
                        {
                            await this.TodoService.EditTodoAsync(this.UIService.AccessToken, this.TargetStoreId,
                                item2.Value.Id, new CreateOrUpdateTodoContract
                                {
                                    Id = item2.Value.Id,
                                    Name = item2.EditName,
                                    GroupName = item.Value.EditGroupName,
                                });
                        }
                    }
                }
                else
                {
                    // A removed group deletes each of its saved rows. Its new rows were never
                    // stored, so nothing is sent for them.
                    foreach (var item2 in item.Value.Todos)
                    {
                        if (!item2.IsNewTodo)
                        {
                            await this.TodoService.RemoveTodoAsync(this.UIService.AccessToken, this.TargetStoreId, item2.Value.Id);
                        }
                    }
                }
            }
            await this.LoadTodoAsync();
            this.IsShowEdit = false;
            this.StateHasChanged();
        }
        [Inject] private ITodoService TodoService { get; set; }
        [Inject] private IUserService UserService { get; set; }
        [Inject] private IUIService UIService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// One day tab. Exactly one tab has IsSelected set, as OnInitialized and SelectTab keep it.
        /// </summary>
        public class TodoTab
        {
            public string DisplayDay { get; set; } = "";
            public DateTime DateUTC { get; set; }
            public DateTime DateUTC_TH { get; set; }
            public bool IsSelected { get; set; }
        }

        /// <summary>
        /// Data annotations for the create form: both fields are required, with a group of 3 to 64
        /// characters and a name of 3 to 128.
        /// </summary>
        public class TodoCreateContract
        {
            [Required]
            [MinLength(3, ErrorMessage = "storeId is too short.")]
            [MaxLength(64, ErrorMessage = "storeId is too long.")]
            public string GroupName { get; set; } = "";
            [Required]
            [MinLength(3, ErrorMessage = "storeId is too short.")]
            [MaxLength(128, ErrorMessage = "storeId is too long.")]
            public string Name { get; set; } = "";
        }
        public class TodoEditContract
        {
            [Required]
            public int Id { get; set; }
            [Required]
            public string GroupName { get; set; } = "";
            [Required]
            public string Name { get; set; } = "";
        }
        public class EditorViewModel
        {
            public string GroupName { get; set; } = "";
            public Dictionary<string, TodoViewModel> Todos { get; set; } = new();
        }
        public partial class TodoGroupViewModel
        {
            /// <summary>
            /// The saved name, matching the dictionary key the group was built under.
            /// </summary>
            public string GroupName { get; set; } = "";
            /// <summary>
            /// The edited name. Submit sends it as the group of every row, and cancel copies
            /// GroupName back over it.
            /// </summary>
            public string EditGroupName { get; set; } = "";
            public bool IsRemove { get; set; } = false;
            public bool IsNewGroup { get; set; } = false;
            public List<TodoRowViewModel> Todos { get; set; } = new();

            /// <summary>
            /// Adds a blank new row to the group in edit mode; the save step creates it once it
            /// has a name.
            /// </summary>
            public void AddTodo()
            {
                Todos.Add(new TodoRowViewModel { Value = new TodoViewModel(), IsNewTodo = true });
            }
        }
        public class TodoRowViewModel
        {
            /// <summary>
            /// The saved task. EditName is the working copy of its name, compared with Value.Name
            /// on submit.
            /// </summary>
            public TodoViewModel Value { get; set; } = new TodoViewModel();
            public string EditName { get; set; } = "";
            /// <summary>
            /// Marks a row for deletion in edit mode, and only submit acts on it.
            /// </summary>
            public bool IsRemove { get; set; } = false;
            public bool IsNewTodo { get; set; } = false;
        }
        bool IsBusy = false;
        EditContext editContext;
        async void SubmitCreate()
        {
            // Nothing is sent unless editContext validates. An invalid form only shows a message.
            if (this.editContext.Validate()) 
            {
                errorMessage = "";
                // The busy flag is set and the page re-rendered before the request, so the wait is
                // shown.
                this.IsBusy = true;
                this.StateHasChanged();
                try
                {
                    var result = await this.TodoService.AddTodoAsync(this.UIService.AccessToken, this.TargetStoreId,
                        new CreateOrUpdateTodoContract() { GroupName = this.ModelCreate.GroupName, Name = this.ModelCreate.Name});
                    // On success the popup closes, which also clears errorMessage. On failure it
                    // stays open with the server's message.
                    if (result.Success)
                    {
                        await this.LoadTodoAsync(); // refresh data
                        this.Close();
                    }
                    else
                    {
                        this.errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    // A thrown call lands here, so IsBusy is still cleared below.
                    this.errorMessage = ex.Message;
                }
                this.IsBusy = false;
                this.StateHasChanged();
            }
            else
            {
                this.errorMessage = "กรุณาระบุข้อมูลให้เรียบร้อย";
                this.StateHasChanged();
            }
        }
        EditContext editTodoContext;
        async void SubmitEdit()
        {
            // Same flow as SubmitCreate, but with editTodoContext and ModelEdit. The task id goes
            // both as an argument and in the body.
            if (this.editTodoContext.Validate()) 
            {
                errorMessage = "";
                this.IsBusy = true;
                this.StateHasChanged();
                try
                {
                    var result = await this.TodoService.EditTodoAsync(this.UIService.AccessToken, this.TargetStoreId, this.ModelEdit.Id,
                        new CreateOrUpdateTodoContract()
                        {
                            Id = this.ModelEdit.Id,
                            GroupName = this.ModelEdit.GroupName,
                            Name = this.ModelEdit.Name
                        });
                    if (result.Success)
                    {
                        await this.LoadTodoAsync(); // refresh data
                        this.Close();
                    }
                    else
                    {
                        this.errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    this.errorMessage = ex.Message;
                }
                this.IsBusy = false;
                this.StateHasChanged();
            }
            else
            {
                this.errorMessage = "กรุณาระบุข้อมูลให้เรียบร้อย";
                this.StateHasChanged();
            }
        }
        private string errorMessage = "";
        /// <summary>
        /// Hides every popup: staff picker (and its staff-list editor), confirm, create, edit and
        /// delete. Edit mode (IsShowEdit) stays as it is, since a tick or an assignment closes the
        /// picker through here. Callers re-render.
        /// </summary>
        void Close()
        {
            this.IsShowBackDropSelect = false;
            this.IsShowBackDropConfirm = false;
            this.IsShowCreateTodo = false;
            this.IsShowEditTodo = false;
            this.IsShowDeleteTodo = false;
            this.IsSetting = false;
            this.errorMessage = "";
        }
        async void Login()
        {
            // Passes the current page address to the LIFF login helper.
            await LIFFv2Extension.LIFF_LoginAsync(this.JSRuntime, this.NavigationManager.Uri);
        }
        private async void ShareFlexMessage()
        {
            // สร้างข้อความบน LINE
            var msg = "";
            // A message is sent only when at least one task exists in any group. With none, the
            // page alerts with code Error02.
            if (this.TodoGroups != null && this.TodoGroups.Sum(c => c.Value.Todos.Count) > 0)
            {
                // The header carries the tab's DateUTC_TH. Only completed tasks follow, one per
                // line with the staff name, so a day with tasks but none done sends the header
                // alone.
                msg = $"ภารกิจประจำวันที่ {this.TabSelected.DateUTC_TH.ToString("d/MM/yyyy", new CultureInfo("th"))} - เสร็จสมบูรณ์{Environment.NewLine}";
                foreach (var todoGroup in this.TodoGroups)
                {
                    foreach (var item in todoGroup.Value.Todos.Where(c => c.Value.IsCompleted))
                    {
                        msg = $"{msg}{Environment.NewLine}✅ {item.Value.Name} ({item.Value.StaffName})";
                    }
                }
                // ส่งข้อความ 
                var send = await LIFFv2Extension.LIFF_SendMessagesAsync(this.JSRuntime, msg);
                // A failed send alerts with code Error01, and a successful one closes the LIFF
                // window.
                if (!send)
                {
                    await this.JSRuntime.InvokeVoidAsync("alert", "ส่งข้อความไม่สำเร็จ Error01");
                }
                else
                {
                    await LIFFv2Extension.LIFF_CloseWindowAsync(this.JSRuntime);
                }
            }
            else
            {
                await this.JSRuntime.InvokeVoidAsync("alert", "ส่งข้อความไม่สำเร็จ Error02");
            }
        }
        void QuestShared()
        {
            ShareFlexMessage();
        }
        private async void ConfirmDelete()
        {
            this.errorMessage = "";
            this.IsBusy = true;
            this.StateHasChanged();
            var result = await this.TodoService.RemoveTodoAsync(this.UIService.AccessToken, this.TargetStoreId, this.TodoSelect.Id);
            if (result.Success)
            {
                await this.LoadTodoAsync(); // refresh data
                this.Close();
            }
            else
            {
                this.errorMessage = $"Error: {result.ErrorMessage}";
            }
            this.IsBusy = false;
            this.StateHasChanged();
        }
        private async void CompleteTodo(TodoViewModel item)
        {
            // The flag is set on the shown item before the request, so the tick appears at once.
            // The reload that replaces it with saved data runs only when the call succeeds.
            item.IsCompleted = true;
            this.IsBusy = true;
            this.StateHasChanged();
            // The tab's date is sent, so the tick applies to the selected day.
            var result = await this.TodoService.SetCheckTodoAsync(this.UIService.AccessToken, this.TargetStoreId, item.Id, true, this.TabSelected.DateUTC);
            if (result.Success)
            {
                await this.LoadTodoAsync();
            }
            // The popups close whatever the result.
            this.Close();
            this.IsBusy = false;
            this.StateHasChanged();
        }
        private async void IncompleteTodo(TodoViewModel item)
        {
            // Mirror of CompleteTodo, with the flag cleared instead.
            item.IsCompleted = false;
            this.IsBusy = true;
            this.StateHasChanged();
            var result = await this.TodoService.SetCheckTodoAsync(this.UIService.AccessToken, this.TargetStoreId, item.Id, false, this.TabSelected.DateUTC);
            if (result.Success)
            {
                await this.LoadTodoAsync();
            }
            this.Close();
            this.IsBusy = false;
            this.StateHasChanged();
        }
        private async void SelectStaff(TodoViewModel Item, StaffViewModel Staff)
        {
            // Same pattern as ticking: the name shows first, is then saved for the selected day,
            // and the page reloads on success.
            Item.StaffName = Staff.KeyName;
            this.IsBusy = true;
            this.StateHasChanged();
            var result = await this.TodoService.SetStaffTodoAsync(this.UIService.AccessToken, this.TargetStoreId, Item.Id, Staff.KeyName, this.TabSelected.DateUTC);
            if (result.Success)
            {
                await this.LoadTodoAsync();
            }
            this.Close();
            this.IsBusy = false;
            this.StateHasChanged();
        }
        public void TabSelect(TodoTab tab)
        {
            // Public wrapper. SelectTab runs without being awaited, so this returns before the
            // load ends.
            SelectTab(tab);
        }
        private async void SelectTab(TodoTab tab)
        {
            // The old tab is cleared before the new one is set, which keeps a single selected tab.
            this.TabSelected.IsSelected = false;
            this.TabSelected = tab;
            this.TabSelected.IsSelected = true;
            // LoadTodoAsync re-renders once the new day's tasks arrive.
            await this.LoadTodoAsync();
        }
        private void ClickCancel()
        {
            // Drops the working copy without saving, so Staffs is unchanged.
            IsSetting = false;
        }
        private void ClickSetting()
        {
            // A copy of the list without the placeholder, so edits reach Staffs only on submit.
            this.EditStaffs = this.Staffs.Where(c => c.KeyName != "-").Select(c => new StaffViewModel { KeyName = c.KeyName }).ToList();
            IsSetting = true;
        }
        private async void ClickSettingSubmit()
        {
            this.IsBusy = true; 
            this.StateHasChanged();
            // Any placeholder typed in is taken out, and a single one is put back at the end.
            // Example: Mali, -, Wanda becomes Mali, Wanda, -.
            if (this.EditStaffs.Any(c => c.KeyName == "-"))
            {
                this.EditStaffs.RemoveAll(c => c.KeyName == "-");
            }
            this.EditStaffs.Add(new StaffViewModel { KeyName = "-" });
            // Staffs is updated locally before the save, and the save result is not checked.
            this.Staffs = this.EditStaffs.ToList();
            await this.UserService.SetStaffsAsync(this.UIService.AccessToken, this.TargetStoreId, this.Staffs.Select(c => c.KeyName).ToList());
            this.IsSetting = false;
            this.IsBusy = false;
            this.StateHasChanged();
        }
        private void AddEditStaff()
        {
            // An empty list yields the non-empty default, so the first row can always be added. A
            // new row is refused while the last one is still blank.
            var staffName = this.EditStaffs.LastOrDefault()?.KeyName ?? "default";
            if (staffName == "")
            {
                errorMessage = "กรุณาระบบชื่อสมาชิกให้เรียบร้อย";
            }
            else
            {
                this.EditStaffs.Add(new StaffViewModel { KeyName = "" });
            }
            StateHasChanged();
        }
    }
}
