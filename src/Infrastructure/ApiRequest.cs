/*
 * Sends requests to the app's backend over one shared HttpClient and turns the JSON replies into
 * typed results. GetToken posts the login model to "Login" and stores whatever comes back in a
 * static field, either a real token or an instance marked as an error. The generic Execute<T>
 * reads that field to attach a bearer header, and first calls GetToken again when the token is
 * within two minutes of expiry. Failed calls end in a default result, after showing a
 * developer-mode error page or App.SomethingWentWrong. The overloads that take an explicit base
 * address skip the token entirely and let send exceptions reach the caller.
 */
using ElroTor.Helpers;
using ElroTor.Models;
using ElroTor.Views;
using ElroTor.Views.PopUpViews;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Mopups.Services;
using Newtonsoft.Json;
using System.Net.Http.Json;
using System.Text;

namespace ElroTor.Infrastructure
{
    public static class ApiRequest
    {
        /// <summary>
        /// Used when deserializing Execute results: null JSON values are skipped, so the target
        /// property keeps its default instead of being set to null.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings;
        /// <summary>
        /// Holds the last GetToken outcome, including error instances. It is null until the first
        /// GetToken call, and Execute&lt;T&gt; refuses authorized requests while it is null or
        /// marked Error.
        /// </summary>
        private static TokenModel? _token;
        /// <summary>
        /// Created once and shared by every request in this class.
        /// </summary>
        private static readonly HttpClient _client;

        static ApiRequest()
        {
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            _client = new HttpClient();
        }

        public static async Task<TokenModel?> GetToken(LoginModel loginModel, bool showLoad = false)
        {
            // Marks the app busy for the duration of the login; each path below sets it back to
            // false.
            Statics.AppIsBusy = true;
            if (showLoad)
            {
                // The loading popup is pushed only when showLoad is set, and each exit path pops
                // all popups again under the same condition.
                await MopupService.Instance.PushAsync(new LoadPopUp());
            }

            Uri uri = new Uri(Statics.ApiAddress + "Login");
            StringContent content = new StringContent(JsonConvert.SerializeObject(loginModel), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(uri, content);
                Statics.AppIsBusy = false;
                if (showLoad)
                {
                    await MopupService.Instance.PopAllAsync(Statics.AnimationEnable);
                }
                if (response.IsSuccessStatusCode)
                {
                    // If the body deserializes to null, setting Error throws, and the general
                    // catch then replaces the stored token with an error instance.
                    TokenModel? tokenModel = JsonConvert.DeserializeObject<TokenModel>(await response.Content.ReadAsStringAsync());
                    _token = tokenModel;
                    tokenModel.Error = false;
                    return tokenModel;
                }

                // On a non-success status the response body becomes ErrorText. Storing this error
                // token makes later authorized Execute<T> calls return default until a login
                // succeeds.
                TokenModel tm = new();
                tm.Error = true;
                tm.ErrorText = await response.Content.ReadAsStringAsync();
                if (Statics.IsDeveloperMode)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ShowApiErrorView(response.ReasonPhrase, tm.ErrorText, response.StatusCode.ToString(), "GetToken", HttpMethod.Post.Method));
                }
                _token = tm;
                return tm;
            }
            catch (HttpRequestException hre)
            {
                // On a network-level failure the error token carries no ErrorText; the message is
                // only logged.
                TokenModel tm = new();
                tm.Error = true;
                App.WriteError(hre.Message);
                _token = tm;
                Statics.AppIsBusy = false;
                if (showLoad)
                {
                    await MopupService.Instance.PopAllAsync(Statics.AnimationEnable);
                }
                return tm;
            }
            catch (Exception ex)
            {
                TokenModel tm = new();
                tm.Error = true;
                App.WriteError(ex.Message);
                _token = tm;
                Statics.AppIsBusy = false;
                if (showLoad)
                {
                    await MopupService.Instance.PopAllAsync(Statics.AnimationEnable);
                }
                return tm;
            }
        }

        /// <summary>
        /// Sends a request to Statics.ApiAddress + url and deserializes a success body into T.
        /// Every failure yields default(T), so for bool or int results a failure reads as false or
        /// 0.
        /// </summary>
        public static async Task<T?> Execute<T>(string url, HttpMethod method, bool addAuthorizationHeader = true, string bodyRequests = null, bool showError = true)
        {
            if (_token != null)
            {
                try
                {
                    // Refreshes two minutes early: with an expiry at 10:00 UTC, a call at 09:58:30
                    // triggers a new login with the loading popup. Calls without the header never
                    // refresh.
                    if (_token.ExpirationDate.AddMinutes(-2) < DateTime.UtcNow && addAuthorizationHeader)
                    {
                        await GetToken(Statics.LoginModel, true);
                    }
                }
                catch
                {
                    // If the expiry check itself throws, a new login is attempted anyway.
                    await GetToken(Statics.LoginModel, true);
                }
            }

            // Authorized calls stop here when there is no usable token. Nothing above logs in
            // while the field is null, so GetToken must have run first; unauthorized calls
            // continue.
            if (addAuthorizationHeader && _token == null)
            {
                return default;
            }
            else if (addAuthorizationHeader && _token.Error)
            {
                return default;
            }

            HttpRequestMessage request = new HttpRequestMessage(method, new Uri(Statics.ApiAddress + url));
            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // A body, when given, must already be serialized JSON; it is sent as UTF-8.
            if (bodyRequests != null)
            {
                request.Content = new StringContent(bodyRequests, Encoding.UTF8, "application/json");
            }
            if (addAuthorizationHeader)
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _token.AccessToken);
            }
            try
            {
                var response = await _client.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), _jsonSerializerSettings);
                }
                else if (showError)
                {
                    // When showError is false, a failed status is silent and falls through to
                    // default.
                    if (Statics.IsDeveloperMode)
                    {
                        // The error page gets the endpoint without its query, so
                        // "GetAreasByGymId?gymId=5" becomes "GetAreasByGymId".
                        string methodName = (url.Contains("?") ? url.Substring(0, url.IndexOf("?")) : url);
                        await Application.Current.MainPage.Navigation.PushAsync(new ShowApiErrorView(response.ReasonPhrase, await response.Content.ReadAsStringAsync(), response.StatusCode.ToString()!, methodName, method.Method));
                    }
                    else
                    {
                        App.SomethingWentWrong();
                    }
                }
            }
            catch (HttpRequestException hre)
            {
                // Send and deserialize exceptions are only logged, and execution falls through to
                // return default.
                App.WriteError(hre.Message);
            }
            catch (Exception ex)
            {
                App.WriteError(ex.Message);
            }
            return default;
        }

        /// <summary>
        /// Takes the full base address from the caller and sends no Accept or Authorization header,
        /// with no token check. Returns the raw body on success and null otherwise; exceptions from
        /// the send are left to the caller.
        /// </summary>
        public static async Task<string?> Execute(string api, string url, HttpMethod method, string bodyRequests = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, new Uri(api + url));
            if (bodyRequests != null)
            {
                request.Content = new StringContent(bodyRequests, Encoding.UTF8, "application/json");
            }
            var response = await _client.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }
            else
            {
                if (Statics.IsDeveloperMode)
                {
                    string methodName = (url.Contains("?") ? url.Substring(0, url.IndexOf("?")) : url);
                    await Application.Current.MainPage.Navigation.PushAsync(new ShowApiErrorView(response.ReasonPhrase, await response.Content.ReadAsStringAsync(), response.StatusCode.ToString()!, methodName, method.Method));
                }
                else
                {
                    App.SomethingWentWrong();
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same flow as the string overload, but deserializes the success body into T
        /// with the null-ignoring settings; a failed status returns default.
        /// </summary>
        public static async Task<T> ExecuteWithType<T>(string api, string url, HttpMethod method, string bodyRequests = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, new Uri(api + url));
            if (bodyRequests != null)
            {
                request.Content = new StringContent(bodyRequests, Encoding.UTF8, "application/json");
            }
            var response = await _client.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), _jsonSerializerSettings);
            }
            else
            {
                if (Statics.IsDeveloperMode)
                {
                    string methodName = (url.Contains("?") ? url.Substring(0, url.IndexOf("?")) : url);
                    await Application.Current.MainPage.Navigation.PushAsync(new ShowApiErrorView(response.ReasonPhrase, await response.Content.ReadAsStringAsync(), response.StatusCode.ToString()!, methodName, method.Method));
                }
                else
                {
                    App.SomethingWentWrong();
                }
            }

            return default;
        }

    }
}
