/*
 * Loads and opens the files attached to one button. Navigation sets ButtonId through the query
 * property, and its setter starts GetFiles. GetFiles fetches the list, lowercases each extension,
 * picks an icon and gives each entry a command bound to RunFile. RunFile chooses a viewer, player
 * or downloader page by extension and passes it a GetFile URL built from the root address and the
 * file id. The exception is .m3u8 streams, whose address is first fetched from the service.
 * IsRunning is true while the list loads.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Services;
using System.Collections.ObjectModel;
using System.Text.Json;
using Utility;

namespace RalteRex.ViewModels
{
    [QueryProperty(nameof(ButtonId), nameof(ButtonId))]
    public partial class FilePageViewModel : BaseViewModel
    {
        private Guid _buttonId;

        private readonly GetService _getService;

        private readonly IAlertService _alertService;


        [ObservableProperty]
        private ObservableCollection<File> _files = new();

        [ObservableProperty]
        private bool _isRunning;


        /// <summary>
        /// postService is only handed on to the base class here.
        /// </summary>
        public FilePageViewModel(GetService getService, PostService postService, IAlertService alertService) : base(getService, postService)
        {
            _getService = getService;
            _alertService = alertService;
        }

        public Guid ButtonId
        {
            get => _buttonId;

            set
            {
                _buttonId = value;
                OnPropertyChanged(nameof(ButtonId));
                // Every assignment starts a new fetch, even one that repeats the same id. The call
                // is not awaited, so the setter returns before the list arrives.
                GetFiles();
            }
        }

        private async void GetFiles()
        {
            IsRunning = true;

            var response = await _getService.ButtonGetAsync(ButtonId.ToString(), string.Empty);

            var resultStatus = response.Result;

            var resultData = response.Data;

            // On any other status the current Files collection stays as it is and no alert is
            // shown.
            if (resultStatus == 200)
            {
                var list = JsonSerializer.Deserialize<List<File>>(resultData);

                foreach (var item in list)
                {
                    item.RunFileCommand = new Command<File>(RunFile);
                    // Lowercasing here lets both the icon switch and RunFile compare against
                    // lowercase literals, so ".JPG" matches ".jpg".
                    item.Extension = item.Extension.ToLower();
                    // Example: ".mp4" matches no case and gets the default new_logo.png.
                    item.ImageName = item.Extension switch
                    {
                        ".png" or ".jpg" => "image.png",
                        ".pdf" => "document.png",
                        ".mp3" => "music.png",
                        ".m3u8" => "video.png",
                        ".rar" or ".zip" => "archive.png",
                        _ => "new_logo.png"
                    };
                }

                // The whole collection is replaced, so the generated Files property raises a
                // single change notification for the new list.
                Files = new(list);
            }

            // Reached after both a successful and a failed status, so the busy flag is always
            // cleared once the request returns.
            IsRunning = false;
        }

        private async void RunFile(File selectedFile)
        {
            // A stream's playable address comes from the service, while every other type uses the
            // fixed GetFile URL.
            if (selectedFile.Extension == ".m3u8")
            {
                var result = await _getService.FileMediaGetAsync(selectedFile.Id.ToString());
                if (result.Result != 200)
                {
                    // Shows the message of the first error, or a null message when the error list
                    // is empty.
                    await _alertService.ShowAlertAsync("خطا", result.Errors.FirstOrDefault()?.Message, "OK");
                    return;
                }

                var mediaAddress = result.Data;

                await Shell.Current.GoToAsync("MediaPlayerPage", true,
                    new Dictionary<string, object>()
                    {
                        ["MediaAddress"] = mediaAddress
                    });
            }
            else if (selectedFile.Extension == ".mp3")
            {
                var mediaAddress = Urls.ROOT_URL + $"/Api/V1/File/GetFile?FileId={selectedFile.Id}";

                await Shell.Current.GoToAsync("MediaPlayerPage", true,
                    new Dictionary<string, object>()
                    {
                        ["MediaAddress"] = mediaAddress
                    });
            }
            else if (selectedFile.Extension == ".jpg" || selectedFile.Extension == ".png")
            {
                var imageAddress = Urls.ROOT_URL + $"/Api/V1/File/GetFile?FileId={selectedFile.Id}";

                await Shell.Current.GoToAsync("ImageViewerPage", true,
                    new Dictionary<string, object>()
                    {
                        ["ImageAddress"] = imageAddress,
                        ["ImageName"] = selectedFile.FileName
                    });
            }
            else if (selectedFile.Extension == ".pdf")
            {
                var fileAddress = Urls.ROOT_URL + $"/Api/V1/File/GetFile?FileId={selectedFile.Id}";

                await Shell.Current.GoToAsync("PdfViewerPage", true,
                    new Dictionary<string, object>()
                    {
                        ["FileAddress"] = fileAddress,
                        ["FileName"] = selectedFile.FileName
                    });
            }
            else if (selectedFile.Extension == ".zip" || selectedFile.Extension == ".rar")
            {
                var downloadUrl = Urls.ROOT_URL + $"/Api/V1/File/GetFile?FileId={selectedFile.Id}";

                // The downloader gets the name with its extension appended, while the image and
                // PDF viewers get FileName alone.
                await Shell.Current.GoToAsync("FileDownloaderPage", true,
                    new Dictionary<string, object>()
                    {
                        ["DownloadUrl"] = downloadUrl,
                        ["FileName"] = selectedFile.FileName + selectedFile.Extension
                    });
            }
            else
            {
                // Reached by every extension that has no page above, which are the same ones that
                // get the default icon.
                await _alertService.ShowAlertAsync("نامعتبر", "این فایل در این نسخه از نرم افزار پشتیبانی نمیشود", "OK");
            }
        }

    }
}
