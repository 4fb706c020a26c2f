using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// แก้ไขรายการสต็อก
    /// </summary>
    public class EditStockContract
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
        /// รหัสรายการ
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// รายการสต็อก
        /// </summary>
        [JsonPropertyName("stock")]
        public CreateOrUpdateStockContract Stock { get; set; }
    }
}
