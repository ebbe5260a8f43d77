/*
 * A tree of checkable items: each has a Files label, a State that starts true, and children in
 * Tab2TableList. Setting a state pushes it down the whole subtree.
 */
using System.Collections.Generic;
using Foundation;
using AppKit;

namespace EMLConverter
{
    public class Tab2Table:NSObject
    {
        public List<Tab2Table> Tab2TableList = new List<Tab2Table>();
        public string Files { get; set; } = "";
        public bool State { get; set; } = true;

        public Tab2Table() { }

        /// <summary>
        /// Set only by the constructor that takes a parent; that constructor does not add this item
        /// to the parent's list.
        /// </summary>
        public Tab2Table Parent { get; }

       public bool IsItemGroup
        {
            get{ return Tab2TableList.Count > 0;} 
        }

        //When create by child element it will automatically set Parent by function.
        public Tab2Table(Tab2Table parent)
        {
            Parent = parent;
        }

        public Tab2Table(string title)
        {
            Files = title;
        }

        // set same state to all children.
        public void SetStateToChildren(bool state)
        {
            // Sets itself, then recurses into each child; for example, a group with two leaf
            // children set to false updates three items.
            State = state;
            if (IsItemGroup)
            {
                foreach (var child in Tab2TableList)
                {
                    child.SetStateToChildren(state);
                }

            }
        }
    }

}
