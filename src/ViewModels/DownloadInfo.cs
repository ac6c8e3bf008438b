/*
 * Plain data for one download: progress, busy flag, URL, file name and status text, with non-null
 * string defaults.
 */
namespace RalteRex.ViewModels
{
    public class DownloadInfo
    {
        public double Progress { get; set; }
        public bool IsDownloading { get; set; }
        public string Url { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string Status { get; set; } = "آماده برای دانلود";
    }
}
