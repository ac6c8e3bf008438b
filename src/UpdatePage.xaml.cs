/*
 * Page binding its XAML to a view model supplied through its constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class UpdatePage : ContentPage
{
	public UpdatePage(UpdatePageViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
    }
}
