/*
 * Wraps a string value for JSON, and its edit-state fields stay out of serialized output.
 */
using System.Text.Json.Serialization;

namespace FenreTix.Service
{
    public class Item
    {
        public const string ItemTypeName = ":Item:";

        [JsonIgnore]
        public bool IsUpdating { get; set; }
        [JsonIgnore]
        public string NewValue { get; set; } = default!;

        public string Value { get; set; } = default!;
    }
}
