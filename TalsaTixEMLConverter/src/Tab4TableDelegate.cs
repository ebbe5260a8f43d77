/*
 * Draws Tab4TableList rows as read-only text fields, picking the row's field by the column's
 * title, so the titles on the table's columns must match the switch cases exactly.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace EMLConverter
{
    public class Tab4TableDelegate : NSTableViewDelegate
    {

        // Our cell identifier
        const string CellIdentifier = "ProdCell";

        // The data source to be used with this Delegate
        Tab4TableDataSource DataSource;
        //
        // Constructor
        //
        public Tab4TableDelegate()
        {
        }

        public Tab4TableDelegate(Tab4TableDataSource datasource)
        {
            DataSource = datasource;
        }

        //
        // Called when the selection is about to change on a view,
        // return false to prevent the cell from being selected
        //
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }

        //
        // Returns a view for a particular part of the table
        //
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            // Recycled cells come back through the ProdCell identifier; new ones are styled once
            // here, including tail truncation so long paths end in an ellipsis rather than
            // wrapping.
            NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            if (view == null)
            {
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Selectable = false;
                view.Editable = false;
                view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            }

            // For example, in the column titled Converted Counts, row 2 shows
            // Tab4TableList[2].ThirdColumn; a column with any other title keeps whatever text the
            // field already had.
            switch (tableColumn.Title)
            {
                case ("Files/ Folders"):
                    view.StringValue = DataSource.Tab4TableList[(int)row].FirstColumn;
                    // Only the first column gets a tooltip, so a path cut off by truncation can
                    // still be read in full.
                    view.ToolTip = DataSource.Tab4TableList[(int)row].FirstColumn;
                    break;
                case ("Total Counts"):
                    view.StringValue = DataSource.Tab4TableList[(int)row].SecondColumn;
                    break;
                case ("Converted Counts"):
                    view.StringValue = DataSource.Tab4TableList[(int)row].ThirdColumn;
                    break;
                case ("Failed Counts"):
                    view.StringValue = DataSource.Tab4TableList[(int)row].FourthColumn;
                    break;
                case ("Status"):
                    view.StringValue = DataSource.Tab4TableList[(int)row].FifthColumn;
                    break;
                default:
                    break;

            }

            return view;
        }
    }
}
