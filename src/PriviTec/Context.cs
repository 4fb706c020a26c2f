using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ข้อมูลบริบท LIFF (liff.getContext)
    /// </summary>
    public class Context
    {
        /// <summary>
        /// ประเภท (utou, group, room, external, none, square_chat)
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; }

        /// <summary>
        /// รหัสผู้ใช้งาน
        /// </summary>
        [JsonPropertyName("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// รหัสอุปกรณ์
        /// </summary>
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// ชื่ออุปกรณ์
        /// </summary>
        [JsonPropertyName("deviceName")]
        public string DeviceName { get; set; }
    }
}
