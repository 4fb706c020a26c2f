using System.Text.Json;
using System.Text.Json.Serialization;
using FenreTix.ViewModel;

namespace FenreTix.Service
{
    [JsonSerializable(typeof(StockViewModel))]
    public partial class StockContext : JsonSerializerContext
    {
    }
}
