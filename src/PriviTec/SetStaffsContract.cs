/*
 * Carries an access token, a store ID and a list of staff strings for JSON. Every property starts
 * non-null ("" or an empty list), so a new instance serializes without nulls.
 */
using System.Text.Json.Serialization;

namespace PriviTec;

public class SetStaffsContract
{
    /// <summary>
    /// アクセストークンです。
    /// </summary>
    [JsonPropertyName("accessToken")]
    public string AccessToken { get; set;} = "";

    /// <summary>
    /// 店舗IDです。
    /// </summary>
    [JsonPropertyName("storeId")]
    public string StoreId { get; set;} = "";

    /// <summary>
    /// スタッフ一覧です。
    /// </summary>
    [JsonPropertyName("staffs")]
    public List<string> Staffs { get; set;} = [];
}
