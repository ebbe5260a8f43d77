/*
 * Outline view delegate that draws each tree Node as a tri-state checkbox, an icon and its name,
 * and keeps check states consistent across the tree. Node.State uses 1 for off, 2 for on and 3 for
 * mixed, which GetNodeObjState turns into checkbox states. A checkbox click sets the node's new
 * state, pushes a state down to every descendant with ShowAllNodes, recomputes each ancestor with
 * ShowAllParent, then reloads the view so every row is drawn again from the updated states. Each
 * helper catches its own exceptions and writes them to the error log instead of passing them on.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
namespace EMLConverter
{
    public class Tab2TableDelegate : NSOutlineViewDelegate
    {
        public Tab2TableDelegate()
        {
        }

        public Tab2TableDelegate(Tab2TableDataSource datasource)
        {

        }


        /// <summary>
        /// Walks from node up to the root, giving each ancestor state when all of its direct
        /// children already hold that state, and mixed (3) otherwise. Example: unchecking a checked
        /// leaf calls this with 3; the leaf now holds 1, which differs from 3, so its folder
        /// becomes mixed, and so on upward.
        /// </summary>
        public void ShowAllParent(Node node, int state)
        {
            try 
            {
            // Ends the recursion once the walk has passed the root, whose Parent is null.
            if (node == null)
            {
                return;
            }
            
                if (node != null)
                {

                    if (CheckChildCheckBoxState(node, state) == 0)
                    {
                        node.State = state;
                    }
                    else
                    {
                        node.State = 3;
                    }

                    // The root, and a folder with no files of its own, is off when none of its children is on
                    if ((node.Parent == null || node.fileCount == 0) && node.HasChildren)
                    {
                        // Counts children that are not off; zero means every child is off.
                        int check = 0;
                        foreach (Node NodeObj in node.leaf)
                        {
                            if (NodeObj.State != 1)
                            {
                                check = check + 1;
                            }
                        }

                        if (check == 0)
                        {
                            node.State = 1;
                        }
                    }

                    // Recurses with the same state, so each higher level is compared against it
                    // too.
                    ShowAllParent(node.Parent, state);
                }
            }catch (Exception ex)
            {
                string errormsg = string.Format("{0} exception caught",ex);
                Log.WriteErrorLog(" "+errormsg+" in T2TD.ShowAllParent");
            }
        }


        /// <summary>
        /// Returns 1 as soon as one direct child's State differs from state, and 0 when all match
        /// or the node has no children, so a leaf always counts as matching. Grandchildren are not
        /// checked here; ShowAllParent handles each level as it climbs. An exception also yields 0.
        /// </summary>
        public int CheckChildCheckBoxState(Node node, int state)
        {
            int val = 0;
            try
            {
                int childDiffers = 0;

                if (node.HasChildren)
                {
                    foreach (Node req in node.leaf)
                    {
                        if (state != req.State)
                        {
                            childDiffers = 1;
                            break;
                        }
                    }

                    val = childDiffers;
                }
            }catch(Exception ex)
            {
                string errormsg = string.Format("{0} exception caught",ex);
                Log.WriteErrorLog(" "+errormsg+" in T2TD.CheckChildCheckBoxState");
            }
            return val;
        }

        /// <summary>
        /// Sets state on every descendant of node, depth first, but not on node itself, whose state
        /// the caller has already chosen. A node without children is left untouched.
        /// </summary>
        public void ShowAllNodes(Node node, int state)
        {
            try
            {
                if (node.HasChildren)
                {
                    foreach (Node NodeObj in node.leaf)
                    {
                        NodeObj.State = state;
                        ShowAllNodes(NodeObj, state);
                    }
                }
            }catch (Exception ex)
            {
                string errormsg = string.Format("{0} exception caught",ex);
                Log.WriteErrorLog(" "+errormsg+" in T2TD.ShowAllNodes");
            }
        }


        /// <summary>
        /// Builds a fresh cell view on each call rather than recycling one: a checkbox at x 5, the
        /// icon at x 22 and the name from x 42, each 16 points high. If anything throws, the error
        /// is logged and an empty NSOutlineView is returned in place of the cell.
        /// </summary>
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            Node NodeObj;
            try
            {
                NodeObj = (Node)(item);

                var view = new NSTableCellView();
                view.TextField = new NSTextField(new CGRect(42, 0, 800, 16));
                view.AddSubview(view.TextField);
                view.TextField.BackgroundColor = NSColor.Clear;
                view.TextField.Bordered = false;
                view.TextField.Editable = false;
                view.TextField.Selectable = false;
                view.TextField.StringValue = NodeObj.Name;
                view.TextField.ToolTip = NodeObj.Name;

                NSButton checkBox = new NSButton(new CGRect(5.0f, 0, 16, 16));
                view.AddSubview(checkBox);

                checkBox.SetButtonType(NSButtonType.Switch);
                // Mixed must be allowed, or a partly checked folder (State 3) could not be shown.
                checkBox.AllowsMixedState = true;

                checkBox.State = GetNodeObjState(NodeObj);

                try
                {
                    // The new state is worked out from NodeObj.State rather than read from the
                    // checkbox, and ReloadData then redraws the box from that value.
                    checkBox.Activated += (sender, e) =>
                    {
                        int parentState = 0;
                        int childState = 0;
                        // A root node only switches between on and off: off becomes on, while on
                        // or mixed becomes off, and that state goes to its children and is
                        // recomputed upward.
                        if (NodeObj.Parent == null)
                        {
                            if (NodeObj.State == 1)
                            {
                                NodeObj.State = 2;
                                parentState = 2;
                                childState = 2;
                            }
                            else if (NodeObj.State == 2)
                            {
                                NodeObj.State = 1;
                                parentState = 1;
                                childState = 1;
                            }
                            else
                            {
                                NodeObj.State = 1;
                                parentState = 1;
                                childState = 1;
                            }

                        }
                        else if (NodeObj.State == 1)
                        {
                            // An unchecked non-root node turns on, and so do all its descendants;
                            // its ancestors are recomputed against on.
                            NodeObj.State = 2;
                            parentState = 2;
                            childState = 2;
                        }

                        else if (NodeObj.State == 2)
                        {
                            // A checked node with children goes to mixed while its descendants are
                            // cleared, so the next click reaches the last branch and turns it
                            // fully off; a checked leaf goes straight to off. Either way the
                            // ancestors are compared against mixed.
                            if (NodeObj.HasChildren)
                            {
                                NodeObj.State = 3;
                                parentState = 3;
                                childState = 1;
                            }
                            else
                            {
                                NodeObj.State = 1;
                                parentState = 3;
                                childState = 1;
                            }

                        }
                        else
                        {
                            // Mixed, or any other value, becomes off together with every
                            // descendant.
                            NodeObj.State = 1;
                            parentState = 3;
                            childState = 1;
                        }



                        ShowAllNodes(NodeObj, childState);
                        ShowAllParent(NodeObj.Parent, parentState);
                        // Reloads everything, since one click can change the states of ancestors
                        // and descendants, not just this row.
                        outlineView.ReloadData();


                    };
                }catch (Exception ex)
                {
                    string errormsg = string.Format("{0} exception caught",ex);
                    Log.WriteErrorLog(" "+errormsg+" in T2TD.GetView1");
                }


                view.ImageView = new NSImageView(new CGRect(22, 0, 16, 16));

                view.AddSubview(view.ImageView);

                // AboutIcon is the fallback when none of the name tests below matches.
                string icon = ConstantsDll.AboutIcon;

                if (tableColumn.Title == "EML Files")
                {
                    // Name tests run on the lower-cased, trimmed name in this order and the first
                    // match wins, so a name containing both the HelpStep1 and the HelpStep3 value
                    // gets HelpIcon. Icons are chosen only in the column titled EML Files; in any
                    // other column the image view is left without an image.
                    if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.ToolbarTag) ||
                        NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.SeparateToolbarTag) ||
                        NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.HelpStep6) ||
                        NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.HelpStep5) ||
                        NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.HelpStep3) ||
                        NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.HelpStep4))
                    {
                        icon = ConstantsDll.HelpIcon;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.HelpStep2) ||
                        NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.HelpStep1))
                    {
                        icon = ConstantsDll.BuyNowIcon;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NbspInto))
                    {
                        icon = ConstantsDll.SupportIcon;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NbspFiles))
                    {
                        icon = ConstantsDll.MainToolbarHelp;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NbspEmail))
                    {
                        icon = ConstantsDll.ToolbarStylesHelp;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NbspEml))
                    {
                        icon = ConstantsDll.AddFilesHelp;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NbspConverts))
                    {
                        icon = ConstantsDll.NbspWith;
                    }
                    else if (NodeObj.Name.ToLower().Trim().Contains(ConstantsDll.NbspTool))
                    {
                        icon = ConstantsDll.NbspConverter;
                    }

                    view.ImageView.Image = NSImage.ImageNamed(icon);
                    view.TextField.StringValue = NodeObj.Name;


                }
                return view;

            }catch (Exception ex)
            {
                string errormsg = string.Format("{0} exception caught" ,ex);
                Log.WriteErrorLog(" " + errormsg + " in T2TD.GetView2");
                return new NSOutlineView();
            }
        }

        /// <summary>
        /// Inverse of GetNodeObjState: maps a checkbox's On, Off and Mixed to 2, 1 and 3, treating
        /// any other value or an exception as off (1).
        /// </summary>
        private int GetCheckboxState(NSButton checkbox)
        {
            int val = 0;
            try
            {
                switch (checkbox.State)
                {
                    case NSCellStateValue.On:
                        val = 2;
                        break;
                    case NSCellStateValue.Off:
                        val = 1;
                        break;
                    case NSCellStateValue.Mixed:
                        val = 3;
                        break;
                    default:
                        val = 1;
                        break;
                }
            }catch (Exception ex)
            {
                string errormsg = string.Format("{0} exception caught",ex);
                Log.WriteErrorLog(" "+ errormsg+ " in T2TD.GetCheckboxState");
                val = 1;
            }
            return val;
        }



        /// <summary>
        /// Turns Node.State into a checkbox state: 2 on, 3 mixed, and 1 or any unknown value off.
        /// </summary>
        private NSCellStateValue GetNodeObjState(Node NodeObj)
        {
            NSCellStateValue retval = NSCellStateValue.Off;
            try
            {
                switch (NodeObj.State)
                {
                    case 2:
                        retval = NSCellStateValue.On;
                        break;
                    case 1:
                        retval = NSCellStateValue.Off;
                        break;
                    case 3:
                        retval = NSCellStateValue.Mixed;
                        break;
                    default:
                        retval = NSCellStateValue.Off;
                        break;
                }
            }catch (Exception ex)
            {
                string errormsg = string.Format("{0} exception caught",ex);
                Log.WriteErrorLog(" "+ errormsg+ " in T2TD.GetNodeObjState");
                retval = NSCellStateValue.Off;
            }
            return retval;
        }


    }
}
