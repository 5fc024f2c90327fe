/*
 * Builds the cards page's list rows in code instead of XAML: a data template for a saved card, one
 * recent-order row, and a resource lookup that both use. Both rows share a four-column grid:
 * auto-width lead content, a 1-unit divider, star-width details and an auto-width trailing part.
 * Their commands bind to the nearest ancestor whose binding context is a MyCardsPageModel, and
 * pass the row's own item as the parameter.
 */
using ParentApp.Core.PageModels.Settings.Financial;
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Settings.Financial;

public partial class MyCardsPage : ContentPageBase
{
	private DataTemplate CreateCardTemplate()
	{
		// The factory lambda runs each time the template is realized, so every card row gets its
		// own controls and bindings.
		var loadDataTemplate = new DataTemplate(() =>
		{
			var cardImage = new Image
			{
				WidthRequest = 24,
				HeightRequest = 24,
				VerticalOptions = LayoutOptions.Center
			};
			// The converter from the page or app resources turns the CardType value into the image
			// source; if the lookup yields no converter, the raw value is bound.
			cardImage.SetBinding(Image.SourceProperty,
				new Binding("CardType", converter: FindResource("CardImageConverter") as IValueConverter));

			var separator = new BoxView();
			// Column 1 is fixed at width 1, so this BoxView fills it as a thin vertical divider.
			Grid.SetColumn(separator, 1);
			separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BlueGray600");

			var cardNumberLabel = new Label
			{
				FontSize = 14,
				FontFamily = FindResource("FontMedium") as string
			};
			// The bound value fills only the last group, so a CardNumber of 1234 shows as "****
			// **** **** 1234".
			cardNumberLabel.SetBinding(Label.TextProperty, new Binding(path: "CardNumber", stringFormat: "**** **** **** {0}"));
			cardNumberLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray700");

			var cardHolderLabel = new Label
			{
				FontSize = 10,
				FontFamily = FindResource("FontMedium") as string,
				VerticalOptions = LayoutOptions.Center
			};
			cardHolderLabel.SetBinding(Label.TextProperty, new Binding("CardHolderName"));
			cardHolderLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");

			var details = new StackLayout
			{
				Children =
				{
					cardNumberLabel,
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Children =
						{
							new Image
							{
								Source = ImageSource.FromFile("user_duatone_pb500.png")
							},
							cardHolderLabel
						}
					}
				}
			};
			Grid.SetColumn(details, 2);

			var deleteButton = new Button
			{
				BackgroundColor = Colors.Transparent
			};
			// The row's binding context is the card item, so the command is resolved on the
			// ancestor page model instead.
			deleteButton.SetBinding(Button.CommandProperty, new Binding(
				path: "PresentDeleteCardCommand",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext,
					typeof(MyCardsPageModel))));
			// The "." path passes the card item itself, telling the command which card to delete.
			deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));

			// Image and button share one cell; the transparent button is added last, so it lies on
			// top of the ellipsis image and takes the taps.
			var actions = new Grid
			{
				Children =
				{
					new Image
					{
						Source = ImageSource.FromFile("ellipsis_vertical_regular_bg500.png"),
						VerticalOptions = LayoutOptions.Center
					},
					deleteButton
				}
			};
			Grid.SetColumn(actions, 3);

			var root = new Border
			{
				VerticalOptions = LayoutOptions.Start,
				Content = new Grid
				{
					Margin = new Thickness(8),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = 1 },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto },
					},
					Children =
					{
						new Grid
						{
							// The card image sits in column 0 by default, which is auto-width.
							Children =
							{
								cardImage
							}
						},
						separator,
						details,
						actions
					}
				}
			};
			root.SetDynamicResource(VisualElement.BackgroundColorProperty, "BlueGray50");

			return root;
		});

		return loadDataTemplate;
	}

	/// <summary>
	/// Content for one saved card row, from the card template above.
	/// </summary>
	private object CreateSavedCardTemplate() => CreateCardTemplate().CreateContent();

	/// <summary>
	/// One recent order row; a tap opens the order's details.
	/// </summary>
	private object CreateRecentOrderTemplate()
	{
		var dayLabel = new Label { FontSize = 14, FontFamily = FindResource("FontMedium") as string, HorizontalOptions = LayoutOptions.Center };
		// "dd" gives a two-digit day, so the 5th shows as "05"; the month label below uses "MMM"
		// for the short month name.
		dayLabel.SetBinding(Label.TextProperty, new Binding("OrderDate", stringFormat: "{0:dd}"));
		dayLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");

		var monthLabel = new Label { FontSize = 14, FontFamily = FindResource("FontMedium") as string, HorizontalOptions = LayoutOptions.Center };
		monthLabel.SetBinding(Label.TextProperty, new Binding("OrderDate", stringFormat: "{0:MMM}"));
		monthLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");

		var orderNumberLabel = new Label { FontSize = 14, FontFamily = FindResource("FontMedium") as string };
		orderNumberLabel.SetBinding(Label.TextProperty, new Binding("OrderNumber"));
		orderNumberLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray700");

		var paymentMethodLabel = new Label { FontSize = 12, FontFamily = FindResource("FontMedium") as string };
		paymentMethodLabel.SetBinding(Label.TextProperty, new Binding("PaymentMethod"));
		paymentMethodLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");

		var totalLabel = new Label { FontSize = 14, FontFamily = FindResource("FontMedium") as string, VerticalOptions = LayoutOptions.Center };
		// F2 pads to two decimals: 12.5 shows as "£12.50".
		totalLabel.SetBinding(Label.TextProperty, new Binding("OrderTotalAmount", stringFormat: "£{0:F2}"));
		totalLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");

		var date = new StackLayout { Margin = new Thickness(4, 0, 4, 0), Children = { dayLabel, monthLabel } };

		var separator = new BoxView();
		Grid.SetColumn(separator, 1);
		separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BlueGray600");

		var details = new StackLayout { Children = { orderNumberLabel, paymentMethodLabel } };
		Grid.SetColumn(details, 2);

		Grid.SetColumn(totalLabel, 3);

		// The same column layout as the card row, so the two lists line up.
		var grid = new Grid
		{
			Margin = new Thickness(8),
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = 1 },
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto },
			},
			Children = { date, separator, details, totalLabel }
		};

		// The tap is attached to the whole grid, so touching any part of the row runs the command
		// with the order item as its parameter.
		var tap = new TapGestureRecognizer();
		tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
			path: nameof(MyCardsPageModel.NavigateOrderDetailsCommand),
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MyCardsPageModel))));
		tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		grid.GestureRecognizers.Add(tap);

		var root = new Border { Content = grid };
		root.SetDynamicResource(VisualElement.BackgroundColorProperty, "BlueGray50");
		return root;
	}

	/// <summary>
	/// Page resources take precedence over application resources with the same key; with no current
	/// application the result is null, and callers' "as" casts then yield a null font family or
	/// converter.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;

		return Application.Current?.Resources[key];
	}
}
