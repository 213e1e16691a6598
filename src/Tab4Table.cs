/*
 * Feeds the report table. Tab4TableDataSource holds the rows as Tab4Table entries and reports only
 * their count. Tab4TableDelegate reads the same list object it was given and builds one text field
 * per cell. Rows added to the list show once the table reloads.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// Row model for the Tab4 report table: one exported folder with its counts and status.
    /// </summary>
    public class Tab4Table
    {
        public string Folder;
        public string Total;
        public string Converted;
        public string Failed;
        public string Status;

        public Tab4Table(string folder, string total, string converted, string failed, string status)
        {
            Folder = folder;
            Total = total;
            Converted = converted;
            Failed = failed;
            Status = status;
        }
    }

    public class Tab4TableDataSource : NSTableViewDataSource
    {
        public List<Tab4Table> Tab4TableList = new List<Tab4Table>();

        public override nint GetRowCount(NSTableView tableView)
        {
            return Tab4TableList.Count;
        }
    }

    /// <summary>
    /// One column per value, chosen by the column's title.
    /// </summary>
    public class Tab4TableDelegate : NSTableViewDelegate
    {
        private Tab4TableDataSource DataSource;

        public Tab4TableDelegate(Tab4TableDataSource datasource)
        {
            this.DataSource = datasource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The row index must be below the list count that GetRowCount gave. Removing entries
            // without reloading the table can push it out of range.
            Tab4Table entry = DataSource.Tab4TableList[(int)row];
            switch (tableColumn.Title)
            {
                case "Folder":
                    // The tooltip shows the full folder text when the column is too narrow to show
                    // all of it.
                    return new NSTextField { StringValue = entry.Folder, ToolTip = entry.Folder };
                case "Total":
                    return new NSTextField { StringValue = entry.Total };
                case "Converted":
                    return new NSTextField { StringValue = entry.Converted };
                case "Failed":
                    return new NSTextField { StringValue = entry.Failed };
                // Any other title, "Status" included, lands here. A renamed Folder column would
                // therefore show the status text instead.
                default:
                    return new NSTextField { StringValue = entry.Status };
            }
        }
    }
}
