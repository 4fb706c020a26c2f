using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// เพิ่มรายการสต็อก
    /// </summary>
    public class AddStockContract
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
        /// รายการสต็อก
        /// </summary>
        [JsonPropertyName("stock")]
        public CreateOrUpdateStockContract Stock { get; set; }
    }
}
