/*
 * Builds the page's XAML-defined UI and binds it to the view model passed in.
 */
using RalteRex.ViewModels;

namespace RalteRex
{
    public partial class RulesPage : ContentPage
    {
        public RulesPage(RulesPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
