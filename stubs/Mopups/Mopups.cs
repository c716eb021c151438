// Stand-in for Mopups: PopupPage, MopupService (a real popup stack above the current page) and ConfigureMopups.
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Pages
{
	/// <summary>A page shown above the app's pages by <see cref="Services.MopupService"/>.</summary>
	public class PopupPage : ContentPage
	{
		public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
			BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

		public PopupPage() => BackgroundColor = Color.FromArgb("#80000000");

		/// <summary>Whether a tap on the backdrop (outside the content) closes the popup; the device honours it.</summary>
		public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }

		/// <summary>Not handled unless a popup says so: the popup host then pops it (a page's own default would pop a modal page under it).</summary>
		protected override bool OnBackButtonPressed() => false;
	}
}

namespace Mopups.Interfaces
{
	public interface IPopupNavigation
	{
		/// <summary>The popups shown, bottom first; the last one is on top (the device draws it).</summary>
		IReadOnlyList<PopupPage> PopupStack { get; }
		Task PushAsync(PopupPage page, bool animate = true);
		Task PopAsync(bool animate = true);
		Task PopAllAsync(bool animate = true);
	}
}

namespace Mopups.Services
{
	public static class MopupService
	{
		public static IPopupNavigation Instance { get; } = new PopupNavigation();
	}

	/// <summary>Keeps the popup stack. A pushed page joins the app's window (so resources, bindings and Loaded work) and gets Appearing;
	/// a popped one gets Disappearing and leaves the window (Unloaded). Work runs on the app's dispatcher when one is set.</summary>
	public class PopupNavigation : IPopupNavigation
	{
		readonly List<PopupPage> stack = new();

		public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

		public Task PushAsync(PopupPage page, bool animate = true) => OnUi(() =>
		{
			if (stack.Contains(page))
				return;
			stack.Add(page);
			var app = Application.Current;
			page.Parent = (Element)app?.Windows.FirstOrDefault() ?? app;
			page.SendAppearing();
		});

		public Task PopAsync(bool animate = true) => OnUi(PopTop);

		public Task PopAllAsync(bool animate = true) => OnUi(() => { while (stack.Count > 0) PopTop(); });

		void PopTop()
		{
			if (stack.Count == 0)
				return;
			var page = stack[^1];
			stack.RemoveAt(stack.Count - 1);
			page.SendDisappearing();
			page.Parent = null;
		}

		static Task OnUi(Action action)
		{
			var dispatcher = Application.Current?.Dispatcher;
			if (dispatcher is { IsDispatchRequired: true })
				return dispatcher.DispatchAsync(action);
			action();
			return Task.CompletedTask;
		}
	}
}

namespace Mopups.Hosting
{
	public static class AppHostBuilderExtensions
	{
		public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
	}
}
