/*
 * Signs a user in by phone number and an optional password. The constructor prefills both fields
 * from shared preferences. The Login command then checks connectivity, the input and the device,
 * builds a request with device details and posts it. It branches on the returned status code:
 * storing profile data and opening the tabs, offering an app download, saving a verification key
 * and moving to the verification page, or returning to the LoginApp route with the phone number
 * saved. The phone number stored under the shared keys is read back by the verification page.
 */
using RalteRex.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dto;
using Dto.Request;
using Microsoft.Maui.ApplicationModel;
using Services;
using System.Text.Json;

namespace RalteRex.ViewModels
{
    public partial class LoginPageViewModel : BaseViewModel
    {
        [ObservableProperty]
        string _cellPhoneNumber;
        /// <summary>
        /// Busy flag raised before the request is built and lowered before the result is handled.
        /// </summary>
        [ObservableProperty]
        bool isRunning;
        [ObservableProperty]
        string _password;
        readonly PostService _postService;
        readonly IAlertService _alertService;
        readonly IDeviceIdentifierService _device;
        /// <summary>
        /// Starts true, and every outcome of Login assigns true again; on success this happens only
        /// after a three-second delay.
        /// </summary>
        [ObservableProperty]
        private bool _isSplash = true;
        public LoginPageViewModel(GetService getService, PostService postService, IAlertService alertService, IDeviceIdentifierService device) : base(getService, postService)
        {
            _postService = postService;
            _alertService = alertService;
            _device = device;
            // Runs synchronously in the constructor, so any saved phone number and password are in
            // the bound fields from the start.
            FetchCurrentLogin();
        }

        [RelayCommand]
        async Task Login()
        {
            // The checks run in order and stop at the first failure with an alert: network, phone
            // number, emulator, then rooted or jailbroken device. An empty password is allowed.
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا اتصال اینترنت خود را بررسی کنید", "OK");
                return;
            }
            if (String.IsNullOrEmpty(CellPhoneNumber))
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا شماره موبایل خود را وارد کنید", "OK");
                return;
            }
            if (SecurityCheckService.isVirtualDevice)
            {
                await _alertService.ShowAlertAsync("هشدار امنیتی", "به دلایل امنیتی، اجرای برنامه در شبیه‌ساز مجاز نیست. لطفاً از دستگاه دیگری برای ورود استفاده کنید", "OK");
                return;
            }
            if(SecurityCheckService.IsDeviceCompromised)
            {
                await _alertService.ShowAlertAsync("هشدار امنیتی", "دستگاه شما Root/Jailbreak شده است. برای اجرای امن برنامه از یک دستگاه سالم استفاده کنید.", "OK");
                return;
            }
            IsRunning = true;
            // Waits one second with IsRunning already true before the request is built.
            await Task.Delay(1000);
            var request = new UserLoginRequest()
            {
                CellPhoneNumber = CellPhoneNumber,
                IP = Util.GetLocalAddress(),
                UserMachineId = _device.GetDeviceId(),
                ClientVersion = AppInfo.Current.VersionString,
                SessionId = Util.GetDeviceInfo(),
                IsAndroid = Util.isAndroid
            };
            // The password is optional. When it is empty, request.Password stays unset; when it is
            // given, it passes through Hashing.GetSha1 before sending.
            if (!String.IsNullOrEmpty(Password))
            {
                request.Password = Hashing.GetSha1(Password);
            }
            var result = await _postService.UserLoginPostAsync(request);
            var content = result.Data;
            List<MessageViewModel> errors = result.Errors;
            List<MessageViewModel> informations = result.Information;
            List<MessageViewModel> warnings = result.Warnings;
            var httpStatusCode = result.Result;
            var errorMessage = new MessageViewModel();
            // After the loop, errorMessage holds the last error. With no errors it stays a new
            // MessageViewModel, and the alerts below show its Message either way.
            if (errors.Count != 0)
            {
                foreach (var error in errors)
                {
                    errorMessage = error;
                }
            }
            if (informations.Count != 0)
            {
                foreach (var information in informations)
                {

                }
            }
            if (warnings.Count != 0)
            {
                foreach (var warning in warnings)
                {

                }
            }
            IsRunning = false;
            if (httpStatusCode == 200)
            {

                // On status 200, the login flag, phone number, names, profile level and
                // reset-password flag are stored before navigating. The bool is lower-cased, so
                // True is stored as "true".
                SharedPreference.AddValue(SharedKeys.IsLogin.ToString(), "true");
                var loginData = JsonSerializer.Deserialize<Service.Dto.LoginData>(content);
                SharedPreference.AddValue(SharedKeys.PhoneNumber.ToString(), request.CellPhoneNumber);
                SharedPreference.AddValue(SharedKeys.FirstName.ToString(), loginData.FirstName);
                SharedPreference.AddValue(SharedKeys.LastName.ToString(), loginData.LastName);
                SharedPreference.AddValue(SharedKeys.ProfileLevel.ToString(), loginData.ProfileLevel.ToString());
                SharedPreference.AddValue(SharedKeys.IsResetPassword.ToString(), loginData.IsResetPassword.ToString().ToLower());

                // The absolute //tabs route replaces the navigation stack.
                await Shell.Current.GoToAsync("//tabs");
                await Task.Delay(3000);
                IsSplash = true;
            }
            else if (httpStatusCode == 408)
            {
                IsSplash = true;
                // Status 408 shows the last error in a right-to-left dialog. Accepting it opens
                // the APK path under ROOT_URL in the system browser.
                var answer = await Shell.Current.DisplayAlert("بروزرسانی", errorMessage.Message, "OK", "Cancel", FlowDirection.RightToLeft);
                if (answer)
                {
                    var url = Urls.ROOT_URL + "/App_Data_Public/App/ralterex.apk";
                    // Any exception from building the Uri or launching the browser is caught and
                    // dropped, leaving the user on this page.
                    try
                    {
                        Uri uri = new Uri(url);
                        await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            else if (httpStatusCode == 411)//YeBar baraye Verification Code
            {
                IsSplash=true;
                // Status 411 carries a verification key in the body. The key is saved with the
                // phone number, and the verification page reads that phone number back before
                // posting.
                var verification = JsonSerializer.Deserialize<Dto.Response.VerificationResponse>(content);
                SharedPreference.AddValue(SharedKeys.PhoneNumber.ToString(), request.CellPhoneNumber);
                SharedPreference.AddValue(SharedKeys.VerificationKey.ToString(), verification.VerificationKey);
                await Shell.Current.GoToAsync("VerificationPage", true);
            }
            else if (httpStatusCode == 416)
            {
                IsSplash=true;
                // Status 416 saves the phone number and navigates to the LoginApp route.
                SharedPreference.AddValue(SharedKeys.PhoneNumber.ToString(), request.CellPhoneNumber);
                await Shell.Current.GoToAsync("LoginApp", true);
            }
            else if (httpStatusCode == 417)
            {
                IsSplash=true;
                SharedPreference.AddValue(SharedKeys.PhoneNumber.ToString(), request.CellPhoneNumber);
                // Status 417 also stores an empty password, so the next FetchCurrentLogin prefills
                // an empty Password and no hash is sent until one is typed.
                SharedPreference.AddValue(SharedKeys.Password.ToString(), string.Empty);
                await Shell.Current.GoToAsync("LoginApp", true);
            }
            else
            {
                IsSplash=true;
                // Any other status shows the last error message.
                await _alertService.ShowAlertAsync("خطا", errorMessage.Message, "OK");
            }

        }
        [RelayCommand]
        async Task GoToRules()
        {
            await Shell.Current.GoToAsync("RulesPage", true);
        }
        /// <summary>
        /// If reading preferences throws, the message goes to the console and any field not yet
        /// assigned keeps its current value.
        /// </summary>
        private void FetchCurrentLogin()
        {
            try
            {
                CellPhoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());
                Password = SharedPreference.GetValue(SharedKeys.Password.ToString());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
