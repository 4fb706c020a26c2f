using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ข้อมูลสร้าง/แก้ไขรายการตรวจ
    /// </summary>
    public class CreateOrUpdateTodoContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// ชื่อ
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// หมวดหมู่
        /// </summary>
        [JsonPropertyName("groupName")]
        public string GroupName { get; set; }
    }
}
