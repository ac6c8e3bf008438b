/*
 * Password-change page whose XAML bindings resolve against the view model passed to its
 * constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class ChangePasswordPage : ContentPage
{
    public ChangePasswordPage(ChangePasswordPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
