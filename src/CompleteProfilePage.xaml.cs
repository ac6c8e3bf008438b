/*
 * Loads the page's XAML layout and binds it to the view model passed to the constructor.
 */
using RalteRex.ViewModels;
namespace RalteRex;
public partial class CompleteProfilePage : ContentPage
{
    public CompleteProfilePage(CompleteProfilePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
