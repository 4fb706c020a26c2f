/*
 * Header component that, while initializing, awaits LIFF_LoginAsync on the JS runtime with the
 * current page URI, and receives the store state and busy flag as cascading values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using FenreTix.Service;

namespace FenreTix.Components
{
    public class Header : ComponentBase
    {
        [CascadingParameter]
        public StateStore StoreState { get; set; } = default!;
        [CascadingParameter]
        public bool IsBusy { get; set; } = default!;

        [Inject]
        private IUIService UIService { get; set; } = default!;
        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;

        protected async override Task OnInitializedAsync()
        {
            // Runs once per component instance, and a first render can happen before this await
            // finishes.
            await JSRuntime.LIFF_LoginAsync(NavigationManager.Uri);
        }
    }
}
