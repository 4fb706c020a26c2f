/*
 * Holds the layout's shared state: the flags that say which dialog is open, the store and request
 * lists, the selected store and the injected services. LoadStoreProfileRequestAsync reads the
 * profile, chooses a selected store and hands the lists to UIService, from which SetStores copies
 * them back into these fields. The other methods send a permission request for a store the user
 * cannot open, switch the default store, and close the LIFF window after a start message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PriviTec;
using System.Net.Http;
using System.Text.Json;
using FenreTix.Service;
using FenreTix.ViewModel;
using Microsoft.AspNetCore.Components.Forms;
using static FenreTix.Service.LIFFv2Extension;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {
        /// <summary>
        /// Both load states start at LoadWait and are set to LoadCompleted in OnAfterRenderAsync.
        /// </summary>
        private StateLiff LiffState = StateLiff.LoadWait;
        private StateStore StoreState = StateStore.LoadWait;
        private bool IsBusy = false;

        private StoreViewModel StoreEditSelected;
        private List<StoreViewModel> Stores;
        private List<RequestContract> Requests;

        /// <summary>
        /// The store list is the one dialog open at start; the Show and Back methods switch these
        /// flags.
        /// </summary>
        private bool IsShowStore = true;
        private bool IsShowCreateStore = false;
        private bool IsShowEditStore = false;
        private bool IsShowDeleteStore = false;
        private bool IsShowRemoveMember = false;
        private bool IsShowSetupStore = false;

        private bool IsShowUnauthorize = false;
        private bool IsShowNotFound = false;

        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private IUserService UserService { get; set; }
        [Inject]
        private IUIService UIService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }


        /// <summary>
        /// Replaced from UIService by SetStores, and set directly by JoinStoreAsync.
        /// </summary>
        private StoreViewModel StoreSelected;
        private StoreContract UnauthorizeStore;
        /// <summary>
        /// True after a permission request succeeds, or when the dialog is opened through
        /// ShowUnauthorizePending.
        /// </summary>
        private bool IsStoreRequestPending = false;
        private MemberContract SelectMember;
        /// <summary>
        /// Closes every dialog first. The start message is pushed only when a sender id was set by
        /// ShowSetup and a store is selected, and before the LIFF window is closed (only when
        /// logged in and running inside the chat client), since a closed window sends nothing.
        /// </summary>
        private async void CloseAndStart()
        {
            Close();
            bool IsLoggedIn = await LIFFv2Extension.LIFF_IsLoggedInAsync(JSRuntime);
            bool IsInClient = await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime);
            if (IsLoggedIn && SenderId != "" && StoreSelected != null)
            {
                await UserService.PushMessageStartAsync(UIService.AccessToken, SenderId, StoreSelected.StoreId);
            }
            if (IsLoggedIn && IsInClient)
            {
                await LIFFv2Extension.LIFF_CloseWindowAsync(JSRuntime);
            }
        }


        /// <summary>
        /// Picks the selected store from the profile. With stores A and B and default B, B is
        /// chosen. With an empty or unknown default, A is chosen and saved as the default on the
        /// server. A successful profile with no stores gives no selection, and a failed one gives a
        /// placeholder store with id "-", so the failure can be shown as a store entry.
        /// </summary>
        private async Task LoadStoreProfileRequestAsync()
        {
            var StoreList = new List<StoreViewModel>();
            StoreViewModel SelectedStore = null;

            bool IsInClient = await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime);
            // The in-client flag comes from LIFF through JS interop, not from UIService.
            var Profile = await UserService.GetProfileAsync(UIService.AccessToken, IsInClient);

            if (Profile.Success && Profile.Data.Stores.Count > 0)
            {
                StoreList = Profile.Data.Stores.Select(m => new StoreViewModel(m)).ToList();

                if (Profile.Data.DefaultStoreId != "" && StoreList.Any(m => m.StoreId == Profile.Data.DefaultStoreId))
                {
                    SelectedStore = StoreList.Where(m => m.StoreId == Profile.Data.DefaultStoreId).First();
                }
                else
                {
                    SelectedStore = StoreList.FirstOrDefault();
                    // Saving the first store as the default means the next load finds it in
                    // DefaultStoreId.
                    await UserService.SetDefaultStoreAsync(UIService.AccessToken, SelectedStore.StoreId);
                }
            }
            else
            {
                if (Profile.Success)
                {
                    SelectedStore = null;
                }
                else
                {
                    SelectedStore = new StoreViewModel(new StoreContract()
                    {
                        StoreId = "-",
                        StoreName = "Error : GetStores"
                    });
                }
            }

            // A new empty list replaces the old requests, so a failed or empty profile leaves no
            // stale requests behind.
            Requests = new List<RequestContract>();

            if (Profile.Success && Profile.Data.Requests.Count > 0)
            {
                Requests = Profile.Data.Requests;
            }

            // Only UIService is updated here; this layout's own fields change when SetStores runs,
            // through the callback registered at startup or an explicit call.
            UIService.SetStores(StoreList, SelectedStore);
            UIService.SetRequests(Requests);
        }
        
        /// <summary>
        /// Asks for access to UnauthorizeStore, which ShowUnauthorize(store) set.
        /// IsStoreRequestPending turns true only on success, so after a failed request the dialog
        /// still offers to send one.
        /// </summary>
        private async void SubmitRequestUnauthorize()
        {
            IsBusy = true;
            StateHasChanged();

            var Response = await UserService.RequestPermissionStoreAsync(UIService.AccessToken, UnauthorizeStore.StoreId);

            IsBusy = false;
            if (Response.Success)
            { IsStoreRequestPending = true; }
            StateHasChanged();
        }
        /// <summary>
        /// The selection changes locally before the server call. The user id comes from
        /// UIService.Context and the in-client flag from UIService.LIFF. UIService is then told the
        /// new selection.
        /// </summary>
        private async void JoinStoreAsync(FenreTix.ViewModel.StoreViewModel store)
        {
            var context = UIService.Context;
            bool IsInClient = UIService.LIFF.IsInClient;

            StoreSelected = store;

            await UserService.SetDefaultStoreAsync(UIService.AccessToken, StoreSelected.StoreId, context.UserId, IsInClient);

            UIService.SetStores(StoreSelected);
        }
    }

}
