using System;
using System.Linq;
using CommunityToolkit.Maui.Converters;
using ElroTor.ViewModels;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.PanViews;

public partial class AddMembershipRequestView : ContentPage
{
    public AddMembershipRequestView()
    {
        InitializeComponent();
        // The page builds its own view model. Each handler checks the type first, so handlers do
        // nothing if the binding context is replaced.
        BindingContext = new AddMembershipRequestViewModel();
    }
    private void OnCloseClicked(object sender, EventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.CloseCommand.Execute(null);
        }
    }

    private void StartDateChanged(object sender, DateChangedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            // Changing the start date clears any inline error, but changing the end date does not.
            viewModel.ShowError = false;
            viewModel.ErrorText = string.Empty;

            // Any date change shows the policy text again, even if it was hidden.
            viewModel.IsPolicyShowed = true;
        }
    }

    private void EndDateChanged(object sender, DateChangedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsPolicyShowed = true;
        }
    }

    private void ToggePolicyClicked(object sender, EventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsPolicyShowed = !viewModel.IsPolicyShowed;
        }
    }

    private void MembershipExpanderIconClicked(object sender, TappedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsMembershipExpanded = !viewModel.IsMembershipExpanded;
            // Expanding with an empty search box prefills it with the selected membership's name,
            // which stays null if nothing is selected or the list is null. Collapsing with text in
            // the box applies the filter instead.
            if (viewModel.IsMembershipExpanded && string.IsNullOrEmpty(viewModel.TextMembership)) viewModel.TextMembership = viewModel.MembershipsList?.FirstOrDefault(m => m.IsSelected)?.Name;
            else if (!viewModel.IsMembershipExpanded && !string.IsNullOrEmpty(viewModel.TextMembership)) viewModel.FilteredMemberShips();
        }
    }

    private void TypeExpanderIconClicked(object sender, TappedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsTypesExpanded = !viewModel.IsTypesExpanded;
            // Same prefill-or-filter rule as the membership list, applied to types.
            if (viewModel.IsTypesExpanded && string.IsNullOrEmpty(viewModel.TextType)) viewModel.TextType = viewModel.Types?.FirstOrDefault(m => m.IsSelected)?.Name;
            else if (!viewModel.IsTypesExpanded && !string.IsNullOrEmpty(viewModel.TextType)) viewModel.FilteredTypes();
        }
    }

    private void RecurringDateExpanderIconClicked(object sender, TappedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsRecurringDatesExpanded = !viewModel.IsRecurringDatesExpanded;
            // Same prefill-or-filter rule, applied to recurring dates.
            if (viewModel.IsRecurringDatesExpanded && string.IsNullOrEmpty(viewModel.TextDate)) viewModel.TextDate = viewModel.RecurringDates?.FirstOrDefault(m => m.IsSelected)?.Name;
            else if (!viewModel.IsRecurringDatesExpanded && !string.IsNullOrEmpty(viewModel.TextDate)) viewModel.FilteredRecurringDates();
        }
    }

    private void EditMonths_Focused(object sender, FocusEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            // Zero or negative durations become 1 on focus, so the month editor never opens below
            // one month.
            if (viewModel.Duration <= 0)
                viewModel.Duration = 1;
            viewModel.ShowDuration = true;
        }
    }

    private void OutSideEntryGesture_Focused(object sender, FocusEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            // This matches the sender's exact runtime type name, so a subclass of DatePicker or
            // Editor falls through to the default case and leaves the duration shown.
            switch (sender.GetType().Name)
            {
                case "DatePicker":
                case "Editor":
                    viewModel.ShowDuration = false;
                    break;
                default:
                    break;
            }
        }
    }

}
