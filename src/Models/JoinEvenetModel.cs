/*
 * Holds the details of a client joining a scheduled event, each as an observable property that
 * raises change notifications, and fills them all at once through the constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class JoinEvenetModel : ObservableObject
    {
        /// <summary>
        /// The toolkit's source generator turns each marked field below into a public property with
        /// the capitalised name, which raises PropertyChanged when its value changes.
        /// </summary>
        [ObservableProperty]
        string language = "bg";
        [ObservableProperty]
        int scheduleContentId;
        [ObservableProperty]
        int clientId;
        [ObservableProperty]
        string email;
        [ObservableProperty]
        string firstName;
        [ObservableProperty]
        string lastName;
        /// <summary>
        /// The constructor does not set this, so it keeps the UTC time at which the instance was
        /// created.
        /// </summary>
        [ObservableProperty]
        DateTime date = DateTime.UtcNow;
        [ObservableProperty]
        string visitName;
        [ObservableProperty]
        string telephone;
        [ObservableProperty]
        int gymId;
        [ObservableProperty]
        string gymName;
        [ObservableProperty]
        string timeZoneKey;
        [ObservableProperty]
        int timeZone;
        [ObservableProperty]
        int productId;
        [ObservableProperty]
        string productName = string.Empty;
        [ObservableProperty]
        int paymentMethod;
        [ObservableProperty]
        int waitingListId;
        [ObservableProperty]
        string sgApiKey;
        [ObservableProperty]
        string publicEventDescription;
        [ObservableProperty]
        bool notifyInstructor;

        /// <summary>
        /// Every value except Date is assigned. Language is replaced even when null is passed, and
        /// ProductId and ProductName fall back to 0 and an empty string when omitted.
        /// </summary>
        public JoinEvenetModel(int scheduleContentId, int clientId, string email, string firstName, string lastName,
            string language,string visitName, string telephone, int gymId, string gymName, string timeZoneKey, int timeZone, int paymentMethod,
            int waitingList, string sgApiKey, string publicEventDescription, bool notifyInstructor, int productId = 0, string productName = "")
        {
            ScheduleContentId = scheduleContentId;
            ClientId = clientId;
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            Language = language;
            VisitName = visitName;
            Telephone = telephone;
            GymId = gymId;
            GymName = gymName;
            TimeZoneKey = timeZoneKey;
            TimeZone = timeZone;
            PaymentMethod = paymentMethod;
            // Assigned on the field rather than the generated property, so no change notification
            // is raised for it here.
            waitingListId = waitingList;
            SgApiKey = sgApiKey;
            PublicEventDescription = publicEventDescription;
            NotifyInstructor = notifyInstructor;
            ProductId = productId;
            ProductName = productName;
        }
    }
}
