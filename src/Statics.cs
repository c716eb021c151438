/*
 * Holds app-wide state in static members that pages and view models read and write directly: the
 * signed-in user, the gym list, page references, refresh flags and display settings. The helper
 * methods depend on some of that state being assigned first. GoToHomePage needs GenaralCardView,
 * IsClientBaned needs UserInfo and GeneralPage, and the gym lookups return null or false until
 * Gyms is filled. GetGeneralInfo caches the general info that SignWaiver uses to build its waiver
 * page address.
 */
using System.Linq;
using System.Security;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.Messaging;
using ElroTor.Helpers;
using Microsoft.Maui.Controls.Shapes;
using ElroTor.Models;
using ElroTor.Services;
using ElroTor.Views;
using ElroTor.Views.CustomControls;
using ElroTor.Views.PopUpViews;
using PanCardView;
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;

namespace ElroTor;

public static class Statics
{
	/// <summary>
	/// Set by MainActivity.OnCreate from the system animator duration scale.
	/// </summary>
	public static bool AnimationEnable;
	public static bool ShowCardGlow;

	public static string ApiAddress { get; set; } = "https://api.fitcloud.example/";
	
	
	public static ImageSource Logo { get; set; }
	public static ImageSource WhiteLogo { get; set; }
	public static ImageSource CardLogo { get; set; }
	public static ImageSource CardBackground { get; set; }
	public static StatusBarStyle StatusStyle { get; set; } = StatusBarStyle.DarkContent;
	public static string GymName { get; set; }

	public static UserModel UserInfo { get; set; }
	public static GymModel GymInfo { get; set; }

	public static CustomPage CurrentPage { get; set; }
	public static CustomPage PreviousPage { get; set; }

	public static CaruselPage OldCaruselPage { get; set; }
	public static CaruselPage NewCaruselPage { get; set; }
	public static CoverFlowView GenaralCardView { get; set; }
	public static CaruselView GeneralPage { get; set; }
	public static int NotificationsCount { get; set; }
	public static LoginModel LoginModel { get; set; }
	public static GeneralInfoModel GeneralInfoModel { get; set; }
	public static List<ReservationModel> GymPublicEvent { get; set; }
	public static bool IsDeveloperMode { get; set; }
	public static bool AppIsOpen { get; set; }
	public static bool AppIsBusy { get; set; }
	public static bool AppIsResume { get; set; }
	public static bool UpdateReservation { get; set; }
	public static bool UpdateHome { get; set; }
	public static bool UpdateManageSubs { get; set; }
	public static bool UpdateUserProfile { get; set; }

	public static bool IsPopUp { get; set; }
	public static bool IsQr { get; set; }

	public static BoxView Box { get; set; }
	public static Grid QRCode { get; set; }
	public static Grid Timer { get; set; }
	public static CustomButton QrBack { get; set; }
	public static string NotificationTokent { get; set; }
	public static List<string> Errors { get; set; }

	public static bool NoMemberships { get; set; }

	public static bool IsFromLogin { get; set; } = false;
	public static bool UpdateSchedule { get; set; }
	public static bool HideSelectGymHamburger { get; set; }
	public static double CardLogoHeight { get; set; }
	public static string Currency { get; set; } = "$";
	public static bool CurrencyLeft { get; set; }

	public static List<DivisionModel> Gyms { get; set; }
	public static DivisionModel SelectedGym { get; set; }
	public static int RequestsPendnigCount { get; set; }
	public static bool ShowPendingRequests { get; set; }
	public static string RequestsAllCount { get; set; }
	public static bool IsScreenTouched { get; set; }
	public static bool NewHome { get; set; }
	
	public static void GoToHomePage(int page)
	{
		// The page index selects a card on the shared card view, so the view must already be
		// assigned.
		GenaralCardView.SelectedIndex = page;
	}
	
	public static async Task<GeneralInfoModel> GetGeneralInfo()
	{
		// The first successful fetch is cached. When the device is offline or the fetch returns
		// null, nothing is stored, so the next call tries again.
		if (GeneralInfoModel == null)
		{
			if (await App.CheckInternet(true))
			{
				var info = await ServiceProvider.GetService<Infrastructure.Api>().Gym.GetGeneralInfo();
				if (info != null)
				{
					GeneralInfoModel = info;
					return GeneralInfoModel;
				}
			}
		}
		else if (GeneralInfoModel != null)
		{
			return GeneralInfoModel;
		}
		
		return null;
	}
	
	public static async Task<bool> IsClientBaned()
	{
		// The result is written into UserInfo, and the tab bar is then refreshed so its ban state
		// matches.
		var isBan = await ServiceProvider.GetService<Infrastructure.Api>().Account.GetClientBanBookingStatus(UserInfo.ClientID);
		UserInfo.BanBooking = isBan;
		GeneralPage.bTabBar.UpdateBan();
		return isBan;
	}
	
	/// <summary>
	/// The default gymId of -1 means the user picks the gym.
	/// </summary>
	public static async Task SignWaiver(int gymId = -1)
	{
		var api = ServiceProvider.GetService<Infrastructure.Api>();

		if (await App.CheckInternet(true) == false)
		{
			// UpdateUserProfile is set on this exit and after gyms fail to load, so the profile
			// refreshes later.
			UpdateUserProfile = true;
			return;
		}

		var gyms = await api.Gym.GetGyms();
		
		if (gyms == null)
		{
			UpdateUserProfile = true;
			return;
		}

		DivisionModel selectedGym = null;
		
		if (gymId > 0)
		{
			selectedGym = gyms.FirstOrDefault(x => x.GymId == gymId);
		}

		// With gymId -1, or with gymId 5 not found in the list, a gym is chosen here. With gymId 0
		// or below other than -1, neither branch runs and the method returns at the null check.
		if (gymId == -1 || selectedGym == null && gymId > 0)
		{
			if (gyms.Count > 1)
			{
				var popup = new SelectGymPopUp(gyms.ToObservableCollection());
				await Application.Current.MainPage.Navigation.PushAsync(popup);
				
				// Polls every 50 ms until the popup sets IsSelected. SelectedGym may still be null
				// afterwards, which ends the method below.
				while (popup.IsSelected == null)
				{
					await Task.Delay(50);
				}
				selectedGym = popup.SelectedGym;
			}
			else
			{
				selectedGym = gyms.FirstOrDefault();
			}
		}
		
		if (selectedGym == null)
			return;

		var info = await GetGeneralInfo();

		if (info != null)
		{
			// The address is built from the cached BaseUrl and Namespace plus the chosen gym's id.
			var page = new WebPortalView($"{info.BaseUrl}waiver/embedregistration?&Namespace={info.Namespace}&gymId={selectedGym.GymId}");
			await CurrentPage.Navigation.PushModalAsync(page);
		}

		// Set even when the general info could not be loaded.
		UpdateUserProfile = true;
	}

	/// <summary>
	/// forceUpdate is passed to DivisionModel.GetSettings. The result is null when Gyms is unset or
	/// holds no gym with this id.
	/// </summary>
	public static async Task<BookingSettingsModel> GetGymSettings(int gymId, bool forceUpdate = false)
	{
		if (Gyms == null)
			return null;

		var gym = Gyms.FirstOrDefault(x => x.GymId == gymId);

		if (gym != null)
			return await gym.GetSettings(forceUpdate);
		
		return null;
	}
	
	public static bool IsGymHasPayment(int gymId)
	{
		if (Gyms == null)
			return false;

		var gym = Gyms.FirstOrDefault(x => x.GymId == gymId);
		// False when the list is unset, the id is absent, or the gym has no payment methods.
		return gym != null && gym.HasPaymentMethods;
	}
}
