/*
 * Creates a new store from the create form. It validates the EditContext that ShowCreate built
 * around ModelCreate, lowercases the store id and sends the model to UserService. On success it
 * reloads the profile, so the store list and selection in UIService and in this layout are
 * refreshed before the view returns to the store list. A failed result or an exception is shown
 * through errorMessage, and the busy flag is set around the call.
 */
using PriviTec;
using FenreTix.ViewModel;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {
        public StoreContract ModelCreate { get; set; }
        private bool formCreateInvalid;
        private Microsoft.AspNetCore.Components.Forms.EditContext createContext;

        private async void SubmitCreate()
        {
            // createContext exists only after ShowCreate has run, so this is reached only from the
            // create dialog that ShowCreate opened.
            if (createContext.Validate())
            {
                errorMessage = "";
                IsBusy = true;
                StateHasChanged();

                try
                {
                    // The id is lowercased before it is sent as both key and model field, e.g.
                    // "MyShop" becomes "myshop".
                    ModelCreate.StoreId = ModelCreate.StoreId.ToLower();

                    var result = await UserService.CreateStoreAsync(UIService.AccessToken, ModelCreate.StoreId, ModelCreate);
                    if (result.Success)
                    {
                        var Profile = await UserService.GetProfileAsync(UIService.AccessToken);
                        if (Profile.Data.Stores.Count > 0)
                        {
                            Stores = Profile.Data.Stores.Select(m => new StoreViewModel(m)).ToList();

                            // An existing selection is kept; the first store is picked only when
                            // nothing was selected yet.
                            if (StoreSelected == null)
                            {
                                StoreSelected = Stores.First();
                            }

                            UIService.SetStores(Stores, StoreSelected);
                        }

                        // SetStores copies the lists and selection held by UIService back into
                        // this layout's fields.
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

                // This runs after both the success and the catch path, so the busy state is always
                // cleared once the call ends.
                IsBusy = false;
                StateHasChanged();
            }
            else
            {
                // A fixed message is shown when validation fails, and nothing is sent.
                errorMessage = $"กรุณาระบุข้อมูลให้เรียบร้อย";
                StateHasChanged();
            }
        }
    }
}
