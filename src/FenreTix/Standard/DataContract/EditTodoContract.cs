using PriviTec;
using System.Text.Json.Serialization;

namespace FenreTix.Standard.DataContract
{
    /// <summary>
    /// Edits a todo of a store.
    /// </summary>
    public class EditTodoContract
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
        /// The new values.
        /// </summary>
        [JsonPropertyName("todo")]
        public CreateOrUpdateTodoContract Todo { get; set; } = default!;
    }
}
