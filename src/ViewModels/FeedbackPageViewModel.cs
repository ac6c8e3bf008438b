/*
 * Validates and sends the user's feedback. SendFeedback checks the type first and then the text,
 * and on the first empty one it shows an alert and stops. Otherwise it posts both with the device
 * info through PostService, then shows either a thank-you alert or the server's error.
 */
using Dto.Request;
using Microsoft.Maui.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RalteRex.Services;

namespace RalteRex.ViewModels
{
    public partial class FeedbackPageViewModel : BaseViewModel
    {
        #region Fields
        [ObservableProperty]
        private string _message;

        [ObservableProperty]
        private bool _isRunning;

        [ObservableProperty]
        private string _messageType;

        private readonly PostService _postService;
        private readonly IAlertService _alertService;
        #endregion

        public FeedbackPageViewModel(GetService getService, PostService postService, IAlertService alertService) : base(getService, postService)
        {
            _postService = postService;
            _alertService = alertService;
        }

        [RelayCommand]
        public async Task SendFeedback()
        {
            if (string.IsNullOrEmpty(MessageType))
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا نوع پیام خود را انتخاب نمایید", "OK");
                return;
            }

            if (string.IsNullOrEmpty(Message))
            {
                await _alertService.ShowAlertAsync("خطا", "لطفا ابتدا پیام خود را بنویسید", "OK");
                return;
            }

            IsRunning = true;
            UserFeedbackRequest userFeedbackRequest = new UserFeedbackRequest
            {
                Message = Message,
                Subject = MessageType,
                DeviceInfo = Util.GetDeviceInfo()
            };

            var result = await _postService.FeedbackPostAsync(userFeedbackRequest);
            var errors = result.Errors;
            var status = result.Result;

            Dto.MessageViewModel errorMessage = new Dto.MessageViewModel();
            if (errors.Count != 0)
            {
                // Keeps the last error of the reply. With none, the failure alert shows the
                // message of the empty default instance.
                foreach (var item in errors)
                {
                    errorMessage = item;
                }
            }

            // Cleared before the alert, so the busy indicator stops while the alert waits for OK.
            IsRunning = false;
            if (status == 200)
            {
                // Only a successful send clears the text; after a failure the text stays for
                // another try.
                Message = string.Empty;
                await _alertService.ShowAlertAsync("ارسال موفق", "پیام شما توسط تیم پشتیبانی دریافت شد از پیام ارزشمند شما سپاسگزاریم", "OK");
            }
            else
            {
                await _alertService.ShowAlertAsync("خطا", errorMessage.Message, "OK");
            }
        }
    }
}
