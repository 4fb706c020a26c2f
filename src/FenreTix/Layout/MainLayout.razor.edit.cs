using PriviTec;
using FenreTix.ViewModel;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {
        public StoreContract ModelEdit { get; set; }
        private bool formEditInvalid;
        private Microsoft.AspNetCore.Components.Forms.EditContext editContext;


        /// <summary>
        /// Same flow as SubmitCreate, but the store id is sent as typed, without lowercasing.
        /// </summary>
        private async void SubmitEdit()
        {
            if (editContext.Validate())
            {
                errorMessage = "";
                IsBusy = true;
                StateHasChanged();

                try
                {
                    var result = await UserService.UpdateStoreAsync(UIService.AccessToken, ModelEdit.StoreId, ModelEdit);
                    if (result.Success)
                    {
                        var Profile = await UserService.GetProfileAsync(UIService.AccessToken);
                        if (Profile.Data.Stores.Count > 0)
                        {
                            Stores = Profile.Data.Stores.Select(m => new StoreViewModel(m)).ToList();

                            if (StoreSelected == null)
                            {
                                StoreSelected = Stores.First();
                            }

                            UIService.SetStores(Stores, StoreSelected);
                        }

                        SetStores();
                        BackToShow();
                        StoreStateChanged();
                    }
                    else
                    {
                        errorMessage = $"Error: {result.ErrorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }

        /// <summary>
        /// After deleting, the selected store stays selected, taken from the reloaded list; the
        /// first store is selected only when the selected store is no longer in it. With no stores
        /// left, the lists are emptied and the selection is cleared. The delete result is not
        /// checked, so the list is always reloaded and the confirm gives way to the store list. A
        /// failed call leaves the lists and the confirm as they were and clears the busy state.
        /// </summary>
        private async void DeleteEditStore()
        {
            IsBusy = true;
            StateHasChanged();

            try
            {
                await UserService.DeleteStoreAsync(UIService.AccessToken, StoreEditSelected.StoreId);
                var Profile = await UserService.GetProfileAsync(UIService.AccessToken);
                if (Profile.Data.Stores.Count > 0)
                {
                    Stores = Profile.Data.Stores.Select(m => new StoreViewModel(m)).ToList();

                    StoreSelected = Stores.FirstOrDefault(m => m.StoreId == StoreSelected?.StoreId) ?? Stores.First();
                }
                else
                {
                    Stores = new List<StoreViewModel>();
                    StoreSelected = null;
                }

                UIService.SetStores(Stores, StoreSelected);
                SetStores();
                BackToShow();
            }
            catch (Exception ex)
            {
                errorMessage = $"Exception: {ex.Message}";
            }

            IsBusy = false;
            StoreStateChanged();
        }

        /// <summary>
        /// Does nothing when no member is picked. The view returns to the edit dialog, and the busy
        /// state and SelectMember are cleared, in every case once the call finishes, also when it fails.
        /// </summary>
        private async void RemoveSelectMember()
        {
            if (SelectMember != null)
            {
                IsBusy = true;
                StateHasChanged();

                try
                {
                    var Result = await UserService.RemoveMemberFromStoreAsync(UIService.AccessToken, StoreEditSelected.StoreId, SelectMember.UserId);
                    if (Result.Success)
                    {
                        await LoadStoreProfileRequestAsync();

                        // The member is also removed from the locally held StoreEditSelected, so the
                        // edit dialog updates without reopening it.
                        var Old = StoreEditSelected.Members.Where(m => m.UserId == SelectMember.UserId).First();
                        StoreEditSelected.Members.Remove(Old);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = $"Exception: {ex.Message}";
                }

                // The confirm names SelectMember, so it closes in every case before SelectMember is cleared.
                BackToEdit();
                IsBusy = false;
                StateHasChanged();

                SelectMember = null;
            }
        }
    }
}
