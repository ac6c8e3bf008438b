#pragma warning disable XFO0002

using Utility;

namespace RalteRex;

/// <summary>
/// Login page view implementation.
/// Handles user authentication, splash screen logic, and navigation flow.
/// </summary>
public partial class LoginPage : ContentPage
{
    public LoginPage(ViewModels.LoginPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // Auto-login if user was previously authenticated
        if (SharedPreference.GetValue(SharedKeys.IsLogin.ToString()).Equals("true"))
        {
            viewModel.IsSplash = false;
            viewModel.LoginCommand.Execute(null);
        }
    }
}
