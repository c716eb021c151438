using CommunityToolkit.Mvvm.Input;
using ElroTor.Models;
using Mopups.Pages;
using Mopups.Services;
using System.Collections.ObjectModel;

namespace ElroTor.Views.PopUpViews;

/// <summary>
/// Progress popup of a booking or a cancellation: one row per step (title, text, a spinner while
/// processing, then an icon, and an optional action button such as "add to calendar"). The caller
/// adds and edits steps by index; after AllDone the user closes it, and steps may still be edited
/// by their actions.
/// </summary>
public partial class ReservationProcessPopUp : PopupPage
{
    public ObservableCollection<ReservationProcessModel> Processes { get; } = new();

    public ReservationProcessPopUp()
    {
        InitializeComponent();
        bDone.Action = new AsyncRelayCommand(Close);
        BindingContext = this;
    }

    public void AddProcess(string title, string text, bool isProcessing, string icon = null, Color iconColor = null, bool showText = false, AsyncRelayCommand action = null, bool showAction = false, string buttonText = null)
    {
        Processes.Add(new ReservationProcessModel(title, text, isProcessing, icon, iconColor, showText, action, showAction, buttonText));
    }

    /// <summary>
    /// Replaces step index; an index past the end adds the step instead.
    /// </summary>
    public void EditProcess(int index, string title, string text, bool isProcessing, string icon = null, Color iconColor = null, bool showText = false, AsyncRelayCommand action = null, bool showAction = false, string buttonText = null)
    {
        var process = new ReservationProcessModel(title, text, isProcessing, icon, iconColor, showText, action, showAction, buttonText);
        if (index < Processes.Count)
            Processes[index] = process;
        else
            Processes.Add(process);
    }

    /// <summary>
    /// The request is over: the done button appears and a tap on the backdrop closes the popup.
    /// </summary>
    public void AllDone()
    {
        bDone.IsVisible = true;
        CloseWhenBackgroundIsClicked = true;
    }

    async Task Close()
    {
        if (MopupService.Instance.PopupStack.LastOrDefault() == this)
            await MopupService.Instance.PopAsync();
    }

    private void PopupPage_Loaded(object sender, EventArgs e)
    {
        Statics.IsPopUp = true;
    }

    private void PopupPage_Unloaded(object sender, EventArgs e)
    {
        Statics.IsPopUp = false;
    }
}
