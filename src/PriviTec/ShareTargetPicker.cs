/*
 * Maps JSON "permission" and "minVer" fields to typed properties.
 */
namespace PriviTec;

using System.Text.Json.Serialization;

public class ShareTargetPicker
{
    [JsonPropertyName("permission")]
    public bool Permission { get; set; }

    [JsonPropertyName("minVer")]
    public string MinVer { get; set; }
}
