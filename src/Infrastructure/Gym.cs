/*
 * Thin wrappers over ApiRequest.Execute<T>: each method names a backend endpoint, adds gymId as a
 * query value where needed, and returns the deserialized reply, or null or default when the call
 * fails.
 */
using ElroTor.Models;
using Newtonsoft.Json;

namespace ElroTor.Infrastructure
{
    public class Gym
    {
        public async Task<GymModel?> GetGymInfo()
        {
            return await ApiRequest.Execute<GymModel>("GetGymInfo", HttpMethod.Get);
        }

        public async Task<List<DivisionModel>?> GetGyms()
        {
            return await ApiRequest.Execute<List<DivisionModel>>("GetGyms", HttpMethod.Get);
        }

        public async Task<List<AreaModel?>> GetAreasByGymId(int gymId)
        {
            return await ApiRequest.Execute<List<AreaModel>>($"GetAreasByGymId?gymId={gymId}", HttpMethod.Get);
        }

        public async Task<List<InstructorModel?>> GetInstructorsByGymId(int gymId)
        {
            return await ApiRequest.Execute<List<InstructorModel>>($"GetInstructorsByGymId?gymId={gymId}", HttpMethod.Get);
        }

        public async Task<List<InstructorModel?>> GetInstructorsBySubscriptionId()
        {
            return await ApiRequest.Execute<List<InstructorModel>>($"GetInstructorsBySubscriptionId", HttpMethod.Get);
        }

        public async Task<GeneralInfoModel?> GetGeneralInfo()
        {
            // Sent without the bearer header, so it needs no prior login.
            return await ApiRequest.Execute<GeneralInfoModel>("GetGeneralInfo", HttpMethod.Get, false);
        }

        public async Task<BookingSettingsModel?> GetClassBookingSettings(int gymId)
        {
            // showError false makes failures silent; the caller only sees null.
            return await ApiRequest.Execute<BookingSettingsModel?>($"GetClassBookingSettings?gymId={gymId}", HttpMethod.Get, showError: false);
        }

        public async Task<bool> HasMembershipForSale(int gymId)
        {
            // A failed call also returns false, the same as a "no" answer.
            return await ApiRequest.Execute<bool>($"HasMembershipForSale?gymId={gymId}", HttpMethod.Get, showError: false);
        }
    }
}
