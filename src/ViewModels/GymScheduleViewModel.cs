/*
 * Loads one month of reservations for the selected gym, keeps an unfiltered copy of that month,
 * and shows only the selected day's entries in a collection that fills in batches. Show and
 * NavigateTo restore the gym saved under the "SelectedGymId" preference when
 * Statics.UpdateSchedule is set, and SelectGym resets all filter state before loading the
 * schedule. OpenFiter fetches areas, instructors and public events for a cached filter panel.
 * Chips in Filters narrow the cached month through Filtering. Typing in the search box restarts a
 * 500 ms timer that refills the three filter lists on the main thread. A date change inside the
 * loaded month only refilters the day, while a change of month or year reloads from the server.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Resources.Language;
using ElroTor.Services;
using ElroTor.Views.CustomControls;
using ElroTor.Views.PanViews;
using System.Collections.ObjectModel;
using ElroTor.Helpers;
using Microsoft.Maui.Storage;
using System.Timers;

namespace ElroTor.ViewModels;

/// <summary>
/// GymSchedule ViewModel
/// </summary>
public partial class GymScheduleViewModel : ObservableObject
{
    #region Properties

    /// <summary>
    /// The working month list: the whole month after a load, or the filtered subset after
    /// Filtering. FilterSchedule picks the selected day out of it.
    /// </summary>
    [ObservableProperty]
    private List<ReservationModel> reservations;

    /// <summary>
    /// Holds the selected day's reservations ordered by start and then end. AllList holds the whole
    /// day, and FillMore moves items into view in batches.
    /// </summary>
    [ObservableProperty]
    private ThresholdObservableCollection<ReservationModel> sheduleReservation;

    /// <summary>
    /// Once Showed is true, changing this either reloads the month or refilters the day, as decided
    /// in OnSelectedDateChanged.
    /// </summary>
    [ObservableProperty]
    private DateTime selectedDate = DateTime.Now;

    [ObservableProperty]
    private DivisionModel selectedGym;

    [ObservableProperty]
    private ObservableCollection<AreaModel> areas;

    [ObservableProperty]
    private ObservableCollection<InstructorModel> instructors;

    /// <summary>
    /// One chip per chosen area, instructor or event, identified by a string id and the model Type.
    /// Filtering groups the chips by that Type.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<FilterModel> filters;

    [ObservableProperty]
    private ObservableCollection<ReservationModel> events;

    [ObservableProperty]
    private string filterSearch;

    [ObservableProperty]
    private bool scrollToToday = false;

    [ObservableProperty]
    private bool isRefreshing;

    [ObservableProperty]
    private bool noInternet;

    /// <summary>
    /// Expanding a section whose list is still null fills it with the unfiltered list, as done in
    /// OnEventExpandChanged and the similar handlers.
    /// </summary>
    [ObservableProperty]
    private bool eventExpand;

    [ObservableProperty]
    private bool areaExpand;

    [ObservableProperty]
    private bool instructorExpand;

    [ObservableProperty]
    private bool isGymSelected;

    /// <summary>
    /// ToggleSelectGym sets these flags to true. Each Get method sets its flag to false before
    /// fetching and then to whether the fetched list has any items, so a failed fetch leaves the
    /// section hidden.
    /// </summary>
    [ObservableProperty]
    private bool filterIsHasEvents;

    [ObservableProperty]
    private bool filterIsHasAreas;

    [ObservableProperty]
    private bool filterIsHasInstructors;

    [ObservableProperty]
    private bool filterEventsLoading;

    [ObservableProperty]
    private bool filterAreasLoading;

    [ObservableProperty]
    private bool filterInstructorsLoading;

    /// <summary>
    /// FilterSchedule sets this to true while loading so the empty state does not show too early.
    /// After the batch loads it reports whether the day has any entries.
    /// </summary>
    [ObservableProperty]
    private bool isHasEvents;

    [ObservableProperty]
    private bool scheduleLoading;

    [ObservableProperty]
    private int scrollToZero;

    [ObservableProperty]
    private string hamubergerIcon = "\uE5D2";

    [ObservableProperty]
    private double hamburegerRotation = 180;

    [ObservableProperty]
    private ImageSource shodow;

    [ObservableProperty]
    private bool showSelectGymHamburger;
    #endregion

    #region Fields
    /// <summary>
    /// Set by the Show command. Until then, gym and date changes are only stored and trigger no
    /// load.
    /// </summary>
    [ObservableProperty]
    private bool showed;

    /// <summary>
    /// The filter panel, created by OpenFiter and reused. SelectGym sets it to null so the next
    /// opening refetches the lists for the new gym. CloseFilter reads its gHeader, so it needs a
    /// panel to exist.
    /// </summary>
    private FilterShedulePan _filterShedule;

    private readonly Api _api;

    /// <summary>
    /// A debounce timer. It is not started here, and only OnFilterSearchChanged starts it.
    /// </summary>
    private System.Timers.Timer _SearchTimer;

    /// <summary>
    /// The unfiltered month. Filtering always filters from this array, and FilterClosed restores
    /// Reservations from it.
    /// </summary>
    private ReservationModel[] _reservationsAll;

    /// <summary>
    /// Set by Filtering and cleared by ToggleSelectGym and FilterClosed. While it is set,
    /// GetSchedule reapplies the chips to a freshly loaded month instead of showing the plain day.
    /// </summary>
    private bool _isFiltered;

    /// <summary>
    /// Guards OpenFiter against a second tap while a panel is loading or opening.
    /// </summary>
    private bool _isBusy;

    /// <summary>
    /// Source lists for the filter sections, and the Fill methods copy from them. A null value
    /// means the fetch failed or has not run.
    /// </summary>
    private List<InstructorModel> _instructors;
    private List<ReservationModel> _events;
    private List<AreaModel> _areas;

    /// <summary>
    /// Fetched by GetSchedule. GetInstructors reads the instructor portal setting from it, so
    /// instructors only show for customers after a schedule has loaded.
    /// </summary>
    private BookingSettingsModel _settingsModel;
    #endregion

    #region ctors
    public GymScheduleViewModel()
    {
        _api = ServiceProvider.GetService<Api>();

        Filters = new ObservableCollection<FilterModel>();

        InitTimer();

        // The shadow image is chosen once from UserAppTheme when the object is built, and a later
        // theme change does not swap it.
        if (Application.Current.UserAppTheme == AppTheme.Light)
        {
            Shodow = ImageSource.FromFile("shodow.png");
        }
        else
        {
            Shodow = ImageSource.FromFile("shadow_dark.png");
        }
    }
    #endregion

    #region Commands

    [RelayCommand]
    private async Task Show()
    {
        Showed = true;

        await Task.Delay(400);
        var savedGym = Preferences.Get("SelectedGymId", -1);

        // A saved id below 1, including the default of -1, or no gym in memory opens the side bar
        // instead of loading a schedule.
        if (savedGym < 1 || SelectedGym == null)
        {
            await Statics.GeneralPage.ShowSideBar();
        }
        else
        {
            // The gym list is refetched and searched for the saved id. The flag is cleared only
            // when the id is found, so it stays set for the next call. A failed network check or a
            // null list sets NoInternet and returns before the hamburger visibility is updated.
            if (Statics.UpdateSchedule == true)
            {
                if (await App.CheckInternet())
                {
                    var gyms = await _api.Gym.GetGyms();
                    if (gyms != null)
                    {
                        var gymDivision = gyms.FirstOrDefault(x => x.GymId == savedGym);
                        if (gymDivision != null)
                        {
                            SelectedGym = gymDivision;
                            Statics.GeneralPage.ChangeSelectGym(savedGym);
                            Statics.UpdateSchedule = false;
                        }
                    }
                    else
                    {
                        NoInternet = true;
                        return;
                    }
                }
                else
                {
                    NoInternet = true;
                    return;
                }
            }
            if (SelectedGym != null)
            {
                await SelectGym(SelectedGym);
            }
        }

        ShowSelectGymHamburger = !Statics.HideSelectGymHamburger;
    }

    /// <summary>
    /// After Show has run, each new gym starts SelectGym without awaiting it.
    /// </summary>
    partial void OnSelectedGymChanged(DivisionModel value)
    {
        if (Showed)
        {
            SelectGym(value);
        }
    }

    /// <summary>
    /// Does work only when Statics.UpdateSchedule is set, and unlike Show it clears that flag
    /// whatever the outcome.
    /// </summary>
    [RelayCommand]
    private async Task NavigateTo()
    {
        if (Statics.UpdateSchedule == true)
        {
            var savedGym = Preferences.Get("SelectedGymId", -1);
            if (savedGym < 1)
            {
                await Statics.GeneralPage.ShowSideBar();
            }
            else
            {
                if (await App.CheckInternet())
                {
                    var gyms = await _api.Gym.GetGyms();
                    if (gyms != null)
                    {
                        var gymDivision = gyms.FirstOrDefault(x => x.GymId == savedGym);
                        if (gymDivision != null)
                        {
                            SelectedGym = gymDivision;
                            await SelectGym(SelectedGym);
                            Statics.GeneralPage.ChangeSelectGym(savedGym);
                        }
                    }
                    else
                    {
                        NoInternet = true;
                    }
                }
                else
                {
                    NoInternet = true;
                }
            }
            Statics.UpdateSchedule = false;
        }
    }

    /// <summary>
    /// Requests the month that contains SelectedDate, from the first day at 00:00:00 to the last
    /// second before the next month. Both ends are converted to UTC. For a date in month 12,
    /// AddMonths(1) moves to month 1 of the next year, so the end is 23:59:59 on the 31st of month
    /// 12.
    /// </summary>
    private async Task GetSchedule()
    {
        // With no gym chosen, NoInternet is set and serves as the general "cannot show" state here
        // too.
        if (SelectedGym == null)
        {
            NoInternet = true;
            return;
        }

        _settingsModel = await Statics.GetGymSettings(SelectedGym.GymId,true);

        Reservations = await _api.Schedule.GetSchedules(UtcToLocalTime.GetUtc(new DateTime(SelectedDate.Year, SelectedDate.Month,1)),
                                                        UtcToLocalTime.GetUtc(new DateTime(SelectedDate.AddMonths(1).Year, SelectedDate.AddMonths(1).Month, 1).AddSeconds(-1)), SelectedGym.GymId);
        
        if (Reservations != null)
        {
            Reservations.ForEach(x =>
            {
                x.IsPublicView = true;
            });

            // The array keeps the whole month even when Filtering later replaces Reservations with
            // a subset.
            _reservationsAll = new ReservationModel[Reservations.Count];
            Reservations.CopyTo(_reservationsAll);

            // With chips active, the new month is narrowed right away. Otherwise the selected day
            // is shown from the full month.
            if (_isFiltered)
            {
                Filtering();
            }
            else
            {
                await FilterSchedule();
            }
        }
        else
        {
            NoInternet = true;
        }
    }

    /// <summary>
    /// A null result returns quietly, but OpenFiter later checks for null and reports the error.
    /// </summary>
    private async Task GetEvents()
    {
        if (SelectedGym == null)
        {
            NoInternet = true;
            return;
        }

        FilterIsHasEvents = false;
        _events = await _api.Schedule.GetPublicEventsDefinition(SelectedGym.GymId);
        if (_events == null)
        {
            return;
        }

        FilterIsHasEvents = _events.Any();
    }

    private async Task GetInstructors()
    {
        if (SelectedGym == null)
        {
            NoInternet = true;
            return;
        }

        FilterIsHasInstructors = false;
        _instructors = await _api.Gym.GetInstructorsByGymId(SelectedGym.GymId);
        if (_instructors == null)
        {
            return;
        }

        var ShowInstructorsCustomerPortalIsEnabled = false;

        if (_settingsModel != null)
        {
            ShowInstructorsCustomerPortalIsEnabled = _settingsModel.ShowInstructorCustomersPortal;
        }

        // && binds tighter than ||, so instructors show when the list is non-empty and either the
        // portal setting is on or developer mode is on.
        FilterIsHasInstructors = _instructors.Any() && ShowInstructorsCustomerPortalIsEnabled || _instructors.Any() && Statics.IsDeveloperMode;
    }

    private async Task GetAreas()
    {
        if (SelectedGym == null)
        {
            NoInternet = true;
            return;
        }

        FilterIsHasAreas = false;
        _areas = await _api.Gym.GetAreasByGymId(SelectedGym.GymId);
        if (_areas == null)
        {
            return;
        }

        FilterIsHasAreas = _areas.Any();
    }

    /// <summary>
    /// A non-blank search keeps names that contain the text, ignoring case through ToLower. A blank
    /// search restores the full list after a 200 ms wait while the loading flag is shown.
    /// </summary>
    private async Task FillAreas(string areaName = "")
    {
        if (_areas == null)
        {
            return;
        }

        FilterAreasLoading = true;
        if (!string.IsNullOrWhiteSpace(areaName))
        {
            Areas = _areas.Where(x => x.Name.ToLower().Contains(areaName.ToLower())).ToObservableCollection();
        }
        else
        {

            await Task.Delay(200);
            Areas = _areas.ToObservableCollection();
        }
        FilterAreasLoading = false;
    }

    public async Task FillInstructors(string instructorName = "")
    {
        if (_instructors == null)
        {
            return;
        }

        FilterInstructorsLoading = true;
        if (!string.IsNullOrWhiteSpace(instructorName))
        {
            Instructors = _instructors.Where(x => x.Name.ToLower().Contains(instructorName.ToLower())).ToObservableCollection();
        }
        else
        {
            await Task.Delay(200);
            Instructors = _instructors.ToObservableCollection();
        }
        FilterInstructorsLoading = false;
    }

    public async Task FillEvents(string eventName = "")
    {
        if (_events == null)
        {
            return;
        }

        FilterEventsLoading = true;
        if (!string.IsNullOrWhiteSpace(eventName))
        {
            // Unlike the blank-search branch, a search also keeps only events with BookOnline set.
            Events = _events.Where(x => x.Name.ToLower().Contains(eventName.ToLower()) && x.BookOnline).ToObservableCollection();
        }
        else
        {
            await Task.Delay(200);
            Events = _events.ToObservableCollection();
        }
        FilterEventsLoading = false;
    }

    /// <summary>
    /// Shows the reservations whose local date equals SelectedDate.Date. It loads the first batch,
    /// waits 250 ms, and then polls IsBusy every 50 ms before clearing the loading flag.
    /// </summary>
    private async Task FilterSchedule()
    {
        ScrollToZero = 0;
        if (Reservations == null)
        {
            return;
        }

        IsHasEvents = true;
        ScheduleLoading = true;
        // A new collection is built on every call, so the AllList that Filtering and FilterClosed
        // assign is rebuilt here from Reservations for the selected day.
        SheduleReservation = new ThresholdObservableCollection<ReservationModel>((x) => true, 5, 1000);
        // Each date is converted to local time before comparing, so a reservation near midnight
        // lands on the local day the user picked.
        SheduleReservation.AllList = Reservations.Where(x => UtcToLocalTime.GetLocal(x.Date).Date == SelectedDate.Date).OrderBy(x => x.Date).ThenBy(x => x.DateEnd).ToObservableCollection();

        if (SheduleReservation.AllList != null && SheduleReservation.AllList.Any())
        {
            await SheduleReservation.FillMore();

            await Task.Delay(250);
            while (SheduleReservation.IsBusy)
            {
                await Task.Delay(50);
            }
            ScheduleLoading = false;
            IsHasEvents = SheduleReservation.Any();
        }
        else
        {
            SheduleReservation.Clear();
            ScheduleLoading = false;
            IsHasEvents = false;
        }
    }

    /// <summary>
    /// Loads the next batch of the day's list, with the same wait-and-poll as FilterSchedule.
    /// </summary>
    [RelayCommand]
    private async Task FillMore()
    {
        ScheduleLoading = true;
        if (SheduleReservation != null)
        {
            await SheduleReservation.FillMore();

            await Task.Delay(250);
            while (SheduleReservation.IsBusy)
            {
                await Task.Delay(50);
            }
        }
        ScheduleLoading = false;
    }

    /// <summary>
    /// Clears chips and collapses the sections. The lists are set to null so expanding a section
    /// refills it, and the FilterIsHas flags stay true until the next fetch.
    /// </summary>
    private void ToggleSelectGym()
    {
        _isFiltered = false;
        Filters.Clear();
        AreaExpand = false;
        InstructorExpand = false;
        EventExpand = false;
        Areas = null;
        Instructors = null;
        Events = null;
        FilterIsHasAreas = true;
        FilterIsHasInstructors = true;
        FilterIsHasEvents = true;
    }

    /// <summary>
    /// IsGymSelected is set only when the network check passes, and the schedule loads with no
    /// chips active.
    /// </summary>
    private async Task SelectGym(DivisionModel divisionModel)
    {
        NoInternet = false;
        _filterShedule = null;
        ToggleSelectGym();

        if (await App.CheckInternet())
        {
            IsGymSelected = true;
            await GetSchedule();
        }
        else
        {
            NoInternet = true;
        }
    }

    /// <summary>
    /// Slides the panel header up by 300 over 250 ms, then pops the modal if one is open.
    /// </summary>
    [RelayCommand]
    private async Task CloseFilter()
    {
        await Services.Animations.TranslateTo(_filterShedule.gHeader, 0, -300, false, 250);
        if (Statics.CurrentPage.Navigation.ModalStack.Any())
        {
            await Statics.CurrentPage.Navigation.PopModalAsync();
        }
    }

    [RelayCommand]
    private async Task SelectEvent(ReservationModel reservationModel)
    {
        // Each tap toggles the item and adds or removes its chip. Ids are kept as strings for the
        // comparisons in Filtering.
        reservationModel.IsSelected = !reservationModel.IsSelected;
        if (reservationModel.IsSelected)
        {
            AddToFilter(reservationModel.Id.ToString(), typeof(ReservationModel), reservationModel.Name, "\uEBC4");
        }
        else
        {
            RemoveFromFilter(reservationModel.Id.ToString(), typeof(ReservationModel));
        }
        await Task.Delay(0);
    }

    [RelayCommand]
    private async Task SelectArea(AreaModel areaModel)
    {
        areaModel.IsSelected = !areaModel.IsSelected;
        if (areaModel.IsSelected)
        {
            AddToFilter(areaModel.AreаId.ToString(), typeof(AreaModel), areaModel.Name, "\uEB4F");
        }
        else
        {
            RemoveFromFilter(areaModel.AreаId.ToString(), typeof(AreaModel));
        }
        await Task.Delay(0);
    }

    [RelayCommand]
    private async Task SelectInstructor(InstructorModel instructorModel)
    {
        instructorModel.IsSelected = !instructorModel.IsSelected;
        if (instructorModel.IsSelected)
        {
            AddToFilter(instructorModel.UserID, typeof(InstructorModel), instructorModel.Name, "\uE11E");
        }
        else
        {
            RemoveFromFilter(instructorModel.UserID, typeof(InstructorModel));
        }
        await Task.Delay(0);
    }

    /// <summary>
    /// The three lists are fetched once per panel instance, with instructors after the schedule so
    /// the gym settings are known. If any list is null, an error is shown and the panel is dropped
    /// so the next attempt refetches. The guard is released after 250 ms, even when offline.
    /// </summary>
    [RelayCommand]
    public async Task OpenFiter()
    {
        if (_isBusy)
        {
            return;
        }
        _isBusy = true;

        if (await App.CheckInternet())
        {
            if (_filterShedule == null)
            {
                await GetAreas();
                await GetInstructors();
                await GetEvents();

                _filterShedule = new FilterShedulePan(this);
            }

            if (_areas == null || _instructors == null || _events == null)
            {
                App.SomethingWentWrong();
                _filterShedule = null;
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(_filterShedule);
            }
        }

        await Task.Delay(250);
        _isBusy = false;
    }

    /// <summary>
    /// Clears selections and chips but does not refilter. FilterClosed restores the full month when
    /// the panel closes with no chips left.
    /// </summary>
    [RelayCommand]
    private async Task ClearFilter()
    {
        if (_areas != null)
        {
            _areas.ToList().ForEach(x =>
            {
                x.IsSelected = false;
            });
        }

        if (_instructors != null)
        {
            _instructors.ToList().ForEach(x =>
            {
                x.IsSelected = false;
            });
        }

        if (_events != null)
        {
            _events.ToList().ForEach(x =>
            {
                x.IsSelected = false;
            });
        }

        Filters.Clear();

        await Task.Delay(0);
    }

    /// <summary>
    /// Closes the panel and waits 250 ms, then applies the chips.
    /// </summary>
    [RelayCommand]
    private async Task Filter()
    {
        await CloseFilter();
        await Task.Delay(250);

        Filtering();
    }

    /// <summary>
    /// Acts only when every chip was removed after a filter was applied. It restores the full month
    /// and shows the selected day again.
    /// </summary>
    [RelayCommand]
    private async Task FilterClosed()
    {
        if (!Filters.Any() && _isFiltered)
        {
            Reservations = _reservationsAll.ToList();
            SheduleReservation.AllList = Reservations.OrderBy(x => x.Date).ThenBy(x => x.DateEnd).ToObservableCollection();
            await FilterSchedule();
            _isFiltered = false;
        }
    }

    [RelayCommand]
    private async Task RefreshSchedule()
    {
        IsRefreshing = true;
        // Awaits the ban check before reloading.
        await Statics.IsClientBaned();
        if (await App.CheckInternet())
        {
            await GetSchedule();
        }
        IsRefreshing = false;
    }

    /// <summary>
    /// No duplicate check is made here, since toggling selection adds at most one chip per selected
    /// item.
    /// </summary>
    private void AddToFilter(string id, Type type, string name, string icon)
    {
        Filters.Add(new FilterModel(id, type, name, icon));
    }

    /// <summary>
    /// Removes the chip and clears IsSelected on the matching source item, comparing ids as
    /// strings. The schedule is not refiltered until Filter runs.
    /// </summary>
    [RelayCommand]
    private async Task RemoveFilter(FilterModel filterModel)
    {
        RemoveFromFilter(filterModel.Id, filterModel.Type);

        if (filterModel.Type == typeof(AreaModel))
        {
            var area = _areas.FirstOrDefault(x => x.AreаId.ToString() == filterModel.Id);
            if (area != null)
            {
                area.IsSelected = false;
            }
        }
        else if (filterModel.Type == typeof(InstructorModel))
        {
            var instructor = _instructors.FirstOrDefault(x => x.UserID.ToString() == filterModel.Id);
            if (instructor != null)
            {
                instructor.IsSelected = false;
            }
        }
        else if (filterModel.Type == typeof(ReservationModel))
        {
            var publicEvent = _events.FirstOrDefault(x => x.Id.ToString() == filterModel.Id);
            if (publicEvent != null)
            {
                publicEvent.IsSelected = false;
            }
        }

        await Task.Delay(0);
    }

    /// <summary>
    /// When nothing matches, FirstOrDefault returns null and Remove finds nothing, so the
    /// collection stays as it was.
    /// </summary>
    private void RemoveFromFilter(string id, Type type)
    {
        Filters.Remove(Filters.Where(x => x.Id == id && x.Type == type).FirstOrDefault());
    }

    private void InitTimer()
    {
        _SearchTimer = new System.Timers.Timer();
        _SearchTimer.Interval = 500;
        _SearchTimer.Elapsed += Timer_Elapsed;
    }

    /// <summary>
    /// Elapsed runs on a thread-pool thread, not the UI thread, so the lists are filled on the UI
    /// thread. The timer is stopped first so a slow fill does not overlap the next tick.
    /// </summary>
    private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        _SearchTimer.Stop();

        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await FillAreas(FilterSearch);
            await FillInstructors(FilterSearch);
            await FillEvents(FilterSearch);

            EventExpand = true;
            AreaExpand = true;
            InstructorExpand = true;
        });
    }

    /// <summary>
    /// Each change stops and restarts the timer, so the lists refill 500 ms after the last
    /// keystroke.
    /// </summary>
    partial void OnFilterSearchChanged(string value)
    {
        _SearchTimer.Stop();
        _SearchTimer.Start();
    }

    /// <summary>
    /// Chips of the same type are combined with OR and the types are combined with AND. With chips
    /// for areas A and B and instructor X, a reservation in area B led by X passes, while one in
    /// area A led by Y fails. An empty Filters gives an empty dictionary, so All returns true and
    /// everything passes.
    /// </summary>
    private async void Filtering()
    {
        // Group filters by type
        var result = new List<ReservationModel>();

        var groupedPredicates = Filters.GroupBy(filter => filter.Type).
            ToDictionary(
                group => group.Key,
                group => group.Select(filter =>
                {
                    if (filter.Type == typeof(AreaModel))
                    {
                        return new Func<ReservationModel, bool>(x => x.AreaID.ToString() == filter.Id);
                    }
                    else if (filter.Type == typeof(InstructorModel))
                    {
                        // A reservation with no instructor ids never matches an instructor chip.
                        return new Func<ReservationModel, bool>(x => x.InstructorsId != null ? x.InstructorsId.Contains(filter.Id) : false);
                    }
                    else if (filter.Type == typeof(ReservationModel))
                    {
                        // An event chip holds the event definition's Id, which is matched against
                        // the reservation's PublicEventID.
                        return new Func<ReservationModel, bool>(x => x.PublicEventID.ToString() == filter.Id);
                    }
                    else
                    {
                        return new Func<ReservationModel, bool>(x => false);
                    }
                }).ToList()
            );

        // A reservation passes if it matches at least one filter of every type group.
        var predicate = new Func<ReservationModel, bool>(reservation =>
        {
            return groupedPredicates.All(group => group.Value.Any(predicate => predicate(reservation)));
        });
        // No month is cached when the schedule has not loaded yet, so there is nothing to filter.
        if (_reservationsAll == null)
        {
            return;
        }
        _reservationsAll = _reservationsAll.OrderBy(x => x.Date).ToArray();
        result.AddRange(_reservationsAll.Where(predicate));
        // Reservations becomes the filtered month, and FilterSchedule then narrows it to the
        // selected day.
        Reservations = result.ToList();

        SheduleReservation.AllList = result.OrderBy(x => x.Date).ThenBy(x => x.DateEnd).ToObservableCollection();

        await FilterSchedule();
        _isFiltered = true;
    }

    /// <summary>
    /// Does nothing while the hamburger is hidden.
    /// </summary>
    [RelayCommand]
    private async Task ShowSideBar()
    {
        if (!ShowSelectGymHamburger)
        {
            return;
        }

        await Statics.GeneralPage.ShowSideBar();
    }

    /// <summary>
    /// A change within the loaded month refilters the current Reservations, which may already be
    /// filtered. A change of month or year reloads, and GetSchedule reapplies the chips if
    /// _isFiltered is set. Neither call is awaited.
    /// </summary>
    partial void OnSelectedDateChanged(DateTime oldValue, DateTime newValue)
    {
        if (!Showed)
        {
            return;
        }

        if (oldValue.Month != newValue.Month || oldValue.Year != newValue.Year)
        {
            GetSchedule();
        }
        else
        {
            FilterSchedule();
        }
    }

    /// <summary>
    /// The first expand after a reset fills the unfiltered list. Later expands keep whatever the
    /// search last set.
    /// </summary>
    partial void OnEventExpandChanged(bool value)
    {
        if(value && Events == null)
        {
            FillEvents();
        }
    }

    partial void OnAreaExpandChanged(bool value)
    {
        if(value && Areas == null)
        {
            FillAreas();
        }
    }

    partial void OnInstructorExpandChanged(bool value)
    {
        if(value && Instructors == null)
        {
            FillInstructors();
        }
    }
    #endregion
}
