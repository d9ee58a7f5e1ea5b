/*
 * Shows a list of disk entries gathered by a DiskInfoCollector on a Xamarin.Forms page built
 * entirely in code. The constructor builds the list view, loads disk models into the collector and
 * then makes the collector the binding context, so the list's items source binding resolves
 * against it. Each item is drawn by a cell of caption and value label rows, whose captions and
 * binding paths are looked up by numeric id in the string table.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Localization;
using SystemInfo.Disks;

namespace quarovik.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class LogicalDiskPage : ContentPage {
        DiskInfoCollector _DiskInfo;
        ListView _DiskListView;
        public LogicalDiskPage() {
            InitializeComponent();
            this.Title = App.loginViewModel.Target;
            _DiskInfo = new DiskInfoCollector();
            // Models are loaded before BindingContext is set, so the first binding pass already
            // sees a filled collection.
            _DiskInfo.InfoModels = _DiskInfo.LoadDisks();
            BindingContext = _DiskInfo;
            NavigationPage.SetBackButtonTitle(this, "Back"); //Backボタン
        }

        /// <summary>
        /// The items source binding path comes from the string table, so the collector must expose
        /// a property with that name.
        /// </summary>
        void InitializeComponent() {
            _DiskListView = new ListView {
                StyleId = StringTable.GetString(6774),
                Footer = "",
                SelectionMode = ListViewSelectionMode.None,
                MinimumHeightRequest = 40d,
                HasUnevenRows = true
            };
            _DiskListView.SetBinding(ListView.ItemsSourceProperty, StringTable.GetString(7084));
            _DiskListView.ItemTemplate = new DataTemplate(CreateDiskCell);
            Content = _DiskListView;
        }

        /// <summary>
        /// DataTemplate calls this factory for each cell it creates, and each cell's labels bind
        /// against that row's item.
        /// </summary>
        static object CreateDiskCell() {
            var body = new StackLayout { Padding = new Thickness(10d) };

            var firstCaption = CreateCaption(10002);
            firstCaption.HorizontalOptions = LayoutOptions.Start;
            body.Children.Add(CreateRow(firstCaption, CreateValue(10018)));

            var secondValue = CreateValue(10056);
            // A left padding of 30 pushes this value away from its caption.
            secondValue.Padding = new Thickness(30d, 0d, 0d, 0d);
            secondValue.HorizontalOptions = LayoutOptions.Start;
            var secondRow = CreateRow(CreateCaption(10038), secondValue);
            secondRow.HorizontalOptions = LayoutOptions.Start;
            body.Children.Add(secondRow);

            var thirdRow = CreateRow(CreateCaption(10072), CreateValue(10100));
            thirdRow.HorizontalOptions = LayoutOptions.Start;
            body.Children.Add(thirdRow);

            var fourthRow = CreateRow(CreateCaption(10126), CreateValue(10152));
            fourthRow.HorizontalOptions = LayoutOptions.Start;
            body.Children.Add(fourthRow);

            var fifthRow = CreateRow(CreateCaption(10176), CreateValue(10202));
            fifthRow.HorizontalOptions = LayoutOptions.Start;
            body.Children.Add(fifthRow);

            body.Children.Add(CreateRow(CreateCaption(10226), CreateValue(10252)));

            var note = CreateValue(8374);
            note.MaxLines = 3;
            note.HorizontalOptions = LayoutOptions.Start;
            body.Children.Add(note);

            return new ViewCell { View = body };
        }

        static Label CreateCaption(int textId) {
            return new Label {
                Text = StringTable.GetString(textId),
                TextColor = Color.Gray
            };
        }

        /// <summary>
        /// The id selects a binding path rather than display text, so the label shows whatever the
        /// item holds at that path.
        /// </summary>
        static Label CreateValue(int pathId) {
            var label = new Label();
            label.SetBinding(Label.TextProperty, StringTable.GetString(pathId));
            return label;
        }

        /// <summary>
        /// Children are added in argument order, so a caption passed first sits to the left of its
        /// value.
        /// </summary>
        static StackLayout CreateRow(params View[] children) {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var child in children) {
                row.Children.Add(child);
            }
            return row;
        }
    }
}
