// Stand-in for the Cocoa application host of Xamarin.Mac: a console AppKit. NSApplication.Main loads
// Main.storyboard, makes its views, sets the view controller's outlets, wires the actions, runs the lifecycle in
// Cocoa's order and then the main loop, which runs main-thread work and reads the user's commands from stdin
// (type, click, choose, date, row, menu, show, wait, quit). Alerts and the open panel print and read their answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public static class NSApplication
    {
        /// <summary>
        /// Does nothing in this stub; in Xamarin.Mac it sets up the runtime and must run before
        /// AppKit is used.
        /// </summary>
        public static void Init() { }
        /// <summary>
        /// Instead of Cocoa's event loop, Host.Run reads commands from stdin and, on quit or at the
        /// end of input, ends the process with exit code 0, so like Cocoa's Main it does not
        /// return.
        /// </summary>
        public static void Main(string[] args) => Host.Run();
    }

    internal static class MainLoop
    {
        static readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
        static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        // Set when work is posted or input comes, so the main thread wakes at once, as a run loop does.
        static readonly AutoResetEvent wake = new AutoResetEvent(false);
        static volatile bool inputEnded;

        internal static void Post(Action action)
        {
            work.Enqueue(action);
            wake.Set();
        }

        // Waits up to timeout for posted work or input.
        internal static void Idle(TimeSpan timeout) => wake.WaitOne(timeout > TimeSpan.Zero ? timeout : TimeSpan.Zero);

        internal static void RunPending()
        {
            while (work.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("Unhandled exception on the main thread: " + e); }
            }
        }

        internal static void StartReader() => new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Enqueue(line);
                wake.Set();
            }
            inputEnded = true;
            wake.Set();
        }) { IsBackground = true }.Start();

        // Keeps running main-thread work until a line of input comes; null at the end of input.
        internal static string ReadLine()
        {
            while (true)
            {
                RunPending();
                if (lines.TryDequeue(out var line))
                    return line;
                if (inputEnded && lines.IsEmpty)
                    return null;
                wake.WaitOne();
            }
        }

        // Sends an action message; a null target is the first responder, which is the view controller here.
        internal static void SendAction(NSObject target, string selector, NSObject sender)
        {
            target ??= Host.Controller;
            for (var type = target.GetType(); type != null; type = type.BaseType)
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.GetCustomAttribute<ActionAttribute>()?.Selector == selector)
                    {
                        try { method.Invoke(target, new object[] { sender }); }
                        catch (TargetInvocationException e) { Console.Error.WriteLine("Unhandled exception in " + selector + " " + e.InnerException); }
                        return;
                    }
            Console.WriteLine("ERROR: nothing handles " + selector);
        }
    }

    internal static class Host
    {
        internal static NSViewController Controller;
        static NSWindow window;
        static readonly Dictionary<string, NSObject> byId = new Dictionary<string, NSObject>();
        static readonly Dictionary<string, NSObject> byName = new Dictionary<string, NSObject>();
        static readonly Dictionary<NSObject, string> names = new Dictionary<NSObject, string>(ReferenceEqualityComparer.Instance);
        static readonly List<NSView> views = new List<NSView>();
        static readonly List<NSMenuItem> menuItems = new List<NSMenuItem>();
        static readonly List<(NSControl control, string selector, string target)> actions = new List<(NSControl, string, string)>();

        static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>
        {
            ["view"] = typeof(NSView), ["button"] = typeof(NSButton), ["textField"] = typeof(NSTextField),
            ["secureTextField"] = typeof(NSSecureTextField), ["comboBox"] = typeof(NSComboBox),
            ["popUpButton"] = typeof(NSPopUpButton), ["progressIndicator"] = typeof(NSProgressIndicator),
            ["datePicker"] = typeof(NSDatePicker), ["tabView"] = typeof(NSTabView), ["scrollView"] = typeof(NSScrollView),
            ["outlineView"] = typeof(NSOutlineView), ["tableView"] = typeof(NSTableView), ["box"] = typeof(NSBox),
            ["splitView"] = typeof(NSSplitView),
        };

        internal static void Run()
        {
            // Xamarin.Mac starts an app in its bundle's Resources folder, where the storyboard and data files are.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            // A Mac user's home always holds a Desktop folder.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
            var document = XDocument.Load("Main.storyboard");
            var all = document.Descendants().ToList();
            foreach (var item in all.Where(e => e.Name.LocalName == "menu" && (string)e.Attribute("key") == "mainMenu"))
                LoadMenu(item, null);
            // Only the storyboard's first window and first view controller are made, unlike Cocoa,
            // which starts from the controller the storyboard marks as initial.
            var windowElement = all.First(e => e.Name.LocalName == "window");
            window = new NSWindow { Title = (string)windowElement.Attribute("title") ?? "" };
            var controllerElement = all.First(e => e.Name.LocalName == "viewController");
            Controller = (NSViewController)CreateCustom((string)controllerElement.Attribute("customClass"));
            byId[(string)controllerElement.Attribute("id")] = Controller;
            Load(controllerElement, null);
            Controller.View = views[0];
            views[0].OwnWindow = window;
            foreach (var outlet in controllerElement.Elements("connections").Elements("outlet"))
                Connect((string)outlet.Attribute("property"), byId[(string)outlet.Attribute("destination")]);
            foreach (var (control, selector, target) in actions)
                (control.ActionSelector, control.Target) = (selector, byId.GetValueOrDefault(target) is NSViewController c ? c : null);

            // Input is read from the start, so an alert raised while the window loads reads its answer.
            MainLoop.StartReader();
            // Cocoa's order: outlets are set, then awakeFromNib, viewDidLoad, viewWillAppear.
            foreach (var view in views)
                view.AwakeFromNib();
            Controller.AwakeFromNib();
            Controller.ViewDidLoad();
            Controller.ViewWillAppear();

            string line;
            while ((line = MainLoop.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (line.Trim() == "quit")
                    break;
                try { Execute(line.Trim()); }
                catch (Exception e) { Console.WriteLine("ERROR: " + e.Message); }
            }
            Console.Out.Flush();
            Environment.Exit(0);
        }

        static NSObject CreateCustom(string className)
        {
            // As in Xamarin.Mac, the class is found by its Register name, but it is built through
            // its IntPtr constructor with a zero handle, since no native object is made; a class
            // without such a constructor fails here.
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == className);
            return (NSObject)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { IntPtr.Zero }, null);
        }

        static void LoadMenu(XElement menu, NSMenuItem owner)
        {
            foreach (var element in menu.Elements("items").Elements("menuItem"))
            {
                var item = new NSMenuItem((string)element.Attribute("title") ?? "")
                {
                    ActionSelector = (string)element.Element("connections")?.Element("action")?.Attribute("selector")
                };
                menuItems.Add(item);
                owner?.Items.Add(item);
                foreach (var submenu in element.Elements("menu"))
                    LoadMenu(submenu, item);
            }
        }

        static void Connect(string outlet, NSObject target)
        {
            Controller.GetType().GetProperty(outlet, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(Controller, target);
            byName[outlet] = target;
            names[target] = names.TryGetValue(target, out var other) ? other + "/" + outlet : outlet;
        }

        // Makes the views under element, nested as they sit; other elements are only containers.
        static void Load(XElement element, NSView parent)
        {
            foreach (var child in element.Elements())
            {
                string kind = child.Name.LocalName, id = (string)child.Attribute("id");
                if (kind == "tabViewItem" && parent is NSTabView tabView)
                {
                    var item = new NSTabViewItem { Label = (string)child.Attribute("label") ?? "", View = new NSView { Superview = tabView } };
                    tabView.ItemList.Add(item);
                    tabView.Selected ??= item;
                    byId[id] = item;
                    Load(child.Element("view") ?? child, item.View);
                }
                else if (kind == "tableColumn" && parent is NSTableView table)
                {
                    var column = new NSTableColumn
                    {
                        Identifier = (string)child.Attribute("identifier") ?? "",
                        Title = (string)child.Element("tableHeaderCell")?.Attribute("title") ?? ""
                    };
                    table.Columns.Add(column);
                    byId[id] = column;
                }
                else if (kinds.ContainsKey(kind) || (child.Attribute("customClass") != null && kind != "customObject"))
                {
                    var view = child.Attribute("customClass") != null
                        ? (NSView)CreateCustom((string)child.Attribute("customClass"))
                        : (NSView)Activator.CreateInstance(kinds[kind]);
                    byId[id] = view;
                    view.Superview = parent;
                    parent?.Subviews.Add(view);
                    views.Add(view);
                    Configure(view, child);
                    Load(child, view);
                }
                else if (kind != "connections")
                    Load(child, parent);
            }
        }

        static void Configure(NSView view, XElement element)
        {
            // Only hidden, enabled, title, type, state and editable are read, from the element or
            // its cell, along with the pop-up items; frames, constraints, fonts and colors are not
            // applied, unlike Cocoa's loader.
            var cell = element.Elements().FirstOrDefault(e => (string)e.Attribute("key") == "cell");
            string Attribute(string name) => (string)element.Attribute(name) ?? (string)cell?.Attribute(name);
            view.Hidden = Attribute("hidden") == "YES";
            if (view is NSControl control)
            {
                control.Enabled = Attribute("enabled") != "NO";
                var action = element.Element("connections")?.Element("action");
                if (action != null)
                    actions.Add((control, (string)action.Attribute("selector"), (string)action.Attribute("target")));
            }
            switch (view)
            {
                case NSPopUpButton popUp:
                    foreach (var item in cell?.Descendants().Where(e => e.Name.LocalName == "menuItem") ?? Enumerable.Empty<XElement>())
                        popUp.AddItem((string)item.Attribute("title") ?? "");
                    break;
                case NSButton button:
                    button.Title = Attribute("title") ?? "";
                    button.IsCheckbox = Attribute("type") == "check";
                    button.State = Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                    break;
                case NSTextField field:
                    field.StringValue = Attribute("title") ?? "";
                    field.Editable = Attribute("editable") == "YES";
                    break;
                case NSBox box:
                    box.Title = Attribute("title") ?? "";
                    break;
            }
        }

        static NSObject Find(string name) =>
            byName.TryGetValue(name, out var found) ? found : throw new Exception("no control named " + name);

        static bool Visible(NSView view)
        {
            for (; view != null; view = view.Superview)
            {
                if (view.Hidden)
                    return false;
                if (view.Superview is NSTabView tabView && tabView.ItemList.Any(i => i.View == view) && tabView.Selected?.View != view)
                    return false;
            }
            return true;
        }

        // A user can only work a control that is shown and enabled.
        static T Usable<T>(string name) where T : NSObject
        {
            var found = Find(name) as T ?? throw new Exception(name + " is not a " + typeof(T).Name);
            if (found is NSView view && !Visible(view))
                throw new Exception(name + " is not visible");
            if (found is NSControl control && !control.Enabled)
                throw new Exception(name + " is disabled");
            return found;
        }

        static void Execute(string line)
        {
            var parts = line.Split(' ', 3);
            string command = parts[0], name = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : "";
            switch (command)
            {
                case "":
                case "#":
                    break;
                case "type":
                    Usable<NSControl>(name).StringValue = rest;
                    break;
                case "click":
                    Usable<NSButton>(name).PerformClick(null);
                    break;
                case "choose":
                    var popUp = Usable<NSPopUpButton>(name);
                    int index = popUp.Items.FindIndex(i => i.Title == rest);
                    popUp.SelectItem(index >= 0 ? index : throw new Exception(name + " has no item " + rest));
                    popUp.SendAction();
                    break;
                case "date":
                    var picker = Usable<NSDatePicker>(name);
                    picker.DateValue = new NSDate(DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    picker.SendAction();
                    break;
                case "row":
                    ClickRow(Usable<NSTableView>(name), int.Parse(rest));
                    break;
                case "menu":
                    string title = line.Substring(5).Trim();
                    var menuItem = menuItems.FirstOrDefault(i => i.Title == title && i.ActionSelector != null)
                        ?? throw new Exception("no menu item " + title);
                    MainLoop.SendAction(null, menuItem.ActionSelector, menuItem);
                    break;
                case "show":
                    Show(name);
                    break;
                case "wait":
                    Wait(double.Parse(name, CultureInfo.InvariantCulture), rest);
                    break;
                default:
                    throw new Exception("unknown command " + command);
            }
        }

        static void Wait(double seconds, string condition)
        {
            var parts = condition.Split(' ', 2);
            string name = parts[0], text = parts.Length > 1 ? parts[1] : "";
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                MainLoop.RunPending();
                if (name.Length > 0 && Describe(Find(name)).Contains(text))
                {
                    Console.WriteLine("wait: " + Describe(Find(name)));
                    return;
                }
                if (DateTime.Now > deadline)
                {
                    if (name.Length > 0)
                        Console.WriteLine("wait: timed out: " + Describe(Find(name)));
                    return;
                }
                MainLoop.Idle(deadline - DateTime.Now);
            }
        }

        static void Show(string name)
        {
            if (name != null)
            {
                Console.WriteLine(Describe(Find(name)));
                return;
            }
            Console.WriteLine($"window \"{window.Title}\"" + (window.CloseButton.Hidden ? " (close button hidden)" : ""));
            foreach (var view in views.Where(Visible))
                if (view is NSControl || view is NSProgressIndicator || view is NSTabView)
                    Console.WriteLine(Describe(view));
        }

        internal static string Describe(NSObject control)
        {
            string name = names.TryGetValue(control, out var n) ? n : control.GetType().Name;
            string disabled = control is NSControl c && !c.Enabled ? " (disabled)" : "";
            switch (control)
            {
                case NSTabView tabView:
                    return $"{name}: tab {tabView.ItemList.IndexOf(tabView.Selected)} \"{tabView.Selected?.Label}\"";
                case NSOutlineView outline:
                    return name + ":" + disabled + string.Concat(OutlineRows(outline, null, 0).Select((r, i) =>
                        $"\n  row {i}: {new string(' ', 2 * r.depth)}{RowText(outline, r.item)}{(i == outline.SelectedRow ? " (selected)" : "")}"));
                case NSTableView table:
                    return name + ":" + disabled + string.Concat(Enumerable.Range(0, table.DataSource == null ? 0 : (int)table.DataSource.GetRowCount(table))
                        .Select(i => $"\n  row {i}: " + string.Join(" | ", table.Columns.Select(col => ViewText(table.Delegate?.GetViewForItem(table, col, i))))));
                case NSPopUpButton popUp:
                    return $"{name}: <{popUp.Title}> of [{string.Join(", ", popUp.Items.Select(i => i.Title))}]{disabled}";
                case NSButton button:
                    return $"{name}: {ViewText(button)}{disabled}";
                case NSSecureTextField secure:
                    return $"{name}: \"{new string('*', secure.StringValue.Length)}\"{disabled}";
                case NSDatePicker picker:
                    return $"{name}: {((DateTime)picker.DateValue).ToLocalTime():yyyy-MM-dd}{disabled}";
                case NSTextField field:
                    return $"{name}: \"{field.StringValue}\"{disabled}";
                case NSProgressIndicator progress:
                    return $"{name}: progress {progress.DoubleValue:0}{(progress.Animating ? " (animating)" : "")}";
                default:
                    return name;
            }
        }

        static string ViewText(NSView view) => view switch
        {
            NSButton b when b.IsCheckbox => (b.State == NSCellStateValue.On ? "[x] " : b.State == NSCellStateValue.Mixed ? "[-] " : "[ ] ") + b.Title,
            NSButton b => "[" + b.Title + "]",
            NSTextField f => f.StringValue,
            _ => "",
        };

        static IEnumerable<(NSObject item, int depth)> OutlineRows(NSOutlineView outline, NSObject parent, int depth)
        {
            if (outline.DataSource == null)
                yield break;
            for (int i = 0; i < outline.DataSource.GetChildrenCount(outline, parent); i++)
            {
                var item = outline.DataSource.GetChild(outline, i, parent);
                yield return (item, depth);
                if (outline.Expanded.Contains(item) && outline.DataSource.ItemExpandable(outline, item))
                    foreach (var row in OutlineRows(outline, item, depth + 1))
                        yield return row;
            }
        }

        static string RowText(NSOutlineView outline, NSObject item)
        {
            var column = outline.Columns.FirstOrDefault();
            var view = outline.Delegate?.GetView(outline, column, item);
            return view != null ? ViewText(view) : outline.DataSource.GetObjectValue(outline, column, item)?.ToString() ?? "";
        }

        // Selects the row, presses the checkbox the delegate shows in it, then sends the table's own action.
        static void ClickRow(NSTableView table, int row)
        {
            NSView view = null;
            if (table is NSOutlineView outline)
            {
                var rows = OutlineRows(outline, null, 0).ToList();
                if (row < 0 || row >= rows.Count)
                    throw new Exception("no row " + row);
                view = outline.Delegate?.GetView(outline, outline.Columns.FirstOrDefault(), rows[row].item);
            }
            else if (row < 0 || table.DataSource == null || row >= table.DataSource.GetRowCount(table))
                throw new Exception("no row " + row);
            table.SelectRow(row, false);
            if (view is NSButton button && button.IsCheckbox)
                button.PerformClick(null);
            table.ClickedRow = row;
            table.SendAction();
            table.ClickedRow = -1;
        }

        internal static NSObject FindParent(NSOutlineView outline, NSObject parent, NSObject item)
        {
            TryFindParent(outline, parent, item, out var found);
            return found;
        }

        static bool TryFindParent(NSOutlineView outline, NSObject parent, NSObject item, out NSObject found)
        {
            found = null;
            for (int i = 0; i < outline.DataSource.GetChildrenCount(outline, parent); i++)
            {
                var child = outline.DataSource.GetChild(outline, i, parent);
                if (ReferenceEquals(child, item))
                {
                    found = parent;
                    return true;
                }
                if (outline.DataSource.ItemExpandable(outline, child) && TryFindParent(outline, child, item, out found))
                    return true;
            }
            return false;
        }
    }
}
