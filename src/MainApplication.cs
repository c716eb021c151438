/*
 * Android application entry that builds the MAUI app through MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace ElroTor;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
