using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// The source list: an outline of groups (such as "Email Source") and the sources under each.
    /// </summary>
    [Register("SourceListView")]
    public class SourceListView : NSOutlineView
    {
        public SourceListView(IntPtr handle) : base(handle)
        {
        }

        public SourceListDataSource Data { get; private set; }

        public void Initialize()
        {
            Data = new SourceListDataSource();
            DataSource = Data;
            Delegate = new SourceListDelegate();
        }

        public void AddItem(SourceListItem item)
        {
            Data.Items.Add(item);
        }
    }

    public class SourceListItem : NSObject
    {
        public List<SourceListItem> Items = new List<SourceListItem>();

        public SourceListItem(string title)
        {
            Title = title;
        }

        public string Title { get; set; }

        /// <summary>
        /// Adds a source under this group. The icon is drawn by the native list only.
        /// </summary>
        public void AddItem(string title, string icon)
        {
            Items.Add(new SourceListItem(title));
        }
    }

    public class SourceListDataSource : NSOutlineViewDataSource
    {
        public List<SourceListItem> Items = new List<SourceListItem>();

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return item == null ? Items.Count : ((SourceListItem)item).Items.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return item == null ? Items[(int)childIndex] : ((SourceListItem)item).Items[(int)childIndex];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return ((SourceListItem)item).Items.Count > 0;
        }

        /// <summary>
        /// Rows count each group and then its sources, as the list is shown expanded. Returns null for a row
        /// outside the list, such as -1.
        /// </summary>
        public SourceListItem ItemForRow(int row)
        {
            foreach (var group in Items)
            {
                if (row == 0)
                    return group;
                if (row > 0 && row <= group.Items.Count)
                    return group.Items[row - 1];
                row -= group.Items.Count + 1;
            }
            return null;
        }
    }

    public class SourceListDelegate : NSOutlineViewDelegate
    {
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return new NSTextField { StringValue = ((SourceListItem)item).Title, Editable = false, Bordered = false };
        }
    }
}
