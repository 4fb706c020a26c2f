using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ขอข้อมูลสาขา
    /// </summary>
    public class GetStoreContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// รหัสสาขา
        /// </summary>
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; }
    }
}
