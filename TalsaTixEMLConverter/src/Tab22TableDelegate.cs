/*
 * Table delegate that draws Tab22TableList rows from the data source passed to its constructor as
 * plain, non-editable text fields. Every row may be selected, and only the column titled Files1
 * gets text, the row's Title.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace EMLConverter
{
    public class Tab22TableDelegate : NSTableViewDelegate
    {

        const string CellIdentifier = "ProdCell";

        Tab22TableDataSource DataSource;

        public Tab22TableDelegate()
        {
        }

        public Tab22TableDelegate(Tab22TableDataSource datasource)
        {
            DataSource = datasource;
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }


        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            // Reuses a recycled cell with the ProdCell identifier; only when none is free is a new
            // borderless, transparent field built and tagged so later calls can reuse it.
            NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            if (view == null)
            {
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Selectable = false;
                view.Editable = false;
            }

            if (tableColumn.Title == "Files1")
            {
                // row indexes the list directly, so the list must still hold that row when the
                // table draws it.
                view.StringValue = DataSource.Tab22TableList[(int)row].Title;

            }

            return view;
        }
    }
}
