/*
 * Lists the given gyms and pops the page once a gym is picked or the close button is pressed,
 * leaving the outcome in IsSelected and SelectedGym.
 */
using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using System.Collections.ObjectModel;
using Language = ElroTor.Resources.Language.Language;
namespace ElroTor.Views.PopUpViews
{
    public partial class SelectGymPopUp : ContentPage
    {
        /// <summary>
        /// Stays null until the page resolves: true after a pick, false after Close or after an
        /// unload with no pick.
        /// </summary>
        public bool? IsSelected { get; set; } = null;
        public DivisionModel SelectedGym { get; set; }
        public SelectGymPopUp(ObservableCollection<DivisionModel> gyms)
        {
            InitializeComponent();
            bClose.Action = new AsyncRelayCommand(Close);
            cvGyms.ItemsSource = gyms;
        }

        private async void cvGyms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection, as when it is cleared, is ignored so SelectedGym is not set to
            // null.
            if (e.CurrentSelection.FirstOrDefault() is null) return;

            SelectedGym = (DivisionModel)e.CurrentSelection.FirstOrDefault();
            IsSelected = true;
            if (Statics.CurrentPage.Navigation.NavigationStack.Any()) await Statics.CurrentPage.Navigation.PopAsync(false);
        }

        async Task Close()
        {
            IsSelected = false;
            if (Statics.CurrentPage.Navigation.NavigationStack.Any()) await Statics.CurrentPage.Navigation.PopAsync(false);
        }

        private void PopupPage_Loaded(object sender, EventArgs e)
        {
        }

        private void ContentPage_Unloaded(object sender, EventArgs e)
        {
            // An earlier true or false is left as is; only a page left by other means becomes
            // false.
            if (IsSelected == null)
                IsSelected = false;
        }
    }
}
