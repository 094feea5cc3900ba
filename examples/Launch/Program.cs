// The start: does the phone's part and nothing more. It boots the device stand-in from its settings
// (stubs/Android/device.json, or the file BRIBERIA_DEVICE names), taps the app's icon, prints the
// screen as text after each change and reads one command a line, from a terminal or a pipe.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.StandIn;
using BribeRia.Droid;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BribeRia.Launch
{
    /// <summary>
    /// Static state carries what was last printed between Read, Print, Settle and the command loop.
    /// All reads of the app's elements go through Phone.RunOnMain.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Printed once at start and again for any verb Run does not know.
        /// </summary>
        const string Commands = @"Commands, one a line:
  tap <name or text>                  an element, a dialog or popup button, the flyout (tap menu)
  row <n> [list]                      the n-th row (from 1) of a list
  type [entry] <text>                 type into an entry (named, or the only one shown)
  date [picker] <yyyy-MM-dd>          pick a date
  notification [n]                    tap a notification (the newest when n is left out)
  pull [list]                         pull a list down to refresh it
  back                                the Back key
  home                                the Home key: the app goes to the background
  open                                the app's icon: back to the front, or a new start
  sms <text>                          an incoming SMS
  push key=value key=""a b"" ...        a push message from the back end
  gps <lat> <lng> [accuracy] [speed]  a new GPS fix
  network on|off
  location on|off                     the device's location switch
  quit";

        #region The screen as text
        /// <summary>Something on the screen a command can reach, with the tap it gets (null: a tap does nothing).</summary>
        class Target
        {
            /// <summary>
            /// Name comes from a page field holding the element, and Text is what the element
            /// shows. A command can match either one.
            /// </summary>
            public string Name, Text;
            /// <summary>
            /// Set for entries and date pickers so the type and date commands can write to them.
            /// Null for menu, toolbar, dialog and row targets.
            /// </summary>
            public Element Element;
            public Action Tap;
        }

        class Screen
        {
            /// <summary>
            /// Lines hold shape plus text, one per shown element, and are what gets printed.
            /// </summary>
            public readonly List<string> Lines = new List<string>();
            /// <summary>The lines without their text: when these change, the screen itself changed.</summary>
            public readonly List<string> Shape = new List<string>();
            public readonly List<Target> Targets = new List<Target>();
            /// <summary>
            /// One entry per list shown. Rows holds one tap per row from index 0, so row n is
            /// Rows[n - 1].
            /// </summary>
            public readonly List<(string Name, ListView View, List<Action> Rows)> Lists = new List<(string, ListView, List<Action>)>();
            /// <summary>The toasts, notifications and crashes not printed yet.</summary>
            public readonly List<string> News = new List<string>();
            /// <summary>
            /// Running totals at read time. Print stores them in the _seen fields so the next Read
            /// reports only what came after.
            /// </summary>
            public int Toasts, Crashes, Opened;
            public List<NotificationRecord> Notifications;

            public string Text => string.Join(Environment.NewLine, Lines);
            public string Form => string.Join("\n", Shape);

            /// <summary>
            /// Add("Label title", "\"Hi\"") stores the shape Label title and the line Label title
            /// "Hi". With no text, the line is just the shape.
            /// </summary>
            public void Add(string shape, string text = null)
            {
                Shape.Add(shape);
                Lines.Add(string.IsNullOrEmpty(text) ? shape : shape + " " + text);
            }
        }

        /// <summary>
        /// _printedText decides whether Print writes the screen again. _printedForm lets the idle
        /// loop notice a change of layout without a full reprint.
        /// </summary>
        static string _printedText = "", _printedForm = "";
        static int _toastsSeen, _crashesSeen, _openedSeen;
        /// <summary>
        /// Notifications are judged new by membership, unlike toasts, crashes and opened screens,
        /// which are counted.
        /// </summary>
        static readonly HashSet<NotificationRecord> NotificationsSeen = new HashSet<NotificationRecord>();

        /// <summary>What the screen shows now: pages, popups, dialogs, and the toasts, notifications and crashes not printed yet.</summary>
        static Screen Read() => Phone.RunOnMain(() =>
        {
            var screen = new Screen();
            // Closed or in the background, the app shows nothing but what it put over other apps.
            var away = Phone.AppKilled || Phone.AppInBackground;
            // Pages, popups and dialogs are all dropped while the app is away. Only window views
            // over other apps still show.
            var pages = away ? new List<Page>() : PhonePlatform.ShownPages;
            if (Phone.AppKilled) screen.Add("(the app is closed)");
            else if (Phone.AppInBackground) screen.Add("(the home screen)");
            else if (pages.Count == 0) screen.Add("(" + Phone.CurrentActivity?.GetType().Name + ")");
            // The flyout opens by a swipe, or by the menu button on the navigation bar when there is one.
            if (pages.OfType<FlyoutPage>().LastOrDefault() is FlyoutPage flyout && (flyout.IsGestureEnabled || NavigationPage.GetHasNavigationBar(pages.Last())))
            {
                screen.Add("[menu]");
                // The menu target toggles, so tapping it twice closes the flyout again.
                screen.Targets.Add(new Target { Name = "menu", Tap = () => flyout.IsPresented = !flyout.IsPresented });
            }
            var popups = away ? new List<Rg.Plugins.Popup.Pages.PopupPage>() : PopupNavigation.PopupStack;
            var names = new Dictionary<Element, string>();
            // Names are gathered from every page and popup before any walk, so an element held in
            // another page's field still gets a name. The first name found wins.
            foreach (var page in pages.Concat(popups)) AddNames(names, page);
            // An open flyout lies over its detail: it comes last.
            foreach (var page in pages.OfType<ContentPage>().OrderBy(p => pages.OfType<FlyoutPage>().Any(f => f.Flyout == p))) AddPage(screen, page, "==", names);
            foreach (var popup in popups) AddPage(screen, popup, "== popup", names);
            foreach (var view in Phone.WindowViews)
                screen.Add("-- over other apps: " + view.GetType().Name + (view is Android.Widget.ImageView image ? " " + AppResources.NameOf(image.ImageResource) : ""));
            foreach (var dialog in away ? new List<DialogRecord>() : Phone.OpenDialogs)
            {
                screen.Add("-- dialog " + Quote(dialog.Title) + " " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")), Quote(dialog.Message));
                foreach (var button in dialog.Buttons) screen.Targets.Add(new Target { Text = button, Tap = () => dialog.Tap(button) });
            }

            var toasts = Phone.Toasts;
            screen.Toasts = toasts.Count;
            foreach (var toast in toasts.Skip(_toastsSeen)) screen.News.Add("toast: " + toast.Text);
            screen.Notifications = Phone.Notifications.ToList();
            for (int i = 0; i < screen.Notifications.Count; i++)
            {
                var n = screen.Notifications[i];
                // Notifications are numbered by their place in the shade, from 1, which is the
                // same number the notification command takes.
                if (!NotificationsSeen.Contains(n)) screen.News.Add("notification " + (i + 1) + ": " + OneLine(n.Title + " — " + n.Text + string.Concat(n.Lines.Select(l => "\n" + l))));
            }
            // Another app's screen (dialer, maps, settings, store) opens over the app.
            var opened = Phone.ExternalIntents;
            screen.Opened = opened.Count;
            foreach (var intent in opened.Skip(_openedSeen)) screen.News.Add("opened: " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
            var crashes = Phone.Crashes;
            screen.Crashes = crashes.Count;
            foreach (var crash in crashes.Skip(_crashesSeen)) screen.News.Add("crash: " + crash.GetType().Name + ": " + crash.Message);
            return screen;
        });

        static void AddPage(Screen screen, Page page, string mark, Dictionary<Element, string> names)
        {
            // A page heading such as "== MainPage "Home"" is left without a quoted title when the
            // title is empty.
            screen.Add(mark + " " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " " + Quote(page.Title)));
            foreach (var item in page.ToolbarItems)
            {
                // A toolbar item without text falls back to its icon's file name.
                var text = string.IsNullOrEmpty(item.Text) ? (item.IconImageSource as FileImageSource)?.File : item.Text;
                screen.Add("[" + text + "]");
                screen.Targets.Add(new Target { Text = text, Tap = () => ((IMenuItemController)item).Activate() });
            }
            if (page is ContentPage content && content.Content != null) Walk(screen, content.Content, names, null, "");
        }

        /// <summary>The page's fields that hold elements (x:Name or built in code): the elements' names.</summary>
        static void AddNames(Dictionary<Element, string> names, Page page)
        {
            // The walk climbs base types until it reaches Xamarin.Forms' own assembly, so
            // framework fields never become names. DeclaredOnly reads each type's own fields once,
            // and derived types come first.
            for (var type = page.GetType(); type != null && type.Assembly != typeof(Page).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(page) is Element element && !names.ContainsKey(element)) names[element] = field.Name;
        }

        /// <summary>Each visible element that has a name or shows text, one a line; children of a named element indented.</summary>
        static void Walk(Screen screen, Element element, Dictionary<Element, string> names, Action tap, string indent)
        {
            // A hidden element hides its whole subtree, children included.
            if (element is VisualElement visual && !visual.IsVisible) return;
            names.TryGetValue(element, out var name);
            // tap is passed down to children, so a label inside a tappable frame gets that frame's
            // tap. A nearer gesture or Button replaces it.
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer gesture) tap = () => gesture.SendTapped(view);
            if (element is Button button) tap = () => ((IButtonController)button).SendClicked();
            if (element is ListView list)
            {
                // Lists print their rows through AddList, and their children are not walked again
                // here.
                AddList(screen, list, name, indent);
                return;
            }

            string text = null, state = null;
            // A native two-state button (a radio button's renderer): its text and state; a tap clicks it.
            var renderer = PhonePlatform.GetRenderer(element);
            // Some renderers expose a Control property holding the native widget. When that widget
            // is a CompoundButton, its native text and checked state are shown instead of the
            // element's.
            if (renderer?.GetType().GetProperty("Control")?.GetValue(renderer) is Android.Widget.CompoundButton native)
            {
                text = native.Text;
                state = native.Checked ? " (checked)" : " (not checked)";
                tap = () => native.PerformClick();
            }
            else switch (element)
            {
                case Button b: text = b.Text; break;
                case Label l: text = l.Text ?? l.FormattedText?.ToString(); break;
                case InputView input: text = Quote(input.Text) + (input.Placeholder != null ? " (" + input.Placeholder.Trim() + ")" : ""); break;
                case DatePicker d: text = d.Date.ToString("yyyy-MM-dd"); break;
                case Switch s: text = s.IsToggled ? "on" : "off"; break;
                // Images are shown only when they can be tapped, and then by their file name.
                case Image i when i.GestureRecognizers.Count > 0: text = (i.Source as FileImageSource)?.File; break;
            }
            // Entries are always shown, even when unnamed and empty, so the type command can find
            // them.
            var shown = name != null || !string.IsNullOrEmpty(text) || element is InputView;
            if (shown)
            {
                var shape = indent + element.GetType().Name + (name != null ? " " + name : "");
                // Label, Button, Image and native two-state texts are quoted here. Entry text was
                // already quoted above, and pickers and switches stay bare.
                screen.Add(shape, (element is Label || element is Button || element is Image || state != null ? Quote(text) : text) + state);
                // Entries carry no Text, so tap cannot match an entry by what was typed into it.
                screen.Targets.Add(new Target { Name = name, Text = element is InputView ? null : text, Element = element, Tap = tap });
            }
            // Indentation grows only below named elements, so unnamed layout containers add no
            // depth.
            var inner = name != null ? indent + "  " : indent;
            // ToList takes a copy of the children before the recursion walks them.
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Walk(screen, child, names, tap, inner);
        }

        /// <summary>A list and its rows, each row its texts on one line; a row's elements can be tapped by their text.</summary>
        static void AddList(Screen screen, ListView list, string name, string indent)
        {
            var cells = list.TemplatedItems;
            screen.Add(indent + "ListView" + (name != null ? " " + name : "") + " (" + cells.Count + " rows)");
            var rows = new List<Action>();
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                // index is copied per iteration so each row's lambda keeps its own row number.
                int index = i;
                var rowView = (cell as ViewCell)?.View;
                var gesture = rowView?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                // A row's own tap gesture wins. Otherwise the tap goes through the list's
                // row-tapped path with that cell.
                Action tap = gesture != null ? () => gesture.SendTapped(rowView) : (Action)(() => list.NotifyRowTapped(index, cell));
                rows.Add(tap);
                var row = new Screen();
                // Each row is walked into a scratch Screen with no names, so its elements are
                // listed only by their texts.
                if (rowView != null) Walk(row, rowView, new Dictionary<Element, string>(), tap, "");
                if (cell is TextCell textCell)
                    foreach (var t in new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t))) row.Targets.Add(new Target { Text = t, Tap = tap });
                // A row prints as its texts joined by " | ", for example "row 2: Fuel | 40 l".
                screen.Add(indent + "  row " + (i + 1) + ":", string.Join(" | ", row.Targets.Where(t => !string.IsNullOrEmpty(t.Text)).Select(t => OneLine(t.Text))));
                // Row targets join the screen's targets, so "tap <text>" reaches an element inside
                // a row.
                screen.Targets.AddRange(row.Targets);
            }
            screen.Lists.Add((name, list, rows));
        }

        /// <summary>
        /// A null text still comes out as a pair of empty quotes, because concatenating null adds
        /// nothing.
        /// </summary>
        static string Quote(string text) => "\"" + OneLine(text) + "\"";

        /// <summary>
        /// "a\n  b" becomes "a / b". Line breaks and the spaces around them collapse into a single
        /// separator.
        /// </summary>
        static string OneLine(string text) => text == null ? null : Regex.Replace(text, "\\s*\\n\\s*", " / ");

        /// <summary>Prints the screen when it differs from the one printed last.</summary>
        static void Print()
        {
            // The seen counters move on even when the text is unchanged, so each toast, crash or
            // opened screen is reported only once.
            var screen = Read();
            _printedForm = screen.Form;
            _toastsSeen = screen.Toasts;
            _crashesSeen = screen.Crashes;
            _openedSeen = screen.Opened;
            NotificationsSeen.UnionWith(screen.Notifications);
            if (screen.Text != _printedText)
            {
                _printedText = screen.Text;
                Console.WriteLine();
                Console.WriteLine(screen.Text);
            }
            // News is printed after the screen, whether or not the screen text changed.
            foreach (var news in screen.News) Console.WriteLine(news);
        }

        /// <summary>Waits until the screen has kept its form for a second (at most 20 s).</summary>
        static void Settle()
        {
            // The key includes the News count, so a new toast restarts the wait even though the
            // layout is unchanged.
            string Key(Screen screen) => screen.Form + "\n" + screen.News.Count;
            var form = Key(Read());
            var since = DateTime.UtcNow;
            var until = since.AddSeconds(20);
            // The loop ends after one quiet second, or after 20 s total when the screen keeps
            // changing. A change at 0.3 s moves the quiet window to end at 1.3 s.
            while (DateTime.UtcNow < until && DateTime.UtcNow - since < TimeSpan.FromSeconds(1))
            {
                Thread.Sleep(100);
                var now = Key(Read());
                if (now != form) { form = now; since = DateTime.UtcNow; }
            }
        }
        #endregion

        #region Commands
        static void Main()
        {
            Phone.Boot();
            Console.WriteLine("[launch] " + Phone.Settings.Os.Model + ", app data in " + Phone.DataDir + ", hosts: " + string.Join(", ", Phone.Hosts.Select(h => h.Key + " -> " + h.Value)));
            Console.WriteLine(Commands);
            // The SplashActivity assembly tells Phone which app to launch.
            Phone.TapAppIcon(typeof(SplashActivity).Assembly);

            var input = new BlockingCollection<string>();
            // Console input is read on its own thread so the main loop can poll the screen between
            // commands. Being a background thread, it does not keep the process alive after quit.
            new Thread(() =>
            {
                string read;
                while ((read = Console.ReadLine()) != null) input.Add(read);
                input.CompleteAdding();
            }) { IsBackground = true }.Start();

            // Waits up to 30000 ms for the first page before the first print.
            Phone.WaitFor(() => PhonePlatform.ShownPages.Count > 0, 30000);
            Settle();
            Print();
            while (true)
            {
                // Every 500 ms without a line, the loop checks the screen for changes the app made
                // by itself.
                if (!input.TryTake(out var line, 500))
                {
                    // IsCompleted turns true only once input has ended and every queued line has
                    // been taken.
                    if (input.IsCompleted) break;
                    // Nothing typed: the app or the world may change the screen by itself.
                    var screen = Read();
                    if (screen.Form != _printedForm || screen.News.Count > 0) { Settle(); Print(); }
                    continue;
                }
                line = line.Trim();
                if (line.Length == 0) continue;
                // With piped input, each command is echoed so the output reads as a transcript.
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                if (line == "quit") break;
                try { Run(line); }
                catch (Exception ex) { Console.WriteLine("! " + (ex is AggregateException a ? a.InnerException : ex).Message); }
                Settle();
                Print();
            }
        }

        static void Run(string line)
        {
            // "type Name Ann Lee" gives the verb "type", rest "Name Ann Lee" and args [Name, Ann,
            // Lee]. Verbs match in any case.
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "tap":
                    // Reversing puts later targets first, so popups and dialogs beat the page
                    // beneath them. The stable OrderBy then moves targets that can be tapped ahead
                    // of those that cannot.
                    var target = Await(s => s.Targets.AsEnumerable().Reverse().Where(t => Same(t.Name, rest) || Same(t.Text, rest)).OrderBy(t => t.Tap == null).FirstOrDefault(), Quote(rest));
                    if (target.Tap == null) Console.WriteLine("(a tap there does nothing)");
                    else Phone.RunOnMain(target.Tap);
                    break;
                case "row":
                    int number = int.Parse(args[0]);
                    // A list qualifies only if it has at least n rows. When none does,
                    // LastOrDefault yields a default tuple whose Rows is null, so Await keeps
                    // waiting.
                    var rows = Await(s => s.Lists.LastOrDefault(l => (args.Length < 2 || Same(l.Name, args[1])) && l.Rows.Count >= number).Rows, "row " + number);
                    Phone.RunOnMain(rows[number - 1]);
                    break;
                case "type":
                    string text = rest;
                    var field = Await(s =>
                    {
                        var entries = s.Targets.Where(t => t.Element is InputView).ToList();
                        var named = entries.LastOrDefault(t => Same(t.Name, args.FirstOrDefault()));
                        // When the first word names an entry, only the words after it are typed.
                        // With a single entry on screen and no matching name, the whole rest is
                        // typed.
                        if (named != null) { text = rest.Substring(args[0].Length).Trim(); return named; }
                        return entries.Count == 1 ? entries[0] : null;
                    }, "entry");
                    Phone.RunOnMain(() => ((InputView)field.Element).Text = text);
                    break;
                case "date":
                    var date = DateTime.ParseExact(args.Last(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The last word is always the date, and a picker name is looked for only when
                    // there are two words.
                    var picker = Await(s => s.Targets.LastOrDefault(t => t.Element is DatePicker && (args.Length < 2 || Same(t.Name, args[0]))), "date picker");
                    Phone.RunOnMain(() => ((DatePicker)picker.Element).Date = date);
                    break;
                case "notification":
                    var shade = Phone.Notifications;
                    // n counts from 1, like the numbers in the printed notification lines.
                    var note = args.Length > 0 ? shade.ElementAtOrDefault(int.Parse(args[0]) - 1) : shade.LastOrDefault();
                    if (note == null) throw new InvalidOperationException("no such notification");
                    note.Tap();
                    break;
                case "pull":
                    // Only lists with pull-to-refresh turned on and refreshing allowed qualify. A
                    // missing one leaves View null, so Await keeps waiting.
                    var pulled = Await(s => s.Lists.LastOrDefault(l => (args.Length == 0 || Same(l.Name, args[0])) && l.View.IsPullToRefreshEnabled && ((IListViewController)l.View).RefreshAllowed).View, "list to pull");
                    Phone.RunOnMain(() => ((IListViewController)pulled).SendRefreshing());
                    break;
                case "back":
                    Phone.Back();
                    break;
                case "home":
                    Phone.Home();
                    break;
                case "open":
                    Phone.OpenApp();
                    break;
                case "sms":
                    Phone.ReceiveSms(rest);
                    break;
                case "push":
                    // push kind=alert note="on time" gives {kind: alert, note: on time}. Quoted
                    // values may hold spaces, and their quotes are trimmed away.
                    Phone.ReceivePush(Regex.Matches(rest, "(\\w+)=(\"[^\"]*\"|\\S*)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Trim('"')));
                    break;
                case "gps":
                    // Accuracy defaults to 5 and speed to 0 when they are left out.
                    Phone.SetLocation(Number(args[0]), Number(args[1]), args.Length > 2 ? (float)Number(args[2]) : 5, args.Length > 3 ? (float)Number(args[3]) : 0);
                    break;
                case "network":
                    // Any word other than "on", or no word at all, turns the setting off.
                    Phone.SetNetwork(Same(args.FirstOrDefault(), "on"));
                    break;
                case "location":
                    Phone.SetLocationEnabled(Same(args.FirstOrDefault(), "on"));
                    break;
                default:
                    Console.WriteLine(Commands);
                    break;
            }
        }

        /// <summary>Waits up to 10 s for something to show on the screen (a pipe's commands may run ahead of the app).</summary>
        static T Await<T>(Func<Screen, T> find, string what) where T : class
        {
            // The screen is re-read every 200 ms. After 10 s the command fails with the "no ... on
            // the screen" message that Main prints.
            var until = DateTime.UtcNow.AddSeconds(10);
            while (true)
            {
                var found = find(Read());
                if (found != null) return found;
                if (DateTime.UtcNow > until) throw new InvalidOperationException("no " + what + " on the screen");
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Null never matches, not even null against null. Otherwise comparison trims both sides
        /// and ignores case.
        /// </summary>
        static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The invariant culture makes "." the decimal point whatever the machine's locale.
        /// </summary>
        static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);
        #endregion
    }
}
