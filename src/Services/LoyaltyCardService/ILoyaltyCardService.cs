/*
 * Contract adding a card, given as a details string, to a wallet.
 */
namespace ElroTor.Services.LoyaltyCardService
{
    public interface ILoyaltyCardService
    {
        void AddToWallet(string cardDetails);
    }
}
