/*
 * Stock item exchanged as JSON, with counts, a minimum level, an order, a group and an image.
 * Values derived from these stay out of JSON: IsNeedMore and StockNeed compare the count with the
 * minimum, and ImagePreviewUrl builds a data URL from the image bytes and content type.
 */
using System.Text.Json.Serialization;

namespace FenreTix.ViewModel
{
    public class StockViewModel
    {
        /// <summary>
        /// Order -2 puts id ahead of the properties left at the default order of 0.
        /// </summary>
        [JsonInclude]
        [JsonPropertyOrder(-2)]
        [JsonPropertyName("id")]
        public string Id { get; set; } = default!;

        [JsonInclude]
        [JsonPropertyName("name")]
        public string Name { get; set; } = default!;

        [JsonInclude]
        [JsonPropertyName("description")]
        public string Description { get; set; } = default!;

        [JsonInclude]
        [JsonPropertyName("store")]
        public string Store { get; set; } = default!;

        [JsonInclude]
        [JsonPropertyName("unit")]
        public string Unit { get; set; } = default!;

        /// <summary>
        /// The JSON name is spelled stockMiminum, so payloads must use that exact spelling.
        /// </summary>
        [JsonInclude]
        [JsonPropertyName("stockMiminum")]
        public double StockMinimum { get; set; }

        [JsonInclude]
        [JsonPropertyName("stockNumber")]
        public double StockNumber { get; set; }

        [JsonInclude]
        [JsonPropertyName("stockIncremental")]
        public double StockIncremental { get; set; }

        [JsonInclude]
        [JsonPropertyName("isCheckComplete")]
        public bool IsCheckComplete { get; set; }

        [JsonPropertyName("order")]
        public int Order { get; set; } = default!;

        [JsonPropertyName("groupName")]
        public string GroupName { get; set; } = default!;

        /// <summary>
        /// This property is a byte array, and System.Text.Json writes and reads byte arrays as
        /// base64 strings.
        /// </summary>
        [JsonPropertyName("imageBytesBase64")]
        public byte[] ImageBytesBase64 { get; set; } = default!;

        [JsonPropertyName("imageContentType")]
        public string ImageContentType { get; set; } = default!;

        [JsonPropertyName("isRemove")]
        public bool IsRemove { get; set; } = default!;

        /// <summary>
        /// The comparison is strict, so a count equal to the minimum is not short.
        /// </summary>
        [JsonIgnore]
        public bool IsNeedMore { get => StockMinimum > StockNumber; }
        /// <summary>
        /// When stock is short this returns the shortfall, otherwise zero; minimum 10 with count 4
        /// gives 6, and minimum 3 with count 5 gives 0.
        /// </summary>
        [JsonIgnore]
        public double StockNeed { get => (IsNeedMore ? StockMinimum - StockNumber : 0); }
        /// <summary>
        /// Convert.ToBase64String throws on null, so reading this needs ImageBytesBase64 set.
        /// </summary>
        [JsonIgnore]
        public string ImagePreviewUrl { get => string.Concat("data:", ImageContentType, ";base64,", Convert.ToBase64String(ImageBytesBase64)); }
        [JsonIgnore]
        public string? ImageSrc { get; set; }
    }
}
