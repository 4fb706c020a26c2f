using PriviTec;
using System.Text.Json.Serialization;

namespace FenreTix.Standard.DataContract
{
    /// <summary>
    /// Adds a todo to a store.
    /// </summary>
    public class AddTodoContract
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
        /// The todo to add.
        /// </summary>
        [JsonPropertyName("todo")]
        public CreateOrUpdateTodoContract Todo { get; set; } = default!;
    }
}
