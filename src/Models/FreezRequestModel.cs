/*
 * Holds one freeze, unfreeze, cancel or other request for display, with observable properties that
 * a UI can bind to. Setting Type fills in the icon and localized label, and approving or declining
 * clears Pending. The constructor copies the user avatar, gym name and logo from Statics, so those
 * must be set before any instance is created. The commands open a detail modal on
 * Statics.CurrentPage and close the top modal.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Views.PanViews;
using Microsoft.Maui.Controls;
using System.Linq;
using System.Threading.Tasks;

namespace ElroTor.Models;

public partial class FreezRequestModel : ObservableObject
{
    #region Observable properties

    [ObservableProperty]
    private int id;

    [ObservableProperty]
    private int serviceId;

    [ObservableProperty]
    private string serviceName;

    [ObservableProperty]
    private string message;

    [ObservableProperty]
    private bool isApproved;

    [ObservableProperty]
    private bool isDeclined;

    /// <summary>
    /// Pending starts true and is only cleared by the approve and decline handlers below; nothing
    /// here sets it back to true.
    /// </summary>
    [ObservableProperty]
    private bool pending = true;

    [ObservableProperty]
    private string declinedReason;

    /// <summary>
    /// Starting at -1 means assigning any type from 0 to 3 is a change, so OnTypeChanged runs and
    /// fills in the icon and text.
    /// </summary>
    [ObservableProperty]
    private int type = -1;

    [ObservableProperty]
    private string typeIcon;

    [ObservableProperty]
    private string typeText;

    [ObservableProperty]
    private DateTime dateCreated;

    [ObservableProperty]
    private DateTime dateModified;

    [ObservableProperty]
    private int duration = 1;

    [ObservableProperty]
    private ImageSource userAvatar;

    [ObservableProperty]
    private string gymName;

    [ObservableProperty]
    private ImageSource gymLogo;

    [ObservableProperty]
    private int recurringId;

    [ObservableProperty]
    private bool showDuration;

    [ObservableProperty]
    DateTime startFreezeDate;

    [ObservableProperty]
    private int paymentServiceType;

    #endregion Observable properties

    #region Variables

    bool _isBusy;

    #endregion Variables

    #region Constructor

    /// <summary>
    /// Reads Statics.UserInfo without a null check, so it needs the user info to be loaded first.
    /// </summary>
    public FreezRequestModel()
    {
        UserAvatar = Statics.UserInfo.ProfilPicture;
        GymName = Statics.GymName;
        GymLogo = Statics.Logo;
    }

    #endregion Constructor

    #region Observable property events

    partial void OnIsApprovedChanged(bool value)
    {
        if (value)
            Pending = false;
    }          
    
    partial void OnIsDeclinedChanged(bool value)
    {
        if (value)
            Pending = false;
    }

    /// <summary>
    /// Values outside 0 to 3 leave the icon and text unchanged. Only case 0 sets ShowDuration, and
    /// no case sets it back to false.
    /// </summary>
    partial void OnTypeChanged(int value)
    {
        switch (value)
        {
            case 0:
                TypeIcon = "\uf6b6";
                TypeText = LocalizationHelper.GetText("Freeze");
                ShowDuration = true;
                break;
            case 1:
                TypeIcon = "\uf6b5";
                TypeText = LocalizationHelper.GetText("Unfreeze");
                break;
            case 2:
                TypeIcon = "\ue5c9";
                TypeText = LocalizationHelper.GetText("Cancel");
                break;
            case 3:
                TypeIcon = "\ue94c";
                TypeText = LocalizationHelper.GetText("Other");
                break;
        }
    }

    #endregion Observable property events

    #region Commands

    // Execute request modal
    [RelayCommand]
    async Task ExploreRequest()
    {
        // Ignores repeated taps while a push is still being awaited, so only one detail modal
        // opens at a time.
        if (_isBusy)
            return;

        _isBusy = true;

        // Passes this instance so the modal shows and binds to the same request object.
        await Statics.CurrentPage.Navigation.PushModalAsync(new ExploreFreezeRequest(this));

        _isBusy = false;
    }

    // Close the modal
    [RelayCommand]
    async Task Close()
    {
        // Popping only when the modal stack is not empty makes Close do nothing when no modal is
        // open.
        if (Statics.CurrentPage.Navigation.ModalStack.Any())
            await Statics.CurrentPage.Navigation.PopModalAsync();
    }

    #endregion Commands
}
