/*
 * Page at /Dev that starts the layout once after its first render and handles LIFF login and
 * logout through JavaScript interop. Logout takes two steps. OnLogOut asks whether the page runs
 * inside the client and sets one of two flags. HandleLogout clears both flags and then logs out,
 * while Close only clears them.
 */
using PriviTec;
using FenreTix.Layout;
using FenreTix.Service;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Text.Json;


namespace FenreTix.Pages;
[Layout(typeof(LeanLayout))]
[Route("/Dev")]
public partial class Dev : ComponentBase
{
    [Inject] private IUIService UIService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Parameter] public string StoreId { get; set; }
    [CascadingParameter] public StateLiff LiffState { get; set; }

    private string DisplayName;
    private StateLiff _state;

    private bool IsShowLogoutConfirm;
    private bool IsShowLogoutWarning;

    /// <summary>
    /// Starts the layout (LIFF, profile, stores) on the first render, as Stock does.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        // firstRender is true once per component instance, so later re-renders don't restart the
        // layout. StoreId has no route segment here, and null becomes an empty string.
        if (firstRender)
            UIService.LayoutInit(StoreId ?? "");
    }

    /// <summary>
    /// Hides the logout confirm and the in-client warning.
    /// </summary>
    private void Close()
    {
        IsShowLogoutConfirm = false;
        IsShowLogoutWarning = false;
    }

    private async void HandleLogin()
    {
        // The page's current absolute URI goes along with the login call.
        await LIFFv2Extension.LIFF_LoginAsync(JSRuntime, NavigationManager.Uri);
    }

    private async void HandleLogout()
    {
        // The flags are cleared before the await, so the dialogs hide even if logout is slow.
        Close();
        await LIFFv2Extension.LIFF_LogoutAsync(JSRuntime);
    }

    public async void OnLogOut()
    {
        if (!await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime))
        {
            IsShowLogoutConfirm = true;
        }
        else
        {
            IsShowLogoutWarning = true;
        }
        // Needed because the flags change after an await inside async void.
        StateHasChanged();
    }
}
