/*
 * Holds one node of a package's button tree as the server sends it and the demo screen shows it:
 * display settings plus the ids and flags that decide what selecting it does. Only
 * OnButtonSelectedCommand raises a change notification, so changing the other properties after the
 * view has bound them does not refresh it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;

namespace RalteRex.ViewModels
{
    public class Button : ObservableObject
    {
        private ICommand _onButtonSelectedCommand;

        /// <summary>
        /// Filled in by DemoScreenPageViewModel after each load with a command that calls its
        /// OnButtonSelected with the command parameter.
        /// </summary>
        public ICommand OnButtonSelectedCommand
        {
            get { return _onButtonSelectedCommand; }
            set { SetProperty(ref _onButtonSelectedCommand, value); }
        }

        public Guid Id { get; set; }
        public Guid PackId { get; set; }

        //نام دکمه
        public string Name { get; set; }

        //توضیحات دکمه
        public string Description { get; set; }

        //رنگ پس زمینه دکمه
        public string BackgroundColor { get; set; }
        //رنگ متن دکمه
        public string ForegroundColor { get; set; }

        //فونت دکمه
        public string FontFamily { get; set; }

        //حاشیه دکمه
        public string Margin { get; set; }
        public string RowColumn { get; set; }
        //سایز متن دکمه
        public double FontSize { get; set; }
        //آیا دیده شود؟
        public bool Visibility { get; set; }
        //آیا فعال باشد
        public bool IsEnabled { get; set; }

        //چرخش
        public int Rotation { get; set; }
        //رنگ حاشیه برای دکمه
        public string BorderBrush { get; set; }

        //رنگ زمینه ویژگی 
        public string PageBgColor { get; set; }
        //استایل دلخواه
        public string StyleName { get; set; }

        //تنظیم صدا برای دکمه
        public bool HasVoice { get; set; }
        public string VoiceName { get; set; }

        //خمیدگی دکمه
        public string CornerRadius { get; set; }
        public int BorderThikness { get; set; }
        public int Ordering { get; set; }

        #region تنظیم تصویر برای پس زمینه دکمه 
        /// <summary>
        /// Replaced after deserialization: the pack image URL plus ButtonImageLogo when
        /// ButtonHasLogo is true, otherwise the page's PackageImage.
        /// </summary>
        public string BackgroundImageName { get; set; }
        public int RecordVersion { get; set; }
        public bool IsPublic { get; set; }
        /// <summary>
        /// When true, selecting a public button opens FilePage with its Id; when false, its Id
        /// becomes the level loaded next.
        /// </summary>
        public bool IsLeaf { get; set; }
        public Guid? ParentButtonId { get; set; }
        /// <summary>
        /// Copied into the view model's ParentButtonId when this button is opened, and that id is
        /// the level that back returns to.
        /// </summary>
        public Guid? PParentButtonId { get; set; }
        public bool IsDeleted { get; set; }
        public bool ButtonHasLogo { get; set; }
        public string? ButtonImageLogo { get; set; }
        #endregion
    }

}
