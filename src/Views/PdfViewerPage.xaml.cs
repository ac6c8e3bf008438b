/*
 * Builds the PDF page from XAML and binds it to the injected WindowsPdfViewerPageViewModel, whose
 * query properties start the download.
 */
using RalteRex.ViewModels;

namespace RalteRex.Views
{
    public partial class PdfViewerPage : ContentPage
    {
        public PdfViewerPage(WindowsPdfViewerPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
