/*
 * Table data source whose row count is the length of the public Tab4TableList; fill the list, then
 * reload the table to show it.
 */
using System;
using AppKit;
using Foundation;
using System.Collections.Generic;

namespace EMLConverter
{
    public class Tab4TableDataSource : NSTableViewDataSource
    {

        public List<Tab4Table> Tab4TableList = new List<Tab4Table>();

        public Tab4TableDataSource()
        {

        }

        public override nint GetRowCount(NSTableView tableView)
        {
             return Tab4TableList.Count;
        }
    }
}
