/*
 * Builds the notification detail page, with the supplied view model as its binding source.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class NotificationDetailPage : ContentPage
{
    public NotificationDetailPage(NotificationDetailPageViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML bindings resolve against this view model.
        BindingContext = viewModel;
    }
}
