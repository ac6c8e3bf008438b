using RalteRex.ViewModels;

namespace RalteRex
{
    public partial class ProfilePage : ContentPage
    {
        // ProfilePage: Represents the user's profile page, including wallet details and actions like charge, feedback, and logout.
        // Inherits from: ContentPage
        public ProfilePage(CTS_ProfilePageViewModel viewModel)
        {
            InitializeComponent();
            this.BindingContext = viewModel;
        }
    }
}
