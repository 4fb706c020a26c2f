using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// คำขอเข้าร่วมสาขา
    /// </summary>
    public class RequestContract
    {
        /// <summary>
        /// รหัสคำขอ
        /// </summary>
        [JsonPropertyName("requestId")]
        public int RequestId { get; set; }

        /// <summary>
        /// รหัสสาขา
        /// </summary>
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; }

        /// <summary>
        /// ชื่อสาขา
        /// </summary>
        [JsonPropertyName("storeName")]
        public string StoreName { get; set; }

        /// <summary>
        /// รหัสผู้ขอ
        /// </summary>
        [JsonPropertyName("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// ชื่อผู้ขอ
        /// </summary>
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// รูปผู้ขอ
        /// </summary>
        [JsonPropertyName("pictureUrl")]
        public string PictureUrl { get; set; }
    }
}
