// Stand-in for Xamarin.Mac's AppKit tables (NSTableView, NSOutlineView, their data sources and delegates): not Xamarin's
// code; a table asks its data source and delegate for its rows when it is next shown after a reload, as AppKit does on redraw.
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
    public class NSTableColumn : NSObject
    {
        public string Title { get; set; } = "";
    }

    public class NSTableCellView : NSView
    {
        public NSTextField TextField { get; set; }
        public NSImageView ImageView { get; set; }
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) { return 0; }
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) { return true; }
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) { return null; }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) { return 0; }
        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) { return false; }
        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) { return null; }
        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) { return null; }
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) { return null; }
    }

    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
        // Shown rows: outline depth and one view per column.
        internal readonly List<(int Depth, NSView[] Views)> shown = new List<(int, NSView[])>();
        bool stale = true;
        List<nuint> selected = new List<nuint>();
        NSTableViewDataSource dataSource;
        NSTableViewDelegate tableDelegate;

        public NSTableView() : base(new NSCell()) { }

        public NSTableViewDataSource DataSource { get { return dataSource; } set { dataSource = value; ReloadData(); } }
        public NSTableViewDelegate Delegate { get { return tableDelegate; } set { tableDelegate = value; ReloadData(); } }
        public NSIndexSet SelectedRows { get { return new NSIndexSet(selected); } }

        public void ReloadData() { stale = true; }

        internal List<(int Depth, NSView[] Views)> Rows
        {
            get
            {
                if (stale)
                {
                    shown.Clear();
                    LoadRows();
                    selected = selected.Where(r => (int)r < shown.Count).ToList();
                    stale = false;
                }
                return shown;
            }
        }

        internal virtual void LoadRows()
        {
            int count = dataSource == null ? 0 : (int)dataSource.GetRowCount(this);
            for (int row = 0; row < count; row++)
                shown.Add((0, Columns.Select(c => tableDelegate?.GetViewForItem(this, c, row)).ToArray()));
        }

        internal void Select(IEnumerable<int> indexes)
        {
            selected = indexes.Where(r => r >= 0 && r < Rows.Count && (tableDelegate?.ShouldSelectRow(this, r) ?? true)).Select(r => (nuint)r).ToList();
        }

        internal bool IsSelected(int row) { return selected.Contains((nuint)row); }

        // Scrolling changes nothing that the host shows: every row is listed.
        public void ScrollRowToVisible(nint row) { }

        // No cell prototype is in the storyboard and no row view waits for reuse, so the delegate makes its own.
        public NSView MakeView(string identifier, NSObject owner) { return null; }
    }

    public class NSOutlineView : NSTableView
    {
        readonly HashSet<NSObject> expanded = new HashSet<NSObject>();
        NSOutlineViewDataSource dataSource;
        NSOutlineViewDelegate outlineDelegate;

        public new NSOutlineViewDataSource DataSource { get { return dataSource; } set { dataSource = value; ReloadData(); } }
        public new NSOutlineViewDelegate Delegate { get { return outlineDelegate; } set { outlineDelegate = value; ReloadData(); } }

        public void ExpandItem(NSObject item, bool expandChildren)
        {
            // A null item returns here without expanding anything, unlike AppKit, where passing
            // null expands each item under the root.
            if (item == null || dataSource == null || !dataSource.ItemExpandable(this, item))
                return;
            expanded.Add(item);
            if (expandChildren)
                for (int i = 0; i < (int)dataSource.GetChildrenCount(this, item); i++)
                    ExpandItem(dataSource.GetChild(this, i, item), true);
            ReloadData();
        }

        internal override void LoadRows() { AddChildren(null, 0); }

        // The rows under `item`: each child, then its own children when it is expanded.
        void AddChildren(NSObject item, int depth)
        {
            if (dataSource == null)
                return;
            for (int i = 0; i < (int)dataSource.GetChildrenCount(this, item); i++)
            {
                var child = dataSource.GetChild(this, i, item);
                shown.Add((depth, Columns.Select(c => outlineDelegate?.GetView(this, c, child) ?? Text(dataSource.GetObjectValue(this, c, child))).ToArray()));
                if (child != null && expanded.Contains(child) && dataSource.ItemExpandable(this, child))
                    AddChildren(child, depth + 1);
            }
        }

        static NSView Text(NSObject value) { return new NSTextField { StringValue = value?.ToString() ?? "" }; }
    }
}
