/*
 * Drives a schedule screen that shows a chosen user's upcoming reservations and waiting-list
 * entries. Show loads the group's connected users once. Selecting a user, either directly or by
 * default in GetConectedUser, runs OnSelectedUserChanged, which highlights that user and reloads
 * the schedule through GetShedule. GetShedule fetches reservations, sorts them into the paged
 * collection, hands the same data to the calendar and then loads the waiting list, setting
 * NoInternet when an API call returns null. The waiting list opens as a modal page that is given
 * this view model, so removals made there update WaitingList here.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Services.CalendarService;
using ElroTor.Views;
using ElroTor.Views.CustomControls;
using ElroTor.Views.PanViews;
using System.Collections.ObjectModel;

namespace ElroTor.ViewModels
{
    public partial class UserScheduleViewModel : ObservableObject
    {
        private readonly Api _api;
        private readonly CalendarService _calendarService;

        [ObservableProperty]
        private ThresholdObservableCollection<ReservationModel>? reservations;

        [ObservableProperty]
        private List<ReservationModel>? reservationsCal;

        [ObservableProperty]
        private DateTime selectedDay = DateTime.UtcNow;

        [ObservableProperty]
        private bool isRefreshing;

        [ObservableProperty]
        private ObservableCollection<ReservationModel>? waitingList;

        [ObservableProperty]
        private ObservableCollection<UserModel>? conectedUser;

        [ObservableProperty]
        private UserModel? selectedUser;

        [ObservableProperty]
        private bool noInternet;

        [ObservableProperty]
        private bool isHasEvents = true;

        [ObservableProperty]
        private bool showUsers;

        [ObservableProperty]
        private string? reservationText;

        [ObservableProperty]
        private bool showed;

        [ObservableProperty]
        private int reservationCount;

        /// <summary>
        /// Set once in the constructor: only the Light theme gets the light image, and any other
        /// theme value, including Unspecified, gets the dark one.
        /// </summary>
        [ObservableProperty]
        private ImageSource shodow;

        /// <summary>
        /// Becomes true after the first FillUsers finishes, whether or not users were found, so
        /// later Show calls only set Showed.
        /// </summary>
        bool _loaded;
        /// <summary>
        /// Blocks a second modal push while one push and its 500 ms pause are still running.
        /// </summary>
        bool _isBusy;

        public UserScheduleViewModel()
        {
            _api = ServiceProvider.GetService<Api>();
            _calendarService = new CalendarService();

            if (Application.Current.UserAppTheme == AppTheme.Light)
            {
                Shodow = ImageSource.FromFile("shodow.png");
            }
            else
            {
                Shodow = ImageSource.FromFile("shadow_dark.png");
            }
        }

        /// <summary>
        /// Generated hook that runs whenever SelectedUser changes. It clears IsSelected on every
        /// connected user so that exactly one stays highlighted. A null value is ignored and does
        /// not reload anything.
        /// </summary>
        async partial void OnSelectedUserChanged(UserModel? value)
        {
            if (value != null)
            {
                ConectedUser.ToList().ForEach(x =>
                {
                    x.IsSelected = false;
                });

                value.IsSelected = true;

                await GetShedule();
            }
        }

        async Task GetConectedUser()
        {
            // A null result counts as a connection failure. An empty group is replaced by the
            // current user alone, so there is always someone to select.
            List<UserModel>? conectedUser = await _api.Account.GetClientsByGroupId(Statics.UserInfo.GroupId);

            if (conectedUser != null)
            {
                ConectedUser = conectedUser.ToObservableCollection();

                if (!ConectedUser.Any())
                {
                    ConectedUser.Add(Statics.UserInfo);
                }

                // Prefers the signed-in user's own entry and falls back to the first user in the
                // list.
                UserModel? selectedUser = ConectedUser.Where(x => x.ClientID == Statics.UserInfo.ClientID).FirstOrDefault();

                if (selectedUser != null)
                {
                    SelectedUser = selectedUser;
                }
                else
                {
                    SelectedUser = ConectedUser.FirstOrDefault();
                }
            }
            else
            {
                NoInternet = true;
            }
        }

        [RelayCommand]
        async Task Show()
        {
            Showed = true;
            // The 300 ms wait runs on every call, even when users are already loaded.
            await Task.Delay(300);

            if (_loaded)
            {
                return;
            }

            await FillUsers();
            _loaded = true;
        }

        [RelayCommand]
        async Task FillUsers()
        {
            // Cleared before each attempt so that a successful retry removes an earlier offline
            // state.
            NoInternet = false;

            if (await App.CheckInternet(true))
            {
                await GetConectedUser();
            }
            else
            {
                NoInternet = true;
            }
        }

        [RelayCommand]
        async Task SelectUser(UserModel user)
        {
            SelectedUser = user;
            // Setting SelectedUser starts the schedule reload through the async void hook without
            // awaiting it. The list is then hidden after 250 ms whether or not the reload has
            // finished.
            await Task.Delay(250);
            ShowUsers = false;
        }

        [RelayCommand]
        async Task ShowUsersList()
        {
            ShowUsers = true;
            await Task.Delay(0);
        }

        [RelayCommand]
        async Task HideUsersList()
        {
            ShowUsers = false;
            await Task.Delay(0);
        }

        [RelayCommand]
        public async Task GetShedule()
        {
            // Clears the calendar data and resets SelectedDay to today before the connectivity
            // check, so an offline refresh still leaves the calendar empty.
            ReservationsCal = null;
            IsRefreshing = true;

            SelectedDay = DateTime.UtcNow;

            if (await App.CheckInternet(true))
            {
                // A new collection is made on every refresh. Its predicate accepts every item.
                Reservations = new ThresholdObservableCollection<ReservationModel>(x =>
                {
                    return true;
                }, 5, 1000);

                // The range starts today in UTC and ends on 31 December of the year five years
                // after SelectedDay's year. Because SelectedDay was just reset, this is always
                // five years after the current year.
                List<ReservationModel>? reservations = await _api.Schedule.GetScheduleByClientId(
                    SelectedUser.ClientID,
                    DateTime.UtcNow.Date,
                    new DateTime(SelectedDay.AddYears(5).Year, 12, 31));

                if (reservations != null)
                {
                    reservations.ForEach(x =>
                    {
                        x.GetSettings = true;
                    });

                    // Orders by start and then by end for the list view. ReservationsCal receives
                    // the same list object in the API's original order.
                    Reservations.AllList = reservations.OrderBy(x => x.Date)
                        .ThenBy(x => x.DateEnd)
                        .ToObservableCollection();

                    IsHasEvents = Reservations.AllList.Any();

                    ReservationsCal = reservations;

                    // Singular text is used only for exactly one reservation. Zero and larger
                    // counts use the plural key.
                    if (Reservations.AllList.Count == 1)
                    {
                        ReservationText = LocalizationHelper.GetText("Reservation");
                    }
                    else
                    {
                        ReservationText = LocalizationHelper.GetText("ReservationsL");
                    }

                    // Loads the first batch into the visible collection after AllList is set.
                    await FillMore();

                    ReservationCount = reservations.Count;
                }
                else
                {
                    NoInternet = true;
                }

                // Runs even when the reservation fetch returned null, so the waiting list can
                // still load.
                List<ReservationModel>? reservationWaitong = await _api.Schedule.GetClientWaitingListByClientId(SelectedUser.ClientID);

                if (reservationWaitong != null)
                {
                    WaitingList = reservationWaitong.ToObservableCollection();
                }
                else
                {
                    NoInternet = true;
                }
            }

            // Also reached when the connectivity check fails, which ends the refresh indicator in
            // every case.
            IsRefreshing = false;
        }

        [RelayCommand]
        public async Task OpenWaitingList()
        {
            if (_isBusy)
            {
                return;
            }

            _isBusy = true;

            // The modal binds to this instance and uses its WaitingList and commands such as
            // UnJoinWaiting and CloseWaiting.
            await Application.Current.MainPage.Navigation.PushModalAsync(new WaitingListPan(this));
            await Task.Delay(500);

            _isBusy = false;
        }

        [RelayCommand]
        async Task GoToGymSchedule()
        {
            Statics.GoToHomePage(1);
            await Task.Delay(0);
        }

        [RelayCommand]
        async Task FillMore()
        {
            if (Reservations == null)
            {
                return;
            }

            await Reservations.FillMore();
        }

        [RelayCommand]
        async Task ExplorEvent(ReservationModel reservation)
        {
            // The target view reads these two keys.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"Reservation", reservation },
                {"SelectedUser", SelectedUser }
            };

            await NavigationService.NavigateTo("ExplorEventView", parameters);
        }

        [RelayCommand]
        public async Task NavigateTo()
        {
            // Reloads only when another screen has set Statics.UpdateReservation. The flag is
            // cleared only after the reload completes.
            if (!Statics.UpdateReservation)
            {
                return;
            }

            await GetShedule();

            Statics.UpdateReservation = false;
        }

        [RelayCommand]
        async Task CloseWaiting()
        {
            // Pops only when a modal is open, so it does nothing if no modal is on the stack.
            if (Statics.CurrentPage.Navigation.ModalStack.Any())
            {
                await Statics.CurrentPage.Navigation.PopModalAsync();
            }
        }

        [RelayCommand]
        async Task UnJoinWaiting(ReservationModel reservation)
        {
            // An entry is removed locally only after three checks pass: internet is available, the
            // user confirms, and the API reports success. On any failure the list is left
            // unchanged.
            if (await App.CheckInternet(true))
            {
                if (await ShowDialog.Show(LocalizationHelper.GetText("QuestionRemoveWaitingListTitle"), LocalizationHelper.GetText("QuestionRemoveWaitingListText"), ShowDialog.Type.Question, LocalizationHelper.GetText("RemovеМе")))
                {
                    if (await _api.Schedule.RemoveFromWaitingList(SelectedUser.ClientID, reservation.WaitingListID))
                    {
                        WaitingList.Remove(reservation);
                    }
                }
            }
        }
    }
}
