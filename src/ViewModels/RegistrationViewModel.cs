/*
 * Drives a four-step registration wizard: it holds the step views, one indicator entry per step,
 * and keeps the selected view and selected index in step with each other. Commands move the index
 * forward, back or to a tapped indicator. Index changes update the indicators, the button captions
 * and then the view. View changes set the index and the page title. The _isChanged flag stops
 * these two change hooks from calling each other endlessly.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views.RegistrationViews;
using System.Collections.ObjectModel;

namespace ElroTor.ViewModels;

public partial class RegistrationViewModel : ObservableObject
{
    public RegistrationViewModel()
    {
        _api = ServiceProvider.GetService<Api>();

        AppLogo = Statics.Logo;

        Views = new()
        {
            new TermsAndConditionsView(),
            new PersonalInformation(),
            new UserInformation(),
            new TellMoreView()
        };

        // One indicator entry per step. It must hold as many entries as Views, because
        // OnSelectedIndexChanged indexes it with the step number. The first starts selected, as
        // setting SelectedIndex to its initial 0 raises no change.
        Index = new()
        {
            new("","", true),
            new("",""),
            new("",""),
            new("","")
        };

        // Setting the view runs OnSelectedViewChanged, which sets the first page title, because
        // SelectedIndex is already 0 and raises no change.
        SelectedView = Views.First();
        SelectedIndex = 0;
    }

    #region Variables
    [ObservableProperty]
    ObservableCollection<View> views;

    [ObservableProperty]
    ObservableCollection<CustumFilterModel> index;

    [ObservableProperty]
    View selectedView;

    [ObservableProperty]
    int selectedIndex;

    [ObservableProperty]
    string pageName;

    [ObservableProperty]
    ImageSource appLogo;

    [ObservableProperty]
    string nextButtonText = LocalizationHelper.GetText("Next");

    [ObservableProperty]
    string backButtonText = LocalizationHelper.GetText("Cancel");

    Api _api;

    bool _isChanged = false;
    #endregion

    #region Methods
    [RelayCommand]
    async Task IncrementIndex()
    {
        // With four views, on step 3 the check 3 + 1 == 4 returns early, so the index never passes
        // the last step.
        if (SelectedIndex + 1 == Views.Count)
            return;

        SelectedIndex++;
        await Task.Delay(0);
    }

    [RelayCommand]
    async Task DecrementIndex()
    {
        // On the first step, back leaves the page by navigating up one level instead of moving to
        // index -1.
        if (SelectedIndex - 1 < 0)
        {
            await Shell.Current.GoToAsync("..");
            return;
        }

        SelectedIndex--;
    }

    [RelayCommand]
    async Task ScrollTo(CustumFilterModel model)
    {
        SelectedIndex = Index.IndexOf(model);
        await Task.Delay(0);
    }
    #endregion

    #region Override Methods
    partial void OnSelectedViewChanged(View value)
    {
        // Marks that the index is being set from the view, so OnSelectedIndexChanged does not set
        // SelectedView again.
        _isChanged = true;

        if (value is null)
            return;

        SelectedIndex = Views.IndexOf(value);

        switch (SelectedIndex)
        {
            case 0:
                PageName = LocalizationHelper.GetText("TermsAndCondition");
                break;
            case 1:
                PageName = LocalizationHelper.GetText("PersonalInformation");
                break;
            case 2:
                PageName = LocalizationHelper.GetText("AccountInformation");
                break;
            case 3:
                PageName = LocalizationHelper.GetText("TellUsMore");
                break;
        }

        _isChanged = false;
    }

    partial void OnSelectedIndexChanged(int value)
    {
        // Every indicator is cleared first, so only the current step shows as selected.
        Index.ToList().ForEach(index => index.IsSelected = false);
        Index[value].IsSelected = true;

        if (SelectedIndex == 0)
            BackButtonText = LocalizationHelper.GetText("Cancel");
        else
            BackButtonText = LocalizationHelper.GetText("Back");

        if (SelectedIndex == Views.Count - 1)
            NextButtonText = LocalizationHelper.GetText("Done");
        else
            NextButtonText = LocalizationHelper.GetText("Next");

        // When the view change started this, SelectedView already matches, so assigning it again
        // is skipped.
        if (_isChanged)
            return;

        SelectedView = Views[value];
    }
    #endregion
}
