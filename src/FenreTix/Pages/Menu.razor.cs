/*
 * Serves the store menu page: after the first render it sets up the layout for the store, then,
 * once the LIFF state reports load completed, calls the JavaScript InitWebflow function a single
 * time and re-renders. Login starts a LIFF login for the current address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.Layout;
using FenreTix.Service;
using FenreTix.ViewModel;

namespace FenreTix.Pages;

[Layout(typeof(LeanLayout))]
[Route("/menu")]
[Route("/{StoreId}/menu")]
public partial class Menu : ComponentBase {
    // Properties from setter
    [Parameter]
    public string StoreId { get; set; }


    [CascadingParameter]
    public StateLiff LiffState { get; set; }


    [CascadingParameter]
    public StateStore StoreState { get; set; }


    // Injected services
    [Inject]
    private IUIService UIService { get; set; }


    [Inject]
    private NavigationManager NavigationManager { get; set; }


    [Inject]
    private IJSRuntime JSRuntime { get; set; }


    // Fields
    private bool IsShowBackDrop = false;


    private List<MenuViewModel> Menus = new();


    private bool IsInitWebflow = false;
    private bool IsPassFirstRender = false;


    /// <inheritdoc />
    protected override async void OnAfterRender(bool firstRender) {
        if (firstRender) {
            // A missing StoreId is passed as an empty string.
            UIService.LayoutInit(StoreId ?? "");
            IsPassFirstRender = true;
        }

        // Checked on every render, so a LiffState that completes later is still picked up.
        if (IsPassFirstRender && LiffState == StateLiff.LoadCompleted && !IsInitWebflow) {
            // Set before the await so overlapping renders cannot start a second call.
            IsInitWebflow = true;
            await JSRuntime.InvokeVoidAsync("InitWebflow", 0);
            // The re-render runs OnAfterRender again, but the flag keeps InitWebflow from
            // repeating.
            StateHasChanged();
        }
    }


    public async void Login() {
        await JSRuntime.LIFF_LoginAsync(NavigationManager.Uri);
    }
}
