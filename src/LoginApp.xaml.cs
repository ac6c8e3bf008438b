/*
 * Login page that loads its XAML layout and binds it to the injected view model.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class LoginApp : ContentPage
{	
	public LoginApp(LoginAppViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
    }
}
