/*
 * Backs an about page: it exposes the installed app version and offers commands that open two
 * social profiles, compose a support email, open the website and start a phone call. Each command
 * is a relay command generated from its private method. The two social commands first probe
 * whether the device can handle the app's address scheme, and otherwise send the user to the iOS
 * or Android store page. The email, website and phone commands catch their exceptions without
 * showing anything, so a missing feature leaves the page unchanged.
 */
namespace RalteRex.ViewModels;

public partial class AboutPageViewModel(GetService getService, PostService postService) : BaseViewModel(getService, postService)
{
	/// <summary>
	/// The version is read once, when the view model is built, and is bound through the generated
	/// AppVersion property.
	/// </summary>
	[ObservableProperty]
	string _appVersion = AppInfo.Current.VersionString;

    [RelayCommand]
	async Task OpenInstagram()
    {
        // This address is only probed to learn whether a handler exists; the profile address
        // opened next is a different one.
        var uri = "https://www.instagram.com";

        if (await Launcher.Default.CanOpenAsync(uri))
            await Launcher.Default.OpenAsync("https://www.instagram.com/helpdeskapp");
        else
        {
            // On platforms other than iOS and Android, nothing happens when the probe fails.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                await Browser.OpenAsync("https://apps.apple.com/us/app/instagram/id389801252");
            else if (DeviceInfo.Platform == DevicePlatform.Android)
                await Browser.OpenAsync("https://play.google.com/store/apps/details?id=com.instagram.android");
        }
    }

    [RelayCommand]
	async Task OpenTelegram()
    {
        // The bare scheme checks that a handler for tg links is registered before the channel name
        // is resolved.
        var uri = "tg://";

        if (await Launcher.Default.CanOpenAsync(uri))
            await Launcher.Default.OpenAsync("tg://resolve?domain=helpdeskchannel");
        else
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                await Browser.OpenAsync("https://apps.apple.com/app/telegram-messenger/id686449807");
            else if (DeviceInfo.Platform == DevicePlatform.Android)
                await Browser.OpenAsync("https://play.google.com/store/apps/details?id=org.telegram.messenger");
        }
    }

    [RelayCommand]
	async Task SendEmail()
    {

        List<string> generalEmail = new()
        {
           "support@helpdesk.example"
        };

        try
        {
            // The message is only built and composed on devices that support composing; elsewhere
            // the command ends silently.
            if (Email.Default.IsComposeSupported)
            {
                var message = new EmailMessage
                {
                    Subject = "پشتیبانی نرم افزار",
                    Body = "سلام چه کمکی از دست ما برمیاد؟",
                    BodyFormat = EmailBodyFormat.PlainText,
                    To = generalEmail
                };

                await Email.Default.ComposeAsync(message);
            }
        }
        catch (FeatureNotSupportedException fbsEx)
        {

        }
        catch (Exception ex)
        {
            // Some other exception occurred
        }
    }

	[RelayCommand]
	async Task OpenWebsite()
	{
        try
        {
            // SystemPreferred uses the platform's in-app browser where one exists; the colours are
            // preferences the platform may ignore.
            await Browser.OpenAsync("https://helpdesk.example", new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Show,
                PreferredToolbarColor = Colors.AliceBlue,
                PreferredControlColor = Colors.Violet
            });
        }
        catch (Exception ex)
        {
            // An unexpected error occurred. No browser may be installed on the device.
        }
    }

    [RelayCommand]
	void PlacePhoneCall()
    {
        try
        {
            // The dialer opens only when it is supported; an invalid number or an unsupported
            // dialer lands in a catch, and the page stays as it was.
            if (PhoneDialer.Default.IsSupported)
                PhoneDialer.Default.Open("02155501234");
        }
        catch (ArgumentNullException anEx)
        {
            // Phone number was not valid
        }
        catch (FeatureNotSupportedException ex)
        {
            // Phone Dialer is not supported on this device.
        }
        catch (Exception ex)
        {
            // Other error has occurred.
        }
    }
}
