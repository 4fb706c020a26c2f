using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ลบสาขา
    /// </summary>
    public class DeleteStoreContract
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
