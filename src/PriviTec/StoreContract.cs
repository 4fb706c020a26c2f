/*
 * Holds a store's data for JSON: identity, name, image, plan, members, devices, the caller's owner
 * flag, a nickname and the owner's ID and display name. It can be built empty or copied from a
 * StoreViewModel. That copy wraps each member and device in a new contract object and leaves the
 * owner ID and display name at "". The DataAnnotations attributes on StoreId and StoreName only
 * take effect when a validator runs over the object. JSON deserialization alone does not check
 * them.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace PriviTec
{
    public class StoreContract
    {
        /// <summary>
        /// StoreId must be 3 to 20 characters of letters, digits or underscores. For example, "ab"
        /// fails MinLength and "my-shop" fails the pattern. The pattern alone would accept "", but
        /// Required and MinLength reject it.
        /// </summary>
        private string _storeId = "";
        private string _storeName = "";
        private string? _storeImageUrl = null;
        /// <summary>
        /// A new or deserialized store with no "plan" value is on StorePlan.Free.
        /// </summary>
        private StorePlan _plan = StorePlan.Free;
        private List<MemberContract> _members = [];
        private List<DeviceContract> _devices = [];
        private bool _isOwner;
        private string? _nickName = null;
        private string _ownerUserId = "";
        private string _ownerDisplayName = "";

        /// <summary>
        /// 空の店舗を作成します。
        /// </summary>
        public StoreContract() { }

        /// <summary>
        /// 表示用モデルから作成します。メンバーとデバイスはコピーします。
        /// </summary>
        public StoreContract(FenreTix.ViewModel.StoreViewModel Store)
        {
            _storeId = Store.StoreId;
            _storeName = Store.StoreName;
            _storeImageUrl = Store.StoreImgUrl;
            _plan = Store.Plan;
            // A null Members or Devices on the view model becomes an empty list rather than null.
            // New lists are built here, so adding to or removing from them leaves the view model's
            // own lists unchanged.
            _members = Store.Members?.Select(x => new MemberContract(x)).ToList() ?? [];
            _devices = Store.Devices?.Select(x => new DeviceContract(x)).ToList() ?? [];
            _isOwner = Store.IsOwner;
            _nickName = Store.NickName;
        }

        /// <summary>
        /// 店舗IDです。
        /// </summary>
        [JsonPropertyName("storeId")]
        [Required]
        [MinLength(3, ErrorMessage = "storeId is too short.")]
        [MaxLength(20, ErrorMessage = "storeId is too long.")]
        [RegularExpression("^[a-zA-Z0-9_]*$", ErrorMessage = "storeId can only contain letters, digits, and underscores.")]
        public string StoreId { get => _storeId; set => _storeId = value; }

        /// <summary>
        /// 店舗名です。
        /// </summary>
        [JsonPropertyName("storeName")]
        [Required]
        [MinLength(3, ErrorMessage = "storeName is too short.")]
        [MaxLength(128, ErrorMessage = "storeName is too long.")]
        public string StoreName { get => _storeName; set => _storeName = value; }

        /// <summary>
        /// 店舗の画像URLです。
        /// </summary>
        [JsonPropertyName("storeImageUrl")]
        public string? StoreImageUrl { get => _storeImageUrl; set => _storeImageUrl = value; }

        /// <summary>
        /// 店舗プランです。
        /// </summary>
        [JsonPropertyName("plan")]
        public StorePlan Plan { get => _plan; set => _plan = value; }

        /// <summary>
        /// 店舗のメンバーです。
        /// </summary>
        [JsonPropertyName("members")]
        public List<MemberContract> Members { get => _members; set => _members = value; }

        /// <summary>
        /// 店舗のデバイスです。
        /// </summary>
        [JsonPropertyName("devices")]
        public List<DeviceContract> Devices { get => _devices; set => _devices = value; }

        /// <summary>
        /// オーナーとしてアクセスしていることを示します。
        /// </summary>
        [JsonPropertyName("isOwner")]
        public bool IsOwner { get => _isOwner; set => _isOwner = value; }

        /// <summary>
        /// ニックネームです。
        /// </summary>
        [JsonPropertyName("nickName")]
        public string? NickName { get => _nickName; set => _nickName = value; }

        /// <summary>
        /// オーナーのユーザーIDです。
        /// </summary>
        [JsonPropertyName("ownerUserId")]
        public string OwnerUserId { get => _ownerUserId; set => _ownerUserId = value; }

        /// <summary>
        /// オーナーの表示名です。
        /// </summary>
        [JsonPropertyName("ownerDisplayName")]
        public string OwnerDisplayName { get => _ownerDisplayName; set => _ownerDisplayName = value; }
    }
}
