/*
 * Page whose XAML bindings resolve against the view model passed to its constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class FeedbackPage : ContentPage
{
    public FeedbackPage(FeedbackPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
