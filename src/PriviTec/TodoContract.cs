using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// รายการตรวจ
    /// </summary>
    public class TodoContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// รหัสสาขา
        /// </summary>
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; }

        /// <summary>
        /// หมวดหมู่
        /// </summary>
        [JsonPropertyName("groupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// ชื่อ
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// ชื่อพนักงาน
        /// </summary>
        [JsonPropertyName("staffName")]
        public string StaffName { get; set; }

        /// <summary>
        /// วันที่สร้าง (UTC)
        /// </summary>
        [JsonPropertyName("createDateUtc")]
        public DateTime CreateDateUtc { get; set; }

        /// <summary>
        /// เสร็จแล้วหรือไม่
        /// </summary>
        [JsonPropertyName("isCompleted")]
        public bool IsCompleted { get; set; }

        /// <summary>
        /// ลบแล้วหรือไม่
        /// </summary>
        [JsonPropertyName("isRemove")]
        public bool IsRemove { get; set; }
    }
}
