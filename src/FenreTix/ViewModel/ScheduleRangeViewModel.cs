/*
 * One staff time range for an order, with a display date and a duration derived from it.
 */
using PriviTec;

namespace FenreTix.ViewModel
{
    public class ScheduleRangeViewModel
    {
        public string DateDisplay { get => StartTime?.ToWorkScheduleDisplayFormat()!; }

        public int OrderId { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string StaffName { get; set; } = default!;
        public string LINE_UserId { get; set; } = default!;

        /// <summary>
        /// If either time is null the duration is zero. 09:00 to 10:30 gives 1.5 hours, so
        /// IsMoreThan1Hour is true, and exactly one hour also counts.
        /// </summary>
        public TimeSpan TimeSpan { get => (EndTime - StartTime) ?? TimeSpan.Zero; }

        public bool IsMoreThan1Hour { get => TimeSpan.TotalHours >= 1; }
    }
}
