/*
 * Offers the same IUIService surface as the live service but fills the session with fixed values
 * for a visitor who is not logged in. This lets pages run without real SDK answers. Only the SDK
 * initialization call is made, and the token, login state, profile and context are assigned
 * directly. Store selection, requests and screen callbacks behave as in the live service: each
 * screen has one delegate slot, and the UI* methods invoke it or do nothing when it is empty.
 */
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.ViewModel;

namespace FenreTix.Service;

public class UIServiceMock : IUIService
{
    private readonly IJSRuntime JSRuntime;
    private readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
    private string _accessToken = null!;
    private LiffViewModel _liff = null!;
    private UserProfile _profile = null!;
    private Context _context = null!;
    private bool _isUtouOrExternal = false;
    private bool _isUtou = false;
    private List<StoreViewModel> store = null!;
    private StoreViewModel _store = null!;
    private Action ExecutionStoreSelectChanged = null!;
    private List<RequestContract> requests = null!;
    private Action<string> ExecutionLayoutInit = null!;
    private Action<string> ExecutionUISetupStore = null!;
    private Action ExecutionUIShowStore = null!;
    private Action<bool> ExecutionUIShowCreate = null!;
    private Action ExecutionUIShowNotFound = null!;
    private Action ExecutionUIUnauthorizeStore = null!;
    private Action<StoreContract> ExecutionUIShowUnauthorizeStore = null!;
    private Action<StoreContract> ExecutionUIUnauthorizeStorePending = null!;

    public UIServiceMock(IJSRuntime JSRuntime, Microsoft.Extensions.Configuration.IConfiguration Configuration)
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

    /// <summary>
    /// SDK initialization with the configured LiffId is still awaited before any fixed state is
    /// assigned.
    /// </summary>
    public async Task InitializationAsync()
    {
        await LIFFv2Extension.LIFF_InitAsync(JSRuntime, Configuration["LiffId"]);
        // Resulting state: an empty AccessToken, IsLogin and IsInClient false, an empty profile,
        // and a context of Type "external" with an empty UserId.
        AccessToken = "";
        LIFF = new() { IsInClient = false, IsLogin = false };
        Profile = new();
        Context = new() { Type = "external", UserId = "" };
        // The flags are derived from Context by the same rules as the live service. With
        // "external" this gives IsUtouOrExternal true and IsUtou false; setting Type to "utou"
        // above would make both true.
        IsUtouOrExternal = Context.Type == "utou" || Context.Type == "external";
        IsUtou = Context.Type == "utou";
    }

    /// <summary>
    /// Registering again replaces the stored delegate for that screen rather than adding a second
    /// one.
    /// </summary>
    void IUIService.InitializationUIShowStore(Action execute) => ExecutionUIShowStore = execute;
    void IUIService.InitializationUIShowCreate(Action<bool> execute) => ExecutionUIShowCreate = execute;
    void IUIService.InitializationLayoutInit(Action<string> execute) => ExecutionLayoutInit = execute;
    void IUIService.InitializationUISetupStore(Action<string> execute) => ExecutionUISetupStore = execute;
    /// <summary>
    /// This fills the slot used by UIShowUnauthorizeStore(StoreContract), while
    /// InitializationUIUnauthorize fills the slot used by the parameterless overload.
    /// </summary>
    void IUIService.InitializationUIUnauthorizeStore(Action<StoreContract> execute) => ExecutionUIShowUnauthorizeStore = execute;
    void IUIService.InitializationUIUnauthorize(Action execute) => ExecutionUIUnauthorizeStore = execute;
    void IUIService.InitializationUIUnauthorizeStorePending(Action<StoreContract> execute) => ExecutionUIUnauthorizeStorePending = execute;
    void IUIService.InitializationUIShowNotFound(Action execute) => ExecutionUIShowNotFound = execute;

    /// <summary>
    /// Both SetStores overloads assign first and then notify the single selection listener, so it
    /// sees the new values.
    /// </summary>
    public void SetStores(List<StoreViewModel> Stores, StoreViewModel StoreSelected)
    {
        this.Stores = Stores;
        this.StoreSelected = StoreSelected;
        ExecutionStoreSelectChanged?.Invoke();
    }
    public void SetStores(StoreViewModel StoreSelected)
    {
        this.StoreSelected = StoreSelected;
        ExecutionStoreSelectChanged?.Invoke();
    }
    /// <summary>
    /// Replacing the requests fires no listener.
    /// </summary>
    public void SetRequests(List<RequestContract> Requests) => this.Requests = Requests;
    public void InitializationStoreSelectChanged(Action ExecutionStoreSelectChanged) => this.ExecutionStoreSelectChanged = ExecutionStoreSelectChanged;
    /// <summary>
    /// Each UI* call forwards synchronously to the last delegate registered for that screen and has
    /// no effect before one is registered.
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
