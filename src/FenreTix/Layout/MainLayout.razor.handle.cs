/*
 * Answers a pending store permission request by confirming or denying it by request id. The
 * profile is then reloaded, so the request and store lists reflect the answer, and the busy flag
 * is set around both calls.
 */
using PriviTec;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {
        private async void OnSelectRequest(RequestContract request)
        {
            IsBusy = true;
            StateHasChanged();

            await UserService.RequestPermissionConfirmAsync(UIService.AccessToken, request.RequestId);

            await LoadStoreProfileRequestAsync();

            IsBusy = false;
            StateHasChanged();
        }

        private async void OnSelectReject(RequestContract request)
        {
            IsBusy = true;
            StateHasChanged();

            await UserService.RequestPermissionDeniedAsync(UIService.AccessToken, request.RequestId);

            await LoadStoreProfileRequestAsync();
            IsBusy = false;
            StateHasChanged();
        }
    }
}
