using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// กำหนดข้อความ
    /// </summary>
    public class MessageContract
    {
        /// <summary>
        /// ข้อความ
        /// </summary>
        [JsonPropertyName("Message")]
        public string Message { get; set; }
    }
}
