/*
 * Observable payment card record whose card number, once assigned, is cut down to its last four
 * characters.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ElroTor.Models
{
    public partial class PaymentMethodModel : ObservableObject
    {
        [ObservableProperty]
        bool defaultPaymentMethod;

        [ObservableProperty]
        string cardNumber;

        [ObservableProperty]
        string name;

        partial void OnCardNumberChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            if (value.Length > 4)
            {
                int length = value.Length - 4;
                // Reassigning reruns this callback, which stops at the length check;
                // "1234567890123456" becomes "3456".
                CardNumber = value.Substring(length, value.Length - length);
            }
        }
    }
}
