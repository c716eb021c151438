/*
 * Fetches a client's products for a date range from the GetProductsByClientId endpoint, with both
 * bounds formatted by DateTimeToDateString.Get; returns null on any failure.
 */
using ElroTor.Helpers;
using ElroTor.Models;

namespace ElroTor.Infrastructure
{
    public class Product
    {
        public async Task<List<ProductModel>?> GetProductsByClientId(int clientId, DateTime dateStart, DateTime dateEnd)
        {
            return await ApiRequest.Execute<List<ProductModel>>($"GetProductsByClientId?clientId={clientId}&dateStart={DateTimeToDateString.Get(dateStart)}&dateEnd={DateTimeToDateString.Get(dateEnd)}", HttpMethod.Get);
        }
    }
}
