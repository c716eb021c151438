/*
 * Gathers a freeze request's fields in one change-notifying object: client, card, service,
 * recurring and gym identifiers, two integer type codes, a message, a duration and a start date.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class CreateFreezeRequestModel : ObservableObject
    {
        [ObservableProperty]
        private int clientID;
        [ObservableProperty]

        private int cardId;
        [ObservableProperty]

        private int serviceId;
        [ObservableProperty]

        private int recurringId;
        [ObservableProperty]

        private int type;
        /// <summary>
        /// Initialized with null! to satisfy nullable checks, so it is still null at runtime until
        /// assigned.
        /// </summary>
        [ObservableProperty]

        private string message = null!;
        [ObservableProperty]

        private int duration;
        [ObservableProperty]

        private DateTime startFreezeDate;
        [ObservableProperty]

        private int paymentServiceType;
        [ObservableProperty]

        private int gymId;
    }
}
