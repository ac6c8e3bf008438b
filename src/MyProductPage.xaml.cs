/*
 * Page that binds its XAML to the view model passed into its constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class MyProductPage : ContentPage
{
	public MyProductPage(MyProductPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}


}
