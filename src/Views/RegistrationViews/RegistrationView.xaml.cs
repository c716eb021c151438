/*
 * Binds to the injected view model and intercepts the back button, closing the modal registration
 * flow only after the user confirms a question dialog.
 */
using ElroTor.Resources.Language;
using ElroTor.Services;
using ElroTor.ViewModels;

namespace ElroTor.Views.RegistrationViews;

public partial class RegistrationView : ContentPage
{
    public RegistrationView(RegistrationViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }

    protected override bool OnBackButtonPressed()
    {
        AskToExit();
        // Returning true consumes the back press, so the page is left only through the
        // confirmation dialog.
        return true;
    }

    async void AskToExit()
    {
        bool isConfirmed = await ShowDialog.Show("Изход от регистрация?", "Сигурни ли сте, че искате да прекъснете регистрацията.", ShowDialog.Type.Question, "Прекасни");
        if (isConfirmed)
        {
            // The pop happens only when a modal page is on the stack.
            if (Navigation.ModalStack.Any())
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
