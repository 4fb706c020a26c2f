using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ตั้งจำนวนคงเหลือ
    /// </summary>
    public class SetStockNumberContract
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
        /// จำนวนคงเหลือ
        /// </summary>
        [JsonPropertyName("stockNumber")]
        public double StockNumber { get; set; }
    }
}
