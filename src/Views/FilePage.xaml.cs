/*
 * Code-behind that builds the file page from XAML and binds it to its injected view model.
 */
using RalteRex.ViewModels;

namespace RalteRex.Views
{
    public partial class FilePage : ContentPage
    {
        public FilePage(FilePageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
