/*
 * Builds the My Cards page in code, binding a saved-cards list and a recent-orders list to the
 * page model, each with an empty-state label.
 */
using AppFramework.Controls.Chip;
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Shapes;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using ParentApp.Core.PageModels.Settings.Financial;

namespace ParentApp.Pages.Settings.Financial;

public partial class MyCardsPage : ContentPageBase
{
	public MyCardsPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Resources is assigned first because the no-orders label later looks up its converter by key
	/// from it.
	/// </summary>
	private void InitializeComponent()
	{
		Resources = new ResourceDictionary
		{
			{ "CardImageConverter", new CardImageConverter() },
			{ "ListIsNullOrEmptyConverter", new IsListNullOrEmptyConverter() }
		};
		Title = "My Cards";

		var fontSemiBold = (string)Application.Current.Resources["FontSemiBold"];
		var fontMedium = (string)Application.Current.Resources["FontMedium"];

		var content = new StackLayout { Margin = new Thickness(8) };

		// saved cards
		var cardsTitle = new Label
		{
			Text = "My Cards",
			VerticalOptions = LayoutOptions.Center,
			FontFamily = fontSemiBold,
			FontSize = 14,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		cardsTitle.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
		content.Children.Add(cardsTitle);

		var noCardsLabel = new Label
		{
			Text = "No cards available.",
			FontFamily = fontMedium,
			FontSize = 12
		};
		noCardsLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
		noCardsLabel.SetBinding(IsVisibleProperty, nameof(MyCardsPageModel.IsNoCardsMessageVisible));
		content.Children.Add(noCardsLabel);

		var cardsStack = new StackLayout { Spacing = 8 };
		cardsStack.SetBinding(BindableLayout.ItemsSourceProperty, nameof(MyCardsPageModel.SavedCards));
		cardsStack.SetBinding(HeightRequestProperty, nameof(MyCardsPageModel.CardsStackHeight));
		BindableLayout.SetItemTemplate(cardsStack, new DataTemplate(CreateSavedCardTemplate));
		content.Children.Add(cardsStack);

		// recent transactions
		var ordersHeader = new StackLayout { Orientation = StackOrientation.Horizontal };

		var ordersTitle = new Label
		{
			Text = "Last 5 Card Transactions",
			VerticalOptions = LayoutOptions.Center,
			FontFamily = fontSemiBold,
			FontSize = 14,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		ordersTitle.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
		ordersHeader.Children.Add(ordersTitle);

		var seeAllGrid = new Grid();

		var seeAllChip = new WelnelorChip
		{
			Title = "See All",
			VerticalOptions = LayoutOptions.Center
		};
		seeAllChip.SetDynamicResource(WelnelorChip.ChipTextColorProperty, "PrimaryBlue600");
		seeAllChip.SetDynamicResource(WelnelorChip.ChipBackgroundColorProperty, "PrimaryBlue100");
		seeAllGrid.Children.Add(seeAllChip);

		var seeAllButton = new Button { BackgroundColor = Colors.Transparent };
		seeAllButton.SetBinding(Button.CommandProperty, nameof(MyCardsPageModel.NavigateOrdersCommand));
		seeAllGrid.Children.Add(seeAllButton);

		ordersHeader.Children.Add(seeAllGrid);
		content.Children.Add(ordersHeader);

		var noOrdersLabel = new Label
		{
			Text = "No recent orders.",
			FontFamily = fontMedium,
			FontSize = 12
		};
		noOrdersLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
		noOrdersLabel.SetBinding(IsVisibleProperty, new Binding(nameof(MyCardsPageModel.RecentOrders), converter: (IValueConverter)Resources["ListIsNullOrEmptyConverter"]));
		content.Children.Add(noOrdersLabel);

		var ordersStack = new StackLayout();
		ordersStack.SetBinding(BindableLayout.ItemsSourceProperty, nameof(MyCardsPageModel.RecentOrders));
		BindableLayout.SetItemTemplate(ordersStack, new DataTemplate(CreateRecentOrderTemplate));
		content.Children.Add(ordersStack);

		Content = new ScrollView { Content = content };
	}
}
