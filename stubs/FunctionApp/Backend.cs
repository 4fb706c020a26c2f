// Stands in for the remote backend: every route the app posts to /api/{Service}/{route}, kept in memory.
// The caller is the user its accessToken names (StandInUser). Business errors come back as HTTP 200 with
// success false and a message; list results are never null; every returned day has at least one log.
using FenreTix.Standard.DataContract;
using PriviTec;
using System.Text.Json;

namespace FunctionApp;

public class Backend
{
    public record Push(string UserId, string TargetId, string StoreId, DateTime SentUtc);

    /// <summary>A business error: success false with this message, and the data to send with it.</summary>
    class Refusal(string message, object data = null) : Exception(message) { public object Payload = data; }

    class Shift { public string UserId; public DateTime In; public DateTime? Out; }
    class StockItem { public StockContract Info; public byte[] Image; }
    class Store
    {
        public StoreContract Info;
        public List<string> Staffs = [];
        public List<ScheduleTemplateContract> Week = Enum.GetValues<DayOfWeek>().Select(d => new ScheduleTemplateContract { DayOfWeek = d }).ToList();
        public List<StockItem> Stocks = [];
        public List<TodoContract> Todos = [];
        public Dictionary<(int Id, DateTime Day), (bool Done, string Staff)> TodoDays = [];
        public List<Shift> Shifts = [];
    }

    static readonly object[] Empty = [];
    static readonly string[] Managers = ["Owner", "StoreRightsHolder"];
    readonly List<Store> stores = [];
    readonly Dictionary<string, string> defaults = [];
    readonly List<RequestContract> requests = [];
    readonly List<Push> pushes = [];
    int lastId;
    readonly Dictionary<string, (Func<string, StandInUser, object> Run, object Empty)> routes = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Runs a route ("UserService/profile") on a JSON body: the JSON result, or null for an unknown route.</summary>
    public string Handle(string route, string body)
    {
        if (!routes.TryGetValue(route, out var r)) return null;
        lock (routes)
        {
            object result;
            try
            {
                using var doc = JsonDocument.Parse(body);
                var token = doc.RootElement.TryGetProperty("accessToken", out var t) && t.ValueKind == JsonValueKind.String ? t.GetString() : null;
                result = r.Run(body, StandInUser.FromToken(token) ?? throw new Refusal("Invalid access token"));
            }
            catch (Refusal e) { result = new ResultContract<object> { Success = false, ErrorMessage = e.Message, Data = e.Payload ?? r.Empty }; }
            return JsonSerializer.Serialize(result);
        }
    }

    public (byte[] Bytes, string Type)? Image(string storeId, int id)
    {
        lock (routes)
        {
            var item = stores.FirstOrDefault(s => Same(s.Info.StoreId, storeId))?.Stocks.FirstOrDefault(x => x.Info.Id == id);
            return item?.Image == null ? null : (item.Image, item.Info.ImageContentType);
        }
    }

    /// <summary>The PushMessageStart calls received, oldest first (recorded, not sent).</summary>
    public List<Push> Pushes() { lock (routes) return pushes.ToList(); }

    void On<T>(string route, Func<T, StandInUser, object> run, object empty = null) =>
        routes[route] = ((body, user) => run(JsonSerializer.Deserialize<T>(body, JsonSerializerOptions.Web), user), empty);

    static ResultContract Ok() => new() { Success = true };
    static ResultContract<T> Ok<T>(T data) => new() { Success = true, Data = data };
    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static MemberContract NewMember(StandInUser u, string role) => new() { UserId = u.UserId, DisplayName = u.DisplayName, ImageUrl = u.PictureUrl, Role = role };
    static MemberContract MemberOf(Store s, StandInUser u) => s.Info.Members.FirstOrDefault(m => m.UserId == u.UserId);

    Store Find(string storeId) => stores.FirstOrDefault(s => Same(s.Info.StoreId, storeId)) ?? throw new Refusal($"E01 Store \"{storeId}\" not found");

    /// <summary>The store, when the caller is a member of it (in one of the roles, when given).</summary>
    Store Joined(string storeId, StandInUser u, params string[] roles)
    {
        var s = Find(storeId);
        var m = MemberOf(s, u) ?? throw new Refusal("Not a member of this store");
        return roles.Length == 0 || roles.Contains(m.Role) ? s : throw new Refusal("Only the store's owner can do this");
    }

    /// <summary>The store as the caller sees it; members and devices only for its members.</summary>
    static StoreContract View(Store s, StandInUser u)
    {
        var me = MemberOf(s, u);
        return new() { StoreId = s.Info.StoreId, StoreName = s.Info.StoreName, StoreImageUrl = s.Info.StoreImageUrl, Plan = s.Info.Plan, Members = me != null ? s.Info.Members : [], Devices = me != null ? s.Info.Devices : [], IsOwner = me?.Role == "Owner", NickName = me?.NickName };
    }

    static DateTime ThaiDate(DateTime utc) => utc.AddHours(7).Date;

    /// <summary>One shift as a day entry: a check-in log, then (when closed and asked for) a check-out log; each carries the shift's in and out times.</summary>
    static WorkHistoryContract Day(Store s, Shift x, bool withCheckOut)
    {
        var user = StandInUser.FromId(x.UserId);
        WorkHistoryLogContract Log(bool isIn, DateTime at) => new() { IsCheckIn = isIn, LogDateTime = at, CheckInTime = x.In, CheckOutTime = x.Out ?? default, UserId = x.UserId, NickName = s.Info.Members.FirstOrDefault(m => m.UserId == x.UserId)?.NickName ?? "", DisplayName = user?.DisplayName ?? "", DisplayImage = user?.PictureUrl ?? "" };
        var day = new WorkHistoryContract { DateUTC = ThaiDate(x.In).AddHours(-7), DateUTC_TH = ThaiDate(x.In), Logs = [Log(true, x.In)] };
        if (withCheckOut && x.Out != null) day.Logs.Add(Log(false, x.Out.Value));
        return day;
    }

    /// <summary>The shifts of the last N Thai days that have any, newest first.</summary>
    static List<WorkHistoryContract> LastDays(Store s, IEnumerable<Shift> shifts, int days, bool withCheckOut) =>
        shifts.GroupBy(x => ThaiDate(x.In)).OrderByDescending(g => g.Key).Take(days > 0 ? days : 7)
            .SelectMany(g => g.OrderByDescending(x => x.In)).Select(x => Day(s, x, withCheckOut)).ToList();

    static ScheduleRangeContract Range(Store s, DayOfWeek day, int orderId) =>
        s.Week.First(w => w.DayOfWeek == day).Ranges.FirstOrDefault(r => r.OrderId == orderId) ?? throw new Refusal("Shift not found");

    static StockItem Item(Store s, int id) => s.Stocks.FirstOrDefault(x => x.Info.Id == id) ?? throw new Refusal("Stock item not found");

    static void Fill(StockItem x, CreateOrUpdateStockContract c, bool image)
    {
        (x.Info.Name, x.Info.DealerName, x.Info.Unit, x.Info.GroupName, x.Info.Order) = (c.Name, c.Store, c.Unit, c.GroupName ?? "", c.Order);
        (x.Info.MinimumBoundary, x.Info.NumberStock, x.Info.Incremental) = (c.MinimumStock, c.NumberStock, c.IncrementalStock);
        if (!image) return;
        x.Image = c.ImageBytesBase64?.Length > 0 ? c.ImageBytesBase64 : null;
        x.Info.ImageContentType = x.Image != null ? c.ImageContentType : "";
    }

    static TodoContract Todo(Store s, int id) => s.Todos.FirstOrDefault(t => t.Id == id) ?? throw new Refusal("To-do not found");
    static (bool Done, string Staff) TodoDay(Store s, int id, DateTime day) => s.TodoDays.GetValueOrDefault((id, day.Date), (false, "-"));

    public Backend()
    {
        On<AccessContract>("UserService/profile", (b, u) =>
        {
            var mine = stores.Where(s => MemberOf(s, u) != null).ToList();
            var def = defaults.GetValueOrDefault(u.UserId);
            return Ok(new ProfileContract
            {
                UserId = u.UserId,
                Stores = mine.Select(s => View(s, u)).ToList(),
                DefaultStoreId = mine.Any(s => Same(s.Info.StoreId, def)) ? def : "",
                Requests = requests.Where(r => mine.Any(s => s.Info.StoreId == r.StoreId && Managers.Contains(MemberOf(s, u).Role))).ToList()
            });
        });
        On<SetDefaultStoreContract>("UserService/setdefaultstore", (b, u) => { defaults[u.UserId] = Joined(b.DefaultStoreId, u).Info.StoreId; return Ok(); });
        On<GetStoreContract>("UserService/GetStore", (b, u) =>
        {
            var s = Find(b.StoreId);
            if (MemberOf(s, u) != null) return Ok(View(s, u));
            throw requests.Any(r => r.StoreId == s.Info.StoreId && r.UserId == u.UserId)
                ? new Refusal("E03 Your request to join this store is pending", View(s, u))
                : new Refusal("E02 You are not a member of this store", View(s, u));
        });
        On<GetStoreContract>("UserService/RequestPermissionStore", (b, u) =>
        {
            var s = Find(b.StoreId);
            if (MemberOf(s, u) != null) throw new Refusal("Already a member of this store");
            if (!requests.Any(r => r.StoreId == s.Info.StoreId && r.UserId == u.UserId))
                requests.Add(new() { RequestId = ++lastId, StoreId = s.Info.StoreId, StoreName = s.Info.StoreName, UserId = u.UserId, DisplayName = u.DisplayName, PictureUrl = u.PictureUrl });
            return Ok();
        });
        RequestContract Answer(int requestId, StandInUser u)
        {
            var r = requests.FirstOrDefault(x => x.RequestId == requestId) ?? throw new Refusal("Request not found");
            Joined(r.StoreId, u, Managers);
            requests.Remove(r);
            return r;
        }
        On<PermissionContract>("UserService/RequestPermissionConfirm", (b, u) =>
        {
            var r = Answer(b.RequestId, u);
            Find(r.StoreId).Info.Members.Add(NewMember(StandInUser.FromId(r.UserId), "Member"));
            return Ok();
        });
        On<PermissionContract>("UserService/RequestPermissionDenied", (b, u) => { Answer(b.RequestId, u); return Ok(); });
        On<CreateOrUpdateStoreContract>("UserService/createstore", (b, u) =>
        {
            var id = b.StoreId ?? b.Store?.StoreId;
            if (string.IsNullOrWhiteSpace(id)) throw new Refusal("A store id is required");
            if (stores.Any(s => Same(s.Info.StoreId, id))) throw new Refusal($"The store id \"{id}\" is already taken");
            stores.Add(new Store { Info = new() { StoreId = id, StoreName = b.Store?.StoreName ?? id, StoreImageUrl = b.Store?.StoreImageUrl, Members = [NewMember(u, "Owner")] } });
            return Ok();
        });
        On<CreateOrUpdateStoreContract>("UserService/updatestore", (b, u) =>
        {
            var s = Joined(b.StoreId ?? b.Store?.StoreId, u, Managers);
            (s.Info.StoreName, s.Info.StoreImageUrl) = (b.Store.StoreName, b.Store.StoreImageUrl);
            return Ok();
        });
        On<DeleteStoreContract>("UserService/deletestore", (b, u) =>
        {
            var s = Joined(b.StoreId, u, "Owner");
            stores.Remove(s);
            requests.RemoveAll(r => r.StoreId == s.Info.StoreId);
            return Ok();
        });
        On<UpdateMemberContract>("UserService/UpdateMember", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            var manages = Managers.Contains(MemberOf(s, u).Role);
            var m = s.Info.Members.FirstOrDefault(x => x.UserId == b.Member?.UserId) ?? throw new Refusal("Member not found");
            if (m.UserId != u.UserId && !manages) throw new Refusal("Only the store's owner can do this");
            m.NickName = b.Member.NickName;
            if (manages && m.Role != "Owner" && b.Member.Role is "Member" or "StoreRightsHolder") m.Role = b.Member.Role;
            return Ok();
        });
        On<RemoveMemberContract>("UserService/RemoveMemberFromStore", (b, u) =>
        {
            var s = Joined(b.StoreId, u, Managers);
            s.Info.Members.Remove(s.Info.Members.FirstOrDefault(m => m.UserId == b.UserId && m.Role != "Owner") ?? throw new Refusal("Member not found"));
            return Ok();
        });
        On<ManageDeviceContract>("UserService/AddOrUpdateDevice", (b, u) =>
        {
            var s = Joined(b.StoreId, u, Managers);
            // A new device takes the token scanned from its QR as its id: its check-in QR carries the same text.
            var id = !string.IsNullOrEmpty(b.Device.DeviceId) ? b.Device.DeviceId : !string.IsNullOrEmpty(b.Device.AccessToken) ? b.Device.AccessToken : $"d{++lastId}";
            var d = s.Info.Devices.FirstOrDefault(x => x.DeviceId == id);
            if (d == null) s.Info.Devices.Add(d = new() { DeviceId = id, AccessToken = b.Device.AccessToken });
            d.DeviceName = b.Device.DeviceName;
            return Ok();
        });
        On<ManageDeviceContract>("UserService/RemoveDevice", (b, u) =>
        {
            var s = Joined(b.StoreId, u, Managers);
            s.Info.Devices.Remove(s.Info.Devices.FirstOrDefault(x => x.DeviceId == b.Device?.DeviceId) ?? throw new Refusal("Device not found"));
            return Ok();
        });
        On<SetDefaultStoreContract>("UserService/GetStaffs", (b, u) => Ok(Joined(b.DefaultStoreId, u).Staffs.ToList()), Empty);
        On<SetStaffsContract>("UserService/SetStaffs", (b, u) => { Joined(b.StoreId, u, Managers).Staffs = b.Staffs ?? []; return Ok(); });
        On<PushMessageStoreContract>("UserService/PushMessageStart", (b, u) =>
        {
            pushes.Add(new(u.UserId, b.TargetId, Joined(b.StoreId, u).Info.StoreId, DateTime.UtcNow));
            return Ok();
        });
        On<CheckInContract>("UserService/checkin", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            var code = (b.QRCode ?? "").Split('_');
            if (code.Length < 3 || code[0] != QrPrefix.Value || !s.Info.Devices.Any(d => d.DeviceId == code[1])
                || !long.TryParse(code[2], out var ticks) || DateTime.UtcNow.Ticks - ticks > TimeSpan.TicksPerMinute * 10)
                throw new Refusal("Invalid or expired QR code");
            var open = s.Shifts.FirstOrDefault(x => x.UserId == u.UserId && x.Out == null);
            if (open != null) open.Out = DateTime.UtcNow;
            else s.Shifts.Add(new() { UserId = u.UserId, In = DateTime.UtcNow });
            return Ok(LastDays(s, s.Shifts.Where(x => x.UserId == u.UserId), b.NumberHistories, true));
        }, Empty);
        On<GetWorkHistoriesContract>("UserService/workhistories", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            return Ok(LastDays(s, s.Shifts.Where(x => x.UserId == u.UserId), b.Number, true));
        }, Empty);
        On<GetWorkHistoriesContract>("UserService/workhistorieranges", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            return Ok(s.Shifts.Where(x => x.UserId == u.UserId && ThaiDate(x.In) >= b.StartTime.Date && ThaiDate(x.In) <= b.EndTime.Date)
                .OrderBy(x => x.In).Select(x => Day(s, x, true)).ToList());
        }, Empty);
        On<GetWorkHistoriesContract>("UserService/workstorehistories", (b, u) => { var s = Joined(b.StoreId, u); return Ok(LastDays(s, s.Shifts, b.Number, false)); }, Empty);

        On<GetWorkHistoriesContract>("SchedulerService/GetScheduleTemplates", (b, u) => Ok(Joined(b.StoreId, u).Week), Empty);
        On<AddRangeContract>("SchedulerService/AddRange", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            var range = new ScheduleRangeContract { OrderId = ++lastId, StartTime = b.Range.StartTime, EndTime = b.Range.EndTime, StaffName = "-" };
            s.Week.First(w => w.DayOfWeek == b.DayOfWeek).Ranges.Add(range);
            return Ok(range);
        });
        On<RemoveRangeContract>("SchedulerService/RemoveRange", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            s.Week.First(w => w.DayOfWeek == b.DayOfWeek).Ranges.Remove(Range(s, b.DayOfWeek, b.OrderId));
            return Ok();
        });
        // The app sends the range's OrderId as the id.
        On<SetStaffContract>("SchedulerService/SetStaff", (b, u) =>
        {
            var r = Range(Joined(b.StoreId, u), b.DayOfWeek, b.Id);
            r.StaffName = b.StaffName;
            return Ok(r);
        });
        On<GetWorkHistoriesContract>("SchedulerService/GetWorkingHistories", (b, u) => { var s = Joined(b.StoreId, u); return Ok(LastDays(s, s.Shifts, b.Number, false)); }, Empty);

        On<GetStoreContract>("StockService/GetStocks", (b, u) => Ok(Joined(b.StoreId, u).Stocks.Select(x => x.Info).ToList()), Empty);
        On<AddStockContract>("StockService/AddStock", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            var x = new StockItem { Info = new() { Id = ++lastId } };
            Fill(x, b.Stock, true);
            s.Stocks.Add(x);
            return Ok();
        });
        On<EditStockContract>("StockService/EditStock", (b, u) => { Fill(Item(Joined(b.StoreId, u), b.Id), b.Stock, b.Stock.IsUpdateImage); return Ok(); });
        On<RemoveStockContract>("StockService/RemoveStock", (b, u) => { var s = Joined(b.StoreId, u); s.Stocks.Remove(Item(s, b.Id)); return Ok(); });
        On<SetStockNumberContract>("StockService/SetStockNumber", (b, u) => { Item(Joined(b.StoreId, u), b.Id).Info.NumberStock = b.StockNumber; return Ok(); });
        On<SetCheckStockContract>("StockService/SetCheckStock", (b, u) => { Item(Joined(b.StoreId, u), b.Id).Info.IsCheck = b.IsChecked; return Ok(); });

        // Ticks and staff are kept per Thai day (the date of dateUTC_TH); a day without a record: not completed, staff "-".
        On<GetTodoContract>("TodoService/GetTodos", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            return Ok(s.Todos.Select(t =>
            {
                var (done, staff) = TodoDay(s, t.Id, b.DateUTC_TH);
                return new TodoContract { Id = t.Id, StoreId = t.StoreId, GroupName = t.GroupName, Name = t.Name, CreateDateUtc = t.CreateDateUtc, IsCompleted = done, StaffName = staff };
            }).ToList());
        }, Empty);
        On<AddTodoContract>("TodoService/AddTodo", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            s.Todos.Add(new() { Id = ++lastId, StoreId = s.Info.StoreId, Name = b.Todo.Name, GroupName = b.Todo.GroupName ?? "", CreateDateUtc = DateTime.UtcNow, StaffName = "-" });
            return Ok();
        });
        On<EditTodoContract>("TodoService/EditTodo", (b, u) =>
        {
            var t = Todo(Joined(b.StoreId, u), b.Id);
            (t.Name, t.GroupName) = (b.Todo.Name, b.Todo.GroupName ?? "");
            return Ok();
        });
        On<RemoveTodoContract>("TodoService/RemoveTodo", (b, u) => { var s = Joined(b.StoreId, u); s.Todos.Remove(Todo(s, b.Id)); return Ok(); });
        On<SetCheckTodoContract>("TodoService/SetCheckTodo", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            var t = Todo(s, b.Id);
            s.TodoDays[(t.Id, b.DateUTC_TH.Date)] = (b.IsChecked, TodoDay(s, t.Id, b.DateUTC_TH).Staff);
            return Ok();
        });
        On<SetStaffTodoContract>("TodoService/SetStaffTodo", (b, u) =>
        {
            var s = Joined(b.StoreId, u);
            var t = Todo(s, b.Id);
            s.TodoDays[(t.Id, b.DateUTC_TH.Date)] = (TodoDay(s, t.Id, b.DateUTC_TH).Done, b.StaffName);
            return Ok();
        });
    }
}
