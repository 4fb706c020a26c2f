/*
 * Holds two login-related flags, IsLogin and IsInClient, with no logic.
 */
namespace FenreTix.ViewModel
{
    public class LiffViewModel
    {
        public bool IsLogin { get; set; }
        public bool IsInClient { get; set; }
    }
}
