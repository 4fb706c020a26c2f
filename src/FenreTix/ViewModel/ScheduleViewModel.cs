/*
 * One dated day of schedule logs with a weekend flag, plus ScheduleLog, a staff check-in and
 * check-out pair with display name and image.
 */
namespace FenreTix.ViewModel
{
    public class ScheduleViewModel
    {
        public string DateDisplay { get; set; } = default!;
        public DateTime DateUse { get; set; }

        public List<ScheduleLog> Logs { get; set; } = default!;

        /// <summary>
        /// Only Saturday and Sunday count, and the time-of-day part of DateUse plays no role.
        /// </summary>
        public bool IsWeekEnd { get => (DateUse.DayOfWeek == DayOfWeek.Saturday || DateUse.DayOfWeek == DayOfWeek.Sunday); }

    }
    public class ScheduleLog
    {
        public string StaffName { get; set; } = default!;
        public DateTime CheckInTime { get; set; }
        public DateTime CheckOutTime { get; set; }
        public string DisplayName { get; set; } = default!;
        public string DisplayImage { get; set; } = default!;

        public TimeSpan TimeSpan { get => CheckOutTime - CheckInTime; }
    }
}
