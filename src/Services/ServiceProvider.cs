namespace ElroTor;

/// <summary>
/// The app's services, taken from the running MAUI app. It is declared in namespace ElroTor, not
/// ElroTor.Services, because MAUI's implicit usings bring in
/// Microsoft.Extensions.DependencyInjection.ServiceProvider, which would make the plain name
/// ambiguous in files that import ElroTor.Services.
/// </summary>
public static class ServiceProvider
{
    /// <summary>
    /// Resolves T from the built MauiApp. The platform application (MainApplication) keeps its
    /// services before it resolves the App, so this already works inside the App constructor.
    /// </summary>
    public static T GetService<T>() => (T)IPlatformApplication.Current.Services.GetService(typeof(T));
}
