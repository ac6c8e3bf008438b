/*
 * Builds the page from its XAML and binds it to the supplied view model.
 */
namespace RalteRex;

public partial class PackageDetails : ContentPage
{
    public PackageDetails(ViewModels.PackageDetailsViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }
}
