// Stand-in for the phone: its screen, as text. One visible page is walked as a renderer would draw it;
// every element a user can read or touch becomes a numbered line (Item) that commands can name.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    // One numbered element of the screen.
    internal sealed class Item
    {
        public int Number;
        public string Kind;
        public Element Element;
        public string Name;
        public readonly List<string> Texts = new List<string>();
        public Action Tap;
        public string Value;

        public bool Enabled => Element switch
        {
            VisualElement visual => visual.IsEnabled,
            MenuItem menuItem => menuItem.IsEnabled,
            _ => true,
        };

        public string Line => $"[{Number}] {Kind}{(Name != null ? " #" + Name : "")}: {Value ?? string.Join(" | ", Texts)}{(Tap != null && Kind == "label" ? " (tap)" : "")}{(Enabled ? "" : " (disabled)")}";

        // How this item answers to a word: 0 by its number, 1 by its x:Name, 2 by a text, 3 not at all.
        public int Rank(string word) =>
            word == Number.ToString() ? 0
            : string.Equals(word, Name, StringComparison.OrdinalIgnoreCase) ? 1
            : Texts.Any(t => string.Equals(t?.Trim(), word, StringComparison.OrdinalIgnoreCase)) ? 2 : 3;
    }

    internal sealed class Screen
    {
        private static readonly FieldInfo NameScopeValues = typeof(NameScope).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance);

        // Row views made for a CollectionView at the last drawing, dropped at the next.
        private static readonly ConditionalWeakTable<ItemsView, List<View>> RowViews = new ConditionalWeakTable<ItemsView, List<View>>();

        private readonly List<Func<string>> lines = new List<Func<string>>();
        private readonly Dictionary<object, string> names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        private Item row;

        public List<Item> Items { get; } = new List<Item>();

        public string Text { get; private set; }

        public static Screen Draw(Page page, IEnumerable<Page> chain, bool menu, IEnumerable<string> dialogs)
        {
            var screen = new Screen();
            foreach (var shown in chain)
            {
                screen.LearnNames(shown);
            }

            screen.Print($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")}{(menu ? " (menu)" : "")} ==");
            foreach (var toolbarItem in chain.SelectMany(p => p.ToolbarItems).Distinct())
            {
                screen.Add("toolbar", toolbarItem, () => ((IMenuItemController)toolbarItem).Activate(), toolbarItem.Text);
            }

            screen.Walk(page);
            dialogs.ToList().ForEach(screen.Print);
            screen.Text = string.Join(Environment.NewLine, screen.lines.Select(line => line()));
            return screen;
        }

        private Item Add(string kind, Element element, Action tap, params string[] texts)
        {
            var item = new Item { Number = Items.Count + 1, Kind = kind, Element = element, Tap = tap };
            item.Texts.AddRange(texts.Where(t => t != null));
            if (element != null)
            {
                names.TryGetValue(element, out item.Name);
            }

            Items.Add(item);
            var indent = row != null ? "    " : "";
            lines.Add(() => indent + item.Line);
            return item;
        }

        private void Print(string line) => lines.Add(() => line);

        private void Walk(Element element)
        {
            if (element == null || (element is VisualElement ve && !ve.IsVisible))
            {
                return;
            }

            LearnNames(element);
            var tap = TapOf(element);
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (row != null && tap == null)
                    {
                        row.Texts.Add(text);
                    }
                    else
                    {
                        Add("label", label, tap, text);
                    }

                    break;
                case Entry entry:
                    Add("entry", entry, null, entry.Text, entry.Placeholder).Value = Shown(entry.IsPassword && entry.Text != null ? new string('*', entry.Text.Length) : entry.Text, entry.Placeholder);
                    break;
                case Editor editor:
                    Add("editor", editor, null, editor.Text, editor.Placeholder).Value = Shown(editor.Text, editor.Placeholder);
                    break;
                case Button button:
                    Add("button", button, button.SendClicked, button.Text ?? ImageName(button.ImageSource));
                    break;
                case ImageButton imageButton:
                    Add("image button", imageButton, imageButton.SendClicked, ImageName(imageButton.Source));
                    break;
                case CheckBox checkBox:
                    Add("check box", checkBox, null).Value = checkBox.IsChecked ? "[x]" : "[ ]";
                    break;
                case Switch toggle:
                    Add("switch", toggle, null).Value = toggle.IsToggled ? "on" : "off";
                    break;
                case Picker picker:
                    Add("picker", picker, null, picker.Title).Value =
                        $"{(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : Shown(null, picker.Title))} of {string.Join(", ", picker.Items)}";
                    break;
                case SearchBar searchBar:
                    Add("search bar", searchBar, null, searchBar.Text, searchBar.Placeholder).Value = Shown(searchBar.Text, searchBar.Placeholder);
                    break;
                case DatePicker datePicker:
                    // Dates show as yyyy-MM-dd and times as hh:mm whatever the picker's Format,
                    // which a real DatePicker or TimePicker uses for its text.
                    Add("date", datePicker, null).Value = datePicker.Date.ToString("yyyy-MM-dd");
                    break;
                case TimePicker timePicker:
                    Add("time", timePicker, null).Value = timePicker.Time.ToString(@"hh\:mm");
                    break;
                case WebView webView:
                    Print("web view " + (webView.Source as UrlWebViewSource)?.Url);
                    break;
                case ListView listView:
                    DrawList(listView);
                    break;
                case ItemsView itemsView:
                    DrawItems(itemsView);
                    break;
                case TableView tableView:
                    DrawTable(tableView);
                    break;
                case Image image when tap != null:
                    Add("image", image, tap, ImageName(image.Source));
                    break;
                default:
                    if (tap != null && element is View)
                    {
                        Add("tap area", element, tap);
                    }

                    foreach (var child in element.LogicalChildren)
                    {
                        Walk(child);
                    }

                    break;
            }
        }

        // The x:Name of each element that the element's XAML names.
        private void LearnNames(Element element)
        {
            if (element.GetValue(NameScope.NameScopeProperty) is NameScope scope)
            {
                foreach (DictionaryEntry pair in (IDictionary)NameScopeValues.GetValue(scope))
                {
                    names.TryAdd(pair.Key, (string)pair.Value);
                }
            }
        }

        private void DrawList(ListView listView)
        {
            if (listView.Header is View top)
            {
                Walk(top);
            }

            ITemplatedItemsList<Cell> groups = listView.TemplatedItems;
            if (!listView.IsGroupingEnabled)
            {
                DrawCells(groups, 0, listView);
                return;
            }

            for (var g = 0; g < groups.Count; g++)
            {
                var group = groups.GetGroup(g);
                var header = group.HeaderContent switch
                {
                    TextCell textCell => textCell.Text,
                    ViewCell viewCell => string.Join(" | ", Texts(viewCell.View)),
                    _ => group.Name,
                };
                Print("-- " + header + " --");
                DrawCells(group, g, listView);
            }
        }

        private void DrawCells(ITemplatedItemsList<Cell> cells, int group, ListView listView)
        {
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var index = i;
                DrawRow("row", cell, () => listView.NotifyRowTapped(group, index, cell));
            }
        }

        private void DrawItems(ItemsView itemsView)
        {
            var made = RowViews.GetOrCreateValue(itemsView);
            made.ForEach(itemsView.RemoveLogicalChild);
            made.Clear();
            var groupable = itemsView as GroupableItemsView;
            var sources = groupable?.IsGrouped == true
                ? itemsView.ItemsSource?.Cast<object>().Select(g => (Group: g, Items: ((IEnumerable)g).Cast<object>().ToList()))
                : new[] { (Group: (object)null, Items: itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>()) };
            var count = 0;
            foreach (var (group, items) in sources ?? Enumerable.Empty<(object, List<object>)>())
            {
                if (group != null)
                {
                    var header = Make(itemsView, groupable.GroupHeaderTemplate, group, made);
                    Print("-- " + (header == null ? group.ToString() : string.Join(" | ", Texts(header))) + " --");
                }

                // Every item is drawn, with no scrolling, while a real CollectionView makes views
                // only for the rows on screen.
                foreach (var item in items)
                {
                    count++;
                    var view = Make(itemsView, itemsView.ItemTemplate, item, made);
                    var rowTap = TapOf(view);
                    DrawRow("row", view, () =>
                    {
                        if (itemsView is SelectableItemsView selectable && selectable.SelectionMode == SelectionMode.Single)
                        {
                            selectable.SelectedItem = item;
                        }
                        else if (itemsView is SelectableItemsView multiple && multiple.SelectionMode == SelectionMode.Multiple)
                        {
                            if (!multiple.SelectedItems.Remove(item))
                            {
                                multiple.SelectedItems.Add(item);
                            }
                        }

                        rowTap?.Invoke();
                    }, view == null ? item?.ToString() : null);
                }
            }

            // Only a string EmptyView is shown in this stub; a real CollectionView also shows an
            // EmptyView that is a view.
            if (count == 0 && itemsView.EmptyView is string empty)
            {
                Print(empty);
            }
        }

        private static View Make(ItemsView itemsView, DataTemplate template, object item, List<View> made)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, itemsView);
            }

            if (!(template?.CreateContent() is View view))
            {
                return null;
            }

            view.BindingContext = item;
            itemsView.AddLogicalChild(view);
            made.Add(view);
            return view;
        }

        private void DrawTable(TableView tableView)
        {
            for (var s = 0; s < tableView.Root.Count; s++)
            {
                var section = tableView.Root[s];
                if (!string.IsNullOrEmpty(section.Title))
                {
                    Print("-- " + section.Title + " --");
                }

                for (var r = 0; r < section.Count; r++)
                {
                    var (sectionIndex, rowIndex) = (s, r);
                    DrawRow("cell", section[r], () => tableView.Model.RowSelected(sectionIndex, rowIndex));
                }
            }
        }

        // A row: its own line with the texts of its labels, then the elements inside it that take a touch.
        private void DrawRow(string kind, Element content, Action tap, string text = null)
        {
            if (content is VisualElement ve && !ve.IsVisible)
            {
                return;
            }

            var item = row = Add(kind, content, tap, text);
            switch (content)
            {
                case TextCell textCell:
                    item.Texts.Add(textCell.Text);
                    item.Texts.Add(textCell.Detail);
                    break;
                case SwitchCell switchCell:
                    item.Texts.Add(switchCell.Text);
                    item.Value = switchCell.Text + (switchCell.On ? " (on)" : " (off)");
                    break;
                case EntryCell entryCell:
                    item.Texts.Add(entryCell.Label);
                    item.Texts.Add(entryCell.Text);
                    break;
                case ViewCell viewCell:
                    Walk(viewCell.View);
                    break;
                default:
                    Walk(content);
                    break;
            }

            item.Texts.RemoveAll(string.IsNullOrEmpty);
            row = null;
        }

        private static IEnumerable<string> Texts(Element element) => element is Label label
            ? new[] { label.FormattedText?.ToString() ?? label.Text }
            : element.LogicalChildren.SelectMany(Texts);

        private static Action TapOf(Element element)
        {
            if (!(element is View view) || element is Button || element is ImageButton)
            {
                return null;
            }

            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            return taps.Count == 0 ? null : () => taps.ForEach(t => t.SendTapped(view));
        }

        // A text field shows its text, or its placeholder in brackets while empty.
        private static string Shown(string text, string placeholder) =>
            !string.IsNullOrEmpty(text) ? text : string.IsNullOrEmpty(placeholder) ? "" : "(" + placeholder + ")";

        private static string ImageName(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            null => null,
            _ => "image",
        };
    }
}
