using System.Text.Json.Serialization;

namespace FenreTix.Standard.DataContract
{
    /// <summary>
    /// Removes a todo from a store.
    /// </summary>
    public class RemoveTodoContract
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
    }
}
