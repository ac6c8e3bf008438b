/*
 * Page whose XAML bindings resolve against the view model passed to its constructor.
 */
using RalteRex.ViewModels;
using CommunityToolkit.Maui.Views;

namespace RalteRex;

public partial class CourseDetailsPage : ContentPage
{
	public CourseDetailsPage(CourseDetailsPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
