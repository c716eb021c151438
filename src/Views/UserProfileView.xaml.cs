/*
 * Page code-behind that creates its own UserProfileViewModel as binding context and sets a flag
 * the first time the Loaded event fires.
 */
using ElroTor.Views.CustomControls;
using ElroTor.ViewModels;

namespace ElroTor.Views;

public partial class UserProfileView : CaruselPage
{
    private UserProfileViewModel _userProfileViewModel;
    private bool _loaded;

    public UserProfileView()
    {
        InitializeComponent();
        _userProfileViewModel = new UserProfileViewModel();
        BindingContext = _userProfileViewModel;
    }

    private void CaruselPage_Loaded(object sender, EventArgs e)
    {
        // Loaded may fire more than once, so this flag keeps later calls from repeating first-load
        // work.
        if (_loaded)
            return;

        _loaded = true;
    }
}
