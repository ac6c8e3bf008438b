// Stand-in for the phone's screen and touch: the current page as text, and taps, typing, picking,
// the back key and answers to alerts. Everything runs on the Android stand-in's UI thread; each
// action waits for the app's async work to settle.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.StandIn;
using WindowManagerFlags = Android.Views.WindowManagerFlags;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Phone
{
    /// <summary>The phone can't do what was asked (nothing shows that text, no alert is open...).</summary>
    public sealed class PhoneException : Exception
    {
        public PhoneException(string message) : base(message)
        {
        }
    }

    public sealed class Screen
    {
        /// <summary>One line of the screen: what it shows, the text that finds it, and the element behind it.</summary>
        record Line(string Show, string Key, Element Target, int Indent = 0);

        /// <summary>The views realised for a list's items.</summary>
        record Realised(List<object> Items, List<Element> Views)
        {
            public View Empty { get; set; }
        }

        readonly MauiAppCompatActivity activity;
        readonly MainLooper looper = MainLooper.Main;
        readonly ConditionalWeakTable<Element, Realised> lists = new();
        readonly List<Exception> errors = new();
        readonly List<Exception> lastErrors = new();
        int openedBefore;
        bool busy;

        internal Screen(MauiAppCompatActivity activity) => this.activity = activity;

        /// <summary>How long an action waits at most for the app to settle.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);

        public Window Window => activity.MauiWindow;

        /// <summary>The page on the screen.</summary>
        public Page Page => looper.Invoke(CurrentPage);

        /// <summary>The open alert, action sheet or prompt, or null.</summary>
        public Dialog Dialog => Dialog.Current;

        /// <summary>Everything the app asked the browser, launcher, mail app or dialer to open since start.</summary>
        public IReadOnlyList<string> Opened => Outside.Opened;

        /// <summary>Exceptions that escaped the app since start (a real phone would have crashed).</summary>
        public IReadOnlyList<Exception> Errors => errors.ToList();

        /// <summary>MainActivity's window flags say Secure (no screenshots).</summary>
        public bool IsSecure => activity.Window.Flags.HasFlag(WindowManagerFlags.Secure);

        /// <summary>Runs code on the UI thread (e.g. to read a view model).</summary>
        public T Invoke<T>(Func<T> func) => looper.Invoke(func);

        public void Invoke(Action action) => looper.Invoke(action);

        /// <summary>Waits until the app has settled; false if it was still busy when the time ran out.</summary>
        public bool Settle(TimeSpan? timeout = null)
        {
            var done = looper.WaitIdle(timeout ?? Timeout, () => Dialog.Current != null);
            looper.Invoke(activity.ShowPages);
            done &= looper.WaitIdle(timeout ?? Timeout, () => Dialog.Current != null);
            var found = looper.TakeErrors();
            lastErrors.AddRange(found);
            errors.AddRange(found);
            busy = !done;
            return done;
        }

        // ---------------------------------------------------------------- touch

        /// <summary>Runs one command line: tap, type, pick, back, answer, wait. Returns a note for the user, or null.</summary>
        public string Do(string line)
        {
            line = line.Trim();
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line[..space];
            var rest = space < 0 ? "" : line[(space + 1)..].Trim();
            (string, string) Pair()
            {
                var m = Regex.Match(rest, @"^(.*?)\s*=\s?(.*)$");
                if (!m.Success)
                    throw new PhoneException($"write: {verb} <what> = <text>");
                return (m.Groups[1].Value.Trim(), m.Groups[2].Value);
            }
            switch (verb)
            {
                case "tap": return Tap(rest) ? null : $"(nothing reacts to \"{rest}\")";
                case "type": { var (what, text) = Pair(); Type(what, text); return null; }
                case "pick": { var (what, item) = Pair(); Pick(what, item); return null; }
                case "back": return Back() ? null : "(back: nothing to go back to; Android would close the app)";
                case "answer": Answer(rest); return null;
                case "wait": Wait(); return null;
                default: throw new PhoneException("commands: tap <text>, type <placeholder> = <text>, pick <picker> = <item>, back, answer <button>, wait, quit");
            }
        }

        /// <summary>Taps the element showing <paramref name="text"/> (or an image by file name). False if nothing reacts.</summary>
        public bool Tap(string text) => Act(() =>
        {
            if (Dialog.Current != null)
                throw new PhoneException($"an {Dialog.Current.Kind} is open: answer it first");
            return React(Find(Walk(), text, l => l.Target != null, "shows").Target);
        });

        /// <summary>Types <paramref name="text"/> into the entry or editor whose placeholder is <paramref name="placeholder"/> (or an open prompt).</summary>
        public void Type(string placeholder, string text) => Act(() =>
        {
            if (Dialog.Current is { Kind: "prompt" } prompt)
                prompt.Text = text;
            else
            {
                var input = (InputView)Find(Walk(), placeholder, l => l.Target is InputView, "is an entry with the placeholder").Target;
                if (!input.IsEnabled || input.IsReadOnly)
                    throw new PhoneException($"the entry \"{placeholder}\" takes no input");
                // The whole text replaces the entry's text in one assignment, so the app sees a
                // single text change, unlike typing on an Android keyboard, where the text changes
                // once per key.
                App(() => input.Text = text);
            }
            return true;
        });

        /// <summary>Picks <paramref name="item"/> in the picker titled <paramref name="picker"/> (or the picker's number, from 1).</summary>
        public void Pick(string picker, string item) => Act(() =>
        {
            var pickers = Walk().Where(l => l.Target is Picker).ToList();
            var chosen = int.TryParse(picker, out var n) && n >= 1 && n <= pickers.Count
                ? pickers[n - 1]
                : Find(pickers, picker, _ => true, "is a picker titled");
            var p = (Picker)chosen.Target;
            var index = p.Items.IndexOf(item);
            if (index < 0)
                index = p.Items.ToList().FindIndex(i => i != null && i.Contains(item, StringComparison.Ordinal));
            if (index < 0)
                throw new PhoneException($"the picker has no \"{item}\" (it has: {string.Join(" | ", p.Items)})");
            // The index is set directly: no list dialog opens, unlike a picker on Android, which
            // shows its items in a dialog when tapped and changes the selection only once one is
            // chosen there.
            App(() => p.SelectedIndex = index);
            return true;
        });

        /// <summary>The back key. False when nothing takes it (Android would close the app).</summary>
        public bool Back() => Act(() =>
        {
            if (Dialog.Current is { } dialog)
            {
                dialog.Answer(dialog.Buttons.Last());
                return true;
            }
            var handled = false;
            App(() => handled = ((IWindow)Window).BackButtonClicked());
            return handled;
        });

        /// <summary>Taps <paramref name="button"/> on the open alert.</summary>
        public void Answer(string button) => Act(() =>
        {
            var dialog = Dialog.Current ?? throw new PhoneException("no alert is open");
            var match = dialog.Buttons.FirstOrDefault(b => b == button)
                ?? dialog.Buttons.FirstOrDefault(b => string.Equals(b.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? throw new PhoneException($"the {dialog.Kind} has no button \"{button}\" (it has: {string.Join(", ", dialog.Buttons)})");
            dialog.Answer(match);
            return true;
        });

        /// <summary>Lets the app's async work settle (longer than after an action).</summary>
        public void Wait() => Act(() => true, TimeSpan.FromSeconds(Math.Max(30, Timeout.TotalSeconds)));

        /// <summary>Shell navigation to <paramref name="route"/>, as the app does it; rethrows what the navigation threw.</summary>
        public void GoTo(string route)
        {
            Task task = null;
            Act(() => { task = Shell.Current.GoToAsync(route); return true; });
            if (task.IsFaulted)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(task.Exception.GetBaseException());
        }

        bool Act(Func<bool> onUi, TimeSpan? timeout = null)
        {
            openedBefore = Outside.Opened.Count;
            lastErrors.Clear();
            try { return looper.Invoke(onUi); }
            finally { Settle(timeout); }
        }

        /// <summary>Runs app code; what it throws is the app's error, not the phone's.</summary>
        void App(Action action)
        {
            try { action(); }
            catch (Exception e) when (e is not PhoneException)
            {
                var error = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
                lastErrors.Add(error);
                errors.Add(error);
            }
        }

        static Line Find(IEnumerable<Line> lines, string text, Func<Line, bool> fits, string what)
        {
            var candidates = lines.Where(l => l.Key != null && fits(l)).ToList();
            // "<text> #n": the n-th of several that show the same text
            if (Regex.Match(text, @"^(.*\S)\s+#(\d+)$") is { Success: true } nth)
                return candidates.Where(l => l.Key.Trim() == nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1)
                    ?? throw new PhoneException($"nothing on the screen {what} \"{text}\"");
            return candidates.FirstOrDefault(l => l.Key.Trim() == text.Trim())
                ?? candidates.FirstOrDefault(l => l.Key.Contains(text.Trim(), StringComparison.Ordinal))
                ?? throw new PhoneException($"nothing on the screen {what} \"{text}\"");
        }

        bool React(Element target)
        {
            switch (target)
            {
                case ShellSection tab:
                    var reacted = false;
                    App(() => reacted = ((IShellItemController)tab.Parent).ProposeSection(tab, true));
                    return reacted;
                case ToolbarItem item:
                    App(((IMenuItemController)item).Activate);
                    return true;
                case Button button:
                    if (!button.IsEnabled)
                        return false;
                    App(button.SendClicked);
                    return true;
                case ImageButton button:
                    if (!button.IsEnabled)
                        return false;
                    App(button.SendClicked);
                    return true;
            }
            for (var e = target; e != null && e is not Microsoft.Maui.Controls.Page; e = e.Parent)
            {
                if (e is VisualElement { IsEnabled: false })
                    return false;
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
                {
                    // Every tap recognizer fires on one tap, whatever its NumberOfTapsRequired, so
                    // a double-tap recognizer reacts here to a single tap, unlike on a phone,
                    // where it waits for the second tap.
                    var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    foreach (var tap in taps)
                        App(() => send.Invoke(tap, new object[] { view, null }));
                    return true;
                }
                if (e.Parent != null && lists.TryGetValue(e.Parent, out var realised) && realised.Views.IndexOf(e) is var index and >= 0)
                {
                    var item = realised.Items[index];
                    switch (e.Parent)
                    {
                        case SelectableItemsView { SelectionMode: SelectionMode.Single } single:
                            App(() => single.SelectedItem = item);
                            return true;
                        case SelectableItemsView { SelectionMode: SelectionMode.Multiple } multiple:
                            App(() => { if (!multiple.SelectedItems.Remove(item)) multiple.SelectedItems.Add(item); });
                            return true;
                        case ListView list:
                            App(() => list.NotifyRowTapped(index, (Cell)e));
                            return true;
                    }
                    return false;
                }
            }
            return false;
        }

        // ---------------------------------------------------------------- screen

        /// <summary>The current page as text, with the tab bar, an open alert and what the app opened elsewhere during the last action.</summary>
        public string Render() => looper.Invoke(() =>
        {
            var page = CurrentPage();
            var text = new List<string>
            {
                $"=== {Title(page)} ===" + (IsSecure ? "  (secure window)" : "")
            };
            text.AddRange(Walk().Where(l => l.Show != null).Select(l => new string(' ', 2 * l.Indent) + l.Show));
            if (Dialog.Current is { } dialog)
            {
                text.Add($"--- {dialog.Kind}: {dialog.Title} ---");
                if (!string.IsNullOrEmpty(dialog.Message))
                    text.Add(dialog.Message);
                if (dialog.Kind == "prompt")
                    text.Add($"[entry {dialog.Placeholder}: {dialog.Text}]");
                text.Add(string.Join(" ", dialog.Buttons.Select(b => $"[{b}]")));
            }
            text.AddRange(Outside.Opened.Skip(openedBefore).Select(o => "opened: " + o));
            text.AddRange(lastErrors.Select(e => "!! app error: " + Describe(e)));
            if (busy)
                text.Add("(the app is still busy)");
            return string.Join(Environment.NewLine, text);
        });

        static string Describe(Exception e)
        {
            var parts = new List<string>();
            for (var x = e; x != null; x = x.InnerException)
                parts.Add($"{x.GetType().Name}: {x.Message}");
            return string.Join(" <- ", parts);
        }

        static string Title(Page page) =>
            page == null ? "(no page)" : string.IsNullOrWhiteSpace(page.Title) ? page.GetType().Name : $"{page.GetType().Name}: {page.Title}";

        Page CurrentPage()
        {
            var modal = Window.Navigation.ModalStack.LastOrDefault();
            return Visible(modal ?? Window.Page);
        }

        /// <summary>
        /// A FlyoutPage always shows its Detail here, even when IsPresented is true, unlike a
        /// phone, where the flyout then covers the detail.
        /// </summary>
        static Page Visible(Page page) => page switch
        {
            Shell shell => shell.CurrentPage,
            NavigationPage nav => Visible(nav.CurrentPage),
            FlyoutPage flyout => Visible(flyout.Detail),
            TabbedPage tabs => Visible(tabs.CurrentPage),
            _ => page
        };

        /// <summary>The lines of the screen, top to bottom (on the UI thread).</summary>
        List<Line> Walk()
        {
            var lines = new List<Line>();
            var page = CurrentPage();
            if (page == null)
                return lines;
            // Each toolbar item becomes a line here, whatever its Order, unlike Android, where
            // items with Order Secondary go into the overflow menu and show only once it is
            // opened.
            foreach (var item in page.ToolbarItems)
                lines.Add(new Line($"[toolbar {item.Text}{Image(item.IconImageSource, " ")}]", item.Text ?? File(item.IconImageSource), item));
            Walk(page, 0, lines);
            if (Window.Page is Shell shell && Window.Navigation.ModalStack.Count == 0 && shell.CurrentItem is { } shellItem
                && shellItem.Items.Count > 1 && Shell.GetTabBarIsVisible(page))
            {
                var tabs = shellItem.Items.Where(t => t.IsVisible).ToList();
                lines.Add(new Line("tabs: " + string.Join(" | ", tabs.Select(t => t == shellItem.CurrentItem ? $"*{TabTitle(t)}*" : TabTitle(t))), null, null));
                lines.AddRange(tabs.Select(t => new Line(null, TabTitle(t), t)));
            }
            return lines;
        }

        static string TabTitle(ShellSection tab) =>
            !string.IsNullOrEmpty(tab.Title) ? tab.Title : tab.CurrentItem?.Title is { Length: > 0 } title ? title : tab.CurrentItem?.Route ?? tab.Route;

        void Walk(Element element, int indent, List<Line> lines)
        {
            if (element is VisualElement { IsVisible: false })
                return;
            void Add(string show, string key) => lines.Add(new Line(show, key, element, indent));
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (label.TextType == TextType.Html)
                        text = Html(text);
                    if (!string.IsNullOrWhiteSpace(text))
                        Add(text, text);
                    return;
                case Button button:
                    Add($"[button {button.Text}{Image(button.ImageSource, " ")}]{Disabled(button)}", string.IsNullOrEmpty(button.Text) ? File(button.ImageSource) : button.Text);
                    return;
                case ImageButton button:
                    Add($"[image button {File(button.Source)}]{Disabled(button)}", File(button.Source));
                    return;
                case Microsoft.Maui.Controls.Image image:
                    Add($"[image {File(image.Source)}]", File(image.Source));
                    return;
                case InputView input:
                    var kind = input switch { Editor => "editor", SearchBar => "search", _ => "entry" };
                    var shown = input is Entry { IsPassword: true } ? new string('•', input.Text?.Length ?? 0) : input.Text;
                    Add($"[{kind} {input.Placeholder}: {shown}]{Disabled(input)}", input.Placeholder ?? "");
                    return;
                case Picker picker:
                    Add($"[picker {picker.Title}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}] ({string.Join(" | ", picker.Items)})", picker.Title ?? "");
                    return;
                case WebView web:
                    Add(web.Source switch
                    {
                        UrlWebViewSource url => $"[web {url.Url}]",
                        HtmlWebViewSource html => $"[web page] {Html(html.Html)}",
                        _ => "[web]"
                    }, null);
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning)
                        Add("[busy]", null);
                    return;
                case ProgressBar progress:
                    Add($"[progress {progress.Progress * 100:0}%]", null);
                    return;
                case CommunityToolkit.Maui.Views.MediaElement media:
                    Add($"[media {media.Source}{(media.IsPlaying ? " (playing)" : "")}]", null);
                    return;
                case global::Maui.PDFView.PdfView pdf:
                    Add($"[pdf {pdf.Uri}]", null);
                    return;
                case Switch toggle:
                    Add($"[switch {(toggle.IsToggled ? "on" : "off")}]", null);
                    return;
                case CheckBox check:
                    Add(check.IsChecked ? "[x]" : "[ ]", null);
                    return;
                case ViewCell cell:
                    if (cell.View != null)
                        Walk(cell.View, indent, lines);
                    return;
                case TextCell cell:
                    Add(string.IsNullOrEmpty(cell.Detail) ? cell.Text : $"{cell.Text} / {cell.Detail}", cell.Text);
                    return;
                // Only the items or the empty view are walked, so a CollectionView's or ListView's
                // header and footer never show here, though a phone draws them.
                case ItemsView or ListView:
                    WalkItems(element, indent, lines);
                    return;
            }
            foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
                Walk(child, indent, lines);
        }

        /// <summary>A list's items, each realised from its template with the item as BindingContext; or its empty view.</summary>
        void WalkItems(Element list, int indent, List<Line> lines)
        {
            Realised realised = null;
            App(() => realised = Realise(list));
            if (realised == null)
            {
                lines.Add(new Line("[list: its items could not be shown]", null, list, indent));
                return;
            }
            for (var i = 0; i < realised.Views.Count; i++)
            {
                var item = new List<Line>();
                Walk(realised.Views[i], indent + 1, item);
                if (item.Count == 0)
                    item.Add(new Line("(item)", null, realised.Views[i], indent + 1));
                lines.AddRange(item.Select((l, n) => l with { Show = l.Show == null ? null : (n == 0 ? "- " : "  ") + l.Show, Indent = l.Indent - 1 }));
            }
            if (realised.Views.Count > 0 || list is not ItemsView items)
                return;
            if (items.EmptyViewTemplate != null && realised.Empty == null)
            {
                realised.Empty = items.EmptyViewTemplate.CreateContent() as View;
                if (realised.Empty != null)
                {
                    realised.Empty.BindingContext = items.EmptyView;
                    items.AddLogicalChild(realised.Empty);
                }
            }
            if ((realised.Empty ?? items.EmptyView) is View view)
            {
                if (view.Parent == null)
                    items.AddLogicalChild(view);
                Walk(view, indent, lines);
            }
            else if (items.EmptyView is string text)
                lines.Add(new Line(text, text, items, indent));
        }

        Realised Realise(Element list)
        {
            var source = list switch { ItemsView i => i.ItemsSource, ListView l => l.ItemsSource, _ => null };
            var items = source?.Cast<object>().ToList() ?? new List<object>();
            if (list is GroupableItemsView { IsGrouped: true })
                items = items.SelectMany(g => g as System.Collections.IEnumerable is { } e and not string ? e.Cast<object>() : new[] { g }).ToList();
            if (lists.TryGetValue(list, out var old) && old.Items.SequenceEqual(items, ReferenceEqualityComparer.Instance))
                return old;
            var realised = new Realised(items, new List<Element>());
            if (list is ListView listView)
            {
                realised.Views.AddRange(((ITemplatedItemsView<Cell>)listView).TemplatedItems);
            }
            else if (list is ItemsView itemsView)
            {
                foreach (var view in old?.Views ?? new())
                    itemsView.RemoveLogicalChild(view);
                // Every item gets a view from its template at once, unlike a CollectionView on
                // Android, which creates views only for the items near the visible area and reuses
                // them while scrolling.
                foreach (var item in items)
                {
                    var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                    var content = template?.CreateContent();
                    var view = content as Element ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    itemsView.AddLogicalChild(view);
                    realised.Views.Add(view);
                }
            }
            lists.AddOrUpdate(list, realised);
            return realised;
        }

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static string Image(ImageSource source, string before) => source == null ? "" : before + File(source);

        static string File(ImageSource source) => source switch
        {
            null => "",
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            FontImageSource font => "glyph " + font.Glyph,
            _ => source.GetType().Name
        };

        static string Html(string html)
        {
            // A WebView or an HTML label renders its markup on a phone; here each tag becomes a
            // space, runs of whitespace shrink to one space, entities stay as written, and text
            // over 300 characters is cut with an ellipsis.
            var text = Regex.Replace(Regex.Replace(html ?? "", "<[^>]*>", " "), @"\s+", " ").Trim();
            return text.Length > 300 ? text[..300] + "…" : text;
        }
    }
}
