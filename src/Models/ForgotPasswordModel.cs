/*
 * Carries the data of a forgot-password request as plain settable properties without change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public class ForgotPasswordModel
    {
        public string Email { get; set; }
        public int GymID { get; set; }
        public string Namespace { get; set; }
        public string PortalVersion { get; set; }

        public ForgotPasswordModel(string email, int gymId, string _namespace)
        {
            // setting properties
            Email = email;
            GymID = gymId;
            Namespace = _namespace;
            // Every instance starts with this PortalVersion, though the public setter can still
            // change it afterward.
            PortalVersion = "v2";
        }
    }
}
