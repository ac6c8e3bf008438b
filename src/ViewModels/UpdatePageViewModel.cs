/*
 * Downloads the update file through IFileDownloader, turning its 0-to-1 reports into ProgressNum
 * and a percent text, then shows a success or error alert. Cancel only sets a flag and navigates
 * back: the download keeps running, but the flag silences its later progress and alerts.
 */
namespace RalteRex.ViewModels
{
    /// <summary>
    /// Downloads the app's update file (Urls.URL_UPDATE) into the Downloads folder with progress.
    /// </summary>
    public partial class UpdatePageViewModel : BaseViewModel
    {
        private readonly IFileDownloader _fileDownloader;

        private bool _isDownloading;

        /// <summary>
        /// Set by Cancel: the page has been left, so a download still running reports nothing more.
        /// </summary>
        private bool _isCancelled;

        /// <summary>
        /// From 0 to 1, as the ProgressBar takes it.
        /// </summary>
        [ObservableProperty]
        private double _progressNum;

        [ObservableProperty]
        private string _progressText = "0%";

        public UpdatePageViewModel(GetService getService, PostService postService, IFileDownloader fileDownloader) : base(getService, postService)
        {
            _fileDownloader = fileDownloader;
        }

        [RelayCommand]
        private async Task StartUpdateProcess()
        {
            // A second tap while a download runs does nothing.
            if (_isDownloading) return;

            _isDownloading = true;
            _isCancelled = false;
            ProgressNum = 0;
            ProgressText = "0%";

            var progress = new Progress<double>(value =>
            {
                if (_isCancelled) return;
                ProgressNum = value;
                // P0 gives a whole percent, so 0.456 is shown as 46 percent.
                ProgressText = $"{value:P0}";
            });

            try
            {
                var url = Urls.ROOT_URL + "/" + Urls.URL_UPDATE;

                // The file is named after the last segment of URL_UPDATE, so a later download
                // replaces the same file.
                await _fileDownloader.DownloadFile(url, Path.GetFileName(Urls.URL_UPDATE), progress);

                if (!_isCancelled)
                    await Shell.Current.DisplayAlert("دانلود موفق", "فایل آپدیت در پوشه Downloads در حافظه داخلی ذخیره شد", "OK", FlowDirection.RightToLeft);
            }
            catch (Exception ex)
            {
                if (!_isCancelled)
                    await Shell.Current.DisplayAlert("خطا", "خطا در دانلود: " + ex.Message, "OK");
            }
            finally
            {
                // Reset in finally so a failed download can be tried again.
                _isDownloading = false;
            }
        }

        [RelayCommand]
        private async Task Cancel()
        {
            // Set before leaving, so reports still arriving afterwards are dropped.
            _isCancelled = true;
            await Shell.Current.GoToAsync("..", true);
        }
    }
}
