using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ข้อมูลสร้าง/แก้ไขรายการสต็อก
    /// </summary>
    public class CreateOrUpdateStockContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// ชื่อ
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// ร้านที่ซื้อ
        /// </summary>
        [JsonPropertyName("store")]
        public string Store { get; set; }

        /// <summary>
        /// หน่วย
        /// </summary>
        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        /// <summary>
        /// หมวดหมู่
        /// </summary>
        [JsonPropertyName("groupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// จำนวนขั้นต่ำ
        /// </summary>
        [JsonPropertyName("minimumStock")]
        public double MinimumStock { get; set; }

        /// <summary>
        /// จำนวนคงเหลือ
        /// </summary>
        [JsonPropertyName("numberStock")]
        public double NumberStock { get; set; }

        /// <summary>
        /// จำนวนที่เพิ่มต่อครั้ง
        /// </summary>
        [JsonPropertyName("incrementalStock")]
        public double IncrementalStock { get; set; }

        /// <summary>
        /// ลำดับ
        /// </summary>
        [JsonPropertyName("order")]
        public int Order { get; set; }

        /// <summary>
        /// ชนิดรูป
        /// </summary>
        [JsonPropertyName("imageContentType")]
        public string ImageContentType { get; set; }

        /// <summary>
        /// ข้อมูลรูป (JSON เป็น base64)
        /// </summary>
        [JsonPropertyName("imageBytesBase64")]
        public byte[] ImageBytesBase64 { get; set; }

        /// <summary>
        /// ที่อยู่รูป
        /// </summary>
        [JsonPropertyName("imageSrc")]
        public string ImageSrc { get; set; }

        /// <summary>
        /// เปลี่ยนรูปหรือไม่
        /// </summary>
        [JsonPropertyName("isUpdateImage")]
        public bool IsUpdateImage { get; set; }
    }
}
