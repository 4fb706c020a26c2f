/*
 * Wraps a ShareTargetPicker value for JSON under the key "shareTargetPicker".
 */
using System.Text.Json.Serialization;

namespace PriviTec;

public class Availability
{
    private ShareTargetPicker _shareTargetPicker;

    [JsonPropertyName("shareTargetPicker")]
    public ShareTargetPicker ShareTargetPicker { get => _shareTargetPicker; set => _shareTargetPicker = value; }
}
