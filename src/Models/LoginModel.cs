/*
 * Holds a user name and password as observable properties, created either empty or prefilled.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class LoginModel : ObservableObject
    {
        [ObservableProperty]
        string userName;
        [ObservableProperty]
        string password;

        public LoginModel()
        {

        }

        /// <summary>
        /// Sets both values through the generated properties, so change notifications fire.
        /// </summary>
        public LoginModel(string userName,string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
