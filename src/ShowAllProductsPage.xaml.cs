/*
 * Builds the page from its XAML and binds it to the supplied view model.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class ShowAllProductsPage : ContentPage
{
    public ShowAllProductsPage(ShowAllProductsPageViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML bindings resolve against this view model.
        BindingContext = viewModel;
    }

}
