/*
 * View model for a searchable list of waivers shown in a modal panel. The list passed to the
 * constructor becomes AllList of a ThresholdObservableCollection, whose FillMore adds items to
 * what is shown, once at construction and afterwards through FillMoreCommand. The search text is
 * forwarded to that collection, which filters on a case-insensitive substring match of file name
 * or waiver name. CloseCommand pops the top modal page only when one exists.
 */
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Core.Extensions;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using System.Collections.ObjectModel;
using ElroTor.Views.CustomControls;

namespace ElroTor.ViewModels
{
    public partial class WaiversListPanModel : ObservableObject
    {
        #region Properties

        [ObservableProperty]
        ThresholdObservableCollection<WaiversModel> _waivers;

        [ObservableProperty]
        private string _search;

        [ObservableProperty]
        private bool _isHasWaivers;

        private Api _api;

        #endregion

        #region Ctors

        public WaiversListPanModel(ObservableCollection<WaiversModel> waivers)
        {
            _api = ServiceProvider.GetService<Api>();

            // Computed once from the passed list, so it does not follow later changes to that
            // list.
            IsHasWaivers = waivers.Any();
            
            Waivers = new ThresholdObservableCollection<WaiversModel>(r=> r.FileName.ToLower().Contains(Search.ToLower()) || r.WaiverName.ToLower().Contains(Search.ToLower()),20,
                1000);
            Waivers.AllList = waivers.ToObservableCollection();
            
            FirstFill();
        }
        

        #endregion

        #region Methods

        private async void FirstFill()
        {          
            await Waivers.FillMore();
        }


        [RelayCommand]
        async Task FillMore()
        {
            await Waivers.FillMore();
        }

        [RelayCommand]
        async Task Close()
        {
            if (Statics.CurrentPage.Navigation.ModalStack.Any())
            {
                await Statics.CurrentPage.Navigation.PopModalAsync();
            }
        }

        #endregion

        #region SubtrimmedMethods

        partial void OnSearchChanged(string value)
        {
            // With an empty source list the collection's search is left unchanged.
            if (Waivers.AllList.Any())
            {
                Waivers.Search = value;
            }
        }

        #endregion

    }
}
