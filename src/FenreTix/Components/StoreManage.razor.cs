/*
 * Holds what a store management view works with: the cascading store state and busy flag, a
 * selected store, and injected services for UI, users, configuration, JS interop and HTTP.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using PriviTec;
using FenreTix.Service;
using FenreTix.ViewModel;

namespace FenreTix.Components
{
    public class StoreManage : ComponentBase
    {
        [CascadingParameter]
        public StateStore StoreState { get; set; } = default!;
        [CascadingParameter]
        public bool IsBusy { get; set; } = default!;

        /// <summary>
        /// Declared non-null, but it holds null until something assigns it.
        /// </summary>
        private StoreViewModel StoreSelected = default!;

        [Inject]
        private IUIService UIService { get; set; } = default!;
        [Inject]
        private IUserService UserService { get; set; } = default!;
        [Inject]
        private IConfiguration Configuration { get; set; } = default!;
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject]
        private HttpClient HttpClient { get; set; } = default!;
    }
}
