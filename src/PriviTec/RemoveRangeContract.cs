using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ยกเลิก ตารางการตรวจคิวประจำสาขา
    /// </summary>
    public class RemoveRangeContract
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
        /// วัน
        /// </summary>
        [JsonPropertyName("dayOfWeek")]
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// ลำดับ
        /// </summary>
        [JsonPropertyName("orderId")]
        public int OrderId { get; set; }
    }
}
