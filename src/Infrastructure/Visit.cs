/*
 * Reads a client's visits through ApiRequest.Execute<T>: a date-bounded list, the latest visit,
 * and per-month counts for one year, each null when the call fails.
 */
using ElroTor.Helpers;
using ElroTor.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElroTor.Infrastructure
{
    public class Visit
    {
        public async Task<List<VisitModel>?> GetVisitsByClientId(int clientId, DateTime dateStart, DateTime dateEnd)
        {
            // Bounds are formatted to the minute in invariant culture by DateTimeToDateString.Get.
            return await ApiRequest.Execute<List<VisitModel>>($"GetVisitsByClientId?clientId={clientId}&dateStart={DateTimeToDateString.Get(dateStart)}&dateEnd={DateTimeToDateString.Get(dateEnd)}", HttpMethod.Get);
        }

        public async Task<VisitModel?> GetLastVisitByClientId(int clientId)
        {
            return await ApiRequest.Execute<VisitModel>($"GetLastVisitByClientId?clientId={clientId}", HttpMethod.Get);
        }

        public async Task<List<VisitCountModel>?> GetMonthlyVisitsByClientId(int clientId, int year)
        {
            // The year goes out as a plain integer query value.
            return await ApiRequest.Execute<List<VisitCountModel>>($"GetMonthlyVisitsByClientId?clientId={clientId}&year={year}", HttpMethod.Get);
        }
    }
}
