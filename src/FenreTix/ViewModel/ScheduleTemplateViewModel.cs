/*
 * Names a weekday template and lists its time ranges. Ranges starts out null.
 */
namespace FenreTix.ViewModel
{
    public class ScheduleTemplateViewModel
    {
        public string DisplayName { get; set; } = default!;
        public DayOfWeek DayOfWeek { get; set; }

        public List<ScheduleRangeViewModel> Ranges { get; set; } = default!;
    }
}
