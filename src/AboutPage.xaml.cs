/*
 * Shows a page whose XAML bindings read from the view model passed to its constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class AboutPage : ContentPage
{
    public AboutPage(AboutPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
    }
}
