// Stand-in for what macOS does for a Xamarin.Mac program (NSApplicationMain, the storyboard loader, the run loop, the
// user's input): not Xamarin's or Apple's code. Reads Info.plist and Main.storyboard beside the program, makes the
// [Register]ed classes, connects outlets, actions and segues, calls the lifecycle in Cocoa's order, then runs the main
// loop. The user's events are typed lines on standard input (see README); what the window shows is printed on `show`.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    internal static class Host
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        internal static readonly List<NSWindow> Windows = new List<NSWindow>();
        internal static NSWindow Main;
        static XElement storyboard;
        static int? answer;
        static string[] choice = new string[0];

        internal static void Post(Action action) { work.Add(action); }
        internal static void Print(string text) { Console.WriteLine(text); }
        internal static void Exit() { Environment.Exit(0); }

        internal static int TakeAnswer()
        {
            int result = answer ?? 1000;
            answer = null;
            return result;
        }

        internal static string[] TakeChoice()
        {
            var result = choice;
            choice = new string[0];
            return result;
        }

        internal static void Run(NSApplication app)
        {
            string dir = AppContext.BaseDirectory;
            var key = XDocument.Load(Path.Combine(dir, "Info.plist")).Descendants("key").First(k => k.Value == "NSMainStoryboardFile");
            storyboard = XDocument.Load(Path.Combine(dir, ((XElement)key.NextNode).Value + ".storyboard")).Root;

            var appDelegate = storyboard.Descendants("application").Elements("connections").Elements("outlet")
                .First(o => (string)o.Attribute("property") == "delegate");
            app.Delegate = (NSApplicationDelegate)Activator.CreateInstance(Class.Lookup((string)ById((string)appDelegate.Attribute("destination")).Attribute("customClass")));

            var windowController = ById((string)storyboard.Attribute("initialViewController"));
            var content = windowController.Descendants("segue").First(s => (string)s.Attribute("relationship") == "window.shadowedContentViewController");
            Main = Present(Instantiate(ById((string)content.Attribute("destination"))), (string)windowController.Element("window")?.Attribute("title"));
            // Only DidFinishLaunching is sent here, after the main window is presented; Cocoa
            // sends WillFinishLaunching to the delegate first.
            app.Delegate.DidFinishLaunching(new NSNotification());
            Loop();
        }

        static XElement ById(string id) { return storyboard.Descendants().First(e => (string)e.Attribute("id") == id); }

        // Makes a view controller scene: the controller by its [Register] name, its views, then outlets, actions and
        // segues, then AwakeFromNib on every object of the scene (the controller last). As in Cocoa, a class missing
        // from the program is made as a plain NSViewController (its outlets and actions are then left unset).
        static NSViewController Instantiate(XElement scene)
        {
            string name = (string)scene.Attribute("customClass");
            var type = Class.Lookup(name);
            if (type == null)
                Console.Error.WriteLine($"storyboard: unknown class {name}, made as NSViewController without its outlets and actions");
            var controller = (NSViewController)Activator.CreateInstance(type ?? typeof(NSViewController), IntPtr.Zero);
            var ids = new Dictionary<string, object> { [(string)scene.Attribute("id")] = controller };
            var connections = new List<(object Owner, XElement Connection)>();
            Load(scene, controller, ids, connections);
            foreach (var (owner, connection) in connections)
                if (type != null || connection.Name.LocalName == "segue")
                    Connect(owner, connection, ids, controller);
            foreach (var o in ids.Values.OfType<NSObject>().Distinct().Reverse())
                o.AwakeFromNib();
            return controller;
        }

        static void Load(XElement element, object owner, Dictionary<string, object> ids, List<(object, XElement)> connections)
        {
            foreach (var x in element.Elements())
            {
                string name = x.Name.LocalName, key = (string)x.Attribute("key");
                object made = owner;
                if (name == "connections")
                {
                    connections.AddRange(x.Elements().Select(c => (owner, c)));
                    continue;
                }
                if (name == "rect" && key == "frame" && owner is NSView framed)
                    framed.Frame = new CGRect(Number(x, "x"), Number(x, "y"), Number(x, "width"), Number(x, "height"));
                else if (key == "cell" && owner is NSControl control)
                    made = Cell(x, control);
                else if (key == "headerCell" && owner is NSTableColumn column)
                    column.Title = (string)x.Attribute("title") ?? "";
                else if (typeof(NSObject).Assembly.GetType("AppKit.NS" + char.ToUpper(name[0]) + name.Substring(1)) is Type type
                    && (typeof(NSView).IsAssignableFrom(type) || type == typeof(NSMenuItem) || type == typeof(NSTableColumn) || type == typeof(NSTabViewItem)))
                    made = Attach(owner, Activator.CreateInstance(type), x);
                if (made != owner && x.Attribute("id") != null)
                    ids[(string)x.Attribute("id")] = made;
                Load(x, made, ids, connections);
            }
        }

        static double Number(XElement x, string name) { return double.Parse((string)x.Attribute(name) ?? "0", CultureInfo.InvariantCulture); }

        static NSCell Cell(XElement x, NSControl control)
        {
            control.cell.Title = (string)x.Attribute("title") ?? control.cell.Title;
            control.cell.Enabled = (string)x.Attribute("enabled") != "NO";
            control.cell.State = (string)x.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
            if (control is NSButton button && (string)x.Attribute("type") is string type)
                button.Type = type == "check" ? NSButtonType.Switch : type == "radio" ? NSButtonType.Radio : NSButtonType.MomentaryPushIn;
            if (control is NSTextField field)
                field.Editable = (string)x.Attribute("editable") == "YES";
            return control.cell;
        }

        static object Attach(object owner, object made, XElement x)
        {
            if (owner is NSCell cell)
                owner = cell.ControlView;
            if (made is NSView view)
            {
                view.Hidden = (string)x.Attribute("hidden") == "YES";
                view.ToolTip = (string)x.Attribute("toolTip");
                if (view is NSBox box)
                    box.Title = (string)x.Attribute("title") ?? "";
                if (owner is NSViewController controller)
                    controller.View = view;
                else if (owner is NSTabViewItem tab)
                {
                    tab.View = view;
                    view.Superview = tab.TabView;
                }
                else
                    ((NSView)owner).AddSubview(view);
            }
            else if (made is NSTabViewItem item)
            {
                item.Label = (string)x.Attribute("label") ?? "";
                ((NSTabView)owner).Add(item);
            }
            else if (made is NSTableColumn column)
                ((NSTableView)owner).Columns.Add(column);
            else if (made is NSMenuItem menuItem)
            {
                var popup = (NSPopUpButton)owner;
                popup.AddItem((string)x.Attribute("title") ?? "");
                if ((string)x.Attribute("state") == "on")
                    popup.SelectItem(popup.Items.Count - 1);
                return popup.Items[popup.Items.Count - 1];
            }
            return made;
        }

        static void Connect(object owner, XElement connection, Dictionary<string, object> ids, NSViewController scene)
        {
            switch (connection.Name.LocalName)
            {
                case "outlet":
                    string name = (string)connection.Attribute("property");
                    var value = ids[(string)connection.Attribute("destination")];
                    var property = owner.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // A missing outlet, or one of the wrong type, is only logged and skipped here,
                    // whereas Cocoa's loader raises NSUnknownKeyException for an outlet key the
                    // owner lacks.
                    if (property == null || !property.PropertyType.IsInstanceOfType(value))
                    {
                        Console.Error.WriteLine($"storyboard: {owner.GetType().Name} has no outlet {name} for {value.GetType().Name}");
                        return;
                    }
                    property.SetValue(owner, value);
                    var named = (NSObject)((value as NSCell)?.ControlView ?? value);
                    named.Outlets = named.Outlets == null ? name : named.Outlets + "/" + name;
                    break;
                case "action":
                    var control = (NSControl)owner;
                    string selector = (string)connection.Attribute("selector");
                    control.Target = (NSObject)ids[(string)connection.Attribute("target")];
                    control.Action = control.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == selector);
                    if (control.Action == null)
                        Console.Error.WriteLine($"storyboard: {control.Target.GetType().Name} has no action {selector}");
                    break;
                case "segue":
                    ((NSControl)owner).Segue = (connection, scene);
                    break;
            }
        }

        // Shows a controller in a new window: ViewDidLoad, then ViewWillAppear and ViewDidAppear once the window holds it.
        static NSWindow Present(NSViewController controller, string title)
        {
            controller.ViewDidLoad();
            var window = new NSWindow { Title = title ?? "", ContentViewController = controller };
            controller.View.window = window;
            Windows.Add(window);
            controller.ViewWillAppear();
            controller.ViewDidAppear();
            return window;
        }

        internal static void PerformSegue(XElement segue, NSViewController source, NSControl sender)
        {
            var scene = ById((string)segue.Attribute("destination"));
            var destination = Instantiate(scene);
            // The segue's kind is ignored, and every segue opens its destination in a new window,
            // where Cocoa shows it as a sheet, modal window, popover or window according to its
            // kind; ShouldPerformSegue is not asked first either, as Cocoa asks for a segue that a
            // control triggers.
            source.PrepareForSegue(new NSStoryboardSegue((string)segue.Attribute("identifier"), source, destination), sender);
            Present(destination, (string)scene.Attribute("title"));
        }

        internal static void Close(NSWindow window)
        {
            if (!Windows.Remove(window))
                return;
            (window.Delegate as NSWindowDelegate)?.WillClose(new NSNotification());
            // Only ViewWillDisappear is called here; Cocoa also calls ViewDidDisappear once the
            // window is gone.
            window.ContentViewController.ViewWillDisappear();
        }

        static void Loop()
        {
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (true)
            {
                while (work.TryTake(out var action))
                    Do(action);
                if (lines.TryTake(out var line, 20))
                    Do(() => Handle(line));
                else if (lines.IsCompleted)
                {
                    while (work.TryTake(out var action))
                        Do(action);
                    Exit();
                }
            }
        }

        static void Do(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e));
            }
        }

        // Runs the main loop until no thread-pool work (the program's BackgroundWorkers) is left and nothing is queued.
        static void Wait()
        {
            for (int calm = 0; calm < 3; Thread.Sleep(20))
            {
                bool ran = false;
                while (work.TryTake(out var action))
                {
                    Do(action);
                    ran = true;
                }
                ThreadPool.GetAvailableThreads(out int free, out _);
                ThreadPool.GetMaxThreads(out int max, out _);
                calm = ran || free < max || ThreadPool.PendingWorkItemCount > 0 ? 0 : calm + 1;
            }
        }

        static void Handle(string line)
        {
            Print("> " + line);
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            var parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string name = parts.FirstOrDefault() ?? "", value = parts.Length > 1 ? parts[1] : "";
            switch (words[0])
            {
                case "click":
                    var control = Find<NSControl>(rest);
                    if (control is NSButton button)
                        button.Click();
                    else
                        control?.SendAction();
                    break;
                case "pick":
                    var popup = Find<NSPopUpButton>(name);
                    int index = popup?.Items.FindIndex(i => i.Title == value) ?? -1;
                    if (index < 0)
                        Print($"no item {value} in {name}");
                    else
                    {
                        popup.SelectItem(index);
                        popup.SendAction();
                    }
                    break;
                // Typing only sets the field's value: no action is sent and no delegate is told
                // that the text changed, unlike typing into an AppKit text field.
                case "type":
                    var field = Find<NSTextField>(name);
                    if (field != null && !field.Editable)
                        Print(name + " is not editable");
                    else if (field != null)
                        field.StringValue = value;
                    break;
                case "check":
                    var box = Find<NSButton>(name);
                    if (box != null)
                    {
                        box.State = value == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                        box.SendAction();
                    }
                    break;
                case "toggle":
                    var outline = Find<NSTableView>(name);
                    if (outline != null && int.TryParse(value, out int row) && row >= 0 && row < outline.Rows.Count)
                        outline.Rows[row].Views.SelectMany(Walk).OfType<NSButton>().FirstOrDefault()?.Click();
                    else
                        Print($"no row {value} in {name}");
                    break;
                case "select":
                    Find<NSTableView>(name)?.Select(value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
                    break;
                case "choose":
                    choice = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    break;
                case "answer":
                    answer = int.Parse(rest);
                    break;
                case "wait":
                    Wait();
                    break;
                case "show":
                    Show(rest);
                    break;
                case "close":
                    var window = Windows.LastOrDefault();
                    if (window == null || window.StandardWindowButton(NSWindowButton.CloseButton).Hidden)
                        Print("no close button");
                    else if (!(window.Delegate is NSWindowDelegate d) || d.WindowShouldClose(window))
                        Close(window);
                    break;
                case "quit":
                    NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
                    break;
                default:
                    Print("unknown event " + words[0]);
                    break;
            }
        }

        static IEnumerable<NSView> Walk(NSView view)
        {
            return new[] { view }.Concat(view.Children.SelectMany(Walk));
        }

        // The control of the front window whose outlet, or else whose title, is `name`; null (and a note) when it
        // is missing, hidden or disabled.
        static T Find<T>(string name) where T : NSView
        {
            var window = Windows.LastOrDefault();
            var views = window == null ? new List<NSView>() : Walk(window.ContentViewController.View).ToList();
            var found = views.FirstOrDefault(v => v.Outlets != null && v.Outlets.Split('/').Contains(name))
                ?? views.OfType<NSButton>().FirstOrDefault(b => b.Title == name && b.Visible);
            if (!(found is T control))
                Print($"no {typeof(T).Name} {name}");
            else if (!control.Visible || control is NSControl c && !c.Enabled)
                Print(name + " is hidden or disabled");
            else
                return control;
            return null;
        }

        // Prints the front window: its title and tab, then each visible control; with a name, only that control,
        // hidden or not (a hidden tab's pop-up lists its items all the same).
        static void Show(string name)
        {
            var window = Windows.LastOrDefault();
            if (window == null)
            {
                Print("no window");
                return;
            }
            var all = Walk(window.ContentViewController.View).ToList();
            if (name.Length > 0)
            {
                var named = all.FirstOrDefault(v => v.Outlets != null && v.Outlets.Split('/').Contains(name));
                if (named == null)
                    Print("no control " + name);
                else
                    Show(named);
                return;
            }
            var views = all.Where(v => v.Visible).ToList();
            var tabs = views.OfType<NSTabView>().FirstOrDefault();
            Print($"window \"{window.Title}\"" + (tabs == null ? "" : " tab " + tabs.Selected?.Label));
            foreach (var view in views)
                Show(view);
        }

        static void Show(NSView view)
        {
            string text = Describe(view);
            if (text != null)
                Print("  " + text + (view is NSControl c && !c.Enabled ? " (disabled)" : "") + (view.Visible ? "" : " (hidden)"));
            if (view is NSTableView table)
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    var (depth, cells) = table.Rows[i];
                    var check = cells.SelectMany(Walk).OfType<NSButton>().FirstOrDefault();
                    Print($"    {i}{(table.IsSelected(i) ? "*" : "")}: {new string(' ', 2 * depth)}{(check == null ? "" : "[" + State(check.State) + "] ")}"
                        + string.Join(" | ", cells.Select(Text)));
                }
        }

        static string Describe(NSView view)
        {
            string name = view.Outlets ?? "-";
            switch (view)
            {
                case NSPopUpButton p:
                    return $"popup {name} \"{p.Title}\" [{string.Join(" | ", p.Items.Select(i => i.Title))}]";
                case NSButton b when b.Type == NSButtonType.MomentaryPushIn:
                    return $"button {name} \"{b.Title}\"";
                case NSButton b:
                    return $"{(b.Type == NSButtonType.Radio ? "radio" : "check")} {name} \"{b.Title}\" {State(b.State)}";
                case NSSecureTextField s:
                    return $"secure {name} \"{new string('*', s.StringValue.Length)}\"";
                case NSTextField f:
                    return $"{(f is NSComboBox ? "combo" : f.Editable ? "field" : "label")} {name} \"{f.StringValue}\"";
                case NSProgressIndicator p:
                    return $"progress {name} {p.DoubleValue}{(p.Animating ? " running" : "")}";
                case NSBox b:
                    return $"box {name} \"{b.Title}\"";
                case NSTableView t:
                    return $"{(t is NSOutlineView ? "outline" : "table")} {name} [{string.Join(" | ", t.Columns.Select(c => c.Title))}]";
                default:
                    return null;
            }
        }

        static string State(NSCellStateValue state) { return state.ToString().ToLowerInvariant(); }

        static string Text(NSView view)
        {
            return view is NSTextField f ? f.StringValue : view is NSTableCellView c ? c.TextField?.StringValue ?? "" : "";
        }
    }
}
