/*
 * A tree node that keeps its children in leaf, also exposed as NodeList, with a Parent link plus
 * ids, a flag, a state and a file index. Name is what ToString returns and what the outline shows.
 */
using System.Collections.Generic;
using Foundation;

namespace EMLConverter
{
    public class Node : NSObject
    {
        public IList<Node> leaf = new List<Node>();

        /// <summary>
        /// Neither constructor sets this; whoever builds the tree must link it.
        /// </summary>
        public Node Parent;

        public string Name { get; set; }
        public string FullName { get; set; }

        public int itemFlag { get; set; }
        public long Fid { get; set; }
        public long Pid { get; set; }
        public int State { get; set; }
        public int FileIndex { get; set; }
        public string root, folder;
        /// <summary>
        /// Get-only, so only the nine-argument constructor sets it; the parameterless one leaves 0.
        /// </summary>
        public int fileCount { get; }

        public Node() { }
        public IList<Node> NodeList
        {
            get { return leaf; }
            set { leaf = value; }
        }

        public bool HasChildren
        {
            get
            {
                return leaf.Count > 0;
            }
        }

        public Node(string fldname, string FullAddr, string rootName, long fldid, long fldpid, int flag, int index, int count, string fol)
        {
            Name = fldname;
            Fid = fldid;
            Pid = fldpid;
            FullName = FullAddr;
            itemFlag = flag;
            FileIndex = index;
            root = rootName;
            fileCount = count;
            folder = fol;

        }

        public override string ToString()
        {
            // Throws when Name is null, as on a node made with the parameterless constructor.
            return Name.ToString();
        }
    }
}
