/*
 * Queries membership, deposit, QR-code and visit-status endpoints through ApiRequest.Execute<T>,
 * all with the bearer token and the default error handling. Dates go into the query string through
 * DateTimeToDateString, so they carry minute precision in invariant format.
 */
using ElroTor.Helpers;
using ElroTor.Models;
using System.Runtime.CompilerServices;

namespace ElroTor.Infrastructure
{
    public class Membership
    {
        public async Task<List<MembershipModel>?> GetMembership(int cardId)
        {
            return await ApiRequest.Execute<List<MembershipModel>>($"GetMemberships?cardId={cardId}", HttpMethod.Get);
        }
        
        public async Task<List<MembershipModel>?> GetFutureMemberships(int cardId)
        {
            return await ApiRequest.Execute<List<MembershipModel>>($"GetFutureMemberships?cardId={cardId}", HttpMethod.Get);
        }

        public async Task<List<MembershipModel>?> GetPassMemberhips(int cardId, DateTime dateStart, DateTime dateEnd)
        {
            return await ApiRequest.Execute<List<MembershipModel>>($"GetPassMemberhips?cardId={cardId}&dateStart={DateTimeToDateString.Get(dateStart)}&dateEnd={DateTimeToDateString.Get(dateEnd)}", HttpMethod.Get);
        }

        public async Task<List<MembershipModel>?> GetSharedMembershipByClientId(int cardId)
        {
            return await ApiRequest.Execute<List<MembershipModel>>($"GetSharedMembershipByClientId?cardId={cardId}", HttpMethod.Get);
        }

        /// <summary>
        /// Returns 0 when the call fails, which looks the same as an empty deposit.
        /// </summary>
        public async Task<double> GetTotalDepositByClientId(int clientId)
        {
            return await ApiRequest.Execute<double>($"GetTotalDepositByClientId?clientId={clientId}", HttpMethod.Get);
        }

        public async Task<QRResultModel?> GenerateQRCode(int clientId, int cardId, int serviceId, int serviceDefinitionId, DateTime clientZeroUtcDate, int gymId)
        {
            // GetAndHour yields the same "yyyy-MM-dd HH:mm" text as Get; the other values are
            // plain integers placed directly in the query.
            return await ApiRequest.Execute<QRResultModel?>($"GenerateQRCode?clientId={clientId}&cardId={cardId}&serviceId={serviceId}&serviceDefinitionId={serviceDefinitionId}&clientZeroUtcDate={DateTimeToDateString.GetAndHour(clientZeroUtcDate)}&gymId={gymId}", HttpMethod.Get);
        }

        public async Task<bool> CheckClientHasActiveVisit(int clientId, int serviceId, int gymId)
        {
            // False is returned both for "no active visit" and for any failed call.
            return await ApiRequest.Execute<bool>($"CheckClientHasActiveVisit?clientId={clientId}&serviceId={serviceId}&gymId={gymId}", HttpMethod.Get);
        }
    }
}
