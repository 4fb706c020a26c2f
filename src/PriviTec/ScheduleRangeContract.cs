using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ช่วงเวลาในตารางงาน
    /// </summary>
    public class ScheduleRangeContract
    {
        /// <summary>
        /// ลำดับ
        /// </summary>
        [JsonPropertyName("orderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// เวลาเริ่ม (UTC)
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// เวลาสิ้นสุด (UTC)
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// ชื่อพนักงาน
        /// </summary>
        [JsonPropertyName("staffName")]
        public string StaffName { get; set; }
    }
}
