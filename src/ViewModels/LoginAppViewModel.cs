/*
 * Drives the login screen. Observable fields switch between regular password mode and
 * one-time-password mode, and relay commands call the get and post services. Every request reads
 * its phone number from SharedPreference, so the one-time-password and forgotten-password requests
 * use the number saved by an earlier successful login. Login checks the network, the password and
 * the device, then sends a request. On success it stores the returned profile and navigates to the
 * tabs route; a 408 result offers a download link instead.
 */
using System.Text.Json;
using Utility;

namespace RalteRex.ViewModels
{
    public partial class LoginAppViewModel : BaseViewModel
    {
        [ObservableProperty]
        string _cellPhoneNumber;

        [ObservableProperty]
        bool isRunning;

        [ObservableProperty]
        string _password;

        [ObservableProperty]
        string _passwordPlaceHolder = "گذرواژه";

        /// <summary>
        /// True means regular password mode: Login hashes the password before sending it and stores
        /// it after success. OneTimePass sets this to false.
        /// </summary>
        [ObservableProperty]
        bool _isOneTime = true;

        /// <summary>
        /// Marks whether the forgotten-password action is still offered. ForgetView clears it, and
        /// OneTimePass sets it again.
        /// </summary>
        [ObservableProperty]
        bool _isForgetPassword = true;

        readonly GetService _getService;
        readonly PostService _postService;
        readonly IAlertService _alertService;
        readonly IDeviceIdentifierService _device;

        public LoginAppViewModel(GetService getService, PostService postService, IAlertService alertService, IDeviceIdentifierService device) : base(getService, postService)
        {
            _getService = getService;
            _postService = postService;
            _alertService = alertService;
            _device = device;
        }

        /// <summary>
        /// Switches the view to one-time-password mode and immediately requests a code for the
        /// stored phone number.
        /// </summary>
        [RelayCommand]
        void OneTimePass()
        {
            IsOneTime = false;
            PasswordPlaceHolder = "رمز یک بار مصرف";
            IsForgetPassword = true;
            SendOneTime();
        }

        /// <summary>
        /// Reads the phone number from storage rather than from the entry field. Only a result of
        /// exactly 200 counts as success. Any other result shows the first error message, or a null
        /// message when there are no errors.
        /// </summary>
        public async void SendOneTime()
        {
            string phoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());
            var response = await _getService.OneTimePasswordGetAsync(phoneNumber);
            if (response.Result == 200)
            {
                await _alertService.ShowAlertAsync("رمز یک بار مصرف", "رمز عبور یک بار مصرف تا لحظاتی دیگر برای شما پیامک خواهد شد لطفا کمی صبر نمایید", "OK");
            }
            else
            {
                await _alertService.ShowAlertAsync("خطا", response?.Errors?.FirstOrDefault()?.Message, "OK");
            }
        }

        /// <summary>
        /// Resets the view to regular password mode, then asks the server to issue a new password
        /// for the stored phone number.
        /// </summary>
        [RelayCommand]
        public async void ForgetPassword()
        {
            ForgetView();
            string phoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());
            var response = await _getService.ForgetPasswordGetAsync(phoneNumber);
            if (response.Result == 200)
            {
                await _alertService.ShowAlertAsync("فراموشی رمز عبور", "رمز عبور جدیدی ساخته شد و تا لحظاتی دیگر برای شما پیامک خواهد شد لطفا کمی صبر نمایید", "OK");
            }
            else
            {
                await _alertService.ShowAlertAsync("خطا", response?.Errors?.FirstOrDefault()?.Message, "OK");
            }
        }

        void ForgetView()
        {
            IsForgetPassword = false;
            IsOneTime = true;
            PasswordPlaceHolder = "گذرواژه";
        }

        /// <summary>
        /// Checks run in order: network, password, emulator, then root or jailbreak. Each failed
        /// check shows an alert and returns before IsRunning is set, so a rejected attempt never
        /// turns the busy flag on.
        /// </summary>
        [RelayCommand]
        async Task Login()
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا اتصال اینترنت خود را بررسی کنید", "OK");
                return;
            }

            // Overwrites the bound CellPhoneNumber with the stored number, so the request below
            // always uses the stored phone number when one exists.
            FetchCurrentLogin();
            if (string.IsNullOrEmpty(Password))
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا گذرواژه را وارد کنید", "OK");
                return;
            }
            if (SecurityCheckService.isVirtualDevice)
            {
                await _alertService.ShowAlertAsync("هشدار امنیتی", "به دلایل امنیتی، اجرای برنامه در شبیه‌ساز مجاز نیست. لطفاً از دستگاه دیگری برای ورود استفاده کنید", "OK");
                return;
            }

            if (SecurityCheckService.IsDeviceCompromised)
            {
                await _alertService.ShowAlertAsync("هشدار امنیتی", "دستگاه شما Root/Jailbreak شده است. برای اجرای امن برنامه از یک دستگاه سالم استفاده کنید.", "OK");
                return;
            }
            IsRunning = true;

            // Keeps the busy state visible for one second before the request is built.
            await Task.Delay(1000);

            Dto.Request.UserLoginRequest request = new Dto.Request.UserLoginRequest()
            {
                CellPhoneNumber = CellPhoneNumber,
                IP = Util.GetLocalAddress(),
                UserMachineId = _device.GetDeviceId(),
                ClientVersion = AppInfo.Current.VersionString,
                SessionId = Util.GetDeviceInfo(),
                IsAndroid = Util.isAndroid
            };
            // In regular mode the server receives the SHA-1 hash of the typed text. In one-time
            // mode the code is sent exactly as typed.
            if (IsOneTime)
            {
                request.Password = Hashing.GetSha1(Password);
            }
            else
            {
                request.Password = Password;
            }

            var response = await _postService.UserLoginPostAsync(request);
            string data = response.Data;
            List<Dto.MessageViewModel> Errors = response.Errors;
            List<Dto.MessageViewModel> Information = response.Information;
            List<Dto.MessageViewModel> Warnings = response.Warnings;
            int Result = response.Result;


            // After the loop, errMsg holds the last entry of Errors. When Errors is empty it stays
            // a new MessageViewModel, and the 408 and failure branches still display its Message.
            Dto.MessageViewModel errMsg = new Dto.MessageViewModel();
            if (Errors.Count != 0)
            {
                foreach (Dto.MessageViewModel item in Errors)
                {
                    errMsg = item;
                }
            }

            if (Information.Count != 0)
            {
                foreach (Dto.MessageViewModel item in Information)
                {
                }

            }

            if (Warnings.Count != 0)
            {
                foreach (Dto.MessageViewModel item in Warnings)
                {
                }
            }


            // Cleared once the response has been read, before any branch runs, so the busy state
            // ends whichever result comes back.
            IsRunning = false;

            if (Result == 200)
            {
                SharedPreference.AddValue(SharedKeys.IsLogin.ToString(), "true");

                // Data is expected to be LoginData JSON, and the profile values stored below are
                // taken from it.
                var loginData = JsonSerializer.Deserialize<Service.Dto.LoginData>(data);
                SharedPreference.AddValue(SharedKeys.PhoneNumber.ToString(), request.CellPhoneNumber);
                // Regular mode keeps the typed password in storage. One-time mode replaces any
                // stored password with an empty string.
                if (IsOneTime)
                {
                    SharedPreference.AddValue(SharedKeys.Password.ToString(), Password);
                }
                else
                {
                    SharedPreference.AddValue(SharedKeys.Password.ToString(), string.Empty);
                }

                SharedPreference.AddValue(SharedKeys.FirstName.ToString(), loginData.FirstName);
                SharedPreference.AddValue(SharedKeys.LastName.ToString(), loginData.LastName);
                SharedPreference.AddValue(SharedKeys.ProfileLevel.ToString(), loginData.ProfileLevel.ToString());
                // Lowercased so the stored value reads "true" or "false", matching the "true"
                // written for IsLogin.
                SharedPreference.AddValue(SharedKeys.IsResetPassword.ToString(), loginData.IsResetPassword.ToString().ToLower());
                await Shell.Current.GoToAsync("//tabs");

            }
            else if (Result == 408)
            {

                // Shows the server's error text with OK and Cancel buttons. Only OK opens the
                // package link under ROOT_URL in the system browser, and any failure to open it is
                // ignored.
                bool answer = await Shell.Current.DisplayAlert(
                    "بروزرسانی",
                       errMsg.Message,
                    "OK",
                    "Cancel",
                    FlowDirection.RightToLeft);

                if (answer)
                {
                    string link = Urls.ROOT_URL + "/App_Data_Public/App/ralterex.apk";
                    try
                    {
                        Uri uri = new Uri(link);
                        await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                    }
                    catch (Exception)
                    {
                        // An unexpected error occurred. No browser may be installed on the device.
                    }

                }
            }
            else
            {
                await _alertService.ShowAlertAsync("خطا", errMsg.Message, "OK");
            }

        }

        /// <summary>
        /// An exception while reading the stored number is written to the console, and
        /// CellPhoneNumber keeps its previous value.
        /// </summary>
        void FetchCurrentLogin()
        {
            try
            {
                CellPhoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
