using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ข้อมูลโปรไฟล์ LINE (liff.getProfile)
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// รหัสผู้ใช้งาน
        /// </summary>
        [JsonPropertyName("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// ชื่อที่แสดง
        /// </summary>
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// รูปโปรไฟล์
        /// </summary>
        [JsonPropertyName("pictureUrl")]
        public string PictureUrl { get; set; }

        /// <summary>
        /// ข้อความสถานะ
        /// </summary>
        [JsonPropertyName("statusMessage")]
        public string StatusMessage { get; set; }
    }
}
