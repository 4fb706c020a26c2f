/*
 * Reads the session from the JS login SDK when InitializationAsync runs and exposes it through
 * read-only properties. It also passes store-selection changes and screen requests on to whichever
 * page delegates have been registered. Pages register one delegate per screen through the explicit
 * IUIService methods, and the public UI* methods later invoke the stored delegate. Those methods
 * do nothing if no delegate has been registered for that screen. InitializationAsync must finish
 * before Context, Profile, LIFF or the Utou flags are read, because until then they hold null or
 * false.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using PriviTec;
using System.Text.Json;
using Microsoft.JSInterop;
using FenreTix.ViewModel;

namespace FenreTix.Service;


/// <summary>
/// Live implementation backed by the platform login SDK through JS interop. It holds the session
/// state that InitializationAsync reads, plus the UI callbacks that pages register. Program.cs registers it
/// as a singleton, so this state and the callbacks are shared app-wide.
/// </summary>
public class UIService : IUIService
{
    private readonly IJSRuntime JSRuntime;
    private readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
    private readonly IUserService UserService;
    private string _accessToken = null!;
    private LiffViewModel _liff = null!;
    private UserProfile _profile = null!;
    private Context _context = null!;
    private bool _isUtouOrExternal = false;
    private bool _isUtou = false;
    private List<StoreViewModel> _stores = null!;
    private StoreViewModel _store = null!;
    private Action ExecutionStoreSelectChanged = null!;
    private List<RequestContract> _requests = null!;
    private Action<string> ExecutionLayoutInit = null!;
    private Action<string> ExecutionUISetupStore = null!;
    private Action ExecutionUIShowStore = null!;
    private Action<bool> ExecutionUIShowCreate = null!;
    private Action ExecutionUIShowNotFound = null!;
    private Action ExecutionUIUnauthorizeStore = null!;
    private Action<StoreContract> ExecutionUIShowUnauthorizeStore = null!;
    private Action<StoreContract> ExecutionUIUnauthorizeStorePending = null!;

    public UIService(IJSRuntime JSRuntime, Microsoft.Extensions.Configuration.IConfiguration Configuration)
    {
        this.JSRuntime = JSRuntime;
        this.Configuration = Configuration;
    }

    public string AccessToken { get; private set; }
    public LiffViewModel LIFF { get; private set; }
    public UserProfile Profile { get; private set; }
    public Context Context { get; private set; }
    public bool IsUtouOrExternal { get; private set; }
    public bool IsUtou { get; private set; }
    public List<StoreViewModel> Stores { get; private set; }
    public StoreViewModel StoreSelected { get; private set; }
    public List<RequestContract> Requests { get; private set; }

    private async Task<bool> IsLoggedInAsync() => await LIFFv2Extension.LIFF_IsLoggedInAsync(JSRuntime);
    private async Task<bool> IsInClientAsync() => await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime);
    private async Task<Context> GetContextAsync() => await LIFFv2Extension.LIFF_GetContextAsync(JSRuntime);

    /// <summary>
    /// The SDK is initialized with the LiffId from configuration first, because every later query
    /// goes through it. The token is fetched only while AccessToken is null or empty, so a repeat
    /// call on this shared instance keeps the first non-empty token.
    /// </summary>
    public async Task InitializationAsync()
    {
        await LIFFv2Extension.LIFF_InitAsync(JSRuntime, Configuration["LiffId"]);
        if (string.IsNullOrEmpty(AccessToken))
        {
            AccessToken = await LIFFv2Extension.LIFF_GetAccessTokenAsync(JSRuntime);
        }
        // The login, in-client and context queries start together and are awaited as a group, so
        // the .Result reads below take values from tasks that have already finished.
        var isLoginTask = Task.Run(IsLoggedInAsync);
        var isInClientTask = Task.Run(IsInClientAsync);
        var contextTask = Task.Run(GetContextAsync);

        await Task.WhenAll(isLoginTask, isInClientTask, contextTask);

        var isLogin = isLoginTask.Result;
        var isInClient = isInClientTask.Result;
        Context = contextTask.Result;

        // A profile is requested only for a logged-in user; otherwise an empty UserProfile is
        // stored so Profile is never left null after initialization.
        Profile = isLogin ? await LIFFv2Extension.LIFF_GetProfileAsync(JSRuntime) : new UserProfile();
        LIFF = new() { IsLogin = isLogin, IsInClient = isInClient };
        // Worked cases: Type "utou" sets both flags true, "external" sets only IsUtouOrExternal,
        // and any other value leaves both false. The string comparison is case-sensitive.
        IsUtouOrExternal = Context.Type == "utou" || Context.Type == "external";
        IsUtou = Context.Type == "utou";
    }

    public async Task CloseWindowAsync() => await LIFFv2Extension.LIFF_CloseWindowAsync(JSRuntime);

    /// <summary>
    /// Each registration overwrites the single delegate slot for that screen rather than adding to
    /// it, so only the most recent page to register receives the call.
    /// </summary>
    void IUIService.InitializationUIShowStore(Action execute) => ExecutionUIShowStore = execute;
    void IUIService.InitializationUIShowCreate(Action<bool> execute) => ExecutionUIShowCreate = execute;

    void IUIService.InitializationLayoutInit(Action<string> execute) => ExecutionLayoutInit = execute;
    void IUIService.InitializationUISetupStore(Action<string> execute) => ExecutionUISetupStore = execute;
    /// <summary>
    /// This registration fills the slot that UIShowUnauthorizeStore(StoreContract) invokes, while
    /// InitializationUIUnauthorize fills the slot used by the parameterless overload.
    /// </summary>
    void IUIService.InitializationUIUnauthorizeStore(Action<StoreContract> execute) => ExecutionUIShowUnauthorizeStore = execute;
    void IUIService.InitializationUIUnauthorize(Action execute) => ExecutionUIUnauthorizeStore = execute;
    void IUIService.InitializationUIUnauthorizeStorePending(Action<StoreContract> execute) => ExecutionUIUnauthorizeStorePending = execute;
    void IUIService.InitializationUIShowNotFound(Action execute) => ExecutionUIShowNotFound = execute;

    /// <summary>
    /// Assigns the list and the selection before notifying, so the listener runs synchronously and
    /// already sees the new pair.
    /// </summary>
    public void SetStores(List<StoreViewModel> Stores, StoreViewModel StoreSelected)
    {
        this.Stores = Stores;
        this.StoreSelected = StoreSelected;
        ExecutionStoreSelectChanged?.Invoke();
    }
    /// <summary>
    /// Changes only the selection, keeps the current Stores list, and fires the same listener.
    /// </summary>
    public void SetStores(StoreViewModel StoreSelected)
    {
        this.StoreSelected = StoreSelected;
        ExecutionStoreSelectChanged?.Invoke();
    }
    /// <summary>
    /// Unlike the SetStores overloads, replacing the requests raises no notification.
    /// </summary>
    public void SetRequests(List<RequestContract> Requests) => this.Requests = Requests;
    /// <summary>
    /// A second call replaces the earlier listener instead of adding another.
    /// </summary>
    public void InitializationStoreSelectChanged(Action ExecutionStoreSelectChanged) => this.ExecutionStoreSelectChanged = ExecutionStoreSelectChanged;
    /// <summary>
    /// Each UI* method calls its delegate synchronously and returns without effect when nothing has
    /// been registered for that screen.
    /// </summary>
    public void LayoutInit(string StoreId) => ExecutionLayoutInit?.Invoke(StoreId);
    public void UISetupStore(string SenderId) => ExecutionUISetupStore?.Invoke(SenderId);
    public void UIShowStore() => ExecutionUIShowStore?.Invoke();
    public void UIShowCreate(bool IsBackClose = false) => ExecutionUIShowCreate?.Invoke(IsBackClose);
    public void UIShowNotFound() => ExecutionUIShowNotFound?.Invoke();
    public void UIShowUnauthorizeStore() => ExecutionUIUnauthorizeStore?.Invoke();
    public void UIShowUnauthorizeStore(StoreContract Store) => ExecutionUIShowUnauthorizeStore?.Invoke(Store);
    public void UIShowUnauthorizeStorePending(StoreContract Store) => ExecutionUIUnauthorizeStorePending?.Invoke(Store);
}
