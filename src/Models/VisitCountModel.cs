/*
 * Observable pairing of a month number with its visit count, raising change notifications.
 */
namespace ElroTor.Models
{
    public partial class VisitCountModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {

        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
        int monthNumber;

        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]

        int visitsCount;
    }
}
