using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ตั้งค่าตรวจรายการสต็อก
    /// </summary>
    public class SetCheckStockContract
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
        /// ตรวจแล้วหรือไม่
        /// </summary>
        [JsonPropertyName("isChecked")]
        public bool IsChecked { get; set; }
    }
}
