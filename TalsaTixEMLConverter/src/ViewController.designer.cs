using Foundation;

namespace EMLConverter
{
    [Register("ViewController")]
    partial class ViewController
    {
        [Outlet]
        AppKit.NSButton ActLic { get; set; }

        [Outlet]
        AppKit.NSButton BackButton { get; set; }

        [Outlet]
        AppKit.NSButton CheckDefault { get; set; }

        [Outlet]
        AppKit.NSButton CheckPST1 { get; set; }

        [Outlet]
        AppKit.NSButton CheckPst2 { get; set; }

        [Outlet]
        AppKit.NSPopUpButton CheckPST3 { get; set; }

        [Outlet]
        AppKit.NSComboBox ComboExportType { get; set; }

        [Outlet]
        AppKit.NSComboBox ComboNameCon { get; set; }

        [Outlet]
        AppKit.NSTextField DestPathField { get; set; }

        [Outlet]
        AppKit.NSButton ECCheck { get; set; }

        [Outlet]
        AppKit.NSTextField ECCheckLabel { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator FirstProgressBar { get; set; }

        [Outlet]
        AppKit.NSButton NextButton { get; set; }

        [Outlet]
        AppKit.NSPopUpButtonCell PopupCellExportType { get; set; }

        [Outlet]
        AppKit.NSPopUpButton PopupExportType { get; set; }

        [Outlet]
        AppKit.NSPopUpButton PopupNameCon { get; set; }

        [Outlet]
        AppKit.NSTextField ProdNameLabelText1 { get; set; }

        [Outlet]
        AppKit.NSTextField ProdNameLabelText2 { get; set; }

        [Outlet]
        AppKit.NSButton StopButton { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab1AddFiles { get; set; }

        [Outlet]
        AppKit.NSButton Tab1AddFolder { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab1BusyCursor { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Remove { get; set; }

        [Outlet]
        AppKit.NSButton Tab1RemoveAll { get; set; }

        [Outlet]
        AppKit.NSTableView Tab1Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab1TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab2 { get; set; }

        [Outlet]
        AppKit.NSOutlineView Tab2OutlineView { get; set; }

        [Outlet]
        AppKit.NSButton Tab2StopButton { get; set; }

        [Outlet]
        AppKit.NSOutlineView Tab2Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab2TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab2WaitCursor { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2WaitMessage { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2WaitMessage2 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab3 { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Box2DestBrowseButton { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box2DestEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box2DestText { get; set; }

        [Outlet]
        AppKit.NSButtonCell Tab3Box2Radio { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Box2THelp { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box3 { get; set; }

        [Outlet]
        AppKit.NSPopUpButton Tab3Box3C2 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box3Text { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box4 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4EditEmail { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4EditHost { get; set; }

        [Outlet]
        AppKit.NSSecureTextField Tab3Box4EditPassword { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4EditPort { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TeaxPass { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4Text { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TextEmail { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TextHost { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TextPort { get; set; }

        [Outlet]
        AppKit.NSButton Tab3PdfAtt { get; set; }

        [Outlet]
        AppKit.NSButton Tab3PdfMID { get; set; }

        [Outlet]
        AppKit.NSButton Tab3PdfSaveAtt { get; set; }

        [Outlet]
        AppKit.NSButton Tab3SingleVCF { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab4 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FileCount { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FileCountStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FolderCountStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4ItemCountStatusText { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab4ProgressBar { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText2 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText3 { get; set; }

        [Outlet]
        AppKit.NSTableView Tab4Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn2 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn3 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn4 { get; set; }

        [Outlet]
        AppKit.NSTabView TabView { get; set; }

        [Action("BackButtonClick:")]
        partial void BackButtonClick(NSObject sender);

        [Action("BrowseButtonClick:")]
        partial void BrowseButtonClick(NSObject sender);

        [Action("BuyButtonClick:")]
        partial void BuyButtonClick(NSObject sender);

        [Action("ECCheckClick:")]
        partial void ECCheckClick(NSObject sender);

        [Action("HelpButtonClick:")]
        partial void HelpButtonClick(NSObject sender);

        [Action("NextButtonClick:")]
        partial void NextButtonClick(NSObject sender);

        [Action("PopupExportTypeClick:")]
        partial void PopupExportTypeClick(NSObject sender);

        [Action("StopButtonClick:")]
        partial void StopButtonClick(NSObject sender);

        [Action("SuportBottonClick:")]
        partial void SuportBottonClick(NSObject sender);

        [Action("Tab1AddFilesClick:")]
        partial void Tab1AddFilesClick(NSObject sender);

        [Action("Tab1AddFolderClick:")]
        partial void Tab1AddFolderClick(NSObject sender);

        [Action("Tab1RemoveAllClick:")]
        partial void Tab1RemoveAllClick(NSObject sender);

        [Action("Tab1RemoveClick:")]
        partial void Tab1RemoveClick(NSObject sender);

        [Action("Tab2StopButtonClick:")]
        partial void Tab2StopButtonClick(NSObject sender);

        [Action("Tab3Box2RadioClick:")]
        partial void Tab3Box2RadioClick(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (ActLic != null)
            {
                ActLic.Dispose();
                ActLic = null;
            }

            if (BackButton != null)
            {
                BackButton.Dispose();
                BackButton = null;
            }

            if (CheckDefault != null)
            {
                CheckDefault.Dispose();
                CheckDefault = null;
            }

            if (CheckPST1 != null)
            {
                CheckPST1.Dispose();
                CheckPST1 = null;
            }

            if (CheckPst2 != null)
            {
                CheckPst2.Dispose();
                CheckPst2 = null;
            }

            if (CheckPST3 != null)
            {
                CheckPST3.Dispose();
                CheckPST3 = null;
            }

            if (ComboExportType != null)
            {
                ComboExportType.Dispose();
                ComboExportType = null;
            }

            if (ComboNameCon != null)
            {
                ComboNameCon.Dispose();
                ComboNameCon = null;
            }

            if (DestPathField != null)
            {
                DestPathField.Dispose();
                DestPathField = null;
            }

            if (ECCheck != null)
            {
                ECCheck.Dispose();
                ECCheck = null;
            }

            if (ECCheckLabel != null)
            {
                ECCheckLabel.Dispose();
                ECCheckLabel = null;
            }

            if (FirstProgressBar != null)
            {
                FirstProgressBar.Dispose();
                FirstProgressBar = null;
            }

            if (NextButton != null)
            {
                NextButton.Dispose();
                NextButton = null;
            }

            if (PopupCellExportType != null)
            {
                PopupCellExportType.Dispose();
                PopupCellExportType = null;
            }

            if (PopupExportType != null)
            {
                PopupExportType.Dispose();
                PopupExportType = null;
            }

            if (PopupNameCon != null)
            {
                PopupNameCon.Dispose();
                PopupNameCon = null;
            }

            if (ProdNameLabelText1 != null)
            {
                ProdNameLabelText1.Dispose();
                ProdNameLabelText1 = null;
            }

            if (ProdNameLabelText2 != null)
            {
                ProdNameLabelText2.Dispose();
                ProdNameLabelText2 = null;
            }

            if (StopButton != null)
            {
                StopButton.Dispose();
                StopButton = null;
            }

            if (Tab1 != null)
            {
                Tab1.Dispose();
                Tab1 = null;
            }

            if (Tab1AddFiles != null)
            {
                Tab1AddFiles.Dispose();
                Tab1AddFiles = null;
            }

            if (Tab1AddFolder != null)
            {
                Tab1AddFolder.Dispose();
                Tab1AddFolder = null;
            }

            if (Tab1BusyCursor != null)
            {
                Tab1BusyCursor.Dispose();
                Tab1BusyCursor = null;
            }

            if (Tab1Remove != null)
            {
                Tab1Remove.Dispose();
                Tab1Remove = null;
            }

            if (Tab1RemoveAll != null)
            {
                Tab1RemoveAll.Dispose();
                Tab1RemoveAll = null;
            }

            if (Tab1Table != null)
            {
                Tab1Table.Dispose();
                Tab1Table = null;
            }

            if (Tab1TableColumn1 != null)
            {
                Tab1TableColumn1.Dispose();
                Tab1TableColumn1 = null;
            }

            if (Tab2 != null)
            {
                Tab2.Dispose();
                Tab2 = null;
            }

            if (Tab2OutlineView != null)
            {
                Tab2OutlineView.Dispose();
                Tab2OutlineView = null;
            }

            if (Tab2StopButton != null)
            {
                Tab2StopButton.Dispose();
                Tab2StopButton = null;
            }

            if (Tab2Table != null)
            {
                Tab2Table.Dispose();
                Tab2Table = null;
            }

            if (Tab2TableColumn1 != null)
            {
                Tab2TableColumn1.Dispose();
                Tab2TableColumn1 = null;
            }

            if (Tab2WaitCursor != null)
            {
                Tab2WaitCursor.Dispose();
                Tab2WaitCursor = null;
            }

            if (Tab2WaitMessage != null)
            {
                Tab2WaitMessage.Dispose();
                Tab2WaitMessage = null;
            }

            if (Tab2WaitMessage2 != null)
            {
                Tab2WaitMessage2.Dispose();
                Tab2WaitMessage2 = null;
            }

            if (Tab3 != null)
            {
                Tab3.Dispose();
                Tab3 = null;
            }

            if (Tab3Box2 != null)
            {
                Tab3Box2.Dispose();
                Tab3Box2 = null;
            }

            if (Tab3Box2DestBrowseButton != null)
            {
                Tab3Box2DestBrowseButton.Dispose();
                Tab3Box2DestBrowseButton = null;
            }

            if (Tab3Box2DestEdit != null)
            {
                Tab3Box2DestEdit.Dispose();
                Tab3Box2DestEdit = null;
            }

            if (Tab3Box2DestText != null)
            {
                Tab3Box2DestText.Dispose();
                Tab3Box2DestText = null;
            }

            if (Tab3Box2Radio != null)
            {
                Tab3Box2Radio.Dispose();
                Tab3Box2Radio = null;
            }

            if (Tab3Box2THelp != null)
            {
                Tab3Box2THelp.Dispose();
                Tab3Box2THelp = null;
            }

            if (Tab3Box3 != null)
            {
                Tab3Box3.Dispose();
                Tab3Box3 = null;
            }

            if (Tab3Box3C2 != null)
            {
                Tab3Box3C2.Dispose();
                Tab3Box3C2 = null;
            }

            if (Tab3Box3Text != null)
            {
                Tab3Box3Text.Dispose();
                Tab3Box3Text = null;
            }

            if (Tab3Box4 != null)
            {
                Tab3Box4.Dispose();
                Tab3Box4 = null;
            }

            if (Tab3Box4EditEmail != null)
            {
                Tab3Box4EditEmail.Dispose();
                Tab3Box4EditEmail = null;
            }

            if (Tab3Box4EditHost != null)
            {
                Tab3Box4EditHost.Dispose();
                Tab3Box4EditHost = null;
            }

            if (Tab3Box4EditPassword != null)
            {
                Tab3Box4EditPassword.Dispose();
                Tab3Box4EditPassword = null;
            }

            if (Tab3Box4EditPort != null)
            {
                Tab3Box4EditPort.Dispose();
                Tab3Box4EditPort = null;
            }

            if (Tab3Box4TeaxPass != null)
            {
                Tab3Box4TeaxPass.Dispose();
                Tab3Box4TeaxPass = null;
            }

            if (Tab3Box4Text != null)
            {
                Tab3Box4Text.Dispose();
                Tab3Box4Text = null;
            }

            if (Tab3Box4TextEmail != null)
            {
                Tab3Box4TextEmail.Dispose();
                Tab3Box4TextEmail = null;
            }

            if (Tab3Box4TextHost != null)
            {
                Tab3Box4TextHost.Dispose();
                Tab3Box4TextHost = null;
            }

            if (Tab3Box4TextPort != null)
            {
                Tab3Box4TextPort.Dispose();
                Tab3Box4TextPort = null;
            }

            if (Tab3PdfAtt != null)
            {
                Tab3PdfAtt.Dispose();
                Tab3PdfAtt = null;
            }

            if (Tab3PdfSaveAtt != null)
            {
                Tab3PdfSaveAtt.Dispose();
                Tab3PdfSaveAtt = null;
            }

            if (Tab3SingleVCF != null)
            {
                Tab3SingleVCF.Dispose();
                Tab3SingleVCF = null;
            }

            if (Tab4 != null)
            {
                Tab4.Dispose();
                Tab4 = null;
            }

            if (Tab4FileCount != null)
            {
                Tab4FileCount.Dispose();
                Tab4FileCount = null;
            }

            if (Tab4FileCountStatusText != null)
            {
                Tab4FileCountStatusText.Dispose();
                Tab4FileCountStatusText = null;
            }

            if (Tab4FolderCountStatusText != null)
            {
                Tab4FolderCountStatusText.Dispose();
                Tab4FolderCountStatusText = null;
            }

            if (Tab4ItemCountStatusText != null)
            {
                Tab4ItemCountStatusText.Dispose();
                Tab4ItemCountStatusText = null;
            }

            if (Tab4ProgressBar != null)
            {
                Tab4ProgressBar.Dispose();
                Tab4ProgressBar = null;
            }

            if (Tab4StatusText != null)
            {
                Tab4StatusText.Dispose();
                Tab4StatusText = null;
            }

            if (Tab4StatusText2 != null)
            {
                Tab4StatusText2.Dispose();
                Tab4StatusText2 = null;
            }

            if (Tab4StatusText3 != null)
            {
                Tab4StatusText3.Dispose();
                Tab4StatusText3 = null;
            }

            if (Tab4Table != null)
            {
                Tab4Table.Dispose();
                Tab4Table = null;
            }

            if (Tab4TableColumn1 != null)
            {
                Tab4TableColumn1.Dispose();
                Tab4TableColumn1 = null;
            }

            if (Tab4TableColumn2 != null)
            {
                Tab4TableColumn2.Dispose();
                Tab4TableColumn2 = null;
            }

            if (Tab4TableColumn3 != null)
            {
                Tab4TableColumn3.Dispose();
                Tab4TableColumn3 = null;
            }

            if (Tab4TableColumn4 != null)
            {
                Tab4TableColumn4.Dispose();
                Tab4TableColumn4 = null;
            }

            if (TabView != null)
            {
                TabView.Dispose();
                TabView = null;
            }

            if (Tab3PdfMID != null)
            {
                Tab3PdfMID.Dispose();
                Tab3PdfMID = null;
            }
        }
    }
}
