/*
 * View model for the media player page, where Shell navigation fills MediaAddress from the query
 * parameter of the same name.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Services;

namespace RalteRex.ViewModels
{
    [QueryProperty("MediaAddress", "MediaAddress")]
    public partial class MediaPlayerPageViewModel : BaseViewModel
    {
        public MediaPlayerPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
        }

        [ObservableProperty]
        private string _mediaAddress;

        /// <summary>
        /// The phone number is read from shared preferences once, when the instance is created.
        /// </summary>
        [ObservableProperty]
        private string _phoneNumber = Utility.SharedPreference.GetValue(Utility.SharedKeys.PhoneNumber.ToString());
    }
}
