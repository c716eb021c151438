/*
 * Backs a single group event page with its join, cancel and calendar actions. The reservation and
 * an optional profile arrive as navigation query properties. The Loaded command fetches the event
 * description, equipment, price and the group's profiles, and can auto-select a lone profile and
 * payment option. A join panel then gathers profile, payment and equipment before Join or
 * CancelEvent sends the request, mapping integer status codes to localized steps in a
 * ReservationProcessPopUp. Slot 0 of that popup holds the outcome and slot 1 holds a
 * device-calendar add or remove action. IsPan decides whether leaving pops a modal or navigates
 * back in the shell.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Services.CalendarService;
using ElroTor.Views.PanViews;
using ElroTor.Views.PopUpViews;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Mopups.Services;
using System.Collections.ObjectModel;
using System.Net;
using System.Text.RegularExpressions;
using static ElroTor.Services.ShowDialog;
using Type = ElroTor.Services.ShowDialog.Type;

namespace ElroTor.ViewModels
{
    [QueryProperty(nameof(Reservation), nameof(Reservation))]
    [QueryProperty(nameof(SelectedUser), nameof(SelectedUser))]
    public partial class ExplorEventViewModel : ObservableObject
    {
        /// <summary>
        /// Supplied through the Reservation query property. Most commands use it without a null
        /// check, so they expect Loaded to have run with a reservation present.
        /// </summary>
        [ObservableProperty]
        ReservationModel reservation;

        [ObservableProperty]
        ObservableCollection<ImageSource> images;

        [ObservableProperty]
        ImageSource generalImage;

        /// <summary>
        /// Plain text built by GetDescription from the public event's HTML; it is also the notes
        /// text passed to the device calendar.
        /// </summary>
        [ObservableProperty]
        string description;

        /// <summary>
        /// Set to true by Loaded, CheckPeople and join status 2; nothing in this class sets it back
        /// to false.
        /// </summary>
        [ObservableProperty]
        bool isFull;

        [ObservableProperty]
        ObservableCollection<ProductModel> equipment;

        /// <summary>
        /// Built by FillEquipmentFilter: entry 0 is the own-equipment choice, and the rest follow
        /// Equipment in order.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<FilterModel> equipmentFilters;

        /// <summary>
        /// The position of an option in this list is the payment code sent with a join: 0 is on the
        /// spot, and 1 is membership when that option was added.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<CustumFilterModel> paymentMethod;

        /// <summary>
        /// Profiles of the signed-in member's group, or just the signed-in member when the group
        /// returns none.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<UserModel> conectedUser;

        [ObservableProperty]
        double price;

        [ObservableProperty]
        bool isRefreshing;

        [ObservableProperty]
        bool showPayment;

        /// <summary>
        /// Whether the currently selected profile already has a booking for this event, refreshed
        /// on every SelectUser.
        /// </summary>
        [ObservableProperty]
        bool isHasReservation;

        /// <summary>
        /// True only when on-the-spot payment is chosen and the event price is above zero.
        /// </summary>
        [ObservableProperty]
        bool showPrices;

        [ObservableProperty]
        bool showJoinButton;

        [ObservableProperty]
        FilterModel selectedEquipment;

        [ObservableProperty]
        bool isEquipmentSelected;

        [ObservableProperty]
        bool eventIsInCalendar;

        /// <summary>
        /// Chosen once in the constructor from the app theme; it does not follow later theme
        /// changes.
        /// </summary>
        [ObservableProperty]
        ImageSource shodow;

        [ObservableProperty]
        bool showJoinPopUp;

        /// <summary>
        /// Animated between 200 and 0 by JoinToEventPopUp and BackToEventPopUp.
        /// </summary>
        [ObservableProperty]
        double imageHeight = 200;

        [ObservableProperty]
        string currency;

        [ObservableProperty]
        bool currencyLeft;

        /// <summary>
        /// Created by Join or CancelEvent. SaveToDeviceCalendar and RemoveFromCalendar later edit
        /// slot 1 of this same popup, so they depend on that prior call.
        /// </summary>
        ReservationProcessPopUp _process;
        Api? _api;
        CalendarService _calendarService;
        /// <summary>
        /// Index into PaymentMethod, set by SelectPayment; null means no payment chosen, which Join
        /// refuses.
        /// </summary>
        int? _selectedPaymentMethod;
        /// <summary>
        /// Created by JoinEvent; CloseJoin uses its header for the closing animation and does
        /// nothing while it is null, unless IsPan is set.
        /// </summary>
        JoinEventPan _joinEventPan;
        /// <summary>
        /// Query property with no change notification; SelectUser overwrites it and CloseJoin
        /// clears it when several profiles exist.
        /// </summary>
        public UserModel SelectedUser { get; set; }
        /// <summary>
        /// Becomes true at the end of Loaded; CheckPeople ignores calls until then.
        /// </summary>
        bool _loaded;
        /// <summary>
        /// Device calendar event id from CheckEventExisistInDevice; the string "none" means no
        /// matching event was found.
        /// </summary>
        string _calendarEventId;

        /// <summary>
        /// When true the page is shown modally, so GoBack pops the modal stack and CloseJoin simply
        /// goes back.
        /// </summary>
        public bool IsPan { get; set; }
        public ReservationModel PublicEvent { get; set; }
        /// <summary>
        /// The calendar service is created per view model rather than injected. Any theme other
        /// than Light, including an unspecified one, gets the dark shadow image.
        /// </summary>
        public ExplorEventViewModel(Api api)
        {
            IsPan = false;
            _api = api;

            _calendarService = new CalendarService();
            if (Microsoft.Maui.Controls.Application.Current.UserAppTheme == Microsoft.Maui.ApplicationModel.AppTheme.Light)
            {
                Shodow = ImageSource.FromFile("shodow.png");
            }
            else
            {
                Shodow = ImageSource.FromFile("shadow_dark.png");
            }
        }

        /// <summary>
        /// Any non-null goBack argument keeps the page open when there is no connection. A null
        /// argument leaves the page in that case.
        /// </summary>
        [RelayCommand]
        async Task Loaded(object goBack)
        {
            IsRefreshing = true;
            if (await App.CheckInternet(true))
            {

                // This return skips the rest of the method, so _loaded stays false; the spinner
                // is stopped first.
                if (Reservation == null)
                {
                    IsRefreshing = false;
                    return;
                }

                // The public event definition is found by listing all of the gym's definitions and
                // matching on PublicEventID. If the list is null or has no match, PublicEvent and
                // Description are left as they were.
                var gymPublicEvents = await _api.Schedule.GetPublicEventsDefinition(Reservation.GymId);
                if (gymPublicEvents != null)
                {
                    PublicEvent = gymPublicEvents.FirstOrDefault(x => x.Id == Reservation.PublicEventID);
                    if (PublicEvent != null)
                        GetDescription();
                }

                // Price is fetched before the profiles on purpose. With a single profile,
                // GetConectedUser auto-selects it, which can auto-select a payment, and
                // SelectPayment reads Price to decide ShowPrices.
                await GetEventEquipment();
                await GetPrice();
                await GetConectedUser();
                // For example, with 12 people attending and MaxClients 12, the event counts as
                // full.
                if (Reservation.PeopleAttending >= Reservation.MaxClients)
                {
                    IsFull = true;
                }
            }
            else
            {
                if (goBack == null)
                {
                    await GoBack();
                }
            }
            // The offline path also reaches this point, where Reservation is unchecked and may
            // still be null.
            if (Reservation != null && !Reservation.IsPublicView)
            {
                // Refreshes EventIsInCalendar and _calendarEventId so the page and a later
                // cancellation know whether a device entry exists.
                await CheckEventExisistInDevice();

            }
            Currency = Statics.Currency;
            CurrencyLeft = Statics.CurrencyLeft;
            IsRefreshing = false;
            _loaded = true;
        }
        /// <summary>
        /// Shows the shared error message, then leaves the page the same way GoBack does.
        /// </summary>
        public async Task SomethingWentWrong()
        {
            App.SomethingWentWrong();
            await GoBack();
        }

        async Task GetPrice()
        {
            Price = await _api.Schedule.GetPublicEventPrice(Reservation.PublicEventID);
        }

        /// <summary>
        /// Re-evaluates fullness only after Loaded finished. Task.Delay(0) completes at once and
        /// only gives the method an await.
        /// </summary>
        [RelayCommand]
        async Task CheckPeople()
        {
            if (!_loaded)
                return;

            if (Reservation.PeopleAttending >= Reservation.MaxClients)
            {
                IsFull = true;
            }

            await Task.Delay(0);
        }

        /// <summary>
        /// The waiver check uses the signed-in member's client id, not the profile chosen later.
        /// When a waiver is required the method returns after the dialog whether or not it was
        /// signed, so the member has to tap join again.
        /// </summary>
        [RelayCommand]
        async Task JoinEvent()
        {

            if (await App.CheckInternet(true))
            {
                bool needsToSignWaiver = await _api.Schedule.NeedsToSignWaiverGroupEvent(Reservation.PublicEventID, Statics.UserInfo.ClientID);
                if (needsToSignWaiver)
                {
                    bool result = await ShowDialog.Show(LocalizationHelper.GetText("WaiverRequiredTitle"), LocalizationHelper.GetText("WaiverRequiredText"), Type.Info, LocalizationHelper.GetText("Sign"));
                    if (result)
                    {
                        await Statics.SignWaiver(Reservation.GymId);
                    }
                    return;
                }
                // The panel gets this view model as its context, and the reference is kept so
                // CloseJoin can animate and pop it.
                _joinEventPan = new JoinEventPan(this);
                await Statics.CurrentPage.Navigation.PushModalAsync(_joinEventPan);
            }


        }

        [RelayCommand]
        async Task Join()
        {
            // Booking closes HoursBeforeBooking hours ahead. With 2 hours, a current UTC time of
            // 10:00 and an event Date of 11:30, 12:00 is later than 11:30, so IsPass is true and
            // the panel closes.
            Reservation.IsPass = DateTime.UtcNow.AddHours(Reservation.HoursBeforeBooking) > Reservation.Date;
            if (Reservation.IsPass)
            {
                await ShowDialog.Show(LocalizationHelper.GetText("CantBookThisEventTitle"), LocalizationHelper.GetText("ItsTooLateText"), Type.Info, "OK");
                await CloseJoin();
                return;
            }

            // The popup is created here but pushed only after the profile, payment and connection
            // checks pass, so an early return shows nothing.
            _process = new ReservationProcessPopUp();

            if (SelectedUser == null)
            {
                await ShowDialog.Show(LocalizationHelper.GetText("NoProfileSelectedTitle"), LocalizationHelper.GetText("NoProfileSelectedText"), Type.Info, "OK");
                return;
            }
            if (!_selectedPaymentMethod.HasValue)
            {
                await ShowDialog.Show(LocalizationHelper.GetText("NoPaymentSelectedTitle"), LocalizationHelper.GetText("NoPaymentSelectedText"), Type.Info, "OK");
                return;
            }

            if (await App.CheckInternet(true))
            {
                try
                {
                    _process.AddProcess(LocalizationHelper.GetText("MakingReservationForYou"), "", true);
                    await MopupService.Instance.PushAsync(_process);
                    JoinEvenetModel join;
                    // Without an equipment choice the request carries index 0 and an empty
                    // equipment name.
                    if (IsEquipmentSelected && SelectedEquipment != null)
                    {
                        join = new JoinEvenetModel(Reservation.Id, SelectedUser.ClientID, SelectedUser.Email,
                                                     SelectedUser.FirstName, SelectedUser.LastName, "bg", Reservation.Title,
                                                     SelectedUser.Telephone, Reservation.GymId, Reservation.GymName,
                                                     Statics.GymInfo.TimeZoneKey, Statics.GymInfo.TimeZone, _selectedPaymentMethod.Value,
                                                     Reservation.WaitingListID, Statics.GymInfo.SgApiKey, Reservation.PublicEventDescription, Reservation.NotifyInstructor, SelectedEquipment.Index, SelectedEquipment.Name);
                    }
                    else
                    {
                        join = new JoinEvenetModel(Reservation.Id, SelectedUser.ClientID, SelectedUser.Email,
                                               SelectedUser.FirstName, SelectedUser.LastName, "bg", Reservation.Title,
                                               SelectedUser.Telephone, Reservation.GymId, Reservation.GymName,
                                               Statics.GymInfo.TimeZoneKey, Statics.GymInfo.TimeZone, _selectedPaymentMethod.Value,
                                               Reservation.WaitingListID, Statics.GymInfo.SgApiKey, Reservation.PublicEventDescription, Reservation.NotifyInstructor, 0, "");
                    }

                 

                    // The server answers with an integer code. 1 is success and 2 to 11 are
                    // specific refusals; any other value falls to the generic error.
                    int status = await _api.Schedule.JoinEvent(join);

                    switch (status)
                    {
                        // On success the global UpdateReservation flag is raised and the local
                        // attendee count grows by one. Slot 1 is then added with a button that
                        // runs SaveToDeviceCalendar against this popup.
                        case 1:
                            _process.EditProcess(0, LocalizationHelper.GetText("SuccessfulBookingTitle"), LocalizationHelper.GetText("SuccessfulBookingText"), false, "\uE86C", Colors.Green, true);

                            Statics.UpdateReservation = true;
                            Reservation.PeopleAttending++;

                            _process.AddProcess(LocalizationHelper.GetText("AddPhoneCalendarTitle"), LocalizationHelper.GetText("AddPhoneCalendarText"),
                                false, "\uEBCC", Services.Resources.Get<Color>("Black"), true, new AsyncRelayCommand(SaveToDeviceCalendar), true, LocalizationHelper.GetText("Add"));
                            break;
                        case 2:
                            _process.EditProcess(0, LocalizationHelper.GetText("ThereNoFreePlacesTitle"), LocalizationHelper.GetText("ThereNoFreePlacesText"), false, "\uF233", Services.Resources.Get<Color>("Black"), true);
                            // The server reported no free places, so the page is marked full even
                            // if the local count said otherwise.
                            IsFull = true;
                            break;
                        case 3:
                            _process.EditProcess(0, LocalizationHelper.GetText("HaveReservationThisEventTitle"), LocalizationHelper.GetText("HaveReservationThisEventText"), false, "\uE86C", Services.Resources.Get<Color>("Black"), true);
                            break;
                        case 4:
                            _process.EditProcess(0, LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("EventNotFoundText"), false, "\uE001", Colors.Red, true);
                            break;
                        case 5:
                            _process.EditProcess(0, LocalizationHelper.GetText("NoSubscriptioFoundTitle"), LocalizationHelper.GetText("NoSubscriptioFoundText"), false, "\uEA67", Colors.Red, true);
                            break;
                        case 6:
                            _process.EditProcess(0, LocalizationHelper.GetText("NoEnoughDepositTitle"), LocalizationHelper.GetText("NoEnoughDepositText"), false, "\uEF63", Colors.Red, true);
                            break;
                        case 7:
                            _process.EditProcess(0, LocalizationHelper.GetText("NoProfileSelectedTitle"), LocalizationHelper.GetText("NoProfileSelectedText"), false, "\uE853", Colors.Red, true);
                            break;
                        case 8:
                            _process.EditProcess(0, LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("TheSscheduleNotFoundText"), false, "\uE001", Colors.Red, true);
                            break;
                        case 9:
                            _process.EditProcess(0, LocalizationHelper.GetText("WaiverRequiredTitle"), LocalizationHelper.GetText("WaiverRequiredText"), false, "\uE746", Colors.Red, true);
                            break;
                        case 10:
                            _process.EditProcess(0, LocalizationHelper.GetText("MakeAnyMoreReservationsTitle"), LocalizationHelper.GetText("MakeAnyMoreReservationsText"), false, "\uEA0A", Colors.Red, true);
                            break;
                        case 11:
                            _process.EditProcess(0, LocalizationHelper.GetText("YouAreBannedTitle"), LocalizationHelper.GetText("YouAreBannedText"), false, "\uE14B", Colors.Red, true);
                            break;
                        default:
                            _process.EditProcess(0, LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("SomethingWentWrong"), false, "\uE001", Colors.Red, true);
                            break;
                    }
                }
                finally
                {
                    _process.AllDone();
                    await CloseJoin();
                }
            }
        }

        /// <summary>
        /// Runs from the button in slot 1 that Join adds, and edits that slot. Codes 0 to 4 mean
        /// added, already present, error, no calendar, and no permission (which offers settings).
        /// Any other code leaves the slot as it was.
        /// </summary>
        [RelayCommand]
        async Task SaveToDeviceCalendar()
        {
            _process.EditProcess(1, LocalizationHelper.GetText("AddingYourCalendar"), "", true);
            var status = await _calendarService.AddEventToCalendar(Reservation.Date, Reservation.DateEnd, Reservation.Title, Description, Reservation.GymName, false);
            // The device entry is rechecked so the page's calendar state and the stored event id
            // match what was just written.
            if (!Reservation.IsPublicView)
            {
                await CheckEventExisistInDevice();
            }
            switch (status)
            {

                case 0:
                    _process.EditProcess(1, LocalizationHelper.GetText("TheEventhaAddedTitle"), LocalizationHelper.GetText("TheEventhaAddedText"), false, "\uE614", Colors.Green, true);
                    break;
                case 1:
                    _process.EditProcess(1, LocalizationHelper.GetText("TheEventExistTitle"), LocalizationHelper.GetText("TheEventExistText"), false, "\uE614", Colors.Green, true);
                    break;
                case 2:
                    _process.EditProcess(1, LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("SomethingWentWrong"), false, "\uE001", Colors.Red, true);
                    break;
                case 3:
                    _process.EditProcess(1, LocalizationHelper.GetText("NoCalendarTitle"), LocalizationHelper.GetText("NoCalendarText"), false, "\uE615", Colors.Red, true);
                    break;
                case 4:
                    _process.EditProcess(1, LocalizationHelper.GetText("OpenSettings"), LocalizationHelper.GetText("NoCalendarPerimissionText"), false, "\uE8B8", Colors.Red, true, new AsyncRelayCommand(OpenSettings), true, LocalizationHelper.GetText("Open"));
                    break;
            }

        }
        /// <summary>
        /// Page-level variant of SaveToDeviceCalendar. It asks first, reports through dialogs
        /// instead of the popup, and on missing permission opens settings directly.
        /// </summary>
        [RelayCommand]
        async Task SaveToDeviceCalendarButton()
        {
            bool result = await ShowDialog.Show(LocalizationHelper.GetText("AddPhoneCalendarTitle"), LocalizationHelper.GetText("AddPhoneCalendarText"), Type.Question, LocalizationHelper.GetText("Add"));
            if (!result)
                return;

            var status = await _calendarService.AddEventToCalendar(Reservation.Date, Reservation.DateEnd, Reservation.Title, Description, Reservation.GymName, true);
            if(!Reservation.IsPublicView)
            {
                await CheckEventExisistInDevice();
            }
            switch (status)
            {
                case 0:
                    await ShowDialog.Show(LocalizationHelper.GetText("TheEventhaAddedTitle"), LocalizationHelper.GetText("TheEventhaAddedText"), Type.Info, "OK");
                    break;
                case 1:
                    await ShowDialog.Show(LocalizationHelper.GetText("TheEventExistTitle"), LocalizationHelper.GetText("TheEventExistText"), Type.Info, "OK");
                    break;
                case 2:
                    App.SomethingWentWrong();
                    break;
                case 3:
                    await ShowDialog.Show(LocalizationHelper.GetText("NoCalendarTitle"), LocalizationHelper.GetText("NoCalendarText"), Type.Info, "OK");
                    break;
                case 4:
                    await _calendarService.OpenSettings(true);
                    break;
            }

        }

        /// <summary>
        /// Used as the popup button command for the no-permission case.
        /// </summary>
        async Task OpenSettings()
        {
            await _calendarService.OpenSettings(false);
        }

        /// <summary>
        /// The lookup matches on title, start and end. The service returns "none" when nothing
        /// matches, and any other value is kept as the id for RemoveFromCalendar.
        /// </summary>
        [RelayCommand]
        async Task CheckEventExisistInDevice()
        {
            _calendarEventId = await _calendarService.EventExists(Reservation.Title, Reservation.Date, Reservation.DateEnd);
            if (_calendarEventId != "none")
            {
                EventIsInCalendar = true;
            }
            else
            {
                EventIsInCalendar = false;
            }
        }

        /// <summary>
        /// Waiting-list requests always use the signed-in member, not a selected profile, with
        /// payment code 0 and no equipment.
        /// </summary>
        [RelayCommand]
        async Task JoinWaitingList()
        {
            if (!await App.CheckInternet(true))
            {
                return;
            }

            var result = await ShowDialog.Show(LocalizationHelper.GetText("JoinWaitingListTitle"), LocalizationHelper.GetText("JoinWaitingListText"), Type.Question, LocalizationHelper.GetText("JoinMe"));
            if (!result)
                return;

            JoinEvenetModel join = new JoinEvenetModel(Reservation.Id, Statics.UserInfo.ClientID, Statics.UserInfo.Email,
                                                     Statics.UserInfo.FirstName, Statics.UserInfo.LastName, "bg", Reservation.Title,
                                                     Statics.UserInfo.Telephone, Reservation.GymId, Reservation.GymName,
                                                     Statics.GymInfo.TimeZoneKey, Statics.GymInfo.TimeZone, 0,
                                                     Reservation.WaitingListID, Statics.GymInfo.SgApiKey, Reservation.PublicEventDescription, Reservation.NotifyInstructor, 0, "");

            var status = await _api.Schedule.JoinWaitingList(join);

            // Known codes are 1 added, 2 user not found, 3 refused, 5 already listed and 8 event
            // not found; every other code shows the generic error.
            switch (status)
            {
                case 1:
                    await ShowDialog.Show(LocalizationHelper.GetText("SuccessfullyAddedTitle"), LocalizationHelper.GetText("SuccessfullyAddedText"), Type.Info, "OK");
                    Statics.UpdateReservation = true;
                    break;
                case 2:
                    await ShowDialog.Show(LocalizationHelper.GetText("UserNotFoundTitle"), LocalizationHelper.GetText("UserNotFoundText"), Type.Error, "OK");
                    break;
                case 3:
                    await ShowDialog.Show(LocalizationHelper.GetText("Schedule"), LocalizationHelper.GetText("CantAddedToWaitingListText"), Type.Error, "OK");
                    break;
                case 5:
                    await ShowDialog.Show(LocalizationHelper.GetText("AlreadyInWaitingListTitle"), LocalizationHelper.GetText("AlreadyInWaitingListTitle"), Type.Info, "OK");
                    break;
                case 8:
                    await ShowDialog.Show(LocalizationHelper.GetText("Schedule"), LocalizationHelper.GetText("EventNotFoundText"), Type.Error, "OK");
                    break;
                default:
                    await ShowDialog.Show(LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("SomethingWentWrong"), Type.Error, "OK");
                    break;

            }
        }

        /// <summary>
        /// A null result leaves Equipment unchanged. An empty list replaces Equipment but builds no
        /// filters, so EquipmentFilters stays as it was.
        /// </summary>
        async Task GetEventEquipment()
        {
            var res = await _api.Schedule.GetEventEquipment(Reservation.Id);
            if (res != null)
            {
                Equipment = res.ToObservableCollection();
                if (Equipment.Any())
                {
                    await FillEquipmentFilter();
                }
            }
        }

        /// <summary>
        /// Turns the event's HTML into plain text. Runs of block-level tags with surrounding
        /// whitespace collapse into one newline, and br becomes a newline. Script and style blocks
        /// are dropped, remaining tags are stripped, and entities are decoded. For example,
        /// "&lt;p&gt;Hi &amp;amp;&lt;br&gt;there&lt;/p&gt;" becomes "\nHi &amp;\nthere\n".
        /// </summary>
        void GetDescription()
        {
            if (string.IsNullOrEmpty(PublicEvent.Description))
                return;

            var words = "address|article|aside|blockquote|canvas|dd|div|dl|dt|fieldset|figcaption|figure|footer|form|h\\d|header|hr|li|main|nav|noscript|ol|output|p|pre|section|table|tfoot|ul|video";
            var pattern = $@"(\s*?</?({words})[^>]*?>)+\s*";
            Description = Regex.Replace(PublicEvent.Description, pattern, "\n", RegexOptions.IgnoreCase);
            Description = Regex.Replace(Description, @"<(br)[^>]*>", "\n", RegexOptions.IgnoreCase);
            Description = Regex.Replace(Description, @"<(script|style)[^>]*?>.*?</\1>", "", RegexOptions.Singleline);
            Description = Regex.Replace(Description, @"<[^>]*(>|$)", string.Empty, RegexOptions.Multiline);
            Description = WebUtility.HtmlDecode(Description);
            // A result of only whitespace is stored as an empty string, so the page can treat it
            // as no description.
            if (string.IsNullOrWhiteSpace(Description))
            {
                Description = string.Empty;
            }

        }

        /// <summary>
        /// Each product becomes a filter, and the own-equipment entry with id -1 is put in front.
        /// With two products there are three filters, and the first, own equipment, is selected at
        /// once so a choice always exists.
        /// </summary>
        async Task FillEquipmentFilter()
        {
            if (Equipment != null)
            {

                EquipmentFilters = new ObservableCollection<FilterModel>();
                Equipment.ToList().ForEach(x => EquipmentFilters.Add(new FilterModel(x.ProductID, x.ProductName, x.ItemsLeft, x.PriceBuy, x.ProductName, false)));
                EquipmentFilters.Insert(0, new FilterModel(-1, LocalizationHelper.GetText("OwnEquipment"), 0, 0, LocalizationHelper.GetText("OwnEquipment"), true));
                await SelectEquipment(EquipmentFilters.FirstOrDefault());
            }

        }
        /// <summary>
        /// Group profiles are loaded for the signed-in member's GroupId. With exactly one profile,
        /// the empty-group fallback included, it is selected at once, which also loads payments. A
        /// null result counts as an error and leaves the page.
        /// </summary>
        async Task GetConectedUser()
        {
            var conectUser = await _api.Account.GetClientsByGroupId(Statics.UserInfo.GroupId);
            if (conectUser != null)
            {
                ConectedUser = conectUser.ToObservableCollection();
                if (!ConectedUser.Any())
                {
                    ConectedUser.Add(Statics.UserInfo);
                }
                if (ConectedUser.Count == 1)
                {
                    await SelectUser(ConectedUser.First());
                }

            }
            else
            {
                App.SomethingWentWrong();
                await GoBack();
            }
        }
        /// <summary>
        /// On-the-spot payment is always offered first. Membership is added only when the selected
        /// profile's card holds a valid membership for this event and gym. A single option is then
        /// auto-selected.
        /// </summary>
        async Task FillPayments()
        {
            ShowPayment = true;
            PaymentMethod = new ObservableCollection<CustumFilterModel>()
            {

                new CustumFilterModel(LocalizationHelper.GetText("OnTheSpot"), "\uEF63", false)
            };
            if (await _api.Schedule.HasValidMembership(SelectedUser.CardID, Reservation.Id, Reservation.GymId))
            {
                PaymentMethod.Add(new CustumFilterModel(LocalizationHelper.GetText("WithMembership"), "\uEA67", false));
            }
            if (PaymentMethod.Count == 1)
            {
                await SelectPayment(PaymentMethod.First());
            }
        }

        /// <summary>
        /// Clears every filter's flag before marking the chosen one, so only one is selected.
        /// IsEquipmentSelected is not cleared anywhere in this class.
        /// </summary>
        [RelayCommand]
        async Task SelectEquipment(FilterModel custumFilter)
        {
            EquipmentFilters.ToList().ForEach(x => x.IsSelected = false);
            custumFilter.IsSelected = true;
            SelectedEquipment = custumFilter;
            IsEquipmentSelected = true;

            await Task.Delay(0);

        }

        /// <summary>
        /// Keeps the selection exclusive across profiles, checks whether this profile has already
        /// joined the event, and rebuilds the payment options for its card. This is why SelectUser
        /// must precede SelectPayment.
        /// </summary>
        [RelayCommand]
        async Task SelectUser(UserModel user)
        {
            ConectedUser.ToList().ForEach(x => x.IsSelected = false);
            user.IsSelected = true;
            SelectedUser = user;
            IsHasReservation = await _api.Schedule.CheckClientJoinedEventByEventID(SelectedUser.ClientID, Reservation.Id);

            await FillPayments();

        }

        /// <summary>
        /// The option's list position becomes the payment code. Choosing on the spot with Price 15
        /// shows prices. Choosing on the spot with Price 0, or choosing membership (index 1), hides
        /// them.
        /// </summary>
        [RelayCommand]
        async Task SelectPayment(CustumFilterModel model)
        {
            PaymentMethod.ToList().ForEach(x => x.IsSelected = false);
            model.IsSelected = true;
            _selectedPaymentMethod = PaymentMethod.IndexOf(model);
            ShowJoinButton = true;
            ShowPrices = _selectedPaymentMethod == 0 && Price > 0;

            await Task.Delay(0);

        }

        /// <summary>
        /// In the modal case the pop is unanimated and skipped when the modal stack is empty;
        /// otherwise the shell navigates one level up.
        /// </summary>
        [RelayCommand]
        async Task GoBack()
        {
            if (IsPan)
            {
                if (Statics.CurrentPage.Navigation.ModalStack.Any())
                    await Statics.CurrentPage.Navigation.PopModalAsync(false);
            }
            else
            {
                await NavigationService.NavigateTo("..");
            }
        }

        /// <summary>
        /// After confirmation the popup reports the cancellation in slot 0. The finally block
        /// finishes the popup, raises UpdateReservation even when cancelling failed, and leaves the
        /// page.
        /// </summary>
        [RelayCommand]
        async Task CancelEvent()
        {
            if (await App.CheckInternet(true))
            {
                var result = await Show(LocalizationHelper.GetText("CancellationReservationTitle"), LocalizationHelper.GetText("CancellationReservationText"), Type.Question, LocalizationHelper.GetText("CancelBook"));
                if (!result)
                    return;

                _process = new ReservationProcessPopUp();
                try
                {
                    _process.AddProcess(LocalizationHelper.GetText("CancelingReservation"), "", true);
                    await MopupService.Instance.PushAsync(_process);
                    // Cancellation is for the selected profile. With more than one profile a booking
                    // opened from the home page comes with none: it is the signed-in member's.
                    bool status = await _api.Schedule.LeavePublicEvent(Reservation.Id, SelectedUser?.ClientID ?? Statics.UserInfo.ClientID, Reservation.GymId);

                    if (status)
                    {
                        _process.EditProcess(0, LocalizationHelper.GetText("TheReservationCancelledSuccsseTitle"), LocalizationHelper.GetText("TheReservationCancelledSuccsseText"), false, "\uE86C", Colors.Green, true);
                        // Removal is offered only when a matching device event was found. Process
                        // slot 1 is created here for RemoveFromCalendar.
                        if (_calendarEventId != "none")
                        {
                            _process.AddProcess(LocalizationHelper.GetText("RemovePhoneCalendarTitle"), LocalizationHelper.GetText("RemovePhoneCalendarText"),
                                false, "\uEBCC", Services.Resources.Get<Color>("Black"), true, new AsyncRelayCommand(RemoveFromCalendar), true, LocalizationHelper.GetText("Remove"));
                        }

                    }
                    else
                    {
                        _process.EditProcess(0, LocalizationHelper.GetText("TheReservationCancelledUnsuccsseTitle"), LocalizationHelper.GetText("ClassCancelText"), false, "\uE001", Colors.Red, true);
                    }
                }
                finally
                {
                    _process.AllDone();
                    Statics.UpdateReservation = true;
                    await GoBack();
                }
            }
        }

        /// <summary>
        /// Runs from the slot 1 button added by CancelEvent and deletes the device entry found
        /// earlier by CheckEventExisistInDevice.
        /// </summary>
        async Task RemoveFromCalendar()
        {
            _process.EditProcess(1, LocalizationHelper.GetText("RemovingYourCalendar"), "", true);
            bool deleteStatus = await _calendarService.DeleteEvent(_calendarEventId);
            if (deleteStatus)
            {
                _process.EditProcess(1, LocalizationHelper.GetText("ТheEventDeleteTitle"), LocalizationHelper.GetText("ТheEventDeleteText"), false, "\uE748", Colors.Green, true);
            }
            else
            {
                _process.EditProcess(1, LocalizationHelper.GetText("SomethingWentWrong"), LocalizationHelper.GetText("NoCalendarPerimissionText"), false, "\uE001", Colors.Red, true);
            }
        }

        /// <summary>
        /// The header slides up by 300 over 250 ms before the modal is popped, so the panel
        /// disappears with that animation.
        /// </summary>
        [RelayCommand]
        public async Task CloseJoin()
        {
            if (IsPan)
            {
                await GoBack();
                return;
            }
            if (_joinEventPan == null)
            {
                return;
            }
            // With several profiles the selection is reset, so the next opening starts empty. With
            // one profile the auto-selection is kept, because nothing would reselect it.
            // ConectedUser is null when the profiles never loaded; there is then nothing to reset.
            if (ConectedUser?.Count > 1)
            {

                if (ConectedUser != null)
                {
                    ConectedUser.ToList().ForEach(x => x.IsSelected = false);
                }

                if (PaymentMethod != null)
                {
                    PaymentMethod.ToList().ForEach(y => y.IsSelected = false);
                }


                _selectedPaymentMethod = default;
                SelectedUser = null;
                ShowPayment = false;
                ShowPrices = false;
                ShowJoinButton = false;
                IsHasReservation = false;

            }
            await Animations.TranslateTo(_joinEventPan.gHeader, 0, -300, false, 250);
            if (Statics.CurrentPage.Navigation.ModalStack.Any())
            {
                await Statics.CurrentPage.Navigation.PopModalAsync();
            }


        }

        /// <summary>
        /// Collapses the event image from 200 to 0 and selects the current profile again, which
        /// refreshes its reservation flag and payment options.
        /// </summary>
        [RelayCommand]
        public async Task JoinToEventPopUp()
        {
            ShowJoinPopUp = true;
            Animations.CustomAnimation(Microsoft.Maui.Controls.Application.Current.MainPage, "collapsePopUP", x => ImageHeight = x, 200, 0);
            await SelectUser(SelectedUser);
        }
        /// <summary>
        /// Reverses the collapse by growing the image back from 0 to 200; no selection state is
        /// touched.
        /// </summary>
        [RelayCommand]
        public async Task BackToEventPopUp()
        {
            ShowJoinPopUp = false;
            Animations.CustomAnimation(Microsoft.Maui.Controls.Application.Current.MainPage, "shrinkPopUp", x => ImageHeight = x, 0, 200);
            await Task.Delay(0);
        }
        /// <summary>
        /// Leaves this page first and then runs the reservation's own explore command, if that
        /// command allows it.
        /// </summary>
        [RelayCommand]
        public async Task ExploreEventPopUp()
        {
            if (Reservation == null)
            {
                return;
            }
            await GoBack();
            if (!Reservation.ExplorEventCommand.CanExecute(null))
            {
                return;
            }
            Reservation.ExplorEventCommand.Execute(null);
        }

    }

}
