/*
 * Shows the XAML-defined page and binds it to the view model it receives.
 */
using RalteRex.ViewModels;
using CommunityToolkit.Maui.Behaviors;

namespace RalteRex;

public partial class VerificationPage : ContentPage
{
    public VerificationPage(VerificationPageViewModel viewModel)
    {
        InitializeComponent();
        // Child elements inherit this context, so their XAML bindings read from this view model.
        BindingContext = viewModel;
    }
}
