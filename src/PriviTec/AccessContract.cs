using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ผลลัพธ์พร้อมค่า
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AccessContract<T> : AccessContract
    {
        /// <summary>
        /// ค่า
        /// </summary>
        [JsonPropertyName("value")]
        public T Value { get; set; }
    }
}
