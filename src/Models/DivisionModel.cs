/*
 * Holds one gym's display state as observable properties and lazily loads its booking settings and
 * membership-for-sale flag through the Api service, caching each result on the instance. Both
 * loaders skip the network when a cached value exists and do nothing when the connectivity check
 * fails.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ElroTor.Infrastructure;
using ElroTor.Services;

namespace ElroTor.Models
{
    public partial class DivisionModel : ObservableObject
    {
        [ObservableProperty]
        private int gymId;
        [ObservableProperty]
        private string gymName;
        [ObservableProperty]
        private bool isSelected;
        [ObservableProperty]
        private ImageSource companyLogo;
        [ObservableProperty]
        private BookingSettingsModel bookingSettingsModel;
        [ObservableProperty]
        private bool? isHasMembershipForSale;
        [ObservableProperty]
        private bool hasPaymentMethods;

        public DivisionModel()
        {
            // Each new instance starts with the shared Statics.Logo.
            CompanyLogo = Statics.Logo;
        }

        public async Task<BookingSettingsModel> GetSettings(bool forceUpdate = false)
        {
            if (BookingSettingsModel == null || forceUpdate)
            {
                var api = ServiceProvider.GetService<Api>();

                // When offline, the cached value is returned unchanged, which is null on a first
                // call.
                if(await App.CheckInternet())
                {
                    var settings = await api.Gym.GetClassBookingSettings(GymId);
                    // A null response keeps the previous settings instead of clearing them.
                    if (settings != null)
                    {
                        BookingSettingsModel = settings;
                    }
                }
            }

            return BookingSettingsModel;
        }

        public async Task<bool> GetHasMemebershipForSale()
        {
            // Null means not fetched yet; once set, the flag is never fetched again.
            if (IsHasMembershipForSale == null)
            {
                var api = ServiceProvider.GetService<Api>();
                if(await App.CheckInternet())
                {
                    IsHasMembershipForSale = await api.Gym.HasMembershipForSale(GymId);
                    return (bool)IsHasMembershipForSale;
                }
            }
            else if (IsHasMembershipForSale != null)
            {
                return (bool)IsHasMembershipForSale;
            }

            // Reached only when offline, leaving the flag null so a later call retries.
            return false;
        }
    }
}
