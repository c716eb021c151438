// Stands in for the rest of Mono.Android the app touches: Android.OS, Android.Runtime, Android.Graphics,
// Android.Views (the window keeps its colours, flags and brightness), Android.Webkit, Android.Manifest,
// and namespaces the app only imports (Android.Views.Animations, Android.Icu.Text, Android.Gms.Tasks).
namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
		}
	}
}

namespace Android.OS
{
	/// <summary>
	/// Only string values are kept here, while an Android Bundle stores values of many types.
	/// </summary>
	public class Bundle
	{
		readonly Dictionary<string, string> values = new();
		public void PutString(string key, string value) => values[key] = value;
		public string GetString(string key) => values.GetValueOrDefault(key);
		public ICollection<string> KeySet() => values.Keys;
	}

	public enum BuildVersionCodes { S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34 }

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Settable here and 34 by default; on a device it is read-only and gives the running
			/// Android version.
			/// </summary>
			public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
		}
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Android.Graphics
{
	/// <summary>An ARGB colour.</summary>
	public readonly record struct Color(byte R, byte G, byte B, byte A)
	{
		public static Color White { get; } = new(255, 255, 255, 255);
		public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable { }

	public class ColorDrawable(Color color) : Drawable
	{
		public Color Color { get; set; } = color;
	}
}

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags { LayoutNoLimits = 0x200 }

	public class WindowManagerLayoutParams
	{
		/// <summary>-1: no override, the system brightness applies.</summary>
		public float ScreenBrightness { get; set; } = -1;
		public WindowManagerFlags Flags { get; set; }

		/// <summary>Copies the other's values and returns which changed (FLAGS_CHANGED 4, SCREEN_BRIGHTNESS_CHANGED 2048).</summary>
		public int CopyFrom(WindowManagerLayoutParams o)
		{
			// Only Flags and ScreenBrightness are compared and copied here, while Android's
			// CopyFrom covers every layout field.
			int changes = (Flags != o.Flags ? 4 : 0) | (ScreenBrightness != o.ScreenBrightness ? 2048 : 0);
			(Flags, ScreenBrightness) = (o.Flags, o.ScreenBrightness);
			return changes;
		}
	}

	public class Window
	{
		readonly WindowManagerLayoutParams attributes = new();
		public WindowManagerLayoutParams Attributes { get => attributes; set => attributes.CopyFrom(value); }
		public Graphics.Drawables.Drawable BackgroundDrawable { get; private set; }
		public Graphics.Color NavigationBarColor { get; private set; }
		public void SetBackgroundDrawable(Graphics.Drawables.Drawable drawable) => BackgroundDrawable = drawable;
		public void SetNavigationBarColor(Graphics.Color color) => NavigationBarColor = color;
		public void ClearFlags(WindowManagerFlags flags) => attributes.Flags &= ~flags;
	}

	public class View
	{
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
	}

	public class ViewGroup : View
	{
		public class LayoutParams(int width, int height)
		{
			public const int MatchParent = -1, WrapContent = -2;
			public int Width { get; set; } = width;
			public int Height { get; set; } = height;
		}
	}
}

namespace Android.Views.Animations
{
	public interface IInterpolator
	{
		float GetInterpolation(float input);
	}
}

namespace Android.Webkit
{
	public class WebView : Views.ViewGroup { }
}

namespace Android.Icu.Text
{
	/// <summary>Kept without members: the app imports it with `using static`.</summary>
	public sealed class ListFormatter { }
}

namespace Android.Gms.Tasks
{
	public interface IOnCompleteListener
	{
		void OnComplete(object task);
	}
}
