/*
 * Builds the page from its markup, then uses the supplied view model as its binding source.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class NotificationsPage : ContentPage
{
    public NotificationsPage(NotificationsPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
