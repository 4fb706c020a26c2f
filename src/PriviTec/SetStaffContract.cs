using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// กำหนดพนักงานในช่วงเวลา
    /// </summary>
    public class SetStaffContract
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
        /// รหัสช่วงเวลา
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// ชื่อพนักงาน
        /// </summary>
        [JsonPropertyName("staffName")]
        public string StaffName { get; set; }
    }
}
