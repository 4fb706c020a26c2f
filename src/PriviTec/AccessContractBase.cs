using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// รหัสเข้าใช้งาน
    /// </summary>
    public class AccessContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// เปิดในแอป LINE หรือไม่
        /// </summary>
        [JsonPropertyName("isInClient")]
        public bool IsInClient { get; set; }
    }
}
