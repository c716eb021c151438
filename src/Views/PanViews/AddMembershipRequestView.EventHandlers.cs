/*
 * Handles the membership request page's UI events by passing each one to the
 * AddMembershipRequestViewModel in BindingContext, and does nothing if the context is another
 * type. Most handlers flip view model flags that open or close page sections. Date changes reveal
 * the policy section, and focus events show or hide the duration editor.
 */
using System;
using System.Linq;
using CommunityToolkit.Maui.Converters;
using ElroTor.ViewModels;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.PanViews;

public partial class AddMembershipRequestView : ContentPage
{
    private void OnCloseClicked(object sender, EventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.CloseCommand.Execute(null);
        }
    }

    /// <summary>
    /// Choosing a start date also clears any shown error, which the end date handler does not do.
    /// </summary>
    private void StartDateChanged(object sender, DateChangedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.ShowError = false;
            viewModel.ErrorText = string.Empty;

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
            // A tap here can hide the policy section again after a date change has opened it.
            viewModel.IsPolicyShowed = !viewModel.IsPolicyShowed;
        }
    }

    private void MembershipExpanderIconClicked(object sender, TappedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsMembershipExpanded = !viewModel.IsMembershipExpanded;
        }
    }

    private void TypeExpanderIconClicked(object sender, TappedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsTypesExpanded = !viewModel.IsTypesExpanded;
        }
    }

    private void RecurringDateExpanderIconClicked(object sender, TappedEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            viewModel.IsRecurringDatesExpanded = !viewModel.IsRecurringDatesExpanded;
        }
    }

    private void EditMonths_Focused(object sender, FocusEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            // A duration of zero or less becomes 1 before the editor shows, so it never opens with
            // a non-positive value.
            if (viewModel.Duration <= 0)
                viewModel.Duration = 1;
            viewModel.ShowDuration = true;
        }
    }

    private void OutSideEntryGesture_Focused(object sender, FocusEventArgs e)
    {
        if (BindingContext is AddMembershipRequestViewModel viewModel)
        {
            // This matches the runtime type's simple name, so a subclass of DatePicker or Editor
            // with another name falls to default and leaves the duration shown.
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
