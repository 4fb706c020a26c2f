using System.Text.Json;
using System.Text.Json.Serialization;

namespace FenreTix.Service
{
    [JsonSerializable(typeof(Item))]
    public partial class ItemContext : JsonSerializerContext
    {

    }
}
