/*
 * A settable container for an access and refresh token pair, their expiry as both text and a
 * DateTime, and an error flag with its message.
 */
using System.Text.Json.Serialization;

namespace ElroTor.Models
{
    public class TokenModel
    {

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string Expiration { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool Error { get; set; }
        public string ErrorText { get; set; }
    }
}
