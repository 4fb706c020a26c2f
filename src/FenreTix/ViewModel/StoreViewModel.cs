using PriviTec;

namespace FenreTix.ViewModel
{
    public class StoreViewModel
    {
        public StoreViewModel() { }

        /// <summary>
        /// Copies a store contract; the member and device lists are new lists (null becomes empty).
        /// </summary>
        public StoreViewModel(StoreContract Store)
        {
            StoreId = Store.StoreId;
            StoreName = Store.StoreName;
            StoreImgUrl = Store.StoreImageUrl;
            Plan = Store.Plan;
            Members = Store.Members?.ToList() ?? new List<MemberContract>();
            Devices = Store.Devices?.ToList() ?? new List<DeviceContract>();
            IsOwner = Store.IsOwner;
            NickName = Store.NickName;
        }

        public string StoreId { get; set; } = default!;
        public string StoreName { get; set; } = default!;
        public string StoreImgUrl { get; set; } = default!;
        /// <summary>
        /// Plan, Members and Devices come from PriviTec contract types.
        /// </summary>
        public StorePlan Plan { get; set; } = default!;
        public List<MemberContract> Members { get; set; } = default!;
        public List<DeviceContract> Devices { get; set; } = default!;
        /// <summary>
        /// Marks whether the signed-in user owns this store rather than being a member of it.
        /// </summary>
        public bool IsOwner { get; set; }
        public string NickName { get; set; } = default!;
        /// <summary>
        /// Marks the store chosen in the store list.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
