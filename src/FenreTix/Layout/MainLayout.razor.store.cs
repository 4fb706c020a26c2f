using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PriviTec;
using FenreTix.Service;
using static FenreTix.Service.LIFFv2Extension;
using FenreTix.ViewModel;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {

        #region Store
        /// <summary>
        /// Copies the current lists and selection from UIService, which is the single holder shared
        /// with other components.
        /// </summary>
        private void SetStores()
        {
            Stores = UIService.Stores;
            Requests = UIService.Requests;
            StoreSelected = UIService.StoreSelected;
        }

        /// <summary>
        /// Re-renders after the store state changed. An open setup view is shown again with the
        /// same sender id, which resets the other dialogs, as LeanLayout does.
        /// </summary>
        private void StoreStateChanged()
        {
            if (IsShowSetupStore) ShowSetup(SenderId);

            StateHasChanged();
        }

        /// <summary>
        /// Nothing to release: the layout subscribes to no events, and its UIService callbacks
        /// cannot be removed through IUIService; the next layout's registrations replace them.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region Actions
        /// <summary>
        /// Builds the edit model from the store. The owner is the first member with role "Owner";
        /// if none exists the owner id is empty and a fixed placeholder label is shown. A new
        /// EditContext is made for each store so validation state does not carry over.
        /// </summary>
        private void SelectStoreEditHandler(StoreViewModel store)
        {
            StoreEditSelected = store;
            var Owner = store.Members.Where(m => m.Role == "Owner").FirstOrDefault();

            ModelEdit = new StoreContract
            {
                StoreId = store.StoreId,
                StoreName = store.StoreName,
                OwnerUserId = Owner == null ? "" : Owner.UserId,
                OwnerDisplayName = Owner == null ? "รายการข้อมูล" : Owner.DisplayName
            };
            editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(ModelEdit);
            ShowEdit(store);
        }


        #endregion

    }
}
