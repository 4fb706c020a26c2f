/*
 * To-do entry tied to a store and an order, with a name, a group, assigned staff, completion and
 * removal flags, and a UTC creation time.
 */
namespace FenreTix.ViewModel
{
    public class TodoViewModel
    {
        public int Id { get; set; }
        public string StoreId { get; set; } = default!;
        public int OrderId { get; set; }
        public string Name { get; set; } = default!;
        public string Group { get; set; } = default!;
        public string StaffName { get; set; } = default!;
        public bool IsCompleted { get; set; }
        /// <summary>
        /// Creation time in UTC, as sent by the server.
        /// </summary>
        public DateTime CreateDateUtc { get; set; }
        public bool IsRemove { get; set; }
    }
}
