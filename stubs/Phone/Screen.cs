// Stand-in for the phone's display and touch screen: reads what a Forms page shows as text lines, numbering each
// visible element (labels, buttons, image buttons, entries and editors, pickers, switches, check boxes, list and
// collection rows, tappable areas, views that take touches through an effect), and acts on a numbered element as a
// finger would (Tap, Type, Pick; a drag is the phone's, on the element's native view).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>One numbered element of the screen; the row members are set when it stands in a list or collection row.</summary>
    public sealed class ScreenItem
    {
        public Element Element { get; init; }
        public ListView List { get; init; }
        public Cell Cell { get; init; }
        public int RowIndex { get; init; }
        public ItemsView Items { get; init; }
        public object RowItem { get; init; }
        public Element RowRoot { get; init; }
    }

    public sealed class Screen
    {
        readonly List<ScreenItem> items = new List<ScreenItem>();
        readonly StringBuilder text = new StringBuilder();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews;

        Screen(ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews) { this.itemViews = itemViews; }

        public IReadOnlyList<ScreenItem> Items => items;
        public string Text => text.ToString();

        /// <summary>Reads a page (the popup on top when there is one) into numbered lines; with no page, the caption.</summary>
        public static Screen Read(Page page, Page popup, ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews, string caption)
        {
            var screen = new Screen(itemViews);
            if (page == null) {
                screen.text.AppendLine($"== {caption} ==");
                return screen;
            }
            var shown = popup ?? page;
            screen.text.AppendLine(popup == null ? $"== {PagePath(page)} ==" : $"== {PagePath(page)} | popup {PagePath(popup)} ==");
            if (!string.IsNullOrEmpty(shown.Title)) screen.text.AppendLine("title: " + shown.Title);
            screen.Walk(shown, null);
            return screen;
        }

        /// <summary>The page's class and the app views named ...Page it shows inside (pages made of swapped views).</summary>
        static string PagePath(Page page)
        {
            var names = new List<string> { page.GetType().Name };
            void Find(Element e)
            {
                foreach (var child in Children(e)) {
                    if (child is VisualElement v && !v.IsVisible) continue;
                    if (!IsForms(child.GetType()) && child.GetType().Name.EndsWith("Page", StringComparison.Ordinal)) names.Add(child.GetType().Name);
                    Find(child);
                }
            }
            Find(page);
            return string.Join(" > ", names);
        }

        static bool IsForms(Type t) => t.Assembly == typeof(Element).Assembly;

        /// <summary>The elements a view shows, in reading order (a grid's by row, then column).</summary>
        static IEnumerable<Element> Children(Element e)
        {
            if (e is ListView || e is ItemsView) return Enumerable.Empty<Element>();
            var children = ((IElementController)e).LogicalChildren.ToList();
            if (e is Grid)
                return children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c)).ToList();
            return children;
        }

        void Add(string line, ScreenItem item)
        {
            items.Add(item);
            text.Append('[').Append(items.Count).Append("] ").AppendLine(line);
        }

        void Add(Element element, string line, ScreenItem row) => Add(line, new ScreenItem {
            Element = element, List = row?.List, Cell = row?.Cell, RowIndex = row?.RowIndex ?? -1,
            Items = row?.Items, RowItem = row?.RowItem, RowRoot = row?.RowRoot,
        });

        void Walk(Element e, ScreenItem row)
        {
            if (e is VisualElement v && !v.IsVisible) return;
            string leaf = Describe(e);
            if (leaf != null) {
                Add(e, leaf, row);
                return;
            }
            if (e is ListView list) {
                WalkList(list);
                return;
            }
            if (e is ItemsView itemsView) {
                WalkItems(itemsView);
                return;
            }
            if (e is View view && HasTap(view) && !HasControls(view)) {
                Add(e, "tap: " + Summary(view), row);
                return;
            }
            foreach (var child in Children(e)) Walk(child, row);
        }

        void WalkList(ListView list)
        {
            if (list.Header is Element header) Walk(header, null);
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            int index = 0;
            foreach (var cell in cells.ToList()) {
                var row = new ScreenItem { List = list, Cell = cell, RowIndex = index++, RowRoot = cell };
                switch (cell) {
                    case TextCell t: Add(cell, "row: " + Join(t.Text, t.Detail), row); break;
                    case SwitchCell s: Add(cell, $"switch: {s.Text} [{(s.On ? "on" : "off")}]", row); break;
                    case EntryCell en: Add(cell, $"entry: {en.Label} \"{en.Text}\"", row); break;
                    case ViewCell vc when vc.View != null:
                        if (HasControls(vc.View)) {
                            Add(cell, "row:", row);
                            Walk(vc.View, row);
                        }
                        else Add(cell, "row: " + Summary(vc.View), row);
                        break;
                    default: Add(cell, "row: " + cell.BindingContext, row); break;
                }
            }
            if (list.Footer is Element footer) Walk(footer, null);
        }

        void WalkItems(ItemsView itemsView)
        {
            if (itemsView.ItemsSource == null) return;
            var views = itemViews.GetOrCreateValue(itemsView);
            int index = 0;
            foreach (var item in itemsView.ItemsSource.Cast<object>().ToList()) {
                View view = null;
                if (item != null && itemsView.ItemTemplate != null && !views.TryGetValue(item, out view)) {
                    var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                    view = (View)template.CreateContent();
                    view.BindingContext = item;
                    view.Parent = itemsView;
                    views[item] = view;
                }
                var row = new ScreenItem { Items = itemsView, RowItem = item, RowIndex = index++, RowRoot = view };
                if (view == null) Add(itemsView, "row: " + item, row);
                else if (HasControls(view)) {
                    Add(view, "row:", row);
                    Walk(view, row);
                }
                else Add(view, "row: " + Summary(view), row);
            }
        }

        /// <summary>The one line of a control (null for a container).</summary>
        static string Describe(Element e)
        {
            string Off(VisualElement v) => v.IsEnabled ? "" : " (disabled)";
            switch (e) {
                case Label l:
                    var t = LabelText(l);
                    return string.IsNullOrWhiteSpace(t) ? (HasTap(l) ? "tap: (label)" : null) : (HasTap(l) ? "tap: " : "label: ") + t;
                case Button b: return "button: " + b.Text + Off(b);
                case ImageButton ib: return "image button: " + ImageName(ib.Source, ib) + Off(ib);
                case Entry en: return "entry: " + InputText(en.Text, en.Placeholder, en.IsPassword) + (en.IsReadOnly ? " (read-only)" : "") + Off(en);
                case Editor ed: return "editor: " + InputText(ed.Text, ed.Placeholder, false) + (ed.IsReadOnly ? " (read-only)" : "") + Off(ed);
                case SearchBar sb: return "search: " + InputText(sb.Text, sb.Placeholder, false) + Off(sb);
                case Picker p:
                    var options = p.Items.Select((x, i) => i + ":" + x);
                    return $"picker: {(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "(" + p.Title + ")")} [{string.Join(", ", options)}]" + Off(p);
                case DatePicker dp: return "date: " + dp.Date.ToString(dp.Format) + Off(dp);
                case TimePicker tp: return "time: " + DateTime.Today.Add(tp.Time).ToString(tp.Format) + Off(tp);
                case Switch s: return $"switch: [{(s.IsToggled ? "on" : "off")}]" + Off(s);
                case CheckBox c: return $"check: [{(c.IsChecked ? "x" : " ")}]" + Off(c);
                case RadioButton r: return $"radio: ({(r.IsChecked ? "o" : " ")}) {r.Content}" + Off(r);
                case Slider sl: return FormattableString.Invariant($"slider: {sl.Value} ({sl.Minimum}-{sl.Maximum}, {sl.Width:0.##} dp wide)") + Off(sl);
                case Stepper st: return $"stepper: {st.Value} ({st.Minimum}-{st.Maximum})" + Off(st);
                case ActivityIndicator a: return a.IsRunning ? "busy..." : null;
                case ProgressBar pb: return $"progress: {pb.Progress:P0}";
                case WebView w: return "web: " + (w.Source is UrlWebViewSource u ? u.Url : w.Source is HtmlWebViewSource ? "(html)" : "");
                case Image i: return HasTap(i) ? "tap: " + ImageName(i.Source, i) : null;
                case View tv when tv.Effects.Count > 0: return $"touch: {tv.GetType().Name} ({tv.Width:0} x {tv.Height:0} dp)";
                default: return null;
            }
        }

        static string LabelText(Label l) => Flat(l.FormattedText != null ? l.FormattedText.ToString() : l.Text);

        static string Flat(string s) => s?.Replace("\r", "").Replace("\n", " | ").Trim();

        static string InputText(string text, string placeholder, bool password) =>
            !string.IsNullOrEmpty(text) ? "\"" + (password ? new string('*', text.Length) : Flat(text)) + "\"" : "(" + placeholder + ")";

        static string Join(params string[] parts) => string.Join(" - ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(Flat));

        /// <summary>An image by its file or address; else by the app's own enum-valued settings of the view that shows it.</summary>
        static string ImageName(ImageSource source, Element element)
        {
            if (source is FileImageSource f) return "image " + f.File;
            if (source is UriImageSource u) return "image " + u.Uri;
            for (var e = element; e != null && !(e is Page); e = e.Parent) {
                if (IsForms(e.GetType())) continue;
                var names = e.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)
                    .Where(p => p.PropertyType.IsEnum && !IsForms(p.PropertyType) && p.GetIndexParameters().Length == 0).Select(p => p.GetValue(e)?.ToString()).ToList();
                if (names.Count > 0) return "image " + string.Join(" ", names);
            }
            return "image";
        }

        /// <summary>The texts a tappable area shows, as one caption.</summary>
        static string Summary(Element e)
        {
            var texts = new List<string>();
            void Collect(Element x)
            {
                if (x is VisualElement v && !v.IsVisible) return;
                switch (x) {
                    case Label l: if (!string.IsNullOrWhiteSpace(LabelText(l))) texts.Add(LabelText(l)); return;
                    case Image i: texts.Add("(" + ImageName(i.Source, i) + ")"); return;
                    case ActivityIndicator a: if (a.IsRunning) texts.Add("busy..."); return;
                }
                if (x.GetType().Name == "CachedImage") {
                    texts.Add("(" + ImageName(null, x) + ")");
                    return;
                }
                foreach (var child in Children(x)) Collect(child);
            }
            Collect(e);
            var caption = string.Join(" / ", texts.Distinct());
            if (e is VisualElement ve && !ve.IsEnabled) caption += " (disabled)";
            return caption.Length > 0 ? caption : "(" + e.GetType().Name + ")";
        }

        static bool HasTap(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>Whether something inside takes a finger or a keyboard of its own.</summary>
        static bool HasControls(Element e)
        {
            foreach (var child in Children(e)) {
                if (child is VisualElement v && !v.IsVisible) continue;
                if (child is Button || child is ImageButton || child is InputView || child is Picker || child is DatePicker || child is TimePicker
                    || child is Switch || child is CheckBox || child is RadioButton || child is Slider || child is Stepper
                    || child is ListView || child is ItemsView || (child is View cv && HasTap(cv)) || HasControls(child))
                    return true;
            }
            return false;
        }

        /// <summary>A finger on the element: the control itself, else the nearest tappable view around it, else its row.</summary>
        public static string Tap(ScreenItem item)
        {
            for (var e = item.Element; e != null && !(e is Page); e = e.Parent) {
                if (e is VisualElement ve && !ve.IsEnabled) return "it is disabled";
                switch (e) {
                    case Button b: b.SendClicked(); return null;
                    case ImageButton ib: ib.SendClicked(); return null;
                    case Switch s: s.IsToggled = !s.IsToggled; return null;
                    case CheckBox c: c.IsChecked = !c.IsChecked; return null;
                    case RadioButton r: r.IsChecked = true; return null;
                    case InputView _: return "type into it: type N TEXT";
                    case Picker _: return "choose with: pick N I";
                }
                if (e is View v && HasTap(v)) {
                    var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    var single = taps.Where(t => t.NumberOfTapsRequired <= 1).ToList();
                    foreach (var tap in single.Count > 0 ? single : taps) tap.SendTapped(v);
                    return null;
                }
                if (e == item.RowRoot) break;
            }
            if (item.List != null) {
                if (item.Cell is ViewCell vc && vc.View is View cv && HasTap(cv) && item.Element == item.Cell) return Tap(new ScreenItem { Element = cv });
                if (item.Cell is SwitchCell sc) sc.On = !sc.On;
                else item.List.NotifyRowTapped(item.RowIndex, item.Cell);
                return null;
            }
            if (item.Items is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None) {
                if (sv.SelectionMode == SelectionMode.Single) sv.SelectedItem = item.RowItem;
                else if (!sv.SelectedItems.Remove(item.RowItem)) sv.SelectedItems.Add(item.RowItem);
                return null;
            }
            return "nothing there answers a tap";
        }

        /// <summary>Writes into an entry, editor or search bar as the keyboard does: the text changes, up to its MaxLength.</summary>
        public static string Type(ScreenItem item, string value)
        {
            switch (item.Element) {
                case InputView input when input.IsEnabled && !input.IsReadOnly:
                    input.Text = value.Length > input.MaxLength ? value.Substring(0, input.MaxLength) : value;
                    (input as Entry)?.SendCompleted(); // the keyboard's done key ends the typing
                    return null;
                case EntryCell cell: cell.Text = value; return null;
                case InputView _: return "it takes no typing";
                default: return "it is not a text field";
            }
        }

        /// <summary>Chooses option I (as listed) of a picker.</summary>
        public static string Pick(ScreenItem item, int index)
        {
            if (!(item.Element is Picker p)) return "it is not a picker";
            if (!p.IsEnabled) return "it is disabled";
            if (index < 0 || index >= p.Items.Count) return $"no option {index}";
            p.SelectedIndex = index;
            return null;
        }
    }
}
