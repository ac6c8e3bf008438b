/*
 * Builds the page's XAML-defined view, then binds it to the view model given to its constructor.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class BlogPostDetailsPage : ContentPage
{
    public BlogPostDetailsPage(BlogPostDetailsPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
