/*
 * Shell that binds the injected view model and opens on HomeTab.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class MainTabbedPage : Shell
{
	public MainTabbedPage(MainTabbedPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
        CurrentItem = HomeTab;
    }
}
