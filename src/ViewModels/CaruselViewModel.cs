/*
 * Holds the pages of the main carousel and the gym list shown in the side bar. On the first Loaded
 * call it fetches the gyms, restores the gym saved in preferences, fills the visible list, then
 * runs the current page's show logic. Later page switches run the same logic through the
 * selection-changed handler. Selecting a gym stores its id in preferences, closes the side bar and
 * hands the gym to the gym schedule page's view model and to the shared statics. The QR commands
 * forward to the home page's view model and the side bar commands forward to the general page.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views;
using ElroTor.Views.CustomControls;
using System.Collections.ObjectModel;

namespace ElroTor.ViewModels
{
    public partial class CaruselViewModel : ObservableObject
    {
        [ObservableProperty]
        private ObservableCollection<CaruselPage> caruselViews;
        [ObservableProperty]
        private CaruselPage selectedViews;
        [ObservableProperty]
        private ThresholdObservableCollection<DivisionModel> gyms;
        [ObservableProperty]
        private DivisionModel selectedGym;
        public UserScheduleView UserScheduleView { get; private set; }
        private Api _api;
        public GymScheduleView _gymSheduleView;
        private HomeView _homeView;
        private HomeViewModel _homeViewModel;
        private bool _loaded = false;

        [ObservableProperty]
        private bool isGymsLoad = true;

        [ObservableProperty]
        private bool isHasGyms = true;

        public CaruselViewModel(Api api)
        {
            _api = api;
            _gymSheduleView = new GymScheduleView();
            _homeView = new HomeView();
            // The home view model is read from the view's BindingContext, so the QR commands below
            // act on the same instance the home page displays.
            _homeViewModel = (HomeViewModel)_homeView.BindingContext;
            UserScheduleView = new UserScheduleView();
            CaruselViews = new ObservableCollection<CaruselPage>()
            {
                _homeView,
                _gymSheduleView,
                new UserProfileView(),
                UserScheduleView,
                new HistoryView(),
            };
            // Set while _loaded is still false, so OnSelectedViewsChanged returns early and no
            // page command runs during construction.
            SelectedViews = CaruselViews[0];

            // The filter accepts every gym; the source list is assigned later in GetGyms.
            Gyms = new ThresholdObservableCollection<DivisionModel>((x) => true, 15, 0);
        }

        [RelayCommand]
        private async Task Loaded()
        {
            // Guards against refetching when the view fires Loaded again after a page returns.
            if (_loaded)
            {
                return;
            }
            await GetGyms();
            // Called explicitly because the change handler skipped the initial selection; _loaded
            // is set only after this.
            ShowedView();
            _loaded = true;
        }

        [RelayCommand]
        private async Task GetGyms()
        {
            // A failed connectivity check or a null response both fall through to the error dialog
            // and end the process one second later.
            if (await App.CheckInternet(true))
            {
                var gyms = await _api.Gym.GetGyms();
                if (gyms != null)
                {
                    Statics.Gyms = gyms;
                    Gyms.AllList = gyms.ToObservableCollection();
                    // The default of -1 means nothing was saved, and only positive ids are looked
                    // up; a saved id that is missing from the new list selects nothing.
                    int savedGym = Preferences.Get("SelectedGymId", -1);
                    if (savedGym > 0)
                    {
                        var selectG = gyms.FirstOrDefault(x => x.GymId == savedGym);
                        if (selectG != null)
                        {
                            await SelectGym(selectG);
                        }
                    }
                    // With exactly one gym it is selected even if a saved id already matched, and
                    // the flag that hides the gym hamburger is set.
                    if (gyms.Count == 1)
                    {
                        await SelectGym(gyms.FirstOrDefault());
                        Statics.HideSelectGymHamburger = true;
                    }
                    await LoadMoreGyms();
                    return;
                }
            }
            App.SomethingWentWrong();
            await Task.Delay(1000);
            Environment.Exit(0);
        }

        [RelayCommand]
        private async Task LoadMoreGyms()
        {
            await Gyms.FillMore(); // loading new portion while scrolling
            await WaitToLoad();
        }

        async Task WaitToLoad()
        {
            // IsHasGyms is forced true while loading so the empty state is not shown mid-load;
            // IsBusy is polled every 500 ms, and only afterwards does IsHasGyms reflect whether
            // any gym is visible.
            IsHasGyms = true;
            IsGymsLoad = true;
            while (Gyms.IsBusy)
                await Task.Delay(500);
            IsGymsLoad = false;
            IsHasGyms = Gyms.Any();
        }

        /// <summary>
        /// Changes only the IsSelected marks, unlike SelectGym, which also updates preferences and
        /// the statics; an unknown id leaves every gym unmarked.
        /// </summary>
        public void ChangeSelectGym(int gymId)
        {
            if (Gyms == null)
                return;
            Gyms.ToList().ForEach(x => x.IsSelected = false);
            DivisionModel? gym = Gyms.FirstOrDefault(x => x.GymId == gymId);
            if (gym != null)
            {
                gym.IsSelected = true;
            }
        }

        [RelayCommand]
        private async Task SelectGym(DivisionModel divisionModel)
        {
            // Clears the previous marks before the chosen gym is marked, so the list highlights
            // one gym.
            Gyms.ToList().ForEach(x => x.IsSelected = false);
            GymScheduleViewModel gymcontex = _gymSheduleView._gymScheduleViewModel;
            Preferences.Set("SelectedGymId", divisionModel.GymId);
            await HideSideBar();
            divisionModel.IsSelected = true;
            gymcontex.SelectedGym = divisionModel;
            Statics.SelectedGym = divisionModel;
        }

        [RelayCommand]
        public async Task ShowQr()
        {
            await _homeViewModel.OpenQr();
        }

        /// <summary>
        /// An async void variant for callers that cannot await a Task.
        /// </summary>
        public async void ShowQrNotAsync()
        {
            await _homeViewModel.OpenQr();
        }

        [RelayCommand]
        public async Task ShowSideBar(bool wait = false)
        {
            // The optional half-second delay runs before the side bar opens.
            if (wait)
            {
                await Task.Delay(500);
            }
            await Statics.GeneralPage.ShowSideBar();
        }

        [RelayCommand]
        private async Task HideSideBar()
        {
            await Statics.GeneralPage.HideSideBar();
        }

        [RelayCommand]
        private async Task NavigateTo()
        {
            if (SelectedViews.NavigateToCommand == null)
            {
                return;
            }
            // Only pages already shown navigate here; a page shown for the first time goes through
            // ShowedView instead.
            if (SelectedViews.Showed && SelectedViews.NavigateToCommand.CanExecute(null))
            {
                SelectedViews.NavigateToCommand.Execute(null);
            }
            await Task.Delay(0);
        }

        [RelayCommand]
        public async Task QrBack()
        {
            await _homeViewModel.OpenQr();
        }

        /// <summary>
        /// Ignored until Loaded has finished; otherwise it records the old and new pages in the
        /// statics before running the page logic.
        /// </summary>
        partial void OnSelectedViewsChanged(CaruselPage oldValue, CaruselPage newValue)
        {
            if (!_loaded)
            {
                return;
            }
            Statics.OldCaruselPage = oldValue;
            Statics.NewCaruselPage = newValue;
            ShowedView();
        }

        /// <summary>
        /// A page whose Showed flag is false gets its ShowedCommand, and a page already shown gets
        /// its NavigateToCommand; a missing command does nothing.
        /// </summary>
        private void ShowedView()
        {
            if (SelectedViews == null)
            {
                return;
            }
            if (!SelectedViews.Showed)
            {
                if (SelectedViews.ShowedCommand == null)
                {
                    return;
                }
                if (SelectedViews.ShowedCommand.CanExecute(null))
                {
                    SelectedViews.ShowedCommand.Execute(null);
                }
            }
            else
            {
                if (SelectedViews.NavigateToCommand == null)
                {
                    return;
                }
                if (SelectedViews.NavigateToCommand.CanExecute(null))
                {
                    SelectedViews.NavigateToCommand.Execute(null);
                }
            }
        }
    }
}
