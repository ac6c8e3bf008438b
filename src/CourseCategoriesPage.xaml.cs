/*
 * Page code-behind that builds its XAML layout, then binds the given view model.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class CourseCategoriesPage : ContentPage
{
	public CourseCategoriesPage(CourseCategoriesPageViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
    }
}
