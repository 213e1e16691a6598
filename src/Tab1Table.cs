/*
 * Feeds two AppKit views: a flat NSTableView listing Tab1Table titles and an NSOutlineView showing
 * a tree that hangs from a single Node. Tab1TableDataSource holds the rows and reports their
 * count, while Tab1TableDelegate, given that same data source, reuses or creates a read-only text
 * field per cell and fills it from the list entry at the row index. Tab2TableDataSource answers
 * the outline view's queries by walking Node.NodeList, treating a null item as the level above the
 * one root node. Each of its overrides catches exceptions, writes them through Log.WriteErrorLog
 * and returns a fallback answer.
 */
using Foundation;
using System;
using System.Collections.Generic;
using AppKit;

namespace MacMBoxExport
{
    /// <summary>
    /// Row model for the flat table; a default-constructed row has an empty Title, so its cell
    /// shows empty text.
    /// </summary>
    public class Tab1Table
    {
        public string Title { get; set; } = "";

        public Tab1Table()
        {

        }

        public Tab1Table(string title)
        {
           Title = title;
        }
    }

    public class Tab1TableDataSource : NSTableViewDataSource
    {
        /// <summary>
        /// Row i of the table is element i of this list; the delegate reads cells from this same
        /// instance, so the two must stay paired.
        /// </summary>
        public List<Tab1Table> Tab1TableList = new List<Tab1Table>();

        public Tab1TableDataSource()
        {
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Tab1TableList.Count;
        }
    }

    public class Tab1TableDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        /// <summary>
        /// Only the second constructor sets this; GetViewForItem reads every cell through it.
        /// </summary>
        private Tab1TableDataSource DataSource;

        public Tab1TableDelegate()
        {

        }

        public Tab1TableDelegate(Tab1TableDataSource datasource)
        {
            this.DataSource = datasource;
        }


        public override bool ShouldSelectRow(NSTableView tableView
                , nint row)
        {
            return true;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            // This pattern allows you reuse existing views when they are no-longer in use.
            // If the returned view is null, you instance up a new view
            // If a non-null view is returned, you modify it enough to reflect the new data
            NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            // MakeView gives back null when no field with this identifier is available for reuse;
            // setting Identifier on the new field lets later calls recycle it.
            if (view == null)
            {
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Selectable = false;
                view.Editable = false;
                // Long titles are cut with an ellipsis at the end, and the tooltip set below keeps
                // the full text reachable.
                view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            }

            // Setup view based on the column selected
            switch (tableColumn.Title)
            {
                // Only a column titled exactly like this is filled; in any other column a recycled
                // field keeps whatever text it last showed.
                case "Files/ Folders":
                    view.StringValue = DataSource.Tab1TableList[(int)row].Title;
                    view.ToolTip = DataSource.Tab1TableList[(int)row].Title;
                    break;

            }

            return view;
        }
    }

    public class Tab2TableDataSource : NSOutlineViewDataSource
    {
        /// <summary>
        /// Root of the tree; the outline's top level consists of this one node.
        /// </summary>
        protected Node tdsNode;
        public Tab2TableDataSource()
        {

        }
       

        public Tab2TableDataSource(Node tmpNode)
        {
            this.tdsNode = tmpNode;
        }


        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            try
            {
                // A null item is the outline's top level, which always reports exactly one child:
                // the root node.
                if (null == item)
                {
                    return 1;
                }
                else
                {
                    if (item is Node tasksTDS)
                    {
                        return tasksTDS.NodeList.Count;
                    }
                    else
                    {
                        // Items that are not Nodes are treated as leaves.
                        return 0;
                    }
                }
            }
            catch (Exception except)
            {
                string msg = string.Format("{0} exception caught", except);
                Log.WriteErrorLog(" " + msg + " in T2TDS.GetChildrenCount");
                return 0;
            }
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            try
            {
                if (item != null)
                {
                    if (item is Node tasksTDS)
                    {
                        return tasksTDS.HasChildren;
                    }
                    else
                        return false;
                }
                else
                {
                    // For the top level, expandability follows the root node, and a missing root
                    // makes nothing expandable.
                    if (tdsNode == null)
                        return false;
                    else
                        return tdsNode.HasChildren;
                }
            }
            catch (Exception except)
            {
                string msg = string.Format("{0} exception caught", except);
                Log.WriteErrorLog(" " + msg + " in T2TDS.ItemExpandable");
                return false;
            }
        }

        public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            try
            {
                if (item == null)
                {
                    NSString value = (NSString)tdsNode.Name;
                    return value;
                }
                else
                {
                    if (item is Node tasksTDS)
                    {
                        NSString value = (NSString)tasksTDS.Name;
                        return value;
                    }
                    else
                    {
                        // Items that are not Nodes display as empty text.
                        return new NSString();
                    }
                }
            }
            catch (Exception except)
            {
                string msg = string.Format("{0} exception caught", except);
                Log.WriteErrorLog(" " + msg + " in T2TDS.GetObjectValue");
                NSString value = (NSString)tdsNode.Name;
                return value;
            }
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            try
            {
                if (item == null)
                {
                    return tdsNode;
                }
                else
                {
                    // childIndex indexes NodeList directly, so index 2 yields the third child; an
                    // out-of-range index or an item that is not a Node throws, and the catch
                    // answers with the root node.
                    return ((Node)item).NodeList[(int)childIndex];
                }
            }
            catch (Exception except)
            {
                string msg = string.Format("{0} exception caught", except);
                Log.WriteErrorLog(" " + msg + " in T2TDS.GetChild");
                return tdsNode;
            }
        }
    }
}
