/*
 * Builds a three-level tree by hand, wires it to the outline's data source and delegate, and
 * clicks the checkbox views the delegate returns. Clicking a node sets its whole subtree, and each
 * parent then becomes on, off or mixed from its children.
 */
using AppKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>The folder tree's checkboxes (Tab2TableDelegate): State 1 = off, 2 = on, 3 = mixed.</summary>
    public class TreeTests
    {
        [Fact]
        public void ClickSetsTheSubtreeAndEachParentFollowsItsChildren()
        {
            var root = new Node("alice@example.com", "alice@example.com", "alice@example.com", 101, 0, 0, 0, 0) { State = 2 };
            var inbox = new Node("Inbox(3)", "Inbox", "", 102, 101, 1, 0, 3) { State = 2 };
            var sent = new Node("Sent(1)", "Sent", "", 103, 101, 1, 0, 1) { State = 2 };
            var archive = new Node("Archive(1)", "Inbox/Archive", "", 104, 102, 2, 0, 1) { State = 2 };
            root.NodeList.Add(inbox);
            root.NodeList.Add(sent);
            inbox.NodeList.Add(archive);
            var dataSource = new Tab2TableDataSource(root);
            var outline = new NSOutlineView { DataSource = dataSource };
            var tree = new Tab2TableDelegate(dataSource);
            // Asks the delegate for a node's checkbox view with no column, as the outline would.
            NSButton Box(Node node) => (NSButton)tree.GetView(outline, null, node);

            Box(inbox).PerformClick(null);
            // Inbox and Archive turn off while Sent stays on, so the root is mixed and its button
            // shows Mixed.
            Assert.Equal(new[] { 3, 1, 1, 2 }, new[] { root.State, inbox.State, archive.State, sent.State });
            Assert.Equal(NSCellStateValue.Mixed, Box(root).State);

            Box(sent).PerformClick(null);
            // With all its children off, the root turns off.
            Assert.Equal(1, root.State);

            Box(archive).PerformClick(null);
            // Archive on makes its parent Inbox on; with Sent off, the root is mixed.
            Assert.Equal(new[] { 3, 2, 2, 1 }, new[] { root.State, inbox.State, archive.State, sent.State });

            Box(root).PerformClick(null);
            // Clicking a mixed node turns its whole subtree on.
            Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { root.State, inbox.State, archive.State, sent.State });
            // The button title is the node's label text.
            Assert.Equal("Inbox(3)", Box(inbox).Title);
        }
    }
}
