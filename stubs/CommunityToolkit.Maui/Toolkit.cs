// Stand-in for CommunityToolkit.Maui, which NuGet does not serve here: only the types the app's
// XAML and code use, mapped to the toolkit's XAML namespace.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>Turns true into false and false into true, both ways.</summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>Stand-in: keeps the tint colour; no renderer here draws the icon.</summary>
    public class IconTintColorBehavior : Behavior<View>
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}

namespace CommunityToolkit.Maui.Views
{
    /// <summary>
    /// Stand-in for the media player: no playback device exists here, so it keeps what it was
    /// given to play and whether it is playing, which the phone's screen shows.
    /// </summary>
    public class MediaElement : View, IDisposable
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(MediaElement));
        public static readonly BindableProperty ShouldAutoPlayProperty =
            BindableProperty.Create(nameof(ShouldAutoPlay), typeof(bool), typeof(MediaElement), false);
        public static readonly BindableProperty ShouldLoopPlaybackProperty =
            BindableProperty.Create(nameof(ShouldLoopPlayback), typeof(bool), typeof(MediaElement), false);
        public static readonly BindableProperty ShouldShowPlaybackControlsProperty =
            BindableProperty.Create(nameof(ShouldShowPlaybackControls), typeof(bool), typeof(MediaElement), true);
        public static readonly BindableProperty ShouldKeepScreenOnProperty =
            BindableProperty.Create(nameof(ShouldKeepScreenOn), typeof(bool), typeof(MediaElement), false);

        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool ShouldAutoPlay { get => (bool)GetValue(ShouldAutoPlayProperty); set => SetValue(ShouldAutoPlayProperty, value); }
        public bool ShouldLoopPlayback { get => (bool)GetValue(ShouldLoopPlaybackProperty); set => SetValue(ShouldLoopPlaybackProperty, value); }
        public bool ShouldShowPlaybackControls { get => (bool)GetValue(ShouldShowPlaybackControlsProperty); set => SetValue(ShouldShowPlaybackControlsProperty, value); }
        public bool ShouldKeepScreenOn { get => (bool)GetValue(ShouldKeepScreenOnProperty); set => SetValue(ShouldKeepScreenOnProperty, value); }

        /// <summary>Playing once a source is set with auto-play, until Stop.</summary>
        public bool IsPlaying => ShouldAutoPlay && !string.IsNullOrEmpty(Source) && !stopped;

        bool stopped;

        public void Stop() => stopped = true;

        public void Dispose() => stopped = true;
    }
}
