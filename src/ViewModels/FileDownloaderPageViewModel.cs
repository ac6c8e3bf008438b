/*
 * Downloads one file whose URL and name arrive as Shell query parameters, and reports progress to
 * the page. DownloadFileAsync resets the progress values and passes a Progress<double> whose
 * fractions from 0 to 1 drive the status, the bar and the percent text. Success and failure each
 * end with a status and an alert. Either way, the busy flag clears and ShouldDownload turns false.
 */
using Microsoft.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RalteRex.Services;

namespace RalteRex.ViewModels
{
    [QueryProperty(nameof(DownloadUrl), nameof(DownloadUrl))]
    [QueryProperty(nameof(FileName), nameof(FileName))]
    public partial class FileDownloaderPageViewModel : BaseViewModel
    {
        #region Fields
        [ObservableProperty]
        private double _downloadProgress;

        [ObservableProperty]
        private bool _isDownloading;

        [ObservableProperty]
        private string _progressText = "0%";

        [ObservableProperty]
        private string _statusMessage = "آماده برای دانلود";

        [ObservableProperty]
        private bool _shouldDownload = true;

        [ObservableProperty]
        private string _downloadUrl;

        [ObservableProperty]
        private string _fileName;

        private readonly IFileDownloader _fileDownloader;
        #endregion

        public FileDownloaderPageViewModel(GetService getService, PostService postService, IFileDownloader fileDownloader) : base(getService, postService)
        {
            _fileDownloader = fileDownloader;
        }

        [RelayCommand]
        private async Task DownloadFileAsync()
        {
            // A second call while a download runs returns at once instead of starting a parallel
            // one.
            if (IsDownloading) return;

            try
            {
                IsDownloading = true;
                DownloadProgress = 0;
                ProgressText = "0%";
                StatusMessage = "در حال شروع دانلود...";

                // Progress<T> runs this handler on the synchronization context captured when it is
                // created, here the one DownloadFileAsync starts on.
                var progress = new Progress<double>((progressValue) =>
                {
                    // Set first, so the hook's saving status at 100% is the one that stays.
                    StatusMessage = $"در حال دانلود... {progressValue:P0}";
                    DownloadProgress = progressValue;
                    ProgressText = $"{progressValue:P0}";
                });

                await _fileDownloader.DownloadFile(DownloadUrl, FileName, progress);

                StatusMessage = "دانلود با موفقیت کامل شد";
                
                await Shell.Current.DisplayAlert("دانلود موفق", "فایل در پوشه Downloads در حافظه داخلی ذخیره شد", "OK", FlowDirection.RightToLeft);
            }
            catch (Exception ex)
            {
                StatusMessage = "خطا در دانلود";
                await Shell.Current.DisplayAlert("خطا", "خطا در دانلود: " + ex.Message, "OK");
            }
            finally
            {
                IsDownloading = false;
                ShouldDownload = false;
            }
        }

        /// <summary>
        /// Runs after DownloadProgress changes to a new value, including the direct sets above. For
        /// example, 0.42 shows as about 42 percent, and 1 or more switches the status to saving.
        /// </summary>
        partial void OnDownloadProgressChanged(double value)
        {
            ProgressText = $"{value:P0}";

            if (value >= 1)
                StatusMessage = "در حال ذخیره فایل...";
        }
    }
}
