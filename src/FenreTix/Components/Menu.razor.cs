/*
 * Menu component that receives the store id as a cascading value and sets up link handling in
 * JavaScript.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace FenreTix.Components
{
    public partial class Menu : ComponentBase
    {
        [CascadingParameter]
        public string StoreId { get; set; } = default!;
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // The handler is set up once, after the menu's markup exists in the DOM.
            if (firstRender)
            {
                await JSRuntime.InvokeVoidAsync("navLinkHandlerInitialize");
            }
        }
    }
}
