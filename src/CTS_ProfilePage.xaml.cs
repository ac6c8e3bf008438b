/*
 * Loads the page's XAML layout, then binds it to the view model passed in.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class CTS_ProfilePage : ContentPage
{
	public CTS_ProfilePage(CTS_ProfilePageViewModel viewModel)
	{
		InitializeComponent();
        this.BindingContext = viewModel;
    }
}
