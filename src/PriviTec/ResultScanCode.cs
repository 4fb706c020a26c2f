/*
 * Scan result read from JSON, with "value" mapped to Value.
 */
using System.Text.Json.Serialization;

namespace PriviTec;

public class ResultScanCode
{
    [JsonPropertyName("value")]
    public string Value { get; set; }
}
