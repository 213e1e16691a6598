// Stand-in for Xamarin.Mac's AppKit namespace: the views, controls, tables, alerts and panels the project calls,
// kept as plain .NET objects that the console host (Host.cs) loads from the storyboard, drives and prints.
// Written from the project's callers; behaves as AppKit does where the project relies on it.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public enum NSCellStateValue { Mixed = -1, Off = 0, On = 1 }
    public enum NSWindowButton { CloseButton, MiniaturizeButton, ZoomButton }
    public enum NSAlertStyle { Warning, Informational, Critical }
    public enum NSImageName { Caution, Info, StatusAvailable }
    public enum NSLineBreakMode { ByWordWrapping, TruncatingTail }
    public enum NSButtonType { MomentaryPushIn, Switch }

    public static class NSStringAttributeKey
    {
        public static readonly NSString ForegroundColor = new NSString("NSColor");
    }

    /// <summary>
    /// Every color here is an empty object: the named colors and FromCalibratedRgb keep no
    /// components, unlike AppKit, where each color carries its values.
    /// </summary>
    public class NSColor : NSObject
    {
        public static NSColor Blue => new NSColor();
        public static NSColor Red => new NSColor();
        public static NSColor Clear => new NSColor();
        public static NSColor FromCalibratedRgb(double red, double green, double blue) => new NSColor();
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// Gives a blank image for any name in this stub, unlike AppKit, which returns the named
        /// system image.
        /// </summary>
        public static NSImage ImageNamed(NSImageName name) => new NSImage();
    }

    public class NSResponder : NSObject
    {
        public NSResponder() { }
        protected NSResponder(IntPtr handle) : base(handle) { }
    }

    public class NSWindow : NSResponder
    {
        public string Title { get; set; } = "";
        internal readonly NSButton CloseButton = new NSButton();
        /// <summary>
        /// Any kind of button asked for gives the same close button in this stub, unlike AppKit,
        /// which returns the button of that kind.
        /// </summary>
        public NSButton StandardWindowButton(NSWindowButton button) => CloseButton;
    }

    public class NSViewController : NSResponder
    {
        protected NSViewController(IntPtr handle) : base(handle) { }
        public NSView View { get; internal set; }
        public virtual NSObject RepresentedObject { get; set; }
        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void ViewWillDisappear() { }
    }

    public class NSView : NSResponder
    {
        public NSView() { }
        protected NSView(IntPtr handle) : base(handle) { }
        internal NSView Superview;
        internal NSWindow OwnWindow;
        internal readonly List<NSView> Subviews = new List<NSView>();
        public NSWindow Window => OwnWindow ?? Superview?.Window;
        public bool Hidden { get; set; }
        public string ToolTip { get; set; }
        public string Identifier { get; set; }
        public void LayoutSubtreeIfNeeded() { }
    }

    public class NSControl : NSView
    {
        public NSControl() { }
        protected NSControl(IntPtr handle) : base(handle) { }
        public event EventHandler Activated;
        internal string ActionSelector;
        internal NSObject Target;
        string stringValue = "";
        public virtual string StringValue { get => stringValue; set => stringValue = value ?? ""; }
        public double DoubleValue { set => StringValue = value.ToString(); }
        public bool Enabled { get; set; } = true;
        public void SizeToFit() { }

        // Sends the control's action: the handlers of Activated, or the storyboard's selector to its target.
        internal void SendAction()
        {
            Activated?.Invoke(this, EventArgs.Empty);
            if (ActionSelector != null)
                MainLoop.SendAction(Target, ActionSelector, this);
        }
    }

    public class NSCell : NSObject
    {
        internal Func<string> GetTitle = () => "";
        public string Title => GetTitle();
        public NSLineBreakMode LineBreakMode { get; set; }
    }

    public class NSButtonCell : NSCell
    {
        internal NSButton Button;
        /// <summary>
        /// Only the text is kept, as the button's title; the attributes are dropped, unlike AppKit,
        /// which shows them.
        /// </summary>
        public NSAttributedString AttributedTitle { set => Button.Title = value.Value; }
        public NSColor BackgroundColor { get; set; }
    }

    public class NSPopUpButtonCell : NSButtonCell { }

    public class NSTextFieldCell : NSCell { }

    public class NSButton : NSControl
    {
        public NSButton() { cell = new NSButtonCell { Button = this }; cell.GetTitle = () => Title; }
        readonly NSButtonCell cell;
        internal bool IsCheckbox;
        string title = "";
        public virtual string Title { get => title; set => title = value ?? ""; }
        public NSCellStateValue State { get; set; }
        public bool Bordered { get; set; } = true;
        public NSButtonCell Cell => cell;
        public void SetButtonType(NSButtonType type) { IsCheckbox = type == NSButtonType.Switch; }

        // A click: a checkbox flips its state (mixed goes to on), then the action is sent.
        public void PerformClick(NSObject sender)
        {
            if (IsCheckbox)
                State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            SendAction();
        }
    }

    public class NSMenuItem : NSObject
    {
        public NSMenuItem(string title) { Title = title; }
        public string Title { get; }
        internal string ActionSelector;
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
        internal int Selected = -1;
        public void AddItem(string title)
        {
            Items.Add(new NSMenuItem(title));
            if (Selected < 0) Selected = 0;
        }
        public void RemoveAllItems() { Items.Clear(); Selected = -1; }
        public void SelectItem(nint index) { Selected = (int)index; }
        public NSMenuItem SelectedItem => Selected >= 0 && Selected < Items.Count ? Items[Selected] : null;
        public nint IndexOfSelectedItem => Selected;
        public override string Title { get => SelectedItem?.Title ?? ""; set { } }
    }

    public class NSTextField : NSControl
    {
        public NSTextField() { }
        protected NSTextField(IntPtr handle) : base(handle) { }
        readonly NSTextFieldCell cell = new NSTextFieldCell();
        public NSColor BackgroundColor { get; set; }
        public bool Bordered { get; set; }
        public bool Selectable { get; set; }
        public bool Editable { get; set; }
        public NSTextFieldCell Cell { get { cell.GetTitle = () => StringValue; return cell; } }
    }

    public class NSSecureTextField : NSTextField { }

    public class NSComboBox : NSTextField { }

    public class NSProgressIndicator : NSView
    {
        internal bool Animating;
        public double DoubleValue { get; set; }
        public void StartAnimation(NSObject sender) { Animating = true; }
        public void StopAnimation(NSObject sender) { Animating = false; }
    }

    public class NSDatePicker : NSControl
    {
        public NSDate DateValue { get; set; } = new NSDate(DateTime.Now);
    }

    public class NSBox : NSView
    {
        internal string Title = "";
    }

    public class NSScrollView : NSView { }

    public class NSSplitView : NSView { }

    public class NSTabViewItem : NSObject
    {
        internal string Label = "";
        internal NSView View;
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> ItemList = new List<NSTabViewItem>();
        internal NSTabViewItem Selected;
        public NSTabViewItem Item(nint index) => ItemList[(int)index];
        public NSTabViewItem[] Items => ItemList.ToArray();
        public void Select(NSTabViewItem item) { Selected = item; }
    }

    public class NSTableColumn : NSObject
    {
        public string Title { get; internal set; } = "";
        public string Identifier { get; internal set; } = "";
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;
        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;
        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    public class NSTableView : NSControl
    {
        public NSTableView() { }
        protected NSTableView(IntPtr handle) : base(handle) { }
        internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
        internal int SelectedRow = -1;
        public NSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }
        public nint ClickedRow { get; internal set; } = -1;
        /// <summary>
        /// Does nothing here, as the host asks the data source afresh whenever it prints a table;
        /// AppKit reloads the rows it shows.
        /// </summary>
        public virtual void ReloadData() { }
        public void ScrollRowToVisible(nint row) { }
        public void SelectRow(nint row, bool byExtendingSelection) { SelectedRow = (int)row; }
        // No view is kept for reuse, so a new one is made for every row.
        public NSView MakeView(string identifier, NSObject owner) => null;
    }

    public class NSOutlineView : NSTableView
    {
        public NSOutlineView() { }
        protected NSOutlineView(IntPtr handle) : base(handle) { }
        internal readonly HashSet<NSObject> Expanded = new HashSet<NSObject>(ReferenceEqualityComparer.Instance);
        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }

        public void ExpandItem(NSObject item, bool expandChildren)
        {
            if (item != null)
                Expanded.Add(item);
            if (item == null || expandChildren)
                for (int i = 0; i < DataSource.GetChildrenCount(this, item); i++)
                    ExpandItem(DataSource.GetChild(this, i, item), expandChildren);
        }

        // The item that holds item, or null at the top level.
        public NSObject GetParent(NSObject item) => Host.FindParent(this, null, item);
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();
        public NSAlertStyle AlertStyle { get; set; }
        public NSImage Icon { get; set; }
        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";

        /// <summary>
        /// The returned button is not tied to the alert, so changing it changes nothing in this
        /// stub, unlike AppKit, where it is the alert's own button.
        /// </summary>
        public NSButton AddButton(string title)
        {
            buttons.Add(title);
            return new NSButton { Title = title };
        }

        // Prints the alert and reads the answer (a button title or number; empty = the first button).
        public nint RunModal()
        {
            // Answers are numbered as in AppKit: 1000 for the first button, 1001 for the second,
            // and so on. With no button added there is a single OK, as AppKit adds one.
            var titles = buttons.Count > 0 ? buttons : new List<string> { "OK" };
            Console.WriteLine($"ALERT {AlertStyle}: {MessageText} | {InformativeText} | buttons: {string.Join(", ", titles)}");
            while (true)
            {
                string answer = MainLoop.ReadLine();
                if (string.IsNullOrWhiteSpace(answer))
                    return 1000;
                answer = answer.Trim();
                int index = titles.FindIndex(t => string.Equals(t, answer, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && int.TryParse(answer, out int number) && number >= 1 && number <= titles.Count)
                    index = number - 1;
                if (index >= 0)
                    return 1000 + index;
                Console.WriteLine($"ALERT has no button \"{answer}\"");
            }
        }
    }

    public class NSSavePanel : NSObject
    {
        public NSUrl Url { get; protected set; }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }

        // Reads a folder path; an empty line cancels (0), a path confirms (1).
        public nint RunModal()
        {
            // CanChooseFiles, CanChooseDirectories and AllowsMultipleSelection are not checked,
            // and any text is taken as the path, unlike AppKit's panel, which only offers what
            // those settings allow.
            Console.WriteLine("OPEN PANEL: type a folder path (empty = Cancel)");
            string path = MainLoop.ReadLine();
            if (string.IsNullOrWhiteSpace(path))
                return 0;
            Url = new NSUrl(path.Trim());
            return 1;
        }
    }
}
