/*
 * Builds the XAML-defined page, then binds its controls to the injected view model.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class DemoScreenPage : ContentPage
{
    public DemoScreenPage(DemoScreenPageViewModel viewModel)
    {
        InitializeComponent();

        this.BindingContext = viewModel;
    }
}
