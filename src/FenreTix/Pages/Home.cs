/*
 * Entry page at "/" or "/{StoreId}" that starts the layout with the store from the URL after the
 * first render and handles LIFF login and logout. OnLogOut picks a flag depending on whether the
 * page runs inside the client. HandleLogout clears both flags before logging out, and Close clears
 * them without logging out.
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
[Route("/")]
[Route("/{StoreId}")]
public partial class Home : ComponentBase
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
        // Runs once per instance. At "/" StoreId is null, so LayoutInit gets an empty string. At
        // "/abc" it gets "abc".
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
        await LIFFv2Extension.LIFF_LoginAsync(JSRuntime, NavigationManager.Uri);
    }

    private async void HandleLogout()
    {
        // The dialogs close before the logout await begins.
        Close();
        await LIFFv2Extension.LIFF_LogoutAsync(JSRuntime);
    }

    public async void OnLogOut()
    {
        // Outside the client the confirm flag is raised, and inside it the warning flag is raised.
        if (!await LIFFv2Extension.LIFF_IsInClientAsync(JSRuntime))
        {
            IsShowLogoutConfirm = true;
        }
        else
        {
            IsShowLogoutWarning = true;
        }
        // An explicit render is needed because the flag was set after an await.
        StateHasChanged();
    }
}
