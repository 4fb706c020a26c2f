/*
 * Holds only a key name for a staff member.
 */
namespace FenreTix.ViewModel
{
    public class StaffViewModel
    {
        public string KeyName { get; set; } = default!;
    }
}
