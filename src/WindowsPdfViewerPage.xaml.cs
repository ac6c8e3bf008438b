/*
 * Page whose XAML bindings resolve against the view model passed to its constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class WindowsPdfViewerPage : ContentPage
{
	public WindowsPdfViewerPage(WindowsPdfViewerPageViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
    }
}
