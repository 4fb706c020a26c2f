/*
 * Lets Blazor code drive the LIFF SDK from C# by passing JS function names to IJSRuntime. Results
 * are deserialized into PriviTec types, or primitives for the simple checks.
 */
using Microsoft.JSInterop;
using PriviTec;

namespace FenreTix.Service
{
    /// <summary>
    /// Thin wrappers over the LIFF JavaScript SDK through JS interop; each call needs the global
    /// liff object on the page, and every method except LIFF_LoginAsync and LIFF_InitAsync expects LIFF_InitAsync
    /// to have completed first.
    /// </summary>
    public static class LIFFv2Extension
    {
        /// <summary>
        /// Holds the login and in-client flags together as one object.
        /// </summary>
        public class LiffContract
        {
            public bool IsLogin { get; set; }
            public bool IsInClient { get; set; }
        }
        /// <summary>
        /// The anonymous object is serialized to JSON as {redirectUri: ...}, so the lowercase
        /// property name is the key liff.login reads.
        /// </summary>
        public static async Task LIFF_LoginAsync(this IJSRuntime JSRuntime, string redirectUri)
        {
            await JSRuntime.InvokeVoidAsync("liff.login", new { redirectUri = redirectUri });
        }
        /// <summary>
        /// Logout is awaited before the reload, so the session is cleared before the page restarts;
        /// the reload also discards all in-memory Blazor state.
        /// </summary>
        public static async Task LIFF_LogoutAsync(this IJSRuntime JSRuntime)
        {
            await JSRuntime.InvokeVoidAsync("liff.logout");
            await JSRuntime.InvokeVoidAsync("window.location.reload");
        }
        public static async Task<bool> LIFF_IsLoggedInAsync(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<bool>("liff.isLoggedIn");
        }
        public static async Task<bool> LIFF_IsInClientAsync(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<bool>("liff.isInClient");
        }
        /// <summary>
        /// As with login, the member name liffId becomes the JSON key, so renaming the C# property
        /// would change the options the SDK sees.
        /// </summary>
        public static async Task LIFF_InitAsync(this IJSRuntime JSRuntime, string LiffId)
        {
            await JSRuntime.InvokeVoidAsync("liff.init", new { liffId = LiffId });
        }
        public static async Task<string> LIFF_GetAccessTokenAsync(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<string>("liff.getAccessToken");
        }
        public static async Task<string> LIFF_GetOSAsync(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<string>("liff.getOS");
        }
        /// <summary>
        /// The returned JS object is deserialized into UserProfile, so its property names must
        /// match the SDK's JSON fields.
        /// </summary>
        public static async Task<UserProfile> LIFF_GetProfileAsync(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<UserProfile>("liff.getProfile");
        }
        public static async Task<Context> LIFF_GetContextAsync(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<Context>("liff.getContext");
        }
        public static async Task<ResultScanCode> LIFF_ScanCodeV2Async(this IJSRuntime JSRuntime)
        {
            return await JSRuntime.InvokeAsync<ResultScanCode>("liff.scanCodeV2");
        }
        public static async Task LIFF_CloseWindowAsync(this IJSRuntime JSRuntime)
        {
            await JSRuntime.InvokeVoidAsync("liff.closeWindow");
        }
        /// <summary>
        /// Calls sendLiffMessage rather than a liff member, so the host page must define that
        /// global function; the bool is whatever it returns.
        /// </summary>
        public static async Task<bool> LIFF_SendMessagesAsync(this IJSRuntime JSRuntime, string Text)
        {
            return await JSRuntime.InvokeAsync<bool>("sendLiffMessage", Text);
        }
    }
}
