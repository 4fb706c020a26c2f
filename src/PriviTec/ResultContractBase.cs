using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ผลลัพธ์
    /// </summary>
    public class ResultContract
    {
        /// <summary>
        /// สำเร็จหรือไม่
        /// </summary>
        [JsonPropertyName("success")]
        public bool Success { get; set; }

        /// <summary>
        /// ข้อความผิดพลาด (รหัสข้อผิดพลาดของเซิร์ฟเวอร์ขึ้นต้น)
        /// </summary>
        [JsonPropertyName("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
