/*
 * Page that binds an injected view model and shuts down its media element when it leaves view.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class MediaPlayerPage : ContentPage
{
	public MediaPlayerPage(MediaPlayerPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
		// Playback is stopped first, then the element's resources are released.
		mediaElement.Stop();
		mediaElement.Dispose();
    }

}
