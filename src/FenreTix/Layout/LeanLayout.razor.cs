/*
 * Hosts the store-management dialogs over every page using this layout. On the first LayoutInit
 * call it loads the user's profile through IUserService and publishes the stores, the chosen store
 * and the permission requests to IUIService. It then checks access to the route store id and picks
 * the unauthorized or not-found view from the error code. The open dialog is set by a group of
 * IsShow flags: each Show method sets them for one view and builds a fresh EditContext over its
 * model, and each Submit method validates, calls the service, reloads and steps back. IsBusy is
 * raised around each remote call, and SetStores is registered with IUIService so the lists here
 * follow the service's copy.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.Service;
using FenreTix.ViewModel;
using System.Diagnostics.CodeAnalysis;

namespace FenreTix.Layout
{
    public partial class LeanLayout : LayoutComponentBase
    {
        /// <summary>
        /// StoreState is set to LoadCompleted after the profile load, then to an authorized,
        /// unauthorized or no-store variant once the route store id has been checked.
        /// </summary>
        StateLiff LiffState;
        StateStore StoreState;
        /// <summary>
        /// Raised and rendered before each remote call and cleared after it, so the markup can show
        /// a busy state while a call is running.
        /// </summary>
        bool IsBusy = false;
        /// <summary>
        /// Holds the route store id given to InitializationLayout; LoadStoreProfileRequestAsync
        /// reads it to pick the selection, and SwitchStore replaces it with the newly picked
        /// store's id.
        /// </summary>
        string StoreId;

        /// <summary>
        /// Null until SetStores copies it from UIService or a create, edit or delete rebuilds it
        /// from a fresh profile; the no-store check treats null like an empty list.
        /// </summary>
        List<StoreViewModel> Stores;
        /// <summary>
        /// Replaced by a new list on every LoadStoreProfileRequestAsync call, so after the first
        /// load it is never null, even when the profile call fails.
        /// </summary>
        List<RequestContract> Requests;

        /// <summary>
        /// Set before the first await in InitializationLayout, so a second page that calls
        /// LayoutInit while loading is still under way returns at once.
        /// </summary>
        bool IsLayoutInit = false;

        /// <summary>
        /// Each IsShow flag opens one dialog view. Close clears all twelve; each Show method sets
        /// only its own group, so sub-dialogs can open over the edit view.
        /// </summary>
        bool IsShowStore = false;
        bool IsShowCreateStore = false;
        bool IsShowEditStore = false;

        bool IsShowDeleteStore = false;
        bool IsShowRemoveMember = false;
        bool IsShowSetupStore = false;
        bool IsShowUnauthorize = false;

        bool IsShowNotFound = false;
        bool IsShowEditMember = false;
        bool IsShowEditDevice = false;
        bool IsShowRemoveDevice = false;

        bool IsShowAddDevice = false;

        /// <summary>
        /// Mirrors UIService.StoreSelected through SetStores; create, edit and delete only fill it
        /// when it is null or no longer valid.
        /// </summary>
        StoreViewModel? StoreSelected = null;
        /// <summary>
        /// Null for the E01 case, where there is no store to ask for; SubmitRequestUnauthorize
        /// reads its StoreId, so it is only submitted for E02 and E03.
        /// </summary>
        StoreContract UnauthorizeStore = null;
        /// <summary>
        /// True once a request has been sent, or when the server reports one already pending (E03);
        /// ShowUnauthorize resets it each time it opens.
        /// </summary>
        bool IsStoreRequestPending = false;

        /// <summary>
        /// Picked by ShowRemoveMember and ShowRemoveDevice for their confirms; SelectMember is
        /// cleared again after a removal attempt.
        /// </summary>
        MemberContract SelectMember = null;
        DeviceContract SelectDevice = null;
        bool formCreateInvalid;
        /// <summary>
        /// Rebuilt over the same ModelCreate object by each ShowCreateStore, so values typed
        /// earlier are kept when the dialog reopens.
        /// </summary>
        EditContext? createContext;
        public StoreContract ModelCreate { get; set; } = new StoreContract();
        bool CreateBackClose = false;

        /// <summary>
        /// Stays empty until ShowSetup sets it; PushStartAndCloseWindow sends nothing while it is
        /// empty.
        /// </summary>
        string SenderId = "";

        /// <summary>
        /// Cleared before each submit. It is then set to "Error: " plus the server message,
        /// "Exception: " plus the exception message, or the fixed validation prompt when the form
        /// is invalid.
        /// </summary>
        string? errorMessage;

        /// <summary>
        /// The store open in the edit view. ShowEditStore(null) keeps it, so BackToEdit returns to
        /// the same store, and SetStores swaps it for the refreshed copy with the same id.
        /// </summary>
        StoreViewModel? StoreEditSelected = null;
        bool formEditInvalid;
        EditContext? editContext;
        /// <summary>
        /// A copy of StoreEditSelected made by ShowEditStore; its StoreId is the store used by the
        /// member and device calls below.
        /// </summary>
        public StoreContract ModelEdit { get; set; } = new StoreContract();

        /// <summary>
        /// Each of these models is paired with an EditContext that its Show method rebuilds, and
        /// the matching Submit method validates that context before any call is made.
        /// </summary>
        EditContext? editMemberContext;
        public MemberContract ModelMemberEdit { get; set; } = new MemberContract();

        EditContext? editDeviceContext;
        public DeviceContract ModelDeviceEdit { get; set; } = new DeviceContract();

        EditContext? createDeviceContext;
        public DeviceContract ModelDeviceCreate { get; set; } = new DeviceContract();

        /* Injection */
        [Inject] HttpClient HttpClient { get; set; }
        [Inject] IUserService UserService { get; set; }
        [Inject] IUIService UIService { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        [Inject] IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Registers the layout with UIService before any page's first render calls LayoutInit, and
        /// SetStores before the first load. Each dialog handler re-renders the layout, since a click
        /// in a page re-renders only the page.
        /// </summary>
        protected override void OnInitialized()
        {
            // InitializationLayout and SetStores are handed over as they are; the other handlers
            // are wrapped so that the layout renders after opening a dialog.
            UIService.InitializationLayoutInit(InitializationLayout);
            UIService.InitializationStoreSelectChanged(SetStores);
            UIService.InitializationUIShowStore(() => { ShowStore(); StateHasChanged(); });
            UIService.InitializationUIShowCreate(backClose => { ShowCreateStore(backClose); StateHasChanged(); });
            UIService.InitializationUIShowNotFound(() => { ShowNotFound(); StateHasChanged(); });
            UIService.InitializationUISetupStore(senderId => { ShowSetup(senderId); StateHasChanged(); });
            UIService.InitializationUIUnauthorize(() => { ShowUnauthorize(); StateHasChanged(); });
            UIService.InitializationUIUnauthorizeStore(store => { ShowUnauthorize(store); StateHasChanged(); });
            UIService.InitializationUIUnauthorizeStorePending(store => { ShowUnauthorizePending(store); StateHasChanged(); });
        }

        /// <summary>
        /// An async void method, so CloseAndStart cannot await it. Close runs before the first
        /// await, so every dialog is hidden at once.
        /// </summary>
        private async void PushStartAndCloseWindow()
        {
            Close();

            bool isLoggedIn = await LIFFv2Extension.LIFF_IsLoggedInAsync(JSRuntime);
            // The start message is pushed only when a sender id and a selected store exist; with
            // an empty sender id nothing is sent. It goes before the window closes, since a closed
            // window sends nothing.
            if (isLoggedIn && SenderId != "" && StoreSelected!=null)
            {
                await UserService.PushMessageStartAsync(UIService.AccessToken, SenderId, StoreSelected.StoreId);
            }

            // The window is closed only when the user is logged in and the page runs inside the
            // client; in an ordinary browser it stays open.
            if (isLoggedIn & await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime))
            {
                await LIFFv2Extension.LIFF_CloseWindowAsync(JSRuntime);
            }
        }

        [ExcludeFromCodeCoverage]
        async void InitializationLayout(string StoreId)
        {
            /* Initialization */

            if (IsLayoutInit==true)
                return;

            IsLayoutInit = true;

            try
            {
                // UIService.InitializationAsync must finish first, since LIFF and AccessToken are
                // read from the service below.
                await UIService.InitializationAsync();
                LiffState = StateLiff.LoadCompleted;

                /* Assign */
                this.StoreId = StoreId;
                IsBusy = true;
                StateHasChanged();

                if (UIService.LIFF != null && UIService.LIFF.IsLogin)
                {
                    // A signed-out user skips the profile load, so Stores stays null and, without
                    // a route id, the no-store state follows.
                    await LoadStoreProfileRequestAsync();
                }

                StoreState = StateStore.LoadCompleted;
                StoreStateChanged();

                // The access check needs both a route store id and a token; if either is null or
                // empty, only the no-store check runs.
                if (StoreId != null && StoreId != "" && UIService.AccessToken != null && UIService.AccessToken != "")
                {
                    var storeResult = await UserService.GetStoreAsync(UIService.AccessToken, StoreId);

                    if (storeResult.Success == false)
                    {
                        StoreState = StateStore.LoadCompleted_Unauthorized;
                        StoreStateChanged();

                        // The code must start the error message (IndexOf == 0). A message with
                        // none of these codes leaves the unauthorized state set but opens no
                        // dialog.
                        if (storeResult.ErrorMessage.IndexOf("E01") == 0)
                        {
                            UIService.UIShowUnauthorizeStore();
                        }
                        else if (storeResult.ErrorMessage.IndexOf("E02") == 0)
                        {
                            // E02 passes the returned store so the user can ask for access; E03
                            // passes it too but opens the view already marked pending.
                            UIService.UIShowUnauthorizeStore(storeResult.Data);
                        }
                        else if (storeResult.ErrorMessage.IndexOf("E03") == 0)
                        {
                            UIService.UIShowUnauthorizeStorePending(storeResult.Data);
                        }
                    }
                    else
                    {
                        // Only the selection changes; the user's store list stays as loaded.
                        var store = new StoreViewModel(storeResult.Data);
                        UIService.SetStores(store);
                        StoreState = StateStore.LoadCompleted_Authorized;
                        StoreStateChanged();
                    }
                }
                else
                {
                    // Without a route store id, the no-store state is set when the store list is
                    // empty, or was never loaded because the user is signed out.
                    if (Stores == null || Stores.Count == 0)
                    {
                        StoreState = StateStore.LoadCompleted_NoStore;
                        StoreStateChanged();
                    }
                }

                IsBusy = false;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await JSRuntime.InvokeVoidAsync("console.log", ex.Message);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Fetches the profile and picks the store to select. The route store id is matched without
        /// case first, then the profile's default store id (matched exactly), then the first store,
        /// which is also saved as the new default. For example, route "ABC" selects a listed "abc",
        /// while route "xyz" with no such store opens not-found and leaves the selection null.
        /// </summary>
        async Task LoadStoreProfileRequestAsync()
        {
            ResultContract<ProfileContract> Profile;

            List<StoreViewModel> stores = new List<StoreViewModel>();
            StoreViewModel store = null;

            bool isInClient = (UIService.LIFF != null ? UIService.LIFF.IsInClient : false);
            Profile = await UserService.GetProfileAsync(UIService.AccessToken, isInClient);

            // The && stops before Profile.Data is read when the call failed.
            if (Profile.Success && Profile.Data.Stores.Count > 0)
            {
                stores = Profile.Data.Stores.Select(s => new StoreViewModel(s)).ToList();

                if (StoreId != null && StoreId != "")
                { 
                    if (stores.Any(s => s.StoreId.ToLower() == StoreId.ToLower()))
                        store = stores.Where(s => s.StoreId.ToLower() == StoreId.ToLower()).First();
                    else
                        ShowNotFound();
                }
                else if (Profile.Data.DefaultStoreId != "" && stores.Any(s => s.StoreId == Profile.Data.DefaultStoreId))
                    store = stores.Where(s => s.StoreId == Profile.Data.DefaultStoreId).First();
                else
                {
                    // The list is not empty here, so a store is always found; saving it as the
                    // default lets the next load take the default-store branch.
                    store = stores.FirstOrDefault();
                    await UserService.SetDefaultStoreAsync(UIService.AccessToken, store.StoreId);
                }
            }
            else
            {
                // Success with no stores gives an empty list and no selection. Failure gives an
                // empty list with a placeholder selection whose id is "-" and whose name reports
                // the error.
                if (Profile.Success == true)
                    store = null;
                else
                {
                    StoreContract s = new StoreContract();
                    s.StoreId = "-";
                    s.StoreName = $"Error : GetStores";
                    store = new StoreViewModel(s);
                }
            }

            Requests = new List<RequestContract>();
            if (Profile.Success == true && Profile.Data.Requests.Count>0)
            {
                Requests = Profile.Data.Requests;
            }

            // Publishes the list, the selection and the requests to UIService, which also holds
            // them for the pages.
            UIService.SetStores(stores, store);
            UIService.SetRequests(Requests);
        }

        /// <summary>
        /// On success the view flips to pending; a failed result leaves the view unchanged and sets
        /// no message.
        /// </summary>
        async void SubmitRequestUnauthorize()
        {
            IsBusy = true;
            StateHasChanged();

            var result = await UserService.RequestPermissionStoreAsync(UIService.AccessToken, UnauthorizeStore.StoreId);

            IsBusy = false;
            if (result.Success)
                IsStoreRequestPending = true;
            StateHasChanged();
        }

        /// <summary>
        /// The result of the confirm call is not checked. The profile is reloaded in either case,
        /// so the request list and the stores are read again from the server.
        /// </summary>
        async void SubmitRequestConfirm(RequestContract request)
        {
            IsBusy = true;
            StateHasChanged();

            await UserService.RequestPermissionConfirmAsync(UIService.AccessToken, request.RequestId);
            await LoadStoreProfileRequestAsync();

            IsBusy = false;
            StateHasChanged();
        }

        /// <summary>
        /// Same shape as SubmitRequestConfirm, but sends a deny for the request.
        /// </summary>
        async void SubmitRequestDenied(RequestContract request)
        {
            IsBusy = true;
            StateHasChanged();

            await UserService.RequestPermissionDeniedAsync(UIService.AccessToken, request.RequestId);
            await LoadStoreProfileRequestAsync();

            IsBusy = false;
            StateHasChanged();
        }

        async void SubmitCreate()
        {
            if (createContext.Validate() == true)
            {
                errorMessage = "";

                IsBusy = true;
                StateHasChanged();

                try
                {
                    // The store id is lowercased before it is sent, so "MyShop" is created as
                    // "myshop", in line with the lowercase comparisons in
                    // LoadStoreProfileRequestAsync and SwitchStore.
                    ModelCreate.StoreId = ModelCreate.StoreId.ToLower();

                    var result = await UserService.CreateStoreAsync(UIService.AccessToken, ModelCreate.StoreId, ModelCreate);
                    if (result.Success)
                    {
                        var resultProfile = await UserService.GetProfileAsync(UIService.AccessToken);

                        // If the reloaded profile has no stores, Stores and UIService are left as
                        // they were.
                        if (resultProfile.Data.Stores.Count > 0)
                        {
                            Stores = resultProfile.Data.Stores.Select(s => new StoreViewModel(s)).ToList();

                            // An existing selection is kept; the first store is taken only when
                            // nothing was selected yet.
                            if (StoreSelected == null)
                                StoreSelected = Stores.First();

                            UIService.SetStores(Stores, StoreSelected);
                        }

                        // SetStores copies the service's lists back into the layout before
                        // BackToShow returns to the store list.
                        SetStores();
                        BackToShow();

                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                // An invalid form makes no server call; only the prompt is shown.
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Works like SubmitCreate but updates the store under ModelEdit.StoreId and sends the id
        /// without lowercasing it.
        /// </summary>
        async void SubmitEdit()
        {
            if (editContext.Validate() == true)
            {
                errorMessage = "";

                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.UpdateStoreAsync(UIService.AccessToken, ModelEdit.StoreId, ModelEdit);
                    if (result.Success)
                    {
                        var resultProfile = await UserService.GetProfileAsync(UIService.AccessToken);

                        if (resultProfile.Data.Stores.Count > 0)
                        {
                            Stores = resultProfile.Data.Stores.Select(s => new StoreViewModel(s)).ToList();

                            if (StoreSelected == null)
                                StoreSelected = Stores.First();

                            UIService.SetStores(Stores, StoreSelected);
                        }

                        SetStores();
                        BackToShow();

                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Updates the member within the store being edited. On success it returns to the edit
        /// view, where BackToEdit rebuilds ModelEdit from the refreshed StoreEditSelected.
        /// </summary>
        async void SubmitMemberEdit()
        {
            if (editMemberContext.Validate() == true)
            {
                errorMessage = "";

                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.UpdateMemberAsync(UIService.AccessToken, ModelEdit.StoreId, ModelMemberEdit);
                    if (result.Success)
                    {
                        var resultProfile = await UserService.GetProfileAsync(UIService.AccessToken);

                        if (resultProfile.Data.Stores.Count > 0)
                        {
                            Stores = resultProfile.Data.Stores.Select(s => new StoreViewModel(s)).ToList();

                            if (StoreSelected == null)
                                StoreSelected = Stores.First();

                            UIService.SetStores(Stores, StoreSelected);
                        }

                        SetStores();

                        errorMessage = "";

                        BackToEdit();

                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Does nothing unless a member has been picked. A failed result without an exception
        /// closes the confirm and sets no message.
        /// </summary>
        async void RemoveSelectMember()
        {
            if (SelectMember != null)
            {
                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.RemoveMemberFromStoreAsync(UIService.AccessToken, StoreEditSelected.StoreId, SelectMember.UserId);
                    if (result.Success)
                    {
                        // The reload refreshes the store being edited (SetStores), without the member.
                        await LoadStoreProfileRequestAsync();
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                // The confirm names SelectMember, so it closes in every case before SelectMember is cleared.
                BackToEdit();
                IsBusy = false;
                StateHasChanged();
                SelectMember = null;
            }
        }

        /// <summary>
        /// ModelDeviceCreate carries the token that ShowAddDevice took from the scanned code; the
        /// device is sent to the store in ModelEdit.
        /// </summary>
        async void SubmitDeviceAdd()
        {
            if (createDeviceContext.Validate() == true)
            {
                errorMessage = "";

                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.AddOrUpdateDeviceAsync(UIService.AccessToken, ModelEdit.StoreId, ModelDeviceCreate);
                    if (result.Success)
                    {
                        // The reload brings the device with the id the server gave it into the
                        // store being edited (SetStores).
                        await LoadStoreProfileRequestAsync();

                        errorMessage = "";

                        BackToEdit();

                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Sends the edited copy through the same add-or-update call that adds a device, so the
        /// store's device list only changes when the reload brings it in.
        /// </summary>
        async void SubmitDeviceEdit()
        {
            if (editDeviceContext.Validate() == true)
            {
                errorMessage = "";

                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.AddOrUpdateDeviceAsync(UIService.AccessToken, ModelEdit.StoreId, ModelDeviceEdit);
                    if (result.Success)
                    {
                        // The reload shows the new name in the store being edited (SetStores).
                        await LoadStoreProfileRequestAsync();
                        errorMessage = "";

                        BackToEdit();

                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        async void SubmitDeviceRemove()
        {
            // A confirm has no form to validate: only a picked device is needed.
            if (SelectDevice != null)
            {
                errorMessage = "";

                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.RemoveDeviceAsync(UIService.AccessToken, ModelEdit.StoreId, SelectDevice);
                    if (result.Success)
                    {
                        // The device is removed from the local list instead of reloading. First
                        // throws when no device has the id, and the catch below turns that into an
                        // Exception message.
                        var device = StoreEditSelected.Devices.Where(d => d.DeviceId == SelectDevice.DeviceId).First();
                        StoreEditSelected.Devices.Remove(device);

                        errorMessage = "";

                        BackToEdit();

                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        /// <summary>
        /// The result of the delete call is not checked; the reloaded profile decides the new
        /// lists. The selection is kept while StoreId is still listed, otherwise the first store is
        /// used, and it becomes null when no store is left.
        /// </summary>
        async void DeleteEditStore()
        {
            IsBusy = true;
            StateHasChanged();

            try
            {
                await UserService.DeleteStoreAsync(UIService.AccessToken, StoreEditSelected.StoreId);

                var resultProfile = await UserService.GetProfileAsync(UIService.AccessToken);

                if (resultProfile.Data.Stores.Count > 0)
                {
                    Stores = resultProfile.Data.Stores.Select(s => new StoreViewModel(s)).ToList();

                    if (!Stores.Any(s => s.StoreId == StoreId))
                        StoreSelected = Stores.First();
                }
                else
                {
                    Stores = new List<StoreViewModel>();
                    StoreSelected = null;
                }

                UIService.SetStores(Stores, StoreSelected);

                SetStores();
                ShowStore();
            }
            catch (Exception ex)
            {
                // A failed call leaves the lists and the confirm as they were and clears the busy state.
                errorMessage = $"Exception: {ex.Message}";
            }

            IsBusy = false;
            // Renders on both paths; on failure the delete confirm stays open.
            StoreStateChanged();
            
        }

        /// <summary>
        /// Works only for a signed-in user. The scanned value must start with a fixed prefix and
        /// contain '_'. The token is the part between the first and the second '_', so a value like
        /// "&lt;prefix&gt;_abc_def" gives "abc", and any other value brings up an alert.
        /// </summary>
        async void ExecutionScanQRAddDevice()
        {
            if (UIService.LIFF != null && UIService.LIFF.IsLogin)
            {
                var result = await LIFFv2Extension.LIFF_ScanCodeV2Async(JSRuntime);

                if (result != null && result.Value != null && result.Value.IndexOf("zenbero") == 0)
                {
                    string url = result.Value;
                    if(url.IndexOf('_') != -1)
                    {
                        string token = url.Split('_')[1];
                        ShowAddDevice(token);
                        StateHasChanged();
                    }
                    else
                    {
                        await JSRuntime.InvokeVoidAsync("alert", $"QR Code ไม่ถูกต้อง โปรดสแกน QR Code จากหน้า https://qrdevice.example บนอุปกรณ์ที่ต้องการเพิ่ม");
                    }
                }
                else
                {
                    await JSRuntime.InvokeVoidAsync("alert", $"QR Code ไม่ถูกต้อง กรุณาทดลองใหม่");
                }
            }
        }

        /// <summary>
        /// Each BackTo method clears every flag and then reopens one view, so no sub-dialog is left
        /// open over it.
        /// </summary>
        void BackToShow()
        {
            Close();
            ShowStore();
        }

        void BackToCreate()
        {
            Close();
            ShowCreateStore();
        }

        /// <summary>
        /// Passing null keeps StoreEditSelected and rebuilds ModelEdit from it, so unsaved changes
        /// in the edit form are dropped.
        /// </summary>
        void BackToEdit()
        {
            Close();
            ShowEditStore(null);
        }

        /// <summary>
        /// Selects the store, saves it on the server as the default with the context's user id,
        /// publishes the selection to UIService and, where the path starts with the old store id,
        /// moves the page to the new one.
        /// </summary>
        async void SwitchStore(StoreViewModel store)
        {
            var context = UIService.Context;

            bool isInClient = UIService.LIFF.IsInClient;

            // The earlier selection is kept only to find and replace its id in the current path.
            StoreViewModel storeSelectedOld = StoreSelected;
            StoreSelected = store;
            await UserService.SetDefaultStoreAsync(UIService.AccessToken, StoreSelected.StoreId, context.UserId, isInClient);

            StoreId = StoreSelected.StoreId;
            UIService.SetStores(StoreSelected);

            if (StoreId != null && StoreId != "")
            {
                string url = NavigationManager.Uri;
                string Origin = NavigationManager.BaseUri;
                string path = url.Replace(Origin, "");

                // The path is only rewritten when there was a previous selection and the path
                // begins with its store id, so pages that do not carry a store id in their path
                // stay where they are.
                if (storeSelectedOld != null && path.ToLower().IndexOf(storeSelectedOld.StoreId.ToLower()) == 0)
                {
                    // The old store id is matched case-insensitively at the start of the relative
                    // path and only that leading id is replaced with the new one, so a path that
                    // starts with "abc/orders" becomes "xyz/orders" after switching from "abc" to
                    // "xyz"; the whole path is lowercased as part of this.
                    NavigationManager.NavigateTo(StoreSelected.StoreId.ToLower() + path.ToLower().Substring(storeSelectedOld.StoreId.Length), false, false);
                }
            }
        }

        /// <summary>
        /// Opens the store list and hides the other views, but leaves IsShowRemoveMember as it was.
        /// </summary>
        void ShowStore()
        {
            IsShowStore = true;
            IsShowCreateStore = false;
            IsShowEditStore = false;

            IsShowDeleteStore = false;
            IsShowSetupStore = false;
            IsShowUnauthorize = false;

            IsShowNotFound = false;
            IsShowEditMember = false;
            IsShowEditDevice = false;
            IsShowRemoveDevice = false;

            IsShowAddDevice = false;
        }

        /// <summary>
        /// Sets only the store-level flags; the device flags are left as they were.
        /// </summary>
        void ShowSetupStore()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;

            IsShowDeleteStore = false;
            IsShowSetupStore = true;
            IsShowUnauthorize = false;

            IsShowNotFound = false;

            IsShowEditMember = false;
        }

        /// <summary>
        /// Each opening resets the pending flag; ShowUnauthorizePending sets it again afterwards.
        /// </summary>
        void ShowUnauthorize(StoreContract store)
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;

            IsShowDeleteStore = false;
            IsShowSetupStore = false;
            IsShowUnauthorize = true;

            IsShowNotFound = false;

            IsShowEditMember = false;

            UnauthorizeStore = store;
            IsStoreRequestPending = false;
        }

        /// <summary>
        /// No store to ask for (E01): the unauthorized view shows "store not found".
        /// </summary>
        void ShowUnauthorize()
        {
            ShowUnauthorize(null);
        }

        void ShowUnauthorizePending(StoreContract store)
        {
            ShowUnauthorize(store);
            IsStoreRequestPending = true;
        }

        /// <summary>
        /// Keeps the sender id for CloseAndStart's start message.
        /// </summary>
        void ShowSetup(string senderId)
        {
            SenderId = senderId;
            ShowSetupStore();
        }

        /// <summary>
        /// Called from the UI service handler and from LoadStoreProfileRequestAsync when the route
        /// store id is not in the user's list.
        /// </summary>
        void ShowNotFound()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;

            IsShowDeleteStore = false;
            IsShowSetupStore = false;
            IsShowUnauthorize = false;

            IsShowNotFound = true;

            IsShowEditMember = false;
        }

        /// <summary>
        /// IsShowEditStore is not cleared here, and the context wraps the existing ModelCreate
        /// rather than a new model.
        /// </summary>
        void ShowCreateStore()
        {
            IsShowStore = false;
            IsShowCreateStore = true;

            IsShowDeleteStore = false;
            IsShowSetupStore = false;
            IsShowUnauthorize = false;

            IsShowEditMember = false;

            createContext = new EditContext(ModelCreate);
        }

        /// <summary>
        /// With backClose the create dialog closes instead of going back to the store list.
        /// </summary>
        void ShowCreateStore(bool backClose)
        {
            CreateBackClose = backClose;
            ShowCreateStore();
        }

        /// <summary>
        /// The edit view opens only when a store is known. ModelEdit is a copy, so edits do not
        /// touch the list until saved. The current device from UIService.Context is appended to the
        /// copy's Devices, not to StoreEditSelected.
        /// </summary>
        void ShowEditStore(StoreViewModel store)
        {
            if (store != null)
                StoreEditSelected = store;

            IsShowStore = false;
            
            IsShowCreateStore = false;
            IsShowEditStore = StoreEditSelected != null;
            IsShowDeleteStore = false;
            IsShowSetupStore = false;
            IsShowUnauthorize = false;

            IsShowEditMember = false;

            ModelEdit = StoreEditSelected != null ? new StoreContract(StoreEditSelected) : new StoreContract();
            editContext = new EditContext(ModelEdit);

            if (StoreEditSelected != null)
                ModelEdit.Devices.Add(new DeviceContract { DeviceId = UIService.Context.DeviceId, DeviceName = UIService.Context.DeviceName });
        }

        /// <summary>
        /// Opens over the edit view without clearing IsShowEditStore and edits a copy of the
        /// member; null gives an empty model.
        /// </summary>
        void ShowEditMember(MemberContract member)
        {
            IsShowEditMember = true;
            IsShowEditDevice = false;
            IsShowRemoveDevice = false;

            IsShowAddDevice = false;

            ModelMemberEdit = member != null ? new MemberContract(member) : new MemberContract();
            editMemberContext = new EditContext(ModelMemberEdit);
        }
        /// <summary>
        /// Like ShowEditMember, this opens over the edit view and edits a copy, so the listed
        /// device changes only after the reload.
        /// </summary>
        void ShowEditDevice(DeviceContract device)
        {
            IsShowEditMember = false;
            IsShowEditDevice = true;
            IsShowRemoveDevice = false;
            IsShowAddDevice = false;
            IsShowCreateStore = false;

            ModelDeviceEdit = device != null ? new DeviceContract(device) : new DeviceContract();
            editDeviceContext = new EditContext(ModelDeviceEdit);
        }
        void ShowAddDevice(string accessToken)
        {
            IsShowEditMember = false;
            IsShowEditDevice = false;

            IsShowRemoveDevice = false;
            IsShowAddDevice = true;
            IsShowCreateStore = false;

            // Each add starts a new model with the scanned token, so an earlier added device is
            // not edited again.
            ModelDeviceCreate = new DeviceContract { AccessToken = accessToken };

            createDeviceContext = new EditContext(ModelDeviceCreate);
        }

        /// <summary>
        /// Only records the device and opens the confirm; SubmitDeviceRemove does the work.
        /// </summary>
        void ShowRemoveDevice(DeviceContract device)
        {
            SelectDevice = device;
            IsShowEditMember = false;
            IsShowEditDevice = false;

            IsShowRemoveDevice = true;
            IsShowAddDevice = false;
            IsShowCreateStore = false;
        }

        /// <summary>
        /// Opens the delete confirm over the edit view; DeleteEditStore acts on StoreEditSelected.
        /// </summary>
        void ShowDelete()
        {
            IsShowDeleteStore = true;

            IsShowEditMember = false;
            IsShowEditDevice = false;
            IsShowRemoveDevice = false;
            IsShowAddDevice = false;
            IsShowCreateStore = false;
        }

        /// <summary>
        /// Records the member for RemoveSelectMember and opens its confirm over the edit view.
        /// </summary>
        void ShowRemoveMember(MemberContract member)
        {
            SelectMember = member;
            IsShowRemoveMember = true;

            IsShowEditMember = false;
            IsShowEditDevice = false;
            IsShowRemoveDevice = false;
            IsShowAddDevice = false;
            IsShowCreateStore = false;
        }

        /// <summary>
        /// PushStartAndCloseWindow is not awaited, so the store view is shown while the start-message and
        /// window-close calls are still running.
        /// </summary>
        void CloseAndStart()
        {
            PushStartAndCloseWindow();
            BackToShow();
        }

        /// <summary>
        /// Hides every dialog; models, selections and SenderId are left as they are.
        /// </summary>
        void CloseAndClearData()
        {
            Close();
        }

        /// <summary>
        /// Clears all twelve IsShow flags without touching any model or selection.
        /// </summary>
        void Close()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;

            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = false;
            IsShowUnauthorize = false;

            IsShowNotFound = false;
            IsShowEditMember = false;

            IsShowEditDevice = false;
            IsShowRemoveDevice = false;
            IsShowAddDevice = false;
        }

        void StoreStateChanged()
        {
            // While the setup view is open, its flags are applied again, hiding any store, edit or
            // unauthorized view that a state change has turned on.
            if (IsShowSetupStore == true) ShowSetupStore();

            StateHasChanged();
        }

        /* Event from IUIService */
        void SetStores()
        {
            Stores = UIService.Stores;
            StoreSelected = UIService.StoreSelected;
            // The store being edited stays the same store, refreshed from the new list.
            StoreEditSelected = Stores?.FirstOrDefault(s => s.StoreId == StoreEditSelected?.StoreId) ?? UIService.StoreSelected;

            StateHasChanged();
        }
    }
}
