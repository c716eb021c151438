/*
 * Builds the whole visual tree of the SelectPeriod page in code and sets it as the page content.
 * The page is transparent and presented over full screen on iOS. A bottom sheet holds a From/To
 * range summary, a month/year header, two month and year lists, a weekday header, a seven-column
 * day grid and a Done button. The backdrop layers (fade and shadow) start at zero opacity, and the
 * month and year lists start invisible with zero height. Taps are wired up here: the sheet calls
 * CloseMonthsYears, and the month and year labels call OpenMonthsList and OpenYearsList.
 */
namespace ElroTor.Views.CustomControls
{
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using AppText = global::ElroTor.Resources.Language.Language;

public partial class SelectPeriod {
    /// <summary>
    /// Each MemberNotNull attribute tells the compiler that the named field is assigned once this
    /// method returns, and every listed field is assigned below. A new named field therefore needs
    /// both an assignment and an attribute. In mainGrid, some children share a row: bClose shares
    /// row 0 with the title, and the month/year row and the arrow buttons share row 2, aligned
    /// Start and End. bMonths and bYears both sit in row 3.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("fade")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("shadow")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("mainGrid")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("bClose")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lDateStart")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lDateEnd")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cMonth")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("larrowM")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cYear")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("larrowY")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("bPrevMonth")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("bNextMonth")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("bMonths")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cvMonths")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("bYears")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cvYears")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lM")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lTu")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lWe")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lTh")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lFr")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lSa")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("lSu")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("aiLoad")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("gCalendar")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("bDone")]
    private void InitializeComponent() {
        static Style FindStyle(string key) => (Style)Application.Current.Resources[key];

        static Ellipse CreatePoint(int row, double size, bool hollow) {
            var point = new Ellipse {
                StrokeThickness = 2,
                HeightRequest = size,
                WidthRequest = size
            };
            Grid.SetRow(point, row);
            point.SetDynamicResource(hollow ? Shape.StrokeProperty : Shape.FillProperty, "Primary");
            return point;
        }

        static Label CreateWeekdayLabel(int column) {
            var label = new Label {
                Style = FindStyle("FrameTitle"),
                FontSize = 15,
                TextTransform = TextTransform.Uppercase,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(label, column);
            return label;
        }

        this.SetValue(global::Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.ModalPresentationStyleProperty, global::Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle.OverFullScreen);
        this.Unloaded += new global::System.EventHandler(this.PopupPage_Unloaded);
        this.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
        this.Appearing += new global::System.EventHandler(this.PopupPage_Appearing);

        var selectedStyle = new Style(typeof(Grid)) {
            Setters = {
                new Setter {
                    Property = VisualStateManager.VisualStateGroupsProperty,
                    Value = new VisualStateGroupList {
                        new VisualStateGroup {
                            Name = "CommonStates",
                            States = {
                                new VisualState { Name = "Normal" },
                                new VisualState {
                                    Name = "Selected",
                                    Setters = {
                                        new Setter {
                                            Property = VisualElement.BackgroundColorProperty,
                                            Value = global::Microsoft.Maui.Graphics.Colors.Transparent
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        };
        this.Resources.Add("Selected", selectedStyle);

        fade = new Grid {
            Opacity = 0d,
            Margin = new Thickness(0, -60)
        };
        fade.SetDynamicResource(VisualElement.BackgroundProperty, "White");

        shadow = new Image {
            Source = ImageSource.FromFile("shodow_circle_dark.png"),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Opacity = 0d,
            Margin = new Thickness(0, -200, 0, -500),
            Aspect = Aspect.AspectFill
        };

        var sheet = new Border {
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.End,
            HeightRequest = 640,
            Margin = new Thickness(0, 0, 0, 20)
        };
        sheet.SetDynamicResource(VisualElement.BackgroundProperty, "White");
        var sheetTap = new TapGestureRecognizer();
        sheetTap.Tapped += CloseMonthsYears;
        sheet.GestureRecognizers.Add(sheetTap);

        mainGrid = new Grid {
            Margin = new Thickness(20),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto))
        };

        mainGrid.Children.Add(new Label {
            Style = FindStyle("SecondHeader"),
            Text = AppText.SelectDateRange
        });

        bClose = new CustomButton {
            ZIndex = 99,
            IconType = "MaterialFill",
            FontSize = 13,
            IconSize = 15,
            RightIcon = true,
            ButtonPading = new Thickness(12, 0, 7, 0),
            Font = "SemiBold",
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(100, 100, 100, 100) },
            HorizontalOptions = LayoutOptions.End
        };
        bClose.SetValue(CustomButton.IconProperty, "\uE5CD");
        bClose.SetValue(CustomButton.TextProperty, AppText.Close);
        bClose.SetDynamicResource(CustomButton.IconColorProperty, "AlwaysWhite");
        bClose.SetDynamicResource(CustomButton.TextColorProperty, "AlwaysWhite");
        bClose.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary");
        mainGrid.Children.Add(bClose);

        var rangeGrid = new Grid {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            Margin = new Thickness(0, 10, 0, 20)
        };
        Grid.SetRow(rangeGrid, 1);

        var rangeBackground = new BoxView {
            Opacity = 0.2,
            CornerRadius = new CornerRadius(20)
        };
        Grid.SetRowSpan(rangeBackground, 5);
        Grid.SetColumnSpan(rangeBackground, 10);
        rangeBackground.SetDynamicResource(BoxView.ColorProperty, "Primary");
        rangeGrid.Children.Add(rangeBackground);

        var timeline = new Grid {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)),
            Margin = new Thickness(15, 15, 5, 15)
        };
        Grid.SetRowSpan(timeline, 3);
        timeline.Children.Add(CreatePoint(0, 12, true));
        timeline.Children.Add(CreatePoint(1, 5, false));
        timeline.Children.Add(CreatePoint(2, 5, false));
        timeline.Children.Add(CreatePoint(3, 5, false));
        timeline.Children.Add(CreatePoint(4, 12, true));
        rangeGrid.Children.Add(timeline);

        var startRow = new HorizontalStackLayout {
            Margin = new Thickness(5, 12, 5, 0),
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(startRow, 1);
        startRow.Children.Add(new Label {
            Text = AppText.From,
            Style = FindStyle("ListColored"),
            HorizontalOptions = LayoutOptions.Start,
            FontFamily = "SemiBold"
        });
        startRow.Children.Add(new Label {
            Text = ":",
            Style = FindStyle("ListColored"),
            Margin = new Thickness(0, 0, 5, 0),
            HorizontalOptions = LayoutOptions.Start,
            FontFamily = "SemiBold"
        });
        lDateStart = new Label {
            Text = AppText.NotSelected,
            Style = FindStyle("ListColored"),
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(lDateStart, 2);
        startRow.Children.Add(lDateStart);
        rangeGrid.Children.Add(startRow);

        var divider = new BoxView {
            HeightRequest = 1,
            Margin = new Thickness(0, 10, 10, 10)
        };
        Grid.SetColumn(divider, 1);
        Grid.SetRow(divider, 1);
        Grid.SetColumnSpan(divider, 2);
        divider.SetDynamicResource(BoxView.ColorProperty, "Primary");
        rangeGrid.Children.Add(divider);

        var endRow = new HorizontalStackLayout {
            Margin = new Thickness(5, 0, 5, 11),
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(endRow, 1);
        Grid.SetRow(endRow, 2);
        endRow.Children.Add(new Label {
            Text = AppText.To,
            Style = FindStyle("ListColored"),
            HorizontalOptions = LayoutOptions.Start,
            FontFamily = "SemiBold"
        });
        endRow.Children.Add(new Label {
            Text = ":",
            Style = FindStyle("ListColored"),
            Margin = new Thickness(0, 0, 5, 0),
            HorizontalOptions = LayoutOptions.Start,
            FontFamily = "SemiBold"
        });
        lDateEnd = new Label {
            Text = AppText.NotSelected,
            Style = FindStyle("ListColored"),
            HorizontalOptions = LayoutOptions.Start
        };
        endRow.Children.Add(lDateEnd);
        rangeGrid.Children.Add(endRow);
        mainGrid.Children.Add(rangeGrid);

        var monthYearRow = new HorizontalStackLayout {
            Spacing = 0,
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetRow(monthYearRow, 2);

        cMonth = new Label {
            Text = "June",
            Style = FindStyle("Header"),
            FontSize = 25,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(0, 5, 0, 0)
        };
        var monthTap = new TapGestureRecognizer();
        monthTap.Tapped += OpenMonthsList;
        cMonth.GestureRecognizers.Add(monthTap);
        monthYearRow.Children.Add(cMonth);

        larrowM = new Label {
            FontFamily = "MaterialFill",
            Text = "\uE5C5",
            FontSize = 30,
            Margin = new Thickness(-3, 10, 5, 0),
            VerticalOptions = LayoutOptions.Start
        };
        larrowM.SetDynamicResource(Label.TextColorProperty, "Primary");
        monthYearRow.Children.Add(larrowM);

        cYear = new Label {
            Text = "2024",
            Style = FindStyle("Header"),
            FontFamily = "SemiBold"
        };
        var yearTap = new TapGestureRecognizer();
        yearTap.Tapped += OpenYearsList;
        cYear.GestureRecognizers.Add(yearTap);
        monthYearRow.Children.Add(cYear);

        larrowY = new Label {
            FontFamily = "MaterialFill",
            Text = "\uE5C5",
            FontSize = 30,
            Margin = new Thickness(-5, 10, 0, 0),
            VerticalOptions = LayoutOptions.Start
        };
        larrowY.SetDynamicResource(Label.TextColorProperty, "Primary");
        monthYearRow.Children.Add(larrowY);
        mainGrid.Children.Add(monthYearRow);

        var navigationRow = new HorizontalStackLayout {
            Spacing = 10,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetRow(navigationRow, 2);

        bPrevMonth = new CustomButton {
            HorizontalOptions = LayoutOptions.Start,
            IconSize = 20,
            ButtonPading = new Thickness(10),
            FontSize = 10,
            ShowText = false,
            TextTransform = TextTransform.Uppercase
        };
        bPrevMonth.SetValue(CustomButton.IconProperty, "\uF053");
        bPrevMonth.SetDynamicResource(CustomButton.IconColorProperty, "Gray500");
        navigationRow.Children.Add(bPrevMonth);

        bNextMonth = new CustomButton {
            HorizontalOptions = LayoutOptions.End,
            IconSize = 20,
            ButtonPading = new Thickness(10),
            FontSize = 10,
            ShowText = false,
            RightIcon = true,
            TextTransform = TextTransform.Uppercase
        };
        bNextMonth.SetValue(CustomButton.IconProperty, "\uF054");
        bNextMonth.SetDynamicResource(CustomButton.IconColorProperty, "Gray500");
        navigationRow.Children.Add(bNextMonth);
        mainGrid.Children.Add(navigationRow);

        cvMonths = new CollectionView {
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = new DataTemplate(new MonthTemplateLoader { root = this }.LoadDataTemplate)
        };
        var monthsGrid = new Grid { HeightRequest = 380 };
        monthsGrid.Children.Add(cvMonths);
        bMonths = new Border {
            IsVisible = false,
            StrokeThickness = 0,
            Margin = new Thickness(20, 0),
            HeightRequest = 0,
            Content = monthsGrid
        };
        Grid.SetRow(bMonths, 3);
        bMonths.SetDynamicResource(VisualElement.BackgroundProperty, "White");
        mainGrid.Children.Add(bMonths);

        cvYears = new CollectionView {
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = new DataTemplate(new YearTemplateLoader { root = this }.LoadDataTemplate)
        };
        var yearsGrid = new Grid { HeightRequest = 380 };
        yearsGrid.Children.Add(cvYears);
        bYears = new Border {
            IsVisible = false,
            StrokeThickness = 0,
            Margin = new Thickness(20, 0),
            HeightRequest = 0,
            Content = yearsGrid
        };
        Grid.SetRow(bYears, 3);
        bYears.SetDynamicResource(VisualElement.BackgroundProperty, "White");
        mainGrid.Children.Add(bYears);

        var weekdaysGrid = new Grid {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 10,
            Margin = new Thickness(0, 20, 0, 0)
        };
        Grid.SetRow(weekdaysGrid, 4);
        weekdaysGrid.SetDynamicResource(VisualElement.BackgroundProperty, "White");
        lM = CreateWeekdayLabel(0);
        weekdaysGrid.Children.Add(lM);
        lTu = CreateWeekdayLabel(1);
        weekdaysGrid.Children.Add(lTu);
        lWe = CreateWeekdayLabel(2);
        weekdaysGrid.Children.Add(lWe);
        lTh = CreateWeekdayLabel(3);
        weekdaysGrid.Children.Add(lTh);
        lFr = CreateWeekdayLabel(4);
        weekdaysGrid.Children.Add(lFr);
        lSa = CreateWeekdayLabel(5);
        weekdaysGrid.Children.Add(lSa);
        lSu = CreateWeekdayLabel(6);
        weekdaysGrid.Children.Add(lSu);
        mainGrid.Children.Add(weekdaysGrid);

        var calendarGrid = new Grid { HeightRequest = 310 };
        Grid.SetRow(calendarGrid, 5);

        aiLoad = new ActivityIndicator {
            IsRunning = true,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Scale = 1.2,
            IsVisible = true
        };
        calendarGrid.Children.Add(aiLoad);

        gCalendar = new CollectionView {
            ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
            Margin = new Thickness(0, 10, 0, 0),
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) {
                Span = 7
            },
            ItemTemplate = new DataTemplate(new DayTemplateLoader { root = this }.LoadDataTemplate)
        };
        calendarGrid.Children.Add(gCalendar);
        mainGrid.Children.Add(calendarGrid);

        bDone = new CustomButton {
            ZIndex = 99,
            IconType = "Material",
            FontSize = 20,
            IconSize = 25,
            RightIcon = false,
            ButtonPading = new Thickness(7, 10, 12, 10),
            Font = "ExtraBold",
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(100, 100, 100, 100) },
            IsVisible = false
        };
        Grid.SetRow(bDone, 6);
        bDone.SetValue(CustomButton.IconProperty, "\uE86C");
        bDone.SetValue(CustomButton.TextProperty, AppText.Done);
        bDone.SetDynamicResource(CustomButton.IconColorProperty, "AlwaysWhite");
        bDone.SetDynamicResource(CustomButton.TextColorProperty, "AlwaysWhite");
        bDone.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary");
        mainGrid.Children.Add(bDone);

        var contentGrid = new Grid();
        contentGrid.Children.Add(mainGrid);
        sheet.Content = contentGrid;

        var rootGrid = new Grid();
        rootGrid.Children.Add(fade);
        rootGrid.Children.Add(shadow);
        rootGrid.Children.Add(sheet);
        this.Content = rootGrid;
    }
}
}
