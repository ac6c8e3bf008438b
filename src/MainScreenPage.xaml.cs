/*
 * Builds the page's XAML-declared controls, then binds them to the view model passed in.
 */
using RalteRex.ViewModels;
using Microsoft.Maui.Controls;

namespace RalteRex;

public partial class MainScreenPage : ContentPage
{
	public MainScreenPage(MainScreenPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
