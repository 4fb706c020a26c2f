using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ลูกค้าเช็คอินด้วย QRCode
    /// </summary>
    public class CheckInContract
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
        /// รหัสคิว
        /// </summary>
        [JsonPropertyName("qRCode")]
        public string QRCode { get; set; }

        /// <summary>
        /// จำนวนคิวที่แสดงกลับไป
        /// </summary>
        [JsonPropertyName("numberHistories")]
        public int NumberHistories { get; set; }
    }
}
