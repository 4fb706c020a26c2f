/*
 * Carries the JSON fields for choosing a default store: the store ID plus an optional access
 * token, an optional context user ID and an in-store flag. On a new instance the optional strings
 * are null, DefaultStoreId is "" and IsInClient is false. Anything not present in incoming JSON
 * keeps these values.
 */
using System.Text.Json.Serialization;

namespace PriviTec;

public class SetDefaultStoreContract
{
    /// <summary>
    /// アクセストークンです。
    /// </summary>
    [JsonPropertyName("accessToken")]
    public string? AccessToken { get; set;} = null;

    /// <summary>
    /// デフォルトの店舗IDです。
    /// </summary>
    [JsonPropertyName("defaultStoreId")]
    public string DefaultStoreId { get; set;} = "";

    /// <summary>
    /// コンテキストユーザーIDです。
    /// </summary>
    [JsonPropertyName("contextUserId")]
    public string? ContextUserId { get; set;} = null;

    /// <summary>
    /// 店頭モードかどうかです。
    /// </summary>
    [JsonPropertyName("isInClient")]
    public bool IsInClient { get; set;} = false;
}
