using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ขอประวัติการทำงาน
    /// </summary>
    public class GetWorkHistoriesContract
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
        /// เวลาเริ่ม
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// เวลาสิ้นสุด
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// จำนวนรายการ
        /// </summary>
        [JsonPropertyName("number")]
        public int Number { get; set; }
    }
}
