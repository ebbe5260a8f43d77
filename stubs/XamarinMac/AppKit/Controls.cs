// Stand-in for Xamarin.Mac's AppKit views and controls (NSView, NSButton, NSTextField, NSPopUpButton, NSTabView …):
// not Xamarin's code; plain objects that hold what the program sets, for the host (Host.cs) to show and to click.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public enum NSCellStateValue { Mixed = -1, Off = 0, On = 1 }
    public enum NSButtonType { MomentaryPushIn = 7, Switch = 3, Radio = 4 }
    public enum NSLineBreakMode { TruncatingTail = 4 }
    public enum NSImageName { Caution, InfoTemplate, StatusAvailable }

    public class NSResponder : NSObject { }

    public class NSColor : NSObject
    {
        readonly string name;
        NSColor(string name) { this.name = name; }

        public static NSColor Red { get; } = new NSColor("red");
        public static NSColor White { get; } = new NSColor("white");
        public static NSColor Clear { get; } = new NSColor("clear");

        public override string ToString() { return name; }
    }

    public static class NSStringAttributeKey
    {
        public static NSString ForegroundColor { get; } = new NSString("NSColor");
    }

    public class NSImage : NSObject
    {
        NSImage(string name) { Name = name; }

        public string Name { get; }

        public static NSImage ImageNamed(string name) { return new NSImage(name); }
        public static NSImage ImageNamed(NSImageName name) { return new NSImage("NS" + name); }
    }

    public class NSAppearance : NSObject
    {
        internal NSAppearance(string name) { Name = name; }

        public string Name { get; }
    }

    public class NSView : NSResponder
    {
        internal readonly List<NSView> Subviews = new List<NSView>();
        internal NSView Superview;
        internal NSWindow window;

        public NSView() { }
        public NSView(CGRect frame) { Frame = frame; }

        public CGRect Frame { get; set; }
        public bool Hidden { get; set; }
        public string ToolTip { get; set; }
        public string Identifier { get; set; }
        public NSWindow Window { get { return window ?? Superview?.Window; } }

        /// <summary>
        /// The view is added without being taken out of the Subviews list of a view that already
        /// holds it, unlike AppKit, which first removes a view from its old superview when it is
        /// added to a new one.
        /// </summary>
        public void AddSubview(NSView view)
        {
            Subviews.Add(view);
            view.Superview = this;
        }

        // The host is drawn in the light (Aqua) appearance.
        public NSAppearance GetEffectiveAppearance() { return new NSAppearance("NSAppearanceNameAqua"); }

        // The views inside this one, as the host walks them.
        internal virtual IEnumerable<NSView> Children { get { return Subviews; } }

        // Shown on screen: not hidden, nor inside a hidden view or an unselected tab.
        internal bool Visible { get { return !Hidden && (Superview == null || Superview.Shows(this)); } }
        internal virtual bool Shows(NSView child) { return Visible; }
    }

    public class NSCell : NSObject
    {
        internal NSControl ControlView;

        public string Title { get; set; } = "";
        public NSCellStateValue State { get; set; }
        public bool Enabled { get; set; } = true;
        public NSLineBreakMode LineBreakMode { get; set; }
    }

    public class NSButtonCell : NSCell
    {
        NSAttributedString attributedTitle;

        public NSAttributedString AttributedTitle
        {
            get { return attributedTitle; }
            set { attributedTitle = value; Title = value.Value; }
        }
    }

    public class NSPopUpButtonCell : NSButtonCell { }

    public class NSTextFieldCell : NSCell { }

    public class NSControl : NSView
    {
        internal NSCell cell;
        internal NSObject Target;
        internal MethodInfo Action;
        internal (System.Xml.Linq.XElement Segue, NSViewController Source) Segue;

        public NSControl(NSCell cell)
        {
            this.cell = cell;
            cell.ControlView = this;
        }

        public bool Enabled { get { return cell.Enabled; } set { cell.Enabled = value; } }
        public string StringValue { get { return cell.Title; } set { cell.Title = value; } }
        public double DoubleValue
        {
            // Text that is not a number throws a FormatException here, where AppKit's doubleValue
            // gives 0.
            get { return double.Parse(StringValue, System.Globalization.CultureInfo.InvariantCulture); }
            set { StringValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public event EventHandler Activated;

        // What a click, a pick or a check does after changing the control: its segue, or its action and handlers.
        internal void SendAction()
        {
            if (Segue.Segue != null)
                Host.PerformSegue(Segue.Segue, Segue.Source, this);
            else if (Action != null)
                Action.Invoke(Target, new object[] { this });
            Activated?.Invoke(this, EventArgs.Empty);
        }
    }

    public class NSButton : NSControl
    {
        internal NSButtonType Type = NSButtonType.MomentaryPushIn;

        public NSButton() : this(new NSButtonCell()) { }
        public NSButton(CGRect frame) : this() { Frame = frame; }
        internal NSButton(NSButtonCell cell) : base(cell) { }

        public NSButtonCell Cell { get { return (NSButtonCell)cell; } }
        public virtual string Title { get { return cell.Title; } set { cell.Title = value; } }
        public NSCellStateValue State { get { return cell.State; } set { cell.State = value; } }
        public bool AllowsMixedState { get; set; }

        public void SetButtonType(NSButtonType type) { Type = type; }

        // A click: a check box steps on, off (then mixed, when allowed); a radio button goes on.
        internal void Click()
        {
            // A radio button turns on here without turning off any other, whereas AppKit treats
            // radio buttons that share a superview and an action as one group and turns the others
            // off.
            if (Type == NSButtonType.Radio)
                State = NSCellStateValue.On;
            else if (Type == NSButtonType.Switch)
                State = State == NSCellStateValue.On ? NSCellStateValue.Off
                    : State == NSCellStateValue.Off && AllowsMixedState ? NSCellStateValue.Mixed : NSCellStateValue.On;
            SendAction();
        }
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; set; } = "";
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
        int selected = -1;

        public NSPopUpButton() : base(new NSPopUpButtonCell()) { }

        public override string Title { get { return SelectedItem?.Title ?? ""; } }
        public NSMenuItem SelectedItem { get { return selected < 0 ? null : Items[selected]; } }
        public nint IndexOfSelectedItem { get { return selected; } }

        public void AddItem(string title)
        {
            Items.Add(new NSMenuItem { Title = title });
            if (selected < 0)
                selected = 0;
        }

        public void RemoveItem(string title)
        {
            int i = Items.FindIndex(x => x.Title == title);
            if (i < 0)
                return;
            Items.RemoveAt(i);
            if (selected >= Items.Count || i < selected)
                selected--;
            if (selected < 0 && Items.Count > 0)
                selected = 0;
        }

        public void RemoveAllItems()
        {
            Items.Clear();
            selected = -1;
        }

        public void SelectItem(nint index) { selected = (int)index; }
    }

    public class NSTextField : NSControl
    {
        public NSTextField() : base(new NSTextFieldCell()) { }
        public NSTextField(CGRect frame) : this() { Frame = frame; }

        public NSTextFieldCell Cell { get { return (NSTextFieldCell)cell; } }
        public NSColor TextColor { get; set; }
        public NSColor BackgroundColor { get; set; }
        public bool Bordered { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public bool Editable { get; set; } = true;
    }

    public class NSSecureTextField : NSTextField { }

    public class NSComboBox : NSTextField { }

    public class NSImageView : NSControl
    {
        public NSImageView() : base(new NSCell()) { }
        public NSImageView(CGRect frame) : this() { Frame = frame; }

        public NSImage Image { get; set; }
    }

    public class NSProgressIndicator : NSView
    {
        internal bool Animating;

        public double DoubleValue { get; set; }

        public void StartAnimation(NSObject sender) { Animating = true; }
        public void StopAnimation(NSObject sender) { Animating = false; }
    }

    public class NSBox : NSView
    {
        public string Title { get; set; } = "";
    }

    public class NSTabViewItem : NSObject
    {
        internal NSTabView TabView;

        public string Label { get; set; } = "";
        public NSView View { get; set; }
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> Items = new List<NSTabViewItem>();

        public NSTabViewItem Selected { get; private set; }

        public NSTabViewItem Item(nint index) { return Items[(int)index]; }
        public void Select(NSTabViewItem item) { Selected = item; }

        internal void Add(NSTabViewItem item)
        {
            Items.Add(item);
            item.TabView = this;
            Selected ??= item;
        }

        internal override IEnumerable<NSView> Children { get { return Items.Select(i => i.View).Where(v => v != null); } }
        internal override bool Shows(NSView child) { return Visible && Selected?.View == child; }
    }
}
