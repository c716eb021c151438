/*
 * Builds the settings page in code and sets it as PageContent inside a scroll view. Values bind by
 * property name to the binding context, and the Loaded and NavigatedTo events fire its commands.
 * The deactivate and logout buttons are built twice, and ShowRequests with its inverse leaves one
 * pair visible.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using ElroTor.Views.CustomControls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace ElroTor.Views;

public partial class Settings : ElroTor.Views.CustomControls.CustomPage
{
	/// <summary>
	/// Sections fill content grid rows 0 to 5, and the footer sits in the star row 6, aligned to
	/// its end.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private void InitializeComponent()
	{
		SetValue(CustomPage.PageTitleProperty, ElroTor.Resources.Language.Language.Settings);
		SetValue(CustomPage.ShowBackButtonProperty, true);
		AnimatedNavigation = true;

		var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
		loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
		Behaviors.Add(loadedBehavior);

		var navigatedToBehavior = new EventToCommandBehavior { EventName = "NavigatedTo" };
		navigatedToBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateToCommand"));
		Behaviors.Add(navigatedToBehavior);

		var contentGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			},
			Margin = new Thickness(20)
		};

		// Profile
		var avatar = new AvatarView
		{
			StrokeThickness = 0,
			HeightRequest = 50,
			WidthRequest = 50,
			CornerRadius = new CornerRadius(100)
		};
		avatar.SetBinding(AvatarView.ImageSourceProperty, new Binding("UserModel.ProfilPicture"));
		avatar.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary");

		var avatarGrid = new Grid { IsClippedToBounds = true };
		avatarGrid.Children.Add(avatar);

		var avatarBorder = new Border
		{
			HeightRequest = 50,
			WidthRequest = 50,
			StrokeThickness = 0,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(100, 100, 100, 100) },
			Content = avatarGrid
		};
		avatarBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary");

		var nameBinding = new MultiBinding { StringFormat = "{0} {1}" };
		nameBinding.Bindings.Add(new Binding("UserModel.FirstName"));
		nameBinding.Bindings.Add(new Binding("UserModel.LastName"));

		var nameLabel = new Label
		{
			Style = FindStyle("Header"),
			HorizontalOptions = LayoutOptions.Center,
			Margin = new Thickness(10, 0, 0, 0),
			HorizontalTextAlignment = TextAlignment.Center,
			VerticalOptions = LayoutOptions.Center,
			FontSize = 15
		};
		Grid.SetRow(nameLabel, 1);
		nameLabel.SetBinding(Label.TextProperty, nameBinding);

		var profileStack = new HorizontalStackLayout();
		profileStack.Children.Add(avatarBorder);
		profileStack.Children.Add(nameLabel);

		var profileFrame = new Border { Style = FindStyle("Frame"), Content = profileStack };
		contentGrid.Children.Add(profileFrame);

		// Default gym
		var scheduleHeader = new HorizontalStackLayout { Spacing = 5 };
		scheduleHeader.Children.Add(CreateIconLabel("\uEBCC", "Material", 17, "Primary"));
		scheduleHeader.Children.Add(new Label { Text = ElroTor.Resources.Language.Language.Schedule, Style = FindStyle("FrameTitle") });

		var defaultGymButton = new NavigationButton
		{
			Icon = "\uF6E6",
			IconType = "Material",
			IconSize = 20,
			ShowArrow = true
		};
		defaultGymButton.SetValue(NavigationButton.TextProperty, ElroTor.Resources.Language.Language.DefaultGym);
		defaultGymButton.SetBinding(NavigationButton.DescriptionProperty, new Binding("DefaultGym"));
		defaultGymButton.SetBinding(NavigationButton.ActionProperty, new Binding("SelectedDefaultGymCommand"));

		var defaultGymStack = new VerticalStackLayout { Margin = new Thickness(0, 10, 0, 0) };
		Grid.SetRow(defaultGymStack, 1);
		defaultGymStack.Children.Add(defaultGymButton);

		var gymGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }
		};
		gymGrid.Children.Add(scheduleHeader);
		gymGrid.Children.Add(defaultGymStack);

		var gymFrame = new Border
		{
			Style = FindStyle("Frame"),
			Margin = new Thickness(0, 20, 0, 0),
			Content = gymGrid
		};
		Grid.SetRow(gymFrame, 1);
		Grid.SetColumnSpan(gymFrame, 2);
		gymFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowGymSelect"));
		contentGrid.Children.Add(gymFrame);

		// Payment methods
		var paymentsHeader = new HorizontalStackLayout { Spacing = 5, VerticalOptions = LayoutOptions.Center };
		Grid.SetColumnSpan(paymentsHeader, 2);
		paymentsHeader.Children.Add(CreateIconLabel("\uE870", "Material", 17, "Primary"));
		paymentsHeader.Children.Add(new Label { Text = ElroTor.Resources.Language.Language.PaymentMethods, Style = FindStyle("FrameTitle") });

		var editShape = new RoundRectangle
		{
			CornerRadius = new CornerRadius(5),
			Margin = new Thickness(1),
			StrokeThickness = 2
		};
		editShape.SetDynamicResource(Shape.StrokeProperty, "Gray400");

		var editIcon = CreateIconLabel("\uE7B3", "Material", 30, "Gray400");
		editIcon.VerticalOptions = LayoutOptions.Center;
		editIcon.HorizontalOptions = LayoutOptions.Center;

		var editContent = new Grid();
		editContent.Children.Add(editShape);
		editContent.Children.Add(editIcon);

		var editButton = new ContentButton();
		editButton.SetValue(Border.StrokeShapeProperty, new RoundRectangle { CornerRadius = new CornerRadius(7, 7, 7, 7) });
		editButton.SetValue(Border.StrokeThicknessProperty, 0d);
		editButton.SetValue(VisualElement.BackgroundProperty, Brush.Transparent);
		editButton.SetValue(VisualElement.HeightRequestProperty, 55d);
		editButton.SetValue(VisualElement.WidthRequestProperty, 80d);
		editButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
		editButton.SetValue(View.MarginProperty, new Thickness(0, 20, 0, 0));
		editButton.SetBinding(ContentButton.ActionProperty, new Binding("PaymentMethodsCommand"));
		editButton.ButtonContent = editContent;

		var editLabel = new Label
		{
			Text = ElroTor.Resources.Language.Language.Edit,
			Style = FindStyle("ListSeccond"),
			HorizontalOptions = LayoutOptions.Center,
			Margin = new Thickness(0, 5, 0, 0)
		};
		Grid.SetRow(editLabel, 1);

		var editStack = new VerticalStackLayout();
		Grid.SetRow(editStack, 1);
		editStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHasPayments"));
		editStack.Children.Add(editButton);
		editStack.Children.Add(editLabel);

		var addShape = new RoundRectangle
		{
			CornerRadius = new CornerRadius(5),
			Margin = new Thickness(1),
			StrokeThickness = 0
		};
		addShape.SetDynamicResource(Shape.FillProperty, "Primary");

		var addIcon = CreateIconLabel("\uE147", "Material", 30, "AlwaysWhite");
		addIcon.VerticalOptions = LayoutOptions.Center;
		addIcon.HorizontalOptions = LayoutOptions.Center;

		var addContent = new Grid();
		addContent.Children.Add(addShape);
		addContent.Children.Add(addIcon);

		var addButton = new ContentButton();
		addButton.SetValue(Border.StrokeShapeProperty, new RoundRectangle { CornerRadius = new CornerRadius(7, 7, 7, 7) });
		addButton.SetDynamicResource(Border.StrokeProperty, "Gray100");
		addButton.SetValue(Border.StrokeThicknessProperty, 2d);
		addButton.SetValue(VisualElement.BackgroundProperty, Brush.Transparent);
		addButton.SetValue(VisualElement.HeightRequestProperty, 55d);
		addButton.SetValue(VisualElement.WidthRequestProperty, 80d);
		addButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
		addButton.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
		addButton.SetBinding(ContentButton.ActionProperty, new Binding("PaymentMethodsCommand"));
		addButton.ButtonContent = addContent;

		var addLabel = new Label
		{
			Text = ElroTor.Resources.Language.Language.Add,
			Style = FindStyle("ListFirst"),
			HorizontalOptions = LayoutOptions.Center,
			Margin = new Thickness(0, 2, 0, 0)
		};
		Grid.SetRow(addLabel, 1);

		var addStack = new VerticalStackLayout { Margin = new Thickness(0, 20, 0, 0) };
		Grid.SetRow(addStack, 1);
		addStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHasPayments", converter: new InvertedBoolConverter()));
		addStack.Children.Add(addButton);
		addStack.Children.Add(addLabel);

		var noPaymentsIcon = CreateIconLabel("\uE88E", "MaterialFill", 20, "Primary");
		noPaymentsIcon.VerticalOptions = LayoutOptions.Center;
		noPaymentsIcon.HorizontalOptions = LayoutOptions.Center;

		var noPaymentsLabel = new Label
		{
			Text = ElroTor.Resources.Language.Language.NoPaymentMethodsTitle,
			Margin = new Thickness(5, 0, 0, 0),
			FontSize = 14,
			VerticalOptions = LayoutOptions.Center,
			Style = FindStyle("SecondMessage")
		};
		Grid.SetColumn(noPaymentsLabel, 1);

		var noPaymentsGrid = new Grid
		{
			ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
			Margin = new Thickness(15, 0, 5, 0),
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetRow(noPaymentsGrid, 1);
		Grid.SetColumn(noPaymentsGrid, 1);
		noPaymentsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHasPayments", converter: new InvertedBoolConverter()));
		noPaymentsGrid.Children.Add(noPaymentsIcon);
		noPaymentsGrid.Children.Add(noPaymentsLabel);

		var paymentsView = new CollectionView
		{
			Margin = new Thickness(5, 20, 0, 0),
			HeightRequest = 80,
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			ItemTemplate = new DataTemplate(new PaymentItemTemplate { root = this }.LoadDataTemplate)
		};
		Grid.SetRow(paymentsView, 1);
		Grid.SetColumn(paymentsView, 1);
		paymentsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Payments"));
		paymentsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHasPayments"));

		var paymentsGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
			ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }
		};
		paymentsGrid.Children.Add(paymentsHeader);
		paymentsGrid.Children.Add(editStack);
		paymentsGrid.Children.Add(addStack);
		paymentsGrid.Children.Add(noPaymentsGrid);
		paymentsGrid.Children.Add(paymentsView);

		var paymentsFrame = new Border
		{
			Style = FindStyle("Frame"),
			Margin = new Thickness(0, 20, 0, 0),
			Content = paymentsGrid
		};
		Grid.SetRow(paymentsFrame, 2);
		Grid.SetColumnSpan(paymentsFrame, 2);
		paymentsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGymHasPaymentMethod"));
		contentGrid.Children.Add(paymentsFrame);

		// Account
		var accountHeader = new HorizontalStackLayout { Spacing = 5 };
		accountHeader.Children.Add(CreateIconLabel("\uE7FD", "Material", 17, "Primary"));
		accountHeader.Children.Add(new Label { Text = ElroTor.Resources.Language.Language.Account, Style = FindStyle("FrameTitle") });

		var requestsButton = new NavigationButton
		{
			Icon = "\uF6B6",
			IconType = "Material",
			IconSize = 20,
			ShowArrow = true
		};
		requestsButton.SetValue(View.MarginProperty, new Thickness(0));
		requestsButton.SetValue(NavigationButton.TextProperty, ElroTor.Resources.Language.Language.MembershipUpdateRequests);
		requestsButton.SetBinding(NavigationButton.DescriptionProperty, new Binding("RequestsAllCount"));
		requestsButton.SetBinding(NavigationButton.ActionProperty, new Binding("GoToMemebershipRequestCommand"));
		requestsButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRequests"));

		var pendingCountLabel = new Label
		{
			Style = FindStyle("ListFirst"),
			Margin = new Thickness(5, 1, 5, 0),
			FontSize = 13
		};
		pendingCountLabel.SetBinding(Label.TextProperty, new Binding("RequestsPendnigCount"));
		pendingCountLabel.SetDynamicResource(Label.TextColorProperty, "AlwaysWhite");

		var pendingBadge = new Border
		{
			HorizontalOptions = LayoutOptions.End,
			VerticalOptions = LayoutOptions.Center,
			Margin = new Thickness(0, 0, 30, 0),
			Content = pendingCountLabel
		};
		pendingBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary");
		pendingBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowPendingRequests"));

		var accountDeactivateButton = CreateDeactivateButton();
		Grid.SetRow(accountDeactivateButton, 1);
		accountDeactivateButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRequests", converter: new InvertedBoolConverter()));

		var accountLogoutButton = CreateLogoutButton();
		Grid.SetRow(accountLogoutButton, 2);
		accountLogoutButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRequests", converter: new InvertedBoolConverter()));

		var accountButtonsGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
			Margin = new Thickness(0, 10, 0, 0)
		};
		Grid.SetRow(accountButtonsGrid, 1);
		accountButtonsGrid.Children.Add(requestsButton);
		accountButtonsGrid.Children.Add(pendingBadge);
		accountButtonsGrid.Children.Add(accountDeactivateButton);
		accountButtonsGrid.Children.Add(accountLogoutButton);

		var accountGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }
		};
		accountGrid.Children.Add(accountHeader);
		accountGrid.Children.Add(accountButtonsGrid);

		var accountFrame = new Border
		{
			Style = FindStyle("Frame"),
			Margin = new Thickness(0, 20, 0, 0),
			Content = accountGrid
		};
		Grid.SetRow(accountFrame, 3);
		Grid.SetColumnSpan(accountFrame, 2);
		contentGrid.Children.Add(accountFrame);

		// Membership request note
		var requestDescriptionLabel = new Label
		{
			Text = ElroTor.Resources.Language.Language.MembershipRequestDescription,
			Margin = new Thickness(20, 5, 20, 0),
			Style = FindStyle("SecondMessage")
		};
		Grid.SetRow(requestDescriptionLabel, 4);
		requestDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRequests"));
		contentGrid.Children.Add(requestDescriptionLabel);

		// Account actions shown with requests
		var deactivateButton = CreateDeactivateButton();
		var logoutButton = CreateLogoutButton();

		var actionsStack = new VerticalStackLayout { Margin = new Thickness(0, 0, 0, 0) };
		Grid.SetRow(actionsStack, 1);
		actionsStack.Children.Add(deactivateButton);
		actionsStack.Children.Add(logoutButton);

		var actionsFrame = new Border
		{
			Style = FindStyle("Frame"),
			Margin = new Thickness(0, 5, 0, 0),
			Content = actionsStack
		};
		Grid.SetRow(actionsFrame, 5);
		Grid.SetColumnSpan(actionsFrame, 2);
		actionsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRequests"));
		contentGrid.Children.Add(actionsFrame);

		// Footer
		var gymNameLabel = new Label
		{
			Style = FindStyle("ListSeccond"),
			FontFamily = "SemiBold",
			FontSize = 10
		};
		gymNameLabel.SetBinding(Label.TextProperty, new Binding("GymName"));

		var rightsLabel = new Label
		{
			Text = "All Rights Reserved.",
			Style = FindStyle("ListSeccond"),
			FontFamily = "SemiBold",
			FontSize = 10
		};

		var footerTextStack = new VerticalStackLayout { Spacing = -2, VerticalOptions = LayoutOptions.Center };
		footerTextStack.Children.Add(gymNameLabel);
		footerTextStack.Children.Add(rightsLabel);

		var poweredByLabel = new Label
		{
			Text = "Powered by",
			Style = FindStyle("ListSeccond"),
			FontFamily = "SemiBold",
			FontSize = 10,
			HorizontalOptions = LayoutOptions.End
		};

		var logoImage = new Image
		{
			Source = ImageSource.FromFile("ralnolix.png"),
			HeightRequest = 25,
			WidthRequest = 80,
			Aspect = Aspect.AspectFit,
			Margin = new Thickness(0, -5, 0, 6),
			VerticalOptions = LayoutOptions.End
		};

		var poweredByGrid = new Grid { HorizontalOptions = LayoutOptions.End, HeightRequest = 35 };
		poweredByGrid.Children.Add(poweredByLabel);
		poweredByGrid.Children.Add(logoImage);

		var footerGrid = new Grid
		{
			VerticalOptions = LayoutOptions.End,
			Margin = new Thickness(20, 20, 20, 0)
		};
		Grid.SetRow(footerGrid, 6);
		footerGrid.Children.Add(footerTextStack);
		footerGrid.Children.Add(poweredByGrid);
		contentGrid.Children.Add(footerGrid);

		var scrollView = new ScrollView { Content = contentGrid };
		var rootGrid = new Grid();
		rootGrid.Children.Add(scrollView);
		PageContent = rootGrid;
	}

	/// <summary>
	/// Throws if the key is missing from the application resources or does not hold a Style.
	/// </summary>
	private static Style FindStyle(string key) => (Style)Application.Current!.Resources[key];

	private static Label CreateIconLabel(string glyph, string fontFamily, double fontSize, string colorKey)
	{
		var label = new Label
		{
			Text = glyph,
			FontFamily = fontFamily,
			FontSize = fontSize
		};
		label.SetDynamicResource(Label.TextColorProperty, colorKey);
		return label;
	}

	/// <summary>
	/// Returns a new instance on each call, since one view cannot have two parents.
	/// </summary>
	private static NavigationButton CreateDeactivateButton()
	{
		var button = new NavigationButton
		{
			Icon = "\uE510",
			IconType = "Material",
			IconSize = 20,
			ShowArrow = true
		};
		button.SetValue(View.MarginProperty, new Thickness(0));
		button.SetValue(NavigationButton.TextProperty, ElroTor.Resources.Language.Language.DeactivateАccount);
		button.SetBinding(NavigationButton.ActionProperty, new Binding("GoToDeactivateAccountCommand"));
		button.SetValue(NavigationButton.IconColorProperty, Microsoft.Maui.Graphics.Colors.Red);
		return button;
	}

	private static NavigationButton CreateLogoutButton()
	{
		var button = new NavigationButton
		{
			Icon = "\uE9BA",
			IconType = "Material",
			IconSize = 20
		};
		button.SetValue(NavigationButton.TextProperty, ElroTor.Resources.Language.Language.LogOut);
		button.SetBinding(NavigationButton.ActionProperty, new Binding("LogoutCommand"));
		return button;
	}
}
