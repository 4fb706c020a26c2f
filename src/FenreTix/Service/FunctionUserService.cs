/*
 * Each public method turns one user or store operation into a JSON POST to a remote HTTP function
 * and turns the reply into a ResultContract. The URL is built from the configuration keys
 * "function_url" and "function_code" plus a fixed "/api/UserService/..." route, and the method
 * arguments are copied into a request contract that PostAsJsonAsync serializes. A 2xx reply is
 * deserialized from its body; any other status becomes a locally built failed result with a fixed
 * message. Only the injected HttpClient and IConfiguration are shared, and no call depends on
 * another having run first. Network and JSON exceptions are not caught, so they reach the caller.
 */
using Microsoft.Extensions.Configuration;
using PriviTec;
using System.Net.Http.Json;
using System.Text.Json;

namespace FenreTix.Service;

public class FunctionUserService : IUserService
{
    /// <summary>
    /// Injected and used for every request. Nothing here sets a base address, timeout or headers,
    /// so those come from however the client was configured before injection.
    /// </summary>
    private readonly HttpClient HttpClient;
    /// <summary>
    /// Read again on every call rather than cached, so a changed "function_url" or "function_code"
    /// value is picked up by the next request.
    /// </summary>
    private readonly IConfiguration Configuration;

    /// <summary>
    /// Only stores the two dependencies and checks neither for null. A null Configuration throws on
    /// the first indexer access inside any method, not here.
    /// </summary>
    public FunctionUserService(HttpClient HttpClient, IConfiguration Configuration)
    {
        this.HttpClient = HttpClient;
        this.Configuration = Configuration;
    }

    public async Task<ResultContract> AddOrUpdateDeviceAsync(string AccessToken, string StoreId, DeviceContract Device)
    {
        // The URL is plain concatenation, so a missing key contributes an empty string, because C#
        // concatenation treats null as empty. The code is appended without URL encoding. With
        // function_url "X" and function_code "Y" this gives
        // "X/api/UserService/AddOrUpdateDevice?code=Y". Every method builds its URL the same way.
        string url = Configuration["function_url"] + "/api/UserService/AddOrUpdateDevice?code=" + Configuration["function_code"];
        var response = await HttpClient.PostAsJsonAsync(url, new ManageDeviceContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Device = Device
        });

        // IsSuccessStatusCode covers 200 through 299. The body is read only in that case, so a
        // server error message in a non-2xx body is never seen by the caller.
        if (response.IsSuccessStatusCode)
        {
            // Deserialize with no options matches property names case-sensitively. The reply must
            // therefore use the exact C# property names, even though the request body from
            // PostAsJsonAsync is written with camelCase web defaults. A body of "null" yields a
            // null result rather than a failed ResultContract.
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // A failed reply is turned into a failed result instead of an exception, so callers
            // check Success rather than catching errors. AddOrUpdateDeviceAsync and
            // RemoveDeviceAsync post the same ManageDeviceContract shape to different routes.
            return new ResultContract() { Success = false, ErrorMessage = "Failed to add or update device" };
        }
    }

    public async Task<ResultContract<List<WorkHistoryContract>>> CheckInAsync(string AccessToken, string StoreId, string QRCode, int NumberHistories)
    {
        string url = Configuration["function_url"] + "/api/UserService/checkin?code=" + Configuration["function_code"];
        // Only the empty string is replaced; a null QRCode is sent as null. After this step the
        // server never receives an empty QRCode, only the fixed value "Emtry" in its place.
        if(QRCode == "")
        {
            QRCode = "Emtry";
        }
        // NumberHistories goes into the same request as the check-in. On success the reply carries
        // a list of work history entries rather than a bare status.
        var response = await HttpClient.PostAsJsonAsync(url, new CheckInContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            QRCode = QRCode,
            NumberHistories = NumberHistories
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<List<WorkHistoryContract>>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // Data is left unset on failure, so callers must check Success before using the list.
            return new ResultContract<List<WorkHistoryContract>>() { Success = false, ErrorMessage = "Failed to get checkin" };
        }
    }

    public async Task<ResultContract> CreateStoreAsync(string AccessToken, string StoreId, StoreContract Store)
    {
        string url = Configuration["function_url"] + "/api/UserService/createstore?code=" + Configuration["function_code"];
        // CreateStoreAsync and UpdateStoreAsync send the same CreateOrUpdateStoreContract body;
        // only the route decides which operation the server performs.
        var response = await HttpClient.PostAsJsonAsync(url, new CreateOrUpdateStoreContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Store = Store
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to create store" };
        }
    }

    public async Task<ResultContract> DeleteStoreAsync(string AccessToken, string StoreId)
    {
        string url = Configuration["function_url"] + "/api/UserService/deletestore?code=" + Configuration["function_code"];
        // Only the token and store id are sent; the server decides from these which store to
        // delete.
        var response = await HttpClient.PostAsJsonAsync(url, new DeleteStoreContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to delete store" };
        }
    }

    public async Task<ResultContract<ProfileContract>> GetProfileAsync(string AccessToken)
    {
        string url = Configuration["function_url"] + "/api/UserService/profile?code=" + Configuration["function_code"];
        // Same route and body as the two-argument overload, with IsInClient fixed to false.
        // Calling this is equivalent to GetProfileAsync(AccessToken, false).
        var response = await HttpClient.PostAsJsonAsync(url, new AccessContract()
        {
            AccessToken = AccessToken,
            IsInClient = false
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<ProfileContract>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<ProfileContract>() { Success = false, ErrorMessage = "Failed to get profile" };
        }
    }

    public async Task<ResultContract<ProfileContract>> GetProfileAsync(string AccessToken, bool IsInClient)
    {
        string url = Configuration["function_url"] + "/api/UserService/profile?code=" + Configuration["function_code"];
        // IsInClient is passed through unchanged, which is the only difference from the
        // one-argument overload.
        var response = await HttpClient.PostAsJsonAsync(url, new AccessContract()
        {
            AccessToken = AccessToken,
            IsInClient = IsInClient
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<ProfileContract>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<ProfileContract>() { Success = false, ErrorMessage = "Failed to get profile" };
        }
    }

    public async Task<ResultContract<List<string>>> GetStaffsAsync(string AccessToken, string StoreId)
    {
        string url = Configuration["function_url"] + "/api/UserService/GetStaffs?code=" + Configuration["function_code"];
        // The staff list is requested with a SetDefaultStoreContract, carrying the store in its
        // DefaultStoreId field. ContextUserId and IsInClient are left at their defaults.
        var response = await HttpClient.PostAsJsonAsync(url, new SetDefaultStoreContract()
        {
            AccessToken = AccessToken,
            DefaultStoreId = StoreId
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<List<string>>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // Unlike most failure paths, Data is set to an empty list here. Callers can enumerate
            // the result even after a failed request.
            return new ResultContract<List<string>>() { Success = false, ErrorMessage = "Failed to set default store", Data = new List<string>() };
        }
    }

    public async Task<ResultContract<StoreContract>> GetStoreAsync(string AccessToken, string StoreId)
    {
        string url = Configuration["function_url"] + "/api/UserService/GetStore?code=" + Configuration["function_code"];
        var response = await HttpClient.PostAsJsonAsync(url, new GetStoreContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<StoreContract>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // Data is a new empty StoreContract on failure, so a caller reading Data gets an
            // object with default field values, not null.
            return new ResultContract<StoreContract>() { Success = false, ErrorMessage = "Failed to get store", Data = new StoreContract() };
        }
    }

    public async Task<ResultContract<List<WorkHistoryContract>>> GetWorkHistoryRangesAsync(string AccessToken, string StoreId, DateTime StartTime, DateTime EndTime)
    {
        string url = Configuration["function_url"] + "/api/UserService/workhistorieranges?code=" + Configuration["function_code"];
        // Only StartTime and EndTime bound this query; Number is left at its default. The two
        // count-based work history methods do the reverse.
        var response = await HttpClient.PostAsJsonAsync(url, new GetWorkHistoriesContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            StartTime = StartTime,
            EndTime = EndTime
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<List<WorkHistoryContract>>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<List<WorkHistoryContract>>() { Success = false, ErrorMessage = "Failed to get work histories" };
        }
    }

    public async Task<ResultContract<List<WorkHistoryContract>>> GetWorkHistoriesAsync(string AccessToken, string StoreId, int Number)
    {
        string url = Configuration["function_url"] + "/api/UserService/workhistories?code=" + Configuration["function_code"];
        // Number limits how many entries are asked for; StartTime and EndTime stay at their
        // defaults. The request is the same as GetWorkStoreHistoriesAsync's, and only the route
        // differs.
        var response = await HttpClient.PostAsJsonAsync(url, new GetWorkHistoriesContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Number = Number
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<List<WorkHistoryContract>>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<List<WorkHistoryContract>>() { Success = false, ErrorMessage = "Failed to get work histories" };
        }
    }

    public async Task<ResultContract<List<WorkHistoryContract>>> GetWorkStoreHistoriesAsync(string AccessToken, string StoreId, int Number)
    {
        string url = Configuration["function_url"] + "/api/UserService/workstorehistories?code=" + Configuration["function_code"];
        // Same body as GetWorkHistoriesAsync, posted to the "workstorehistories" route instead of
        // "workhistories".
        var response = await HttpClient.PostAsJsonAsync(url, new GetWorkHistoriesContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Number = Number
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract<List<WorkHistoryContract>>>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<List<WorkHistoryContract>>() { Success = false, ErrorMessage = "Failed to get work histories" };
        }
    }

    public async Task<ResultContract> PushMessageStartAsync(string AccessToken, string TargetId, string StoreId)
    {
        string url = Configuration["function_url"] + "/api/UserService/PushMessageStart?code=" + Configuration["function_code"];
        // TargetId and StoreId are sent together, and the reply is only a success flag with an
        // optional message.
        var response = await HttpClient.PostAsJsonAsync(url, new PushMessageStoreContract()
        {
            AccessToken = AccessToken,
            TargetId = TargetId,
            StoreId = StoreId
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to push message" };
        }
    }

    public async Task<ResultContract> RemoveDeviceAsync(string AccessToken, string StoreId, DeviceContract Device)
    {
        string url = Configuration["function_url"] + "/api/UserService/RemoveDevice?code=" + Configuration["function_code"];
        // Same body and failure message as AddOrUpdateDeviceAsync; only the route differs. A
        // caller cannot tell the two apart from ErrorMessage alone.
        var response = await HttpClient.PostAsJsonAsync(url, new ManageDeviceContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Device = Device
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to add or update device" };
        }
    }

    public async Task<ResultContract> RemoveMemberFromStoreAsync(string AccessToken, string StoreId, string UserId)
    {
        string url = Configuration["function_url"] + "/api/UserService/RemoveMemberFromStore?code=" + Configuration["function_code"];
        // UserId names the member to remove; the access token identifies the caller making the
        // request.
        var response = await HttpClient.PostAsJsonAsync(url, new RemoveMemberContract()
        {
            AccessToken = AccessToken,
            UserId = UserId,
            StoreId = StoreId
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to remove member" };
        }
    }

    public async Task<ResultContract> RequestPermissionConfirmAsync(string AccessToken, int RequestId)
    {
        string url = Configuration["function_url"] + "/api/UserService/RequestPermissionConfirm?code=" + Configuration["function_code"];
        // RequestId is an int, unlike the string ids used elsewhere. RequestPermissionConfirmAsync
        // and RequestPermissionDeniedAsync send the same PermissionContract and differ only in
        // route.
        var response = await HttpClient.PostAsJsonAsync(url, new PermissionContract()
        {
            AccessToken = AccessToken,
            RequestId = RequestId,
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // A ResultContract<StoreContract> can be returned as ResultContract, so the generic
            // type derives from the non-generic one. Callers see only the base members unless they
            // cast.
            return new ResultContract<StoreContract>() { Success = false, ErrorMessage = "Failed to confirm request", Data = new StoreContract() };
        }
    }

    public async Task<ResultContract> RequestPermissionDeniedAsync(string AccessToken, int RequestId)
    {
        string url = Configuration["function_url"] + "/api/UserService/RequestPermissionDenied?code=" + Configuration["function_code"];
        var response = await HttpClient.PostAsJsonAsync(url, new PermissionContract()
        {
            AccessToken = AccessToken,
            RequestId = RequestId,
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // As on the confirm path, the failure object carries an empty StoreContract in Data,
            // hidden behind the base return type.
            return new ResultContract<StoreContract>() { Success = false, ErrorMessage = "Failed to denied request", Data = new StoreContract() };
        }
    }

    public async Task<ResultContract> RequestPermissionStoreAsync(string AccessToken, string StoreId)
    {
        string url = Configuration["function_url"] + "/api/UserService/RequestPermissionStore?code=" + Configuration["function_code"];
        // Reuses GetStoreContract, so this request has the same shape as GetStoreAsync's. Only the
        // route and the base-typed return differ.
        var response = await HttpClient.PostAsJsonAsync(url, new GetStoreContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<StoreContract>() { Success = false, ErrorMessage = "Failed to get store", Data = new StoreContract() };
        }
    }

    public async Task<ResultContract> SetDefaultStoreAsync(string AccessToken, string StoreId)
    {
        string url = Configuration["function_url"] + "/api/UserService/setdefaultstore?code=" + Configuration["function_code"];
        // ContextUserId is sent as an empty string and IsInClient as false. This overload
        // therefore matches calling the four-argument one with "" and false.
        var response = await HttpClient.PostAsJsonAsync(url, new SetDefaultStoreContract()
        {
            AccessToken = AccessToken,
            DefaultStoreId = StoreId,
            ContextUserId = "",
            IsInClient = false
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to set default store" };
        }
    }

    public async Task<ResultContract> SetDefaultStoreAsync(string AccessToken, string StoreId, string ContextUserId, bool IsInClient)
    {
        string url = Configuration["function_url"] + "/api/UserService/setdefaultstore?code=" + Configuration["function_code"];
        // Both extra arguments are forwarded as given; no null or empty check is made on
        // ContextUserId.
        var response = await HttpClient.PostAsJsonAsync(url, new SetDefaultStoreContract()
        {
            AccessToken = AccessToken,
            DefaultStoreId = StoreId,
            ContextUserId = ContextUserId,
            IsInClient = IsInClient
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to set default store" };
        }
    }

    public async Task<ResultContract> SetStaffsAsync(string AccessToken, string StoreId, List<string> Staffs)
    {
        string url = Configuration["function_url"] + "/api/UserService/SetStaffs?code=" + Configuration["function_code"];
        // The whole Staffs list is sent in one request. The failure path returns an empty list
        // wrapped in a ResultContract<List<string>>, seen by the caller as the base type.
        var response = await HttpClient.PostAsJsonAsync(url, new SetStaffsContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Staffs = Staffs,
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract<List<string>>() { Success = false, ErrorMessage = "Failed to set default store", Data = new List<string>() };
        }
    }

    public async Task<ResultContract> UpdateMemberAsync(string AccessToken, string StoreId, MemberContract Member)
    {
        string url = Configuration["function_url"] + "/api/UserService/UpdateMember?code=" + Configuration["function_code"];
        // StoreId and Member travel together, so the server receives the store and the member data
        // in the same body.
        var response = await HttpClient.PostAsJsonAsync(url, new UpdateMemberContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Member = Member
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            return new ResultContract() { Success = false, ErrorMessage = "Failed to update store" };
        }
    }

    /// <summary>
    /// Uses the "updatestore" route, while CreateStoreAsync uses "createstore" with the same
    /// CreateOrUpdateStoreContract body.
    /// </summary>
    public async Task<ResultContract> UpdateStoreAsync(string AccessToken, string StoreId, StoreContract Store)
    {
        string url = Configuration["function_url"] + "/api/UserService/updatestore?code=" + Configuration["function_code"];
        // Body construction is identical to CreateStoreAsync, including StoreId being sent
        // alongside the Store object itself.
        var response = await HttpClient.PostAsJsonAsync(url, new CreateOrUpdateStoreContract()
        {
            AccessToken = AccessToken,
            StoreId = StoreId,
            Store = Store
        });

        if (response.IsSuccessStatusCode)
        {
            return JsonSerializer.Deserialize<ResultContract>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            // The failure message is the same text UpdateMemberAsync returns, so ErrorMessage
            // alone does not show which of the two operations failed.
            return new ResultContract() { Success = false, ErrorMessage = "Failed to update store" };
        }
    }
}
