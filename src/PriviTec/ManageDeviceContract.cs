using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// เพิ่ม/แก้ไข/ลบอุปกรณ์
    /// </summary>
    public class ManageDeviceContract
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
        /// อุปกรณ์
        /// </summary>
        [JsonPropertyName("device")]
        public DeviceContract Device { get; set; }
    }
}
