using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// A folder in the Tab2 tree. State 1 = unticked, 2 = ticked, 3 = partly ticked; fileCount is its message count.
    /// </summary>
    public class Node : NSObject
    {
        public string Name;
        public string FullName;
        public string root;
        public Node Parent;
        public int State;
        public int fileCount;
        public List<Node> NodeList = new List<Node>();

        public Node(string name, string fullName, string root, long id, long parentId, int level, int flags, int fileCount)
        {
            Name = name;
            FullName = fullName;
            this.root = root;
            this.fileCount = fileCount;
        }

        public IEnumerable<Node> leaf => NodeList;

        public bool HasChildren => NodeList.Count > 0;
    }
}
