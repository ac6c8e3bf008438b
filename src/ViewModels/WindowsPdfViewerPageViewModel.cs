namespace RalteRex.ViewModels
{
    /// <summary>
    /// Backs both PDF pages (PdfViewerPage, WindowsPdfViewerPage). FilePageViewModel passes the
    /// file's GetFile address and name; the PDF is downloaded into the cache folder and the viewer
    /// is given that local file.
    /// </summary>
    [QueryProperty(nameof(FileAddress), nameof(FileAddress))]
    [QueryProperty(nameof(FileName), nameof(FileName))]
    public partial class WindowsPdfViewerPageViewModel : BaseViewModel
    {
        private readonly HttpClient _httpClient;

        [ObservableProperty]
        private string _fileAddress;

        [ObservableProperty]
        private string _fileName;

        /// <summary>
        /// The downloaded file; empty until the download completes.
        /// </summary>
        [ObservableProperty]
        private string _localDecryptedPath;

        [ObservableProperty]
        private bool _isHorizontal;

        [ObservableProperty]
        private float _maxZoom = 4;

        /// <summary>
        /// The watermark, read once when this view model is built, as in the other viewers.
        /// </summary>
        [ObservableProperty]
        private string _phoneNumber = SharedPreference.GetValue(SharedKeys.PhoneNumber.ToString());

        public WindowsPdfViewerPageViewModel(GetService getService, PostService postService, HttpClient httpClient) : base(getService, postService)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Shell sets FileAddress from the query, so the download starts here.
        /// </summary>
        partial void OnFileAddressChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                LoadPdf(value);
            }
        }

        private async void LoadPdf(string fileAddress)
        {
            try
            {
                // One cache file per address, so opening the same PDF again overwrites it.
                var localPath = Path.Combine(FileSystem.CacheDirectory, Hashing.GetMD5(fileAddress) + ".pdf");
                var partPath = localPath + ".part";

                using (var response = await _httpClient.GetAsync(fileAddress, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();

                    Directory.CreateDirectory(FileSystem.CacheDirectory);
                    using var source = await response.Content.ReadAsStreamAsync();
                    using var target = System.IO.File.Create(partPath);
                    await source.CopyToAsync(target);
                }

                // Moved into place only when complete, so the viewer never gets half a file.
                System.IO.File.Move(partPath, localPath, true);

                LocalDecryptedPath = localPath;
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("خطا", "خطا در دریافت فایل: " + ex.Message, "OK");
            }
        }
    }
}
