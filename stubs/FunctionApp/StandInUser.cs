// Stands in for the remote backend: the user an access token names. The LIFF stand-in (wwwroot/liff.js)
// issues tokens in the same format: "standin-" + lowercase hex of the UTF-8 bytes of the user name.
using System.Text;

namespace FunctionApp;

public record StandInUser(string UserId, string DisplayName, string PictureUrl)
{
    const string Prefix = "standin-";

    public static string TokenOf(string name) => Prefix + Convert.ToHexStringLower(Encoding.UTF8.GetBytes(name));

    /// <summary>The user the token names, or null when it is not a stand-in token.</summary>
    public static StandInUser FromToken(string token)
    {
        if (token == null || !token.StartsWith(Prefix) || token.Length == Prefix.Length) return null;
        var hex = token[Prefix.Length..];
        try { return new("U" + hex, Encoding.UTF8.GetString(Convert.FromHexString(hex)), ""); }
        catch (FormatException) { return null; }
    }

    public static StandInUser FromId(string userId) => FromToken(Prefix + userId?[1..]);
}
