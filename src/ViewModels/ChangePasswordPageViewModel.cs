/*
 * Lets a signed-in user change their password. Submit checks connectivity and the two entry
 * fields, then hands off to ChangePassword. ChangePassword sends the SHA-1 hashes of the stored
 * old password and the new one through the post service. On a 200 result it replaces the stored
 * password with the new plain value and clears the reset flag, so the next change hashes the right
 * old value.
 */
using Dto;
using Dto.Request;
using Utility;

namespace RalteRex.ViewModels;

public partial class ChangePasswordPageViewModel:BaseViewModel
{
    [ObservableProperty]
    string _password;
    [ObservableProperty]
    string _rePassword;
    /// <summary>
    /// True only while the network call is in progress, for a busy indicator.
    /// </summary>
    [ObservableProperty]
    bool isRunning;

    private readonly PostService _postService;
    private readonly IAlertService _alertService;
    public ChangePasswordPageViewModel(GetService getService, PostService postService, IAlertService alertService) : base(getService, postService)
    {
        _postService = postService;
        _alertService = alertService;
    }

    [RelayCommand]
    async Task Submit()
    {
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا اتصال اینترنت خود را بررسی کنید", "OK");
            return;
        }

        if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(RePassword))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا گذرواژه و تکرار آن را به درستی وارد نمایید", "OK");
            return;
        }

        // Only Password is measured; the equality check below carries the rule to RePassword. For
        // example, a 5-character entry is rejected here.
        if (Password.Length < 6)
        {
            await _alertService.ShowAlertAsync("خطا", "گذرواژه حداقل باید دارای 6 کاراکتر باشد", "OK");
            return;
        }

        if (!Password.Equals(RePassword))
        {
            await _alertService.ShowAlertAsync("خطا", "گذرواژه و تکرار آن برابر نیستند", "OK");
            return;
        }
        // Not awaited: ChangePassword is async void, so Submit returns before the request finishes
        // and its exceptions never reach the command.
        ChangePassword();
    }
    public async void ChangePassword()
    {
        IsRunning = true;

        // The old password comes from shared preferences, not from input, so it must match the
        // value saved at sign-in or at the last change.
        var data = new ChangePasswordRequest()
        {
            OldPassword = Hashing.GetSha1(SharedPreference.GetValue(SharedKeys.Password.ToString())),
            NewPassword = Hashing.GetSha1(Password)
        };

        var operation = await _postService.ChangePasswordAsync(data);

        IsRunning = false;

        if (operation.Result == 200)
        {
            SharedPreference.AddValue(SharedKeys.Password.ToString(), Password);
            SharedPreference.AddValue(SharedKeys.IsResetPassword.ToString(), "false");
            await _alertService.ShowAlertAsync("تغییر رمز عبور", "گذرواژه شما باموفقیت تغییر یافت", "OK");
        }
        else
        {
            await _alertService.ShowAlertAsync("Error", "خطایی رخ داده است", "OK");
        }
    }
}
