using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// แก้ไขสมาชิก
    /// </summary>
    public class UpdateMemberContract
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
        /// สมาชิก
        /// </summary>
        [JsonPropertyName("member")]
        public MemberContract Member { get; set; }
    }
}
