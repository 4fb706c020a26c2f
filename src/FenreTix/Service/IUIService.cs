/*
 * Defines the shared UI state and the callback wiring that Blazor components use to signal one
 * another. An implementation exposes the LIFF access token, profile, context, store list, selected
 * store and pending requests. Each UI action is a pair: an Initialization method that takes a
 * delegate, and a trigger method whose parameters match it, such as
 * InitializationUIShowCreate(Action<bool>) with UIShowCreate(bool).
 */
using PriviTec;
using FenreTix.ViewModel;

namespace FenreTix.Service
{
    public interface IUIService
    {
        Task InitializationAsync();
        string AccessToken { get; }
        LiffViewModel LIFF { get; }
        UserProfile Profile { get; }
        Context Context { get; }
        bool IsUtouOrExternal { get; }
        bool IsUtou { get; }
        List<StoreViewModel> Stores { get; }
        StoreViewModel StoreSelected { get; }
        /// <summary>
        /// This overload replaces both the list and the selection, while the single-argument
        /// overload below changes only the selection.
        /// </summary>
        void SetStores(List<StoreViewModel> Stores, StoreViewModel StoreSelected);
        void InitializationStoreSelectChanged(Action ExecutionStoreSelectChanged);
        void SetStores(StoreViewModel StoreSelected);
        List<RequestContract> Requests { get; }
        void SetRequests(List<RequestContract> Requests);
        void InitializationLayoutInit(Action<string> ExecutionInit);
        void LayoutInit(string StoreId);
        void InitializationUISetupStore(Action<string> ExecutionUISetupStore);
        void UISetupStore(string SenderId);
        void InitializationUIShowStore(Action ExecutionUIShowStore);
        void UIShowStore();
        void InitializationUIShowCreate(Action<bool> ExecutionUIShowCreate);
        void UIShowCreate(bool IsBackClose = false);
        void InitializationUIShowNotFound(Action ExecutionUIShowNotFound);
        void UIShowNotFound();
        /// <summary>
        /// The parameterless UIShowUnauthorizeStore is the trigger for this registration, even
        /// though the names differ; the StoreContract overload pairs with
        /// InitializationUIUnauthorizeStore.
        /// </summary>
        void InitializationUIUnauthorize(Action ExecutionUIUnauthorizeStore);
        void UIShowUnauthorizeStore();
        void InitializationUIUnauthorizeStore(Action<StoreContract> ExecutionUIShowUnauthorizeStore);
        void UIShowUnauthorizeStore(StoreContract Store);
        void InitializationUIUnauthorizeStorePending(Action<StoreContract> ExecutionUIShowUnauthorizeStore);
        void UIShowUnauthorizeStorePending(StoreContract Store);
    }
    /// <summary>
    /// Values take implicit integers by declaration order, so LoadWait is 0 and the default, and
    /// LoadCompleted is 3.
    /// </summary>
    public enum StateLiff
    {
        LoadWait,
        Loading,
        ServiceInitCompleted,
        LoadCompleted,
    }
    /// <summary>
    /// LoadWait is 0 and LoadCompleted_NoStore is 5, so inserting a member shifts every later
    /// value.
    /// </summary>
    public enum StateStore
    {
        LoadWait,
        Loading,
        LoadCompleted,
        LoadCompleted_Authorized,
        LoadCompleted_Unauthorized,
        LoadCompleted_NoStore,
    }
}
