using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// กำหนดเวลาของตารางการตรวจคิวประจำสาขา
    /// </summary>
    public class AddRangeContract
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
        /// เวลา
        /// </summary>
        [JsonPropertyName("range")]
        public ScheduleRangeContract Range { get; set; }
    }
}
