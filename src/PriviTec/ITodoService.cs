namespace PriviTec
{
    public interface ITodoService
    {
        /// <summary>
        /// DateUTC is expected in UTC, so callers convert local dates before the call.
        /// </summary>
        Task<ResultContract<List<TodoContract>>> GetTodosAsync(string AccessToken, string StoreId, DateTime DateUTC);
        Task<ResultContract> AddTodoAsync(string AccessToken, string StoreId, CreateOrUpdateTodoContract Todo);
        Task<ResultContract> EditTodoAsync(string AccessToken, string StoreId, int Id, CreateOrUpdateTodoContract Todo);
        Task<ResultContract> RemoveTodoAsync(string AccessToken, string StoreId, int Id);
        Task<ResultContract> SetStaffTodoAsync(string AccessToken, string StoreId, int Id, string StaffName, DateTime DateUTC);
        Task<ResultContract> SetCheckTodoAsync(string AccessToken, string StoreId, int Id, bool IsChecked, DateTime DateUTC);
    }
}
