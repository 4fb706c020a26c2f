/*
 * Runs the stock page for one store: it loads that store's stock items through IStockService, lets
 * the user search, create, edit and delete them, and keeps counts in step with a SignalR hub.
 * OnInitializedAsync builds the hub connection and empties the lists. The first OnAfterRenderAsync
 * starts the connection. OnParametersSetAsync picks TargetStoreId and starts LoadDatabaseStock,
 * which fills DataStocks, the list that every edit, delete and hub update looks items up in by Id.
 * The create and edit dialogs are shown through the Is* flags, and images are resized by script
 * that reads the picked file back through FileReference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using FenreTix.Layout;
using FenreTix.Service;
using FenreTix.ViewModel;
using PriviTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using System.Drawing;
using System.Net.Http.Headers;
using System.IO;

namespace FenreTix.Pages
{
    [Layout(typeof(LeanLayout))]
    [Route("/stock")]
    [Route("/{StoreId}/stock")]
    public partial class Stock : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Set only by the "/{StoreId}/stock" route and null under "/stock". OnParametersSetAsync
        /// prefers it over the store selected in UIService.
        /// </summary>
        [Parameter]
        public string StoreId { get; set; }

        /// <summary>
        /// Compared by order in InitIfNot, so ServiceInitCompleted or any later state allows the
        /// webflow script to start.
        /// </summary>
        [CascadingParameter] public StateLiff LiffState { get; set; }

        /// <summary>
        /// OnParametersSetAsync loads stock only when this is LoadCompleted or
        /// LoadCompleted_Authorized.
        /// </summary>
        [CascadingParameter] public StateStore StoreState { get; set; }

        string _SearchTxt = "";
        /// <summary>
        /// Setting a non-empty value filters at once; setting "" does not refilter, so ClearSearch
        /// empties DisplayStocks itself.
        /// </summary>
        string SearchTxt
        {
            get
            {
                return _SearchTxt;
            }
            set
            {
                _SearchTxt = value;
                if (value.Length > 0)
                {
                    InitDataDisplay();
                }
            }
        }

        /// <summary>
        /// Dialog flags read by the markup; Close resets all four.
        /// </summary>
        bool IsShowBackDrop = false;

        bool IsShowCreate = false;
        bool IsShowEdit = false;
        bool IsShowDelete = false;

        public CreateOrUpdateStockContract ModelCreate { get; set; }
        public CreateOrUpdateStockContract ModelEdit { get; set; }

        /// <summary>
        /// Master list for the loaded store; each edit, delete and hub update finds its item here
        /// by Id, and a new load replaces this instance.
        /// </summary>
        List<StockViewModel> DataStocks = new List<StockViewModel>();

        List<string> GroupNames = new List<string>();

        /// <summary>
        /// Set by LoadDatabaseStock to the first named group after sorting.
        /// </summary>
        string GroupNameSelected = "";
        List<StockViewModel> Stocks = new List<StockViewModel>();

        /// <summary>
        /// Search results from InitDataDisplay, rebuilt on each non-empty search.
        /// </summary>
        List<StockViewModel> DisplayStocks = new List<StockViewModel>();

        /// <summary>
        /// The item last opened by SelectedImage; SubmitDelete removes the item with its Id.
        /// </summary>
        StockViewModel ShowItem = new StockViewModel();


        [Inject] private IStockService StockService { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private IUserService UserService { get; set; }

        [Inject] private IUIService UIService { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// SignalR
        /// </summary>
        HubConnection hubConnection;

        /// <summary
        /// init connection
        /// <summary
        public async Task initHubConnection()
        {
            // Every list and the group choice start empty, so nothing from an earlier state shows
            // before the first load.
            GroupNames = new List<string>();
            GroupNameSelected = "";
            DataStocks = new List<StockViewModel>();
            Stocks = new List<StockViewModel>();
            DisplayStocks = new List<StockViewModel>();

            // The hub endpoint is the function_url setting plus "/api", the same base used for
            // image URLs and the update post.
            var url = $"{Configuration["function_url"]}/api";

            Console.WriteLine($"hubConnection url : {url}");

            // Only built here; OnAfterRenderAsync starts it, so all three handlers are registered
            // before any message can arrive.
            hubConnection = new HubConnectionBuilder()
                .WithUrl(url)
                .Build();

            // Hub callbacks arrive outside the renderer's context, so the rerender goes through
            // InvokeAsync; "UpdateMessage" and "newMessage" are handled alike.
            hubConnection.On<string>("UpdateMessage", message =>
            {
                this.MessagePublic = message;
                InvokeAsync(StateHasChanged);

            });

            hubConnection.On<string>("newMessage", message =>
            {
                this.MessagePublic = message;
                InvokeAsync(StateHasChanged);
            });

            // Only the count is copied onto the matching item in DataStocks; First throws when no
            // item has that Id, for example before a load finishes.
            hubConnection.On<StockViewModel>("UpdateStock", (response) =>
            {
                var stock = DataStocks
                .First(x => x.Id == response.Id);

                stock.StockNumber = response.StockNumber;
                InvokeAsync(StateHasChanged);
            });
        }

        protected override async Task OnInitializedAsync()
        {
            // Once, before the first load: initHubConnection empties the lists.
            await initHubConnection();
        }

        /// <summary>
        /// First Load
        /// <summary
        bool IsInitWebflow = false;
        /// <summary>
        /// Set after the first render; InitIfNot waits for it because script calls through
        /// JSRuntime need a rendered page.
        /// </summary>
        bool IsPassFirstRender = false;
        /// <summary>
        /// Start failures are caught and logged, so the layout is still initialised and the page
        /// works without live updates.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                try
                {
                    await hubConnection?.StartAsync();
                    Console.WriteLine("hubConnection Start");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Exception : {ex.Message}");
                }
                // An empty string is passed when the page came in through "/stock".
                UIService.LayoutInit(StoreId ?? "");
                IsPassFirstRender = true;
                // Called both here and from OnParametersSetAsync because either the first render
                // or the LIFF state may become ready last.
                InitIfNot();
            }
        }

        /// <summary>
        /// TargetStoreId is the store every service call writes to; LoadedStoreId is the last store
        /// whose load started, so the same store isn't fetched again.
        /// </summary>
        string TargetStoreId;
        string LoadedStoreId;

        /// <summary>
        /// Fire-and-forget; IsInitWebflow is set before the await, so a second call made during
        /// InitWebflow does not run it again.
        /// </summary>
        async void InitIfNot()
        {
            if (!IsInitWebflow && IsPassFirstRender && LiffState >= StateLiff.ServiceInitCompleted)
            {
                IsInitWebflow = true;
                await JSRuntime.InvokeVoidAsync("InitWebflow", 0);
                StateHasChanged();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            if (StoreState == StateStore.LoadCompleted || StoreState == StateStore.LoadCompleted_Authorized)
            {
                // The route StoreId wins; the UI selection is used only when the route has none.
                if (UIService.StoreSelected != null || StoreId != null)
                {
                    TargetStoreId = "";
                    if (StoreId != null)
                    {
                        TargetStoreId = StoreId;
                    }
                    else if (UIService.StoreSelected != null)
                    {
                        TargetStoreId = UIService.StoreSelected.StoreId;
                    }

                    // Loaded once per store, since every cascade change sets the parameters again; not
                    // awaited, so parameter handling completes while the load runs and renders on its own.
                    if (TargetStoreId != LoadedStoreId)
                    {
                        LoadedStoreId = TargetStoreId;
                        LoadDatabaseStock();
                    }
                }
            }

            // Runs on every parameter set because LiffState is cascaded and may just have reached
            // the required state.
            InitIfNot();
        }


        /// <summary
        /// Clear Search TxT
        /// <summary>

        bool IsShowClear = false;

        /// <summary>
        /// Assigning "" to SearchTxt skips filtering, so the results list is cleared here
        /// explicitly.
        /// </summary>
        void ClearSearch()
        {
            SearchTxt = "";
            DisplayStocks = new List<StockViewModel>();
            InvokeAsync(StateHasChanged);
        }
        /// <summary
        /// Create
        /// <summary>

        string Message = "";
        /// <summary>
        /// Form context for the create dialog, rebuilt in ShowCreate so old validation messages
        /// don't carry over.
        /// </summary>
        EditContext editContext;

        /// <summary>
        /// Raised and rendered before each service call and cleared after it, whether the call
        /// succeeded or not.
        /// </summary>
        bool IsBusy = false;

        string errorMessage;

        Random random = new Random();
        /// <summary>
        /// Empty until the first image edit; after that, LoadDatabaseStock puts the same token into
        /// every image URL it builds.
        /// </summary>
        string ImageRnd = "";

        /// <summary>
        /// Random letters and digits, used to make an image URL new so the browser fetches it again.
        /// </summary>
        string GenerateRandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            // Each character is drawn on its own from 62 choices, so length 5 gives 62^5 possible
            // tokens.
            return new string(Enumerable.Range(0, length).Select(_ => chars[random.Next(chars.Length)]).ToArray());
        }

        /// <summary>
        /// A byte count as a short size text, e.g. "350 KB" or "4.2 MB".
        /// </summary>
        static string PrettySize(long bytes)
        {
            string[] units = { "bytes", "KB", "MB", "GB" };
            double size = bytes;
            int unit = 0;
            // Divides by 1024 until the value is under 1024 or the unit is GB: 1,500,000 bytes →
            // 1464.8 → 1.43, shown as "1.4 MB". Sizes under 1024 print the raw count, and 5 TB
            // stays "5120 GB".
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return unit == 0 ? $"{bytes} bytes" : $"{size:0.#} {units[unit]}";
        }

        private async Task SubmitCreate()
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);

            // Written to the store the page loaded (TargetStoreId), which a route StoreId sets, not
            // to the store selected in the UI.
            var result = await StockService.AddStockAsync(UIService.AccessToken, TargetStoreId, ModelCreate);
            if (result.Success)
            {
                // The create form's fields are mapped onto view-model names (MinimumStock →
                // StockMinimum, NumberStock → StockNumber, IncrementalStock → StockIncremental).
                var newitem = new StockViewModel() { 
                    
                    Name = ModelCreate.Name,
                    Store = ModelCreate.Store,
                    StockMinimum = ModelCreate.MinimumStock,  
                    StockNumber = ModelCreate.NumberStock,
                    StockIncremental = ModelCreate.IncrementalStock,
                    Unit = ModelCreate.Unit,
                    Order = ModelCreate.Order,
                    GroupName = ModelCreate.GroupName,

                    ImageContentType = ModelCreate.ImageContentType,
                    ImageBytesBase64 = ModelCreate.ImageBytesBase64,
                    ImageSrc = "",
                };

                // Items created with no image keep an empty source.
                if(!string.IsNullOrEmpty(newitem.ImageContentType))
                {
                    // ImageBytesBase64 holds raw bytes here; they are encoded only to build this
                    // data URL.
                    newitem.ImageSrc = $"data:{ModelCreate.ImageContentType};base64,{Convert.ToBase64String(ModelCreate.ImageBytesBase64)}";
                }

                // The new item is added locally without an Id, and the Id-based lookups elsewhere
                // depend on the list being reloaded first: Close reloads it outside the chat-app
                // client, and it is reloaded here otherwise.
                DataStocks.Add(newitem);

                Close();
                if (UIService.LIFF == null || UIService.LIFF.IsInClient)
                {
                    await LoadDatabaseStock();
                }
            }

            // On failure the dialog stays open with its input, and only the busy state is cleared.
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary
        /// Edit
        /// <summary>

        EditContext editStockContext;

        /// <summary>
        /// Copies the item into a new contract, so changes in the dialog touch the list item only
        /// after SubmitCreateOrUpdate succeeds; IsUpdateImage stays false until a file is picked or
        /// cleared.
        /// </summary>
        async Task SelectedImage(StockViewModel stock)
        {
            ShowItem = stock;

            ModelEdit = new CreateOrUpdateStockContract()
            {
                Id = ShowItem.Id,
                Name = ShowItem.Name,
                Store = ShowItem.Store,
                MinimumStock = ShowItem.StockMinimum,
                NumberStock = ShowItem.StockNumber,
                IncrementalStock = ShowItem.StockIncremental,
                Unit = ShowItem.Unit,
                Order = ShowItem.Order,
                GroupName = ShowItem.GroupName,

                ImageContentType = ShowItem.ImageContentType,
                ImageBytesBase64 = ShowItem.ImageBytesBase64,
                ImageSrc = ShowItem.ImageSrc,
                IsUpdateImage = false
            };

            // A preview is built only when both a content type and some bytes exist; otherwise the
            // previous item's preview is cleared.
            imagePreviewUrl = "";
            if (!string.IsNullOrEmpty(ModelEdit.ImageContentType) && ModelEdit.ImageBytesBase64.Any())
            {
                imagePreviewUrl = $"data:{ModelEdit.ImageContentType};base64,{Convert.ToBase64String(ModelEdit.ImageBytesBase64)}";
            }

            FileReduced = "";
            Information = "";

            // A new context each time the dialog opens, so validation state from the previous item
            // is dropped.
            editStockContext = new EditContext(ModelEdit);

            IsShowBackDrop = false;
            IsShowEdit = true;
            StateHasChanged();
        }

        Microsoft.AspNetCore.Components.Forms.IBrowserFile _selectedFile;
        /// <summary>
        /// 5 MiB, or 5,242,880 bytes; used for the size check and also as the read limit in
        /// FileReference.
        /// </summary>
        const long MaxFileSize = 5 * 1024 * 1024;

        private byte[] _fileBytes;
        private string imagePreviewUrl;
        bool IsResizing = false;
        string MessageLoading = "";

        /// <summary>
        /// BeforeSize and CompressionSize hold exact byte counts; FileReduced and Information are
        /// the label and detail texts shown under the picker.
        /// </summary>
        string BeforeSize = "";
        string CompressionSize = "";
        string FileReduced = "";
        string Information = "";

        private async Task HandleFileSelected(InputFileChangeEventArgs e)
        {
            // ModelEdit is null in the create dialog, which uses ModelCreate below.
            // Marked as an image update before any checks, so even a rejected file leaves the
            // stored image flagged for replacement with the emptied fields below.
            ModelEdit?.IsUpdateImage = true;

            _selectedFile = null;
            imagePreviewUrl = "";
            BeforeSize = "";
            CompressionSize = "";
            FileReduced = "";
            Information = "";
            ModelEdit?.ImageSrc = "";
            ModelEdit?.ImageBytesBase64 = new List<byte>().ToArray();
            ModelEdit?.ImageContentType = "";

            // Used by both dialogs; fields of ModelEdit and ModelCreate are written only when that
            // model exists.
            _selectedFile = e.File;

            var fileSize = e.File.Size;

            // A 6,000,000-byte file exceeds 5,242,880 and reports "5.7 MB uploaded, 5MB limit".
            // The clearFileInput script is called with "fileInput", and nothing is read.
            if (fileSize > MaxFileSize)
            {
                FileReduced = $"File too large";
                Information = $"{PrettySize(fileSize)} uploaded, 5MB limit";

                await JSRuntime.InvokeVoidAsync("clearFileInput", "fileInput");
                return;
            }

            BeforeSize = $"{fileSize:N0} bytes";

            // Passes a reference so script can call the JSInvokable ReadBytes; the using disposes
            // the reference once resizeImage has returned.
            using var streamRef = DotNetObjectReference.Create(new FileReference(_selectedFile, MaxFileSize));

            var resizedImageBytes = await JSRuntime.InvokeAsync<byte[]>("resizeImage", streamRef);

            // The preview pairs the file's original content type with the resized bytes, the same
            // pair that is stored on the model.
            imagePreviewUrl = $"data:{_selectedFile.ContentType};base64,{Convert.ToBase64String(resizedImageBytes)}";

            // When both models exist, both get the resized image.
            ModelEdit?.ImageBytesBase64 = resizedImageBytes;
            ModelEdit?.ImageContentType = _selectedFile.ContentType;
            if(ModelCreate != null)
            {
                ModelCreate.ImageBytesBase64 = resizedImageBytes;
                ModelCreate.ImageContentType = _selectedFile.ContentType;
            }

            var reducedSize = resizedImageBytes.Count();
            CompressionSize = $"{reducedSize:N0} bytes";

            FileReduced = "File size: ";

            // Shows original and resized size side by side, such as "4.2 MB ⇢ 350 KB".
            Information = $"{PrettySize(fileSize)} ⇢ {PrettySize(reducedSize)}";

            StateHasChanged();
        }

        /// <summary>
        /// Edit dialog only, since ModelEdit is used without a null check. Flagging IsUpdateImage
        /// with emptied fields makes the next save send an image update with no image.
        /// </summary>
        async void ClearImage()
        {
            ModelEdit.IsUpdateImage = true;

            _selectedFile = null;
            imagePreviewUrl = "";
            BeforeSize = "";
            CompressionSize = "";
            FileReduced = "";
            Information = "";
            ModelEdit.ImageSrc = "";
            ModelEdit.ImageBytesBase64 = new List<byte>().ToArray();
            ModelEdit.ImageContentType = "";

            StateHasChanged();
        }

        async Task SaveSelectedImage()
        {
            if (_fileBytes != null)
            {
                await SaveImageToDatabase(_selectedFile.Name, _fileBytes);
            }
        }

        async Task SaveImageToDatabase(string name, byte[] data)
        {
            var image = new ImageFile()
            {
                Name = name,
                Data = data
            };
        }


        /// <summary>
        /// Ids are kept as strings on the view models and converted to int for each service call.
        /// </summary>
        async Task SubmitCreateOrUpdate()
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);

            var result = await StockService.EditStockAsync(
                UIService.AccessToken, 
                TargetStoreId, 
                Convert.ToInt32(ModelEdit.Id),
                ModelEdit);
            
            if (result.Success)
            {
                // The list item is updated only after the service accepts the edit.
                var item = DataStocks
                .Where(x => x.Id == ModelEdit.Id)
                .First();

                item.Name = ModelEdit.Name;
                item.Store = ModelEdit.Store;
                item.StockMinimum = ModelEdit.MinimumStock;
                item.StockNumber = ModelEdit.NumberStock;
                item.StockIncremental = ModelEdit.IncrementalStock;
                item.Unit = ModelEdit.Unit;
                item.Order = ModelEdit.Order;
                item.GroupName = ModelEdit.GroupName;

                // Byte arrays compare by reference here, so any array that HandleFileSelected or
                // ClearImage put on the model counts as a change, while an untouched model keeps
                // the item's own array and is skipped.
                if (item.ImageContentType != ModelEdit.ImageContentType || item.ImageBytesBase64 != ModelEdit.ImageBytesBase64)
                {
                    item.ImageContentType = ModelEdit.ImageContentType;
                    item.ImageBytesBase64 = ModelEdit.ImageBytesBase64;
                    item.ImageSrc = "";

                    StateHasChanged();

                    // A random query value is appended so the browser fetches the image again
                    // rather than reusing the cached one under the same URL; loads keep it too.
                    ImageRnd = GenerateRandomString(5);
                    item.ImageSrc = $"{Configuration["function_url"]}/api/images/{TargetStoreId}/{item.Id}?code={Configuration["function_code"]}&rnd={ImageRnd}";
                    // An item left without an image uses the bundled placeholder, the same rule
                    // LoadDatabaseStock applies.
                    if (string.IsNullOrEmpty(item.ImageContentType))
                    {
                        item.ImageSrc = "images/logo-t-256.png";
                    }
                }

                
                // Keeps ShowItem pointing at the updated list item before the dialogs are closed.
                ShowItem = item;
                Close();
            }

            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary
        /// Delete
        /// <summary>

        async Task SubmitDelete()
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);

            // Removes the item last opened in the edit dialog, not one chosen on the delete
            // prompt.
            var result = await StockService.RemoveStockAsync(UIService.AccessToken, TargetStoreId, Convert.ToInt32(ShowItem.Id));
            if (result.Success)
            {
                var delete = DataStocks
                .Where(x => x.Id == ShowItem.Id)
                .First();

                // Removed locally without a reload, and the dialogs are hidden only when the
                // delete succeeded.
                DataStocks.Remove(delete);

                IsShowDelete = false;
                IsShowEdit = false;

            }

            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// LIFF
        /// <summary
        async Task Login()
        {
            // The current page URI is handed to the LIFF login as the place to come back to.
            await JSRuntime.LIFF_LoginAsync(NavigationManager.Uri);
        }

        /// <summary
        /// Load Database
        /// <summary
        async Task LoadDatabaseStock()
        {
            // Does nothing without a target store, so a page with neither a route store nor a
            // selection stays empty.
            if (!string.IsNullOrEmpty(TargetStoreId))
            {
                // The lists are reset before the request, so a failed load leaves the page empty
                // rather than showing the previous store. Each load fills only the list it set, so
                // an overlapping earlier load fills a list no longer shown.
                GroupNames = new List<string>();

                var dataStocks = new List<StockViewModel>();
                DataStocks = dataStocks;

                IsBusy = true;
                await InvokeAsync(StateHasChanged);

                var stocks = await StockService.GetStocksAsync(UIService.AccessToken, TargetStoreId);
                if (stocks.Success)
                {
                    foreach (var item in stocks.Data)
                    {
                        // Service fields are mapped onto the view model (DealerName → Store,
                        // MinimumBoundary → StockMinimum, Incremental → StockIncremental, IsCheck
                        // → IsCheckComplete); image bytes are not loaded, and the picture comes
                        // from the images URL.
                        var newitem = new StockViewModel()
                        {
                            Id = item.Id.ToString(),
                            Order = item.Order,
                            GroupName = item.GroupName,
                            Name = item.Name,
                            Description = "",
                            Store = item.DealerName,
                            Unit = item.Unit,
                            StockMinimum = item.MinimumBoundary,
                            StockNumber = item.NumberStock,
                            StockIncremental = item.Incremental,
                            IsCheckComplete = item.IsCheck,
                            IsRemove = item.IsRemove,
                            ImageSrc = $"{Configuration["function_url"]}/api/images/{TargetStoreId}/{item.Id}?code={Configuration["function_code"]}&rnd={ImageRnd}",
                        };
                        if (string.IsNullOrEmpty(item.ImageContentType))
                        {
                            newitem.ImageSrc = $"images/logo-t-256.png";
                        }

                        dataStocks.Add(newitem);
                    }
                }

                // Built from DataStocks, which is this load's list unless a newer load has
                // replaced it.
                GroupNames = DataStocks.GroupBy(x => x.GroupName).Select(x => x.Key).ToList();
                GroupNames = GroupNames.OrderBy(x => x).ToList();

                // Group names are sorted, so an empty or null name comes first; when it does and a
                // named group exists, the first named group is picked instead.
                if (GroupNames.Count > 0 && string.IsNullOrEmpty(GroupNames[0]) && GroupNames.Count > 1)
                {
                    // Groups "Dry", "" and "Frozen" sort to "", "Dry", "Frozen", so "Dry" is
                    // picked. When the only group is unnamed, the earlier choice is left as it
                    // was.
                    GroupNameSelected = GroupNames[1];
                }
                else if (GroupNames.Count > 0 && !string.IsNullOrEmpty(GroupNames[0]))
                {
                    GroupNameSelected = GroupNames[0];
                }

                // Cleared even when the fetch failed, leaving the emptied lists on screen.
                IsBusy = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Common
        /// <summary
        async Task LoadDatabaseMenu()
        {
            Stocks = new List<StockViewModel>();

            MessageDes = $"ของแห้ง - {(Stocks != null && Stocks.Count > 0 ? Stocks.Count : 0)}";
            DisplayStocks = Stocks;

            await InvokeAsync(StateHasChanged);

            InitIfNot();
        }

        void InitDataDisplay()
        {
            // An empty search only rerenders and leaves DisplayStocks as it was.
            if (SearchTxt.Length == 0)
            {
                InvokeAsync(StateHasChanged);
                return;
            }

            DisplayStocks = new List<StockViewModel>();
            // string.Contains is an ordinal, case-sensitive match, so searching "rice" does not
            // find "Rice".
            DisplayStocks.AddRange(DataStocks.Where(x => x.Name.Contains(SearchTxt)));

            MessageDes = $" - ({DisplayStocks.Count} แฝ) ";
            InvokeAsync(StateHasChanged);
        }


        ImageFile GenerateImageFile(string name, byte[] data)
        {
            return new ImageFile()
            {
                Name = name,
                Data = data
            };
        }

        string MessageDes = "";
        string MessageIndexDb = "";

        async void GenerateIndexDb()
        {
            try
            {
            }
            catch (Exception ex)
            {
            }
        }

        private void Toggle()
        {
            IsShowCreate = !IsShowCreate;
            IsShowEdit = !IsShowEdit;
        }

        /// <summary>
        /// Opens the create dialog with a fresh model: count and minimum 0, step 1 and a default
        /// unit, plus a new EditContext.
        /// </summary>
        private void ShowCreate()
        {
            IsShowBackDrop = false;
            imagePreviewUrl = "";
            Information = "";
            ModelCreate = new CreateOrUpdateStockContract()
            {
                Unit = "หน่วย",
                MinimumStock = 0,
                NumberStock = 0,
                IncrementalStock = 1
            };
            editContext = new EditContext(ModelCreate);
            IsShowCreate = true;

            MessagePublic = "";
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Hides create and toggles edit, so calling it twice closes the edit dialog.
        /// </summary>
        private void ShowEdit()
        {
            IsShowCreate = false;
            IsShowEdit = !IsShowEdit;
        }

        private void ShowDelete()
        {
            IsShowDelete = !IsShowDelete;
        }

        private void Close()
        {
            IsShowBackDrop = false;
            IsShowCreate = false;
            IsShowEdit = false;
            IsShowDelete = false;

            // Inside the LIFF client the image fields are kept and nothing is reloaded. Outside it
            // they are cleared and the list is reloaded. With no LIFF object they are only
            // cleared.
            if (UIService.LIFF != null)
            {
                if (!UIService.LIFF.IsInClient)
                {
                    _selectedFile = null;
                    imagePreviewUrl = "";
                    BeforeSize = "";
                    CompressionSize = "";
                    FileReduced = "";
                    Information = "";

                    // Not awaited; the reload renders by itself when it finishes.
                    LoadDatabaseStock();
                }
            }
            else
            {
                _selectedFile = null;
                imagePreviewUrl = "";
                BeforeSize = "";
                CompressionSize = "";
                FileReduced = "";
                Information = "";
            }

            MessagePublic = "";
            InvokeAsync(StateHasChanged);
        }

        string MessagePublic = "";

        private async Task UpdateStockNumber(StockViewModel item, ChangeEventArgs e)
        {

            var number = Convert.ToDouble(e.Value);
            // Kept on the item too, so the buy list and the next step start from the typed count.
            item.StockNumber = number;
            // Saved without a rerender or a hub post, unlike UpdateStockNumberDisplay.
            await StockService.SetStockNumberAsync(UIService.AccessToken, TargetStoreId, Convert.ToInt32(item.Id), number);

        }

        private async Task UpdateStockNumberDisplay(StockViewModel item)
        {
            // Counts the items flagged IsNeedMore and renders that count before the save starts.
            MessagePublic = $"รายการซื้อของ " + DataStocks.Count(x => x.IsNeedMore == true).ToString();
            StateHasChanged();

            await StockService.SetStockNumberAsync(UIService.AccessToken, TargetStoreId, Convert.ToInt32(item.Id), item.StockNumber);
            // After saving, the whole item is posted as JSON to the function's
            // StockHub_UpdateStock endpoint; the response is not checked.
            await HttpClient.PostAsJsonAsync($"{Configuration["function_url"]}/api/StockHub_UpdateStock?code={Configuration["function_code"]}", item);

        }

        private async Task UpdateCheckDisplay(StockViewModel item)
        {
            MessagePublic = $"รายการซื้อของ " + DataStocks.Count(x => x.IsNeedMore == true).ToString();
            StateHasChanged();

            // Saves only the check flag, which UpdateIntoStock later reads to choose the items to
            // restock.
            await StockService.SetCheckStockAsync(UIService.AccessToken, TargetStoreId, Convert.ToInt32(item.Id), item.IsCheckComplete);
        }

        async Task SharedStock()
        {
            // Runs only inside the LIFF client and only when at least one item needs more stock.
            if (UIService.LIFF != null && UIService.LIFF.IsInClient && DataStocks != null && DataStocks.Count(x => x.IsNeedMore) > 0)
            {
                var message = $"รายการที่ต้องสั่งซื้อ{Environment.NewLine}";

                foreach (var item in DataStocks.Where(x => x.IsNeedMore == true))
                {
                    // Adds one line per item, in the form "Name: StockNeed Unit", after a header
                    // line.
                    message += $"{Environment.NewLine}{item.Name}: {item.StockNeed} {item.Unit}";
                }


                var isSent = await JSRuntime.LIFF_SendMessagesAsync(message);
                if (!isSent)
                {
                    // When sending fails, an alert is shown and the window stays open; the window
                    // is closed only after a successful send.
                    await JSRuntime.InvokeVoidAsync("alert", "ส่งข้อความไม่สำเร็จ");

                    return;
                }

                await JSRuntime.LIFF_CloseWindowAsync();
            }
        }

        async Task UpdateIntoStock()
        {
            if (DataStocks != null && DataStocks.Count > 0)
            {
                var BuyList = DataStocks.Where(x => x.IsCheckComplete == true);
                // Each checked item is unchecked and topped up, then its count and cleared flag
                // are saved with two requests, one item at a time; the page rerenders once after
                // all items.
                foreach (var item in BuyList)
                {
                    item.IsCheckComplete = false;
                    // The shortfall is rounded with midpoint values going up before it is added,
                    // so an item at 2.5 with a minimum of 5 gets 2.5 → 3 added and ends at 5.5; an
                    // item already at or above its minimum gets nothing added.
                    double shortfall = Math.Max(0, Math.Round(item.StockMinimum - item.StockNumber, MidpointRounding.ToPositiveInfinity));
                    item.StockNumber = item.StockNumber + shortfall;

                    await StockService.SetStockNumberAsync(UIService.AccessToken, TargetStoreId, Convert.ToInt32(item.Id), item.StockNumber);
                    await StockService.SetCheckStockAsync(UIService.AccessToken, TargetStoreId, Convert.ToInt32(item.Id), false);
                }

                StateHasChanged();
            }
        }

        /// <summary>
        /// Only rerenders; nothing else changes.
        /// </summary>
        private void ClickLeft()
        {
            InvokeAsync(StateHasChanged);
        }

        private void ClickRight()
        {
            InvokeAsync(StateHasChanged);
        }


        void WarningDelete()
        {
            // Opens the delete prompt; SubmitDelete then acts on ShowItem.
            IsShowDelete = true;
            StateHasChanged();
        }

        public async ValueTask DisposeAsync()
        {
            // Null only when initialisation never ran; disposing also stops the registered hub
            // handlers.
            if (hubConnection is not null)
            {
                await hubConnection.DisposeAsync();
                System.Console.WriteLine("hubConnection DisposeAsync");
            }
        }


        public class ImageFile
        {
            public string Name { get; set; }
            public byte[] Data { get; set; }
        }

        /// <summary>
        /// Lets script pull a browser file's bytes back into .NET through a DotNetObjectReference.
        /// </summary>
        public class FileReference
        {
            readonly IBrowserFile _file;
            readonly long _maxFileSize;

            public FileReference(IBrowserFile file, long maxFileSize)
            {
                _file = file;
                _maxFileSize = maxFileSize;
            }

            [JSInvokable]
            public async Task<byte[]> ReadBytes()
            {
                using var memoryStream = new MemoryStream();

                await using var stream = _file.OpenReadStream(_maxFileSize);
                await stream.CopyToAsync(memoryStream);

                // Copies the buffer into a new array, which is returned to the calling script.
                return memoryStream.ToArray();
            }
        }
    }
}
