using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// อุปกรณ์ลงเวลาของสาขา
    /// </summary>
    public class DeviceContract
    {
        /// <summary>
        /// สร้างใหม่
        /// </summary>
        public DeviceContract() { }

        /// <summary>
        /// สร้างสำเนา
        /// </summary>
        public DeviceContract(DeviceContract Device)
        {
            DeviceId = Device.DeviceId;
            DeviceName = Device.DeviceName;
            AccessToken = Device.AccessToken;
        }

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

        /// <summary>
        /// รหัสจาก QR ของอุปกรณ์
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }
    }
}
