using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// รายการสต็อก
    /// </summary>
    public class StockContract
    {
        /// <summary>
        /// รหัส
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// ลำดับ
        /// </summary>
        [JsonPropertyName("order")]
        public int Order { get; set; }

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
        /// หน่วย
        /// </summary>
        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        /// <summary>
        /// ร้านที่ซื้อ
        /// </summary>
        [JsonPropertyName("dealerName")]
        public string DealerName { get; set; }

        /// <summary>
        /// จำนวนขั้นต่ำ
        /// </summary>
        [JsonPropertyName("minimumBoundary")]
        public double MinimumBoundary { get; set; }

        /// <summary>
        /// จำนวนคงเหลือ
        /// </summary>
        [JsonPropertyName("numberStock")]
        public double NumberStock { get; set; }

        /// <summary>
        /// จำนวนที่เพิ่มต่อครั้ง
        /// </summary>
        [JsonPropertyName("incremental")]
        public double Incremental { get; set; }

        /// <summary>
        /// ตรวจแล้วหรือไม่
        /// </summary>
        [JsonPropertyName("isCheck")]
        public bool IsCheck { get; set; }

        /// <summary>
        /// ลบแล้วหรือไม่
        /// </summary>
        [JsonPropertyName("isRemove")]
        public bool IsRemove { get; set; }

        /// <summary>
        /// ชนิดรูป
        /// </summary>
        [JsonPropertyName("imageContentType")]
        public string ImageContentType { get; set; }
    }
}
