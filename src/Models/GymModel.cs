/*
 * Holds a gym's settings as properties that the CommunityToolkit source generator turns into
 * change-notifying public properties, so bound views update when any value is set. Most fields are
 * plain stored values. The time-zone key drives the derived TimeZoneId through the generated
 * change hook, so setting TimeZoneKey is how the zone identifier is meant to be filled in.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ElroTor.Helpers;
using System;
using System.Linq;

namespace ElroTor.Models
{
    public partial class GymModel: ObservableObject
    {
        [ObservableProperty]
        int gymId;

        [ObservableProperty]
        string gymName;

        [ObservableProperty]
        string portalColor;

        [ObservableProperty]
        string generalConditions;

        [ObservableProperty]
        string privacyPolicy;

        [ObservableProperty]
        string cancelSubscriptionForm;

        [ObservableProperty]
        bool showVisitsAndProducts;

        [ObservableProperty]
        string marketingEmailsLink;

        [ObservableProperty]
        string receptionMembershipEmail;

        [ObservableProperty]
        bool customersPortalUniquePhone;

        [ObservableProperty]
        bool customersPortalShowWaiverInfo;

        [ObservableProperty]
        bool customersPortalQRCode;

        [ObservableProperty]
        bool customersPortalInstructorsDropDown;

        [ObservableProperty]
        bool customersPortalShowParticipantsBooking;

        [ObservableProperty]
        bool customersPortalCanCancelRecurring;

        [ObservableProperty]
        string timeZoneKey;

        [ObservableProperty]
        int timeZone;

        [ObservableProperty]
        string timeZoneId;

        [ObservableProperty]
        string sgApiKey;

        [ObservableProperty]
        string currency;

        [ObservableProperty]
        bool customersPortalFreezeRequest;

        [ObservableProperty]
        string customersPortalFreezeRequestPolicy;

        [ObservableProperty]
        double freezeMembershipFee;

        /// <summary>
        /// Starts at 1 because it is assigned to the backing field directly, which raises no change
        /// notification.
        /// </summary>
        [ObservableProperty]
        int customersPortalMaxFreezeMonths = 1;

        [ObservableProperty]
        bool accessControlCloudQR;

        /// <summary>
        /// The generated TimeZoneKey setter calls this after the value actually changes, and
        /// setting TimeZoneId here raises that property's own notification.
        /// </summary>
        partial void OnTimeZoneKeyChanged(string value)
        {
            // A null or empty key leaves TimeZoneId as it was, rather than resetting it.
            if (!string.IsNullOrEmpty(value))
            {
                // With no matching key, FirstOrDefault returns a default entry whose Value is
                // null, which sends the code to the device-local fallback below.
                var foundTimeZone = TimeZoneDictionary.GetTimeZoneData().FirstOrDefault(x => x.Key == value);

                if (foundTimeZone.Value != null)
                    TimeZoneId = foundTimeZone.Value.AndroidIdentifier;
                else
                    TimeZoneId = TimeZoneInfo.Local.Id;
            }
        }
    }
}
