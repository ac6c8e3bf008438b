/*
 * Holds one file entry deserialized from a JSON list, plus a command that the list page assigns so
 * each row can open its file. Only RunFileCommand raises change notifications; the other
 * properties are plain auto-properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;

namespace RalteRex.ViewModels
{
    public partial class File : ObservableObject
    {
        private ICommand _runFileCommand;

        public ICommand RunFileCommand
        {
            get => _runFileCommand;
            set => SetProperty(ref _runFileCommand, value);
        }

        public Guid Id { get; set; }
        public string Margin { get; set; }
        public int Ordering { get; set; }
        public string FileName { get; set; }
        public string TrackingCode { get; set; }
        public string ContentType { get; set; }
        public string Extension { get; set; }
        public int RecordVersion { get; set; }
        public Guid ButtonId { get; set; }
        public bool IsDeleted { get; set; }
        public string PageBgColor { get; set; }
        /// <summary>
        /// FilePageViewModel fills this from the lowercased Extension, so ".PDF" becomes ".pdf" and
        /// maps to document.png.
        /// </summary>
        public string ImageName { get; set; }
    }
}
