/*
 * Builds a parcel summary card in code: a tracking code, weight/race and office lines, a price
 * with a fixed currency symbol, a row of action buttons, and four colored status banners stacked
 * beneath. The summary grid, the details button, every action frame and every banner start hidden,
 * so other code must decide what to show. Colors, font sizes, glyphs and styles are read from
 * application resources once, while the card is built. Captions use dynamic resources, so they
 * follow later resource changes. A tap anywhere on the stacked content calls
 * openParcelDetailsClicked.
 */
namespace Selridex.MobileApp.Views.nsParcel.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParcelInfoPartial : ContentView
    {
        private VerticalStackLayout pnlFullContent;
        private Grid pnlParcel;
        private Label lblTrackingCode;
        private HorizontalStackLayout btnParcelDetails;
        private Image imgParcelDetails;
        private Label lblRaceExtended;
        /// <summary>
        /// A Span inside lblRaceExtended's formatted text rather than a Label, so setting its Text
        /// changes only the weight value in that line.
        /// </summary>
        private Span lblWeight;
        private Span lblRace;
        private Label lblOfficeExtended;
        private Span lblOffice;
        private Label lblPrice;
        private Frame btnCourier;
        private Image lblCourier;
        private Frame btnInsurance;
        private Label lblInsure;
        private Frame btnDelete;
        private Frame btnDeclare;
        private Label lblDeclare;
        private VerticalStackLayout pnlCourier;
        private VerticalStackLayout pnlTransport;
        private VerticalStackLayout pnlDeclare;
        private Label lblRed;
        private VerticalStackLayout pnlCustoms;
        private Label lblYellow;
        private Label lblTransport;

        public ParcelInfoPartial()
        {
            InitializeComponent();
            // Created after InitializeComponent because pnlFullContent is still null before it
            // runs.
            var gestureTap = new TapGestureRecognizer();
            this.pnlFullContent.GestureRecognizers.Add(gestureTap);
            gestureTap.Tapped += OnTapGestureRecognizerTapped;
        }

        /// <summary>
        /// Only the banners and some labels are hidden; the summary grid and action frames keep
        /// their state. A label's own IsVisible stays false, so a banner shown later may need its
        /// label shown too. lblDeclare is the declare action frame's label, not a banner's.
        /// </summary>
        public void HideStatusPanels()
        {
            this.lblTransport.IsVisible = false;
            this.pnlTransport.IsVisible = false;

            this.lblDeclare.IsVisible = false;
            this.pnlDeclare.IsVisible = false;

            this.lblRed.IsVisible = false;
            this.pnlCustoms.IsVisible = false;

            this.lblYellow.IsVisible = false;
            this.pnlCourier.IsVisible = false;
        }

        private void OnTapGestureRecognizerTapped(object? sender, TappedEventArgs? e)
        {
            this.openParcelDetailsClicked();
        }

        /// <summary>
        /// Grid rows share cells. Row 0 holds the tracking code and the end-aligned details button,
        /// and row 3 holds the price and the end-aligned actions. The grid's -1 bottom margin pulls
        /// the first visible banner up by one unit.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackgroundColor = GetResource<Color>("_AppBackColor");

            // Parcel summary
            lblTrackingCode = new Label
            {
                Margin = new Thickness(10, 5),
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                TextColor = GetResource<Color>("_BlueTextColor"),
                FontFamily = "RobotoBold",
                FontSize = GetResource<double>("_FontSizeLarge"),
                LineBreakMode = LineBreakMode.NoWrap
            };

            imgParcelDetails = new Image
            {
                HeightRequest = 24,
                Source = new FontImageSource
                {
                    FontFamily = "Icons",
                    Glyph = GetResource<string>("_IconParcelDetails"),
                    Color = GetResource<Color>("_BlueTextColor"),
                    Size = 64
                }
            };

            btnParcelDetails = new HorizontalStackLayout
            {
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 5),
                IsVisible = false
            };
            btnParcelDetails.Children.Add(imgParcelDetails);

            lblWeight = new Span { Text = "0.00", FontFamily = "Roboto" };
            lblRace = new Span { Text = "-", FontFamily = "Roboto" };

            var raceText = new FormattedString();
            raceText.Spans.Add(CreateResourceSpan("_Weight"));
            raceText.Spans.Add(CreateSpacerSpan(10));
            raceText.Spans.Add(lblWeight);
            raceText.Spans.Add(CreateResourceSpan("_WeightSymbol"));
            raceText.Spans.Add(new Span { Text = " / ", FontFamily = "Roboto" });
            raceText.Spans.Add(CreateResourceSpan("_Race"));
            raceText.Spans.Add(CreateSpacerSpan(10));
            raceText.Spans.Add(lblRace);
            raceText.Spans.Add(CreateSpacerSpan(1));

            lblRaceExtended = new Label
            {
                Margin = new Thickness(20, 0),
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = GetResource<Color>("_TextColorLight"),
                VerticalOptions = LayoutOptions.Center,
                FontSize = GetResource<double>("_FontSizeMediumS"),
                FormattedText = raceText
            };

            lblOffice = new Span { Text = "-", FontFamily = "Roboto" };

            var officeText = new FormattedString();
            officeText.Spans.Add(CreateResourceSpan("_Office"));
            officeText.Spans.Add(CreateSpacerSpan(10));
            officeText.Spans.Add(lblOffice);
            officeText.Spans.Add(CreateSpacerSpan(1));

            lblOfficeExtended = new Label
            {
                Margin = new Thickness(20, 0),
                ZIndex = 100,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = GetResource<Color>("_TextColorLight"),
                VerticalOptions = LayoutOptions.Center,
                FontSize = GetResource<double>("_FontSizeMediumS"),
                FormattedText = officeText
            };

            // Price
            lblPrice = new Label
            {
                Text = "0.0",
                TextColor = GetResource<Color>("_LightBlueTextColor"),
                FontSize = GetResource<double>("_FontSizeLarge"),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "RobotoBold",
                LineBreakMode = LineBreakMode.NoWrap
            };

            var lblCurrency = new Label
            {
                Text = "₾",
                TextColor = GetResource<Color>("_LightBlueTextColor"),
                FontFamily = "RobotoBold",
                VerticalOptions = LayoutOptions.Center,
                FontSize = GetResource<double>("_FontSizeLarge")
            };

            var pnlPrice = new HorizontalStackLayout
            {
                HeightRequest = 24,
                Margin = new Thickness(10, 5),
                Spacing = 6
            };
            pnlPrice.Children.Add(lblPrice);
            pnlPrice.Children.Add(lblCurrency);

            // Actions
            lblCourier = new Image
            {
                Margin = new Thickness(10, 0),
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = new FontImageSource
                {
                    FontFamily = "Icons",
                    Glyph = GetResource<string>("_IconCourier"),
                    Color = GetResource<Color>("_TextColorLight"),
                    Size = 64
                }
            };
            btnCourier = CreateActionFrame("_ParcelInfoFrameButtonColor", lblCourier);

            lblInsure = CreateActionLabel("_ActionInsurance", "_LightBlueTextColor");
            btnInsurance = CreateActionFrame("_ParcelInfoFrameButtonColor", lblInsure);

            var lblDelete = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = GetResource<double>("_FontSizeSmall"),
                Padding = new Thickness(10, 0),
                FontFamily = "RobotoBold",
                TextColor = GetResource<Color>("_LightBlueTextColor")
            };
            lblDelete.SetDynamicResource(Label.TextProperty, "_ActionDeleteParcel");
            btnDelete = CreateActionFrame("_ParcelInfoFrameButtonColor", lblDelete);

            lblDeclare = CreateActionLabel("_ActionDeclareParcel", "_WhiteTextColor");
            btnDeclare = CreateActionFrame("_RedFrameColor", lblDeclare);

            var pnlActions = new HorizontalStackLayout
            {
                HeightRequest = 24,
                Margin = new Thickness(10, 5),
                Spacing = 6,
                HorizontalOptions = LayoutOptions.End
            };
            pnlActions.Children.Add(btnCourier);
            pnlActions.Children.Add(btnInsurance);
            pnlActions.Children.Add(btnDelete);
            pnlActions.Children.Add(btnDeclare);

            pnlParcel = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)
                },
                BackgroundColor = GetResource<Color>("_WhiteFrameColor"),
                IsVisible = false,
                Margin = new Thickness(0, 0, 0, -1)
            };
            pnlParcel.Add(lblTrackingCode, 0, 0);
            pnlParcel.Add(btnParcelDetails, 0, 0);
            pnlParcel.Add(lblRaceExtended, 0, 1);
            pnlParcel.Add(lblOfficeExtended, 0, 2);
            pnlParcel.Add(pnlPrice, 0, 3);
            pnlParcel.Add(pnlActions, 0, 3);

            // Status banners
            var lblOutForDelivery = CreateStatusLabel("_OutForDelivery", "_WhiteTextColor");
            pnlCourier = CreateStatusPanel("_BlueFrameColor", lblOutForDelivery);

            lblTransport = CreateStatusLabel("_PayTransportation", "_WhiteTextColor");
            pnlTransport = CreateStatusPanel("_RedFrameColor", lblTransport);

            lblRed = CreateStatusLabel("_DeclareParcel", "_WhiteTextColor");
            pnlDeclare = CreateStatusPanel("_RedFrameColor", lblRed);

            lblYellow = CreateStatusLabel("_CustomsClear", "_YellowPanelTextColor");
            pnlCustoms = CreateStatusPanel("_YellowFrameColor", lblYellow);

            pnlFullContent = new VerticalStackLayout();
            pnlFullContent.Children.Add(pnlParcel);
            pnlFullContent.Children.Add(pnlCourier);
            pnlFullContent.Children.Add(pnlTransport);
            pnlFullContent.Children.Add(pnlDeclare);
            pnlFullContent.Children.Add(pnlCustoms);

            this.Content = new Frame
            {
                Style = GetResource<Style>("_FrameStylePanel"),
                Content = pnlFullContent
            };
        }

        private static Span CreateResourceSpan(string textKey)
        {
            var span = new Span { FontFamily = "Roboto" };
            // Binding by key lets the caption change when the resource stored under textKey is
            // replaced.
            span.SetDynamicResource(Span.TextProperty, textKey);
            return span;
        }

        /// <summary>
        /// A transparent period acts as a gap whose width grows with fontSize. Size 10 separates a
        /// caption from its value; size 1 leaves a small trailing gap.
        /// </summary>
        private static Span CreateSpacerSpan(double fontSize)
        {
            return new Span
            {
                Text = ".",
                FontSize = fontSize,
                TextColor = Colors.Transparent
            };
        }

        private static Label CreateActionLabel(string textKey, string colorKey)
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = GetResource<double>("_FontSizeSmall"),
                Padding = new Thickness(10, 0),
                FontFamily = "RobotoBold",
                TextColor = GetResource<Color>(colorKey)
            };
            label.SetDynamicResource(Label.TextProperty, textKey);
            return label;
        }

        private static Frame CreateActionFrame(string colorKey, View content)
        {
            // Action frames start hidden; callers make visible the ones that apply.
            return new Frame
            {
                Style = GetResource<Style>("_FrameStylePanel"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = GetResource<Color>(colorKey),
                IsVisible = false,
                Content = content
            };
        }

        private static Label CreateStatusLabel(string textKey, string colorKey)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 5),
                TextColor = GetResource<Color>(colorKey),
                FontFamily = "RobotoBold",
                FontSize = GetResource<double>("_FontSizeSmall")
            };
            label.SetDynamicResource(Label.TextProperty, textKey);
            return label;
        }

        private static VerticalStackLayout CreateStatusPanel(string colorKey, View content)
        {
            // Banners also start hidden, and HideStatusPanels hides them again.
            var panel = new VerticalStackLayout
            {
                BackgroundColor = GetResource<Color>(colorKey),
                IsVisible = false
            };
            panel.Children.Add(content);
            return panel;
        }

        private static T GetResource<T>(string key)
        {
            // Any failure falls back to default: no running application, a missing key, or a value
            // of another type. A missing color then gives null and a missing font size gives 0,
            // with no exception.
            if (Application.Current != null
                && Application.Current.Resources.TryGetValue(key, out var value)
                && value is T resource)
            {
                return resource;
            }

            return default!;
        }
    }
}
