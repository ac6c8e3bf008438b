namespace RalteRex.Services
{
    public interface IFileDownloader
    {
        Task DownloadFile(string url, string fileName, IProgress<double> progress);
    }

    /// <summary>
    /// Downloads into the Downloads folder of the phone's storage, reporting progress from 0 to 1.
    /// A failing address throws.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {
        readonly HttpClient _httpClient;

        public FileDownloader(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public static string DownloadsFolder => Path.Combine(FileSystem.AppDataDirectory, "Downloads");

        public async Task DownloadFile(string url, string fileName, IProgress<double> progress)
        {
            using var response = await _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            var total = response.Content.Headers.ContentLength ?? -1L;

            Directory.CreateDirectory(DownloadsFolder);
            using var source = await response.Content.ReadAsStreamAsync();
            using var target = System.IO.File.Create(Path.Combine(DownloadsFolder, fileName));
            var buffer = new byte[81920];
            long received = 0;
            int read;
            while ((read = await source.ReadAsync(buffer)) > 0)
            {
                await target.WriteAsync(buffer.AsMemory(0, read));
                received += read;
                if (total > 0)
                    progress?.Report((double)received / total);
            }
            progress?.Report(1);
            // Progress<T> posts its reports to the caller's context: let them run before the caller
            // continues, so its own status after the download is not overwritten by them.
            await Task.Yield();
        }
    }
}
