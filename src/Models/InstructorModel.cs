/*
 * Holds an instructor's name and user ID, plus a bindable selection flag.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class InstructorModel : ObservableObject
    {
        [ObservableProperty]
        string name;

        [ObservableProperty]
        string userID;

        [ObservableProperty]
        bool isSelected;
    }
}
