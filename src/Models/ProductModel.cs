/*
 * Observable invoice line for a product, carrying prices, payment and voucher flags, stock left
 * and a display quantity text that is rebuilt whenever the amount changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ElroTor.Helpers;

namespace ElroTor.Models
{
    public partial class ProductModel : ObservableObject
    {
        [ObservableProperty]
        int invoiceID;

        [ObservableProperty]
        int productID;

        [ObservableProperty]
        string productName;

        [ObservableProperty]
        DateTime date;

        [ObservableProperty]
        double priceSell;

        [ObservableProperty]
        double priceBuy;

        [ObservableProperty]
        double totalPrice;

        [ObservableProperty]
        double totalPriceDelivery;

        [ObservableProperty]
        double amount;

        [ObservableProperty]
        bool paid;

        [ObservableProperty]
        bool voucher;

        [ObservableProperty]
        string quantityText;

        [ObservableProperty]
        int itemsLeft;

        /// <summary>
        /// Only the new value is used; oldValue is ignored.
        /// </summary>
        partial void OnAmountChanged(double oldValue, double newValue)
        {
            string quantityAmountText;

            // Exactly 1 takes the singular localized word; every other value, including 0 and
            // fractions, takes the plural one, so Amount 3 yields "3" followed by the plural text.
            if (newValue == 1)
            {
                quantityAmountText = LocalizationHelper.GetText("Piece");
                QuantityText = $"{newValue} {quantityAmountText}";
            }
            else
            {
                quantityAmountText = LocalizationHelper.GetText("Piеces");
                QuantityText = $"{newValue} {quantityAmountText}";
            }
        }
    }
}
