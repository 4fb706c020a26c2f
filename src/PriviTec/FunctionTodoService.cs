using Microsoft.Extensions.Configuration;
using FenreTix.Standard.DataContract;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace PriviTec
{
    /// <summary>
    /// Every call reads "function_url" and "function_code" from configuration when it runs, so a
    /// change to those settings takes effect on the next request. The code goes in the query
    /// string, and the token and store id go in the JSON body.
    /// </summary>
    public class FunctionTodoService : ITodoService
    {
        // HTTP client for sending requests
        private readonly HttpClient HttpClient;
        // Configuration for accessing app settings
        private readonly IConfiguration Configuration;

        public FunctionTodoService(HttpClient HttpClient, IConfiguration Configuration)
        {
            this.HttpClient = HttpClient;
            this.Configuration = Configuration;
        }

        /// <summary>
        /// Adds a new todo item to the specified store.
        /// </summary>
        /// <param name="AccessToken">The access token for authorization.</param>
        /// <param name="StoreId">The ID of the store.</param>
        /// <param name="Todo">The todo item to add.</param>
        /// <returns>A task representing the result of the add operation.</returns>
        public async Task<ResultContract> AddTodoAsync(
            string AccessToken,
            string StoreId,
            CreateOrUpdateTodoContract Todo)
        {
            // Build the function URL for adding a todo
            string url = $"{Configuration["function_url"]}/api/TodoService/AddTodo?code={Configuration["function_code"]}";
            // Send POST request to the function with access token, store ID, and todo data
            var response = await HttpClient.PostAsJsonAsync(url, new AddTodoContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Todo = Todo
            });
            // A non-success status gives a fixed message, and the response body is never read, so
            // any error text from the server is dropped. A success body is parsed with default
            // System.Text.Json options. These match property names case-sensitively, so JSON names
            // must match ResultContract exactly or the fields stay at their defaults. A body of
            // literal null makes this method return null rather than a failure result.
            if (response.IsSuccessStatusCode != true)
            {
                // Return failure result if the request was not successful
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to AddTodo"
                };
            }
            // Deserialize and return the response content as ResultContract
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Edits an existing todo item in the specified store.
        /// </summary>
        /// <param name="AccessToken">The access token for authorization.</param>
        /// <param name="StoreId">The ID of the store.</param>
        /// <param name="Id">The ID of the todo item to edit.</param>
        /// <param name="Todo">The updated todo item data.</param>
        /// <returns>A task representing the result of the edit operation.</returns>
        public async Task<ResultContract> EditTodoAsync(
            string AccessToken,
            string StoreId,
            int Id,
            CreateOrUpdateTodoContract Todo)
        {
            // Build the function URL for editing a todo
            string url = $"{Configuration["function_url"]}/api/TodoService/EditTodo?code={Configuration["function_code"]}";
            // Send POST request to the function with access token, store ID, todo ID, and updated todo data
            var response = await HttpClient.PostAsJsonAsync(url, new EditTodoContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
                Todo = Todo
            });
            // Non-success statuses give a fixed message and leave the body unread. A success body
            // is parsed case-sensitively with default options, and a null JSON body returns null.
            if (response.IsSuccessStatusCode != true)
            {
                // Return failure result if the request was not successful
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to EditTodo"
                };
            }
            // Deserialize and return the response content as ResultContract
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Retrieves a list of todos for the specified store and date.
        /// </summary>
        /// <param name="AccessToken">The access token for authorization.</param>
        /// <param name="StoreId">The ID of the store.</param>
        /// <param name="DateUTC">The date in UTC to filter todos.</param>
        /// <returns>A task representing the result, containing a list of todos.</returns>
        public async Task<ResultContract<List<TodoContract>>> GetTodosAsync(
            string AccessToken,
            string StoreId,
            DateTime DateUTC)
        {
            // Build the function URL for retrieving todos
            string url = $"{Configuration["function_url"]}/api/TodoService/GetTodos?code={Configuration["function_code"]}";
            // Send POST request to the function with access token, store ID, and date (UTC and adjusted for local time)
            var response = await HttpClient.PostAsJsonAsync(url, new GetTodoContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                DateUTC = DateUTC,
                DateUTC_TH = DateUTC.AddHours(7) // Adjust for local time
            });
            // DateUTC_TH is always DateUTC plus a fixed seven hours, whatever the DateTime's Kind,
            // with no daylight-saving rule. An evening UTC time can fall on the next calendar day:
            // 18:00 becomes 01:00 the following day. The server therefore gets two values that may
            // name different dates. Only a non-success status is turned into a failure result
            // here. A network error, a cancelled request or malformed JSON in a success body is
            // thrown to the caller as an exception.
            if (response.IsSuccessStatusCode != true)
            {
                // Return failure result if the request was not successful
                return new ResultContract<List<TodoContract>>
                {
                    Success = false,
                    ErrorMessage = "Failed to GetTodos"
                };
            }
            // Deserialize and return the response content as ResultContract<List<TodoContract>>
            return JsonSerializer.Deserialize<ResultContract<List<TodoContract>>>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Removes a todo item from the specified store.
        /// </summary>
        /// <param name="AccessToken">The access token for authorization.</param>
        /// <param name="StoreId">The ID of the store.</param>
        /// <param name="Id">The ID of the todo item to remove.</param>
        /// <returns>A task representing the result of the remove operation.</returns>
        public async Task<ResultContract> RemoveTodoAsync(
            string AccessToken,
            string StoreId,
            int Id)
        {
            // Build the function URL for removing a todo
            string url = $"{Configuration["function_url"]}/api/TodoService/RemoveTodo?code={Configuration["function_code"]}";
            // Send POST request to the function with access token, store ID, and todo ID
            var response = await HttpClient.PostAsJsonAsync(url, new RemoveTodoContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
            });
            // Non-success statuses give a fixed message and leave the body unread. A success body
            // is parsed case-sensitively with default options, and a null JSON body returns null.
            // Network and parse errors are thrown rather than returned.
            if (response.IsSuccessStatusCode != true)
            {
                // Return failure result if the request was not successful
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to RemoveTodo"
                };
            }
            // Deserialize and return the response content as ResultContract
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Sets the checked status of a todo item in the specified store.
        /// </summary>
        /// <param name="AccessToken">The access token for authorization.</param>
        /// <param name="StoreId">The ID of the store.</param>
        /// <param name="Id">The ID of the todo item.</param>
        /// <param name="IsChecked">Whether the todo item is checked.</param>
        /// <param name="DateUTC">The date in UTC to apply the check.</param>
        /// <returns>A task representing the result of the operation.</returns>
        public async Task<ResultContract> SetCheckTodoAsync(
            string AccessToken,
            string StoreId,
            int Id,
            bool IsChecked,
            DateTime DateUTC)
        {
            // Build the function URL for setting todo check status
            string url = $"{Configuration["function_url"]}/api/TodoService/SetCheckTodo?code={Configuration["function_code"]}";
            // Send POST request to the function with access token, store ID, todo ID, checked status, and date (UTC and adjusted for local time)
            var response = await HttpClient.PostAsJsonAsync(url, new SetCheckTodoContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
                IsChecked = IsChecked,
                DateUTC = DateUTC,
                DateUTC_TH = DateUTC.AddHours(7) // Adjust for local time
            });
            // The check is sent with the same UTC and UTC-plus-seven pair as GetTodos. Keeping
            // that offset identical in all three dated calls lets a tick land on the same day the
            // list was fetched for. Changing it in one method alone would split them.
            if (response.IsSuccessStatusCode != true)
            {
                // Return failure result if the request was not successful
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to SetCheckTodo"
                };
            }
            // Deserialize and return the response content as ResultContract
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Assigns a staff member to a todo item in the specified store.
        /// </summary>
        /// <param name="AccessToken">The access token for authorization.</param>
        /// <param name="StoreId">The ID of the store.</param>
        /// <param name="Id">The ID of the todo item.</param>
        /// <param name="StaffName">The name of the staff member to assign.</param>
        /// <param name="DateUTC">The date in UTC to apply the assignment.</param>
        /// <returns>A task representing the result of the operation.</returns>
        public async Task<ResultContract> SetStaffTodoAsync(
            string AccessToken,
            string StoreId,
            int Id,
            string StaffName,
            DateTime DateUTC)
        {
            // Build the function URL for setting staff todo assignment
            string url = $"{Configuration["function_url"]}/api/TodoService/SetStaffTodo?code={Configuration["function_code"]}";
            // Send POST request to the function with access token, store ID, todo ID, staff name, and date (UTC and adjusted for local time)
            var response = await HttpClient.PostAsJsonAsync(url, new SetStaffTodoContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
                StaffName = StaffName,
                DateUTC = DateUTC,
                DateUTC_TH = DateUTC.AddHours(7) // Adjust for local time
            });
            // This uses the same fixed seven-hour shift as GetTodos and SetCheckTodo. StaffName is
            // passed exactly as given, with no trimming or null check, so the server gets whatever
            // the caller supplies.
            if (response.IsSuccessStatusCode != true)
            {
                // Return failure result if the request was not successful
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to SetStaffTodo"
                };
            }
            // Deserialize and return the response content as ResultContract
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
    }
}
