/*
 * Builds a pack card template in code through a named factory, CreatePackCard, producing a
 * four-row card. The rows are the image and discount badge, the title, the paid price or free tag
 * in row 2, and the pack and student counts. The badge and price colors are shared static fields.
 * FindConverter resolves the inverted-bool converter from page or application resources.
 */
using RalteRex.ViewModels;

namespace RalteRex;

public partial class MainPage : ContentPage
{
	/// <summary>
	/// Static and read-only, so one Color instance of each serves every card the page builds.
	/// </summary>
	private static readonly Color DiscountColor = Color.FromArgb("#FF6A49");
	private static readonly Color PriceColor = Color.FromArgb("#0D6EFD");

	/// <summary>
	/// The method group is the template's factory: CreatePackCard runs once for each item shown and
	/// returns fresh controls.
	/// </summary>
	private DataTemplate CreatePackTemplate() => new DataTemplate(CreatePackCard);

	private View CreatePackCard()
	{
		var card = new Frame
		{
			CornerRadius = 12,
			Padding = new Thickness(0),
			HasShadow = true,
			Margin = new Thickness(8)
		};
		card.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#2A2A2A"));

		var content = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			}
		};

		var tap = new TapGestureRecognizer();
		tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PackageSelectedCommand"));
		// The card's context is the pack item, so the command is read from the item, and the item
		// itself, via ".", is its parameter.
		tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		content.GestureRecognizers.Add(tap);

		// Image with discount badge
		var header = new Grid();
		Grid.SetRow(header, 0);

		var image = new Image { Aspect = Aspect.AspectFit };
		image.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));
		header.Children.Add(image);

		var discountLabel = new Label
		{
			TextColor = Colors.White,
			FontSize = 12
		};
		discountLabel.SetBinding(Label.TextProperty, new Binding("DiscountPercent", stringFormat: "{0}%"));

		// Start/Start in the header's single cell places the badge over the image's top leading
		// corner; it shows only while HasDiscount is true.
		var discountBadge = new Frame
		{
			BackgroundColor = DiscountColor,
			BorderColor = Colors.Transparent,
			Padding = new Thickness(4, 2),
			CornerRadius = 8,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Start,
			Margin = new Thickness(6),
			Content = discountLabel
		};
		discountBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDiscount"));
		header.Children.Add(discountBadge);

		content.Children.Add(header);

		// Title
		var title = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 14,
			Margin = new Thickness(8, 6, 8, 0),
			LineBreakMode = LineBreakMode.TailTruncation
		};
		Grid.SetRow(title, 1);
		title.SetBinding(Label.TextProperty, new Binding("Title"));
		title.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
		content.Children.Add(title);

		// Price for paid packages
		var pricePanel = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 8,
			Margin = new Thickness(8, 2, 8, 0)
		};
		Grid.SetRow(pricePanel, 2);
		// FindConverter runs per card. The inverted IsFree hides this panel for free packs, where
		// freePanel takes row 2 instead.
		pricePanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFree", converter: FindConverter("InvertedBoolConverter")));

		var finalPrice = new Label
		{
			FontSize = 13,
			FontAttributes = FontAttributes.Bold,
			TextColor = PriceColor
		};
		finalPrice.SetBinding(Label.TextProperty, new Binding("FinalPrice", stringFormat: "{0:N0} تومان"));
		pricePanel.Children.Add(finalPrice);

		var originalPrice = new Label
		{
			FontSize = 12,
			TextColor = Colors.Gray,
			TextDecorations = TextDecorations.Strikethrough
		};
		// N0 formatting inserts group separators and drops decimals, so 480000 reads 480,000 in a
		// comma-grouping culture, followed by the suffix.
		originalPrice.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:N0} تومان"));
		originalPrice.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDiscount"));
		pricePanel.Children.Add(originalPrice);

		content.Children.Add(pricePanel);

		// Free packages
		var freePanel = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 8,
			Margin = new Thickness(8, 2, 8, 0)
		};
		// Shares row 2 with pricePanel; its direct IsFree binding is the opposite of pricePanel's
		// inverted one.
		Grid.SetRow(freePanel, 2);
		freePanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFree"));
		freePanel.Children.Add(new Label
		{
			Text = "رایگان",
			FontSize = 13,
			FontAttributes = FontAttributes.Bold,
			TextColor = PriceColor
		});
		content.Children.Add(freePanel);

		// Statistics
		var statsPanel = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Margin = new Thickness(8, 4, 8, 8),
			Spacing = 12
		};
		Grid.SetRow(statsPanel, 3);

		var packsPanel = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 4
		};
		packsPanel.Children.Add(new Image
		{
			Source = ImageSource.FromFile("pack.png"),
			WidthRequest = 18,
			HeightRequest = 18
		});
		var packsCount = new Label { FontSize = 12 };
		packsCount.SetBinding(Label.TextProperty, new Binding("CoursePacksCount", stringFormat: "{0:N0} پکیج"));
		packsPanel.Children.Add(packsCount);
		statsPanel.Children.Add(packsPanel);

		// Two units wide and stretched to the panel's height, this box separates the two counters.
		statsPanel.Children.Add(new BoxView
		{
			WidthRequest = 2,
			Color = Colors.LightGray,
			VerticalOptions = LayoutOptions.Fill
		});

		var studentsPanel = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Spacing = 4
		};
		studentsPanel.Children.Add(new Image
		{
			Source = ImageSource.FromFile("students.png"),
			WidthRequest = 18,
			HeightRequest = 18
		});
		var studentsCount = new Label { FontSize = 12 };
		studentsCount.SetBinding(Label.TextProperty, new Binding("StudentCount", stringFormat: "{0:N0} دانش پذیر"));
		studentsPanel.Children.Add(studentsCount);
		statsPanel.Children.Add(studentsPanel);

		content.Children.Add(statsPanel);

		card.Content = content;
		return card;
	}

	private IValueConverter FindConverter(string key)
	{
		// Looks in the page's resources, then in the application's. The second TryGetValue reuses
		// value, and ?? false treats a missing Application.Current as not found.
		if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
			return value as IValueConverter;
		return null;
	}

}
