/*
 * Declares the user- and store-level operations, each authorized by the access token passed first.
 * Results come wrapped in ResultContract, the generic form when data is returned. The interface
 * covers profile, default store, staff names, check-in, store CRUD, permission requests, members
 * and devices.
 */
namespace PriviTec
{
    public interface IUserService
    {
        Task<ResultContract<ProfileContract>> GetProfileAsync(string AccessToken);
        /// <summary>
        /// This overload and the four-argument SetDefaultStoreAsync add an IsInClient flag, letting
        /// callers pass whether the page runs inside the LINE client.
        /// </summary>
        Task<ResultContract<ProfileContract>> GetProfileAsync(string AccessToken, bool IsInClient);
        /// <summary>
        /// Number defaults to 7, so callers that omit it ask for seven history entries.
        /// </summary>
        Task<ResultContract<List<WorkHistoryContract>>> GetWorkHistoriesAsync(string AccessToken,string StoreId, int Number = 7);
        Task<ResultContract<List<WorkHistoryContract>>> GetWorkStoreHistoriesAsync(string AccessToken, string StoreId, int Number = 7);
        Task<ResultContract<List<WorkHistoryContract>>> GetWorkHistoryRangesAsync(string AccessToken, string StoreId, DateTime StartTime, DateTime EndTime);
        Task<ResultContract> SetDefaultStoreAsync(string AccessToken, string StoreId);
        Task<ResultContract> SetDefaultStoreAsync(string AccessToken, string StoreId, string ContextUserId,bool IsInClient);
        Task<ResultContract<List<string>>> GetStaffsAsync(string AccessToken, string StoreId);
        Task<ResultContract> SetStaffsAsync(string AccessToken, string StoreId, List<string> Staffs);
        /// <summary>
        /// Checks in with a scanned QR code string and returns the updated history, seven entries
        /// unless NumberHistories says otherwise.
        /// </summary>
        Task<ResultContract<List<WorkHistoryContract>>> CheckInAsync(string AccessToken, string StoreId, string QRCode, int NumberHistories = 7);
        Task<ResultContract> CreateStoreAsync(string AccessToken, string StoreId, StoreContract Store);
        Task<ResultContract> UpdateStoreAsync(string AccessToken, string StoreId, StoreContract Store);
        Task<ResultContract> DeleteStoreAsync(string AccessToken, string StoreId);
        Task<ResultContract<StoreContract>> GetStoreAsync(string AccessToken, string StoreId);
        Task<ResultContract> RequestPermissionStoreAsync(string AccessToken, string StoreId);
        /// <summary>
        /// Requests are confirmed or denied by integer RequestId rather than by store, so one
        /// request is targeted at a time.
        /// </summary>
        Task<ResultContract> RequestPermissionConfirmAsync(string AccessToken, int RequestId);
        Task<ResultContract> RequestPermissionDeniedAsync(string AccessToken, int RequestId);
        Task<ResultContract> RemoveMemberFromStoreAsync(string AccessToken, string StoreId, string UserId);
        Task<ResultContract> PushMessageStartAsync(string AccessToken, string TargetId, string StoreId);
        Task<ResultContract> UpdateMemberAsync(string AccessToken, string StoreId, MemberContract Member);
        Task<ResultContract> AddOrUpdateDeviceAsync(string AccessToken, string StoreId, DeviceContract Device);
        Task<ResultContract> RemoveDeviceAsync(string AccessToken, string StoreId, DeviceContract Device);
    }
}
