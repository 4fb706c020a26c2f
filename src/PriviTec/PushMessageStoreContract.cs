using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ส่งข้อความเริ่มต้นสาขา
    /// </summary>
    public class PushMessageStoreContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// รหัสผู้รับ
        /// </summary>
        [JsonPropertyName("targetId")]
        public string TargetId { get; set; }

        /// <summary>
        /// รหัสสาขา
        /// </summary>
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; }
    }
}
