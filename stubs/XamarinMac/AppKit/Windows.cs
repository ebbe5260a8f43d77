// Stand-in for Xamarin.Mac's AppKit windows, controllers, alerts, open panel and application (NSWindow, NSViewController,
// NSAlert, NSOpenPanel, NSApplication): not Xamarin's code. Alerts print themselves and return the answer the user typed;
// the open panel returns the paths the user typed; NSApplication.Main hands over to the host (Host.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public enum NSWindowButton { CloseButton = 0, ZoomButton = 2 }
    public enum NSAlertStyle { Warning = 0, Informational = 1, Critical = 2 }
    /// <summary>
    /// AppKit's third reply, Later (2), which lets the delegate answer afterwards, is not defined
    /// in this stub, so Terminate only stops or goes on.
    /// </summary>
    public enum NSApplicationTerminateReply { Cancel = 0, Now = 1 }

    public interface INSWindowDelegate { }

    public class NSWindowDelegate : NSObject, INSWindowDelegate
    {
        public virtual bool WindowShouldClose(NSObject sender) { return true; }
        public virtual void WillClose(NSNotification notification) { }
    }

    public class NSWindow : NSResponder
    {
        readonly Dictionary<NSWindowButton, NSButton> buttons = new Dictionary<NSWindowButton, NSButton>();
        internal NSViewController ContentViewController;

        public string Title { get; set; } = "";
        public INSWindowDelegate Delegate { get; set; }

        public NSButton StandardWindowButton(NSWindowButton kind)
        {
            if (!buttons.TryGetValue(kind, out var button))
                buttons[kind] = button = new NSButton();
            return button;
        }
    }

    public class NSViewController : NSResponder
    {
        /// <summary>
        /// The handle is ignored here, whereas in Xamarin.Mac this constructor binds the managed
        /// controller to the native one at that handle.
        /// </summary>
        public NSViewController(IntPtr handle) { }

        public NSView View { get; internal set; }
        public virtual NSObject RepresentedObject { get; set; }
        public CGSize PreferredContentSize { get; set; }

        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void ViewDidAppear() { }
        public virtual void ViewWillDisappear() { }
        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }

        public void DismissViewController(NSViewController viewController)
        {
            Host.Close(viewController.View.Window);
        }
    }

    public class NSStoryboardSegue : NSObject
    {
        internal NSStoryboardSegue(string identifier, NSObject source, NSObject destination)
        {
            Identifier = identifier;
            SourceController = source;
            DestinationController = destination;
        }

        public string Identifier { get; }
        public NSObject SourceController { get; }
        public NSObject DestinationController { get; }
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();

        public NSAlertStyle AlertStyle { get; set; }
        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";
        public NSImage Icon { get; set; }

        public NSButton AddButton(string title)
        {
            buttons.Add(title);
            // The returned button is a new object that this alert never keeps, so setting its
            // properties changes nothing the alert shows or returns, unlike AppKit, where it is
            // the button in the alert.
            return new NSButton { Title = title };
        }

        // Shows the alert and returns the button the user answered: 1000 for the first, 1001 for the second …
        public nint RunModal()
        {
            int answer = Host.TakeAnswer();
            var titles = buttons.Count == 0 ? new List<string> { "OK" } : buttons;
            int i = answer - 1000;
            Host.Print($"alert {AlertStyle}: {MessageText} | {InformativeText} | [{string.Join(", ", titles)}] -> {(i >= 0 && i < titles.Count ? titles[i] : answer.ToString())}");
            return answer;
        }

        // As a sheet the alert does not wait: the answer reaches the handler through the main loop.
        public void BeginSheet(NSWindow window, Action<nint> handler)
        {
            nint answer = RunModal();
            Host.Post(() => handler(answer));
        }
    }

    public class NSSavePanel : NSWindow
    {
        protected List<NSUrl> chosen = new List<NSUrl>();

        public string[] AllowedFileTypes { get; set; }
        public NSUrl Url { get { return chosen.FirstOrDefault(); } }

        // Returns 1 (OK) with the paths of the last `choose` that the panel accepts, 0 (Cancel) when none is left.
        public nint RunModal()
        {
            chosen = Host.TakeChoice().Where(Accepts).Select(p => new NSUrl(Path.GetFullPath(p))).ToList();
            if (!Multiple)
                chosen = chosen.Take(1).ToList();
            Host.Print("open panel: " + (chosen.Count == 0 ? "cancelled" : string.Join(", ", chosen.Select(u => u.Path))));
            return chosen.Count == 0 ? 0 : 1;
        }

        protected virtual bool Multiple { get { return false; } }

        protected virtual bool Accepts(string path)
        {
            // A plain NSSavePanel in this stub accepts only files that already exist, whereas
            // AppKit's save panel lets the user name a file that does not exist yet.
            bool ok = File.Exists(path) && (AllowedFileTypes == null
                || AllowedFileTypes.Any(t => t.TrimStart('.').Equals(Path.GetExtension(path).TrimStart('.'), StringComparison.OrdinalIgnoreCase)));
            if (!ok)
                Host.Print("open panel refuses " + path);
            return ok;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public static NSOpenPanel OpenPanel { get { return new NSOpenPanel(); } }

        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public NSUrl[] Urls { get { return chosen.ToArray(); } }

        protected override bool Multiple { get { return AllowsMultipleSelection; } }

        protected override bool Accepts(string path)
        {
            if (Directory.Exists(path) && CanChooseDirectories)
                return true;
            if (CanChooseFiles)
                return base.Accepts(path);
            Host.Print("open panel refuses " + path);
            return false;
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
        public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) { return NSApplicationTerminateReply.Now; }
    }

    public class NSApplication : NSResponder
    {
        public static NSApplication SharedApplication { get; private set; }

        internal NSApplicationDelegate Delegate;

        public NSWindow MainWindow { get { return Host.Windows.Contains(Host.Main) ? Host.Main : null; } }

        public static void Init()
        {
            SharedApplication = new NSApplication();
        }

        // Reads Info.plist beside the program, loads its main storyboard, opens the window and runs the main loop.
        public static void Main(string[] args)
        {
            Host.Run(SharedApplication);
        }

        // Asks the delegate; when it answers Now, the application ends.
        public void Terminate(NSObject sender)
        {
            if (Delegate != null && Delegate.ApplicationShouldTerminate(this) != NSApplicationTerminateReply.Now)
                return;
            Delegate?.WillTerminate(new NSNotification());
            Host.Exit();
        }
    }
}
