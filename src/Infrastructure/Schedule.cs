/*
 * Wraps the schedule, waiting-list and event-booking endpoints, each as a single
 * ApiRequest.Execute<T> call with the bearer token. Read calls use GET with query values; joining
 * sends a JSON body by POST, while leaving and waiting-list removal POST with only query values.
 * Because Execute<T> returns default on failure, bool results read as false and int or double
 * results as 0 when anything goes wrong.
 */
using ElroTor.Helpers;
using ElroTor.Models;
using Newtonsoft.Json;

namespace ElroTor.Infrastructure
{
    public class Schedule
    {
        public async Task<List<ReservationModel>?> GetPublicEventsDefinition(int gymId)
        {
            return await ApiRequest.Execute<List<ReservationModel>>($"GetPublicEventsDefinition?gymId={gymId}", HttpMethod.Get);
        }


        public async Task<List<ReservationModel>?> GetScheduleByClientId(int clientId, DateTime date, DateTime dateend)
        {
            // Both range bounds go out in "yyyy-MM-dd HH:mm" form, so any seconds in the given
            // values are dropped.
            return await ApiRequest.Execute<List<ReservationModel>>($"GetScheduleByClientId?clientId={clientId}&date={DateTimeToDateString.Get(date)}&dateend={DateTimeToDateString.Get(dateend)}", HttpMethod.Get);
        }

        public async Task<List<ReservationModel>?> GetClientWaitingListByClientId(int clientId)
        {
            return await ApiRequest.Execute<List<ReservationModel>>($"GetClientWaitingListByClientId?clientId={clientId}", HttpMethod.Get);
        }

        public async Task<int> CheckForWaitingPeopleByScheduleContentId(int scheduleContentId)
        {
            // 0 is also what a failed call returns.
            return await ApiRequest.Execute<int>($"CheckForWaitingPeopleByScheduleContentId?scheduleContentId={scheduleContentId}", HttpMethod.Get);
        }

        public async Task<List<ReservationModel>?> GetSchedules(DateTime datestart, DateTime dateend, int gymId)
        {
            return await ApiRequest.Execute<List<ReservationModel>>($"GetSchedules?datestart={DateTimeToDateString.Get(datestart)}&dateend={DateTimeToDateString.Get(dateend)}&gymId={gymId}", HttpMethod.Get);
        }

        public async Task<bool> HasValidMembership(int clientCardId, int scheduleId, int gymId)
        {
            // False also results when the request fails or no token is available.
            return await ApiRequest.Execute<bool>($"HasValidMembership?clientCardId={clientCardId}&scheduleId={scheduleId}&gymId={gymId}", HttpMethod.Get);
        }

        public async Task<List<ProductModel>?> GetEventEquipment(int scheduleContentId)
        {
            return await ApiRequest.Execute<List<ProductModel>>($"GetEventEquipment?scheduleContentId={scheduleContentId}", HttpMethod.Get);
        }

        public async Task<bool> NeedsToSignWaiverGroupEvent(int publicEventDefinitionID, int clientID)
        {
            return await ApiRequest.Execute<bool>($"NeedsToSignWaiverGroupEvent?publicEventDefinitionID={publicEventDefinitionID}&clientID={clientID}", HttpMethod.Get);
        }

        public async Task<double> GetPublicEventPrice(int publicEventDefinitionID)
        {
            // A failed call yields 0, which cannot be told apart from a price of 0.
            return await ApiRequest.Execute<double>($"GetPublicEventPrice?publicEventDefinitionID={publicEventDefinitionID}", HttpMethod.Get);
        }

        public async Task<int> JoinEvent(JoinEvenetModel joinEvenetModel)
        {   
            // The model is serialized here with default Newtonsoft settings and passed as a ready
            // JSON string, which Execute sends as the UTF-8 body.
            string bodyRequest = JsonConvert.SerializeObject(joinEvenetModel);
            // The int reply is returned as is; a failed call gives 0.
            return await ApiRequest.Execute<int>("JoinEvent", HttpMethod.Post, bodyRequests: bodyRequest);
        }

        public async Task<int> JoinWaitingList(JoinEvenetModel joinEvenetModel)
        {
            // Handles the body the same way as JoinEvent, but against the waiting-list endpoint.
            string bodyRequest = JsonConvert.SerializeObject(joinEvenetModel);
            return await ApiRequest.Execute<int>("JoinWaitingList", HttpMethod.Post, bodyRequests: bodyRequest);
        }

        public async Task<bool> CheckClientJoinedEventByEventID(int clientId, int scheduleContentId)
        {
            return await ApiRequest.Execute<bool>($"CheckClientJoinedEventByEventID?clientId={clientId}&scheduleContentId={scheduleContentId}", HttpMethod.Get);
        }

        public async Task<bool> LeavePublicEvent(int scheduleContentId, int clientId, int gymId)
        {
            // A POST with no body; every identifier travels in the query string.
            return await ApiRequest.Execute<bool>($"LeavePublicEvent?scheduleContentId={scheduleContentId}&clientId={clientId}&gymId={gymId}", HttpMethod.Post);
        }

        public async Task<bool> RemoveFromWaitingList(int clientId, int waitingListId)
        {
            // Also a bodyless POST; false may be either the server's answer or the result of a
            // failed call.
            return await ApiRequest.Execute<bool>($"RemoveFromWaitingList?clientId={clientId}&waitingListId={waitingListId}", HttpMethod.Post);
        }

        public async Task<ReservationModel?> GetScheduleContentById(int scheduleContentId)
        {
            // Returns null when the call fails.
            return await ApiRequest.Execute<ReservationModel?>($"GetScheduleContentById?scheduleContentId={scheduleContentId}", HttpMethod.Get);
        }
    }
}
