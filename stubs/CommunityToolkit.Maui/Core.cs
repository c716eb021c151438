// Stand-in for CommunityToolkit.Maui: hosting, Core enums/interfaces, collection extension, XAML namespace mapping.
using System.Collections.ObjectModel;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: Microsoft.Maui.Controls.XmlnsPrefix("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "toolkit")]

namespace CommunityToolkit.Maui
{
	public static class AppBuilderExtensions
	{
		public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
	}
}

namespace CommunityToolkit.Maui.Extensions
{
	/// <summary>Anchors the namespace, which the app imports without using anything from it.</summary>
	public static class ExtensionsNamespace { }
}

namespace CommunityToolkit.Maui.Core
{
	public enum StatusBarStyle { Default = 0, LightContent = 1, DarkContent = 2 }

	public enum ToastDuration { Short, Long }

	public interface IToast
	{
		Task Show(CancellationToken token = default);
	}
}

namespace CommunityToolkit.Maui.Core.Primitives
{
	/// <summary>Anchors the namespace, which the app imports without using anything from it.</summary>
	public static class PrimitivesNamespace { }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
	public static class ObservableCollectionExtensions
	{
		public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
	}
}

namespace CommunityToolkit.Maui.Alerts
{
	using CommunityToolkit.Maui.Core;

	/// <summary>A short message. Show() hands its text to <see cref="Shown"/>, the device's hook for drawing it.</summary>
	public class Toast : IToast
	{
		/// <summary>Device hook: raised with the toast's text each time a toast is shown.</summary>
		public static event Action<string> Shown;

		public string Text { get; init; } = "";
		public ToastDuration Duration { get; init; }
		public double TextSize { get; init; } = 14;

		public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
			new Toast { Text = message ?? "", Duration = duration, TextSize = textSize };

		public Task Show(CancellationToken token = default)
		{
			Shown?.Invoke(Text);
			return Task.CompletedTask;
		}
	}
}
