/*
 * Sets up MainPage with its view model and builds a DataTemplate for pack cards. The constructor
 * binds the view model and sizes the indicator to the carousel's items. CreatePackItemTemplate
 * returns a template whose factory runs once per displayed item and builds a four-row card bound
 * to that item. The rows are the image with discount badge, the title, the price or free tag
 * sharing one row, and the pack and student counts. Tapping a card runs the item's
 * PackageSelectedCommand with the item.
 */
using System.Security.Cryptography;
using System.Text.Json;
using RalteRex.ViewModels;
using RalteRex.Views;

namespace RalteRex
{
    public partial class MainPage : ContentPage
    {
        private bool _isPersistent = false;
        private bool _isPageLoaded = false;
        private int _currentPage = 1;
        private bool _hasNextPage = true;
        private bool _autoLoadMoreOnScroll = false;
        private bool _isDownloadUrl = false;


        public MainPage(MainPageViewModel vm)
        {
            // Must run first so carouselView and indicatorView exist before they are used below.
            InitializeComponent();
            BindingContext = vm;
            // The count is read once here. Cast throws if any item isn't a sliderImage, and later
            // changes to ItemsSource do not update the indicator.
            indicatorView.Count = carouselView.ItemsSource.Cast<sliderImage>().Count();
        }

        private DataTemplate CreatePackItemTemplate()
        {
            // The factory lambda runs for each item the view realizes, so every card gets its own
            // controls and bindings; nothing is shared between cards.
            return new DataTemplate(() =>
            {
                var cardFrame = new Frame
                {
                    CornerRadius = 12,
                    Padding = new Thickness(0),
                    HasShadow = true,
                    Margin = new Thickness(8)
                };
                // White under the light theme and dark gray under the dark theme, switching when
                // the app theme changes.
                cardFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#2A2A2A"));

                var cardGrid = new Grid();
                var tapGesture = new TapGestureRecognizer();
                // The item is the binding context, so PackageSelectedCommand must be a property of
                // the item, and "." passes the item itself as the parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PackageSelectedCommand"));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cardGrid.GestureRecognizers.Add(tapGesture);
                // The four Auto rows size to their content: image, title, price or free tag, and
                // counters.
                cardGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                cardGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                cardGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                cardGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

                // Picture with discount badge
                var imageGrid = new Grid();
                Grid.SetRow(imageGrid, 0);

                var packImage = new Image { Aspect = Aspect.AspectFit };
                packImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));
                imageGrid.Children.Add(packImage);

                // The badge shares imageGrid's single cell with the image and aligns Start/Start,
                // so it overlays the image's top leading corner with a 6-unit margin.
                var discountFrame = new Frame
                {
                    BackgroundColor = Color.FromArgb("#FF6A49"),
                    BorderColor = Colors.Transparent,
                    Padding = new Thickness(4, 2),
                    CornerRadius = 8,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(6)
                };
                discountFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDiscount"));

                var discountLabel = new Label
                {
                    TextColor = Colors.White,
                    FontSize = 12
                };
                // A DiscountPercent of 15 shows as "15%".
                discountLabel.SetBinding(Label.TextProperty, new Binding("DiscountPercent", stringFormat: "{0}%"));
                discountFrame.Content = discountLabel;
                imageGrid.Children.Add(discountFrame);
                cardGrid.Children.Add(imageGrid);

                // Title
                var titleLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    Margin = new Thickness(8, 6, 8, 0),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // TailTruncation keeps long titles on one line, ending in an ellipsis.
                Grid.SetRow(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
                cardGrid.Children.Add(titleLabel);

                // Price
                IValueConverter invertedBoolConverter = Resources.TryGetValue("InvertedBoolConverter", out var converter)
                    ? converter as IValueConverter
                    : Application.Current?.Resources["InvertedBoolConverter"] as IValueConverter;

                // The converter above is resolved each time a card is built, from the page's
                // resources first and the application's otherwise.
                var priceLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8,
                    Margin = new Thickness(8, 2, 8, 0)
                };
                Grid.SetRow(priceLayout, 2);
                // Paid packs show this row; the inverted IsFree makes its visibility the opposite
                // of freeLayout below.
                priceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFree", converter: invertedBoolConverter));

                var finalPriceLabel = new Label
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb("#0D6EFD")
                };
                // N0 adds group separators and drops decimals, so 1250000 shows as 1,250,000 under
                // a comma-grouping culture, followed by the literal suffix.
                finalPriceLabel.SetBinding(Label.TextProperty, new Binding("FinalPrice", stringFormat: "{0:N0} تومان"));
                priceLayout.Children.Add(finalPriceLabel);

                var priceLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Colors.Gray,
                    TextDecorations = TextDecorations.Strikethrough
                };
                priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:N0} تومان"));
                // The original price is struck through and shown only when HasDiscount is true,
                // beside the final price.
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDiscount"));
                priceLayout.Children.Add(priceLabel);
                cardGrid.Children.Add(priceLayout);

                // Free tag
                var freeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8,
                    Margin = new Thickness(8, 2, 8, 0)
                };
                // Also row 2, overlapping priceLayout. It is bound straight to IsFree, so free
                // packs show this tag instead of a price.
                Grid.SetRow(freeLayout, 2);
                freeLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFree"));

                var freeLabel = new Label
                {
                    Text = "رایگان",
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb("#0D6EFD")
                };
                freeLayout.Children.Add(freeLabel);
                cardGrid.Children.Add(freeLayout);

                // Counters
                var infoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(8, 4, 8, 8),
                    Spacing = 12
                };
                Grid.SetRow(infoLayout, 3);

                var packsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4
                };
                // The icons load from the named image files pack.png and students.png at 18 by 18.
                packsLayout.Children.Add(new Image
                {
                    Source = ImageSource.FromFile("pack.png"),
                    WidthRequest = 18,
                    HeightRequest = 18
                });
                var packsLabel = new Label { FontSize = 12 };
                packsLabel.SetBinding(Label.TextProperty, new Binding("CoursePacksCount", stringFormat: "{0:N0} پکیج"));
                packsLayout.Children.Add(packsLabel);
                infoLayout.Children.Add(packsLayout);

                // A 2-unit-wide BoxView stretched to the row's height acts as the divider between
                // the two counters.
                infoLayout.Children.Add(new BoxView
                {
                    WidthRequest = 2,
                    Color = Colors.LightGray,
                    VerticalOptions = LayoutOptions.Fill
                });

                var studentsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4
                };
                studentsLayout.Children.Add(new Image
                {
                    Source = ImageSource.FromFile("students.png"),
                    WidthRequest = 18,
                    HeightRequest = 18
                });
                var studentsLabel = new Label { FontSize = 12 };
                // N0 groups the count, so 1500 students read 1,500 plus the suffix, with the
                // separator set by culture.
                studentsLabel.SetBinding(Label.TextProperty, new Binding("StudentCount", stringFormat: "{0:N0} دانش پذیر"));
                studentsLayout.Children.Add(studentsLabel);
                infoLayout.Children.Add(studentsLayout);
                cardGrid.Children.Add(infoLayout);

                cardFrame.Content = cardGrid;
                return cardFrame;
            });
        }
    }
}
