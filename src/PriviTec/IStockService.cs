/*
 * Handles a store's stock items: listing, adding and editing from one contract type, and removing
 * by Id. Stock numbers are doubles, so fractional quantities pass through.
 */
namespace PriviTec
{
    public interface IStockService
    {
        Task<ResultContract<List<StockContract>>> GetStocksAsync(string AccessToken, string StoreId);
        Task<ResultContract> AddStockAsync(string AccessToken, string StoreId, CreateOrUpdateStockContract Stock);
        Task<ResultContract> EditStockAsync(string AccessToken, string StoreId, int Id, CreateOrUpdateStockContract Stock);
        Task<ResultContract> RemoveStockAsync(string AccessToken, string StoreId, int Id);
        Task<ResultContract> SetStockNumberAsync(string AccessToken, string StoreId, int Id, double StockNumber);
        Task<ResultContract> SetCheckStockAsync(string AccessToken, string StoreId, int Id, bool IsChecked);
    }
}
