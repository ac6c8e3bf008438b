/*
 * Builds the home page in code: a header, an image carousel with its indicator, a welcome note, a
 * tile grid, two package grids and a horizontal blog list, stacked in one scroll view. Each list
 * and button gets its items and commands through string binding paths resolved against the page's
 * BindingContext, so names such as "SliderImages" must match its properties. Package grids use 3
 * columns on desktop, 2 on tablet and 1 elsewhere. CreateBlogPostView builds the view for each
 * blog item.
 */
using RalteRex.Services;
using RalteRex.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using Button = Microsoft.Maui.Controls.Button;

namespace RalteRex;

public partial class MainPage : ContentPage
{
    private CarouselView carouselView;
    private IndicatorView indicatorView;

    /// <summary>
    /// MemberNotNull tells nullable analysis that both fields are set once this method returns, so
    /// callers may use them without null checks.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(carouselView), nameof(indicatorView))]
    private void InitializeComponent()
    {
        var accentColor = Color.FromArgb("#0D6EFD");
        int packageSpan = DeviceInfo.Idiom == DeviceIdiom.Desktop ? 3 : DeviceInfo.Idiom == DeviceIdiom.Tablet ? 2 : 1;

        Title = "RalteRex";

        var mainLayout = new VerticalStackLayout
        {
            Spacing = 15,
            Padding = new Thickness(10)
        };

        // Header with app name, notifications and search
        var headerLayout = new HorizontalStackLayout
        {
            Spacing = 10,
            FlowDirection = FlowDirection.RightToLeft
        };
        headerLayout.Children.Add(new Label
        {
            Text = "کارترابلشوت",
            FlowDirection = FlowDirection.RightToLeft,
            FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            TextColor = accentColor
        });

        var notificationsButton = new ImageButton
        {
            Source = ImageSource.FromFile("notif.png"),
            HorizontalOptions = LayoutOptions.Start,
            BackgroundColor = Colors.Transparent,
            WidthRequest = 30,
            Margin = new Thickness(160, 0, 0, 0),
            HeightRequest = 30
        };
        notificationsButton.SetBinding(ImageButton.CommandProperty, "GotoNotificationsCommand");
        headerLayout.Children.Add(notificationsButton);

        var searchButton = new ImageButton
        {
            Source = ImageSource.FromFile("search.png"),
            HorizontalOptions = LayoutOptions.Start,
            BackgroundColor = Colors.Transparent,
            WidthRequest = 30,
            HeightRequest = 30
        };
        searchButton.SetBinding(ImageButton.CommandProperty, "GotoSearchCommand");
        headerLayout.Children.Add(searchButton);
        mainLayout.Children.Add(headerLayout);

        // Slider
        var sliderFrame = new Frame
        {
            CornerRadius = 15f,
            BackgroundColor = Colors.Transparent,
            BorderColor = Colors.Transparent,
            HasShadow = true,
            Padding = new Thickness(0),
            HeightRequest = 200,
            WidthRequest = 355,
            HorizontalOptions = LayoutOptions.Center
        };

        carouselView = new CarouselView
        {
            StyleId = "carouselView",
            IsScrollAnimated = true,
            IsBounceEnabled = false,
            Loop = true,
            ItemTemplate = new DataTemplate(LoadDataTemplate)
        };
        carouselView.SetBinding(ItemsView.ItemsSourceProperty, "SliderImages");
        sliderFrame.Content = carouselView;
        mainLayout.Children.Add(sliderFrame);

        indicatorView = new IndicatorView
        {
            StyleId = "indicatorView",
            Margin = new Thickness(0, 10, 0, 0),
            HorizontalOptions = LayoutOptions.Center,
            IndicatorColor = Colors.LightGray,
            IndicatorsShape = IndicatorShape.Circle,
            SelectedIndicatorColor = accentColor
        };
        carouselView.IndicatorView = indicatorView;
        mainLayout.Children.Add(indicatorView);

        // Welcome note
        var welcomeFrame = new Frame
        {
            BackgroundColor = Color.FromArgb("#DEE4FE"),
            BorderColor = accentColor,
            CornerRadius = 10f,
            HasShadow = true,
            Padding = new Thickness(15),
            Content = new Label
            {
                Text = "با پکیج\u200Cهای آموزشی ما، یادگیری آسان\u200Cتر از همیشه است!",
                TextColor = Colors.Black,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                FlowDirection = FlowDirection.RightToLeft
            }
        };
        mainLayout.Children.Add(welcomeFrame);

        // Tiles
        var tilesView = new CollectionView
        {
            SelectionMode = SelectionMode.None,
            FlowDirection = FlowDirection.LeftToRight,
            Margin = new Thickness(10),
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 4,
                HorizontalItemSpacing = 10,
                VerticalItemSpacing = 10
            },
            ItemTemplate = CreateTileTemplate()
        };
        tilesView.SetBinding(ItemsView.ItemsSourceProperty, "Tiles");
        mainLayout.Children.Add(new ScrollView { Content = tilesView });

        // Packages
        var packagesLayout = new VerticalStackLayout
        {
            Spacing = 20,
            Padding = new Thickness(10),
            FlowDirection = FlowDirection.RightToLeft
        };

        var discountHeader = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            Margin = new Thickness(0, 5, 0, 0)
        };
        discountHeader.Children.Add(new Label
        {
            Text = "دوره\u200C\u200Cهای با تخفیف",
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            TextColor = accentColor,
            VerticalOptions = LayoutOptions.Center
        });
        var showAllDiscountButton = new Button
        {
            Text = "مشاهده همه",
            BackgroundColor = Colors.Transparent,
            TextColor = accentColor,
            FontSize = 13,
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.End
        };
        showAllDiscountButton.SetBinding(Button.CommandProperty, "ShowAllDiscountCommand");
        discountHeader.Add(showAllDiscountButton, 1);
        packagesLayout.Children.Add(discountHeader);

        var discountPackagesView = new CollectionView
        {
            FlowDirection = FlowDirection.RightToLeft,
            Margin = new Thickness(0, 5, 0, 10),
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = packageSpan,
                HorizontalItemSpacing = 20,
                VerticalItemSpacing = 20
            },
            ItemTemplate = CreatePackItemTemplate(),
            EmptyView = new ActivityIndicator
            {
                Color = Colors.Orange,
                IsRunning = true,
                IsVisible = true
            }
        };
        discountPackagesView.SetBinding(ItemsView.ItemsSourceProperty, "DiscountPackages");
        packagesLayout.Children.Add(discountPackagesView);

        var newHeader = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            Margin = new Thickness(0, 15, 0, 0)
        };
        newHeader.Children.Add(new Label
        {
            Text = "جدید\u200Cترین دوره\u200Cها",
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            TextColor = accentColor,
            VerticalOptions = LayoutOptions.Center
        });
        var showAllNewButton = new Button
        {
            Text = "مشاهده همه",
            BackgroundColor = Colors.Transparent,
            TextColor = accentColor,
            FontSize = 13,
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.End
        };
        showAllNewButton.SetBinding(Button.CommandProperty, "ShowAllNewCommand");
        newHeader.Add(showAllNewButton, 1);
        packagesLayout.Children.Add(newHeader);

        var newPackagesView = new CollectionView
        {
            FlowDirection = FlowDirection.RightToLeft,
            Margin = new Thickness(0, 5, 0, 10),
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = packageSpan,
                HorizontalItemSpacing = 20,
                VerticalItemSpacing = 20
            },
            ItemTemplate = CreatePackTemplate(),
            EmptyView = new ActivityIndicator
            {
                Color = Colors.Orange,
                IsRunning = true,
                IsVisible = true
            }
        };
        newPackagesView.SetBinding(ItemsView.ItemsSourceProperty, "NewPackages");
        packagesLayout.Children.Add(newPackagesView);
        mainLayout.Children.Add(packagesLayout);

        // Blog posts
        var blogLayout = new VerticalStackLayout
        {
            Padding = new Thickness(16),
            Spacing = 16
        };

        var blogHeader = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Center
        };
        var blogTitle = new Label
        {
            Text = "پربازدیدترین مطالب",
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };
        blogTitle.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
        blogHeader.Children.Add(blogTitle);

        var showAllBlogPostsButton = new Button
        {
            Text = "مشاهده همه",
            FontSize = 14,
            BackgroundColor = Colors.Transparent,
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center
        };
        showAllBlogPostsButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
        showAllBlogPostsButton.SetBinding(Button.CommandProperty, "ShowAllBlogPostsCommand");
        blogHeader.Children.Add(showAllBlogPostsButton);
        blogLayout.Children.Add(blogHeader);

        var blogPostsView = new CollectionView
        {
            ItemsLayout = LinearItemsLayout.Horizontal,
            FlowDirection = FlowDirection.RightToLeft,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = new DataTemplate(CreateBlogPostView)
        };
        blogPostsView.SetBinding(ItemsView.ItemsSourceProperty, "BlogPosts");
        blogLayout.Children.Add(blogPostsView);
        mainLayout.Children.Add(blogLayout);

        Content = new ScrollView { Content = mainLayout };
    }

    /// <summary>
    /// The template calls this for each blog item, and the returned card takes that post as its
    /// BindingContext, so the paths below name post properties.
    /// </summary>
    private View CreateBlogPostView()
    {
        // The clip rectangles below hard-code 280x200, so a size change here must also change both
        // Rect values.
        var blogCard = new Grid
        {
            WidthRequest = 280,
            HeightRequest = 200,
            Margin = new Thickness(8)
        };

        var postTap = new TapGestureRecognizer();
        // The path resolves on the post item, not on the page context, and "." passes the post
        // itself as the parameter.
        postTap.SetBinding(TapGestureRecognizer.CommandProperty, "PostSelectedCommand");
        postTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        blogCard.GestureRecognizers.Add(postTap);

        // Cover with rounded corners
        var cover = new Image
        {
            Aspect = Aspect.AspectFill,
            Clip = new RoundRectangleGeometry { CornerRadius = new CornerRadius(16), Rect = new Rect(0, 0, 280, 200) }
        };
        cover.SetBinding(Image.SourceProperty, "Cover");
        blogCard.Children.Add(cover);

        // Translucent gradient over the cover
        blogCard.Children.Add(new BoxView
        {
            Background = new LinearGradientBrush(
                new GradientStopCollection
                {
                    new GradientStop(Color.FromArgb("#00000000"), 0.3f),
                    new GradientStop(Color.FromArgb("#80000000"), 1.0f)
                },
                new Point(0, 0),
                new Point(0, 1)),
            Clip = new RoundRectangleGeometry { CornerRadius = new CornerRadius(16), Rect = new Rect(0, 0, 280, 200) }
        });

        // Time and title
        var textLayout = new StackLayout
        {
            Padding = new Thickness(12),
            VerticalOptions = LayoutOptions.End,
            Spacing = 4
        };

        var timeLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 4
        };
        timeLayout.Children.Add(new Image
        {
            Source = ImageSource.FromFile("clock.png"),
            WidthRequest = 14,
            HeightRequest = 14
        });
        var timeLabel = new Label
        {
            FontSize = 12,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        timeLabel.SetBinding(Label.TextProperty, "Time");
        timeLayout.Children.Add(timeLabel);
        textLayout.Children.Add(timeLayout);

        var postTitle = new Label
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            TextColor = Colors.White,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 2
        };
        postTitle.SetBinding(Label.TextProperty, "PostTitle");
        textLayout.Children.Add(postTitle);
        // Grid children share one cell and later ones draw on top, so the text goes last to sit
        // over the cover and gradient.
        blogCard.Children.Add(textLayout);

        return blogCard;
    }
}
