/*
 * Observable QR result holding the code and flags for an active visit and reaching maximum visits.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class QRResultModel : ObservableObject
    {
        [ObservableProperty]
        string qRCode;

        [ObservableProperty]
        bool hasActiveVisit;

        [ObservableProperty]
        bool hasReachedMaxVisits;
    }
}
