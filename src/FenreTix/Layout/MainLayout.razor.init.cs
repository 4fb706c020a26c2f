using Microsoft.JSInterop;
using FenreTix.Service;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {
        /// <summary>
        /// Runs only after the first render, since LIFF setup needs JS interop. Stores are loaded
        /// only for logged-in LIFF users. The UI callbacks are registered first, either way, so
        /// UIService can open the dialogs even when the load fails. Failures clear the busy state,
        /// are logged to the browser console and a render still follows.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                UIService.InitializationUISetupStore(ShowSetup);
                UIService.InitializationUIShowStore(ShowStore);
                UIService.InitializationUIShowCreate(ShowCreate);
                UIService.InitializationUIShowNotFound(ShowNotFound);
                UIService.InitializationUIUnauthorize(ShowUnauthorize);
                UIService.InitializationUIUnauthorizeStore(ShowUnauthorize);
                UIService.InitializationUIUnauthorizeStorePending(ShowUnauthorizePending);

                try
                {
                    await UIService.InitializationAsync();
                    LiffState = StateLiff.LoadCompleted;
                    IsBusy = true;
                    StateHasChanged();

                    if (UIService.LIFF != null)
                    {
                        if (UIService.LIFF.IsLogin)
                        {
                            // Registered before the first load, so the first and later store changes
                            // in UIService reread the lists through SetStores.
                            UIService.InitializationStoreSelectChanged(SetStores);
                            await LoadStoreProfileRequestAsync();
                        }
                    }

                    StoreState = StateStore.LoadCompleted;
                    StoreStateChanged();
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
        }
    }
}
