/*
 * Shows the details of network adapters as a scrolling list of cards. The constructor builds the
 * list, fills a NetworkInfoCollector with the loaded adapters and makes that collector the page's
 * binding context. The list's items source is bound through a path read from the string table.
 * Each item is drawn by RowTemplateLoader as a stack of caption and value pairs with thin lines
 * between them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SystemInfo.Network;
using static Localization.StringTable;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class NetworkPage : ContentPage
    {
        // adapter information shown in the list //
        private NetworkInfoCollector networkInfo;

        private ListView infoListView;

        public NetworkPage()
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            networkInfo = new NetworkInfoCollector();
            // Adapters are stored in InfoModels before the collector becomes the binding context,
            // so the list already finds them loaded when bindings are applied.
            networkInfo.InfoModels = networkInfo.LoadAdapters();
            BindingContext = networkInfo;
            // This sets the back button text for pages pushed on top of this one, not for this
            // page.
            NavigationPage.SetBackButtonTitle(this, GetString(6558));
        }

        // Builds the list that shows the adapter details //
        private void InitializeComponent()
        {
            infoListView = new ListView
            {
                StyleId = GetString(6774),
                SelectionMode = ListViewSelectionMode.None,
                Footer = "",
                MinimumHeightRequest = 40d,
                HasUnevenRows = true
            };
            infoListView.SetBinding(ListView.ItemsSourceProperty, GetString(7084));
            infoListView.ItemTemplate = new DataTemplate(new RowTemplateLoader().LoadDataTemplate);

            Content = infoListView;
        }

        /// <summary>
        /// LoadDataTemplate is passed to DataTemplate as a factory, so it runs once for each cell
        /// the list creates.
        /// </summary>
        private sealed class RowTemplateLoader
        {
            // Creates one card of captioned values //
            internal object LoadDataTemplate()
            {
                StackLayout card = new StackLayout
                {
                    Padding = new Thickness(10d),
                    Margin = new Thickness(0d, 20d, 0d, 20d),
                    Spacing = 10d
                };

                // Each call passes a caption key and a value-path key, both looked up in the
                // string table. A null option keeps the layout default.
                AddRow(card, 16888, 16912, LayoutOptions.FillAndExpand, null);
                AddSeparator(card);
                AddRow(card, 16934, 16956, LayoutOptions.Start, LayoutOptions.Start);
                AddSeparator(card);
                AddRow(card, 16976, 17014, null, null);
                AddSeparator(card);
                AddRow(card, 17050, 17076, LayoutOptions.Start, null);
                AddSeparator(card);
                AddRow(card, 17100, 17128, null, null);
                AddSeparator(card);
                AddRow(card, 17154, 17180, null, null);
                AddSeparator(card);
                AddRow(card, 17204, 17232, null, null);
                AddSeparator(card);
                AddRow(card, 8308, 8328, null, null);
                AddSeparator(card);
                AddRow(card, 17258, 17296, null, null);
                AddSeparator(card);
                AddRow(card, 17332, 17372, null, null);
                AddSeparator(card);
                AddRow(card, 8346, 8374, null, null);
                AddSeparator(card);
                AddRow(card, 17410, 17468, null, null);
                AddSeparator(card);
                AddRow(card, 17524, 17570, null, null);

                // Wrapped in a ViewCell because ListView item templates must produce cells.
                return new ViewCell { View = card };
            }

            // Adds a grey caption with its bound value below it //
            private static void AddRow(StackLayout card, int captionKey, int valueKey, LayoutOptions? rowOptions, LayoutOptions? valueOptions)
            {
                StackLayout row = new StackLayout { Orientation = StackOrientation.Vertical };
                // Nullable options let callers keep the defaults instead of forcing a value.
                if (rowOptions.HasValue)
                {
                    row.HorizontalOptions = rowOptions.Value;
                }

                // The caption's font size is read from the string table and parsed with
                // FontSizeConverter.
                Label caption = new Label
                {
                    Text = GetString(captionKey),
                    TextColor = Color.Gray,
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(GetString(5530))
                };
                row.Children.Add(caption);

                Label value = new Label { Padding = new Thickness(7d, 0d, 0d, 0d) };
                // The binding path resolves against each list item, not against the page's
                // collector.
                value.SetBinding(Label.TextProperty, GetString(valueKey));
                if (valueOptions.HasValue)
                {
                    value.HorizontalOptions = valueOptions.Value;
                }
                row.Children.Add(value);

                card.Children.Add(row);
            }

            // Adds a thin grey line between rows //
            private static void AddSeparator(StackLayout card)
            {
                // A box 0.7 units tall stretched to full width acts as a hairline divider.
                card.Children.Add(new BoxView
                {
                    HeightRequest = 0.7,
                    Color = Color.Gray,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                });
            }
        }
    }
}
