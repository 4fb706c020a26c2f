/*
 * Shows externally supplied validation errors in a form: DisplayErrors adds the messages for each
 * field name to the cascading EditContext, then tells the form to refresh.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace FenreTix.Service
{
    public class CustomValidation : ComponentBase
    {
        private ValidationMessageStore? messageStore;
        [CascadingParameter]
        private EditContext? CurrentEditContext { get; set; }

        public void DisplayErrors(Dictionary<string, List<string>> errors)
        {
            // With no enclosing EditContext the call does nothing.
            if (CurrentEditContext is not null)
            {
                // Created on first use and then reused, so later calls add to the messages already
                // stored.
                messageStore ??= new ValidationMessageStore(CurrentEditContext);
                foreach (var err in errors)
                {
                    messageStore.Add(CurrentEditContext.Field(err.Key), err.Value);
                }

                // Raised so the form re-renders its validation messages.
                CurrentEditContext.NotifyValidationStateChanged();
            }
        }
    }
}
