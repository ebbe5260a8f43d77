/*
 * Drives a four-tab wizard that converts selected .eml files and folders into other outputs (PST,
 * mbox, CSV, PDF and more) or uploads them over IMAP. Tab 1 collects paths into inputList, and a
 * BackgroundWorker scans them into the Node tree shown in Tab 2. GetSelectedItems then flattens
 * the chosen nodes into parallel lists that share one index. Tab 3 fixes the export type and
 * destination, and bkThreadTab4Next_DoWork walks those lists on a second worker, converting each
 * message through Constants.class1Obj and writing a report with Log. The workers reach the UI only
 * by setting fields such as the Tab4*UpdateStr strings and counters and then queueing small update
 * methods with BeginInvokeOnMainThread. They are stopped by polling StopFlag and Tab2StopFlag, and
 * ViewWillAppear settles the license state first, which decides the window title, the export types
 * offered and a conversion cap.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;

using Foundation;
using AppKit;

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using Aspose.Email.Storage.Mbox;

namespace EMLConverter
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Rows shown in Tab1Table. The add and remove handlers change this list and inputList
        /// together, so a row index here is also an index into inputList.
        /// </summary>
        Tab1TableDataSource Tab1DataSourceObj;
        Tab2TableDataSource Tab2DataSourceObj;
        Tab4TableDataSource Tab4DataSourceObj;
        /// <summary>
        /// Working destination for the export. NextButtonClick sets it from the Tab 3 choice, and
        /// the export worker repoints it per entry (to a subfolder, the source directory or an IMAP
        /// folder name), restoring it from a saved copy at the start of every entry.
        /// </summary>
        String strDestFilePath;
        /// <summary>
        /// Set by StopButtonClick after the user confirms. The export worker checks it before each
        /// entry and before each file, so a stop takes effect between files rather than in the
        /// middle of a message.
        /// </summary>
        Boolean StopFlag = false;
        /// <summary>
        /// Progress/ProgressValue feed UpdateProgressBar. IntermediateProgress grows by
        /// IntermediateProgressValue per file and is what the Tab 4 bar shows during the export.
        /// </summary>
        double Progress = 0, IntermediateProgress = 0;
        double ProgressValue, IntermediateProgressValue;
        /// <summary>
        /// iExportType is the number GetSelectedExportType returns for the chosen popup title. The
        /// worker branches on it: 0 PST, 6 CSV, 8 mbox per item, 9 the Thunderbird folder path, 10
        /// IMAP upload, the rest through Save methods. SelectedNamingCon is the index picked in
        /// PopupNameCon, and iFileCountForDispaly is how many Tab 4 rows UpdateExportStatus draws.
        /// </summary>
        int iExportType = 0, SelectedNamingCon = 0, iFileCountForDispaly = 0;
        /// <summary>
        /// License-derived product type. It is compared with ConstantsDll.ThreeFour (conversion
        /// cap), ThreeFive and ThreeSix (edition UI) and the literal "1" (extra closing alert and
        /// demo name in the log).
        /// </summary>
        String strProductType;
        String strDestFilePathTab3;
        String strConfigBasePath;
        String CONFIGFILEPATH;
        String CONFIGFILENAMEWITHPATH;
        /// <summary>
        /// Message text OnExceptionRaisedInThread shows in its alert; initFunc sets it to a single
        /// space.
        /// </summary>
        String strExpString;
        /// <summary>
        /// Desktop path recorded by initFunc, with its length kept in strTempFolderLen.
        /// </summary>
        string strTempFolder;
        /// <summary>
        /// Paths chosen in Tab 1. Folder entries have ConstantsDll.FolderMarker appended, which is
        /// how FillDataforTab2 tells them apart from single files; the table itself shows the plain
        /// path.
        /// </summary>
        public List<string> inputList = new List<string>();
        /// <summary>
        /// Root of the scanned tree. ViewDidLoad creates it once with ID 101 and binds it to
        /// Tab2Table, and FillDataforTab2 clears and refills it on a worker thread for each scan.
        /// </summary>
        protected Node nodeTree;
        protected Node nodeTreeRoot;
        public List<string> inputListTab2 = new List<string>();
        /// <summary>
        /// One entry per selected node, written by GetSelectedItems as a single-digit flag followed
        /// by the node's FullName. The worker parses the digit (1 takes the folder path) and uses
        /// the entry's position j to read the same position in inputListFolder, inputListFinRoot,
        /// inputListDir and TotFilesPerFolderCountList, so these lists are appended together.
        /// </summary>
        public List<string> inputListFin = new List<string>();
        public List<string> inputListFolder = new List<string>();
        public List<string> inputListFinRoot = new List<string>();
        public List<string> inputListDir = new List<string>();
        /// <summary>
        /// Expected message count for each inputListFin entry. The worker divides progress by it
        /// and compares it with the converted count to report single-file failures.
        /// </summary>
        public List<int> TotFilesPerFolderCountList = new List<int>();
        public List<int> TotExportedCountList = new List<int>();
        public List<int> TotOtherCountList = new List<int>();
        /// <summary>
        /// Per-entry results written by the export worker at index j: converted count, failure
        /// count, failed names joined with ConstantsDll.VendorName, and status text.
        /// UpdateExportStatus reads all of them to draw Tab 4, and ThreadInitialization clears them
        /// before a run.
        /// </summary>
        public List<int> CurConvertedFilesPerFolderCountList = new List<int>();
        public List<int> FailedFilesPerFolderCountList = new List<int>();
        public List<String> FailedFilesNamesPerFolderList = new List<string>();
        public List<String> ExportedStatusList = new List<string>();
        /// <summary>
        /// Set to 1 by Tab2StopButtonClick. FillDataforTab2 checks it between top-level inputs, and
        /// Tab2UIStatusUpdatePostOLMScan uses it to choose between the aborted and complete
        /// messages; BackButtonClick resets it.
        /// </summary>
        int Tab2StopFlag = 0;
        string Tab2StatusUpdateStr;
        int strTempFolderLen;
        /// <summary>
        /// Run-wide counters. The scan fills the totals, and the export worker advances the current
        /// values that appear as "current/total" in Tab 4 and in the report.
        /// </summary>
        int iTotMsgFilesCount = 0, iTotFoldersCount = 0, iCurFoldersCount = 0, iCurMsgFilesCount = 0, iCurMsgFilesinFolderCount = 0;
        int iTotConvertedMsgFiles, iCurConvertedMsgFilesPerFolder;
        int iCurConvertedMailOverall, iCurFailedMailOverall;
        public delegate void RefreshNode();
        /// <summary>
        /// Hand-off strings from the worker to the main thread. The worker assigns one and then
        /// queues Tab4FileStatusUpdate, Tab4FolderStatusUpdate or UpdateExportStatus, which copies
        /// it into a label.
        /// </summary>
        string Tab4FileStatusUpdateStr;
        string Tab4FolderStatusUpdateStr;
        string Tab4FolderCountStatusUpdateStr;
        string Tab4FilesCountStatusUpdateStr;
        string Tab4ItemCountStatusUpdateStr;
        public delegate void UpdateTab4Status();
        /// <summary>
        /// Set by ViewWillDisappear so that the next ViewWillAppear returns right after recreating
        /// Constants.class1Obj, skipping license checks and initFunc; ViewWillAppear clears it
        /// again.
        /// </summary>
        bool downButton = false;
        bool SkipFile = false;
        /// <summary>
        /// IMAP settings, trimmed from the Tab 3 fields by NextButtonClick and passed to
        /// ConnectImap and UploadToImap. initFunc empties them.
        /// </summary>
        String IMAPEmail;
        String IMAPPass;
        String IMAPHost;
        String IMAPPort;
        Aspose.Email.Clients.Imap.ImapClient imapClient;
        int IMAPAppendAlertReturnFlag = 0;
        /// <summary>
        /// Set to 1 when the type 9 setup has no destination path; it is handed to
        /// CreateThunderbirdFolder for each folder entry.
        /// </summary>
        int noTBProfilePath;
        String TBProfilePath;
        /// <summary>
        /// Folder opened with Constants.strOpener after the export. NextButtonClick copies the
        /// destination into it, and type 9 replaces it with the created ConstantsDll.SbdExt
        /// directory.
        /// </summary>
        String strDestFilePathForDisplay;
        /// <summary>
        /// 1 when Tab3Box2Radio is on. The worker then writes each entry next to its source
        /// (inputListDir[j]) instead of under strDestFilePath, and the Save methods receive the
        /// flag.
        /// </summary>
        int radioFlag = 0;
        /// <summary>
        /// 1 for the light appearance and 2 for the dark one, decided in AwakeFromNib.
        /// </summary>
        int iBKMode;
        /// <summary>
        /// Set by the close-confirmation delegate when the user picks Exit. ViewWillDisappear then
        /// kills the process.
        /// </summary>
        bool exitFlag;
        #region Constructors
        /// <summary>
        /// Copied from the Tab3PdfAtt and Tab3PdfSaveAtt check boxes when the export starts and
        /// passed to SavePdfFile.
        /// </summary>
        bool bTab3PdfAttFlag = false;
        bool bTab3PdfAttSaveFlag = false;
        /// <summary>
        /// IMAP connection filled by ConnectImap for type 10 and reused for every folder creation
        /// and upload in the run. MailBeeDelimeterDest is the hierarchy separator ConnectImap
        /// reports for that server.
        /// </summary>
        MailBee.ImapMail.Imap objMailBeeDest;
        String MailBeeDelimeterDest;
        /// <summary>
        /// Mirrors CheckDefault for type 10. When true, uploads go to folders named after the
        /// source folders (inputListFolder) instead of under a new dated root folder.
        /// </summary>
        bool bDefaultFolder = false;
        /// <summary>
        /// The confirmation delegate installed on the window and the delegate it replaced, kept so
        /// DetachWindowDelegate can put the old one back.
        /// </summary>
        private MyWindowDelegate _windowDelegate;
        private NSWindow _attachedWindow;
        private INSWindowDelegate _previousDelegate;
        /// <summary>
        /// Delegate type with the same parameter list as AddSubDirNodes.
        /// </summary>
        public delegate void getDir(string dir, string root, string superRoot, ref long Pid, Node nn);
        /// <summary>
        /// Called with the native handle when the storyboard creates the controller; all setup
        /// happens in the lifecycle overrides below.
        /// </summary>
        public ViewController(IntPtr handle) : base(handle)
        {

        }

        /// <summary>
        /// Detects the current appearance, styles the Thunderbird help button, and whitens the
        /// product labels in dark mode. Outlets are connected by this point, which the later steps
        /// rely on.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Light mode is the default when the appearance name matches neither constant or the
            // lookup throws.
            iBKMode = 1;
            try
            {
                var myAppearance = View.GetEffectiveAppearance();
                if (myAppearance.Name == ConstantsDll.DarkAquaAppearance)
                {
                    iBKMode = 2;
                    // The mode is also stored in ConstantsDll.iBKModeG for code outside this
                    // controller.
                    ConstantsDll.iBKModeG = 2;
                }
                if (myAppearance.Name == ConstantsDll.AquaAppearance)
                {
                    iBKMode = 1;
                    ConstantsDll.iBKModeG = 1;
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.AFN0101");
            }

            try
            {

                var myColor = NSColor.Red;
                // Recolors the whole help-button title red by giving the attributed string a
                // foreground color over the range 0 to the title length.
                var attributedTitle = new NSMutableAttributedString(Tab3Box2THelp.Cell.Title);
                var range = new NSRange(0, Tab3Box2THelp.Cell.Title.Length);
                attributedTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, myColor, range);
                Tab3Box2THelp.Cell.AttributedTitle = attributedTitle;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.AwakeFromNib func");
            }

            if (iBKMode == 2)
            {
                ProdNameLabelText1.TextColor = NSColor.White;
                ProdNameLabelText2.TextColor = NSColor.White;
            }
        }

        /// <summary>
        /// Leaving the view either ends the app (when the user confirmed Exit) or marks the
        /// controller so the next ViewWillAppear skips re-initialization.
        /// </summary>
        public override void ViewWillDisappear()
        {
            
            if(exitFlag)
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            
            downButton = true;
        }

        /// <summary>
        /// Installs a window delegate whose callback asks for confirmation before closing. The
        /// lambda returns false when the first button ("No", NSAlert code 1000) is chosen and true
        /// for "Exit".
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Without a window there is nothing to attach the delegate to, so the hook is skipped.
            if (View?.Window == null) return;

            _attachedWindow = View.Window;
            // The current delegate is saved before replacing it so DetachWindowDelegate can
            // restore it.
            _previousDelegate = _attachedWindow.Delegate;

            _windowDelegate = new MyWindowDelegate(() =>
            {
                var alert = new NSAlert
                {
                    MessageText = "Exit Application",
                    InformativeText = "Are you sure, you want to exit the application?",
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };

                alert.AddButton("No");
                alert.AddButton("Exit");
                if (alert.RunModal() == 1000)
                {
                    // exitFlag records the choice for ViewWillDisappear, which kills the process
                    // only when it is true.
                    exitFlag = false;
                    return false;
                }
                exitFlag = true;
                return true;
            });

            _attachedWindow.Delegate = _windowDelegate;
        }

        /// <summary>
        /// Restores the window's earlier delegate and drops the references to the window and the
        /// confirmation delegate. Dispose calls it, and the null check lets it run when no window
        /// was ever attached.
        /// </summary>
        private void DetachWindowDelegate()
        {
            if (_attachedWindow != null)
            {
                _attachedWindow.Delegate = _previousDelegate;
                _attachedWindow = null;
            }
            _windowDelegate = null;
        }

        /// <summary>
        /// Detaching happens before base disposal so the window no longer refers to a delegate
        /// owned by a disposed controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DetachWindowDelegate();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs license setup and then initFunc each time the view appears, unless downButton shows
        /// the view is only returning. The outer catch shows the activation button so a failure
        /// leaves a way to license the app.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            try
            {
                // The message-ID check box starts hidden and off; PopupExportTypeClick reveals it
                // for some export types.
                try { Tab3PdfMID.Hidden = true; Tab3PdfMID.State = NSCellStateValue.Off; } catch { }

                try
                {
                    // Constants.class1Obj is recreated on every appearance, before the downButton
                    // check, so later handlers always have a converter object.
                    Constants.class1Obj = new MailConverter();
                }
                catch
                {
                }

                if (downButton)
                {
                    downButton = false;
                    return;
                }

                try
                {
                    // The third-party library licenses are applied before any conversion code
                    // runs, and each one is wrapped separately so one failure does not block the
                    // other.
                    Constants.class1Obj.RegisterSyncfusionLicense();
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF001001");
                }

                try
                {
                    Constants.class1Obj.ApplyMailBeeLicense();
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF02");
                }

                try
                {
                    ECCheck.Hidden = true;
                    ECCheckLabel.Hidden = true;
                    ECCheck.State = NSCellStateValue.Off;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.VWA01");
                }

                // TwentyOne fills the product type, email and license key through its ref
                // arguments. Any nonzero result forces the product type to ConstantsDll.ThreeFour.
                if (Constants.class1Obj.TwentyOne(ref ConstantsDll.strProdTypeG, ref ConstantsDll.strEmailG, ref ConstantsDll.strLicG) != 0)
                {
                    ConstantsDll.strProdTypeG = ConstantsDll.ThreeFour;
                    strProductType = ConstantsDll.ThreeFour;
                }

                ProdNameLabelText1.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE1;
                ProdNameLabelText2.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE2;

                strProductType = ConstantsDll.strProdTypeG;

                // For any other product type, an external helper (ConstantsDll.efl) is run with
                // "2", the email, the key and the product directory as arguments, and its exit
                // code decides whether the license stands.
                if (ConstantsDll.strProdTypeG != ConstantsDll.ThreeFour)
                {
                    int exitCode = 0;

                    try
                    {
                        var proccessInfo = new ProcessStartInfo();
                        proccessInfo.CreateNoWindow = true;
                        proccessInfo.UseShellExecute = false;
                        proccessInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        proccessInfo.RedirectStandardOutput = true;
                        proccessInfo.FileName = ConstantsDll.efl;
                        bool fileexist = File.Exists(proccessInfo.FileName);
                        string vg = "2";
                        // The arguments are joined with single spaces, so an email or key
                        // containing a space would arrive as extra arguments.
                        vg = vg + " " + ConstantsDll.strEmailG + " " + ConstantsDll.strLicG + " " + ConstantsDll.PRODUCTNAMEDIR;
                        proccessInfo.Arguments = vg;

                        // These runtime diagnostic variables are removed from the child's
                        // environment so the helper does not inherit them from this process.
                        proccessInfo.EnvironmentVariables.Remove("MONO_ENV_OPTIONS");
                        proccessInfo.EnvironmentVariables.Remove("DOTNET_EnableDiagnostics");
                        proccessInfo.EnvironmentVariables.Remove("COMPlus_EnableDiagnostics");

                        using (Process process = Process.Start(proccessInfo))
                        {
                            // Standard output is read to the end before waiting, so the child
                            // cannot block on a full output pipe while this thread waits for it to
                            // exit.
                            string result = process.StandardOutput.ReadToEnd().Trim();
                            process.WaitForExit();
                            try
                            {
                                process.WaitForExit();
                            }
                            catch { }
                            exitCode = process.ExitCode;
                        }

                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        LogDll.WriteErrorLog(" " + s + " in VC.VWA0501009");
                    }

                    // A nonzero exit calls ActivateLic with 1 and empty strings and switches the
                    // product to type "1". If starting the helper threw, exitCode keeps its
                    // initial 0 and the product type is left as it was.
                    if (exitCode != 0)
                    {
                        try { Constants.class1Obj.ActivateLic(1, "", ""); } catch { }
                        ConstantsDll.strProdTypeG = "1";
                        strProductType = "1";
                    }
                }

                // The edition decides the UI. ThreeFive removes the ThreeSeven and ThreeEight
                // export entries and hides activation, ThreeSix hides activation, and any other
                // type gets the demo title with the activation button shown.
                if (strProductType == ConstantsDll.ThreeFive)
                {
                    ActLic.Enabled = false;
                    ActLic.Hidden = true;
                    SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                    PopupExportType.RemoveItem(ConstantsDll.ThreeSeven);
                    PopupExportType.RemoveItem(ConstantsDll.ThreeEight);
                    PopupExportType.SelectItem(0);
                }
                else if (strProductType == ConstantsDll.ThreeSix)
                {
                    ActLic.Enabled = false;
                    ActLic.Hidden = true;
                    SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
                    PopupExportType.SelectItem(0);
                }
                else
                {
                    ActLic.Enabled = true;
                    ActLic.Hidden = false;
                    SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
                    PopupExportType.SelectItem(0);
                }

                // initFunc runs last because it needs Constants.class1Obj and the product state
                // set above.
                initFunc();

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.ViewWillAppear func");
                ActLic.Enabled = true;
                ActLic.Hidden = false;
            }
        }

        /// <summary>
        /// Puts every tab back to its starting state. Each step has its own try so a single bad
        /// outlet only logs a code (VC.IF01 and so on) and the rest still runs.
        /// </summary>
        public void initFunc()
        {
            try
            {
                // ReadEncodedLic is called before anything else here; a throw skips the whole
                // reset and is logged as VC.IF19.
                Constants.class1Obj.ReadEncodedLic();

                try
                {
                    // Creates Desktop/vendor/product, the folder that holds
                    // ConstantsDll.SavingLogFile, which the report buttons open later.
                    String explPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    explPath = explPath + ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.Slash + ConstantsDll.PRODUCTNAMEDIR;
                    if (!(System.IO.Directory.Exists(explPath)))
                    {
                        System.IO.Directory.CreateDirectory(explPath);
                    }
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF01");
                }

                try
                {
                    // The "save next to source" radio starts off and disabled;
                    // PopupExportTypeClick enables it for the export types that allow it.
                    Tab3Box2Radio.State = NSCellStateValue.Off;
                    Tab3Box2Radio.Enabled = false;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF02");
                }

                try
                {
                    // Hides the Thunderbird help and the IMAP box, drops any IMAP client, and puts
                    // the IMAP SSL port constant in the port field.
                    Tab3Box2THelp.Hidden = true;
                    Tab3Box2THelp.ToolTip = ConstantsDll.TAB3_TB_HELP_TEXT;
                    ConstantsDll.TBInstallFlag = 0;
                    SkipFile = false;

                    imapClient = null;

                    Tab3Box4.Hidden = true;
                    Tab3Box4Text.Hidden = true;
                    Tab3Box4EditEmail.Hidden = true;
                    Tab3Box4EditPassword.Hidden = true;
                    Tab3Box4TeaxPass.Hidden = true;
                    Tab3Box4TextEmail.Hidden = true;
                    Tab3Box4TextHost.Hidden = true;
                    Tab3Box4EditHost.Hidden = true;
                    Tab3Box4TextPort.Hidden = true;
                    Tab3Box4EditPort.Hidden = true;
                    Tab3Box4EditPort.StringValue = ConstantsDll.ImapSslPort;
                    ComboExportType.Hidden = true;
                    IMAPEmail = "";
                    IMAPPass = "";
                    IMAPHost = "";
                    IMAPPort = "";
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF03");
                }

                try
                {
                    BackButton.Enabled = false;
                    BackButton.Hidden = true;
                    StopButton.Hidden = true;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF04");
                }

                try
                {
                    // A fresh Tab 1 data source; Tab1Table is rebound to it on the next add.
                    Tab1DataSourceObj = new Tab1TableDataSource();
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF05");
                }

                try
                {
                    // Always restarts the wizard on the first tab.
                    NSTabViewItem item = TabView.Item(0);
                    TabView.Select(item);
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF06");
                }

                try
                {
                    ComboExportType.Hidden = true;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF07");
                }


                try
                {
                    PopupExportType.SelectItem(0);
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF08");
                }


                try
                {
                    ComboNameCon.Hidden = true;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF09");
                }

                try
                {
                    // The order of these naming options matters: NextButtonClick stores the
                    // selected index in SelectedNamingCon, which is passed to the Save methods of
                    // Constants.class1Obj, so adding or reordering items changes the number each
                    // option sends.
                    PopupNameCon.RemoveAllItems();
                    PopupNameCon.AddItem("Subject + Date (dd-mm-yyyy)");
                    PopupNameCon.AddItem("From + Subject + Date (yyyy-mm-dd)");
                    PopupNameCon.AddItem("From + Subject + Date (dd-mm-yyyy)");
                    PopupNameCon.AddItem("Date (dd-mm-yyyy) + From + Subject");
                    PopupNameCon.AddItem("Date (yyyy-mm-dd hh:mm:ss) + From + Subject");
                    PopupNameCon.AddItem("Date (yyyy-mm-dd-hhmm)");
                    PopupNameCon.AddItem("From + Date(yyyy-mm-dd-hhmm)");
                    PopupNameCon.AddItem("Date (mm-dd-yyyy) + Subject + From");
                    PopupNameCon.AddItem("Date(yyyy-mm-dd) + From + Subject");
                    PopupNameCon.AddItem("Auto Increment");
                    PopupNameCon.AddItem("Original Name");
                    PopupNameCon.SelectItem(0);
                    // The naming popup stays disabled until PopupExportTypeClick enables it for an
                    // export type that writes one file per message.
                    PopupNameCon.Enabled = false;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF10");
                }

                try
                {
                    // Clears progress, counters, status strings and both stop flags so a new
                    // session does not show the previous run's values.
                    strDestFilePathForDisplay = "";
                    StopFlag = false;
                    FirstProgressBar.Hidden = true;
                    Tab2WaitCursor.Hidden = true;

                    ProgressValue = 0;
                    Progress = 0;
                    iExportType = 0;
                    SelectedNamingCon = 0;
                    iFileCountForDispaly = 0;

                    IntermediateProgressValue = 0;
                    IntermediateProgress = 0;
                    ProgressValue = 0;
                    Progress = 0;
                    iExportType = 0;
                    SelectedNamingCon = 0;
                    iFileCountForDispaly = 0;

                    IntermediateProgressValue = 0;

                    IntermediateProgress = 0;
                    iTotMsgFilesCount = 0;
                    iTotFoldersCount = 0;
                    iCurFoldersCount = 0;
                    Tab4StatusText.StringValue = "";
                    Tab4StatusText2.StringValue = "";
                    Tab4StatusText3.StringValue = "";
                    Tab4FileStatusUpdateStr = "";
                    Tab4FolderStatusUpdateStr = "";
                    Tab4FolderCountStatusUpdateStr = "";
                    Tab4FilesCountStatusUpdateStr = "";
                    iCurConvertedMsgFilesPerFolder = 0;
                    downButton = false;
                    strExpString = " ";
                    Tab2StopFlag = 0;
                    Tab2StatusUpdateStr = "";
                    StopFlag = false;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF11");
                }

                try
                {
                    // A fresh Tab 4 data source; UpdateExportStatus fills and rebinds it.
                    Tab4DataSourceObj = new Tab4TableDataSource();
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF12");
                }

                try
                {
                    Tab4DataSourceObj = new Tab4TableDataSource();
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF13");
                }

                try
                {
                    FirstProgressBar.Hidden = true;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF14");
                }

                try
                {
                    Tab2WaitCursor.Hidden = true;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF15");
                }

                try
                {
                    // The destination defaults to the Desktop, both in the field and in
                    // strDestFilePathTab3, which NextButtonClick builds the real path from.
                    DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF16");
                }

                try
                {
                    strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF17");
                }
                try
                {
                    strTempFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    strTempFolderLen = strTempFolder.Length;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF18");
                }

                try
                {
                    // The PDF attachment options start hidden, disabled and off, with their flags
                    // cleared to match.
                    Tab3PdfAtt.Enabled = false;
                    Tab3PdfAtt.Hidden = true;
                    bTab3PdfAttFlag = false;
                    Tab3PdfAtt.State = NSCellStateValue.Off;

                    Tab3PdfSaveAtt.Enabled = false;
                    Tab3PdfSaveAtt.Hidden = true;
                    bTab3PdfAttSaveFlag = false;
                    Tab3PdfSaveAtt.State = NSCellStateValue.Off;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF1801");
                }

                try
                {
                    // The default-folder IMAP option starts off and hidden; only the ThreeEight
                    // export entry shows it.
                    bDefaultFolder = false;
                    CheckDefault.State = NSCellStateValue.Off;
                    CheckDefault.Hidden = true;
                }
                catch (Exception ex)
                {
                    String s = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + s + " in VC.IF201");
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.IF19 func");
            }
        }


        /// <summary>
        /// Builds the Tab 2 tree root (ID 101, State 2, no parent) and binds Tab2Table to a data
        /// source and delegate over it. The root keeps ConstantsDll.RootNode as its name, which
        /// GetSelectedItems checks for.
        /// </summary>
        public override void ViewDidLoad()
        {
            try
            {
                nodeTree = new Node(ConstantsDll.RootNode, ConstantsDll.RootNode, ConstantsDll.RootNode, 101, 0, 0, 0, 0, ConstantsDll.RootNode);
                nodeTreeRoot = nodeTree;
                nodeTree.Parent = null;
                nodeTree.State = 2;
                // The data source holds a reference to nodeTree, so later scans fill the same
                // object and reloading the table shows them.
                Tab2DataSourceObj = new Tab2TableDataSource(nodeTree);
                this.Tab2Table.DataSource = Tab2DataSourceObj;
                this.Tab2Table.Delegate = new Tab2TableDelegate(Tab2DataSourceObj);
                base.ViewDidLoad();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.ViewDidLoad func");
            }
        }

        /// <summary>
        /// Sets the window title and only logs when View.Window is not available yet.
        /// </summary>
        public void SetWindowTitle(string strTitle)
        {
            try
            {
                View.Window.Title = strTitle;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.SetWindowTitle func");
            }
        }

        /// <summary>
        /// Passes straight through to the base property.
        /// </summary>
        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Alert queued by the scan worker when FillDataforTab2 returns 1.
        /// </summary>
        public void ShowAlert()
        {
            new NSAlert() { AlertStyle = NSAlertStyle.Critical, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = "Ctitical error in initializing page 2 data." }.RunModal();
        }
        /// <summary>
        /// Alert queued when the scan found no messages (FillDataforTab2 returns 2).
        /// </summary>
        public void ShowAlertNoValidInput()
        {
            new NSAlert() { AlertStyle = NSAlertStyle.Critical, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = "No valid " + ConstantsDll.EmlFileType + " file found." }.RunModal();
        }

        /// <summary>
        /// Scan worker started by NextButtonClick on Tab 1. It runs FillDataforTab2 off the main
        /// thread and queues the matching UI follow-up for each result.
        /// </summary>
        private void bkThreadTab1Next_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                int flag = FillDataforTab2();
                if (flag == 1)
                {
                    // Result 1 (error) and result 2 (nothing found) both stop the spinner and post
                    // the final scan message, but leave Next disabled, so the user has to go back.
                    BeginInvokeOnMainThread(() => { ShowAlert(); });
                    BeginInvokeOnMainThread(() => { Tab2StopBusyCursor(); });
                    BeginInvokeOnMainThread(() => { Tab2UIStatusUpdatePostOLMScan(); });
                }
                else if (flag == 2)
                {
                    BeginInvokeOnMainThread(() => { ShowAlertNoValidInput(); });
                    BeginInvokeOnMainThread(() => { Tab2StopBusyCursor(); });
                    BeginInvokeOnMainThread(() => { Tab2UIStatusUpdatePostOLMScan(); });
                }
                else
                {
                    // Success stops the spinner, enables Next so the selection can be confirmed,
                    // and posts the completion text.
                    BeginInvokeOnMainThread(() => { Tab2StopBusyCursor(); });
                    BeginInvokeOnMainThread(() => { EnableNextButton(); });
                    BeginInvokeOnMainThread(() => { Tab2UIStatusUpdatePostOLMScan(); });
                }
            }
            catch (Exception ex)
            {
                // On an exception the spinner and final message are still posted, so the tab does
                // not stay busy.
                BeginInvokeOnMainThread(() => { Tab2StopBusyCursor(); });
                BeginInvokeOnMainThread(() => { Tab2UIStatusUpdatePostOLMScan(); });
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.bkThreadTab1Next_DoWork func");
            }
        }

        /// <summary>
        /// Re-enables Next once a scan has succeeded.
        /// </summary>
        public void EnableNextButton()
        {
            try
            {
                NextButton.Enabled = true;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.EnableNextButton func");
            }
        }

        /// <summary>
        /// Rebuilds the tree from inputList and counts the messages. Folders become nodes with a
        /// "(count)" label plus nested subdirectory nodes, and single files become leaf nodes.
        /// Returns 0 on success, 1 on an error, and 2 when no message was counted; the scan worker
        /// maps these codes to alerts.
        /// </summary>
        public int FillDataforTab2()
        {
            try
            {
                // Clears the previous tree and per-folder tallies first, so scanning again after
                // Back does not duplicate entries.
                nodeTree.NodeList.Clear();
                nodeTree.State = 2;
                TotFilesPerFolderCountList.Clear();
                FailedFilesPerFolderCountList.Clear();
                FailedFilesNamesPerFolderList.Clear();
                iTotFoldersCount = 0;
                iCurFoldersCount = 0;
                iTotMsgFilesCount = 0;
                iCurMsgFilesCount = 0;
                iCurMsgFilesinFolderCount = 0;
                iTotConvertedMsgFiles = 0;
                iCurConvertedMsgFilesPerFolder = 0;

                // Top-level nodes get IDs from 102 upward under the root's 101. AddSubDirNodes
                // advances the same counter by reference, so IDs keep rising through the whole
                // tree.
                long ID = 102;
                long ParentID = 101;
                foreach (var x in inputList)
                {
                    // The stop request is honoured only between top-level inputs; a folder already
                    // being walked is finished first.
                    if (Tab2StopFlag == 1)
                        break;

                    if (x.EndsWith(ConstantsDll.FolderMarker, StringComparison.Ordinal))
                    {
                        string tname = "";
                        string troot = "";
                        string path = x;
                        int len = x.Length;
                        // Drops the last two characters of the entry (the folder marker) to get
                        // the plain folder path.
                        path = path.Remove(len - 2);
                        int i = path.LastIndexOf(ConstantsDll.Slash, StringComparison.CurrentCulture);
                        len = path.Length;
                        // A trailing separator is removed and the search repeated, so "…/Mail/"
                        // and "…/Mail" both give the name Mail and its parent path.
                        if (i == (len - 1))
                        {
                            path = path.Remove(i, 1);
                            i = path.LastIndexOf(ConstantsDll.Slash, StringComparison.CurrentCulture);
                        }
                        // With no separator, tname and troot stay empty strings.
                        if (i != -1)
                        {
                            tname = path.Substring(i + 1);
                            troot = path.Substring(0, i);
                        }

                        // getMsgFileCountInDir supplies the count shown in the label and added to
                        // iTotMsgFilesCount.
                        int TotMsgCnt = Constants.class1Obj.getMsgFileCountInDir(path);

                        // The folder node's sixth argument is 1 and a file node's is 2;
                        // GetSelectedItems later writes the node's flag digit at the front of each
                        // inputListFin entry.
                        Node C = new Node(path + " (" + TotMsgCnt.ToString() + ")", tname, troot, ID, ParentID, 1, 0, TotMsgCnt, tname);
                        if (C == null)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during dir Tree creation."
                            }.RunModal();
                            Log.WriteErrorLog("FileInfo: " + path + " Memory allocation error in VC.FillDataForTab2-1 func");
                            return 1;
                        }
                        // Each node is given its parent and State 2 as it is built, so a fresh
                        // scan starts with everything in the same state.
                        C.Parent = nodeTree;
                        C.State = 2;
                        ID++;
                        iTotMsgFilesCount += TotMsgCnt;
                        // Recurses through the subdirectories, adding their message counts and
                        // child nodes before the folder is attached to the root.
                        AddSubDirNodes(path, tname, troot, ref ID, C);
                        if (C == null)
                        {
                            Log.WriteErrorLog("Null reference for " + path + " in VC.FillDataForTab2-4 func");
                        }

                        // The folder is added to the root only after its whole subtree is built,
                        // and then a refresh is queued so Tab 2 fills in while the scan continues.
                        nodeTree.NodeList.Add(C);
                        BeginInvokeOnMainThread(() => { RefreshTab2(); });
                    }
                    else
                    {
                        // A single file becomes a leaf that uses its full path as every name field
                        // and counts as one message.
                        Node C = new Node(x, x, x, ID, ParentID, 2, 0, 1, x);
                        if (C == null)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during files Tree creation."
                            }.RunModal();
                            Log.WriteErrorLog(" Memory allocation error in VC.FillDataForTab2-5 func");
                            return 1;
                        }
                        iTotMsgFilesCount++;
                        C.State = 2;
                        C.Parent = nodeTree;
                        nodeTree.NodeList.Add(C);
                        BeginInvokeOnMainThread(() => { RefreshTab2(); });
                    }
                }
                // Zero counted messages means nothing to convert; for example, two folders that
                // contain no .eml files give 2 here.
                if (iTotMsgFilesCount <= 0)
                {
                    return 2;
                }
                return 0;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.FillDataforTab2-6 func");
                return 1;
            }
        }

        /// <summary>
        /// Splits the part of file after root and its separator into path segments; for example,
        /// root "/a" and file "/a/b/c.eml" give ["b", "c.eml"]. Returns null if file is too short
        /// to remove root from.
        /// </summary>
        public string[] getSubDirInfo(string root, string file)
        {
            try
            {
                int len = root.Length;
                string[] subDir = file.Remove(0, len + 1).Split('/');
                return subDir;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.getSubDirInfo func");
                return null;
            }
        }

        /// <summary>
        /// Depth-first walk of dir that adds one node per subdirectory to parentNode.leaf, labelled
        /// "name (count)", and adds every count to iTotMsgFilesCount. Pid is passed by reference so
        /// numbering continues across the recursion, and a directory with no subdirectories ends
        /// the recursion.
        /// </summary>
        public void AddSubDirNodes(string dir, string root, string superRoot, ref long Pid, Node parentNode)
        {
            try
            {
                // Only immediate subdirectories are listed here; deeper levels come from the
                // recursive call below.
                string[] subDirs = Directory.GetDirectories(dir);
                if (subDirs.Length == 0)
                {
                    return;
                }
                // parentID is captured once on entry, so every sibling at this level is created
                // with the same parent ID.
                long parentID = Pid;
                foreach (var y in subDirs)
                {
                    // The directory being scanned is shown in Tab 2 through the shared string and
                    // a queued update.
                    Tab2StatusUpdateStr = y;
                    BeginInvokeOnMainThread(() => { Tab2ScanInProgressStatusUpdate(); });
                    int TotMsgCnt = Constants.class1Obj.getMsgFileCountInDir(y);
                    iTotMsgFilesCount += TotMsgCnt;
                    DirectoryInfo dirInfo = new DirectoryInfo(y);
                    Pid = Pid + 1;
                    string message = dirInfo.Name + " (" + TotMsgCnt.ToString() + ")";
                    // A child's path is built from its parent's relative path, so nested nodes
                    // carry paths such as root/sub/subsub; superRoot is passed down unchanged.
                    string path = root + ConstantsDll.Slash + dirInfo.Name;
                    Node C = new Node(message, path, superRoot, Pid, parentID, 1, 0, TotMsgCnt, dirInfo.Name);
                    if (C == null)
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Critical,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "Memory allocation error during Tree creation."
                        }.RunModal();
                        Log.WriteErrorLog(" Memory allocation error in VC.getDir1 func");
                        return;
                    }
                    C.State = 2;
                    C.Parent = parentNode;
                    // The subtree is filled before the node is added, so by then the parent's list
                    // holds complete children.
                    AddSubDirNodes(y, path, superRoot, ref Pid, C);
                    parentNode.leaf.Add(C);
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.getDir1 func");
            }
        }

        /// <summary>
        /// Final Tab 2 message, chosen by whether the user stopped the scan; the Tab 2 stop button
        /// is disabled because no scan is running.
        /// </summary>
        public void Tab2UIStatusUpdatePostOLMScan()
        {
            try
            {
                if (Tab2StopFlag == 1)
                {
                    Tab2WaitMessage2.StringValue = ConstantsDll.EmlLabel + " Files scanning is aborted";
                }
                else
                {
                    Tab2WaitMessage2.StringValue = ConstantsDll.EmlLabel + " Files scanning is complete";
                }

                Tab2StopButton.Enabled = false;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab2UIStatusUpdatePostOLMScan func");
            }
        }

        /// <summary>
        /// Copies the directory the scan worker last set into the Tab 2 message.
        /// </summary>
        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                Tab2WaitMessage.StringValue = Tab2StatusUpdateStr;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }

        /// <summary>
        /// Copies the folder name and the folder and file "current/total" strings prepared by the
        /// export worker into the Tab 4 labels.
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
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }

        /// <summary>
        /// Shows the path of the file the export worker is processing.
        /// </summary>
        public void Tab4FileStatusUpdate()
        {
            try
            {
                Tab4StatusText.StringValue = Tab4FileStatusUpdateStr;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }

        /// <summary>
        /// Reloads the outline view and expands the root and each of its leaf children one level,
        /// so newly scanned top-level items are visible without clicking.
        /// </summary>
        public void RefreshTab2()
        {
            try
            {
                Tab2OutlineView.ReloadData();
                Tab2OutlineView.ExpandItem(nodeTree, false);
                if (nodeTree.HasChildren)
                {
                    foreach (Node x in nodeTree.leaf)
                    {
                        Tab2OutlineView.ExpandItem(x, false);
                    }
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.RefreshTab2 func");
            }
        }

        /// <summary>
        /// Recursive walk over node's descendants that only descends from nodes with a parent, so
        /// called on the root it stops at once.
        /// </summary>
        public void ShowAllNodes(Node node)
        {
            try
            {
                if (node.HasChildren)
                {
                    if (node.Parent != null)
                    {
                        foreach (var x in node.leaf)
                        {
                            ShowAllNodes(x);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.ShowAllNodes func");
            }
        }

        /// <summary>
        /// Walks the directories of folder below root through the tree and returns 1 with node set
        /// to the deepest match found. For example, root "/a" and folder "/a/b/c/d.eml" give
        /// segments b, c and d.eml; b and c are searched, and if both match, foundLevel is 2 and
        /// node is c.
        /// </summary>
        public int FindNode(ref Node node, String root, String folder, ref int foundLevel)
        {
            try
            {
                // The last segment is the file name and is not searched, which is why the loop
                // stops at len - 1.
                string[] subDir = folder.Remove(0, root.Length + 1).Split('/');
                int len = subDir.Length;
                int flag = 0;
                int i;
                foundLevel = 0;
                Node nTmp = null;
                // Each search starts from the node found for the previous segment, so matches must
                // lie on one branch.
                for (i = 0; i < (len - 1); i++)
                {
                    flag = 0;
                    node = searchFolder(node, subDir[i], ref flag);
                    if (node == null)
                    {
                        flag = 0;
                        break;
                    }
                    nTmp = node;
                    foundLevel = foundLevel + 1;
                }

                // When a later segment fails, node becomes null, so the last good match saved in
                // nTmp is restored; with no match at all, 0 is returned.
                if (foundLevel > 0)
                {
                    node = nTmp;
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.FindNode func");
                return 0;
            }
        }

        /// <summary>
        /// Depth-first, parent-before-children search for the first node whose Name equals folder.
        /// The found flag carries the hit up through the recursion, and a null node gives null.
        /// </summary>
        public Node searchFolder(Node node, String folder, ref int found)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }
                if (node.Name == folder)
                {
                    found = 1;
                    return node;
                }
                else if (node.HasChildren)
                {
                    foreach (var x in node.leaf)
                    {
                        // Stops at the first child subtree that reports a hit, so a duplicate name
                        // on a later branch is never returned.
                        Node nodeTmp = searchFolder(x, folder, ref found);
                        if (found == 1)
                            return nodeTmp;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.searchFolder func");
                return null;
            }
        }

        /// <summary>
        /// Walks the tree and appends each node that qualifies to the parallel export lists. State
        /// 1 drops a node with its subtree; State 2 qualifies; State 3 qualifies only when
        /// fileCount &gt; 0. Folder nodes are appended before their children, so a parent precedes
        /// its subfolders in inputListFin.
        /// </summary>
        public void GetSelectedItems(Node node)
        {
            try
            {
                // For the root, State 1 and a State 2 root with no children end the walk; any
                // other root state falls through to visit its children.
                if (node.Name == ConstantsDll.RootNode)
                {
                    if (node.State == 1)
                    {
                        return;
                    }
                    if (node.State == 2 && !node.HasChildren)
                    {
                        return;
                    }
                }
                else if (node.HasChildren)
                {
                    // A State 1 folder is skipped together with all its descendants.
                    if (node.State == 1)
                    {
                        return;
                    }
                    else if (node.State == 2 || (node.State == 3 && node.fileCount > 0))
                    {
                        // Entry text is the flag digit followed by FullName, so a folder flagged 1
                        // named "Mail/Sub" becomes "1Mail/Sub". Flag text equal to
                        // ConstantsDll.ThreeFour raises iTotFoldersCount.
                        String s = node.itemFlag.ToString();
                        if (s == ConstantsDll.ThreeFour) { iTotFoldersCount++; }
                        s = s + node.FullName;
                        inputListFin.Add(s);
                        inputListFolder.Add(node.folder);
                        inputListFinRoot.Add(node.root);
                        TotFilesPerFolderCountList.Add(node.fileCount);
                        // For flag 1 the output directory is root plus FullName. Otherwise it is
                        // FullName cut at its last separator, and nothing is added when there is
                        // none, so inputListDir can end up shorter than the other lists.
                        if (node.itemFlag == 1)
                        {
                            inputListDir.Add(node.root + ConstantsDll.Slash + node.FullName);
                        }
                        else
                        {
                            int index = node.FullName.LastIndexOf(ConstantsDll.Slash);
                            if (index != -1)
                            {
                                String fileDir = node.FullName.Remove(index, node.FullName.Length - index);
                                inputListDir.Add(fileDir);
                            }
                        }
                    }

                }
                else
                {
                    // Leaf nodes use the same qualification and list appends as folders, then
                    // return because they have no children.
                    if (node.State == 2 || (node.State == 3 && node.fileCount > 0))
                    {
                        String s = node.itemFlag.ToString();
                        if (s == ConstantsDll.ThreeFour) { iTotFoldersCount++; }
                        s = s + node.FullName;
                        inputListFin.Add(s);
                        inputListFolder.Add(node.folder);
                        inputListFinRoot.Add(node.root);
                        TotFilesPerFolderCountList.Add(node.fileCount);
                        if (node.itemFlag == 1)
                        {
                            inputListDir.Add(node.root + ConstantsDll.Slash + node.FullName);
                        }
                        else
                        {
                            int index = node.FullName.LastIndexOf(ConstantsDll.Slash);
                            if (index != -1)
                            {
                                String fileDir = node.FullName.Remove(index, node.FullName.Length - index);
                                inputListDir.Add(fileDir);
                            }
                        }

                    }
                    return;
                }

                // After a qualifying or partial folder is recorded, its children are visited, so
                // partly chosen subtrees still contribute their qualifying subfolders.
                foreach (var x in node.leaf)
                {
                    GetSelectedItems(x);
                }

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.GetSelectedItems func");
            }
        }

        /// <summary>
        /// Rebuilds the Tab 4 table from the per-entry lists and refreshes the counters. Runs on
        /// the main thread, queued by the export worker after each status change.
        /// </summary>
        public void UpdateExportStatus()
        {
            try
            {
                Tab4DataSourceObj.Tab4TableList.Clear();

                // Before the worker has recorded any entry, a single placeholder row is shown for
                // the first selection with zero converted and failed counts.
                if (CurConvertedFilesPerFolderCountList.Count == 0)
                {
                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(inputListFin[0].Remove(0, 1), TotFilesPerFolderCountList[0].ToString(), "0", "0", ExportedStatusList[0]));
                }
                else
                {
                    // A row is added only when every list already has that index, because the
                    // worker appends to them one after another while this runs on another thread.
                    for (int row = 0; row < iFileCountForDispaly; row++)
                    {
                        if ((inputListFin.Count >= (row + 1)) & (TotFilesPerFolderCountList.Count >= (row + 1)) & (CurConvertedFilesPerFolderCountList.Count >= (row + 1)) & (FailedFilesPerFolderCountList.Count >= (row + 1)) & (ExportedStatusList.Count >= (row + 1)))
                        {
                            Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(inputListFin[row].Remove(0, 1), TotFilesPerFolderCountList[row].ToString(), CurConvertedFilesPerFolderCountList[row].ToString(), FailedFilesPerFolderCountList[row].ToString(), ExportedStatusList[row]));
                        }
                    }
                }
                // The data source and delegate are rebound before reloading so the table shows the
                // rebuilt list.
                this.Tab4Table.DataSource = Tab4DataSourceObj;
                this.Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                this.Tab4Table.ReloadData();
                // Scrolls to the newest row so the entry being converted stays visible.
                this.Tab4Table.ScrollRowToVisible(iFileCountForDispaly - 1);

                Tab4FileCount.DoubleValue = iCurMsgFilesCount;
                Tab4ItemCountStatusText.StringValue = Tab4ItemCountStatusUpdateStr;
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in UpdateExportStatus func");
            }
        }

        /// <summary>
        /// Adds one ProgressValue step to Progress and shows it on the Tab 4 bar.
        /// </summary>
        public void UpdateProgressBar()
        {
            try
            {
                Progress += ProgressValue;
                Tab4ProgressBar.DoubleValue = Progress;

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in UpdateProgressBar func");
            }
        }

        /// <summary>
        /// Shows the worker's running IntermediateProgress value.
        /// </summary>
        public void UpdateIntermediateProgressBar()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = IntermediateProgress;

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in UpdateIntermediateProgressBar func");
            }
        }

        /// <summary>
        /// Same as UpdateIntermediateProgressBar; this is the variant the export worker queues for
        /// each file.
        /// </summary>
        public void UpdateIntermediateProgressBarLevel2()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = IntermediateProgress;

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in UpdateIntermediateProgressBar func");
            }
        }

        /// <summary>
        /// Critical alert showing whatever text is in strExpString.
        /// </summary>
        public void OnExceptionRaisedInThread()
        {
            new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = strExpString
            }.RunModal();
        }

        /// <summary>
        /// Main-thread wrap-up after a finished or stopped export: restores the close button,
        /// enables Back, retitles the stop button, fills the bar, and offers the report.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();
                BackButton.Enabled = true;
                // StopButtonClick reads the button title to choose its branch, so this retitling
                // changes what the next click does.
                StopButton.Title = ConstantsDll.ShowReportTitle;
                Tab4ProgressBar.DoubleValue = 100;
                NSAlert AlertBox;
                // The alert wording depends on whether StopFlag ended the run.
                if (StopFlag)
                {
                    AlertBox = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = ConstantsDll.EmlLabel + ConstantsDll.AbortedCheckDestination + strDestFilePath,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = ConstantsDll.ConversionAborted
                    };
                }
                else
                {
                    AlertBox = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = ConstantsDll.EmlLabel + ConstantsDll.CompletedCheckDestination + strDestFilePath,
                        Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
                        MessageText = ConstantsDll.ConversionCompleteTitle
                    };
                }
                AlertBox.AddButton("Ok");
                AlertBox.AddButton("Cancel");
                // "Ok" is the first button (NSAlert code 1000) and opens the saving log file under
                // Desktop/vendor/product.
                nint res = AlertBox.RunModal();
                // Product type "1" gets a second alert, whose text switches when the export type
                // is ConstantsDll.ThirteenEight.
                if (strProductType == "1")
                {
                    string strTemp = ConstantsDll.ThirteenOne;
                    if (iExportType == ConstantsDll.ThirteenEight)
                    {
                        strTemp = ConstantsDll.ThirteenTwo;
                    }
                    NSAlert AlertBox1 = new NSAlert()
                     {
                         AlertStyle = NSAlertStyle.Informational,
                         InformativeText = strTemp,
                         Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
                         MessageText = ConstantsDll.ThirteenThree
                     };
                    AlertBox1.RunModal();
                }
                if (res == 1000)
                {
                    string explPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    explPath = explPath + ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.Slash + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.Slash + ConstantsDll.SavingLogFile;
                    try
                    {
                        Process.Start(Constants.strOpener, explPath);
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in OEC01");
                    }
                }

                // Type 10 uploads to an IMAP server, so it has no local destination folder to
                // open.
                if (iExportType != 10)
                {
                    Process.Start(Constants.strOpener, strDestFilePathForDisplay);
                }

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in OEC02");
            }

        }

        /// <summary>
        /// Like OnExportComplete, but with a fixed "Aborted" message, used when the PST output
        /// could not be created. It also opens strDestFilePathTab3 besides the display destination.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                ShowXButton();
                BackButton.Enabled = true;
                StopButton.Title = ConstantsDll.ShowReportTitle;
                Tab4ProgressBar.DoubleValue = 100;
                NSAlert AlertBox = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = ConstantsDll.EmlLabel + " file conversion is not complete due to some error. Please check destination folder " + strDestFilePath,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Aborted"
                };
                AlertBox.AddButton("Ok");
                AlertBox.AddButton("Cancel");
                nint res = AlertBox.RunModal();
                if (strProductType == "1")
                {
                    string strTemp = ConstantsDll.ThirteenOne;
                    if (iExportType == ConstantsDll.ThirteenEight)
                    {
                        strTemp = ConstantsDll.ThirteenTwo;
                    }
                    NSAlert AlertBox1 = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = strTemp,
                        Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
                        MessageText = ConstantsDll.ThirteenThree
                    };
                    AlertBox1.RunModal();
                }
                if (res == 1000)
                {
                    string explPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    explPath = explPath + ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.Slash + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.Slash + ConstantsDll.SavingLogFile;
                    try
                    {
                        Process.Start(Constants.strOpener, explPath);
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in OECICOE01");
                    }
                }

                if (iExportType != 10)
                {
                    Process.Start(Constants.strOpener, strDestFilePathForDisplay);
                    Process.Start(Constants.strOpener, strDestFilePathTab3);
                }

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in OECICOE02");
            }
        }


        /// <summary>
        /// Shows and animates the Tab 2 spinner during a scan.
        /// </summary>
        public void Tab2ShowBusyCursor()
        {
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
        }

        /// <summary>
        /// Stops the spinner animation only; the indicator is not hidden here.
        /// </summary>
        public void Tab2StopBusyCursor()
        {
            Tab2WaitCursor.StopAnimation(this);
        }

        /// <summary>
        /// The indeterminate bar shown while the export worker sets up its output.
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
        /// Hides the window's close button during an export so the window cannot be closed mid-run;
        /// ShowXButton restores it.
        /// </summary>
        public void HideXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
        }

        public void ShowXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
        }


        /// <summary>
        /// Clears the per-run results and counters the export worker writes. The selection lists
        /// and TotFilesPerFolderCountList built in Tab 2 are kept, since the run reads them.
        /// </summary>
        public void ThreadInitialization()
        {
            iFileCountForDispaly = 0;
            TotOtherCountList.Clear();
            ExportedStatusList.Clear();
            CurConvertedFilesPerFolderCountList.Clear();
            iCurConvertedMailOverall = 0;
            iCurFailedMailOverall = 0;
            iCurFoldersCount = 0;
            Tab4ItemCountStatusUpdateStr = "";
            iCurMsgFilesinFolderCount = 0;
            FailedFilesPerFolderCountList.Clear();
            FailedFilesNamesPerFolderList.Clear();
            iTotConvertedMsgFiles = 0;
        }

        /// <summary>
        /// Shown when ConnectImap returns 1.
        /// </summary>
        public void IMAPLoginAlert()
        {
            try
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Email or password is wrong. Please enter valid IMAP Email Address or Password.",
                    MessageText = "Authentication failed"
                }.RunModal();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.ILA01");
            }
        }

        /// <summary>
        /// Shown when ConnectImap returns 2.
        /// </summary>
        public void IMAPTimeOutAlert()
        {
            try
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Please enter valid IMAP host address.",
                    MessageText = "Authentication failed"
                }.RunModal();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.ITOA01");
            }
        }

        /// <summary>
        /// Shown when ConnectImap returns 3.
        /// </summary>
        public void IMAPAlert()
        {
            try
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Please check your internet connection or IMAP host address.",
                    MessageText = "Authentication failed"
                }.RunModal();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.IA01");
            }
        }

        /// <summary>
        /// Lets the user leave Tab 4 after a failed IMAP connection and disables Stop, since no
        /// conversion is running.
        /// </summary>
        public void EnableTab4BackButton()
        {
            BackButton.Enabled = true;
            StopButton.Enabled = false;
        }

        /// <summary>
        /// Queued by the export worker when an mbox output cannot be created.
        /// </summary>
        public void MboxErrorAlert()
        {
            try
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Error in creating mbox file."
                }.RunModal();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.MEA01");
            }
        }

        /// <summary>
        /// Makes a distribution list name usable as a file name by replacing each character in
        /// Path.GetInvalidFileNameChars with '_'; for example, "A/B" becomes "A_B". Null or empty
        /// names are returned unchanged.
        /// </summary>
        private static string GetDListFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

        /// <summary>
        /// Export worker started from Tab 3. It writes a report header, prepares the run-wide
        /// output (a PST store, an IMAP root folder or a Thunderbird directory), then converts
        /// every inputListFin entry and its files, records per-entry results at index j, and
        /// finally writes totals and queues OnExportComplete. All UI work is queued to the main
        /// thread.
        /// </summary>
        private void bkThreadTab4Next_DoWork(object sender, DoWorkEventArgs eArgs)
        {
            string strOsVersionString = String.Empty;
            string strMacModel = String.Empty;
            string strMacBuildNum = String.Empty;
            string strMacSerialNum = String.Empty;
            bool bIsArmMode = false;
            try
            {
                // Machine details are only used for the log header, so failing to read them is
                // ignored and the empty strings are logged.
                bIsArmMode = Constants.class1Obj.IsAppleSiliconHardware();
                Constants.class1Obj.GetMachineInfo(ref strOsVersionString, ref strMacModel, ref strMacBuildNum, ref strMacSerialNum);
            }
            catch { }
      
            // strTempPath is a copy of the destination taken before any per-type change is made.
            String strTempPath = strDestFilePath;
            int cError = 0, totFileCount = 0;
            bool bIsDistributionListFlag = false;
            try
            {
                LogDll.WriteLog("\n\n");
                LogDll.WriteLog("----------------------------------------------");
                // The product line in the header depends on the product type: "1" logs the demo
                // name and every other type the standard name.
                if (strProductType == "1")
                {
                    LogDll.WriteLog("Product: " + ConstantsDll.PRODUCTNAMEDEMO);
                }
                else
                {
                    LogDll.WriteLog("Product: " + ConstantsDll.STANDARD_PRODUCTNAME);
                }

                LogDll.WriteLog("Mac OS: " + strOsVersionString);
                if (bIsArmMode)
                {
                    LogDll.WriteLog("Mac Hardware: Apple Silicon");
                }
                else
                {
                    LogDll.WriteLog("Mac Hardware: Intel");
                }
                LogDll.WriteLog("\n");

                LogDll.WriteLog("Start Date & Time : " + System.DateTime.Now.ToString());
                LogDll.WriteLog("----------------------------------------------");
                LogDll.WriteLog("\n");
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.001");
            }
            try
            {
                Log.WriteLog("Saving Type : " + Constants.class1Obj.GetExportTypeString(iExportType));
                Log.WriteLog("\n");

                // Clears the previous run's per-entry results before anything is recorded at index
                // j.
                ThreadInitialization();
                System.DateTime now = System.DateTime.Now;

                // The timestamp text used in output names is entry 15 of the current culture's
                // date-time formats, so its exact form depends on the machine's culture.
                string[] dt = now.GetDateTimeFormats();
                string strfilepathNow = dt[15];
                FolderInfo entityPst = null;
                FolderInfo tmpFolder = null;
                PersonalStorage storage = null;
                MboxrdStorageWriter writerTB, writerIn;
                FileStream oStreamIn;

                // Type 0 creates one Unicode PST for the whole run in the destination, named with
                // the timestamp and vendor name.
                if (iExportType == 0)
                {
                    string strPath = strDestFilePath + ConstantsDll.Slash + strfilepathNow + ConstantsDll.Underscore + ConstantsDll.VendorName + ConstantsDll.PstExt;
                    int i = 1;
                    // Appends a rising numbered suffix until the name is free; with the plain name
                    // and suffix 1 taken, the file gets suffix 2.
                    while (File.Exists(strPath))
                    {
                        strPath = strDestFilePath + ConstantsDll.Slash + strfilepathNow + ConstantsDll.Underscore + ConstantsDll.VendorName + ConstantsDll.Underscore + i.ToString() + ConstantsDll.PstExt;
                        i++;
                    }
                    try
                    {
                        // The root folder is kept in tmpFolder so every entry can start its folder
                        // nesting from the top of the store again.
                        storage = PersonalStorage.Create(strPath, FileFormatVersion.Unicode);
                        entityPst = storage.RootFolder;
                        tmpFolder = entityPst;
                        storage.Store.ChangeDisplayName(strfilepathNow + ConstantsDll.Underscore + ConstantsDll.VendorName);
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in VC.002");
                        // Without a store nothing can be written, so the error wrap-up is queued
                        // and the worker ends.
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                        return;
                    }
                }

                // Type 10 connects once for the whole run. A failed connection shows the alert
                // matching the result code, restores the buttons and returns to Tab 3 through
                // BackButtonClick.
                if (iExportType == 10)
                {

                    if (inputListFin.Count > 0)
                    {
                        int imapConnectResult = Constants.class1Obj.ConnectImap(IMAPEmail, IMAPPass, IMAPHost, IMAPPort, ref objMailBeeDest, ref MailBeeDelimeterDest);
                        if (imapConnectResult != 0)
                        {
                            if (imapConnectResult == 1)
                            {
                                BeginInvokeOnMainThread(() => { IMAPLoginAlert(); });
                            }
                            else if (imapConnectResult == 2)
                            {
                                BeginInvokeOnMainThread(() => { IMAPTimeOutAlert(); });
                            }
                            else if (imapConnectResult == 3)
                            {
                                BeginInvokeOnMainThread(() => { IMAPAlert(); });
                            }
                            BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                            BeginInvokeOnMainThread(() => { ShowXButton(); });
                            BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                            BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                            return;
                        }
                    }

                    String strfilepathNow1 = dt[15];
                    // For IMAP, strDestFilePath becomes the name of a new server root folder built
                    // from the vendor name and timestamp instead of a disk path.
                    strDestFilePath = ConstantsDll.VendorName + ConstantsDll.Underscore + strfilepathNow1;

                    // When the server separator is ConstantsDll.Dot, dots in the name are replaced
                    // so they are not read as hierarchy levels.
                    if (MailBeeDelimeterDest == ConstantsDll.Dot)
                    {
                        strDestFilePath = strDestFilePath.Replace(ConstantsDll.Dot, ConstantsDll.Underscore);
                    }

                    // The dated root folder is created only when the default-folder option is off;
                    // with it on, uploads go to folders named after the sources.
                    if (!bDefaultFolder)
                    {
                        try
                        {
                            Constants.class1Obj.CreateImapFolders(ref strDestFilePath, objMailBeeDest, MailBeeDelimeterDest);
                        }
                        catch (Exception ex)
                        {
                            String s = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + s + " in VC.Thread020401");
                        }
                    }
                }

                writerTB = null;
                // Type 9 builds a ConstantsDll.SbdExt directory named after the vendor and
                // timestamp inside the chosen path, and opens an mbox writer on a file with the
                // same base name beside it. The later folder writes go through
                // CreateThunderbirdFolder.
                if (iExportType == 9)
                {
                    String sTBProfilePath = strDestFilePath;
                    try
                    {
                        if (sTBProfilePath.Length > 0)
                        {
                            TBProfilePath = sTBProfilePath;
                            if (TBProfilePath.Length <= 0)
                            {
                                noTBProfilePath = 1;
                            }
                            else
                            {
                                String strfilepathNow1 = dt[15];
                                String sTBProfilePath1 = TBProfilePath;
                                // The directory path also becomes the working destination and the
                                // folder opened at the end.
                                TBProfilePath = TBProfilePath + ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.Underscore + strfilepathNow1 + ConstantsDll.SbdExt;
                                strDestFilePathForDisplay = TBProfilePath;
                                strDestFilePath = TBProfilePath;
                                try
                                {
                                    Directory.CreateDirectory(TBProfilePath);
                                }
                                catch (Exception ex)
                                {
                                    String s = String.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + s + " in VC.Thread0205");
                                }
                                if (Directory.Exists(TBProfilePath))
                                {
                                    try
                                    {
                                        string strTemp = sTBProfilePath1 + ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.Underscore + strfilepathNow1;
                                        try
                                        {
                                            // If the mbox file cannot be opened, the alert is
                                            // queued and writerTB stays null while the run
                                            // continues.
                                            writerTB = new MboxrdStorageWriter(new FileStream(strTemp, FileMode.Create, FileAccess.Write), false);
                                        }
                                        catch (Exception ex)
                                        {
                                            String s = String.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + s + " in VC.Thread0206");
                                            if (writerTB != null)
                                            {
                                                writerTB.Dispose();
                                            }
                                            BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                        }
                                    }

                                    catch (Exception ex)
                                    {
                                        String s = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + s + " in VC.Thread0207");
                                    }
                                }
                            }
                        }
                        else
                        {
                            noTBProfilePath = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in VC.Thread0208");
                    }
                }

                // The per-item mbox writer and stream start empty; type 8 opens them per entry and
                // closes them after each one.
                writerIn = null;
                oStreamIn = null;
                int j = 0;
                // Setup is done, so the indeterminate bar is removed; IntermediateProgress starts
                // from zero for the whole run.
                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                // strtemppath keeps the run-level destination so each entry can restore it after
                // changing strDestFilePath.
                String strtemppath = strDestFilePath;
                foreach (var x in inputListFin)
                {
                    // Ends the run on a stop request, or once 25 messages have been converted when
                    // the product type is ConstantsDll.ThreeFour.
                    if (StopFlag == true || (strProductType == ConstantsDll.ThreeFour && iTotConvertedMsgFiles >= 25))
                    {
                        break;
                    }
                    MboxrdStorageWriter writer = null;
                    FileStream oStream = null;
                    // The first character is the flag GetSelectedItems wrote (1 takes the folder
                    // path), and the rest is the item's relative path or file path.
                    int flag = int.Parse(x.Substring(0, 1));
                    string strNewItem = x.Remove(0, 1);
                    string path = "";
                    string[] fileEntries;
                    string strFolderInPST = string.Empty;
                    string strFolderNameToBeAdded = string.Empty;

                    // Each entry starts from the run-level destination, so a subfolder chosen for
                    // one entry does not carry over to the next.
                    strDestFilePath = strtemppath;
                    // Another row becomes visible in Tab 4 for this entry.
                    iFileCountForDispaly++;
                    Tab4FolderCountStatusUpdateStr = iCurFoldersCount.ToString() + ConstantsDll.Slash + iTotFoldersCount.ToString();
                    Tab4FilesCountStatusUpdateStr = iCurMsgFilesCount.ToString() + ConstantsDll.Slash + iTotMsgFilesCount.ToString();


                    // Each entry inserts exactly once into every result list at j before any skip,
                    // and j rises by one per entry, so Insert(j) always appends and keeps all
                    // lists aligned with inputListFin.
                    ExportedStatusList.Insert(j, "in progress");
                    iCurMsgFilesinFolderCount = 0;
                    iCurConvertedMsgFilesPerFolder = 0;
                    CurConvertedFilesPerFolderCountList.Insert(j, iCurConvertedMsgFilesPerFolder);
                    FailedFilesPerFolderCountList.Insert(j, 0);
                    FailedFilesNamesPerFolderList.Insert(j, "");

                    try
                    {
                        // The "in progress" row is queued for display before any file is read.
                        BeginInvokeOnMainThread(() => { Tab4FolderStatusUpdate(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in VC.Thread03");
                    }

                    // Every PST entry starts at the store's root folder, so its folder path is
                    // built from the top.
                    if (iExportType == 0)
                    {
                        entityPst = tmpFolder;
                    }

                    // In save-next-to-source mode, the entry's own source directory replaces the
                    // destination.
                    if (radioFlag == 1)
                    {
                        strDestFilePath = inputListDir[j];
                    }

                    // Folder entries read the .eml files directly inside root plus relative path;
                    // subfolders are separate entries of their own.
                    if (flag == 1)
                    {

                        try
                        {
                            path = inputListFinRoot[j] + ConstantsDll.Slash + strNewItem;
                            fileEntries = Directory.GetFiles(path, ConstantsDll.EmlPattern, SearchOption.TopDirectoryOnly);
                        }
                        catch (Exception ex)
                        {
                            String s = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + s + " in VC.Thread04");
                            // Every skipped entry increments j before continuing; skipping that
                            // step would misalign j with inputListFin for every later entry.
                            j++;
                            continue;
                        }
                        if (iExportType == 0)
                        {
                            // AddPstFolders moves entityPst into the folder path inside the store;
                            // a result of 0 skips the entry.
                            int pstFolderResult = Constants.class1Obj.AddPstFolders(strNewItem, ref entityPst);
                            if (pstFolderResult == 0)
                            {
                                j++;
                                continue;
                            }
                        }
                        if (iExportType != 0)
                        {
                            if (iExportType == 9)
                            {
                                // CreateThunderbirdFolder opens the per-folder mbox writer and
                                // stream through its ref arguments; -2 (with an alert), -3 and -4
                                // skip the entry, and these paths also add an extra display row.
                                int tbFolderResult = Constants.class1Obj.CreateThunderbirdFolder(noTBProfilePath, strDestFilePath, TBProfilePath, inputListFinRoot, j, strNewItem, ref oStream, ref writer);
                                if (tbFolderResult == -2)
                                {
                                    BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                    j++;
                                    iFileCountForDispaly++;
                                    continue;
                                }
                                else if (tbFolderResult == -3)
                                {
                                    j++;
                                    iFileCountForDispaly++;
                                    continue;
                                }
                                else if (tbFolderResult == -4)
                                {
                                    j++;
                                    iFileCountForDispaly++;
                                    continue;
                                }
                            }
                            else if (iExportType == 10)
                            {
                                // Type 10 turns the relative folder path into an IMAP folder name.
                                // For example, with separator "." the item "Work/2019.Q1" becomes
                                // "Work.2019_Q1": dots become underscores and then slashes become
                                // dots.
                                string strTmpDest = strDestFilePath;
                                if (bDefaultFolder)
                                {
                                    if (MailBeeDelimeterDest == ConstantsDll.Dot)
                                    {
                                        strNewItem = strNewItem.Replace(ConstantsDll.Dot, ConstantsDll.Underscore);
                                        strNewItem = strNewItem.Replace(ConstantsDll.Slash, ConstantsDll.Dot);
                                    }
                                    // With the default-folder option, the target is the source
                                    // folder name from inputListFolder rather than a path under
                                    // the dated root.
                                    strTmpDest = inputListFolder[j];
                                }
                                else
                                {
                                    if (MailBeeDelimeterDest == ConstantsDll.Dot)
                                    {
                                        strNewItem = strNewItem.Replace(ConstantsDll.Dot, ConstantsDll.Underscore);
                                        strNewItem = strNewItem.Replace(ConstantsDll.Slash, ConstantsDll.Dot);
                                    }
                                    if (MailBeeDelimeterDest == ConstantsDll.Dot)
                                    {
                                        strTmpDest = strTmpDest.Replace(ConstantsDll.Slash, ConstantsDll.Dot);
                                    }
                                    // Otherwise the folder is nested under the run's root folder,
                                    // joined with the server separator.
                                    strTmpDest = strTmpDest + MailBeeDelimeterDest + strNewItem;
                                }
                                try
                                {
                                    Constants.class1Obj.CreateImapFolders(ref strTmpDest, objMailBeeDest, MailBeeDelimeterDest);
                                    // The name returned by CreateImapFolders through ref is what
                                    // the uploads of this entry use.
                                    strDestFilePath = strTmpDest;
                                }
                                catch (Exception ex)
                                {
                                    String s = String.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + s + " in VC.Thread020401");
                                }
                            }
                            else
                            {
                                // Other types mirror the folder structure on disk by creating
                                // destination/relative path, unless files go next to their
                                // sources.
                                if (radioFlag == 0)
                                {
                                    string strTemp = strDestFilePath;
                                    strTemp = strTemp + ConstantsDll.Slash + strNewItem;
                                    try
                                    {
                                        Directory.CreateDirectory(strTemp);
                                        strDestFilePath = strTemp;
                                    }
                                    catch (Exception ex)
                                    {
                                        String s = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + s + " in VC.Thread06");
                                    }
                                }
                            }
                        }
                        if (iExportType == 8)
                        {
                            // Type 8 opens an mbox file for this folder through the ref stream and
                            // writer; -1 skips the entry with an alert.
                            int mboxFileResult = Constants.class1Obj.CreateMboxFileForFolder(strNewItem, strDestFilePath, ref strFolderNameToBeAdded, ref strFolderInPST, ref oStreamIn, ref writerIn, TotFilesPerFolderCountList, j);
                            if (mboxFileResult == -1)
                            {
                                BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                j++;
                                continue;
                            }
                        }
                        // Type 6 prepares the CSV output and the folder-name values that
                        // AppendCsvRow later receives.
                        if (iExportType == 6)
                        {
                            Constants.class1Obj.CreateCsvFileForFolder(strNewItem, strDestFilePath, ref strFolderNameToBeAdded, ref strFolderInPST);
                        }
                    }
                    else
                    {
                        // A single-file entry becomes a one-item file list whose path is the full
                        // file path.
                        fileEntries = new string[1];
                        fileEntries[0] = strNewItem;
                        path = strNewItem;

                        if (iExportType == 0)
                        {
                            try
                            {
                                // For PST, a file goes into a folder named after its parent
                                // directory; "/x/Mail/a.eml" is stored under "Mail". A path with
                                // no separator goes to ConstantsDll.InboxFolder.
                                int i = strNewItem.LastIndexOf(ConstantsDll.Slash, StringComparison.CurrentCulture);
                                if (i != -1)
                                {
                                    String s = strNewItem.Remove(i, strNewItem.Length - i);
                                    i = s.LastIndexOf(ConstantsDll.Slash, StringComparison.CurrentCulture);
                                    if (i != -1)
                                    {
                                        s = s.Substring(i + 1, s.Length - i - 1);
                                    }

                                    // Reuses an existing subfolder with that name, or adds one, so
                                    // several files from the same directory share one PST folder.
                                    var tempFolder = entityPst.GetSubFolder(s, true);
                                    if (tempFolder == null)
                                    {
                                        entityPst = entityPst.AddSubFolder(s);
                                    }
                                    else
                                    {
                                        entityPst = tempFolder;
                                    }
                                }
                                else
                                {
                                    var tempFolder = entityPst.GetSubFolder(ConstantsDll.InboxFolder, true);
                                    if (tempFolder == null)
                                    {
                                        entityPst = entityPst.AddSubFolder(ConstantsDll.InboxFolder);
                                    }
                                    else
                                    {
                                        entityPst = tempFolder;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                String s = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + s + " in VC.Thread12");
                                j++;
                                continue;
                            }
                        }

                        if (iExportType == 6)
                        {
                            try
                            {
                                Constants.class1Obj.CreateCsvFileForFile(strNewItem, ref strFolderNameToBeAdded, strDestFilePath, ref strFolderInPST);
                            }
                            catch (Exception ex)
                            {
                                String s = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + s + " in VC.Thread14");
                            }
                        }

                        if (iExportType == 8)
                        {
                            // The file variant uses 0 as its failure code, unlike -1 for the
                            // folder variant.
                            int mboxFileResult = Constants.class1Obj.CreateMboxFileForFile(strNewItem, strDestFilePath, ref strFolderNameToBeAdded, ref strFolderInPST, ref oStreamIn, ref writerIn);
                            if (mboxFileResult == 0)
                            {
                                BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                j++;
                                continue;
                            }
                        }

                        // Single files uploaded with the default-folder option create their folder
                        // from the destination text, converted to the dot form when the separator
                        // is a dot.
                        if (iExportType == 10 && bDefaultFolder == true)
                        {
                            if (MailBeeDelimeterDest == ConstantsDll.Dot)
                            {
                                strDestFilePath = strDestFilePath.Replace(ConstantsDll.Dot, ConstantsDll.Underscore);
                                strDestFilePath = strDestFilePath.Replace(ConstantsDll.Slash, ConstantsDll.Dot);
                            }
                            try
                            {
                                Constants.class1Obj.CreateImapFolders(ref strDestFilePath, objMailBeeDest, MailBeeDelimeterDest);
                            }
                            catch (Exception ex)
                            {
                                String s = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + s + " in VC.Thread020401");
                            }
                        }
                    }


                    int folderFileCount;

                    // A count of 0 or less is treated as 1 so the division below always has a
                    // positive divisor.
                    if (TotFilesPerFolderCountList[j] <= 0)
                    {
                        folderFileCount = 1;
                    }
                    else
                    {
                        folderFileCount = TotFilesPerFolderCountList[j];
                    }

                    // Each file moves the bar by the entry's share divided by its file count; for
                    // example, ProgressValue 10 and 4 files give 2.5 per file.
                    IntermediateProgressValue = ProgressValue / folderFileCount;

                    foreach (var y in fileEntries)
                    {
                        // The extension test is made on the lower-cased path, so ".EML" files are
                        // included.
                        if (y.ToLower().EndsWith(ConstantsDll.EmlFileType, StringComparison.CurrentCulture))
                        {
                            if (StopFlag == true)
                            {
                                break;
                            }
                            // The conversion cap is checked again for each file so it stops
                            // mid-folder as well.
                            if (strProductType == ConstantsDll.ThreeFour && (iTotConvertedMsgFiles >= 25))
                            {
                                break;
                            }

                            // cError counts distribution list members written for the current file
                            // and is reset here; the member cap below reads it.
                            cError = 0;
                            bIsDistributionListFlag = false;
                            System.IO.FileInfo oFileInfoVar;
                            string strFolderNameOfIncomingFileToBeAdded = "";
                            try
                            {
                                oFileInfoVar = new System.IO.FileInfo(y);
                                // Zero-length files are skipped without being counted as processed
                                // or failed.
                                if (oFileInfoVar.Length <= 0)
                                {
                                    continue;
                                }
                                // The file name without its last four characters is handed to the
                                // Save methods; for example, "note.eml" gives "note".
                                strFolderNameOfIncomingFileToBeAdded = oFileInfoVar.Name.Remove(oFileInfoVar.Name.Length - 4, 4);
                            }
                            catch (Exception) { }

                            // The Tab 4 folder label shows the relative folder for folder entries
                            // and ConstantsDll.RootNode for single files.
                            if (flag == 1)
                            {
                                Tab4FolderStatusUpdateStr = strNewItem;
                            }
                            else
                            {
                                Tab4FolderStatusUpdateStr = ConstantsDll.RootNode;
                            }
                            Tab4FolderCountStatusUpdateStr = iCurFoldersCount.ToString() + ConstantsDll.Slash + iTotFoldersCount.ToString();
                            Tab4FilesCountStatusUpdateStr = iCurMsgFilesCount.ToString() + ConstantsDll.Slash + iTotMsgFilesCount.ToString();

                            MailMessage message = null;
                            MapiMessage mmessage = null;
                            IMapiMessageItem item = null;

                            try
                            {
                                BeginInvokeOnMainThread(() => { Tab4FolderStatusUpdate(); });
                            }

                            catch (Exception ex)
                            {
                                String s = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + s + " in VC.Thread19");
                            }

                            // The worker sets the shared strings and progress first, then queues
                            // the UI methods that read them.
                            Tab4FileStatusUpdateStr = y;
                            BeginInvokeOnMainThread(() => { Tab4FileStatusUpdate(); });
                            Tab4ItemCountStatusUpdateStr = iCurMsgFilesinFolderCount.ToString();
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            IntermediateProgress += IntermediateProgressValue;
                            BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBarLevel2(); });

                            try
                            {
                                // The file is loaded both as a MailMessage and as a MapiMessage,
                                // because the writers below use one or the other.
                                message = MailMessage.Load(y);
                                mmessage = MapiMessage.Load(y);
                                item = mmessage.ToMapiMessageItem();
                            }
                            catch (Exception ex)
                            {
                                String s = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + s + " in VC.Thread20");
                                if (mmessage != null)
                                    mmessage.Dispose();
                                if (message != null)
                                    message.Dispose();

                                // A file that fails to load is disposed, counted as failed and
                                // processed, and its path is added to this entry's failure list.
                                FailedFilesPerFolderCountList[j]++;
                                if (FailedFilesNamesPerFolderList[j].Length == 0)
                                {
                                    FailedFilesNamesPerFolderList[j] = y;
                                }
                                else
                                {
                                    // Failed paths are joined with ConstantsDll.VendorName as the
                                    // separator; the report splits on the same value, so the two
                                    // have to stay in step.
                                    FailedFilesNamesPerFolderList[j] = FailedFilesNamesPerFolderList[j] + ConstantsDll.VendorName + y;
                                }
                                iCurMsgFilesCount++;
                                iCurMsgFilesinFolderCount++;

                                continue;
                            }

                            // A distribution list is written as CSV whatever export type was
                            // chosen, except for ConstantsDll.ThirteenEight, which handles lists
                            // in its own branch.
                            if (item is Aspose.Email.Mapi.MapiDistributionList && iExportType != ConstantsDll.ThirteenEight)
                            {
                                bIsDistributionListFlag = true;
                            }

                            if (bIsDistributionListFlag == true)
                            {
                                Aspose.Email.Mapi.MapiDistributionList dl = item as Aspose.Email.Mapi.MapiDistributionList;
                                if (dl != null)
                                {
                                    // The CSV is named after the list's display name, cleaned by
                                    // GetDListFileName.
                                    string strDListName = GetDListFileName(mmessage.DisplayName);
                                    string strDListPath = strDestFilePath + "/" + strDListName + ConstantsDll.CsvExt;
                                    int nameSuffix = 1;

                                    // Tries name_1 to name_500 while the name is taken; if
                                    // name_500 also exists the loop stops there, and WriteAllText
                                    // replaces that file.
                                    while (System.IO.File.Exists(strDListPath))
                                    {
                                        if (nameSuffix > 500)
                                            break;
                                        strDListPath = strDestFilePath + "/" + strDListName + "_" + nameSuffix.ToString() + ConstantsDll.CsvExt;
                                        nameSuffix++;
                                    }
                                    // The header row from ConstantsDll.strDContents is written
                                    // first, then one quoted name/address line per member.
                                    System.IO.File.WriteAllText(strDListPath, ConstantsDll.strDContents, System.Text.Encoding.UTF8);
                                    System.IO.File.AppendAllText(strDListPath, ConstantsDll.LineFeed);
                                    foreach (var member in dl.Members)
                                    {
                                        // For product type ConstantsDll.ThreeFour, at most five
                                        // members of each list are written.
                                        if (strProductType == ConstantsDll.ThreeFour && cError >= 5)
                                        {
                                            break;
                                        }
                                        string strTemp = ConstantsDll.szQuotes.ToString() + member.DisplayName + ConstantsDll.szQuotes.ToString() + ConstantsDll.szSep.ToString() + ConstantsDll.szQuotes.ToString() + member.EmailAddress + ConstantsDll.szQuotes.ToString();
                                        System.IO.File.AppendAllText(strDListPath, strTemp);
                                        System.IO.File.AppendAllText(strDListPath, ConstantsDll.LineFeed);
                                        cError++;
                                        totFileCount++;
                                    }
                                    // A list counts as one converted message regardless of how
                                    // many members it has.
                                    iTotConvertedMsgFiles++;
                                    iCurConvertedMsgFilesPerFolder++;
                                }
                            }
                            else
                            {
                                // Each export type has its own success code: 0 from most Save
                                // methods, 1 from SaveMsgFile and AppendCsvRow, and the type 0 and
                                // 8 writers count when they do not throw. Only successes raise the
                                // converted counters.
                                if (iExportType == 0)
                                {
                                    try
                                    {
                                        entityPst.AddMessage(mmessage);
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                    catch (Exception ex)
                                    {
                                        String s = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + s + " in VC.Thread21");
                                    }
                                }
                                else if (iExportType == 1 || iExportType == 2)
                                {
                                    // Types 1 and 2 share SaveMessageFile, which receives the type
                                    // to choose between them.
                                    if (Constants.class1Obj.SaveMessageFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag, iExportType) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 3)
                                {
                                    if (Constants.class1Obj.SaveMsgFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag) == 1)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 4 || iExportType == 5)
                                {
                                    if (Constants.class1Obj.SaveHtmlOrMhtFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag, iExportType) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 6)
                                {
                                    // AppendCsvRow returning 0 disposes the messages, counts the
                                    // file as processed and moves on without counting it as
                                    // converted.
                                    int csvRowResult = Constants.class1Obj.AppendCsvRow(mmessage, message, strFolderNameToBeAdded, strFolderInPST);
                                    if (csvRowResult == 1)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                    else if (csvRowResult == 0)
                                    {
                                        if (mmessage != null)
                                            mmessage.Dispose();
                                        if (message != null)
                                            message.Dispose();
                                        iCurMsgFilesCount++;
                                        iCurMsgFilesinFolderCount++;
                                        continue;
                                    }
                                    
                                }
                                else if (iExportType == 7)
                                {
                                    // PDF is the one type whose failures are added to the entry's
                                    // failure count and names here.
                                    if (Constants.class1Obj.SavePdfFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag, bTab3PdfAttSaveFlag, bTab3PdfAttFlag) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                    else
                                    {
                                        FailedFilesPerFolderCountList[j]++;
                                        if (FailedFilesNamesPerFolderList[j].Length == 0)
                                        {
                                            FailedFilesNamesPerFolderList[j] = y;
                                        }
                                        else
                                        {
                                            FailedFilesNamesPerFolderList[j] = FailedFilesNamesPerFolderList[j] + ConstantsDll.VendorName + y;
                                        }
                                    }
                                }

                                else if (iExportType == 8)
                                {
                                    try
                                    {
                                        // Type 8 appends to the mbox file opened for this entry.
                                        writerIn.WriteMessage(message);
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                    catch (Exception ex)
                                    {
                                        String s = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + s + " in VC.Thread75");
                                        if (writerIn != null)
                                        {
                                            writerIn.Dispose();
                                        }
                                    }

                                }
  
                                else if (iExportType == 9)
                                {
                                    // WriteMboxMessage receives both the per-folder writer and the
                                    // run-wide writerTB and chooses between them by flag.
                                    if (Constants.class1Obj.WriteMboxMessage(flag, message, ref writer, ref writerTB) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 10)
                                {
                                    // Uploads into the folder name worked out above, using the
                                    // connection made at the start of the run.
                                    if (Constants.class1Obj.UploadToImap(message, ref objMailBeeDest, strDestFilePath, IMAPEmail, IMAPPass, IMAPHost, IMAPPort, ref MailBeeDelimeterDest) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 11)
                                {
                                    if (Constants.class1Obj.SaveDocFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 12)
                                {
                                    if (Constants.class1Obj.SaveTxtFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == 13)
                                {
                                    if (Constants.class1Obj.SaveOftFile(mmessage, message, iCurMsgFilesinFolderCount, strFolderNameOfIncomingFileToBeAdded, SelectedNamingCon, flag, strDestFilePath, radioFlag) == 0)
                                    {
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }
                                else if (iExportType == ConstantsDll.ThirteenEight)
                                {
                                    // ThirteenEight writes a member CSV only for distribution
                                    // lists; other messages are read and left unconverted.
                                    Aspose.Email.Mapi.MapiDistributionList dl = item as Aspose.Email.Mapi.MapiDistributionList;
                                    if (dl != null)
                                    {
                                        string strDListName = GetDListFileName(mmessage.DisplayName);
                                        string strDListPath = strDestFilePath + "/" + strDListName + ConstantsDll.CsvExt;
                                        int nameSuffix = 1;

                                        while (System.IO.File.Exists(strDListPath))
                                        {
                                            if (nameSuffix > 500)
                                                break;
                                            strDListPath = strDestFilePath + "/" + strDListName + "_" + nameSuffix.ToString() + ConstantsDll.CsvExt;
                                            nameSuffix++;
                                        }
                                        System.IO.File.WriteAllText(strDListPath, ConstantsDll.strDContents, System.Text.Encoding.UTF8);
                                        System.IO.File.AppendAllText(strDListPath, ConstantsDll.LineFeed);
                                        foreach (var member in dl.Members)
                                        {
                                            if (strProductType == ConstantsDll.ThreeFour && cError >= 5)
                                            {
                                                break;
                                            }
                                            string strTemp = ConstantsDll.szQuotes.ToString() + member.DisplayName + ConstantsDll.szQuotes.ToString() + ConstantsDll.szSep.ToString() + ConstantsDll.szQuotes.ToString() + member.EmailAddress + ConstantsDll.szQuotes.ToString();
                                            System.IO.File.AppendAllText(strDListPath, strTemp);
                                            System.IO.File.AppendAllText(strDListPath, ConstantsDll.LineFeed);
                                            cError++;
                                            totFileCount++;
                                        }
                                        iTotConvertedMsgFiles++;
                                        iCurConvertedMsgFilesPerFolder++;
                                    }
                                }

                            }
                            // Both message objects are disposed after each file so memory does not
                            // grow over a long run.
                            if (mmessage != null)
                                mmessage.Dispose();
                            if (message != null)
                                message.Dispose();

                            // The Tab 4 converted column is updated after every file, not only at
                            // the end of the entry.
                            CurConvertedFilesPerFolderCountList[j] = iCurConvertedMsgFilesPerFolder;
                        }
                        // These counters advance for every path in the list that reaches here,
                        // including ones without the .eml ending.
                        iCurMsgFilesCount++;
                        iCurMsgFilesinFolderCount++;
                    }

                    // The entry's totals are added to the run totals before the status is fixed.
                    iCurConvertedMailOverall += CurConvertedFilesPerFolderCountList[j];
                    iCurFailedMailOverall += FailedFilesPerFolderCountList[j];

                    // An entry cut short by Stop is marked aborted, and any other entry complete.
                    if (StopFlag)
                    {
                        ExportedStatusList[j] = ConstantsDll.StatusAborted;
                    }
                    else
                    {
                        ExportedStatusList[j] = ConstantsDll.StatusComplete;
                    }

                    // Folder entries log their path, expected, converted and failed counts, and a
                    // numbered list of failed files rebuilt from the joined names.
                    if (flag == 1)
                    {
                        Log.WriteLog(ConstantsDll.ReportFolder + path);
                        Log.WriteLog(ConstantsDll.ReportTotal + ConstantsDll.EmlLabel + ConstantsDll.ReportFiles + TotFilesPerFolderCountList[j].ToString());
                        if (bIsDistributionListFlag == true || iExportType == ConstantsDll.ThirteenEight)
                        {
                            Log.WriteLog(ConstantsDll.ReportFolderContacts + totFileCount.ToString());
                        }
                        else
                        {
                            Log.WriteLog(ConstantsDll.ReportFolderConverted + iCurConvertedMsgFilesPerFolder.ToString());
                        }
                        Log.WriteLog(ConstantsDll.ReportFolderFailed + FailedFilesPerFolderCountList[j].ToString());
                        if (FailedFilesPerFolderCountList[j] > 0)
                        {
                            // Splitting on ConstantsDll.VendorName reverses the join done when the
                            // failures were recorded.
                            string[] words = FailedFilesNamesPerFolderList[j].Split(new string[] { ConstantsDll.VendorName }, StringSplitOptions.None);
                            Log.WriteLog(ConstantsDll.ReportFailedFiles);
                            int count = 1;
                            foreach (string aWord in words)
                            {
                                Log.WriteLog(count.ToString() + " : " + aWord);
                                count++;
                            }
                        }
                        Log.WriteLog("\n");
                    }
                    else
                    {
                        Log.WriteLog(ConstantsDll.ReportFile + inputListFin[j].Remove(0, 1));
                        if (bIsDistributionListFlag == true || iExportType == ConstantsDll.ThirteenEight)
                        {
                            Log.WriteLog(ConstantsDll.ReportFileContacts + cError.ToString());
                        }
                        // A single file is reported failed when fewer were converted than
                        // expected; for example, an expected 1 and 0 converted logs the failure
                        // line.
                        if (TotFilesPerFolderCountList[j] > CurConvertedFilesPerFolderCountList[j])
                        {
                            Log.WriteLog(ConstantsDll.ReportFileFailed);
                        }
                        else
                        {
                            Log.WriteLog(ConstantsDll.ReportFileSuccess);
                        }
                    }
                    // j moves to the next entry only after all of this entry's lists have been
                    // read.
                    j++;
                    if (flag == 1)
                    {
                        iCurFoldersCount++;
                    }
                    // The per-folder writer from CreateThunderbirdFolder is closed after each
                    // entry.
                    if (writer != null)
                    {
                        writer.Dispose();
                    }

                    // Type 8 closes its stream and writer after every entry so the next entry
                    // opens a new file.
                    if (iExportType == 8)
                    {
                        try
                        {
                            if (oStreamIn != null)
                            {
                                oStreamIn.Close();
                                oStreamIn = null;
                            }
                            if (writerIn != null)
                            {
                                writerIn.Dispose();
                                writerIn = null;
                            }

                        }
                        catch (Exception ex)
                        {
                            String s = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + s + " in VC.Thread76");
                            if (writerIn != null)
                            {
                                writerIn.Dispose();
                            }
                        }
                    }
                }

                // Closing again after the loop covers a run that was stopped or hit the cap before
                // the per-entry cleanup.
                if (iExportType == 8)
                {
                    try
                    {
                        if (oStreamIn != null)
                        {
                            oStreamIn.Close();
                            oStreamIn = null;
                        }
                        if (writerIn != null)
                        {
                            writerIn.Dispose();
                            writerIn = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in VC.Thread77");
                        if (writerIn != null)
                        {
                            writerIn.Dispose();
                        }
                    }
                }
                // Disposing the store writes out the PST built during the run.
                if (storage != null)
                {
                    storage.Dispose();
                }
                if (writerTB != null)
                {
                    writerTB.Dispose();
                }
                // The run summary goes to the report: destination, folder and file counts, then
                // contacts or converted and failed totals.
                Log.WriteLog(ConstantsDll.ReportDestination + strtemppath);
                Log.WriteLog(ConstantsDll.LineFeed);
                Log.WriteLog(ConstantsDll.ReportTotalFolders + iCurFoldersCount.ToString() + "/" + iTotFoldersCount.ToString());
                Log.WriteLog(ConstantsDll.ReportTotalFiles + iCurMsgFilesCount.ToString() + "/" + iTotMsgFilesCount.ToString());

                // bIsDistributionListFlag holds the value from the last file processed, so the
                // contact totals appear when that file was a list.
                if (bIsDistributionListFlag == true || iExportType == ConstantsDll.ThirteenEight)
                {
                    Log.WriteLog(ConstantsDll.ReportTotalContacts + totFileCount.ToString());
                }
                else
                {
                    Log.WriteLog(ConstantsDll.ReportTotalConverted + iCurConvertedMailOverall.ToString() + "/" + iTotMsgFilesCount.ToString());
                    Log.WriteLog(ConstantsDll.ReportTotalFailed + iCurFailedMailOverall.ToString() + "/" + iTotMsgFilesCount.ToString());
                }
                Log.WriteLog(ConstantsDll.LineFeed);

                if (StopFlag)
                {
                    Log.WriteLog(ConstantsDll.ConversionAborted);
                }
                else
                {
                    Log.WriteLog(ConstantsDll.ConversionCompleted);
                }

                Log.WriteLog("----------------------------------------------");

                // Final "current/total" strings for the labels, queued with the last table refresh
                // before OnExportComplete.
                Tab4FolderCountStatusUpdateStr = iCurFoldersCount.ToString() + "/" + iTotFoldersCount.ToString();
                Tab4FilesCountStatusUpdateStr = iCurMsgFilesCount.ToString() + "/" + iTotMsgFilesCount.ToString();

                BeginInvokeOnMainThread(() => { Tab4FolderStatusUpdate(); });
                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                BeginInvokeOnMainThread(() => { OnExportComplete(); });
            }

            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Thread78");
            }
        }
        #endregion

        #region Actions
        /// <summary>
        /// Hooks up the license and about sheets opened by segue, giving each a reference back to
        /// this controller.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            base.PrepareForSegue(segue, sender);
            switch (segue.Identifier)
            {
                case "LicModalSegue":
                    ActivateLicDlg licDlgTemp = segue.DestinationController as ActivateLicDlg;
                    // When activation finishes, the dialog raises HideActButton, and
                    // ActivateLicenseDone re-reads the license.
                    licDlgTemp.HideActButton += ActivateLicenseDone;

                    licDlgTemp.Presentor = this;
                    break;
                case "AbtModalSegue":
                    var controller = segue.DestinationController as AboutUsDlg;
                    controller.Presentor = this;
                    break;
            }
        }

        /// <summary>
        /// Moves the wizard back one tab, found by testing the selected tab in order. Each step
        /// returns at once, so one click moves one tab.
        /// </summary>
        partial void BackButtonClick(NSObject sender)
        {
            try
            {
                // Going back from Tab 2 clears the tree and the stop flag so the next Next starts
                // a fresh scan.
                if (TabView.Selected == Tab2)
                {
                    NSTabViewItem item = TabView.Item(0);
                    TabView.Select(item);
                    BackButton.Enabled = false;
                    BackButton.Hidden = true;
                    StopButton.Hidden = true;
                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    NextButton.Title = ConstantsDll.NextButtonTitle;
                    Tab2StopButton.Enabled = true;

                    Tab2StopFlag = 0;
                    nodeTree.NodeList.Clear();
                    Tab2OutlineView.ReloadData();
                    return;
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.BackButtonClick01 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
                return;
            }

            try
            {
                // From Tab 3 it returns to the tree with Next enabled; the selection is collected
                // again when Next is pressed.
                if (TabView.Selected == Tab3)
                {
                    NSTabViewItem item = TabView.Item(1);
                    TabView.Select(item);
                    BackButton.Enabled = true;
                    BackButton.Hidden = false;
                    StopButton.Hidden = true;
                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    NextButton.Title = ConstantsDll.NextButtonTitle;
                    return;
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.BackButtonClick02 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
                return;
            }

            try
            {
                // From Tab 4, Stop gets its stop title back and Next becomes the Export button
                // again, ready for another run.
                if (TabView.Selected == Tab4)
                {
                    NSTabViewItem item = TabView.Item(2);
                    TabView.Select(item);
                    NextButton.Title = ConstantsDll.ExportButtonTitle;
                    BackButton.Enabled = true;
                    BackButton.Hidden = false;
                    StopButton.Hidden = true;
                    StopButton.Title = ConstantsDll.StopButtonTitle;
                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.BackButtonClick03 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
            }
        }

        /// <summary>
        /// Chooses a single destination folder. An error falls back to the Desktop for both the
        /// field and strDestFilePathTab3.
        /// </summary>
        partial void BrowseButtonClick(NSObject sender)
        {
            try
            {
                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = false;
                dlg.AllowsMultipleSelection = false;
                dlg.CanChooseDirectories = true;
                // A return of 1 means the user confirmed the panel; cancelling leaves the
                // destination unchanged.
                if (dlg.RunModal() == 1)
                {
                    var path = dlg.Url.Path;
                    DestPathField.StringValue = path;
                    strDestFilePathTab3 = path;
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in BrowseButtonClick func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "Error003: Error occured during destination folder selection. " + s + " Desktop has been set as a destination folder.",
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();
                DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        /// <summary>
        /// Opens the purchase page with Constants.strOpener.
        /// </summary>
        partial void BuyButtonClick(NSObject sender)
        {
            try
            {
                Process.Start(Constants.strOpener, ConstantsDll.BUYURL);
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.BuyBottonClick func");
            }
        }

        /// <summary>
        /// Copies the check box state into ConstantsDll.iECCheck as 1 or 0.
        /// </summary>
        partial void ECCheckClick(NSObject sender)
        {
            if (ECCheck.State == NSCellStateValue.On)
            {
                ConstantsDll.iECCheck = 1;
            }
            else
            {
                ConstantsDll.iECCheck = 0;
            }
        }

        /// <summary>
        /// Opens the help page with Constants.strOpener.
        /// </summary>
        partial void HelpButtonClick(NSObject sender)
        {
            try
            {
                Process.Start(Constants.strOpener, ConstantsDll.HELPURL);
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.HelpButtonClick func");
            }
        }

        /// <summary>
        /// Advances the wizard from the selected tab. Tab 1 starts the scan worker, Tab 2 collects
        /// the checked items, and Tab 3 checks the inputs, fixes the destination and starts the
        /// export worker.
        /// </summary>
        partial void NextButtonClick(NSObject sender)
        {


            try
            {
                if (TabView.Selected == Tab1)
                {
                    // Next does nothing but warn when no file or folder was added.
                    if (Tab1DataSourceObj.Tab1TableList.Count == 0)
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            MessageText = "You have not selected any files or folders.",
                            Icon = NSImage.ImageNamed(NSImageName.Caution)
                        }.RunModal();
                        return;
                    }
                    // Next stays disabled while the scan runs; the scan worker enables it again
                    // only on success.
                    NextButton.Enabled = false;
                    Tab2WaitCursor.Hidden = false;
                    Tab2ShowBusyCursor();
                    NSTabViewItem item = TabView.Item(1);

                    TabView.Select(item);
                    BackButton.Enabled = true;
                    BackButton.Hidden = false;
                    StopButton.Enabled = true;
                    StopButton.Hidden = true;
                    NextButton.Enabled = false;
                    NextButton.Hidden = false;
                    NextButton.Title = ConstantsDll.NextButtonTitle;

                    // Scanning runs on a BackgroundWorker so the window keeps responding while
                    // directories are walked.
                    BackgroundWorker bkGround = new BackgroundWorker();
                    bkGround.DoWork += new DoWorkEventHandler(bkThreadTab1Next_DoWork);
                    bkGround.RunWorkerAsync();
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failure before the worker starts undoes the busy state so Tab 1 can be used
                // again.
                Tab2StopBusyCursor();
                NextButton.Enabled = true;
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.NextButtonClick01 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
                return;
            }


            try
            {
                if (TabView.Selected == Tab2)
                {
                    // The selection lists are cleared and rebuilt from the tree each time, so
                    // going Back and changing checks is picked up.
                    inputListFin.Clear();
                    inputListFolder.Clear();
                    inputListFinRoot.Clear();
                    inputListDir.Clear();
                    TotFilesPerFolderCountList.Clear();
                    // GetSelectedItems starts at the root and fills the parallel export lists from
                    // the checked nodes.
                    GetSelectedItems(nodeTree);
                    if (inputListFin.Count <= 0)
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "You have not selected any files or folders."
                        }.RunModal();
                        return;
                    }
                    NSTabViewItem item = TabView.Item(2);
                    TabView.Select(item);
                    BackButton.Enabled = true;
                    BackButton.Hidden = false;
                    StopButton.Hidden = true;
                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    NextButton.Title = ConstantsDll.ExportButtonTitle;

                    return;
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.NextButtonClick02 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
                return;
            }

            try
            {
                if (TabView.Selected == Tab3)
                {
                    // The Tab 4 table is emptied before a run so rows from an earlier run
                    // disappear.
                    Tab4DataSourceObj.Tab4TableList.Clear();
                    this.Tab4Table.DataSource = Tab4DataSourceObj;
                    this.Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                    this.Tab4Table.ReloadData();
                    // The ConstantsDll.ThreeEight entry is the IMAP choice: all four fields must
                    // be filled, and they are trimmed before use.
                    if (PopupExportType.SelectedItem.Title == ConstantsDll.ThreeEight)
                    {
                        if (Tab3Box4EditEmail.StringValue.Length == 0)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "You have not entered IMAP email address."
                            }.RunModal();
                            return;
                        }
                        if (Tab3Box4EditPassword.StringValue.Length == 0)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "You have not entered IMAP password."
                            }.RunModal();
                            return;
                        }

                        if (Tab3Box4EditHost.StringValue.Length == 0)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "You have not entered IMAP host."
                            }.RunModal();
                            return;
                        }

                        if (Tab3Box4EditPort.StringValue.Length == 0)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "You have not entered IMAP port."
                            }.RunModal();
                            return;
                        }

                        IMAPEmail = Tab3Box4EditEmail.StringValue.Trim();
                        IMAPPass = Tab3Box4EditPassword.StringValue.Trim();
                        IMAPHost = Tab3Box4EditHost.StringValue.Trim();
                        IMAPPort = Tab3Box4EditPort.StringValue.Trim();

                    }
                    else
                    {
                        // Every other type needs a destination path.
                        if ((DestPathField.StringValue.Length == 0))
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "You have not selected destination path."
                            }.RunModal();
                            return;
                        }
                    }

                    NSTabViewItem item = TabView.Item(3);
                    TabView.Select(item);
                    FirstProgressBar.Hidden = false;
                    FirstProgressBar.StartAnimation(this);
                    BackButton.Enabled = false;
                    BackButton.Hidden = false;
                    StopButton.Hidden = false;
                    StopButton.Enabled = true;
                    NextButton.Enabled = false;
                    NextButton.Hidden = true;
                    // The bar, file count and status text are reset before the worker starts.
                    Tab4ProgressBar.DoubleValue = 0;
                    Tab4FileCount.DoubleValue = 0;
                    Tab4StatusText.StringValue = "";
                    Progress = 0;
                    IntermediateProgress = 0;
                    // The share of the bar for each selected entry, spread over its files by the
                    // worker.
                    ProgressValue = ConstantsDll.SixZero / inputListFin.Count;

                    if (Tab3PdfAtt.State == NSCellStateValue.On)
                    {
                        bTab3PdfAttFlag = true;
                    }
                    else
                    {
                        bTab3PdfAttFlag = false;
                    }

                    if (Tab3PdfSaveAtt.State == NSCellStateValue.On)
                    {
                        bTab3PdfAttSaveFlag = true;
                    }
                    else
                    {
                        bTab3PdfAttSaveFlag = false;
                    }

                    // The popup title is mapped to the numeric export type the worker branches on.
                    iExportType = Constants.class1Obj.GetSelectedExportType(PopupExportType.SelectedItem.Title);
                    try
                    {
                        if (CheckDefault.State == NSCellStateValue.On)
                        {
                            bDefaultFolder = true;
                        }
                        else
                        {
                            bDefaultFolder = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        String s = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + s + " in VC.NBC.099");
                    }

                    // The naming option is passed by index.
                    SelectedNamingCon = (int)PopupNameCon.IndexOfSelectedItem;
                    StopFlag = false;

                    System.DateTime now = System.DateTime.Now;

                    // The same culture-dependent timestamp as in the worker, used for the dated
                    // output folder.
                    string[] dt = now.GetDateTimeFormats();
                    string strfilepathNow = dt[15];

                    // With the radio available, off means a dated subfolder under the chosen path
                    // and on means writing next to the sources.
                    if ((Tab3Box2Radio.Enabled == true))
                    {
                        if (Tab3Box2Radio.State == NSCellStateValue.Off)
                        {
                            strDestFilePath = strDestFilePathTab3 + ConstantsDll.Slash + strfilepathNow;
                            radioFlag = 0;
                        }
                        else
                        {
                            strDestFilePath = strDestFilePathTab3;
                            radioFlag = 1;
                        }
                    }
                    else
                    {
                        // When the radio is disabled, PST, mbox, CSV and the
                        // ConstantsDll.SupportMailto type still get a dated subfolder, and the
                        // others write directly into the chosen path.
                        radioFlag = 0;
                        if (PopupExportType.SelectedItem.Title == ConstantsDll.ExportPst || PopupExportType.SelectedItem.Title == ConstantsDll.ExportMbox || PopupExportType.SelectedItem.Title == ConstantsDll.ExportCsv || PopupExportType.SelectedItem.Title == ConstantsDll.SupportMailto)
                        {
                            strDestFilePath = strDestFilePathTab3 + ConstantsDll.Slash + strfilepathNow;
                        }
                        else
                        {
                            strDestFilePath = strDestFilePathTab3;
                        }
                    }



                    // IMAP has no local folder and Thunderbird builds its own directory, so only
                    // the other types create the destination here.
                    if (PopupExportType.SelectedItem.Title != ConstantsDll.ThreeEight && PopupExportType.SelectedItem.Title != ConstantsDll.ExportThunderbird)
                    {
                        try
                        {
                            Directory.CreateDirectory(strDestFilePath);
                        }
                        catch (Exception ex)
                        {
                            String s = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + s + " in VC.NextButtonClick03 func");
                            // If the folder cannot be created, the chosen path itself is used.
                            strDestFilePath = strDestFilePathTab3;
                        }
                    }

                    // The message-ID check box sets the global ConstantsDll.MIDFlag.
                    if (Tab3PdfMID.State == NSCellStateValue.On)
                    {
                        ConstantsDll.MIDFlag = true;
                    }
                    else
                    {
                        ConstantsDll.MIDFlag = false;
                    }

                    // The destination is saved for display before the worker changes
                    // strDestFilePath.
                    strDestFilePathForDisplay = strDestFilePath;
                    // The close button is hidden for the whole run and restored by the completion
                    // handlers.
                    HideXButton();
                    // The export runs on a BackgroundWorker and reports back through queued
                    // main-thread calls.
                    BackgroundWorker bkGround = new BackgroundWorker();
                    bkGround.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                    bkGround.RunWorkerAsync();
                    return;

                }
            }
            catch (Exception ex)
            {
                // A failure before the worker starts removes the progress bar that was already
                // shown.
                HideFirstProgressBar();
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.NextButtonClick04 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
                return;
            }

        }

        /// <summary>
        /// Reconfigures Tab 3 for the chosen export type. Everything is first reset to the default
        /// view, then the branches change only what differs for that type.
        /// </summary>
        partial void PopupExportTypeClick(NSObject sender)
        {
            try
            {
                // The defaults show the destination and naming boxes, enable the radio and hide
                // the IMAP and PDF options.
                Tab3Box2.Hidden = false;
                Tab3Box2DestText.Hidden = false;
                Tab3Box2DestEdit.Hidden = false;
                Tab3Box2Radio.Enabled = true;
                Tab3Box2DestBrowseButton.Hidden = false;

                Tab3Box3.Hidden = false;
                Tab3Box3C2.Hidden = false;
                Tab3Box3Text.Hidden = false;

                Tab3Box4.Hidden = true;
                Tab3Box4EditEmail.Hidden = true;
                Tab3Box4EditPassword.Hidden = true;
                Tab3Box4TeaxPass.Hidden = true;
                Tab3Box4TextEmail.Hidden = true;
                Tab3Box4Text.Hidden = true;
                Tab3Box4TextHost.Hidden = true;
                Tab3Box4EditHost.Hidden = true;
                Tab3Box4TextPort.Hidden = true;
                Tab3Box4EditPort.Hidden = true;
                Tab3Box2Radio.Enabled = true;
                ECCheck.Hidden = true;
                ECCheckLabel.Hidden = true;
                Tab3PdfAtt.Hidden = true;
                Tab3PdfSaveAtt.Hidden = true;
                CheckDefault.Hidden = true;
                Tab3PdfMID.Hidden = true;


                // PST, CSV, mbox and Thunderbird write container files, so per-message naming and
                // save-next-to-source are turned off.
                if (PopupExportType.SelectedItem.Title == ConstantsDll.ExportPst)
                {
                    PopupNameCon.Enabled = false;
                    Tab3Box2Radio.Enabled = false;

                }
                else if (PopupExportType.SelectedItem.Title == ConstantsDll.ExportCsv || PopupExportType.SelectedItem.Title == ConstantsDll.ExportMbox)
                {
                    PopupNameCon.Enabled = false;
                    Tab3Box2Radio.Enabled = false;

                }
                else if (PopupExportType.SelectedItem.Title == ConstantsDll.ExportThunderbird)
                {
                    PopupNameCon.Enabled = false;
                    Tab3Box2Radio.Enabled = false;
                }
                else if (PopupExportType.SelectedItem.Title == ConstantsDll.ThreeEight)
                {
                    // The ThreeEight (IMAP) choice hides the disk destination and naming boxes,
                    // forces the radio off and shows the IMAP fields and the default-folder
                    // option.
                    Tab3Box2.Hidden = true;
                    Tab3Box2DestText.Hidden = true;
                    Tab3Box2DestEdit.Hidden = true;
                    Tab3Box2Radio.Enabled = false;
                    Tab3Box2Radio.State = NSCellStateValue.Off;
                    Tab3Box2DestBrowseButton.Hidden = true;

                    Tab3Box3.Hidden = true;
                    Tab3Box3C2.Hidden = true;
                    Tab3Box3Text.Hidden = true;

                    Tab3Box4.Hidden = false;
                    Tab3Box4Text.Hidden = false;
                    Tab3Box4EditEmail.Hidden = false;
                    Tab3Box4EditPassword.Hidden = false;
                    Tab3Box4TeaxPass.Hidden = false;
                    Tab3Box4TextEmail.Hidden = false;
                    Tab3Box4TextHost.Hidden = false;
                    Tab3Box4EditHost.Hidden = false;
                    Tab3Box4TextPort.Hidden = false;
                    Tab3Box4EditPort.Hidden = false;
                    CheckDefault.Hidden = false;
                }
                else if (PopupExportType.SelectedItem.Title == ConstantsDll.ThreeSeven || PopupExportType.SelectedItem.Title == ConstantsDll.ExportDoc || PopupExportType.SelectedItem.Title == ConstantsDll.ExportTxt)
                {
                    // ThreeSeven, Doc and Txt show the ECCheck option and allow per-message
                    // naming.
                    ECCheck.Hidden = false;
                    ECCheckLabel.Hidden = false;
                    PopupNameCon.Enabled = true;
                }
                else
                {
                    PopupNameCon.Enabled = true;
                }
                if (PopupExportType.SelectedItem.Title == ConstantsDll.ExportThunderbird)
                {
                    // Thunderbird looks up the profile path and uses it as the destination. When
                    // ConstantsDll.PathNotFound comes back, the field is cleared,
                    // ConstantsDll.TBInstallFlag is set and the help is shown.
                    String strTemp = Constants.class1Obj.FindThunderbirdPath();
                    if (strTemp != ConstantsDll.PathNotFound)
                    {
                        strDestFilePathTab3 = strTemp;
                        DestPathField.StringValue = strTemp;
                        Tab3Box2THelp.Hidden = true;
                    }
                    else
                    {
                        ConstantsDll.TBInstallFlag = 1;
                        DestPathField.StringValue = "";
                        Tab3Box2THelp.Hidden = false;
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = ConstantsDll.TAB3_TB_HELP_TEXT
                        }.RunModal();
                    }
                }
                else
                {
                    // Any other type sets the destination back to the Desktop, replacing a path
                    // chosen for an earlier type.
                    Tab3Box2THelp.Hidden = true;
                    strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    DestPathField.StringValue = strDestFilePathTab3;
                }

                // ThreeSeven is the entry that shows the PDF attachment options and the message-ID
                // option.
                if (PopupExportType.SelectedItem.Title == ConstantsDll.ThreeSeven)
                {
                    Tab3PdfAtt.Hidden = false;
                    Tab3PdfAtt.Enabled = true;
                    Tab3PdfSaveAtt.Hidden = false;
                    Tab3PdfSaveAtt.Enabled = true;
                    Tab3PdfMID.Hidden = false;
                }

                // Doc, Txt and Html also show the message-ID option.
                if (PopupExportType.SelectedItem.Title == ConstantsDll.ExportDoc || PopupExportType.SelectedItem.Title == ConstantsDll.ExportTxt || PopupExportType.SelectedItem.Title == ConstantsDll.ExportHtml)
                {
                    Tab3PdfMID.Hidden = false;
                }

                // ConstantsDll.SupportMailto disables naming and the radio like the container
                // types.
                if (PopupExportType.SelectedItem.Title == ConstantsDll.SupportMailto)
                {
                    PopupNameCon.Enabled = false;
                    Tab3Box2Radio.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.PETC.001");
            }
        }

        /// <summary>
        /// While running, the button asks for confirmation and sets StopFlag; after a run it opens
        /// the log file.
        /// </summary>
        partial void StopButtonClick(NSObject sender)
        {
            try
            {
                if (StopButton.Title == ConstantsDll.StopButtonTitle)
                {
                    var AlertBox = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Are you sure, you want to stop ?",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Aborted"
                    };
                    AlertBox.AddButton("Ok");
                    AlertBox.AddButton("Cancel");
                    nint res = AlertBox.RunModal();
                    // "Ok" is the first button (code 1000); the worker notices the flag at its
                    // next check.
                    if (res == 1000)
                    {
                        StopFlag = true;
                    }
                }
                else if (StopButton.Title == "Show Report")
                {
                    // The report is the log file in the Desktop/vendor/product folder created by
                    // initFunc.
                    string explPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    explPath = explPath + ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.Slash + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.Slash + ConstantsDll.SavingLogFile;
                    Process.Start(Constants.strOpener, explPath);
                }
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.T4StopButtonClick func");
            }
        }

        /// <summary>
        /// Opens the support page with Constants.strOpener.
        /// </summary>
        partial void SuportBottonClick(NSObject sender)
        {
            try
            {
                Process.Start(Constants.strOpener, ConstantsDll.SUPPORTURL);
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.SuportBottonClick func");
            }


        }

        /// <summary>
        /// Adds chosen .eml files to inputList and to the Tab 1 table, skipping paths
        /// FindFileInInputList already finds.
        /// </summary>
        partial void Tab1AddFilesClick(NSObject sender)
        {
            try
            {

                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = true;
                dlg.AllowsMultipleSelection = true;
                dlg.CanChooseDirectories = false;
                // The panel offers only files of the ConstantsDll.EmlFileType type.
                dlg.AllowedFileTypes = new string[] { ConstantsDll.EmlFileType };
                if (dlg.RunModal() == 1)
                {
                    var urls = dlg.Urls;
                    var count = 0;
                    foreach (var x in urls)
                    {
                        var path = x.Path;

                        // A file is added to the input list and the table together so their
                        // indices stay equal.
                        if (Constants.class1Obj.FindFileInInputList(path, inputList) == false)
                        {
                            inputList.Add(path);
                            Tab1DataSourceObj.Tab1TableList.Add(new Tab1Table(path));
                        }
                    }
                    if (count == 1)
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = ConstantsDll.CloseToolHelp
                        }.RunModal();
                    }
                    // The table is rebound and reloaded to show the new rows.
                    this.Tab1Table.DataSource = Tab1DataSourceObj;
                    this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                    this.Tab1Table.ReloadData();
                }

            }
            catch (NullReferenceException ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1AddFilesClick01 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
            }
            catch (ArgumentNullException ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1AddFilesClick02 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1AddFilesClick03 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = s
                }.RunModal();
            }

        }

        /// <summary>
        /// Adds chosen folders; each goes into inputList with ConstantsDll.FolderMarker appended,
        /// while the table shows the plain path.
        /// </summary>
        partial void Tab1AddFolderClick(NSObject sender)
        {
            try
            {
                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = false;
                dlg.AllowsMultipleSelection = true;
                dlg.CanChooseDirectories = true;
                if (dlg.RunModal() == 1)
                {
                    foreach (var x in dlg.Urls)
                    {
                        var path = x.Path;
                        var orgpath = path;
                        // The duplicate check is made on the marked path, so a folder added twice
                        // is caught.
                        path = path + ConstantsDll.FolderMarker;
                        if (Constants.class1Obj.FindFileInInputList(path, inputList) == false)
                        {
                            inputList.Add(path);
                            Tab1DataSourceObj.Tab1TableList.Add(new Tab1Table(orgpath));
                        }
                    }
                    this.Tab1Table.DataSource = Tab1DataSourceObj;
                    this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                    this.Tab1Table.ReloadData();
                }
            }

            catch (NullReferenceException ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1AddFolderClick01 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = s,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();
            }
            catch (ArgumentNullException ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1AddFolderClick02 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = s,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1AddFolderClick03 func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = s,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();
            }
        }

        /// <summary>
        /// Empties both the table list and inputList, keeping them in step.
        /// </summary>
        partial void Tab1RemoveAllClick(NSObject sender)
        {
            try
            {
                Tab1DataSourceObj.Tab1TableList.Clear();
                this.Tab1Table.DataSource = Tab1DataSourceObj;
                this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                this.Tab1Table.ReloadData();
                inputList.Clear();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1RemoveAllClick func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = s,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();
            }
        }

        /// <summary>
        /// Removes the selected rows from the table and inputList. Without a selection it only
        /// warns.
        /// </summary>
        partial void Tab1RemoveClick(NSObject sender)
        {
            try
            {
                var indexSet = this.Tab1Table.SelectedRows;
                if (indexSet.Count == 0)
                {
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "You have not selected any files or folders.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    }.RunModal();
                    return;
                }

                // Rows come in ascending order, and each removal shifts later rows up by one, so j
                // is subtracted. For example, selected rows 1 and 3 remove index 1 and then index
                // 2, which was row 3.
                var j = 0;
                foreach (var x in indexSet)
                {
                    var i = (int)x;
                    inputList.RemoveAt(i - j);
                    Tab1DataSourceObj.Tab1TableList.RemoveAt(i - j);
                    j++;
                }
                this.Tab1Table.DataSource = Tab1DataSourceObj;
                this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                this.Tab1Table.ReloadData();
            }
            catch (Exception ex)
            {
                String s = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + s + " in VC.Tab1RemoveClick func");
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = s,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();
            }
        }

        /// <summary>
        /// Asks for confirmation and sets Tab2StopFlag; the scan stops before its next top-level
        /// input.
        /// </summary>
        partial void Tab2StopButtonClick(NSObject sender)
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = "Are you sure, you want to stop ?",
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = "Aborted"
            };

            alert.AddButton("Ok");
            alert.AddButton("Cancel");

            if (alert.RunModal() == 1000)
            {
                Tab2StopFlag = 1;
            }
        }

        /// <summary>
        /// Off sets the destination back to the Desktop with radioFlag 0. On shows the first
        /// selected item's directory (inputListDir[0]) with radioFlag 1, while the worker uses each
        /// entry's own directory.
        /// </summary>
        partial void Tab3Box2RadioClick(NSObject sender)
        {
            if (Tab3Box2Radio.State == NSCellStateValue.Off)
            {
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                DestPathField.StringValue = strDestFilePathTab3;
                radioFlag = 0;
            }
            else
            {
                strDestFilePathTab3 = inputListDir[0];
                DestPathField.StringValue = strDestFilePathTab3;
                radioFlag = 1;
            }
        }
        #endregion
        /// <summary>
        /// Runs after the activation dialog reports success. It re-reads the license the same way
        /// ViewWillAppear does and updates the title, the activation button and the export list.
        /// </summary>
        void ActivateLicenseDone(object s, EventArgs e)
        {
            ActLic.Hidden = true;
            // Any nonzero result forces the product type to ConstantsDll.ThreeFour, as on startup.
            int temp6 = Constants.class1Obj.TwentyOne(ref ConstantsDll.strProdTypeG, ref ConstantsDll.strEmailG, ref ConstantsDll.strLicG);
            if (temp6 != 0)
            {
                ConstantsDll.strProdTypeG = ConstantsDll.ThreeFour;
                strProductType = ConstantsDll.ThreeFour;
            }
            strProductType = ConstantsDll.strProdTypeG;
            // The ThreeFive edition loses the ThreeSeven and ThreeEight export entries; the other
            // branches only change the title and the activation button.
            if (strProductType == ConstantsDll.ThreeFive)
            {
                ActLic.Enabled = false;
                ActLic.Hidden = true;
                SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                PopupExportType.RemoveItem(ConstantsDll.ThreeSeven);
                PopupExportType.RemoveItem(ConstantsDll.ThreeEight);
            }
            else if (strProductType == ConstantsDll.ThreeSix)
            {
                ActLic.Enabled = false;
                ActLic.Hidden = true;
                SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
            }
            else
            {
                ActLic.Enabled = true;
                ActLic.Hidden = false;
                SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
            }
        }
    }
}
