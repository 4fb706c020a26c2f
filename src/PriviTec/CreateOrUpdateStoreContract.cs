using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// สร้าง/แก้ไขสาขา
    /// </summary>
    public class CreateOrUpdateStoreContract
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

        /// <summary>
        /// สาขา
        /// </summary>
        [JsonPropertyName("store")]
        public StoreContract Store { get; set; }
    }
}
