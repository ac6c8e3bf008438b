/*
 * Builds the course details page in code. It sets up page resources, then a scrolling stack bound
 * to Product's fields: title, slug, and a card with image, discount badge, price or free tag, and
 * counts. Below come a hidden start button, the description, and a CollectionView of Packages
 * whose cards come from LoadDataTemplate. Its empty view shows a spinner while IsRunning and a
 * no-results message otherwise.
 */
using RalteRex.ViewModels;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Internals;
using Button = Microsoft.Maui.Controls.Button;

namespace RalteRex;

public partial class CourseDetailsPage : ContentPage
{
	private void InitializeComponent()
	{
		var priceColor = Color.FromArgb("#0D6EFD");

		var resources = new ResourceDictionary();
		Resources = resources;
		resources.Add("Primary", Color.FromArgb("#1E6DF2"));
		resources.Add("Accent", Color.FromArgb("#7BB7FF"));
		resources.Add("CardBackground", Color.FromArgb("#FFFFFF"));
		resources.Add("MutedText", Color.FromArgb("#6B7180"));
		resources.Add("PageBackground", Color.FromArgb("#F6F9FF"));

		var primaryButton = new Style(typeof(Button));
		primaryButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Primary") });
		primaryButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Colors.White });
		primaryButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 12 });
		primaryButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 52d });
		primaryButton.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
		resources.Add("PrimaryButton", primaryButton);

		var invertedBoolConverter = new InvertedBoolConverter();
		resources.Add("InvertedBoolConverter", invertedBoolConverter);

		Title = "CourseDetailsPage";

		var content = new VerticalStackLayout
		{
			Padding = new Thickness(16),
			Spacing = 18
		};

		var titleLabel = new Label
		{
			FontSize = 24,
			FontAttributes = FontAttributes.Bold,
			HorizontalTextAlignment = TextAlignment.Center
		};
		titleLabel.SetBinding(Label.TextProperty, new Binding("Product.Title"));
		titleLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		content.Children.Add(titleLabel);

		var slugLabel = new Label
		{
			FontSize = 14,
			LineBreakMode = LineBreakMode.WordWrap,
			HorizontalTextAlignment = TextAlignment.Center
		};
		slugLabel.SetBinding(Label.TextProperty, new Binding("Product.Slug"));
		slugLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		content.Children.Add(slugLabel);

		var card = new Frame
		{
			CornerRadius = 12,
			FlowDirection = FlowDirection.RightToLeft,
			Padding = new Thickness(0),
			HasShadow = false,
			Margin = new Thickness(8)
		};
		card.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#2A2A2A"));

		var cardGrid = new Grid
		{
			MaximumWidthRequest = 600,
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			}
		};

		var imageGrid = new Grid();
		Grid.SetRow(imageGrid, 0);

		var courseImage = new Image { Aspect = Aspect.AspectFit };
		courseImage.SetBinding(Image.SourceProperty, new Binding("Product.ImageUrl"));
		imageGrid.Children.Add(courseImage);

		var discountBadge = new Frame
		{
			BackgroundColor = Color.FromArgb("#FF6A49"),
			BorderColor = Colors.Transparent,
			Padding = new Thickness(4, 2),
			CornerRadius = 8,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Start,
			Margin = new Thickness(6)
		};
		discountBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("Product.HasDiscount"));

		var discountLabel = new Label
		{
			TextColor = Colors.White,
			FontSize = 12
		};
		discountLabel.SetBinding(Label.TextProperty, new Binding("Product.DiscountPercent", stringFormat: "{0}%"));
		discountBadge.Content = discountLabel;
		imageGrid.Children.Add(discountBadge);
		cardGrid.Children.Add(imageGrid);

		var priceLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 8,
			Margin = new Thickness(8, 2, 8, 0)
		};
		Grid.SetRow(priceLayout, 2);
		priceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Product.IsFree", converter: invertedBoolConverter));

		var finalPriceLabel = new Label
		{
			FontSize = 13,
			FontAttributes = FontAttributes.Bold,
			TextColor = priceColor
		};
		finalPriceLabel.SetBinding(Label.TextProperty, new Binding("Product.FinalPrice", stringFormat: "{0:N0} تومان"));
		priceLayout.Children.Add(finalPriceLabel);

		var priceLabel = new Label
		{
			FontSize = 12,
			TextColor = Colors.Gray,
			TextDecorations = TextDecorations.Strikethrough
		};
		priceLabel.SetBinding(Label.TextProperty, new Binding("Product.Price", stringFormat: "{0:N0} تومان"));
		priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Product.HasDiscount"));
		priceLayout.Children.Add(priceLabel);
		cardGrid.Children.Add(priceLayout);

		var freeLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 8,
			Margin = new Thickness(8, 2, 8, 0)
		};
		Grid.SetRow(freeLayout, 2);
		freeLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Product.IsFree"));
		freeLayout.Children.Add(new Label
		{
			Text = "رایگان",
			FontSize = 13,
			FontAttributes = FontAttributes.Bold,
			TextColor = priceColor
		});
		cardGrid.Children.Add(freeLayout);

		var statsLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Margin = new Thickness(8, 4, 8, 8),
			Spacing = 12
		};
		Grid.SetRow(statsLayout, 3);

		var packsLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 4
		};
		packsLayout.Children.Add(new Image
		{
			Source = ImageSource.FromFile("pack.png"),
			WidthRequest = 18,
			HeightRequest = 18
		});
		var packsLabel = new Label { FontSize = 12 };
		packsLabel.SetBinding(Label.TextProperty, new Binding("Product.CoursePacksCount", stringFormat: "{0:N0} پکیج"));
		packsLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		packsLayout.Children.Add(packsLabel);
		statsLayout.Children.Add(packsLayout);

		statsLayout.Children.Add(new BoxView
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
		studentsLabel.SetBinding(Label.TextProperty, new Binding("Product.StudentCount", stringFormat: "{0:N0} دانش پذیر"));
		studentsLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		studentsLayout.Children.Add(studentsLabel);
		statsLayout.Children.Add(studentsLayout);

		cardGrid.Children.Add(statsLayout);
		card.Content = cardGrid;
		content.Children.Add(card);

		content.Children.Add(new Button
		{
			Text = "شروع کنید ←",
			Style = primaryButton,
			IsVisible = false
		});

		var descriptionLabel = new Label
		{
			FlowDirection = FlowDirection.RightToLeft,
			LineBreakMode = LineBreakMode.WordWrap,
			FontSize = 14
		};
		descriptionLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		descriptionLabel.SetBinding(Label.TextProperty, new Binding("Product.Description"));
		content.Children.Add(descriptionLabel);

		content.Children.Add(new Label
		{
			Text = "پکیج\u200Cهای موجود در این دوره آموزشی",
			FontSize = 20,
			FontAttributes = FontAttributes.Bold,
			HorizontalTextAlignment = TextAlignment.Center
		});

		var packagesView = new CollectionView
		{
			FlowDirection = FlowDirection.RightToLeft,
			Margin = new Thickness(0, 2, 0, 10),
			SelectionMode = SelectionMode.None,
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				Span = DeviceInfo.Idiom == DeviceIdiom.Desktop ? 2 : 1
			},
			ItemTemplate = new DataTemplate(LoadDataTemplate)
		};
		packagesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Packages", BindingMode.TwoWay));

		var emptyView = new VerticalStackLayout
		{
			HorizontalOptions = LayoutOptions.Center,
			Padding = new Thickness(20)
		};

		var loadingIndicator = new ActivityIndicator { Color = priceColor };
		loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsRunning"));
		loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRunning"));
		emptyView.Children.Add(loadingIndicator);

		var emptyLabel = new Label { Text = "موردی یافت نشد" };
		emptyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRunning", converter: invertedBoolConverter));
		emptyLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
		emptyView.Children.Add(emptyLabel);

		packagesView.EmptyView = emptyView;
		content.Children.Add(packagesView);

		Content = new ScrollView { Content = content };
	}

	private View LoadDataTemplate()
	{
		var card = new Frame
		{
			CornerRadius = 12,
			Padding = new Thickness(0),
			HasShadow = false,
			Margin = new Thickness(8)
		};
		card.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#2A2A2A"));

		var cardGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			}
		};

		var tap = new TapGestureRecognizer();
		// Each card's binding context is its package item, so the command is looked up on the
		// item, and "." passes the item itself as the parameter.
		tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PackageSelectedCommand"));
		tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		cardGrid.GestureRecognizers.Add(tap);

		var packageImage = new Image { Aspect = Aspect.AspectFit };
		Grid.SetRow(packageImage, 0);
		packageImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));
		cardGrid.Children.Add(packageImage);

		var nameLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 14,
			Margin = new Thickness(8, 6, 8, 8),
			LineBreakMode = LineBreakMode.TailTruncation
		};
		Grid.SetRow(nameLabel, 1);
		nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
		nameLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		cardGrid.Children.Add(nameLabel);

		card.Content = cardGrid;
		return card;
	}
}
