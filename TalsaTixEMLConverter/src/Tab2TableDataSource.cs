/*
 * Feeds a Node tree to an outline view. A null item means the top level, which has exactly one
 * child: the root node given to the constructor. Any other item is treated as a Node, and its
 * NodeList gives the children. Each override logs exceptions and returns a fallback value.
 */
using System;
using Foundation;
using AppKit;

namespace EMLConverter
{
    public class Tab2TableDataSource : NSOutlineViewDataSource
    {
        /// <summary>
        /// Null with the parameterless constructor, so the top-level branches fail.
        /// </summary>
        protected Node tdsNode;
        public Tab2TableDataSource() { }

        public Tab2TableDataSource(Node rootNode)
        {
            tdsNode = rootNode;
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            try
            {
                // Reports one top-level child, so the root itself appears as the first row.
                if (item == null) return 1;//root

                if (item is Node n)
                    return n.NodeList.Count;

                return 0;
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in T2TDS.GetChildrenCount");
                return 0;
            }
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            try
            {
                if (item != null)
                {
                    var node = item as Node;
                    // False when item is not a Node, because the as cast gave null.
                    if (node is Node)
                    {
                        return node.HasChildren;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return tdsNode.HasChildren;
                }
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in T2TDS.ItemExpandable");
                return false;
            }
        }
        public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            try
            {
                if (item == null)
                    return new NSString(tdsNode.Name);

                if (item is Node n)
                    return new NSString(n.Name);

                // Items that are not Nodes show an empty string.
                return new NSString();
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in T2TDS.GetObjectValue");
                return new NSString(tdsNode.Name);
            }
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            try
            {
                if (item == null)
                    return tdsNode;

                // An item that is not a Node, or an index out of range, throws here, and the catch
                // returns the root instead.
                return (item as Node).NodeList[(int)childIndex];
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in T2TDS.GetChild");
                return tdsNode;
            }
        }
    }
}
