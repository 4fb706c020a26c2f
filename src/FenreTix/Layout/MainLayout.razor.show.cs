/*
 * Switches which dialog the layout shows by setting the IsShow flags. Most methods clear every
 * flag and then set one, so only that dialog stays open. ShowStore, ShowCreate, ShowEdit,
 * ShowRemoveMember and ShowNotFound set only their own flag. Some also keep the data their dialog
 * needs: the member to remove, the sender id for setup, and the store for the unauthorize view
 * with its pending state. None of these methods renders; a render comes from their callers.
 */
using Microsoft.AspNetCore.Components;
using PriviTec;
using FenreTix.ViewModel;

namespace FenreTix.Layout
{
    public partial class MainLayout
    {
        private void ShowStore()
        {
            IsShowStore = true;
        }
        /// <summary>
        /// Each open starts a new model with its EditContext, which the create form needs.
        /// </summary>
        private void ShowCreate()
        {
            ModelCreate = new StoreContract();
            createContext = new Microsoft.AspNetCore.Components.Forms.EditContext(ModelCreate);
            IsShowCreateStore = true;
        }
        /// <summary>
        /// StoreEditSelected and ModelEdit are filled by SelectStoreEditHandler before it calls
        /// this.
        /// </summary>
        private void ShowEdit(StoreViewModel store)
        {
            IsShowEditStore = true;
        }

        /// <summary>
        /// RemoveSelectMember reads this member for the call and clears it afterwards.
        /// </summary>
        private void ShowRemoveMember(MemberContract member)
        {
            SelectMember = member;
            IsShowRemoveMember = true;
        }

        private void ShowNotFound()
        {
            IsShowNotFound = true;
        }


        private bool CreateBackClose = false;
        /// <summary>
        /// An empty string means no sender; CloseAndStart pushes the start message only when
        /// ShowSetup has set one.
        /// </summary>
        private string SenderId = "";
        private void ShowCreate(bool backClose)
        {
            CreateBackClose = backClose;
            ShowCreate();
        }



        /// <summary>
        /// Set by the submit, delete and remove methods, and cleared when a valid form is
        /// submitted.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Clearing every flag first closes any confirm, such as remove member, before the edit
        /// dialog is shown again.
        /// </summary>
        private void BackToEdit()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;
            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = false;

            IsShowUnauthorize = false;
            IsShowNotFound = false;

            IsShowEditStore = true;
        }
        private void ShowDelete()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;
            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = false;

            IsShowUnauthorize = false;
            IsShowNotFound = false;

            IsShowDeleteStore = true;
        }
        private void BackToShow()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;
            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = false;

            IsShowUnauthorize = false;
            IsShowNotFound = false;

            IsShowStore = true;
        }
        /// <summary>
        /// Leaves no dialog open; CloseAndStart calls this before it talks to LIFF.
        /// </summary>
        private void Close()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;
            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = false;

            IsShowUnauthorize = false;
            IsShowNotFound = false;

        }




        /// <summary>
        /// The overloads that take a store call this first and then set the store and its pending
        /// state.
        /// </summary>
        private void ShowUnauthorize()
        {
            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;
            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = false;

            IsShowUnauthorize = false;
            IsShowNotFound = false;

            IsShowUnauthorize = true;
        }
        /// <summary>
        /// StoreStateChanged calls this again with the same SenderId, so an open setup view resets
        /// the other dialogs.
        /// </summary>
        private void ShowSetup(string senderId)
        {
            SenderId = senderId;

            IsShowStore = false;
            IsShowCreateStore = false;
            IsShowEditStore = false;
            IsShowDeleteStore = false;
            IsShowRemoveMember = false;
            IsShowSetupStore = true;

            IsShowUnauthorize = false;
            IsShowNotFound = false;
        }
        private void ShowUnauthorize(StoreContract store)
        {
            ShowUnauthorize();
            UnauthorizeStore = store;
            IsStoreRequestPending = false;
        }
        /// <summary>
        /// Differs from ShowUnauthorize(store) only in marking the request as already sent.
        /// </summary>
        private void ShowUnauthorizePending(StoreContract store)
        {
            ShowUnauthorize();
            UnauthorizeStore = store;
            IsStoreRequestPending = true;
        }
    }
}
