/*
 * Wraps remote client-account endpoints. Most methods build a relative path with query values,
 * pass it with an HTTP verb to ApiRequest.Execute, and return the reply deserialized as the
 * generic type. ForgotPassword and GetPaymentMethods instead serialize a model to JSON and first
 * await Statics.GetGeneralInfo for a base URL, returning null when none is available.
 * AddFreezeRequest also sends a JSON body, through another Execute overload. The class keeps no
 * fields, so calls need no order and don't affect each other.
 */
using System;
using System.Collections.Generic;
using ElroTor.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElroTor.Infrastructure
{
    public class Account
    {

        public async Task<UserModel> GetClientInfoByEmail(string email)
        {
            return await ApiRequest.Execute<UserModel>($"GetClientInfoByEmail?email={Uri.EscapeDataString(email)}", HttpMethod.Get);
        }

        public async Task<List<UserModel>> GetClientsByGroupId(int groupId)
        {
            return await ApiRequest.Execute<List<UserModel>>($"GetClientsByGroupId?groupId={groupId}", HttpMethod.Get);
        }

        public async Task<List<WaiversModel>> GetBlobDocumentsByClientId(int clientId)
        {
            return await ApiRequest.Execute<List<WaiversModel>>($"GetBlobDocumentsByClientId?clientId={clientId}", HttpMethod.Get);
        }

        public async Task<string> CheckClientTokenNotificationByClientId(int clientId)
        {
            return await ApiRequest.Execute<string>($"CheckClientTokenNotificationByClientId?clientId={clientId}", HttpMethod.Get);
        }

        public async Task<string> UpdateClientTokenAndOSByClientId(int clientId, string tokenNotification, string mobileOsType, string mobileAppVersion)
        {
            return await ApiRequest.Execute<string>($"UpdateClientTokenAndOSByClientId?clientId={clientId}&tokenNotification={tokenNotification}&mobileOsType={mobileOsType}&mobileAppVersion={mobileAppVersion}", HttpMethod.Post);
        }

        public async Task<string> DownloadWaiver(string container, string fileName)
        {
            return await ApiRequest.Execute<string>($"DownloadWaiver?container={container}&fileName={fileName}", HttpMethod.Get);
        }

        public async Task<List<NotificationModel>> GetNotificationByClientId(int clientId, bool isSeen)
        {
            // The bool is interpolated as "True" or "False", so the endpoint receives that text
            // form.
            return await ApiRequest.Execute<List<NotificationModel>>($"GetNotificationByClientId?clientId={clientId}&isSeen={isSeen}", HttpMethod.Get);
        }

        public async Task<List<NotificationModel>> GetNotificationByDateAndClientId(DateTime dateBegin, DateTime dateEnd, int clientId)
        {
            // Both bounds go through Helpers.DateTimeToDateString.Get, so the query carries that
            // helper's string rather than DateTime's current-culture default from interpolation.
            return await ApiRequest.Execute<List<NotificationModel>>($"GetNotificationByDateAndClientId?dateBegin={Helpers.DateTimeToDateString.Get(dateBegin)}&dateEnd={Helpers.DateTimeToDateString.Get(dateEnd)}&clientId={clientId}", HttpMethod.Get);
        }

        public async Task<string> UpdateClientNotificationSeened(int clientId)
        {
            return await ApiRequest.Execute<string>($"UpdateClientNotificationSeened?&clientId={clientId}", HttpMethod.Post);
        }

        public async Task<bool> GetClientBanBookingStatus(int clientId)
        {
            return await ApiRequest.Execute<bool>($"GetClientBanBookingStatus?&clientId={clientId}", HttpMethod.Post);
        }

        public async Task<string> ForgotPassword(ForgotPasswordModel forgotPasswordModel)
        {
            // The whole model becomes the request body instead of query values, so its property
            // names as serialized by Newtonsoft are what the endpoint sees.
            var encodedBody = Newtonsoft.Json.JsonConvert.SerializeObject(forgotPasswordModel);

            var url = $"account/forgotpassword";

            // The base URL comes from general info here rather than from the path-only Execute
            // calls used elsewhere in the class.
            var generalInfo = await Statics.GetGeneralInfo();

            // Without general info no request is sent and the method falls through to return null,
            // so callers must handle a null result as well as the server's reply.
            if (generalInfo != null)
            {
                // This overload takes base URL, path, verb and body separately and returns the
                // reply as a string with no generic type.
                return await ApiRequest.Execute(generalInfo.BaseUrl, url, HttpMethod.Post, encodedBody);
            }

            return null;
        }

        public async Task<int> ForgetMe(int clientId, int cardId, string email, string forgetMeFirstName, string forgetMeLastName)
        {
            // The three text values are escaped while the two ints are not, since digits need no
            // escaping in a query.
            return await ApiRequest.Execute<int>($"ForgetMe?clientId={clientId}&cardId={cardId}&email={Uri.EscapeDataString(email)}&forgetMeFirstName={Uri.EscapeDataString(forgetMeFirstName)}&forgetMeLastName={Uri.EscapeDataString(forgetMeLastName)}", HttpMethod.Post);
        }

        //CONTRACT PAYMENT
        public async Task<List<PaymentMethodModel>> GetPaymentMethods(GetPaymentsModel getPaymentsModel)
        {
            var encodedBody = Newtonsoft.Json.JsonConvert.SerializeObject(getPaymentsModel);

            var url = $"membership/getpaymentmethods";

            var generalInfo = await Statics.GetGeneralInfo();

            if (generalInfo != null)
            {
                // Same base-URL lookup as ForgotPassword, but the reply is deserialized into a
                // list of payment methods; a missing base URL yields null, not an empty list.
                return await ApiRequest.ExecuteWithType<List<PaymentMethodModel>>(generalInfo.BaseUrl, url, HttpMethod.Post, encodedBody);
            }

            return null;
        }

        public async Task<bool> AddFreezeRequest(CreateFreezeRequestModel createFreezeRequestModel)
        {
            var encodedBody = Newtonsoft.Json.JsonConvert.SerializeObject(createFreezeRequestModel);

            // The model goes as a JSON body with no query values in the path; the bool result is
            // the deserialized reply.
            return await ApiRequest.Execute<bool>($"AddFreezeRequest", HttpMethod.Post, true, encodedBody, false);
        }

        public async Task<List<FreezRequestModel>> GetFreezeRequestByClientId(int clientId)
        {
            return await ApiRequest.Execute<List<FreezRequestModel>>($"GetFreezeRequestByClientId?&clientId={clientId}", HttpMethod.Get);
        }

        public async Task<List<FreezRequestModel>> GetUnapprovedFreezeRequestsByClientId(int clientId)
        {
            return await ApiRequest.Execute<List<FreezRequestModel>>($"GetUnapprovedFreezeRequestsByClientId?&clientId={clientId}", HttpMethod.Get);
        }
    }
}
