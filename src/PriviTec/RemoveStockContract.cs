using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ลบรายการสต็อก
    /// </summary>
    public class RemoveStockContract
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
    }
}
