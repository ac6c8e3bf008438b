/*
 * Backs the profile screen. At construction it loads the stored phone number and full name from
 * shared preferences. Commands push other pages onto the Shell navigation stack, switch the app
 * theme and save that choice, and log the user out through the post service. The VisionLight icon
 * always names the theme you would switch to, not the one in use. Logout clears the stored login
 * flag and password only when the server returns 200.
 */
using Dto.Request;
using Utility;

namespace RalteRex.ViewModels; 
public partial class CTS_ProfilePageViewModel : BaseViewModel
{
	#region Fields
	private readonly IAlertService _alertService;
	private readonly PostService _postService;
	private readonly IDeviceIdentifierService _device;

	#endregion

	#region Properties
	/// <summary>
	/// The icon is set from the theme in use at construction, so a dark theme starts with
	/// "light.png" as the switch icon.
	/// </summary>
	[ObservableProperty] string? _visionLight = Application.Current.UserAppTheme == AppTheme.Dark ? "light.png" : "dark.png";
	[ObservableProperty] string _cellPhoneNumber;
	[ObservableProperty] int _walletBalance;
	[ObservableProperty] string _userName;
	[ObservableProperty] string? _appVersion =AppInfo.Current.VersionString;
	#endregion

	#region Constructors
	public CTS_ProfilePageViewModel(GetService getService, PostService postService, IAlertService alertService, IDeviceIdentifierService device) : base(getService, postService)
	{
		_postService = postService;
		_alertService = alertService;
		_device = device;
		// This runs synchronously inside the constructor, so the phone and name properties are
		// filled as soon as the view model exists.
		FetchCurrentLogin();
	}
	#endregion

	#region Methods
	[RelayCommand]
	private async Task GoToAbout()
	{
		await Shell.Current.GoToAsync(nameof(AboutPage), true);
	}

	[RelayCommand]
	private async Task GoToRules()
	{
        await Shell.Current.GoToAsync(nameof(RulesPage), true);
    }

	[RelayCommand]
	private async Task Update()
	{
		await Shell.Current.GoToAsync(nameof(UpdatePage), true);
	}

	[RelayCommand]
	private async Task Profile()
	{
		await Shell.Current.GoToAsync(nameof(CompleteProfilePage), true);
	}

    [RelayCommand]
    private async Task ChangePassword()
    {
        await Shell.Current.GoToAsync(nameof(ChangePasswordPage), true);
    }

	[RelayCommand]
	private async Task Logout()
	{
		var request = new UserLoginRequest
		{
			UserMachineId = _device.GetDeviceId()
		};

		var result = await _postService.LogoutPostAsync(request);

        // Only a 200 result clears local credentials and navigates; any other code leaves the
        // stored login untouched and shows an alert instead.
        if (result.Result == 200)
        {
            SharedPreference.AddValue(SharedKeys.IsLogin.ToString(), "false");
			SharedPreference.AddValue(SharedKeys.Password.ToString(), string.Empty);
            // The "//" prefix makes this an absolute Shell route, so the navigation stack is
            // replaced rather than LoginPage being pushed on top of the profile page.
            await Shell.Current.GoToAsync("//LoginPage", true);
        }
		else
		{
            await _alertService.ShowAlertAsync("Error", "خطایی رخ داده است لطفا زمان دیگری تلاش نمایید", "OK");
        }
    }

	[RelayCommand]
	private async Task Charge()
	{
		await Shell.Current.GoToAsync(nameof(EmptyView), true);
	}

	[RelayCommand]
	private async Task Feedback()
	{
		await Shell.Current.GoToAsync(nameof(FeedbackPage), true);
	}

	[RelayCommand]
	private void DarkModeSwitch()
	{

		// The decision reads the live application theme, not VisionLight or the saved preference,
		// so the toggle always flips whatever theme is actually applied.
		if (Application.Current.UserAppTheme == AppTheme.Dark)
		{
			LightMode();
		}
		else
		{
           DarkMode();
		}
	}

	private void DarkMode()
	{
		Application.Current.UserAppTheme = AppTheme.Dark;
		VisionLight = "light.png";
		// The theme key stores the literal "Dark" or "Light", matching the strings written by the
		// two mode methods.
		SharedPreference.AddValue(SharedKeys.Theme.ToString(), "Dark");
	}

	private void LightMode()
	{
        Application.Current.UserAppTheme = AppTheme.Light;
        VisionLight = "dark.png";
        SharedPreference.AddValue(SharedKeys.Theme.ToString(), "Light");
    }

	private void FetchCurrentLogin()
	{
		try
		{
			CellPhoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());
            UserName = SharedPreference.GetValue(SharedKeys.FirstName.ToString()) + " " + SharedPreference.GetValue(SharedKeys.LastName.ToString());
        }
		catch (Exception e)
		{
			// A failure while reading preferences is only written to the console, leaving the
			// properties as they were, which is null on first construction.
			Console.WriteLine(e.Message);
		}
	}
	#endregion
}
