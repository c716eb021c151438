using CommunityToolkit.Maui;
using Firebase;
using ElroTor.Services;
using ElroTor.ViewModels;
using ElroTor.Views;
using ElroTor.Views.CustomControls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.LifecycleEvents;
using Mopups.Hosting;
using Plugin.Firebase.Core.Platforms.Android;
using Plugin.Firebase.Crashlytics;
using PanCardView;
using Xe.AcrylicView;

using ZXing.Net.Maui.Controls;

namespace ElroTor;
public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		// The chain order matters: each Use/Configure call registers its handlers and services on
		// this builder before Build runs.
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>() 
			.UseAcrylicView()
		    .UseCardsView()
			.UseBarcodeReader()
		    .RegisterFirebaseServices()
			.UseMauiCommunityToolkit()
			.ConfigureMauiHandlers(handlers =>
			{
				// Every CollectionView and ScrollView in the app is rendered by these custom
				// handlers instead of the default ones.
#if ANDROID
				handlers.AddHandler<CollectionView, Services.AndroidCollectionView.CustomCollectionViewHandler>();
				handlers.AddHandler<ScrollView, Services.AndroidCollectionView.CustomScrollView>();
#endif
			}).ConfigureMopups()
			.ConfigureFonts(fonts =>
			{
				// The second argument is the alias that XAML uses as FontFamily, so renaming an
				// alias breaks every style that refers to it.
				fonts.AddFont("Nunito-SemiBold.ttf", "SemiBold");
				fonts.AddFont("Nunito-ExtraBold.ttf", "ExtraBold");
				fonts.AddFont("Nunito-Black.ttf", "Black");
				fonts.AddFont("Font-Awesome.otf", "Icon");
				fonts.AddFont("MaterialIconsRound.otf", "MaterialFill");
				fonts.AddFont("MaterialFill.ttf", "Material");
			});
		// Registrations must be added before Build, because the container is sealed once the app
		// is built.
		AddServices(builder);
		// The mapper changes are global and static, so they apply to every Entry and DatePicker
		// created afterwards.
		SetUI();
		return builder.Build();
	}


	private static void AddServices(MauiAppBuilder builder)
	{
		// Api is a singleton, so every view model resolving it shares one instance and its state.
		builder.Services.AddSingleton<Infrastructure.Api>();

		// Views and view models are transient, so each resolve gets a new instance and no page
		// state survives navigation.
		builder.Services.AddTransient<WelcomeView>();

		builder.Services.AddTransient<ManageMembershipView>();
		builder.Services.AddTransient<ManageMembershipViewModel>();
		builder.Services.AddTransient<ExplorMembershipView>();
		builder.Services.AddTransient<ExplorMembershipViewModel>();
		builder.Services.AddTransient<UpcomingMembershipsView>();
		builder.Services.AddTransient<UpcomingMembershipsViewModel>();

		builder.Services.AddTransient<ExplorEventView>();
		builder.Services.AddTransient<ExplorEventViewModel>();

		builder.Services.AddTransient<Views.RegistrationViews.RegistrationView>();
		builder.Services.AddTransient<RegistrationViewModel>();
		builder.Services.AddTransient<CaruselView>();
		builder.Services.AddTransient<CaruselViewModel>();

		builder.Services.AddTransient<Settings>();
		builder.Services.AddTransient<SettingsViewModel>();

		builder.Services.AddTransient<DeactivateAccountView>();
		builder.Services.AddTransient<DeactivateAccountViewModel>();



		builder.Services.AddTransient<MembershipRequestView>();
		builder.Services.AddTransient<MembershipRequestViewModel>();

		builder.Services.AddTransient<MembershipRequestHistoryView>();
		builder.Services.AddTransient<MembershipRequestHistoryViewModel>();
	}
	
	static void SetUI()
	{
#if ANDROID
		// A transparent background tint hides the Android underline drawn under each Entry.
		EntryHandler.Mapper.AppendToMapping("NoUnderline", (h, v) =>
		{
			h.PlatformView.BackgroundTintList =
				Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
		});

		DatePickerHandler.Mapper.AppendToMapping("MyCustomPicker", (h, v) =>
		{
			h.PlatformView.BackgroundTintList =
				Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
		});
#endif
	}
	
	/// <summary>
	/// Extension on the builder so it can sit inside the fluent chain in CreateMauiApp.
	/// </summary>
	static MauiAppBuilder RegisterFirebaseServices(this MauiAppBuilder builder)
    {
        builder.ConfigureLifecycleEvents(events =>
        {
            // Firebase must be initialized with the activity on every OnCreate, before any
            // messaging or Crashlytics use.
            events.AddAndroid(android => android.OnCreate((activity, _) =>
                CrossFirebase.Initialize(activity)));

			// This runs when lifecycle events are configured, not on activity creation, so crash
			// collection stays off from startup.
			CrossFirebaseCrashlytics.Current.SetCrashlyticsCollectionEnabled(false);
        });

        return builder;
    }
}
