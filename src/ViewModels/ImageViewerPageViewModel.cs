/*
 * Holds the image URL and name that navigation passes in for an image viewer, plus the phone
 * number read from shared preferences when the view model is created.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Services;
using Utility;

namespace RalteRex.ViewModels
{
    [QueryProperty(nameof(ImageAddress), nameof(ImageAddress))]
    [QueryProperty(nameof(ImageName), nameof(ImageName))]
    public partial class ImageViewerPageViewModel : BaseViewModel
    {
        [ObservableProperty]
        private string _imageAddress;


        [ObservableProperty]
        private string _imageName;


        /// <summary>
        /// Read once at construction, so a later change to the stored number does not appear here.
        /// </summary>
        [ObservableProperty]
        private string _phoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());


        public ImageViewerPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
        }
    }
}
