/*
 * Takes its view model from the constructor and binds to it once the XAML has loaded.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class FileDownloaderPage : ContentPage
{
    public FileDownloaderPage(FileDownloaderPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
