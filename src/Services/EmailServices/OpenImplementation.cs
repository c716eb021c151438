namespace ElroTor.Services.EmailServices;

public class OpenImplementation : IOpenManager
{
    /// <summary>
    /// Opens the device's mail app. Without one it throws, which the callers show as a
    /// "not supported" toast.
    /// </summary>
    public void OpenMail()
    {
        if (!Email.Default.IsComposeSupported)
            throw new FeatureNotSupportedException();
        _ = Email.Default.ComposeAsync(new EmailMessage());
    }
}
