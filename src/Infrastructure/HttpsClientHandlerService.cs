namespace ElroTor.Infrastructure
{
    public class HttpsClientHandlerService
    {
        public HttpMessageHandler GetPlatformMessageHandler()
        {
#if ANDROID
            var handler = new Xamarin.Android.Net.AndroidMessageHandler();
            handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
            {
#if DEBUG
                if (cert != null && cert.Issuer.Equals("CN=localhost"))
                    return true;
#endif
                
                return errors == System.Net.Security.SslPolicyErrors.None;
            };
            return handler;
#else
            return null;
#endif
        }
    }
}
