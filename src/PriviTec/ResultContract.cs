/*
 * Adds a typed payload, serialized as "data", to the non-generic ResultContract.
 */
using System.Text.Json.Serialization;

namespace PriviTec
{
    public class ResultContract<T> : ResultContract
    {
        [JsonPropertyName("data")]
        public T Data { get; set; }
    }
}
