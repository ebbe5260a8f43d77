/*
 * Backs a one-column list of file and folder paths. The data source reports the count of
 * Tab1TableList, and the delegate reads titles from the same list, so both must share one
 * Tab1TableDataSource instance.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;

namespace EMLConverter
{
    public class Tab1Table
    {
        public string Title { get; set; } = "";

        public Tab1Table() { }
        public Tab1Table(string title)
        {
            Title = title;

        }
    }

    public class Tab1TableDataSource : NSTableViewDataSource
    {
        public List<Tab1Table> Tab1TableList = new List<Tab1Table>();

        public Tab1TableDataSource() { }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Tab1TableList.Count;
        }
    }


    public class Tab1TableDelegate : NSTableViewDelegate
    {
        const string CellIdentifier = "ProdCell";
        /// <summary>
        /// Stays null with the parameterless constructor, so GetViewForItem throws for the titled
        /// column.
        /// </summary>
        private Tab1TableDataSource DataSource;

        public Tab1TableDelegate() { }

        public Tab1TableDelegate(Tab1TableDataSource datasource)
        {
            DataSource = datasource;
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // Reuses a cell by identifier; a new borderless, non-editable field is made only when
            // none is free, and setting its Identifier lets it be reused.
            var view = tableView.MakeView(CellIdentifier, this) as NSTextField;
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
            // Only a column titled exactly "Files/ Folders" gets text; in other columns the view
            // keeps whatever it showed before.
            if (tableColumn.Title == "Files/ Folders")
            {
                view.StringValue = DataSource.Tab1TableList[(int)row].Title;
                view.ToolTip = DataSource.Tab1TableList[(int)row].Title;
            }
            return view;
        }

    }
}
