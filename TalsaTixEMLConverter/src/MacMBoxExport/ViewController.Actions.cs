/*
 * Handles the buttons and popup of a four-tab export wizard: tab one collects EML/EMLX files and
 * folders, tab two shows a selection tree, tab three picks an export type and destination, and tab
 * four shows progress. NextButtonClick moves the wizard forward one tab per click, depending on
 * which tab is selected, and hands the slow steps to BackgroundWorker threads. The tab-one
 * handlers keep inputList and Tab1DataSourceObj.Tab1TableList aligned index for index, and row
 * removal depends on that. The stop handlers only set flags after a confirmation alert. Failures
 * go to Log.WriteErrorLog, and most handlers also show the exception text in a warning alert.
 */
using System;
using System.IO;
using System.ComponentModel;
using Aspose.Email;
using System.Net.Mail;
using System.Diagnostics;

using Foundation;
using AppKit;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Three separate try blocks each test the selected tab in turn. The tab-one and tab-two
		/// branches return after switching tabs, so a single click never runs two steps. Without
		/// those returns, a click on tab one would select tab two and then fall into the tab-two
		/// check on the same click.
		/// </summary>
		[Action("NextButtonClick:")]
		private void NextButtonClick(NSObject sender)
		{			
			try
			{
				if (TabView.Selected == Tab1)
				{
					// The table list counts the entries added through the Add Files and Add Folder
					// buttons, so an empty table blocks the wizard here.
					if(this.Tab1DataSourceObj.Tab1TableList.Count == 0)
					{
						NSAlert alert = new NSAlert () {
							AlertStyle = NSAlertStyle.Warning,                            
							MessageText = "You have not selected any files or folders.",
							Icon = NSImage.ImageNamed(NSImageName.Caution)
						};
						alert.RunModal();
						return;
					}
					else
					{
						// Next is disabled and the busy cursor is shown before the worker starts.
						// Next stays disabled on tab two until other code re-enables it.
						NextButton.Enabled = false;
						Tab2WaitCursor.Hidden = false;
						Tab2ShowBusyCursor();

						NSTabViewItem tabView = TabView.Item (1);
						TabView.Select(tabView);
						BackButton.Enabled = true;
						BackButton.Hidden = false;
						StopButton.Enabled = true;
						// Stop is enabled but kept hidden on tab two.
						StopButton.Hidden = true;
						NextButton.Enabled = false;
						NextButton.Hidden = false;
						NextButton.Title = "Next";
                        // bkThreadTab1Next_DoWork runs on a thread-pool thread, so this handler
                        // returns right away and the UI stays responsive while tab two is
                        // prepared.
                        var bkThreadTab1Next=new BackgroundWorker();
                        bkThreadTab1Next.DoWork += new DoWorkEventHandler(bkThreadTab1Next_DoWork);
                        bkThreadTab1Next.RunWorkerAsync();
						// Tab2 is now the selected tab, so returning here keeps the tab-two block
						// below from acting on this same click.
						return;
					}
				}
            }
            catch (Exception err)
            {
                // On failure, the busy cursor is stopped and Next is re-enabled so the user can
                // try again from tab one.
                Tab2StopBusyCursor();
                NextButton.Enabled = true;
                string localerr = String.Format("{0} exception caught", err);
                Log.WriteErrorLog(" " + localerr + " in VC.NextButtonClick01 func");

                NSAlert alert = new NSAlert() {
                            AlertStyle = NSAlertStyle.Warning,                            
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = localerr
                       };
                        alert.RunModal();
                return;
			}
			try
			{
				if (TabView.Selected == Tab2)
				{
					// These four lists are cleared before GetSelectedItems(nodeTree) runs. Coming
					// back to tab two with Back therefore rebuilds the selection instead of adding
					// to the old one.
					inputListFin.Clear();
					inputListFinRoot.Clear();
					inputListDir.Clear();
					TotFilesPerFolderCountList.Clear();
					
					GetSelectedItems(nodeTree);
					// inputListFin is checked after the tree walk, so whatever is ticked in the
					// tree decides whether the wizard goes on to tab three.
					if (inputListFin.Count <= 0)
					{
						NSAlert alert = new NSAlert () {
							AlertStyle = NSAlertStyle.Warning,
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							MessageText = "You have not selected any files or folders."
						};
						alert.RunModal();
						return;
					}
					else
					{	
						NSTabViewItem tabView = TabView.Item (2);
						TabView.Select(tabView);
						BackButton.Enabled = true;
						BackButton.Hidden = false;
						StopButton.Hidden = true;
						NextButton.Enabled = true;
						NextButton.Hidden = false;
						// On tab three the Next button starts the export, so its title changes to
						// "Export".
						NextButton.Title = "Export";
						return;
					}
				}
			}
			catch (Exception err)
			{                
				string localerr = String.Format("{0} exception caught", err);
                Log.WriteErrorLog(" " +  localerr + " in VC.NextButtonClick02 func");              
                
				NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,                    
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = localerr
				};
				alert.RunModal();
				return;
			}
			try
			{
				if (TabView.Selected == Tab3)
				{
					// The tab-four result table is emptied and rebound each time an export starts,
					// so rows from an earlier run do not remain.
					Tab4DataSourceObj.Tab4TableList.Clear();
					this.Tab4Table.DataSource = Tab4DataSourceObj;
					this.Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
					this.Tab4Table.ReloadData();
					
					// For IMAP the fields are checked in the order email, password, host, port,
					// and only the first empty one is reported. The length test is done before
					// Trim, so a field holding only spaces passes the check and is stored as an
					// empty string.
					if(PopupExportType.SelectedItem.Title == "IMAP")
					{
						if(Tab3Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert () {
								AlertStyle = NSAlertStyle.Warning,                        
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "You have not entered IMAP email address."
							};
							alert.RunModal();
							return;
						}
						else if(Tab3Box4EditPassword.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert () {
								AlertStyle = NSAlertStyle.Warning,                        
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "You have not entered IMAP password."
							};
							alert.RunModal();
							return;
						}
						else if(Tab3Box4EditHost.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert () {
								AlertStyle = NSAlertStyle.Warning,                        
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "You have not entered IMAP host."
							};
							alert.RunModal();
							return;
						}
						else if(Tab3Box4EditPort.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert () {
								AlertStyle = NSAlertStyle.Warning,                        
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "You have not entered IMAP port."
							};
							alert.RunModal();
							return;
						}
						else
						{
							IMAPEmail = Tab3Box4EditEmail.StringValue.Trim();
							IMAPPass = Tab3Box4EditPassword.StringValue.Trim();
							IMAPHost = Tab3Box4EditHost.StringValue.Trim();
							IMAPPort = Tab3Box4EditPort.StringValue.Trim();
						}
					}
					else if(this.DestPathField.StringValue.Length == 0)
					{
						NSAlert alert = new NSAlert () {
							AlertStyle = NSAlertStyle.Warning,                        
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							MessageText = "You have not selected destination path."
						};
						alert.RunModal();
						return;
					}

					NSTabViewItem tabView = TabView.Item (3);
					TabView.Select(tabView);
					FirstProgressBar.Hidden = false;
					FirstProgressBar.StartAnimation(this);				
					BackButton.Enabled = false;
					BackButton.Hidden = false;
					StopButton.Hidden = false;
					StopButton.Enabled = true;
					NextButton.Enabled = false;
					NextButton.Hidden = true;					
					Tab4ProgressBar.DoubleValue = 0;
					Tab4FileCount.DoubleValue = 0;
					Tab4StatusText.StringValue = "";
				
					Progress = 0;
					IntermediateProgress = 0;
					// This is integer division of 100 by the number of selected items, for example
					// 3 items give 33 and 200 items give 0. The count is at least 1 here because
					// the tab-two step refused an empty selection.
					ProgressValue = (100/(inputListFin.Count));
					GetSelectedExportType();
					SelectedNamingCon = (int)PopupNameCon.IndexOfSelectedItem;
					StopFlag = false;
					
					// The subfolder name is the sixteenth entry returned by
					// DateTime.GetDateTimeFormats() for the current culture, so its exact text
					// depends on the system culture.
					DateTime dt = DateTime.Now;
					var str = dt.GetDateTimeFormats ();
					var str1 = str [15];
				
					// The radio is enabled only for the export types that PopupExportTypeClick
					// does not restrict. When it is off, output goes into a timestamped subfolder
					// of the chosen path (radioFlag 0). When it is on, output goes to the chosen
					// path itself (radioFlag 1).
					if(Tab3Box2Radio.Enabled)
					{
						if (Tab3Box2Radio.State == NSCellStateValue.Off)
						{
							strDestFilePath = strDestFilePathTab3 + "/" + str1;
							radioFlag = 0; // for saving in same path
						}
						else
						{
							strDestFilePath = strDestFilePathTab3;
							radioFlag = 1; // to distinguish different path
						}
					}
					else
					{
						radioFlag = 0; // for saving in same path
						// When the radio is disabled, PST, MBOX and CSV still get a timestamped
						// subfolder, while Thunderbird and IMAP use the tab-three path unchanged.
						if((PopupExportType.SelectedItem.Title == "PST") || (PopupExportType.SelectedItem.Title == "MBOX") || (PopupExportType.SelectedItem.Title == "CSV"))
						{							
							strDestFilePath = strDestFilePathTab3 + "/" + str1;
						}
						else
						{
							strDestFilePath = strDestFilePathTab3;
						}
					}
					
					// IMAP and Thunderbird do not create a local folder. For the other types, if
					// creation fails the path falls back to the plain tab-three path and the
					// export still starts.
					if((PopupExportType.SelectedItem.Title != "IMAP") && (PopupExportType.SelectedItem.Title != "Thunderbird"))
					{
						try
						{
							Directory.CreateDirectory(strDestFilePath);
						}
						catch(Exception err)
						{
							string localerr = String.Format("{0} exception caught", err);
							Log.WriteErrorLog(" " + localerr + " in VC.NextButtonClick03 func");
							strDestFilePath = strDestFilePathTab3;
						}
					}
					strDestFilePathForDisplay = strDestFilePath;
					
					// The controls are locked (Back disabled, Next hidden, Stop shown) before the
					// export worker starts, so the wizard cannot be moved while the export runs.
					HideXButton();
					
                    // bkThreadTab4Next_DoWork runs the export off the UI thread, using the fields
                    // set above: the destination path, radioFlag, the naming choice and the
                    // progress counters.
                    var bkThreadTab4Next=new BackgroundWorker();
                    bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
					bkThreadTab4Next.RunWorkerAsync();            
				}
            }
            catch (Exception err)
            {           
                // The progress bar shown at the start of this branch is hidden again if setup
                // throws.
                HideFirstProgressBar();
				string localerr = String.Format("{0} exception caught", err);
                Log.WriteErrorLog(" " +  localerr + " in VC.NextButtonClick04 func");            
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,                    
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = localerr
				};
				alert.RunModal();
			}
		}
		
		/// <summary>
		/// Every tab-three control is first reset to a default layout (destination visible, IMAP
		/// fields and the ECCheck option hidden, radio enabled). The branches below then change
		/// only what differs for the chosen type, so switching between types never leaves controls
		/// from the previous choice visible.
		/// </summary>
		[Action("PopupExportTypeClick:")]
		private void PopupExportTypeClick(NSObject sender)
		{
			try
			{
				Tab3Box2.Hidden = false;
				Tab3Box2DestText.Hidden =false;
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
				
				// PST, CSV, MBOX and Thunderbird turn off both the naming-convention popup and the
				// radio. This is why NextButtonClick takes its radio-disabled path for these
				// types.
				if(PopupExportType.SelectedItem.Title == "PST" )
				{
					PopupNameCon.Enabled = false;
					Tab3Box2Radio.Enabled = false;
				}
				else if(PopupExportType.SelectedItem.Title == "CSV" || PopupExportType.SelectedItem.Title == "MBOX" )
				{
					PopupNameCon.Enabled = false;
					Tab3Box2Radio.Enabled = false;
				}
				else if(PopupExportType.SelectedItem.Title == "Thunderbird")
				{
					PopupNameCon.Enabled = false;
					Tab3Box2Radio.Enabled = false;
				}
				else if(PopupExportType.SelectedItem.Title == "IMAP")
				{
					// IMAP hides the destination and option boxes and shows the credential fields.
					// The radio is also forced Off so that an earlier On state cannot carry into
					// the export.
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
				}
				else if(PopupExportType.SelectedItem.Title == "PDF" || PopupExportType.SelectedItem.Title == "DOC" || PopupExportType.SelectedItem.Title == "TXT")
				{
					// Only PDF, DOC and TXT show the ECCheck option. These three and every
					// unlisted type keep the naming-convention popup enabled.
					ECCheck.Hidden = false;
					ECCheckLabel.Hidden = false;
					PopupNameCon.Enabled = true;
				}
				else
				{
					PopupNameCon.Enabled = true;
				}
				
				
				if (PopupExportType.SelectedItem.Title == "Thunderbird")
				{
					// FindThunderbirdPath returns the string "Not Found" when nothing is found. In
					// that case TBInstallFlag is set, the path is cleared and the help text is
					// shown. Because the path is cleared, NextButtonClick then refuses to continue
					// until a destination is chosen.
					string FoundPath = FindThunderbirdPath();
					if(FoundPath != "Not Found")
					{
						strDestFilePathTab3 = FoundPath;
						
						DestPathField.StringValue = FoundPath;
						Tab3Box2THelp.Hidden = true;
					}
					else
					{
						TBInstallFlag = 1;
						DestPathField.StringValue = "";
						Tab3Box2THelp.Hidden = false;
						NSAlert alert = new NSAlert () {
							AlertStyle = NSAlertStyle.Warning,                            
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							MessageText = Constants.TAB3_TB_HELP_TEXT
						};
						alert.RunModal();
					}
				}
				else
				{
					Tab3Box2THelp.Hidden = true;
					// Every type other than Thunderbird resets the destination to the Desktop, so
					// changing the type discards any folder browsed earlier.
					strDestFilePathTab3 = Environment.GetFolderPath (Environment.SpecialFolder.Desktop);
					DestPathField.StringValue = strDestFilePathTab3;
				}
			}
			catch(Exception err)
			{
				string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in PopupExportTypeClick func");
			}
		}

	
		/// <summary>
		/// The Stop button has two roles, chosen by its current title: "Stop" asks to abort, and
		/// "Show Report" opens the saving log.
		/// </summary>
		[Action("StopButtonClick:")]
		private void StopButtonClick(NSObject sender)
		{			
			try
			{
				if(StopButton.Title == "Stop")
				{				
					NSAlert alert = new NSAlert () {
						AlertStyle = NSAlertStyle.Informational, 
						InformativeText = "Are you sure, you want to stop ?",										
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Aborted"
					};
					alert.AddButton("Ok");
					alert.AddButton("Cancel");					
					// RunModal returns 1000 for the first added button, "Ok". The handler only
					// sets StopFlag, and it is the export work that must notice the flag and stop.
					if (alert.RunModal() == 1000)
					{
						StopFlag = true;                            
					}
				}
				else if(StopButton.Title == "Show Report")
				{
                    // Process.Start opens the log file at
                    // Desktop/TalsaTix/<PRODUCTNAMEDIR>/SavingLog.txt with its default
                    // application.
                    Process.Start(Environment.GetFolderPath (Environment.SpecialFolder.Desktop) + "/TalsaTix/"+Constants.PRODUCTNAMEDIR+"/SavingLog.txt");
                }
			}
			catch (Exception err)
			{
				string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.T4StopButtonClick func");
			}
            
        }


        [Action("SuportBottonClick:")]
		private void SuportBottonClick(NSObject sender)
		{
            try
            {
                // Opens Constants.SUPPORTURL through Process.Start. A failure is only logged, with
                // no alert shown.
                Process.Start(Constants.SUPPORTURL);
            }
            catch (Exception err)
            {
                string localerr = String.Format("{0} exception caught", err);
                Log.WriteErrorLog(" " + localerr + " in VC.SuportBottonClick func");
            }
        }
                
		/// <summary>
		/// The panel allows several .eml/.emlx files at once. RunModal returns 1 when the user
		/// confirms. Paths already in inputList are skipped, and each new path is added to
		/// inputList and to the table list at the same position.
		/// </summary>
		[Action("Tab1AddFilesClick:")]
		private void Tab1AddFilesClick(NSObject sender)
		{
			try
			{
				// Create and Configure the Panel
				NSOpenPanel picker = NSOpenPanel.OpenPanel;
				picker.CanChooseFiles = true;
				picker.AllowsMultipleSelection = true;
				picker.CanChooseDirectories = false;
				picker.AllowedFileTypes = new string[]{"eml","emlx"};
				
				if(picker.RunModal() == 1)
				{
					NSUrl[] urls = picker.Urls;
					foreach (NSUrl nsu in urls)
					{
						string FileName = nsu.Path;
					if(!FindFileInInputList(FileName))
					{
						inputList.Add(FileName);
						Tab1DataSourceObj.Tab1TableList.Add(new Tab1Table(FileName));
					}
													
					}				
					// The data source and a new delegate are reassigned before ReloadData so the
					// table reflects the updated list.
					this.Tab1Table.DataSource = Tab1DataSourceObj;
					this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
					this.Tab1Table.ReloadData();
				}
			}
            catch (NullReferenceException err)
            {
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1AddFilesClick01 func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,                    
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = localerr
				};
				alert.RunModal();
            }
			catch (ArgumentNullException err)
			{
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1AddFilesClick02 func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,                    
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = localerr
				};
				alert.RunModal();
			}
			catch (Exception err)
			{
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1AddFilesClick03 func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,                    
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = localerr
				};
				alert.RunModal();
			}
		}
		
		/// <summary>
		/// Folders are stored in inputList with a "_D" suffix, while the table shows the plain
		/// path. The duplicate check uses the suffixed name, so re-adding the same folder is
		/// skipped, and a folder never matches a file entry with the same path.
		/// </summary>
		[Action("Tab1AddFolderClick:")]
		private void Tab1AddFolderClick(NSObject sender)
		{
			try
			{
				// Create and Configure the Panel
				NSOpenPanel picker = NSOpenPanel.OpenPanel;
				picker.CanChooseFiles = false;
				picker.AllowsMultipleSelection = true;
				picker.CanChooseDirectories = true;
				
				if(picker.RunModal() == 1)
				{
					NSUrl[] urls = picker.Urls;
					foreach (NSUrl nsu in urls)
					{
						string DirName= nsu.Path;
						if(!FindFileInInputList(DirName+"_D"))
						{
							string DisplDirName = DirName;
							DirName = DirName + "_D";
							inputList.Add(DirName);
							Tab1DataSourceObj.Tab1TableList.Add(new Tab1Table(DisplDirName));							
						}
					}
					this.Tab1Table.DataSource = Tab1DataSourceObj;
					this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
					this.Tab1Table.ReloadData();
				}
			}
            catch (NullReferenceException err)
            {
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1AddFolderClick01 func");
               NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					MessageText = localerr,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
            }
			catch (ArgumentNullException err)
			{
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1AddFolderClick02 func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					MessageText = localerr,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
			}
			catch (Exception err)
			{
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1AddFolderClick03 func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					MessageText = localerr,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
			}
		}
		
		[Action("Tab1RemoveAllClick:")]
		private void Tab1RemoveAllClick(NSObject sender)
		{
			try
			{
				// Both the table list and inputList are cleared, which keeps them aligned at zero
				// entries.
				Tab1DataSourceObj.Tab1TableList.Clear();						
				this.Tab1Table.DataSource = Tab1DataSourceObj;
				this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
				this.Tab1Table.ReloadData();
				inputList.Clear();
			}
			catch (Exception err)
			{
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1RemoveAllClick func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					MessageText = localerr,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
			}
		}		
		
		[Action("Tab1RemoveClick:")]
		private void Tab1RemoveClick(NSObject sender)
		{
			try
			{
				
				NSIndexSet myIndexSet = Tab1Table.SelectedRows;
				
				if(myIndexSet.Count == 0)
				{
					NSAlert alert = new NSAlert () {
						AlertStyle = NSAlertStyle.Warning,                    
						MessageText = "You have not selected any files or folders.",
						Icon = NSImage.ImageNamed(NSImageName.Caution)
					};
					alert.RunModal();
				}
				else
				{
					// NSIndexSet yields the selected rows in ascending order, and each removal
					// shifts later rows down by one, so i is subtracted. For example, with rows 2
					// and 5 selected, row 2 is removed first and the old row 5 is then at 5 - 1 =
					// 4. This works only because inputList and the table list share indexes.
					int i = 0;
					foreach (var val in myIndexSet) 
					{
						inputList.RemoveAt((int)val - i);
						Tab1DataSourceObj.Tab1TableList.RemoveAt((int)val - i);
						i++;
					}					
					this.Tab1Table.DataSource = Tab1DataSourceObj;
					this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
					this.Tab1Table.ReloadData();
				}
			}
			catch (Exception err)
			{
                string localerr = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + localerr + " in VC.Tab1RemoveClick func");
                NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					MessageText = localerr,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
			}
		}
		

		[Action("Tab2StopButtonClick:")]
		private void Tab2StopButtonClick(NSObject sender)
		{			
			// On Ok (return value 1000) Tab2StopFlag is set to 1, which only requests that the
			// tab-two work stop. No try block surrounds this handler.
			NSAlert alert = new NSAlert () {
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
		/// Off puts the destination on the Desktop with radioFlag 0. On takes the first entry of
		/// inputListDir, so it needs tab two to have put at least one directory there. No try block
		/// surrounds this handler.
		/// </summary>
		[Action("Tab3Box2RadioClick:")]
		private void Tab3Box2RadioClick(NSObject sender)
		{
			if (Tab3Box2Radio.State == NSCellStateValue.Off)
			{
				strDestFilePathTab3 = Environment.GetFolderPath (Environment.SpecialFolder.Desktop);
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
	}
}
