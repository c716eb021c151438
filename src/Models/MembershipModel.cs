/*
 * A bindable membership card model: observable properties generated by the MVVM toolkit hold the
 * service, dates, visit counts, price, payment, freeze and flip state, while the constructor fills
 * in the holder's name, logo, background, avatar and QR tag from shared static state. Two relay
 * commands show the card in a modal page and close the topmost modal, and two change hooks keep
 * the shared label and tag filled.
 */
using AlohaKit.Animations;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.ViewModels;
using ElroTor.Views.PanViews;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Pages;
using Newtonsoft.Json;
using Xe.AcrylicView;

namespace ElroTor.Models;

public partial class MembershipModel : ObservableObject
{



    [ObservableProperty]
	private int serviceID;

	[ObservableProperty]
	private string serviceName;


	[ObservableProperty]
	private DateTime date_start;
	[ObservableProperty]
	private DateTime date_end;
	[ObservableProperty]
	private int visitsLeft;

	[ObservableProperty]
	private int visitsCount;

	[ObservableProperty]
	private double totalPrice;

	[ObservableProperty]
	private string tag = "";

	/// <summary>
	/// Reads Statics.UserInfo, so user info must be loaded before any instance is created.
	/// </summary>
	public MembershipModel()
	{
		UserName = Statics.UserInfo.FirstName + " " + Statics.UserInfo.LastName;
		CompanyLogo = Statics.CardLogo;
		HasntCount = true;
		Tag = Statics.UserInfo.QRcode;
		Avatar = Statics.UserInfo.ProfilPicture;
		Background = Statics.CardBackground;
	}

	[ObservableProperty]
	private bool isSharedMembership;

	/// <summary>
	/// Sets the label only when the flag turns on; turning it off keeps the earlier text.
	/// </summary>
	partial void OnIsSharedMembershipChanged(bool value)
	{
		if (value)
		{
			SharedText = LocalizationHelper.GetText("Shared");
		}
	}

	[ObservableProperty]
	private string sharedText;

	[ObservableProperty]
	private string userName;

	[ObservableProperty]
	private ImageSource companyLogo;

	[ObservableProperty]
	private ImageSource background;

	[ObservableProperty]
	private int strokeThikness;


	[ObservableProperty]
	private bool hasntCount;

	[ObservableProperty]
	private bool inputTransperant =true;

	[ObservableProperty]
	private ImageSource avatar;
	[ObservableProperty]
    private double logoHeight = Statics.CardLogoHeight;



    /// <summary>
    /// Set while a modal push is in progress so repeated taps do not open several card pages.
    /// </summary>
    bool _isBusy = false;

	[RelayCommand]
	async Task ExploreMembership()
	{
		if (_isBusy)
			return;
		 _isBusy = true;
        await Statics.CurrentPage.Navigation.PushModalAsync(new MembershipViewPan(this));
		_isBusy = false;
	}

	[RelayCommand]
	public async Task CloseExploreMembership()
	{
		// Pops only when a modal is open, so calling this with an empty modal stack does nothing.
		if (Statics.CurrentPage.Navigation.ModalStack.Any())
		{
            await Statics.CurrentPage.Navigation.PopModalAsync();
        }

		
	}

	[ObservableProperty]
	private int gymId;

	[ObservableProperty]
	private bool recurring;
    [ObservableProperty]
    private int recurringId;

    [ObservableProperty]
	private int payment;

	[ObservableProperty]
	
	private string dynamicCode;


	/// <summary>
	/// A blank or whitespace tag, for example an empty string, falls back to the user's QR code, so
	/// the card always has a code to show.
	/// </summary>
	partial void OnTagChanged(string value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
            Tag = Statics.UserInfo.QRcode;
        }
	}
	[ObservableProperty]
	private bool paid;


    [ObservableProperty]
    private int serviceDefinitionID;


    [ObservableProperty]
    private bool canFreeze;

    [ObservableProperty]
    private int freezeCount;

    [ObservableProperty]
    private double freezeFeePerMonth;
    [ObservableProperty]
    private bool isActive;
    [ObservableProperty]
    private bool isFrozen;

    [ObservableProperty]
    private bool isFlipped;
}
