namespace RalteRex;
using System.Diagnostics;
using ViewModels;

public partial class MainPage : ContentPage
{
    public MainPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        if (BindingContext is MainPageViewModel vm)
        {
            System.Diagnostics.Debug.WriteLine("[MainPage] OnAppearing");
            vm.LoadFeaturedSeriesCommand.Execute(null);
            vm.LoadHomeBurstsCommand.Execute(null);
            vm.LoadLatestBlogsCommand.Execute(null);
        }
    }

    private async void OnCounterClicked(object sender, EventArgs e)
    {
        // Check if user is signed in
        var token = await SecureStorage.GetAsync("auth_token");

        if (string.IsNullOrEmpty(token))
        {
            Debug.WriteLine("❌ No auth token found, prompting sign-in.");

            bool goToSignIn = await DisplayAlert(
                "Authentication Required",
                "You need to sign in before using the carbot. Continue?",
                "Sign in",
                "Cancel"
            );

            if (goToSignIn)
            {
                await Shell.Current.GoToAsync("//account/signin");
            }

            return; // Stop here if user does not sign in or token is missing
        }

        // Token exists, proceed
        Debug.WriteLine("✅ Token found, navigating to ConversationPage...");
        await Shell.Current.GoToAsync(nameof(Views.ConversationPage));
    }
}
