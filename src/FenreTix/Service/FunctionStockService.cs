/*
 * Sends stock operations for a store to a remote HTTP function endpoint and turns the replies into
 * result contracts. Each method builds its URL from the "function_url" and "function_code"
 * configuration values, posts a JSON contract carrying the access token, the store id and the
 * fields for that operation, and then branches on the response status. A success status has its
 * body deserialized into the result type. Any other status becomes a locally built failure result.
 * The methods share only the injected client and configuration, so they need no call order.
 */
using PriviTec;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

namespace FenreTix.Service
{
    public class FunctionStockService : IStockService
    {

        /// <summary>
        /// Shared client used by every call here; each request is a POST with a JSON body,
        /// including the read in GetStocksAsync.
        /// </summary>
        private readonly HttpClient HttpClient;
        /// <summary>
        /// Both keys are read through the indexer on every call rather than cached at construction;
        /// a missing key yields null, which interpolates as an empty string.
        /// </summary>
        private readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;

        /// <summary>
        /// Stores both dependencies without checks, so a null one only fails later, when a method
        /// first uses it.
        /// </summary>
        public FunctionStockService(HttpClient HttpClient, Microsoft.Extensions.Configuration.IConfiguration Configuration)
        {
            this.HttpClient = HttpClient;
            this.Configuration = Configuration;
        }


        public async Task<ResultContract> AddStockAsync(string AccessToken, string StoreId, CreateOrUpdateStockContract Stock)
        {
            // With function_url "X" and function_code "Y" this gives
            // "X/api/StockService/AddStock?code=Y"; the other methods differ only in the operation
            // segment.
            var url = $"{Configuration["function_url"]}/api/StockService/AddStock?code={Configuration["function_code"]}";

            // Transport failures are not caught and propagate to the caller as exceptions, unlike
            // non-success statuses.
            var response = await HttpClient.PostAsJsonAsync(url, new AddStockContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Stock = Stock
            });
            // Only the status code decides the branch; the body is read only when it is a success.
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                // Uses default serializer options, so property names must match the contract's
                // case unless the contract maps them; a literal null body returns null and
                // malformed JSON throws.
                return System.Text.Json.JsonSerializer.Deserialize<ResultContract>(result);
            }
            else
            {
                // A failing status is turned into a result instead of an exception, and the
                // server's response body is discarded.
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to edit stock"

                };
            }
        }

        /// <summary>
        /// Id selects the existing record and Stock carries its new values, both sent in one body.
        /// </summary>
        public async Task<ResultContract> EditStockAsync(string AccessToken, string StoreId, int Id, CreateOrUpdateStockContract Stock)
        {
            var url = $"{Configuration["function_url"]}/api/StockService/EditStock?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(url, new EditStockContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
                Stock = Stock
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                return System.Text.Json.JsonSerializer.Deserialize<ResultContract>(result);
            }
            else
            {
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to edit stock"

                };
            }
        }

        /// <summary>
        /// This is a read, but it still posts a body so the token and store id travel as JSON
        /// rather than in the URL.
        /// </summary>
        public async Task<ResultContract<List<StockContract>>> GetStocksAsync(string AccessToken, string StoreId)
        {
            var url = $"{Configuration["function_url"]}/api/StockService/GetStocks?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(url, new GetStoreContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                // On success Data is whatever the server sent, so it may be null; only the failure
                // branch guarantees a list.
                return System.Text.Json.JsonSerializer.Deserialize<ResultContract<List<StockContract>>>(result);
            }
            else
            {
                // An empty list lets callers enumerate the failure result without a null check.
                return new ResultContract<List<StockContract>>
                {
                    Success = false,
                    ErrorMessage = "Failed to edit stock",
                    Data = new List<StockContract>()
                };
            }
        }

        /// <summary>
        /// Only the record id is sent alongside the token and store id; no stock fields are needed.
        /// </summary>
        public async Task<ResultContract> RemoveStockAsync(string AccessToken, string StoreId, int Id)
        {
            var url = $"{Configuration["function_url"]}/api/StockService/RemoveStock?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(url, new RemoveStockContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                return System.Text.Json.JsonSerializer.Deserialize<ResultContract>(result);
            }
            else
            {
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to edit stock"

                };
            }
        }

        /// <summary>
        /// IsChecked is sent as given, so the call sets the flag to that value rather than toggling
        /// it.
        /// </summary>
        public async Task<ResultContract> SetCheckStockAsync(string AccessToken, string StoreId, int Id, bool IsChecked)
        {
            var url = $"{Configuration["function_url"]}/api/StockService/SetCheckStock?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(url, new SetCheckStockContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
                IsChecked = IsChecked
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                return System.Text.Json.JsonSerializer.Deserialize<ResultContract>(result);
            }
            else
            {
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to edit stock"

                };
            }
        }

        /// <summary>
        /// StockNumber goes out as a JSON number; with default options, NaN or infinity makes
        /// serialization throw before any request is sent.
        /// </summary>
        public async Task<ResultContract> SetStockNumberAsync(string AccessToken, string StoreId, int Id, double StockNumber)
        {
            var url = $"{Configuration["function_url"]}/api/StockService/SetStockNumber?code={Configuration["function_code"]}";

            var response = await HttpClient.PostAsJsonAsync(url, new SetStockNumberContract
            {
                AccessToken = AccessToken,
                StoreId = StoreId,
                Id = Id,
                StockNumber = StockNumber
            });
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                return System.Text.Json.JsonSerializer.Deserialize<ResultContract>(result);
            }
            else
            {
                return new ResultContract
                {
                    Success = false,
                    ErrorMessage = "Failed to edit stock"

                };
            }
        }
    }
}
