using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics;

using Foundation;
using AppKit;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Mime;
using Aspose.Email.Tools.Verification;
using Aspose.Email.Tools.Conversion;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Ost;
using Aspose.Email.Live.Demos.UI.Model;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Live.Demos.UI.Services;
using Aspose.Email.Tools;
using Aspose.Email.IO;
using Aspose.Words;
using Aspose.Words.Lists;
using Aspose.Words.Layout;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using Aspose.Email.Storage;
using Aspose.Email.Storage.Msg;

using System.Security.Permissions;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using Aspose.Email.Manipulation;
using Aspose.Words.Rendering;
using Aspose.Email.Storage.Thunderbird;
using Aspose.Email.Exchange;
using Aspose.Email.Exchange.Schema;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Exchange.WebService.Profiles;
using System.IO.Compression;

using Ionic.Zlib;
using MacMBoxExport;

using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;

using System.Runtime.Remoting.Messaging;



namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Rebuilds nodeTree from inputList and returns 0 on success, 1 on a failure (either after
        /// an alert or from an exception, which is logged), and 2 when no message files were
        /// counted. Entries ending in "_D" become folder nodes with counted subtrees. Every other
        /// entry becomes a single file node. The outline is refreshed on the main thread after each
        /// entry, so it grows while the scan runs.
        /// </summary>
        public int FillDataforTab2()
        {
            try
            {
                // The old tree and all counters are cleared first, so running the scan again does
                // not add to the earlier totals.
                nodeTree.NodeList.Clear();
                nodeTree.State = 2;

                // The failed-files list is cleared here as well as in ThreadInitialization, so a
                // new scan starts with no leftover failure counts.
                TotFilesPerFolderCountList.Clear();
                FailedFilesPerFolderCountList.Clear();

                // All of these counters are fields that the export and status methods read later,
                // so they must start at zero for each scan.
                iTotFoldersCount = 0;
                iCurFoldersCount = 0;

                iTotMsgFilesCount = 0;
                iCurMsgFilesCount = 0;
                iCurMsgFilesinFolderCount = 0;
                iTotConvertedMsgFiles = 0;
                iCurConvertedMsgFilesPerFolder = 0;
                // After the increments, iPID starts at 102 and iSPID at 101. Every top-level node
                // is given iSPID as its parent id, and iPID is passed by reference into
                // AddSubDirNodes so that ids stay unique across the whole tree.
                long iPID = 101;
                long iSPID = 100;
                iPID++;
                iSPID++;

                foreach (string fil in inputList)
                {
                    // The stop flag is checked only between top-level entries. A folder whose
                    // subtree scan has already started finishes before the loop exits.
                    if (Tab2StopFlag == 1)
                    {
                        break;
                    }
                    // An ordinal comparison matches the "_D" folder marker exactly, with no
                    // culture rules applied.
                    if (fil.EndsWith("_D", StringComparison.Ordinal))
                    {
                        string root = "";
                        string superRoot = "";

                        int iLen = fil.Length;

                        // The two-character marker and then any trailing '/' are removed before
                        // the name is split. For example, "/Users/u/Mail/Inbox/_D" becomes
                        // "/Users/u/Mail/Inbox", which gives root "Inbox" and superRoot
                        // "/Users/u/Mail".
                        string strChkFolderPath = fil.Remove(iLen - 2);
                        int index = strChkFolderPath.LastIndexOf("/");
                        //last char is /
                        iLen = strChkFolderPath.Length;
                        if (index == iLen - 1)
                        {
                            strChkFolderPath = strChkFolderPath.Remove(index, 1);
                            index = strChkFolderPath.LastIndexOf("/");
                        }
                        // A path with no '/' keeps root and superRoot as empty strings, and those
                        // are stored in the node.
                        if (index != -1)
                        {
                            root = strChkFolderPath.Substring(index + 1);
                            superRoot = strChkFolderPath.Substring(0, index);
                        }
                        // Only files directly in this folder are counted here. Subfolder counts
                        // are added to iTotMsgFilesCount inside AddSubDirNodes.
                        int iFileCount = getMsgFileCountInDir(strChkFolderPath);


                        // The display label is the full path followed by the count in brackets,
                        // for example "/Users/u/Mail/Inbox (12)".
                        Node nnDir = new Node(strChkFolderPath + " (" + iFileCount.ToString() + ")", root, superRoot, iPID, iSPID, 1, 0, iFileCount);

                        if (nnDir == null)
                        {
                            var alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during dir Tree creation.",
                            };
                            alert.RunModal();
                            Log.WriteErrorLog("FileInfo: " + strChkFolderPath + " Memory allocation error in VC.FillDataForTab2-1 func");

                            return (1);
                        }

                        // The parent link and State are set before the subtree is built, so each
                        // child that AddSubDirNodes creates hangs under a node that is already set
                        // up.
                        nnDir.Parent = nodeTree;
                        nnDir.State = 2;
                        long iSavedPID = iPID;
                        iPID++;
                        iTotMsgFilesCount += iFileCount;
                        // iPID has already been advanced past this folder's id, so the numbers
                        // given to subfolders never clash with it.
                        AddSubDirNodes(strChkFolderPath, root, superRoot, ref iPID, nnDir);
                        
                        if (nnDir == null)
                        {
                            Log.WriteErrorLog("Null reference for " + strChkFolderPath + " in VC.FillDataForTab2-4 func");
                        }

                        // The folder is added to the root list only after its whole subtree is
                        // built, so a refresh never shows it half-filled.
                        nodeTree.NodeList.Add(nnDir);
						
                        // Outline view changes must run on the main thread, so the refresh is
                        // queued there instead of being called directly.
                        BeginInvokeOnMainThread(() =>
                        {
                             RefreshTab2();
                        });
                    }
                    else
                    {
                        //is it a file
                        Node nnFil;
                        // A file entry uses its full path for all three name arguments and is
                        // given a count of 1.
                        nnFil = new Node(fil, fil, fil, iPID, iSPID, 2, 0, 1);
                        if (nnFil == null)
                        {
                            var alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during files Tree creation.",
                            };
                            alert.RunModal();
                            Log.WriteErrorLog(" Memory allocation error in VC.FillDataForTab2-5 func");

                            return (1);
                        }
                        // Each file entry adds exactly one to the total, which matches the count
                        // of 1 stored in its node.
                        iTotMsgFilesCount++;
                        nnFil.State = 2;
                        nnFil.Parent = nodeTree;
                        nodeTree.NodeList.Add(nnFil);
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                    }
                }

                // A scan that finds no message files at all returns 2, which the caller can tell
                // apart from the error code 1.
                if (iTotMsgFilesCount <= 0)
                {
                    return (2);
                }
               
                return (0);
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.FillDataforTab2-6 func");
                return (1);
            }
        }

        /// <summary>
        /// Returns the path segments of file below root. For example, root "/Users/u/Mail" and file
        /// "/Users/u/Mail/Inbox/a.eml" give ["Inbox", "a.eml"]. It returns null, after logging,
        /// when file is shorter than root plus one character.
        /// </summary>
        public string[] getSubDirInfo(string root, string file)
        {
            string[] substr;
            try
            {
                // Make sure that your string
                // does not start with the delimiter
                int iLen = root.Length;

                // Removing root.Length + 1 characters also drops the '/' that follows root, so the
                // first segment is not empty.
                string s1 = file.Remove(0, iLen + 1);
                
                // Doubled '/' characters in the remaining path produce empty segments, because
                // Split keeps them.
                substr = s1.Split('/');

                return (substr);
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.getSubDirInfo func");
                return null;
            }
        }
        /// <summary>
        /// Counts the files directly in dir whose names match "*.eml*", which also matches longer
        /// extensions that begin with .eml. There is no try block, so a missing or unreadable
        /// folder throws to the caller, where the exception is caught and logged.
        /// </summary>
        public int getMsgFileCountInDir(string dir)
        {
            int retCnt = 0;
            // Enumerating instead of calling GetFiles avoids building the whole name array just to
            // count it.
            var files = Directory.EnumerateFiles(
            dir, "*.eml*",
            SearchOption.TopDirectoryOnly);
            foreach (string currentFile in files)
            {
                retCnt++;
            }
            return retCnt;
        }

        /// <summary>
        /// Adds one child node to nn for each subfolder of dir and recurses depth-first. Pid is
        /// shared by reference, so each new folder anywhere in the tree gets the next number. An
        /// exception, for example from an unreadable folder, is logged and ends the loop at that
        /// level, so the remaining sibling folders are skipped.
        /// </summary>
        public void AddSubDirNodes(string dir, string root, string superRoot, ref long Pid, Node nn)
        {
            try
            {
                // A folder with no subfolders returns at once, which ends the recursion.
                string[] dirs = System.IO.Directory.GetDirectories(dir);

                if (dirs.Length == 0)
                {
                    return;
                }
                long sPid;
                // sPid is taken once at entry, so every child created in this call carries the
                // same value as its second id.
                sPid = Pid;

                int index = dir.LastIndexOf("/");

                foreach (string subdirs in dirs)
                {
                    // The path is handed over through a shared field. The queued main-thread
                    // update reads the field when it runs, so it can show a later folder if the
                    // scan has moved on.
                    Tab2StatusUpdateStr = subdirs;
                    BeginInvokeOnMainThread(() =>
                    {
                        Tab2ScanInProgressStatusUpdate();
                    });

                    // These counts add to the total from FillDataforTab2, so the total covers the
                    // whole tree.
                    int iFileCount = getMsgFileCountInDir(subdirs);
                  
                    iTotMsgFilesCount += iFileCount;
                    DirectoryInfo subDi = new DirectoryInfo(subdirs);
                    // Pid is advanced before the node is built, so with Pid at 103 on entry, the
                    // first subfolder gets 104 and its own subfolders continue from 105.
                    Pid = Pid + 1;
                    string str1 = subDi.Name + " (" + iFileCount.ToString() + ")";

                    // The relative name grows by one level at each depth, for example "Inbox",
                    // then "Inbox/Work", then "Inbox/Work/Team". superRoot is passed down
                    // unchanged.
                    string str2 = root + "/" + subDi.Name;
                    Node nn1 = new Node(str1, str2, superRoot, Pid, sPid, 1, 0, iFileCount);
                   
                    if (nn1 == null)
                    {
                        var alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Critical,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "Memory allocation error during Tree creation.",
                        };
                        alert.RunModal();
                        Log.WriteErrorLog(" Memory allocation error in VC.getDir1 func");

                        return;
                    }


                    // State is set to 2, the same value the scan gives every other node.
                    nn1.State = 2;
                    nn1.Parent = nn;
                    string strr = "node- " + Pid.ToString() + ", " + sPid.ToString() + "-" + subdirs;

                    // The child's own subtree is built before the child is linked into nn.leaf, so
                    // a node always joins the tree already complete.
                    AddSubDirNodes(subdirs, str2, superRoot, ref Pid, nn1);
                   
                    // Children are added in the order that GetDirectories returns them.
                    nn.leaf.Add(nn1);
                }
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.getDir1 func");
            }
        }
        /// <summary>
        /// Sets the final Tab 2 message according to Tab2StopFlag and disables the stop button,
        /// because the scan can no longer be stopped.
        /// </summary>
        public void Tab2UIStatusUpdatePostOLMScan()
        {
            try
            {
                // A stop flag of 1 means the scan loop left early, so the aborted message is shown
                // instead of the complete one.
                if (Tab2StopFlag == 1)
                {
                    Tab2WaitMessage2.StringValue = "Eml Files scanning is aborted";
                }
                else
                {
                    Tab2WaitMessage2.StringValue = "Eml Files scanning is complete";
                }

                Tab2StopButton.Enabled = false;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.Tab2UIStatusUpdatePostOLMScan func");
            }
        }
        /// <summary>
        /// Copies Tab2StatusUpdateStr into the wait label. The scan calls it through
        /// BeginInvokeOnMainThread after setting that field.
        /// </summary>
        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                Tab2WaitMessage.StringValue = Tab2StatusUpdateStr;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// Copies the three Tab 4 folder status strings into their labels. The export sets these
        /// fields before it queues this call.
        /// </summary>
        public void Tab4FolderStatusUpdate()
        {
            try
            {
                Tab4StatusText2.StringValue = Tab4FolderStatusUpdateStr;
                Tab4FolderCountStatusText.StringValue = Tab4FolderCountStatusUpdateStr;
                Tab4FileCountStatusText.StringValue = Tab4FilesCountStatusUpdateStr;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// Shows the current file status string that the export thread left in
        /// Tab4FileStatusUpdateStr.
        /// </summary>
        public void Tab4FileStatusUpdate()
        {
            try
            {
                Tab4StatusText.StringValue = Tab4FileStatusUpdateStr;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// Reloads the outline and expands the root and each of its direct children. Passing false
        /// to ExpandItem does not expand deeper levels, so subfolders below the first level stay
        /// collapsed.
        /// </summary>
        public void RefreshTab2()
        {
            try
            {
                Tab2OutlineView.ReloadData();
                // ReloadData runs first so the outline knows the new nodes before they are
                // expanded.
                Tab2OutlineView.ExpandItem(nodeTree, false);
                if (nodeTree.HasChildren == true)
                {
                    foreach (Node dirNode in nodeTree.leaf)
                    {
                        Tab2OutlineView.ExpandItem(dirNode, false);
                    }
                }
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.RefreshTab2 func");
            }
        }
        public void ShowAllNodes(Node node)
        {
            try
            {
                if (node.HasChildren == true && node.Parent != null)
                {
                    foreach (Node dirNode in node.leaf)
                    {
                        ShowAllNodes(dirNode);
                    }
                }
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.ShowAllNodes func");
            }
        }
        /// <summary>
        /// Walks the folder path below root one segment at a time, skipping the last segment, and
        /// sets node to the deepest folder found. It returns 1 if at least one level matched and 0
        /// otherwise. For root "/m" and folder "/m/Inbox/Work/a.eml", the segments are ["Inbox",
        /// "Work", "a.eml"], so only "Inbox" and then "Work" are searched.
        /// </summary>
        public int FindNode(ref Node node, string root, string folder, ref int foundLevel)
        {
            try
            {
                // The root and the '/' that follows it are removed before splitting, so the first
                // segment is a real folder name.
                string[] dirstrs = folder.Remove(0, root.Length + 1).Split('/');

                int iCnt = dirstrs.Length;
                int found = 0;
                int i = 0;
                foundLevel = 0;
                Node tnode = null;
                // Each search starts from the node matched by the step before, so later segments
                // are looked up only inside the subtree found so far.
                for (; i < iCnt - 1; i++)
                {
                    found = 0;
                    node = searchFolder(node, dirstrs[i], ref found);
                    if (node == null)
                    {
                        found = 0;
                        break;
                    }
                    tnode = node;
                    foundLevel = foundLevel + 1;
                }
                // When a later segment fails, node is null at this point. It is put back to the
                // last match, so callers get the deepest level that was found.
                if (foundLevel > 0)
                {
                    node = tnode;
                    return (1);
                }
                else
                {
                    return (0);
                }
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.FindNode func");
                return 0;
            }

        }
        /// <summary>
        /// Depth-first search from node for the first node whose Name equals folder, testing a node
        /// before its children. found is set to 1 only on a match and must be 0 on entry, because a
        /// 1 left over from before would stop the search at the first child.
        /// </summary>
        public Node searchFolder(Node node, string folder, ref int found)
        {
            try
            {
                if (null == node)
                    return null;

                // Names are compared with ordinary string equality, so the match is
                // case-sensitive.
                if (node.Name == folder)
                {
                    found = 1;
                    return (node);
                }

                // The found flag, not the returned value, decides when to stop, so the first match
                // found in child order wins.
                if (node.HasChildren == true)
                {
                    foreach (Node dirNode in node.leaf)
                    {
                        Node inode = searchFolder(dirNode, folder, ref found);
                        if (found == 1)
                        {
                            return inode;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.searchFolder func");
                return null;
            }
        }
        /// <summary>
        /// Walks the tree and records each selected node, meaning one with State 2 or 3. For each
        /// one it adds the itemFlag digit followed by FullName to inputListFin, and adds its root
        /// and file count to the lists that run in step with inputListFin. A folder with State 1 is
        /// skipped together with all of its children, because the method returns before recursing.
        /// </summary>
        public void GetSelectedItems(Node node)
        {
            try
            {
                // The node named "Root" is never recorded itself. With State 1, or with State 2
                // and no children, nothing below it is visited. In every other case the method
                // moves on to its children.
                if (node.Name == "Root")
                {
                    if (node.State == 1)
                    {
                        return;
                    }
                    else if (node.State == 2 && !node.HasChildren)
                    {
                        return;
                    }
                }
                else if (node.HasChildren == true)
                {
                    // State 1 on a folder returns before the loop at the end, so none of its
                    // children are visited.
                    if (node.State == 1)
                    {
                        return;
                    }
                    else if (node.State == 2 || node.State == 3)
                    {
                        // The one-digit itemFlag prefix is what UpdateExportStatus removes with
                        // Remove(0, 1) before it shows the name.
                        string strRet = node.itemFlag.ToString();
                        if (strRet == "1")
                            iTotFoldersCount++;
                        strRet = strRet + node.FullName;
                        inputListFin.Add(strRet);
                        inputListFinRoot.Add(node.root);
                        TotFilesPerFolderCountList.Add(node.fileCount);
                        // An itemFlag of 1 adds the full folder path to inputListDir. Other items
                        // add the part of FullName before the last '/', or nothing when there is
                        // none, so inputListDir can end up shorter than inputListFin.
                        if (node.itemFlag == 1)
                        {
                            inputListDir.Add(node.root + "/" + node.FullName);
                        }
                        else
                        {
                            // For example, FullName "Inbox/Work/a.eml" adds "Inbox/Work".
                            int index = node.FullName.LastIndexOf("/");
                            if (index != -1)
                            {
                                string subFol = node.FullName.Remove(index, node.FullName.Length - index);
                                inputListDir.Add(subFol);
                            }
                        }
                    }
                }
                else
                {
                    // A leaf is recorded only when its State is 2 or 3, and then the method
                    // returns, because a leaf has no children to visit.
                    if (node.State == 2 || node.State == 3)
                    {
                        string strRet = node.itemFlag.ToString();
                        if (strRet == "1")
                            iTotFoldersCount++;
                        strRet = strRet + node.FullName;

                        inputListFin.Add(strRet);
                        inputListFinRoot.Add(node.root);
                        TotFilesPerFolderCountList.Add(node.fileCount);
                        if (node.itemFlag == 1)
                        {
                            inputListDir.Add(node.root + "/" + node.FullName);
                        }
                        else
                        {
                            int index = node.FullName.LastIndexOf("/");
                            if (index != -1)
                            {
                                string subFol = node.FullName.Remove(index, node.FullName.Length - index);
                                inputListDir.Add(subFol);
                            }
                        }
                    }

                    return;
                }

                // Only the Root and selected folders reach this loop, so the children of selected
                // folders are also checked and can be recorded too.
                foreach (Node dirNode in node.leaf)
                {
                    GetSelectedItems(dirNode);
                }
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.GetSelectedItems func");
            }
        }
        /// <summary>
        /// Rebuilds the Tab 4 table from the per-item lists and scrolls to the newest row. Row i
        /// pairs inputListFin[i] (with its flag digit removed) with the total, converted and failed
        /// counts and the status text at index i.
        /// </summary>
        public void UpdateExportStatus()
        {
            try
            {
                Tab4DataSourceObj.Tab4TableList.Clear();
                // Before any per-folder converted count exists, a single row is shown for the
                // first item, with zero converted and zero failed.
                if (CurConvertedFilesPerFolderCountList.Count == 0)
                {
                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(inputListFin[0].Remove(0, 1), TotFilesPerFolderCountList[0].ToString(), "0", "0", ExportedStatusList[0]));
                }
                else
                {
                    // Only the first iFileCountForDispaly items are shown. A row is added only
                    // when all five lists reach that index, so lists that are still being filled
                    // do not throw.
                    for (int i = 0; i < iFileCountForDispaly; i++)
                    {
                        if ((inputListFin.Count >= i + 1) && (TotFilesPerFolderCountList.Count >= i + 1) && (CurConvertedFilesPerFolderCountList.Count >= i + 1) && (FailedFilesPerFolderCountList.Count >= i + 1) && (ExportedStatusList.Count >= i + 1))
                            Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(inputListFin[i].Remove(0, 1), TotFilesPerFolderCountList[i].ToString(), CurConvertedFilesPerFolderCountList[i].ToString(), FailedFilesPerFolderCountList[i].ToString(), ExportedStatusList[i]));
                    }
                }
                // The data source and a new delegate are assigned on every call before the reload,
                // so the table always reads the list that was just rebuilt.
                Tab4Table.DataSource = (INSTableViewDataSource)Tab4DataSourceObj;
                Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                Tab4Table.ReloadData();
                // The table scrolls to the last row added, so the item being processed stays in
                // view.
                Tab4Table.ScrollRowToVisible(iFileCountForDispaly - 1);


                Tab4FileCount.DoubleValue = iCurMsgFilesCount;
                Tab4ItemCountStatusText.StringValue = Tab4ItemCountStatusUpdateStr;

            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in UpdateExportStatus func");
            }
        }
        /// <summary>
        /// Adds one step of ProgressValue to the running Progress total and shows it. Each call
        /// moves the bar forward, so the number of calls decides how far the bar goes.
        /// </summary>
        public void UpdateProgressBar()
        {
            try
            {
                // Progress keeps its value between calls, so it has to be reset somewhere else
                // before a new run starts.
                Progress = Progress + ProgressValue;
                Tab4ProgressBar.DoubleValue = Progress;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in UpdateProgressBar func");
            }
        }
        /// <summary>
        /// Sets the bar to the absolute IntermediateProgress value instead of adding to it, which
        /// lets progress inside an item be shown without changing Progress.
        /// </summary>
        public void UpdateIntermediateProgressBar()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = IntermediateProgress;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in UpdateIntermediateProgressBar func");
            }
        }
        
        public void UpdateIntermediateProgressBarLevel2()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = IntermediateProgress;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in UpdateIntermediateProgressBar func");
            }
        }
        /// <summary>
        /// Shows strExpString in a critical alert. A worker thread sets that field before it queues
        /// this call on the main thread.
        /// </summary>
        public void OnExceptionRaisedInThread()
        {
            var straertAlert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = strExpString,
            };
            straertAlert.RunModal();
        }
        /// <summary>
        /// Ends an export run. It restores the close button and the Back button, renames the stop
        /// button to "Show Report", fills the bar and shows an aborted or completed alert depending
        /// on StopFlag. Choosing Ok opens the saving log. When strProductType is "1", a trial
        /// notice also follows the first alert.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();
                BackButton.Enabled = true;
                StopButton.Title = "Show Report";

                // The bar is set to 100 whichever way the run ended, so an aborted run also shows
                // a full bar.
                Tab4ProgressBar.DoubleValue = 100.0;
                {
                    if (StopFlag == true)
                    {
                        var straertAlert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Informational,

                            InformativeText = "EML file conversion aborted." + " Please check destination folder " + strDestFilePath,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),

                            MessageText = "Conversion Aborted",
                        };
                        straertAlert.AddButton("Ok");
                        straertAlert.AddButton("Cancel");
                        // RunModal returns 1000, the AppKit value for the first added button, when
                        // Ok is chosen.
                        var returnedValue = straertAlert.RunModal();
                        // The trial notice is shown whichever button was chosen in the alert
                        // before it.
                        if (strProductType == "1")
                        {
                            var alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Informational,

                                InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
                                Icon = NSImage.ImageNamed(NSImageName.Info),
                                MessageText = "Trial version",
                            };
                            alert.RunModal();
                        }
                        // Only Ok opens the log file, found at SavingLog.txt under a fixed folder
                        // on the Desktop. A failure to open it is logged and does not end the
                        // method.
                        if (returnedValue == 1000)
                        {

                            string userdocpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                            userdocpath = userdocpath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
                            try
                            {
                                Process.Start(@userdocpath);
                            }
                            catch (Exception ex)
                            {
                                string PST_ERROR = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + PST_ERROR + " in OEC01");
                            }
                        }
                    }
                    else
                    {
                        var alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Informational,

                            InformativeText = "Eml file conversion completed successfully." + " Please check destination folder " + strDestFilePath,
                            Icon = NSImage.ImageNamed(NSImageName.Info),

                            MessageText = "Conversion Complete",
                        };
                        alert.AddButton("Ok");
                        alert.AddButton("Cancel");
                        var returnedValue = alert.RunModal();

                        if (strProductType == "1")
                        {
                            var alerttemp2 = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Informational,

                                InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
                                Icon = NSImage.ImageNamed(NSImageName.Info),
                                MessageText = "Trial version",
                            };
                            alerttemp2.RunModal();
                        }
                        if (returnedValue == 1000)
                        {
                            string userdocpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                            userdocpath = userdocpath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
                            try
                            {
                                Process.Start(@userdocpath);
                            }
                            catch (Exception ex)
                            {
                                string PST_ERROR = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + PST_ERROR + " in OEC01");
                            }
                        }
                    }

                    // 10 is the code that GetSelectedExportType gives for "IMAP", and for that
                    // type no destination path is opened.
                    if (iExportType != 10)
                    {
                        Process.Start(strDestFilePathForDisplay);

                    }




                }

            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in OEC02");
            }

        }

        /// <summary>
        /// Follows the same steps as OnExportComplete, but always shows the "Aborted" alert about
        /// an error. For types other than IMAP it also opens strDestFilePathTab3 through the open
        /// command.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                ShowXButton();
                BackButton.Enabled = true;
                StopButton.Title = "Show Report";
                Tab4ProgressBar.DoubleValue = 100.0;
                {
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,

                        InformativeText = "Eml file conversion is not complete due to some error." + " Please check destination folder " + strDestFilePath,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),

                        MessageText = "Aborted",
                    };
                    alert.AddButton("Ok");
                    alert.AddButton("Cancel");
                    var returnedValue = alert.RunModal();
                    if (strProductType == "1")
                    {
                        var alerttemp2 = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Informational,

                            InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
                            Icon = NSImage.ImageNamed(NSImageName.Info),
                            MessageText = "Trial version",
                        };
                        alerttemp2.RunModal();
                    }
                    if (returnedValue == 1000)
                    {
                        string userdocpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        userdocpath = userdocpath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
                        try
                        {
                            Process.Start(@userdocpath);
                        }
                        catch (Exception ex)
                        {
                            string PST_ERROR = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + PST_ERROR + " in OECICOE01");
                        }
                    }

                    if (iExportType != 10)
                    {
                        Process.Start(strDestFilePathForDisplay);
                        // The path is wrapped in quotes so that a folder name with spaces reaches
                        // open as one argument.
                        Process.Start("open", "\"" + strDestFilePathTab3 + "\"");
                    }

                }

            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in OECICOE02");
            }
        }

        /// <summary>
        /// Maps the popup's selected title to the numeric export code stored in iExportType. A
        /// title with no case leaves iExportType unchanged, and the codes must stay the same as
        /// those in GetExportTypeString.
        /// </summary>
        public void GetSelectedExportType()
        {
            string strSelectedItem = PopupExportType.SelectedItem.Title;
            switch (strSelectedItem)
            {
                case "PST":
                    iExportType = 0;
                    break;
                case "MBOX":
                    iExportType = 8;
                    break;
                case "EML":
                    iExportType = 1;
                    break;
				case "EMLX":
					iExportType = 2;
					break;
				case "MSG":
                    iExportType = 3;
                    break;
                case "HTML":
                    iExportType = 4;
                    break;
                case "MHT":
                    iExportType = 5;
                    break;
                case "CSV":
                    iExportType = 6;
                    break;
                case "PDF":
                    iExportType = 7;
                    break;
                case "Thunderbird":
                    iExportType = 9;
                    break;
                case "IMAP":
                    iExportType = 10;
                    break;
                case "DOC":
                    iExportType = 11;
                    break;
                case "TXT":
                    iExportType = 12;
                    break;
            }
        }
     
       
        /// <summary>
        /// Turns an export code back into the name used by GetSelectedExportType. A code with no
        /// case returns a single space.
        /// </summary>
        public string GetExportTypeString(int ExportType)
        {
            // The default is a single space, not an empty string, so an unknown code still gives a
            // non-empty result.
            string exportTypeString = " ";
            switch (ExportType)
            {
                case 0:
                    exportTypeString = "PST";
                    break;
                case 1:
                    exportTypeString = "EML";
                    break;
				case 2:
					exportTypeString = "EMLX";
					break;
				case 3:
                    exportTypeString = "MSG";
                    break;
                case 8:
                    exportTypeString = "MBOX";
                    break;
                case 4:
                    exportTypeString = "HTML";
                    break;
                case 5:
                    exportTypeString = "MHT";
                    break;
                case 6:
                    exportTypeString = "CSV";
                    break;
                case 7:
                    exportTypeString = "PDF";
                    break;
                case 9:
                    exportTypeString = "Thunderbird";
                    break;

                case 10:
                    exportTypeString = "IMAP";
                    break;

                case 11:
                    exportTypeString = "DOC";
                    break;

                case 12:
                    exportTypeString = "TXT";
                    break;
            }
            return exportTypeString;
        }

        /// <summary>
        /// Shows the Tab 2 wait indicator and starts its animation. Tab2StopBusyCursor stops the
        /// animation but does not set Hidden.
        /// </summary>
        public void Tab2ShowBusyCursor()
        {
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);

        }
        public void Tab2StopBusyCursor()
        {
            Tab2WaitCursor.StopAnimation(this);
        }
        /// <summary>
        /// The first progress bar is shown before it animates and hidden after it stops, so it
        /// never shows while idle.
        /// </summary>
        public void ShowFirstProgressBar()
        {
            FirstProgressBar.Hidden = false;
            FirstProgressBar.StartAnimation(this);
        }
        public void HideFirstProgressBar()
        {
            FirstProgressBar.StopAnimation(this);
            FirstProgressBar.Hidden = true;
        }
        /// <summary>
        /// Hides the window's close button. View.Window must already exist, so this only works once
        /// the view is in a window.
        /// </summary>
        public void HideXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true; ;
        }
        public void ShowXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false; ;
        }
        /// <summary>
        /// Resets the per-run export counters and lists before a new export thread starts. The
        /// selection lists filled by GetSelectedItems and the totals in TotFilesPerFolderCountList
        /// are kept, because the status table still reads them.
        /// </summary>
        public void ThreadInitialization()
        {
            iFileCountForDispaly = 0;
            TotOtherCountList.Clear();
            ExportedStatusList.Clear();
            CurConvertedFilesPerFolderCountList.Clear();
            iCurConvertedMailOverall = 0;
            iCurFoldersCount = 0;
            Tab4ItemCountStatusUpdateStr = "";

            iCurMsgFilesinFolderCount = 0;

            FailedFilesPerFolderCountList.Clear();

        }

        /// <summary>
        /// Alert shown when IMAP login fails because of the email or password.
        /// </summary>
        public void IMAPLoginAlert()
        {
            try
            {
                var straertAlert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Email or password is wrong. Please enter valid IMAP Email Address or Password.",
                    MessageText = "Authentication failed",
                };
                straertAlert.RunModal();

            }
            catch (Exception ex)
            {
               
				string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.ILA01");
            }
        }
        /// <summary>
        /// Alert shown when an IMAP attempt times out, which points the user at the host address.
        /// </summary>
        public void IMAPTimeOutAlert()
        {
            try
            {
                var straertAlert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Please enter valid IMAP host address.",
                    MessageText = "Authentication failed",
                };
                straertAlert.RunModal();

            }
            catch (Exception ex)
            {

				string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.ITOA01");
            }
        }


        /// <summary>
        /// General IMAP failure alert that mentions both the connection and the host address.
        /// </summary>
        public void IMAPAlert()
        {
            try
            {
                var straertAlert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Please check your internet connection or IMAP host address.",
                    MessageText = "Authentication failed",
                };
                straertAlert.RunModal();

            }
            catch (Exception ex)
            {

                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.IA01");
            }
        }

        /// <summary>
        /// Enables Back and disables Stop, so the user can leave Tab 4 once no run is left to stop.
        /// </summary>
        public void EnableTab4BackButton()
        {
            BackButton.Enabled = true;
            StopButton.Enabled = false;
        }

        /// <summary>
        /// Creates an IMAP folder and every parent it needs, one level at a time. For
        /// "Archive/Work/Team" it checks and, if missing, creates "Archive", then "Archive/Work",
        /// then "Archive/Work/Team". An exception is logged, and any deeper levels are not created.
        /// </summary>
        public void CreateIMAPFolder(string dir, ImapClient imapClient)
        {
            int index = 0;
            string orig = dir;
            string strtoCreateFolder = "";
            try
            {

                while (index != -1)
                {
                    // Each pass takes the next segment from the front of orig, so orig gets
                    // shorter until it has no '/' left.
                    index = orig.IndexOf('/');
                    if (index != -1)
                    {
                        string subDir = orig.Substring(0, index);


                        if (strtoCreateFolder.Length <= 0)
                        {
                            strtoCreateFolder = subDir;
                        }
                        else
                        {
                            strtoCreateFolder = strtoCreateFolder + "/" + subDir;
                        }
                        // Existence is checked first, so folders that are already on the server
                        // are left alone and a repeated run does not fail on them.
                        if (!imapClient.ExistFolder(strtoCreateFolder))
                        {
                            imapClient.CreateFolder(strtoCreateFolder);
                        }
                        // The segment and its '/' are removed, so the next pass starts at the
                        // following level.
                        orig = orig.Remove(0, index + 1);
                    }
                    else
                    {
                        // The last segment, or the whole name when it had no '/', finishes the
                        // path, and the loop then ends.
                        if (strtoCreateFolder.Length <= 0)
                        {
                            strtoCreateFolder = orig;
                        }
                        else
                        {
                            strtoCreateFolder = strtoCreateFolder + "/" + orig; ;
                        }
                        if (!imapClient.ExistFolder(strtoCreateFolder))
                        {
                            imapClient.CreateFolder(strtoCreateFolder);
                        }
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.CIF01");
            }

        }

        /// <summary>
        /// Warning shown when an mbox file could not be created.
        /// </summary>
        public void MboxErrorAlert()
        {
            try
            {
                var straertAlert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Error in creating mbox file.",
                };
                straertAlert.RunModal();
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.MEA01");
            }
        }


        /// <summary>
        /// Splits a path on '/'. An absolute path starts with an empty element, so "/a/b" gives
        /// ["", "a", "b"].
        /// </summary>
        public string[] getSubDirInfo(string dir)
        {
            try
            {
                return dir.Split('/');
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.GSDI01");
                return null;
            }
        }
        // This function is use to find profile path
        public string FindThunderbirdPath()
        {
            // TBInstallFlag stays 1 and the result stays "Not Found" unless a profile folder is
            // found. Callers can check either one.
            string ThunderBirdPath = "Not Found";
            TBInstallFlag = 1;
            try
            {
                string profilesFolderPath = "";
                string ProfilePath = string.Empty;
                // Both the profiles.ini file and the Profiles folder are looked up under Library
                // in the user's home folder.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                profilesFolderPath = path + "/Library/Thunderbird/Profiles";
                try
                {
                    // A missing or unreadable ini file is ignored by the empty catch, which leaves
                    // ProfilePath empty so that the folder scan below is used.
                    path = path + "/Library/Thunderbird/profiles.ini";
                    using (StreamReader Read = new StreamReader(path))
                    {
                        // Only the second line is read. The code expects that line to be the
                        // "Default=Profiles/..." entry.
                        Read.ReadLine();        //Bypassing first line
                        ProfilePath = Read.ReadLine() ?? string.Empty;
                        // Removing the prefix leaves just the profile folder name. A line in any
                        // other form is left as it is and then fails the existence check.
                        ProfilePath = ProfilePath.Replace("Default=Profiles/", "");
                    }
                }
                catch
                {
                }

                DirectoryInfo dir = new DirectoryInfo(profilesFolderPath);
                string profileFolderpath = string.Empty;

                // A saved profile name is used only if it is not empty and the folder exists.
                // Otherwise the first enumerated subfolder whose name ends in ".default" is used.
                if (System.IO.Directory.Exists(profilesFolderPath + "/" + ProfilePath) && ProfilePath.Length > 0)
                {
                    profileFolderpath = profilesFolderPath + "/" + ProfilePath;
                }
                else
                {
                    // If the Profiles folder itself does not exist, this enumeration throws, and
                    // the catch returns "Not Found".
                    foreach (DirectoryInfo subdir in dir.EnumerateDirectories())
                    {
                        if (subdir.Name.EndsWith(".default"))
                        {
                            profileFolderpath = subdir.FullName;
                            break;
                        }
                    }
                }

                // "/Mail/Local Folders" is added without checking that the folder exists, so a
                // found profile always clears TBInstallFlag.
                if (profileFolderpath.Length > 0)
                {
                    TBInstallFlag = 0;
                    profileFolderpath = profileFolderpath + "/Mail/Local Folders";
                    ThunderBirdPath = profileFolderpath;
                }
                return ThunderBirdPath;
            }
            catch (Exception ex)
            {
                string PST_ERROR = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + PST_ERROR + " in VC.FTBP01");
                return ThunderBirdPath;
            }
        }
    }
}
