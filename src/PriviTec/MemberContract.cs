using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// สมาชิกของสาขา
    /// </summary>
    public class MemberContract
    {
        /// <summary>
        /// สร้างใหม่
        /// </summary>
        public MemberContract() { }

        /// <summary>
        /// สร้างสำเนา
        /// </summary>
        public MemberContract(MemberContract Member)
        {
            UserId = Member.UserId;
            DisplayName = Member.DisplayName;
            Role = Member.Role;
            ImageUrl = Member.ImageUrl;
            NickName = Member.NickName;
        }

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
        /// บทบาท (Owner, StoreRightsHolder, Member)
        /// </summary>
        [JsonPropertyName("role")]
        public string Role { get; set; }

        /// <summary>
        /// รูปสมาชิก
        /// </summary>
        [JsonPropertyName("imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// ชื่อเล่น
        /// </summary>
        [JsonPropertyName("nickName")]
        public string NickName { get; set; }
    }
}
