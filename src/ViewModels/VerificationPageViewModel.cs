/*
 * Completes a login with an SMS verification code. The Login command checks connectivity, reloads
 * the phone number saved in shared preferences and requires a code. It then rejects emulators and
 * rooted or jailbroken devices and posts a login request carrying the upper-cased code and a
 * client-login flag. A 200 response marks the user as logged in and opens the tabs; any other
 * status shows the last error returned.
 */
using RalteRex.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dto;
using Dto.Request;
using Microsoft.Maui.ApplicationModel;
using Services;

namespace RalteRex.ViewModels
{
    public partial class VerificationPageViewModel : BaseViewModel
    {
        [ObservableProperty]
        string _cellPhoneNumber;
        [ObservableProperty]
        bool isRunning;
        [ObservableProperty]
        string _verificationKey;
        readonly PostService _postService;
        readonly IAlertService _alertService;
        readonly IDeviceIdentifierService _device;
        public VerificationPageViewModel(GetService getService, PostService postService, IAlertService alertService, IDeviceIdentifierService device) : base(getService, postService)
        {
            _alertService = alertService;
            _postService = postService;
            _device = device;
        }

        [RelayCommand]
        async Task Login()
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا اتصال اینترنت خود را بررسی کنید", "OK");
                return;
            }
            // The phone number is reloaded on every attempt rather than in the constructor, so it
            // reflects the number most recently saved before the tap.
            FetchCurrentLogin();
            if (string.IsNullOrEmpty(VerificationKey))
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا کد فعالسازی پیامکی را وارد کنید", "OK");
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
            // Waits one second with the busy flag set before building the request.
            IsRunning = true;
            await Task.Delay(1000);
            // Carries the same device fields as the password login, plus the code and
            // IsClientLogin set to true. The code is upper-cased, so "ab12c" is sent as "AB12C".
            // No password is included.
            var request = new UserLoginRequest()
            {
                CellPhoneNumber = CellPhoneNumber,
                IP = Util.GetLocalAddress(),
                UserMachineId = _device.GetDeviceId(),
                ClientVersion = AppInfo.Current.VersionString,
                SessionId = Util.GetDeviceInfo(),
                VerificationKey = VerificationKey.ToUpper(),
                IsAndroid = Util.isAndroid,
                IsClientLogin = true
            };
            var result = await _postService.UserLoginPostAsync(request);
            var content = result.Data;
            List<MessageViewModel> errors = result.Errors;
            List<MessageViewModel> informations = result.Information;
            List<MessageViewModel> warnings = result.Warnings;
            var httpStatusCode = result.Result;
            var errorMessage = new MessageViewModel();
            // errorMessage ends as the last error in the list, or as a new MessageViewModel when
            // there are none.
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
                // Only the login flag and phone number are stored here; unlike the password login,
                // no names or profile level are written.
                SharedPreference.AddValue(SharedKeys.IsLogin.ToString(), "true");
                SharedPreference.AddValue(SharedKeys.PhoneNumber.ToString(), request.CellPhoneNumber);
                await Shell.Current.GoToAsync("//tabs");
            }
            else
            {
                await _alertService.ShowAlertAsync("خطا", errorMessage.Message, "OK");
            }
        }
        /// <summary>
        /// A failure while reading is written to the console, CellPhoneNumber keeps its previous
        /// value, and the request still goes out.
        /// </summary>
        private void FetchCurrentLogin()
        {
            try
            {
                CellPhoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
