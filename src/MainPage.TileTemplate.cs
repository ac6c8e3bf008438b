/*
 * Provides a static DataTemplate for tiles. Each item gets a centered stack holding a rounded
 * 70-unit icon frame and a small wrapped title, both bound to TileItem properties. Taps on the
 * stack or the frame run the item's TileSelectedCommand with the item as parameter.
 */
using RalteRex.ViewModels;
using Microsoft.Maui.Controls.Xaml;

namespace RalteRex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private static DataTemplate CreateTileTemplate()
        {
            return new DataTemplate(() =>
            {
                var tileLayout = new VerticalStackLayout
                {
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Each element gets a new recognizer from CreateTileTap; the frame below gets its
                // own.
                tileLayout.GestureRecognizers.Add(CreateTileTap());

                // Padding of 10 on each side leaves 50 of the frame's 70 units for the 40-unit
                // icon.
                var iconFrame = new Frame
                {
                    WidthRequest = 70,
                    HeightRequest = 70,
                    CornerRadius = 16,
                    Padding = new Thickness(10),
                    BorderColor = Colors.Transparent,
                    BackgroundColor = Color.FromRgb(222, 228, 254),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                iconFrame.GestureRecognizers.Add(CreateTileTap());

                var icon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 40,
                    HeightRequest = 40
                };
                // nameof yields the path "Icon", so renaming the TileItem property updates the
                // binding too.
                icon.SetBinding(Image.SourceProperty, nameof(TileItem.Icon));
                iconFrame.Content = icon;
                tileLayout.Children.Add(iconFrame);

                var title = new Label
                {
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                title.SetBinding(Label.TextProperty, nameof(TileItem.Title));
                // As a dynamic resource, the color follows PrimaryTextColor if that resource is
                // replaced at run time.
                title.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                tileLayout.Children.Add(title);

                return tileLayout;
            });
        }

        private static TapGestureRecognizer CreateTileTap()
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TileItem.TileSelectedCommand));
            // "." binds the item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            return tap;
        }
    }
}
