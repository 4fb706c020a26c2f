using System;
using System.Text.Json.Serialization;

namespace PriviTec
{
    /// <summary>
    /// ขอรับรายการตรวจคิว
    /// </summary>
    public class GetTodoContract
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
        /// วันที่ (UTC)
        /// </summary>
        [JsonPropertyName("dateUTC")]
        public DateTime DateUTC { get; set; }

        /// <summary>
        /// วันที่ (UTC_TH)
        /// </summary>
        [JsonPropertyName("dateUTC_TH")]
        public DateTime DateUTC_TH { get; set; }
    }
}
