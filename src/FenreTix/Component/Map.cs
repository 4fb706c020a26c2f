using Microsoft.AspNetCore.Components;

namespace FenreTix.Component
{
    /// <summary>
    /// Helpers that page code-behinds bring in with <c>using static</c>.
    /// </summary>
    public static class Map
    {
        /// <summary>
        /// Called when the create-shift form's times are reset. The form's start and end times are
        /// native time inputs bound through its EditContext, so no script picker needs to be set
        /// up again and there is nothing to do.
        /// </summary>
        public static void HotFixRangePicker(this ComponentBase Component, string ElementId, int Index, string Value)
        {
        }
    }
}
