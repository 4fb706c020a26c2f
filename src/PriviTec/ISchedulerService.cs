/*
 * Manages a store's weekly schedule: history, templates, and ranges keyed by DayOfWeek. Ranges are
 * assigned staff by Id, removed by OrderId, and added from a template.
 */
namespace PriviTec
{
    public interface ISchedulerService
    {
        Task<ResultContract<List<WorkHistoryContract>>> GetWorkingHistoriesAsync(string AccessToken, string StoreId);
        Task<ResultContract<List<ScheduleTemplateContract>>> GetScheduleTemplatesAsync(string AccessToken, string StoreId);
        Task<ResultContract<ScheduleRangeContract>> SetStaffAsync(string AccessToken, string StoreId, DayOfWeek DayOfWeek, int Id, string StaffName);
        Task<ResultContract<ScheduleRangeContract>> AddRangeAsync(string AccessToken, string StoreId, DayOfWeek DayOfWeek, ScheduleRangeContract template);
        Task<ResultContract> RemoveRangeAsync(string AccessToken, string StoreId, DayOfWeek DayOfWeek, int OrderId);
    }
}
