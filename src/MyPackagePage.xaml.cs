/*
 * Binds to the view model passed to its constructor once the XAML has loaded.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class MyPackagePage : ContentPage
{
    public MyPackagePage(MyPackagePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
