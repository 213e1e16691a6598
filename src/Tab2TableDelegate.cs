using System.Linq;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// Shows each folder of the Tab2 tree as a checkbox titled with its name. Node State 1, 2 and 3 show as off,
    /// on and mixed. A click sets the node and all below it, then brings each parent in line with its children.
    /// </summary>
    public class Tab2TableDelegate : NSOutlineViewDelegate
    {
        public Tab2TableDelegate(Tab2TableDataSource datasource)
        {
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var node = (Node)item;
            var view = new NSButton { Title = node.Name };
            view.SetButtonType(NSButtonType.Switch);
            view.State = node.State == 2 ? NSCellStateValue.On : node.State == 3 ? NSCellStateValue.Mixed : NSCellStateValue.Off;
            view.Activated += (sender, e) =>
            {
                SetState(node, view.State == NSCellStateValue.On ? 2 : 1);
                for (var parent = outlineView.GetParent(node) as Node; parent != null; parent = outlineView.GetParent(parent) as Node)
                {
                    parent.State = parent.NodeList.All(n => n.State == 2) ? 2 : parent.NodeList.All(n => n.State == 1) ? 1 : 3;
                }
                outlineView.ReloadData();
            };
            return view;
        }

        private static void SetState(Node node, int state)
        {
            node.State = state;
            foreach (var child in node.NodeList)
            {
                SetState(child, state);
            }
        }
    }
}
