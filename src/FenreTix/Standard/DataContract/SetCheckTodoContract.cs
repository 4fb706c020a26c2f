using System.Text.Json.Serialization;

namespace FenreTix.Standard.DataContract
{
    /// <summary>
    /// Ticks or unticks a todo for one day.
    /// </summary>
    public class SetCheckTodoContract
    {
        /// <summary>
        /// The access token.
        /// </summary>
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; } = default!;

        /// <summary>
        /// The store id.
        /// </summary>
        [JsonPropertyName("storeId")]
        public string StoreId { get; set; } = default!;

        /// <summary>
        /// The todo id.
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Whether the todo is done.
        /// </summary>
        [JsonPropertyName("isChecked")]
        public bool IsChecked { get; set; }

        /// <summary>
        /// The day (UTC).
        /// </summary>
        [JsonPropertyName("dateUTC")]
        public DateTime DateUTC { get; set; }

        /// <summary>
        /// The same day shifted by seven hours.
        /// </summary>
        [JsonPropertyName("dateUTC_TH")]
        public DateTime DateUTC_TH { get; set; }
    }
}
