using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// บันทึกเข้า/ออกงาน
    /// </summary>
    public class WorkHistoryLogContract
    {
        /// <summary>
        /// เข้างานหรือไม่
        /// </summary>
        [JsonPropertyName("isCheckIn")]
        public bool IsCheckIn { get; set; }

        /// <summary>
        /// เวลาที่บันทึก (UTC)
        /// </summary>
        [JsonPropertyName("logDateTime")]
        public DateTime LogDateTime { get; set; }

        /// <summary>
        /// เวลาเข้างาน (UTC)
        /// </summary>
        [JsonPropertyName("checkInTime")]
        public DateTime CheckInTime { get; set; }

        /// <summary>
        /// เวลาออกงาน (UTC)
        /// </summary>
        [JsonPropertyName("checkOutTime")]
        public DateTime CheckOutTime { get; set; }

        /// <summary>
        /// รหัสผู้ใช้งาน
        /// </summary>
        [JsonPropertyName("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// ชื่อเล่น
        /// </summary>
        [JsonPropertyName("nickName")]
        public string NickName { get; set; }

        /// <summary>
        /// ชื่อที่แสดง
        /// </summary>
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// รูปที่แสดง
        /// </summary>
        [JsonPropertyName("displayImage")]
        public string DisplayImage { get; set; }
    }
}
