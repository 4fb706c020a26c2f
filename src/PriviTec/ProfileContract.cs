using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ข้อมูลผู้ใช้งาน
    /// </summary>
    public class ProfileContract
    {
        /// <summary>
        /// รายการสาขา
        /// </summary>
        [JsonPropertyName("stores")]
        public List<StoreContract> Stores { get; set; }

        /// <summary>
        /// รหัสสาขาเริ่มต้น
        /// </summary>
        [JsonPropertyName("defaultStoreId")]
        public string DefaultStoreId { get; set; }

        /// <summary>
        /// รหัสผู้ใช้งาน
        /// </summary>
        [JsonPropertyName("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// รายการคำขอ
        /// </summary>
        [JsonPropertyName("requests")]
        public List<RequestContract> Requests { get; set; }
    }
}
