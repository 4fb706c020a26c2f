using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ลบสมาชิกออกจากสาขา
    /// </summary>
    public class RemoveMemberContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// รหัสสมาชิก
        /// </summary>
        [JsonPropertyName("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// รหัสสาขา
        /// </summary>
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; }
    }
}
