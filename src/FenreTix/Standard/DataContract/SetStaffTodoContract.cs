/*
 * Request payload that maps an access token, store id, numeric id, staff name and two timestamps
 * to camelCase JSON names.
 */
using System.Text.Json.Serialization;

namespace FenreTix.Standard.DataContract
{
    public class SetStaffTodoContract
    {
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; } = default!;
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; } = default!;
        [JsonPropertyName("id")]
        public int Id { get; set; } = default!;
        [JsonPropertyName("staffName")]
        public string StaffName { get; set; } = default!;
        [JsonPropertyName("dateUTC")]
        public DateTime DateUTC { get; set; }
        /// <summary>
        /// A second timestamp under its own JSON name, and nothing here derives it from DateUTC.
        /// </summary>
        [JsonPropertyName("dateUTC_TH")]
        public DateTime DateUTC_TH { get; set; }
    }
}
