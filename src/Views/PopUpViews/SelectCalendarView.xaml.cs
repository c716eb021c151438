using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using System.Collections.ObjectModel;

namespace ElroTor.Views.PopUpViews
{
    /// <summary>
    /// Calendar picker pushed by CalendarService, which polls IsSelected: null while open, true
    /// once a calendar is picked, false when the page is closed without a choice.
    /// </summary>
    public partial class SelectCalendarView : ContentPage
    {
        readonly bool _setDefault;

        public bool? IsSelected { get; set; } = null;
        public SelectCalendarModel SelectedCalendar { get; set; }

        /// <param name="setDefault">When true, the picked calendar is remembered as the default
        /// (the "DefaultCalendar"/"DefaultCalendarName" preferences CalendarService reads).</param>
        public SelectCalendarView(ObservableCollection<SelectCalendarModel> calendars, bool setDefault)
        {
            InitializeComponent();
            _setDefault = setDefault;
            lDefault.IsVisible = setDefault;
            bClose.Action = new AsyncRelayCommand(Close);
            cvCalendars.ItemsSource = calendars;
        }

        private async void Calendar_Tapped(object sender, TappedEventArgs e)
        {
            if (((BindableObject)sender).BindingContext is not SelectCalendarModel calendar) return;

            SelectedCalendar = calendar;
            if (_setDefault)
            {
                Preferences.Set("DefaultCalendarName", calendar.Name);
                Preferences.Set("DefaultCalendar", (int)calendar.CalendarId);
            }
            IsSelected = true;
            await Pop();
        }

        async Task Close()
        {
            IsSelected = false;
            await Pop();
        }

        static async Task Pop()
        {
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.NavigationStack.Count > 1) await navigation.PopAsync(false);
        }

        private void ContentPage_Unloaded(object sender, EventArgs e)
        {
            if (IsSelected == null)
                IsSelected = false;
        }
    }
}
