/*
 * Sends a store's scheduler operations to a remote HTTP function and turns its replies into result
 * contracts. Each method builds a URL from the configured base address and access code, then posts
 * a request contract as JSON carrying the caller's access token and store id. On a success status
 * it deserializes the body into the matching result type. Any other status becomes a local failure
 * result with a fixed message, while transport exceptions are not caught and reach the caller. The
 * methods share only the injected client and configuration and need no call order.
 */
using Microsoft.Extensions.Configuration;
using PriviTec;
using System.Net.Http.Json;
using System.Text.Json;

namespace FenreTix.Service
{
    public class FunctionSchedulerService : 
        ISchedulerService
    {
        /// <summary>
        /// Supplied by the caller and never disposed here, so its lifetime belongs to whoever
        /// created it.
        /// </summary>
        private readonly HttpClient HttpClient;
        /// <summary>
        /// Read on every call rather than cached, so each request uses the values present at that
        /// moment.
        /// </summary>
        private readonly IConfiguration Configuration;

        public FunctionSchedulerService(HttpClient HttpClient, IConfiguration Configuration)
        {
            this.HttpClient = HttpClient;
            this.Configuration = Configuration;
        }

        public async Task<ResultContract<ScheduleRangeContract?>> AddRangeAsync(
            string? AccessToken,
            string StoreId,
            DayOfWeek DayOfWeek,
            ScheduleRangeContract Range)
        {
            // With function_url set to X, this yields X/api/SchedulerService/AddRange?code=
            // followed by function_code; a missing key interpolates as empty text rather than
            // failing here.
            var endpoint = $"{Configuration["function_url"]}/api/SchedulerService/AddRange?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(endpoint, new AddRangeContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                DayOfWeek = DayOfWeek,
                Range = Range
            });
            // Only 2xx statuses take this branch; for other statuses the response body is never
            // read, so any error detail the function sent is dropped.
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                // The reply is returned as sent, including its own Success flag, so a failure the
                // function reports inside a 2xx body reaches the caller unchanged; the ! only
                // silences the nullable warning.
                return JsonSerializer.Deserialize<ResultContract<ScheduleRangeContract?>>(result)!;
            }
            else
            {
                // The status code is not kept, so callers can tell a transport-level failure from
                // a reported one only by this fixed message.
                return new ResultContract<ScheduleRangeContract?>
                {
                    Success = false, 
                    ErrorMessage = "Failed to add range",
                };
            }
        }

        public async Task<ResultContract<List<ScheduleTemplateContract>?>> GetScheduleTemplatesAsync(
            string AccessToken,
            string StoreId)
        {
            var endpoint = $"{Configuration["function_url"]}/api/SchedulerService/GetScheduleTemplates?code={Configuration["function_code"]}";

            // The request carries only the token and store id, with no day or range, so the reply
            // covers the whole store.
            var response = await HttpClient.PostAsJsonAsync(endpoint, new GetWorkHistoriesContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<ResultContract<List<ScheduleTemplateContract>?>>(result)!;
            }
            else
            {
                return new ResultContract<List<ScheduleTemplateContract>?>
                {
                    Success = false,
                    ErrorMessage = "Failed to get schedule template",
                };
            }
        }

        public async Task<ResultContract<List<WorkHistoryContract>?>> GetWorkingHistoriesAsync(
            string AccessToken,
            string StoreId)
        {
            var endpoint = $"{Configuration["function_url"]}/api/SchedulerService/GetWorkingHistories?code={Configuration["function_code"]}";

            // Same request shape as the template call; only the endpoint path differs.
            var response = await HttpClient.PostAsJsonAsync(endpoint, new GetWorkHistoriesContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<ResultContract<List<WorkHistoryContract>?>>(result)!;
            }
            else
            {
                return new ResultContract<List<WorkHistoryContract>?>
                {
                    Success = false,
                    ErrorMessage = "Failed to get work history",
                };
            }
        }

        /// <summary>
        /// Unlike the other calls, this returns the non-generic result, so success carries no
        /// payload back.
        /// </summary>
        public async Task<ResultContract> RemoveRangeAsync(
            string? AccessToken,
            string StoreId,
            DayOfWeek DayOfWeek,
            int OrderId)
        {
            var endpoint = $"{Configuration["function_url"]}/api/SchedulerService/RemoveRange?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(endpoint, new RemoveRangeContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                DayOfWeek = DayOfWeek,
                OrderId = OrderId,
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                // Deserialized as the payload-free result type to match the method's return type.
                return JsonSerializer.Deserialize<ResultContract>(result)!;
            }
            else
            {
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to remove range",
                };
            }
        }

        public async Task<ResultContract<ScheduleRangeContract?>> SetStaffAsync(
            string? AccessToken,
            string StoreId,
            DayOfWeek DayOfWeek,
            int Id,
            string StaffName)
        {
            var endpoint = $"{Configuration["function_url"]}/api/SchedulerService/SetStaff?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(endpoint, new SetStaffContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                DayOfWeek = DayOfWeek,
                Id = Id,
                StaffName = StaffName,
            });
            // Same success rule as the other methods: a 2xx status is trusted to carry a result
            // body.
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                // Read as the same nullable range result type that AddRangeAsync returns, so
                // callers handle both replies alike.
                return JsonSerializer.Deserialize<ResultContract<ScheduleRangeContract?>>(result)!;
            }
            else
            {
                return new ResultContract<ScheduleRangeContract?>
                {
                    Success = false,
                    ErrorMessage = "Failed to set staff",
                };
            }
        }
    }
}
