/*
 * Table data source whose row count is the length of the public Tab22TableList; callers fill that
 * list, then reload the table.
 */
using System;
using AppKit;
using Foundation;
using System.Collections.Generic;

namespace EMLConverter
{
    public class Tab22TableDataSource : NSTableViewDataSource
    {

        public List<Tab22Table> Tab22TableList = new List<Tab22Table>();

        public Tab22TableDataSource()
        {

        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Tab22TableList.Count;
        }
    }
}
