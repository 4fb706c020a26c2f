using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// อนุมัติ/ปฏิเสธคำขอ
    /// </summary>
    public class PermissionContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// รหัสคำขอ
        /// </summary>
        [JsonPropertyName("requestId")]
        public int RequestId { get; set; }
    }
}
