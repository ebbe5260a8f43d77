/*
 * Runs one export job on a worker thread. It reads the .eml and .emlx files named in inputListFin
 * and writes each message to the output chosen by iExportType: a PST store; per-message EML, EMLX,
 * MSG, MHT, HTML, DOC, TXT or PDF files; CSV rows; mbox files; a tree of mbox files with .sbd
 * folders; or an IMAP mailbox. Shared controller fields carry the job's inputs (input lists,
 * destination path, flags) and its progress counters, and every UI change is posted to the main
 * thread with BeginInvokeOnMainThread. Destination setup runs once before the loop. Then each
 * input entry gets its own folder or file, and each message in it is loaded with Aspose.Email and
 * handed to the branch for the export type. Almost every step catches and logs its own exceptions,
 * so one bad message or folder does not end the run.
 */
using System;
using System.IO;
using System.ComponentModel;
using Foundation;
using AppKit;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using SaveOptions = Aspose.Email.SaveOptions;
using HtmlLoadOptions = Aspose.Words.HtmlLoadOptions;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		#region background

		/// <summary>
		/// Has the DoWorkEventArgs signature of a background-worker handler, so it runs off the
		/// main thread and returns nothing. Results reach the rest of the app only through shared
		/// fields, the log and callbacks queued on the main thread. Before it starts, inputListFin,
		/// inputListFinRoot, inputListDir and TotFilesPerFolderCountList must be filled; all four
		/// are read in parallel through the same index, iCurInputListFin.
		/// </summary>
		private void bkThreadTab4Next_DoWork(object sender, DoWorkEventArgs eArgs)
		{
			// The start banner is written inside its own try, so a logging failure cannot stop the
			// export that follows.
			try
			{
				Log.WriteLog("\n\n");
				Log.WriteLog("----------------------------------------------");
				Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
				Log.WriteLog("----------------------------------------------");
				Log.WriteLog("\n");
			}
			catch (Exception eX)
			{
				string strX = string.Format("{0} exception caught", eX);
				Log.WriteErrorLog(" " + strX + " in VC.Thread01");
			}

			try
			{
				// The same number that is logged here selects every branch below: 0 PST, 1 EML, 2
				// EMLX, 3 MSG, 4 HTML, 5 MHT, 6 CSV, 7 PDF, 8 one mbox per input, 9 mbox tree with
				// .sbd folders, 10 IMAP, 11 DOC, 12 TXT.
				string strExportType = GetExportTypeString(iExportType);
				Log.WriteLog("Saving Type : " + strExportType);
				Log.WriteLog("\n");

				// Called before any destination is created or any counter below is reset.
				ThreadInitialization();

				DateTime dateTime = DateTime.Now;
				// GetDateTimeFormats returns the current time in all standard formats of the
				// current culture. Entry 15 of that array becomes the name stem for the PST file,
				// the IMAP root folder and the mbox tree, so the exact name depends on the
				// machine's culture settings.
				string[] nameObjects = dateTime.GetDateTimeFormats();

				// These stay null unless iExportType is 0. folderInfo is the PST folder that
				// messages are currently added to, and it moves through the folder tree for each
				// input.
				Aspose.Email.Storage.Pst.FolderInfo rootFolderInfo = null;
				Aspose.Email.Storage.Pst.FolderInfo folderInfo = null;
				PersonalStorage personalStorage = null;

				// PST setup. One store is created for the whole run inside strDestFilePath, and
				// every input is written into it.
				if (iExportType == 0)
				{
					string strPSTFileName = nameObjects[15];
					string strPSTPath = strDestFilePath + "/" + strPSTFileName + "_TalsaTix.pst";

					// Keeps earlier exports intact. If the base name exists it tries _1, then _2,
					// and so on; with the base name and _1 already present, the new file gets _2.
					int iFileNameVer = 1;
					while (File.Exists(strPSTPath))
					{
						strPSTPath = strDestFilePath + "/" + strPSTFileName + "_TalsaTix_" + iFileNameVer + ".pst";
						++iFileNameVer;
					}

					try
					{
						// Creates a Unicode PST and renames its store to the name stem. Any
						// failure here ends the run, because no later PST step can work without
						// the store.
						personalStorage = PersonalStorage.Create(strPSTPath, FileFormatVersion.Unicode);
						rootFolderInfo = personalStorage.RootFolder;
						folderInfo = rootFolderInfo;
						personalStorage.Store.ChangeDisplayName(strPSTFileName + "_TalsaTix");
					}
					catch (Exception eX)
					{
						string strX = string.Format("{0} exception caught", eX);
						Log.WriteErrorLog(" " + strX + " in VC.Thread02");
						// UI calls are posted to the main thread because this method runs on the
						// worker thread.
						BeginInvokeOnMainThread(delegate { OnExportCompleteInCaseOfError(); });
						return;
					}
				}

				// IMAP setup. It connects only when there is at least one input, then creates a
				// root folder on the server whose name replaces strDestFilePath for the rest of
				// the run.
				if (iExportType == 10)
				{
					try
					{
						if (inputListFin.Count > 0)
						{
							int iportnum = 993;
							// The port comes from the IMAPPort text, so the initial 993 is always
							// overwritten. A non-numeric value throws here and is handled by the
							// outer catch like any other connection failure.
							iportnum = Int32.Parse(IMAPPort);
							try
							{
								// The client is built from host, port and credentials.
								// SecurityOptions.Auto leaves the choice of connection security to
								// the library, and a failure in this block is handled right below.
								imapClient = new ImapClient(IMAPHost, iportnum, IMAPEmail, IMAPPass);
								imapClient.Timeout = 40000;
								imapClient.SecurityOptions = SecurityOptions.Auto;
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread0201");

								// The alert is chosen by searching the exception text. A login
								// failure and a timeout each get their own alert; anything else
								// gets the generic IMAP alert.
								if (strX.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
								{
									BeginInvokeOnMainThread(delegate { IMAPLoginAlert(); });
								}
								else if (strX.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
								{
									BeginInvokeOnMainThread(delegate { IMAPTimeOutAlert(); });
								}
								else
								{
									BeginInvokeOnMainThread(delegate { IMAPAlert(); });
								}

								// These four posts restore the previous screen: the progress bar
								// is hidden, ShowXButton and EnableTab4BackButton restore the
								// controls, and BackButtonClick steps the view back. After that
								// the worker returns without exporting anything.
								BeginInvokeOnMainThread(delegate
								{
									HideFirstProgressBar();
								});

								BeginInvokeOnMainThread(delegate
								{
									ShowXButton();
								});

								BeginInvokeOnMainThread(delegate
								{
									EnableTab4BackButton();
								});

								BeginInvokeOnMainThread(delegate
								{
									BackButtonClick(null);
								});

								return;
							}
							string CurToken = imapClient.AccessToken;
							var curcon = imapClient.CurrentConnection;
							if (imapClient == null)
							{
								Log.WriteErrorLog("imapclient is null in VC.Thread0203");

								BeginInvokeOnMainThread(delegate
								{
									BackButtonClick(null);
								});

								return;
							}
						}
					}
					catch (Exception eX)
					{
						// Catches port-parse errors and anything else in the connect block. It
						// reacts exactly like the inner handler: a matching alert, a UI reset and
						// an early return.
						string strX = string.Format("{0} exception caught", eX);
						Log.WriteErrorLog(" " + strX + " in VC.Thread0204");

						if (strX.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
						{
							BeginInvokeOnMainThread(delegate { IMAPLoginAlert(); });
						}
						else if (strX.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
						{
							BeginInvokeOnMainThread(delegate { IMAPTimeOutAlert(); });
						}
						else
						{
							BeginInvokeOnMainThread(delegate { IMAPAlert(); });
						}

						BeginInvokeOnMainThread(delegate
						{
							HideFirstProgressBar();
						});

						BeginInvokeOnMainThread(delegate
						{
							ShowXButton();
						});

						BeginInvokeOnMainThread(delegate
						{
							EnableTab4BackButton();
						});

						BeginInvokeOnMainThread(delegate
						{
							BackButtonClick(null);
						});

						return;
					}

					string imapName = nameObjects[15];

					// From here on, strDestFilePath holds an IMAP folder name rather than a local
					// path. Later type 10 steps append "/" and the input's relative path to it to
					// name subfolders on the server.
					strDestFilePath = "TalsaTix_" + imapName;

					try
					{
						// A failure to create the root folder is only logged, and the export goes
						// on to the per-input loop.
						CreateIMAPFolder(strDestFilePath, imapClient);
					}
					catch (Exception eX)
					{
						string strX = string.Format("{0} exception caught", eX);
						Log.WriteErrorLog(" " + strX + " in VC.Thread020401");
					}
				}

				// Writer for type 9 messages that come from single-file inputs. Folder inputs get
				// their own writer, stmboxWriter, inside the loop.
				MboxrdStorageWriter mboxWriter = null;

				if (iExportType == 9)
				{
					// FindThunderbirdPath signals "no result" with the literal "Not Found". In
					// that case the chosen destination folder is used as the profile root instead.
					string tbProfilePath = FindThunderbirdPath();
					if (tbProfilePath == "Not Found")
					{
						tbProfilePath = strDestFilePath;
					}

					try
					{
						if (tbProfilePath.Length > 0)
						{
							// With a non-empty root, TBProfilePath takes the root and is then
							// extended to the .sbd directory that will hold all exported folders.
							TBProfilePath = tbProfilePath;

							if (TBProfilePath.Length <= 0)
							{
								noTBProfilePath = 1;
							}
							else
							{
								string tbName = nameObjects[15];

								string TBTalsaTixPath = TBProfilePath;

								// The .sbd directory is named "<root>/<fixed prefix><stem>.sbd".
								// strDestFilePath and the display path both switch to it, so later
								// folder inputs nest inside it.
								TBProfilePath = TBProfilePath + "/" + "TalsaTix_" + tbName + ".sbd";
								strDestFilePathForDisplay = TBProfilePath;
								strDestFilePath = TBProfilePath;

								try
								{
									// A failure to create the directory is only logged. The Exists
									// check below then decides whether the top-level mbox file is
									// opened at all.
									System.IO.Directory.CreateDirectory(TBProfilePath);
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread0205");
								}

								if (System.IO.Directory.Exists(TBProfilePath))
								{
									try
									{
										// The top-level mbox file sits next to the .sbd directory
										// and has the same name without the extension, for example
										// "<root>/<prefix><stem>" beside
										// "<root>/<prefix><stem>.sbd".
										string path = TBTalsaTixPath + "/" + "TalsaTix_" + tbName;

										try
										{
											// FileMode.Create truncates any existing file of that
											// name. A failure shows the mbox alert, and the run
											// carries on.
											mboxWriter = new MboxrdStorageWriter(new FileStream(path, FileMode.Create, FileAccess.Write), false);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread0206");

											if (mboxWriter != null)
											{
												mboxWriter.Dispose();
											}

											BeginInvokeOnMainThread(delegate
											{
												MboxErrorAlert();
											});
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread0207");
									}
								}
							}
						}
						else
						{
							// Setting noTBProfilePath to 1 makes later folder inputs build their
							// .sbd tree under strDestFilePath instead of TBProfilePath.
							noTBProfilePath = 1;
						}

					}
					catch (Exception eX)
					{
						string strX = string.Format("{0} exception caught", eX);
						Log.WriteErrorLog(" " + strX + " in VC.Thread0208");
					}
				}

				// Type 8 writer and file stream for the current input. They are replaced for each
				// input, closed at the end of each iteration, and closed again after the loop.
				MboxrdStorageWriter curMboxWriter = null;
				System.IO.FileStream curMboxFileStream = null;

				// Index into the parallel per-input lists. It must advance in step with the
				// foreach over inputListFin, or the lists would be read for the wrong entry.
				int iCurInputListFin = 0;

				BeginInvokeOnMainThread(delegate
				{
					HideFirstProgressBar();
				});

				// The counters behind the second-level progress bar and the file count start at
				// zero for this run.
				IntermediateProgress = 0;
				iCurMsgFilesCount = 0;

				// Copy of the destination root. Several branches below overwrite strDestFilePath
				// with a subfolder, and the root is restored from this copy at the start of every
				// input.
				string tempDestFilePath = strDestFilePath;

				// Each entry is one input: a leading digit, where 1 means a folder and any other
				// digit a single file, followed by a path.
				foreach (string s_input in inputListFin)
				{

					// StopFlag is set elsewhere to cancel. Checking it here ends the run between
					// inputs; a second check in the message loop ends it between messages.
					if (StopFlag)
					{
						break;
					}
					Aspose.Email.Storage.Mbox.MboxrdStorageWriter stmboxWriter = null;
					// Splits the entry. For "1Inbox/Work", iInputValue is 1 and strInputValue is
					// "Inbox/Work". int.Parse throws on a non-digit, and that exception reaches
					// the outermost catch and ends the run.
					int iInputValue = int.Parse(s_input.Substring(0, 1));
					string strInputValue = s_input.Remove(0, 1);
					string[] curInput;
					string pdfTempAttachemntsFolderPath = string.Empty;
					string strTalsaTixContactFilePath = string.Empty;
					// Restores the root saved before the loop, undoing any subfolder chosen for
					// the previous input.
					strDestFilePath = tempDestFilePath;

					iFileCountForDispaly += 1;

					// The count strings are rebuilt from the shared counters before the status
					// update is queued.
					Tab4FolderCountStatusUpdateStr = iCurFoldersCount.ToString() + "/" + iTotFoldersCount.ToString();
					Tab4FilesCountStatusUpdateStr = iCurMsgFilesCount.ToString() + "/" + iTotMsgFilesCount.ToString();

					// Marks this input as running. The entry is overwritten with "Complete" or
					// "aborted" once its messages have been processed.
					ExportedStatusList.Insert(iCurInputListFin, "in progress");

					try
					{
						BeginInvokeOnMainThread(delegate
						{
							Tab4FolderStatusUpdate();
						});
						BeginInvokeOnMainThread(delegate
						{
							UpdateExportStatus();
						});
					}
					catch (Exception eX)
					{
						string strX = string.Format("{0} exception caught", eX);
						Log.WriteErrorLog(" " + strX + " in VC.Thread03");
					}

					// Each PST input starts from the root folder, so relative folder paths are
					// always resolved from the top of the store.
					if (iExportType == 0)
					{
						folderInfo = rootFolderInfo;
					}

					// With radioFlag 1, each input has its own destination taken from
					// inputListDir, which replaces the shared root for this input only.
					if (radioFlag == 1)
					{
						strDestFilePath = inputListDir[iCurInputListFin];
					}

					// Folder input. Only top-level files matching *.eml* in "<inputListFinRoot
					// entry>/<relative path>" are taken. A folder that cannot be listed is logged,
					// and the index is advanced before skipping it.
					if (iInputValue == 1) //FOLDER
					{
						try
						{
							curInput = System.IO.Directory.GetFiles(inputListFinRoot[iCurInputListFin] + "/" + strInputValue, "*.eml*", System.IO.SearchOption.TopDirectoryOnly);
						}
						catch (Exception eX)
						{
							string strX = string.Format("{0} exception caught", eX);
							Log.WriteErrorLog(" " + strX + " in VC.Thread04");
							iCurInputListFin += 1;
							continue;
						}

						int iSlashIndex = 0;
						string curPath = strInputValue;

						if (iExportType == 0)
						{
							try
							{
								// Walks the relative path one segment at a time and finds or adds
								// the matching PST subfolder. For "Inbox/Work/Old" it moves from
								// the root to Inbox, then Work, then Old, adding any that are
								// missing; the messages of this input then go into the last
								// folder.
								while (iSlashIndex != -1)
								{
									iSlashIndex = curPath.IndexOf('/');
									if (iSlashIndex != -1)
									{
										string curStrPath = curPath.Substring(0, iSlashIndex);

										Aspose.Email.Storage.Pst.FolderInfo inwardFolder = folderInfo.GetSubFolder(curStrPath, true);
										if (inwardFolder == null)
										{
											folderInfo = folderInfo.AddSubFolder(curStrPath);
										}
										else
										{
											folderInfo = inwardFolder;
										}

										// Removes the segment just handled and its slash, so
										// "Inbox/Work/Old" becomes "Work/Old" for the next pass.
										curPath = curPath.Remove(0, iSlashIndex + 1);
									}
									else
									{
										// The last segment has no slash. It is resolved the same
										// way, and the loop ends there.
										Aspose.Email.Storage.Pst.FolderInfo inwardFolder = folderInfo.GetSubFolder(curPath, true);
										if (inwardFolder == null)
										{
											folderInfo = folderInfo.AddSubFolder(curPath);
											break;
										}
										else
										{
											folderInfo = inwardFolder;
											break;
										}
									}
								}
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread05");
								continue;
							}
						}

						if (iExportType != 0)
						{
							// Type 9 folder input. It rebuilds the folder path as nested .sbd
							// directories under the profile root chosen during setup.
							if (iExportType == 9)
							{
								string tbDestPath = "";
								string tbPath = "";

								try
								{
									// noTBProfilePath decides the root: the per-input destination
									// when no profile root was set, otherwise the .sbd directory
									// created during setup.
									if (noTBProfilePath == 1)
									{
										tbDestPath = strDestFilePath;
									}
									else
									{
										tbDestPath = TBProfilePath;
									}

									tbPath = inputListFinRoot[iCurInputListFin];

									int iFoundIndex = strInputValue.IndexOf(tbPath, StringComparison.CurrentCultureIgnoreCase);

									if (iFoundIndex != -1)
									{
										tbPath = strInputValue.Remove(iFoundIndex, tbPath.Length + 1);
									}

									string f_tbPath = tbDestPath;
									string t_tbPath = "";

									// getSubDirInfo's result drives the nesting. Each component
									// becomes a "<name>.sbd" directory, with a file "<name>"
									// beside it in the parent. If it returned ["A","B"] under root
									// R, this creates R/A.sbd and an empty file R/A, then
									// R/A.sbd/B.sbd, and R/A.sbd/B becomes the mbox file for this
									// folder's messages.
									string[] tbPathComponents = getSubDirInfo(strInputValue);
									if (tbPathComponents != null)
									{
										for (int j = 0; j < tbPathComponents.Length; j ++)
										{
											string tbPathComponent = tbPathComponents[j];
											// t_tbPath keeps the parent level, where the
											// component's mbox file goes; f_tbPath moves one level
											// deeper, to the component's .sbd directory.
											t_tbPath = f_tbPath;

											f_tbPath += "/" + tbPathComponent + ".sbd";

											if (!System.IO.Directory.Exists(f_tbPath))
											{
												System.IO.Directory.CreateDirectory(f_tbPath);
											}

											if (System.IO.Directory.Exists(f_tbPath))
											{
												try
												{
													string tmp = t_tbPath + "/" + tbPathComponent;
													// A file that already exists at this position is
													// left as it is; only a missing one is created.
													if (!System.IO.File.Exists(tmp))
													{
														if (j == tbPathComponents.Length - 1)
														{
															try
															{
																// Only the last component receives messages, so only
																// it gets an MboxrdStorageWriter; FileMode.Create
																// starts the file empty.
																stmboxWriter = new MboxrdStorageWriter(new System.IO.FileStream(tmp, System.IO.FileMode.Create, System.IO.FileAccess.Write), false);
															}
															catch (Exception eX)
															{
																string strX = string.Format("{0} exception caught", eX);
																Log.WriteErrorLog(" " + strX + " in VC.Thread0209");

																if (stmboxWriter != null)
																{
																	stmboxWriter.Dispose();
																}

																BeginInvokeOnMainThread(delegate
																{
																	MboxErrorAlert();
																});
																iCurInputListFin += 1;
																iFileCountForDispaly += 1;
																continue;
															}
														}
														else
														{
															// Intermediate components get an empty file, so each
															// .sbd directory on the way has a matching file
															// beside it.
															File.Create(tmp).Close();
														}
													}
												}
												catch (Exception eX)
												{
													string strX = string.Format("{0} exception caught", eX);
													Log.WriteErrorLog(" " + strX + " in VC.Thread0210");
													iCurInputListFin += 1;
													iFileCountForDispaly += 1;
													continue;
												}
											}
										}
									}

								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread02011");
									iCurInputListFin += 1;
									iFileCountForDispaly += 1;
									continue;
								}
							}
							else if (iExportType == 10)
							{
								// IMAP folder input. The relative path is appended to the server
								// root folder, so root R and input "Inbox/Work" give
								// "R/Inbox/Work". strDestFilePath switches to it only when
								// CreateIMAPFolder returns without an exception.
								string tmpStrDestFilePath = strDestFilePath;
								tmpStrDestFilePath = tmpStrDestFilePath + "/" + strInputValue;

								try
								{
									CreateIMAPFolder(tmpStrDestFilePath, imapClient);
									strDestFilePath = tmpStrDestFilePath;
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread020401");
								}
							}
							else
							{
								// File-system types with radioFlag 0 mirror the input's relative
								// folder under the destination and write there. With radioFlag 1,
								// the per-input destination from inputListDir is used as it is.
								if (radioFlag == 0)
								{
									string tmpStrDestFilePath = strDestFilePath;
									tmpStrDestFilePath = tmpStrDestFilePath + "/" + strInputValue;

									try
									{
										if (!System.IO.Directory.Exists(tmpStrDestFilePath))
										{
											System.IO.Directory.CreateDirectory(tmpStrDestFilePath);
										}
										
										strDestFilePath = tmpStrDestFilePath;
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread06");
									}
								}
							}
						}

						// Type 8 folder input. One mbox file is made per folder, named after the
						// last path segment: "Inbox/Work/" loses its trailing slash and becomes
						// "<dest>/Work.mbox", and a path with no "/" uses the whole value.
						if (iExportType == 8)
						{
							string curMboxPath = string.Empty;

							try
							{
								if (strInputValue.Substring(strInputValue.Length - 1, 1) == "/")
								{
									strInputValue = strInputValue.Remove(strInputValue.Length - 1, 1);
								}

								int iDotIndex = strInputValue.LastIndexOf("/");
								if (iDotIndex != -1)
								{
									string curFilename = strInputValue.Substring(iDotIndex + 1, strInputValue.Length - iDotIndex - 1);
									curMboxPath = strDestFilePath + "/" + curFilename + ".mbox";
								}
								else
								{
									curMboxPath = strDestFilePath + "/" + strInputValue + ".mbox";
								}
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread07");

								// If the name could not be worked out, a fixed file name inside
								// "<dest>/<relative path>" is used instead.
								curMboxPath = strDestFilePath + "/" + strInputValue + "/TalsaTix.mbox";
							}

							// A folder with no counted messages gets no mbox file at all.
							if (TotFilesPerFolderCountList[iCurInputListFin] > 0)
							{
								try
								{
									int iFileExtCnt = 0;
									// Caps the path length. A longer path is cut to its first 250
									// characters and ".mbox" is added, giving 255; if that exists,
									// "_0.mbox", "_1.mbox" and so on are tried on the cut stem.
									if (curMboxPath.Length > 250)
									{
										string strdest = "";
										strdest = curMboxPath.Remove(250, curMboxPath.Length - 250);

										curMboxPath = strdest;
										curMboxPath += ".mbox";

										iFileExtCnt = 0;
										while (System.IO.File.Exists(curMboxPath))
										{
											curMboxPath = strdest + "_" + iFileExtCnt + ".mbox";
											++iFileExtCnt;
										}

									}

									// Creating and then deleting an empty file checks that the
									// path can be written before the writer opens it. An exception
									// here is only logged.
									System.IO.File.Create(curMboxPath).Close();

									if (System.IO.File.Exists(curMboxPath))
									{
										System.IO.File.Delete(curMboxPath);
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread08");
								}

								try
								{
									// FileMode.Create truncates any existing file at this path.
									// The writer then appends each message of this folder in
									// mboxrd form.
									curMboxFileStream = new System.IO.FileStream(curMboxPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
									curMboxWriter = new MboxrdStorageWriter(curMboxFileStream, false);
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread09");

									if (curMboxWriter != null)
									{
										curMboxWriter.Dispose();
									}

									BeginInvokeOnMainThread(delegate
									{
										MboxErrorAlert();
									});

									continue;
								}
							}
						}
						// CSV for a folder input. There is one file per folder, named after the
						// last path segment: "Inbox/Work" gives "<dest>/Work.csv". Attachments for
						// all messages go into "<dest>/Attachments".
						if (iExportType == 6)
						{
							try
							{
								if (strInputValue.Substring(strInputValue.Length - 1, 1) == "/")
								{
									strInputValue = strInputValue.Remove(strInputValue.Length - 1, 1);
								}

								int iDotIndex = strInputValue.LastIndexOf("/");
								if (iDotIndex != -1)
								{
									string curFilename = strInputValue.Substring(iDotIndex + 1, strInputValue.Length - iDotIndex - 1);
									strTalsaTixContactFilePath = strDestFilePath + "/" + curFilename + ".csv";
								}
								else
								{
									strTalsaTixContactFilePath = strDestFilePath + "/" + strInputValue + ".csv";
								}
								
								try
								{
									pdfTempAttachemntsFolderPath = strDestFilePath + "/Attachments";
									System.IO.Directory.CreateDirectory(pdfTempAttachemntsFolderPath);
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread10");

									// If the attachments folder cannot be created, attachments
									// fall back to a path built from the destination and the
									// relative input path.
									pdfTempAttachemntsFolderPath = strDestFilePath + "/" + strInputValue;
								}
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread11");

								pdfTempAttachemntsFolderPath = strDestFilePath + "/" + strInputValue;

								// If the path cannot be split at all, both the CSV and the
								// attachments move under "<dest>/<relative path>", with a fixed
								// CSV file name.
								strTalsaTixContactFilePath = strDestFilePath + "/" + strInputValue + "/TalsaTix.csv";
							}
						}

					}
					else //FILE
					{
						// A single-file input becomes a one-element list, so the same message loop
						// handles folders and files.
						curInput = new string[1];
						curInput[0] = strInputValue;

						if (iExportType == 0)
						{
							try
							{
								// A file goes into a PST folder named after its parent directory:
								// for "/a/b/Mail/x.eml" the folder is "Mail". A bare file name
								// with no slash goes into "Inbox". The folder is found or added
								// directly under the root.
								int iSlashIndex = strInputValue.LastIndexOf("/");
								if (iSlashIndex != -1)
								{
									string curPath = strInputValue.Remove(iSlashIndex, strInputValue.Length - iSlashIndex);

									iSlashIndex = curPath.LastIndexOf("/");
									if (iSlashIndex != -1)
									{
										curPath = curPath.Substring(iSlashIndex + 1, curPath.Length - iSlashIndex - 1);
									}

									Aspose.Email.Storage.Pst.FolderInfo inwardFolder = folderInfo.GetSubFolder(curPath, true);
									if (inwardFolder == null)
									{
										folderInfo = folderInfo.AddSubFolder(curPath);
									}
									else
									{
										folderInfo = inwardFolder;
									}
								}
								else
								{
									Aspose.Email.Storage.Pst.FolderInfo inwardFolder = folderInfo.GetSubFolder("Inbox", true);
									if (inwardFolder == null)
									{
										folderInfo = folderInfo.AddSubFolder("Inbox");
									}
									else
									{
										folderInfo = inwardFolder;
									}
								}

							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread12");
								continue;
							}
						}

						if (iExportType == 6)
						{
							try
							{
								// CSV for a file input. It uses "<dest>/<parent dir name>/" with a
								// fixed CSV name and an Attachments folder beside it, following
								// the same parent-name rule as the PST branch.
								int iSlashIndex = strInputValue.LastIndexOf("/");
								if (iSlashIndex != -1)
								{
									string curPath = strInputValue.Remove(iSlashIndex, strInputValue.Length - iSlashIndex);

									iSlashIndex = curPath.LastIndexOf("/");
									if (iSlashIndex != -1)
									{
										curPath = curPath.Substring(iSlashIndex + 1, curPath.Length - iSlashIndex - 1);
									}

									strTalsaTixContactFilePath = strDestFilePath + "/" + curPath + "/TalsaTix.csv";
									pdfTempAttachemntsFolderPath = strDestFilePath + "/" + curPath + "/Attachments";

									try
									{
										System.IO.Directory.CreateDirectory(pdfTempAttachemntsFolderPath);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread13");

										// When the folder cannot be created, the CSV moves into
										// the destination itself, and the attachments go there
										// too.
										strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix.csv";

										if (!System.IO.File.Exists(strTalsaTixContactFilePath))
										{
											// Counts up from 1 until a numbered name is free; with
											// _1 already taken, the file becomes _2.
											int iFlag = 1;
											bool bCheckFlag = true;
											while (bCheckFlag)
											{
												strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix_" + iFlag.ToString() + ".csv";
												bCheckFlag = System.IO.File.Exists(strTalsaTixContactFilePath);
												++iFlag;
											}
										}

										pdfTempAttachemntsFolderPath = strDestFilePath;
									}
								}
								else
								{
									// A bare file name has no parent directory, so the CSV and the
									// attachments go straight into the destination.
									strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix.csv"; ;
									pdfTempAttachemntsFolderPath = strDestFilePath;

									if (!System.IO.File.Exists(strTalsaTixContactFilePath))
									{
										int iFlag = 1;
										bool bCheckFlag = true;
										while (bCheckFlag)
										{
											strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix_" + iFlag.ToString() + ".csv";
											bCheckFlag = System.IO.File.Exists(strTalsaTixContactFilePath);
											++iFlag;
										}
									}
								}

							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread14");

								strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix.csv"; ;
								pdfTempAttachemntsFolderPath = strDestFilePath;

								if (!System.IO.File.Exists(strTalsaTixContactFilePath))
								{
									int iFlag = 1;
									bool bCheckFlag = true;
									while (bCheckFlag)
									{
										strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix_" + iFlag.ToString() + ".csv";
										bCheckFlag = System.IO.File.Exists(strTalsaTixContactFilePath);
										++iFlag;
									}
								}
							}
						}

						// Type 8 file input. Each file gets its own mbox with a fixed name inside
						// a folder named after its parent directory, created here if needed.
						if (iExportType == 8)
						{
							string curMboxPath = string.Empty;

							try
							{
								int iSlashIndex = strInputValue.LastIndexOf("/");
								if (iSlashIndex != -1)
								{
									string curPath = strInputValue.Remove(iSlashIndex, strInputValue.Length - iSlashIndex);

									iSlashIndex = curPath.LastIndexOf("/");
									if (iSlashIndex != -1)
									{
										curPath = curPath.Substring(iSlashIndex + 1, curPath.Length - iSlashIndex - 1);
									}

									curMboxPath = strDestFilePath + "/" + curPath + "/TalsaTix.mbox";

									try
									{
										System.IO.Directory.CreateDirectory(strDestFilePath + "/" + curPath);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread15");

										// If the parent-named folder cannot be created, the mbox
										// goes into the destination itself under a fixed or
										// numbered name.
										curMboxPath = strDestFilePath + "/" + "TalsaTix.mbox";

										if (!System.IO.File.Exists(curMboxPath))
										{
											int iFlag = 1;
											bool bCheckFlag = true;
											while (bCheckFlag)
											{
												curMboxPath = strDestFilePath + "/" + "TalsaTix_" + iFlag.ToString() + ".mbox";
												bCheckFlag = System.IO.File.Exists(curMboxPath);
												++iFlag;
											}
										}
									}

									try
									{
										// Applies the same 250-character cap and the same
										// create-then-delete write check as the folder branch.
										if (curMboxPath.Length > 250)
										{
											string strdest = "";
											strdest = curMboxPath.Remove(250, curMboxPath.Length - 250);

											curMboxPath = strdest;
											curMboxPath += ".mbox";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(curMboxPath))
											{
												curMboxPath = strdest + "_" + iFileExtCnt + ".mbox";
												++iFileExtCnt;
											}

										}

										System.IO.File.Create(curMboxPath).Close();

										if (System.IO.File.Exists(curMboxPath))
										{
											System.IO.File.Delete(curMboxPath);
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread16");
									}

									try
									{
										curMboxFileStream = new System.IO.FileStream(curMboxPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
										// This writer serves only the current file input and is
										// closed when the input finishes.
										curMboxWriter = new MboxrdStorageWriter(curMboxFileStream, false);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread17");

										if (curMboxWriter != null)
										{
											curMboxWriter.Dispose();
										}

										BeginInvokeOnMainThread(delegate
										{
											MboxErrorAlert();
										});

										continue;
									}

								}
								else
								{
									// A bare file name sets the CSV and attachment paths here
									// rather than an mbox path, so no mbox writer is opened for
									// it.
									strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix.csv"; ;
									pdfTempAttachemntsFolderPath = strDestFilePath;
								}
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread18");

								strTalsaTixContactFilePath = strDestFilePath + "/" + "TalsaTix.csv"; ;
								pdfTempAttachemntsFolderPath = strDestFilePath;
							}
						}
					}

					// Per-input counters restart. CurConvertedFilesPerFolderCountList gets a slot
					// for this input, and that slot is updated after every message.
					iCurMsgFilesinFolderCount = 0;
					iCurConvertedMsgFilesPerFolder = 0;
					CurConvertedFilesPerFolderCountList.Insert(iCurInputListFin, iCurConvertedMsgFilesPerFolder);
					int ConvertedMailCount = 0;
					// The divisor is kept at 1 or more so the division below is never by zero. An
					// empty folder uses 1, while a folder with 4 files gives each message a
					// quarter of ProgressValue.
					if (TotFilesPerFolderCountList[iCurInputListFin] <= 0)
					{
						ConvertedMailCount = 1;
					}
					else
					{
						ConvertedMailCount = TotFilesPerFolderCountList[iCurInputListFin];
					}

					IntermediateProgressValue = ProgressValue / ConvertedMailCount;

					// This input's failure count starts at 0 and is set after the message loop,
					// from the total and converted counts.
					FailedFilesPerFolderCountList.Insert(iCurInputListFin, 0);

					foreach (string inputFile in curInput)
					{
						// Only names ending in eml or emlx, in any case, are processed. Other
						// files returned by the *.eml* pattern are passed over but still counted
						// at the end of the loop body.
						if (inputFile.ToLower().EndsWith("eml", StringComparison.CurrentCulture) || inputFile.ToLower().EndsWith("emlx", StringComparison.CurrentCulture))
						{
							// When strProductType is "1", at most 25 files are taken from each
							// input. iCurMsgFilesinFolderCount also counts load failures, so those
							// use up the 25 as well.
							if (StopFlag || ((strProductType == "1") && (iCurMsgFilesinFolderCount >= 25)))
							{
								break;
							}

							System.IO.FileInfo email_fileinfo;
							string curFileNameOnly = "";
							try
							{
								// Zero-length files are skipped entirely and not counted.
								// curFileNameOnly drops the last four characters, so "note.eml"
								// becomes "note"; it is passed to GetSavingName.
								email_fileinfo = new System.IO.FileInfo(inputFile);
								if (email_fileinfo.Length <= 0)
								{
									continue;
								}
								curFileNameOnly = email_fileinfo.Name.Remove(email_fileinfo.Name.Length - 4, 4);
							}
							catch (Exception)
							{
							}

							// The status text shows the folder's relative path, or "Root" for a
							// single-file input.
							if (iInputValue == 1)
							{
								Tab4FolderStatusUpdateStr = strInputValue;
							}
							else
							{
								Tab4FolderStatusUpdateStr = "Root";
							}

							Tab4FolderCountStatusUpdateStr = iCurFoldersCount.ToString() + "/" + iTotFoldersCount.ToString();
							Tab4FilesCountStatusUpdateStr = iCurMsgFilesCount.ToString() + "/" + iTotMsgFilesCount.ToString();

							// The queued status methods read the shared fields when they run on
							// the main thread, not when they are queued.
							try
							{
								BeginInvokeOnMainThread(delegate
								{
									Tab4FolderStatusUpdate();
								});
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread19");
							}

							Tab4FileStatusUpdateStr = inputFile;

							BeginInvokeOnMainThread(delegate
							{
								Tab4FileStatusUpdate();
							});

							Tab4ItemCountStatusUpdateStr = iCurMsgFilesinFolderCount.ToString();

							BeginInvokeOnMainThread(delegate
							{
								UpdateExportStatus();
							});

							// Each message adds its share to the intermediate bar, so a full
							// folder adds roughly ProgressValue in total.
							IntermediateProgress += IntermediateProgressValue;

							BeginInvokeOnMainThread(delegate
							{
								UpdateIntermediateProgressBarLevel2();
							});

							// Each message is loaded once as a MailMessage and converted to a
							// Unicode MapiMessage. The PST branch stores the MAPI form, and
							// several branches read MAPI properties such as DeliveryTime.
							MailMessage curMessage = null;
							MapiMessage task_curMapiMessage = null;
							try
							{
								curMessage = MailMessage.Load(inputFile);
								task_curMapiMessage = Aspose.Email.Mapi.MapiMessage.FromMailMessage(curMessage, MapiConversionOptions.UnicodeFormat);
								// Reading Body inside the try means that a failure to produce the
								// body is handled as a load failure.
								string strTest = task_curMapiMessage.Body;
							}
							catch (Exception eX)
							{
								string strX = string.Format("{0} exception caught", eX);
								Log.WriteErrorLog(" " + strX + " in VC.Thread20");
								if (task_curMapiMessage != null)
								{
									task_curMapiMessage.Dispose();
								}

								if (curMessage != null)
								{
									curMessage.Dispose();
								}

								// A message that cannot be loaded is released and counted as
								// processed but not converted, so it shows up later as failed.
								iCurMsgFilesCount++;
								iCurMsgFilesinFolderCount++;
								continue;
							}

							if (iExportType == 0)
							{
								try
								{
									// The message is stored in whichever PST folder the input
									// setup selected. It counts as converted only when AddMessage
									// does not throw.
									folderInfo.AddMessage(task_curMapiMessage);

									iTotConvertedMsgFiles++;
									iCurConvertedMsgFilesPerFolder++;
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread21");
								}
							}
							else if (iExportType == 1 || iExportType == 2)
							{
								string strSavingName = string.Empty;
								string strFileNameToSave = string.Empty;
								try
								{
									// GetSavingName gives the base name for the output file. If it
									// throws, the position in the folder is used, so the fourth
									// file is named "3".
									strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread22");
									strSavingName = iCurMsgFilesinFolderCount.ToString();
								}

								// The three branches build the same path; iInputValue and
								// radioFlag do not change the name.
								if (iInputValue == 2)
								{
									strFileNameToSave = strDestFilePath + "/" + strSavingName + ".eml";
								}
								else
								{
									if (radioFlag == 1)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".eml";
									}
									else
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".eml";
									}
								}

								// On a name clash, the in-folder position is appended. The fourth
								// file (position 3), meeting an existing "Hello.eml", becomes
								// "Hello_3.eml".
								if (System.IO.File.Exists(strFileNameToSave))
								{
									strFileNameToSave = string.Empty;

									if (iInputValue == 2)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".eml";
									}
									else
									{
										if (radioFlag == 1)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".eml";
										}
										else
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".eml";
										}
									}
								}

								try
								{
									// Same 250-character cap as the mbox paths: cut to 250
									// characters, add ".eml", then try "_0", "_1" and so on on the
									// cut stem while that name exists.
									if (strFileNameToSave.Length > 250)
									{
										string strdest = "";
										strdest = strFileNameToSave.Remove(250, strFileNameToSave.Length - 250);

										strFileNameToSave = strdest;
										strFileNameToSave += ".eml";

										int iFileExtCnt = 0;
										while (System.IO.File.Exists(strFileNameToSave))
										{
											strFileNameToSave = strdest + "_" + iFileExtCnt + ".eml";
											++iFileExtCnt;
										}

									}

									// The empty file created here checks that the name can be
									// written; an exception only logs.
									System.IO.File.Create(strFileNameToSave).Close();
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread23");
								}

								// If the check left a file, it is removed so Save can create it.
								// If the check failed, or the delete fails, the name falls back to
								// "<dest>/<position>.eml", for example "<dest>/3.eml".
								if (System.IO.File.Exists(strFileNameToSave))
								{
									try
									{
										System.IO.File.Delete(strFileNameToSave);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread24");

										strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".eml";
									}
								}
								else
								{
									strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".eml";
								}

								// Type 2 = emlx
								if (iExportType == 2)
								{
									// EMLX reuses the EML name with "x" appended, so "Hello.eml"
									// becomes "Hello.emlx".
									strFileNameToSave += "x";
								}

								try
								{
									// The save type follows the export type: EMLX save options for
									// type 2, the library's default EML options for type 1.
									curMessage.Save(strFileNameToSave, iExportType == 2 ? SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat) : SaveOptions.DefaultEml);

									iTotConvertedMsgFiles++;
									iCurConvertedMsgFilesPerFolder++;
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in ThreadT26");
								}

							}
							else if (iExportType == 3)
							{
								// MSG uses the same naming, clash suffix, length cap, write check
								// and fallback as the EML branch, with the .msg extension.
								string strSavingName = string.Empty;
								string strFileNameToSave = string.Empty;
								try
								{
									strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread27");
									strSavingName = iCurMsgFilesinFolderCount.ToString();
								}

								if (iInputValue == 2)
								{
									strFileNameToSave = strDestFilePath + "/" + strSavingName + ".msg";
								}
								else
								{
									if (radioFlag == 1)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".msg";
									}
									else
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".msg";
									}
								}

								if (System.IO.File.Exists(strFileNameToSave))
								{
									strFileNameToSave = string.Empty;

									if (iInputValue == 2)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".msg";
									}
									else
									{
										if (radioFlag == 1)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".msg";
										}
										else
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".msg";
										}
									}
								}

								try
								{
									if (strFileNameToSave.Length > 250)
									{
										string strdest = "";
										strdest = strFileNameToSave.Remove(250, strFileNameToSave.Length - 250);

										strFileNameToSave = strdest;
										strFileNameToSave += ".msg";

										int iFileExtCnt = 0;
										while (System.IO.File.Exists(strFileNameToSave))
										{
											strFileNameToSave = strdest + "_" + iFileExtCnt + ".msg";
											++iFileExtCnt;
										}
									}

									System.IO.File.Create(strFileNameToSave).Close();
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread28");
								}

								if (System.IO.File.Exists(strFileNameToSave))
								{
									try
									{
										System.IO.File.Delete(strFileNameToSave);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread29");

										strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".msg";
									}
								}
								else
								{
									strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".msg";
								}

								try
								{
									// Saved as Unicode MSG with PreserveOriginalDates set, so the
									// saved message keeps its own dates rather than the export
									// time.
									MsgSaveOptions msgSaveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
									msgSaveOptions.PreserveOriginalDates = true;
									curMessage.Save(strFileNameToSave, msgSaveOptions);

									iTotConvertedMsgFiles++;
									iCurConvertedMsgFilesPerFolder++;
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread30");
								}
							}
							else if (iExportType == 4 || iExportType == 5)
							{
								if (iExportType == 5)
								{
									// MHT uses the same naming, clash, cap, check and fallback
									// steps as EML, with the .mht extension.
									string strSavingName = string.Empty;
									string strFileNameToSave = string.Empty;
									try
									{
										strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread31");
										strSavingName = iCurMsgFilesinFolderCount.ToString();
									}

									if (iInputValue == 2)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".mht";
									}
									else
									{
										if (radioFlag == 1)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".mht";
										}
										else
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".mht";
										}
									}

									if (System.IO.File.Exists(strFileNameToSave))
									{
										strFileNameToSave = string.Empty;
										if (iInputValue == 2)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".mht";
										}
										else
										{
											if (radioFlag == 1)
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".mht";
											}
											else
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".mht";
											}
										}
									}

									try
									{
										if (strFileNameToSave.Length > 250)
										{
											string strdest = "";
											strdest = strFileNameToSave.Remove(250, strFileNameToSave.Length - 250);

											strFileNameToSave = strdest;
											strFileNameToSave += ".mht";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(strFileNameToSave))
											{
												strFileNameToSave = strdest + "_" + iFileExtCnt + ".mht";
												++iFileExtCnt;
											}

										}

										System.IO.File.Create(strFileNameToSave).Close();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " VC.Thread32");
									}

									if (System.IO.File.Exists(strFileNameToSave))
									{
										try
										{
											System.IO.File.Delete(strFileNameToSave);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread33");

											strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".mht";
										}
									}
									else
									{
										strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".mht";
									}

									try
									{
										// The body encoding is set to UTF-8 just before saving, so
										// it applies to this MHTML output.
										curMessage.BodyEncoding = System.Text.Encoding.UTF8;
										curMessage.Save(strFileNameToSave, SaveOptions.DefaultMhtml);

										iTotConvertedMsgFiles++;
										iCurConvertedMsgFilesPerFolder++;
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VCThread34");
									}
								}
								else
								{
									// HTML export. The library writes the message as HTML, and the
									// file is then rewritten with a header block (date, addresses,
									// subject, attachment names) placed before the library output.
									try
									{
										string strSavingName = string.Empty;
										string strFileNameToSave = string.Empty;
										try
										{
											strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread35");
											strSavingName = iCurMsgFilesinFolderCount.ToString();
										}

										// filePath becomes the attachments folder; strDestFilePath
										// remains the folder for the HTML file itself.
										string filePath = strDestFilePath;

										if (iInputValue == 2)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
										}
										else
										{
											if (radioFlag == 1)
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
											}
											else
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
											}
										}

										// Attachments go into an Attachments folder inside the
										// destination. If the destination is missing, or that
										// folder cannot be created, they are written directly into
										// the destination.
										try
										{
											if (System.IO.Directory.Exists(filePath))
											{
												filePath += "/" + "Attachments";
												try
												{
													System.IO.Directory.CreateDirectory(filePath);
												}
												catch (Exception eX)
												{
													string strX = string.Format("{0} exception caught", eX);
													Log.WriteErrorLog(" " + strX + " in VC.Thread36");
													filePath = strDestFilePath;
												}
											}
											else
											{
												filePath = strDestFilePath;
											}

										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread37");
											filePath = strDestFilePath;
										}

										// Clash handling, length cap, write check and fallback
										// follow the same steps as the EML branch.
										if (System.IO.File.Exists(strFileNameToSave))
										{
											strFileNameToSave = string.Empty;

											if (iInputValue == 2)
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
											else
											{
												if (radioFlag == 1)
												{
													strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
												}
												else
												{
													strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
												}
											}
										}

										try
										{
											if (strFileNameToSave.Length > 250)
											{
												string strdest = "";
												strdest = strFileNameToSave.Remove(250, strFileNameToSave.Length - 250);

												strFileNameToSave = strdest;
												strFileNameToSave += ".html";

												int iFileExtCnt = 0;
												while (System.IO.File.Exists(strFileNameToSave))
												{
													strFileNameToSave = strdest + "_" + iFileExtCnt + ".html";
													++iFileExtCnt;
												}
											}

											System.IO.File.Create(strFileNameToSave).Close();
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread38");
										}

										if (System.IO.File.Exists(strFileNameToSave))
										{
											try
											{
												System.IO.File.Delete(strFileNameToSave);
											}
											catch (Exception eX)
											{
												string strX = string.Format("{0} exception caught", eX);
												Log.WriteErrorLog(" " + strX + " in VC.Thread39");

												strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
										}
										else
										{
											strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".html";
										}

										string saveHtmPath = strFileNameToSave;

										try
										{
											curMessage.BodyEncoding = System.Text.Encoding.UTF8;
											// The library's HTML export comes first; the file is
											// then read back and replaced below.
											curMessage.Save(saveHtmPath, SaveOptions.DefaultHtml);
											iTotConvertedMsgFiles++;
											iCurConvertedMsgFilesPerFolder++;
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread40 func");
										}

										// The saved HTML is read back as bytes. If Save failed and
										// left no file, this throws, and the catch around the
										// branch skips the rest of this message.
										byte[] resultHtmlBinary = System.IO.File.ReadAllBytes(saveHtmPath);

										MapiMessage ExportmapiMsg = null;
										try
										{
											// A second MAPI conversion supplies the attachment
											// list used below.
											ExportmapiMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(curMessage, MapiConversionOptions.UnicodeFormat);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread41");
										}

										string EmailDate = string.Empty;
										try
										{
											EmailDate = curMessage.Date.ToString();
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread42");
										}

										string EmailCCs = string.Empty;
										try
										{
											if (curMessage.CC.Count > 0)
											{
												EmailCCs = curMessage.CC.ToString();
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread43");
										}

										string EmailAttachments = string.Empty;
										try
										{
											// An attachment's name comes from LongFileName, then
											// DisplayName, then FileName. Non-empty names are
											// collected for the header with ";" after each, for
											// example "a.pdf;b.png;". An exception stops the
											// remaining attachments of this message.
											foreach (Aspose.Email.Mapi.MapiAttachment attach in ExportmapiMsg.Attachments)
											{
												string attchFileName = string.Empty;
												if (null != attach.LongFileName)
												{
													attchFileName = attach.LongFileName;
												}
												else if (null != attach.DisplayName)
												{
													attchFileName = attach.DisplayName;
												}
												else if (null != attach.FileName)
												{
													attchFileName = attach.FileName;
												}

												if (attchFileName.Length > 0)
												{
													EmailAttachments += attchFileName;
													EmailAttachments += ";";
												}

												// Path.GetFileName drops any directory part of the
												// attachment name, so the file lands directly in the
												// attachments folder.
												string attchFilePath = filePath + "/" + Path.GetFileName(attchFileName);
												attach.Save(attchFilePath);
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread44");
										}

										string resultContent = string.Empty;
										string charSet = string.Empty;

										string charFileAttribute = string.Empty;

										try
										{
											charSet = "utf-8";
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread45");
										}

										// The new page starts with a UTF-8 meta tag; the header
										// lines follow, then the library HTML, then the closing
										// tags.
										resultContent = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + charSet + "\"></head><body>";

										try
										{
											// The date line prefers the MAPI DeliveryTime and uses
											// the message Date only in the else branch.
											if (task_curMapiMessage.DeliveryTime.ToString().Length > 0)
											{
												resultContent = resultContent + "<b>Date : " + task_curMapiMessage.DeliveryTime.ToString() + "</b><br />";
											}
											else if (curMessage.Date.ToString().Length > 0)
											{
												resultContent = resultContent + "<b>Date : " + curMessage.Date.ToString() + "</b><br />";
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread46");
										}

										try
										{
											if (curMessage.From.ToString().Length > 0)
											{
												string strTemp = curMessage.From.ToString();
												strTemp = strTemp.Replace("<", "");
												strTemp = strTemp.Replace(">", "");
												resultContent = resultContent + "<b>From : " + strTemp + "</b><br />";
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread47");
										}

										try
										{
											if (curMessage.To.ToString().Length > 0)
											{
												string strTemp = curMessage.To.ToString();
												strTemp = strTemp.Replace("<", "");
												strTemp = strTemp.Replace(">", "");
												resultContent = resultContent + "<b>To : " + strTemp + "</b><br />";
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread48");
										}

										try
										{
											if (curMessage.CC.Count > 0)
											{
												string strTemp = curMessage.CC.ToString();
												strTemp = strTemp.Replace("<", "");
												strTemp = strTemp.Replace(">", "");
												resultContent = resultContent + "<b>Cc : " + strTemp + "</b><br />";
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread49");
										}

										try
										{
											if (curMessage.Bcc.Count > 0)
											{
												string strTemp = curMessage.Bcc.ToString();
												strTemp = strTemp.Replace("<", "");
												strTemp = strTemp.Replace(">", "");
												resultContent = resultContent + "<b>BCc : " + strTemp + "</b><br />";
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread50");
										}

										try
										{
											// The subject is added as it is, after the address
											// lines.
											if (curMessage.Subject.ToString().Length > 0)
											{
												resultContent = resultContent + "<b>Subject : " + curMessage.Subject.ToString() + "</b><br />";

												string strInvalidFilenameChars = curMessage.Subject.ToString();
												strInvalidFilenameChars.Trim();
												strInvalidFilenameChars = strInvalidFilenameChars.Replace(':', '_')
												.Replace('*', '_')
												.Replace('?', '_')
												.Replace('>', '_')
												.Replace('<', '_')
												.Replace('|', '_')
												.Replace('\"', '_')
												.Replace('\\', '_')
												.Replace('/', '_')
												.Replace('\t', '_')
												.Replace('\n', '_');
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread51");
										}

										// The attachment line appears only when at least one
										// attachment had a name.
										if (EmailAttachments.Length > 0)
										{
											resultContent = resultContent + "<b>Attachment : " + EmailAttachments.ToString() + "</b><br />";
										}

										// The library HTML is decoded as UTF-8 and placed after
										// the header block, so the final file contains the
										// library's own html and body tags nested inside the new
										// body.
										resultContent += "\r\n";
										resultContent += System.Text.Encoding.UTF8.GetString(resultHtmlBinary);
										resultContent += "</body></html>";

										// The result overwrites the library output as UTF-8 bytes
										// under the same file name.
										System.IO.File.WriteAllBytes(saveHtmPath, System.Text.Encoding.UTF8.GetBytes(resultContent));
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread52");
									}
								}
							}
							else if (iExportType == 6)
							{
								// The header row is written only when the CSV file does not exist
								// yet, so all messages of one input go under a single header.
								try
								{
									if (!System.IO.File.Exists(strTalsaTixContactFilePath))
									{
										string curContactFirst = "\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"";

										System.IO.File.WriteAllText(strTalsaTixContactFilePath, curContactFirst, System.Text.Encoding.UTF8);
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread53");
								}

								string willSaveCurLine = string.Empty;
								try
								{
									// GetCSVStringFromEmail builds the row and is given the
									// attachments folder. If it throws, the message is released
									// and counted as processed but not converted.
									willSaveCurLine = GetCSVStringFromEmail(task_curMapiMessage, curMessage, pdfTempAttachemntsFolderPath);
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread54");
									if (task_curMapiMessage != null)
									{
										task_curMapiMessage.Dispose();
									}

									if (curMessage != null)
									{
										curMessage.Dispose();
									}

									iCurMsgFilesCount++;
									iCurMsgFilesinFolderCount++;
									continue;
								}

								try
								{
									// Each row is preceded by a newline because the header was
									// written without a trailing one.
									System.IO.File.AppendAllText(strTalsaTixContactFilePath, "\n");
									System.IO.File.AppendAllText(strTalsaTixContactFilePath, willSaveCurLine);

									iTotConvertedMsgFiles++;
									iCurConvertedMsgFilesPerFolder++;
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread55");
								}
							}
							else if (iExportType == 7)
							{
								// GetTempPath may or may not end with a slash, so one is added
								// when missing before the subfolder name is appended.
								string tmpPath = System.IO.Path.GetTempPath();
								if (tmpPath.Substring(tmpPath.Length - 1, 1) != "/")
								{
									tmpPath += "/";
								}
								string pdfResultPath = string.Empty;
								try
								{
									// PDF export uses a fixed subfolder of the temp directory to
									// hold one message's attachments. It is created on first use
									// and emptied before each message, so only the current
									// message's files are embedded.
									tmpPath += "TalsaTix/Pdf";
									if (!System.IO.Directory.Exists(tmpPath))
									{
										System.IO.Directory.CreateDirectory(tmpPath);
									}
									else
									{
										foreach (string file in Directory.EnumerateFiles(tmpPath, "*.*", System.IO.SearchOption.TopDirectoryOnly))
										{
											System.IO.File.Delete(file);
										}
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread56");
								}

								try
								{
									// The HTML file name is chosen with the same naming, clash and
									// cap steps as the EML branch; this HTML is only an
									// intermediate file.
									string strSavingName = string.Empty;
									string curHtmlSaveFileName = string.Empty;
									try
									{
										strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread57");
										strSavingName = iCurMsgFilesinFolderCount.ToString();
									}

									if (iInputValue == 2)
									{
										curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + ".html";
									}
									else
									{
										if (radioFlag == 1)
										{
											curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + ".html";
										}
										else
										{
											curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + ".html";
										}
									}

									if (System.IO.File.Exists(curHtmlSaveFileName))
									{
										curHtmlSaveFileName = string.Empty;

										if (iInputValue == 2)
										{
											curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
										}
										else
										{
											if (radioFlag == 1)
											{
												curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
											else
											{
												curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
										}
									}

									try
									{
										if (curHtmlSaveFileName.Length > 250)
										{
											string strdest = "";
											strdest = curHtmlSaveFileName.Remove(250, curHtmlSaveFileName.Length - 250);

											curHtmlSaveFileName = strdest;
											curHtmlSaveFileName += ".html";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(curHtmlSaveFileName))
											{
												curHtmlSaveFileName = strdest + "_" + iFileExtCnt + ".html";
												++iFileExtCnt;
											}
										}

										System.IO.File.Create(curHtmlSaveFileName).Close();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread58");
									}

									if (System.IO.File.Exists(curHtmlSaveFileName))
									{
										System.IO.File.Delete(curHtmlSaveFileName);
									}
									else
									{
										// If the write check failed, the plain saving name is used
										// here rather than the position number.
										curHtmlSaveFileName = strDestFilePath + "/" + strSavingName + ".html";
									}

									string saveHtmPath = curHtmlSaveFileName;
									try
									{
										curMessage.BodyEncoding = System.Text.Encoding.UTF8;
										curMessage.Save(saveHtmPath, SaveOptions.DefaultHtml);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread59");
									}

									// The library HTML is read back. If it is missing, the
									// exception goes to the outer catch and this message produces
									// no PDF.
									byte[] resultHtmlBinary = System.IO.File.ReadAllBytes(saveHtmPath);

									MapiMessage ExportmapiMsg = null;
									try
									{
										ExportmapiMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(curMessage, MapiConversionOptions.UnicodeFormat);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread60");
									}

									string EmailDate = string.Empty;
									try
									{
										// The date prefers DeliveryTime; if reading it throws, the
										// message Date is used.
										EmailDate = task_curMapiMessage.DeliveryTime.ToString();
									}
									catch (Exception eX)
									{
										EmailDate = curMessage.Date.ToString();
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread61");
									}

									string EmailCCs = string.Empty;
									try
									{
										if (curMessage.CC.Count > 0)
										{
											EmailCCs = curMessage.CC.ToString();
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread62");
									}

									string EmailAttachments = string.Empty;
									// This loop has no try of its own, so a failing attachment
									// ends PDF export for the message through the outer catch.
									foreach (Aspose.Email.Mapi.MapiAttachment attach in ExportmapiMsg.Attachments)
									{
										string attchFileName = string.Empty;
										if (null != attach.LongFileName)
										{
											attchFileName = attach.LongFileName;
										}
										else if (null != attach.DisplayName)
										{
											attchFileName = attach.DisplayName;
										}
										else if (null != attach.FileName)
										{
											attchFileName = attach.FileName;
										}

										if (attchFileName.Length > 0)
										{
											EmailAttachments += attchFileName;
											EmailAttachments += ";";
										}

										attchFileName.Trim();
										// Characters that are not allowed, or are awkward, in file
										// names are replaced with "_". For example, "a:b?.pdf"
										// becomes "a_b_.pdf" before the file is written to the
										// temp folder.
										attchFileName = attchFileName.Replace(':', '_');
										attchFileName = attchFileName.Replace('*', '_');
										attchFileName = attchFileName.Replace('?', '_');
										attchFileName = attchFileName.Replace('>', '_');
										attchFileName = attchFileName.Replace('<', '_');
										attchFileName = attchFileName.Replace('|', '_');
										attchFileName = attchFileName.Replace('\"', '_');
										attchFileName = attchFileName.Replace('\\', '_');
										attchFileName = attchFileName.Replace('/', '_');
										attchFileName = attchFileName.Replace('\t', '_');
										attchFileName = attchFileName.Replace('\n', '_');

										string attchFilePath = tmpPath + "/" + attchFileName;
										attach.Save(attchFilePath);
									}

									string resultContent = string.Empty;
									string charSet = string.Empty;

									string charFileAttribute = string.Empty;

									try
									{
										charSet = "utf-8";
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread63");
									}

									// The HTML page is built exactly as in the HTML branch: meta
									// tag, header lines, library HTML, closing tags.
									resultContent = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + charSet + "\"></head><body>";

									try
									{
										if (task_curMapiMessage.DeliveryTime.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Date : " + task_curMapiMessage.DeliveryTime.ToString() + "</b><br />";
										}
										else if (curMessage.Date.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Date : " + curMessage.Date.ToString() + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread64");
									}

									try
									{
										if (curMessage.From.ToString().Length > 0)
										{
											string strTemp = curMessage.From.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>From : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread65");
									}

									try
									{
										if (curMessage.To.ToString().Length > 0)
										{
											string strTemp = curMessage.To.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>To : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread66");
									}

									try
									{
										if (curMessage.CC.Count > 0)
										{
											string strTemp = curMessage.CC.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>Cc : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread67");
									}

									try
									{
										if (curMessage.Bcc.Count > 0)
										{
											string strTemp = curMessage.Bcc.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>BCc : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread68");
									}

									try
									{
										if (curMessage.Subject.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Subject : " + curMessage.Subject.ToString() + "</b><br />";

											string strInvalidFilenameChars = curMessage.Subject.ToString();
											strInvalidFilenameChars.Trim();
											strInvalidFilenameChars = strInvalidFilenameChars.Replace(':', '_')
											.Replace('*', '_')
											.Replace('?', '_')
											.Replace('>', '_')
											.Replace('<', '_')
											.Replace('|', '_')
											.Replace('\"', '_')
											.Replace('\\', '_')
											.Replace('/', '_')
											.Replace('\t', '_')
											.Replace('\n', '_');
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread69");
									}

									if (EmailAttachments.Length > 0)
									{
										resultContent = resultContent + "<b>Attachment : " + EmailAttachments.ToString() + "</b><br />";
									}

									resultContent += "\r\n";
									resultContent += System.Text.Encoding.UTF8.GetString(resultHtmlBinary);
									resultContent += "</body></html>";

									// The composed page is also written to disk. It is deleted
									// again once the PDF has been made.
									System.IO.File.WriteAllBytes(saveHtmPath, System.Text.Encoding.UTF8.GetBytes(resultContent));

									// The PDF file name follows the same naming, clash suffix,
									// length cap and write check as the other branches, with the
									// .pdf extension.
									string curPdfSaveFileName = "";

									if (iInputValue == 2)
									{
										curPdfSaveFileName = strDestFilePath + "/" + strSavingName + ".pdf";
									}
									else
									{
										if (radioFlag == 1)
										{
											curPdfSaveFileName = strDestFilePath + "/" + strSavingName + ".pdf";
										}
										else
										{
											curPdfSaveFileName = strDestFilePath + "/" + strSavingName + ".pdf";
										}
									}

									if (System.IO.File.Exists(curPdfSaveFileName))
									{
										curPdfSaveFileName = string.Empty;

										if (iInputValue == 2)
										{
											curPdfSaveFileName = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".pdf";
										}
										else
										{
											if (radioFlag == 1)
											{
												curPdfSaveFileName = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".pdf";
											}
											else
											{
												curPdfSaveFileName = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".pdf";
											}
										}
									}

									try
									{
										if (curPdfSaveFileName.Length > 250)
										{
											string strdest = "";
											strdest = curPdfSaveFileName.Remove(250, curPdfSaveFileName.Length - 250);

											curPdfSaveFileName = strdest;
											curPdfSaveFileName += ".pdf";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(curPdfSaveFileName))
											{
												curPdfSaveFileName = strdest + "_" + iFileExtCnt + ".pdf";
												++iFileExtCnt;
											}
										}

										System.IO.File.Create(curPdfSaveFileName).Close();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread70");
									}

									if (System.IO.File.Exists(curPdfSaveFileName))
									{
										System.IO.File.Delete(curPdfSaveFileName);
									}
									else
									{
										// If the write check failed, the PDF falls back to
										// "<dest>/<position>.pdf".
										curPdfSaveFileName = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".pdf";
									}

									try
									{
										// The composed HTML string, not the file on disk, is
										// loaded into Aspose.Words. HTMLCallBack is set as the
										// resource-loading callback, and the document is saved as
										// PDF.
										MemoryStream dataStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(resultContent));
										StreamWriter mySw = new StreamWriter(dataStream);
										mySw.Write(resultContent);
										mySw.Flush();

										HtmlLoadOptions loadOptions = new HtmlLoadOptions();
										loadOptions.ResourceLoadingCallback = new HTMLCallBack();

										Aspose.Words.Document doc = new Aspose.Words.Document(dataStream, loadOptions);
										doc.Save(curPdfSaveFileName, Aspose.Words.SaveFormat.Pdf);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.TP80");
									}

									// Derives the name of the temporary copy: "<dest>/Hello.pdf"
									// becomes "<dest>/Hello1.pdf".
									string pdfWithAttachmentsPath = curPdfSaveFileName.Remove(curPdfSaveFileName.Length - 4);
									pdfWithAttachmentsPath += "1.pdf";

									try
									{
										// Only when the message had named attachments. iText reads
										// the PDF and writes a PDF 2.0 copy that embeds each file
										// in the temp folder under its file name.
										if (EmailAttachments.Length > 0)
										{
											iText.Kernel.Pdf.PdfReader pdfReader = new iText.Kernel.Pdf.PdfReader(curPdfSaveFileName);
											iText.Kernel.Pdf.PdfWriter pdfWriter = new iText.Kernel.Pdf.PdfWriter(pdfWithAttachmentsPath, new iText.Kernel.Pdf.WriterProperties().SetPdfVersion(iText.Kernel.Pdf.PdfVersion.PDF_2_0));
											iText.Kernel.Pdf.PdfDocument pdfDoc = new iText.Kernel.Pdf.PdfDocument(pdfReader, pdfWriter);
											new iText.Layout.Document(pdfDoc);

											foreach (string file in Directory.EnumerateFiles(tmpPath, "*.*", System.IO.SearchOption.TopDirectoryOnly))
											{
												FileInfo fi = new FileInfo(file);
												byte[] attachmentBytes = System.IO.File.ReadAllBytes(file);

												iText.Kernel.Pdf.Filespec.PdfFileSpec fileSpec = iText.Kernel.Pdf.Filespec.PdfFileSpec.CreateEmbeddedFileSpec(pdfDoc, attachmentBytes, null, fi.Name, null, null, null);
												pdfDoc.AddFileAttachment(fi.Name, fileSpec);
											}

											// Closing the document finishes the copy. The original
											// is then deleted and the copy moved into its place,
											// so the final file keeps the original name.
											pdfDoc.Close();

											System.IO.File.Delete(curPdfSaveFileName);
											System.IO.File.Move(pdfWithAttachmentsPath, curPdfSaveFileName);
											System.IO.File.Delete(pdfWithAttachmentsPath);
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.TPR79");
									}

									// When strProductType is "1", WaterMarkPdf is applied to the
									// finished PDF; a failure is only logged.
									if (strProductType == "1")
									{
										try
										{
											WaterMarkPdf(curPdfSaveFileName);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.TPR7901");
										}
									}

									iTotConvertedMsgFiles++;
									iCurConvertedMsgFilesPerFolder++;

									// The intermediate HTML file and the temp attachments are
									// removed once the PDF step ends.
									if (System.IO.File.Exists(saveHtmPath))
									{
										System.IO.File.Delete(saveHtmPath);
									}

									pdfResultPath = saveHtmPath;

									foreach (string file in Directory.EnumerateFiles(tmpPath, "*.*", System.IO.SearchOption.TopDirectoryOnly))
									{
										System.IO.File.Delete(file);
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread74");

									if (System.IO.File.Exists(pdfResultPath))
									{
										System.IO.File.Delete(pdfResultPath);
									}
								}

							}
							else if (iExportType == 8)
							{
								try
								{
									// Type 8 appends the message to the current input's mbox
									// writer opened during input setup. A failed write is logged,
									// and the writer is disposed.
									curMboxWriter.WriteMessage(curMessage);

									iTotConvertedMsgFiles++;
									iCurConvertedMsgFilesPerFolder++;
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread75");

									if (curMboxWriter != null)
									{
										curMboxWriter.Dispose();
									}
								}
							}

							else if (iExportType == 9)
							{
								try
								{
									try
									{
										// Type 9 folder inputs write to that folder's
										// stmboxWriter. File inputs write to the top-level
										// mboxWriter opened during setup.
										if (iInputValue == 1)
										{
											try
											{
												stmboxWriter.WriteMessage(curMessage);
												iTotConvertedMsgFiles++;
												iCurConvertedMsgFilesPerFolder++;
											}
											catch (Exception eX)
											{
												string strX = string.Format("{0} exception caught", eX);
												Log.WriteErrorLog(" " + strX + " in VC.Thread162");

												if (stmboxWriter != null)
												{
													stmboxWriter.Dispose();
												}
											}
										}
										else
										{
											try
											{
												mboxWriter.WriteMessage(curMessage);
												iTotConvertedMsgFiles++;
												iCurConvertedMsgFilesPerFolder++;
											}
											catch (Exception eX)
											{
												string strX = string.Format("{0} exception caught", eX);
												Log.WriteErrorLog(" " + strX + " in VC.Thread163");

												if (mboxWriter != null)
												{
													mboxWriter.Dispose();
												}
											}
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread165");
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread30");
								}
							}

							else if (iExportType == 10)
							{
								try
								{
									try
									{
										bool flag = false;

										try
										{
											// Measures the message as EML in memory. Only messages
											// smaller than 26214400 bytes (25 × 1024 × 1024) are
											// appended; larger ones are skipped and not counted as
											// converted.
											System.IO.MemoryStream curMessageStream = new System.IO.MemoryStream();
											curMessage.Save(curMessageStream, SaveOptions.DefaultEml);
											if (curMessageStream.Length < 26214400)
											{
												flag = true;
											}
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread180");
										}

										// Retry loop. A successful append, or a skipped large
										// message, leaves at once. After a failed append, the
										// worker waits until IMAPAppendAlertReturnFlag is changed
										// from 2; a value of 1 stops retrying, and any other value
										// tries the same message again.
										while (true)
										{
											try
											{
												if (flag)
												{
													// The message is appended to the server folder named
													// in strDestFilePath, which the input setup set to
													// the root or to a subfolder.
													imapClient.AppendMessages(strDestFilePath, curMessage);
													iTotConvertedMsgFiles++;
													iCurConvertedMsgFilesPerFolder++;
												}
												break;
											}
											catch (Exception eX)
											{
												string strX = string.Format("{0} exception caught", eX);
												Log.WriteErrorLog(" " + strX + " in VC.Thread181");

												IMAPAppendAlertReturnFlag = 2;

												do
												{
												} while (IMAPAppendAlertReturnFlag == 2);

												if (IMAPAppendAlertReturnFlag == 1)
												{
													break;
												}
											}
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread182");
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread30");
								}
							}

							else if (iExportType == 11)
							{
								// DOC export. It builds the same HTML page as the HTML branch,
								// converts that page with Aspose.Words, and then deletes the
								// intermediate HTML file.
								try
								{
									string strSavingName = string.Empty;
									string strFileNameToSave = string.Empty;
									try
									{
										strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread35");
										strSavingName = iCurMsgFilesinFolderCount.ToString();
									}

									// As in the HTML branch, attachments go into
									// "<dest>/Attachments" when that folder can be created, and
									// into the destination otherwise.
									string filePath = strDestFilePath;

									if (iInputValue == 2)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
									}
									else
									{
										if (radioFlag == 1)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
										}
										else
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
										}
									}

									try
									{
										if (System.IO.Directory.Exists(filePath))
										{
											filePath += "/" + "Attachments";
											try
											{
												System.IO.Directory.CreateDirectory(filePath);
											}
											catch (Exception eX)
											{
												string strX = string.Format("{0} exception caught", eX);
												Log.WriteErrorLog(" " + strX + " in VC.Thread36");
												filePath = strDestFilePath;
											}
										}
										else
										{
											filePath = strDestFilePath;
										}

									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread37");
										filePath = strDestFilePath;
									}

									if (System.IO.File.Exists(strFileNameToSave))
									{
										strFileNameToSave = string.Empty;

										if (iInputValue == 2)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
										}
										else
										{
											if (radioFlag == 1)
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
											else
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
										}
									}

									try
									{
										if (strFileNameToSave.Length > 250)
										{
											string strdest = "";
											strdest = strFileNameToSave.Remove(250, strFileNameToSave.Length - 250);

											strFileNameToSave = strdest;
											strFileNameToSave += ".html";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(strFileNameToSave))
											{
												strFileNameToSave = strdest + "_" + iFileExtCnt + ".html";
												++iFileExtCnt;
											}
										}

										System.IO.File.Create(strFileNameToSave).Close();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread38");
									}

									if (System.IO.File.Exists(strFileNameToSave))
									{
										try
										{
											System.IO.File.Delete(strFileNameToSave);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread39");

											strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".html";
										}
									}
									else
									{
										strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".html";
									}

									string saveHtmPath = strFileNameToSave;

									try
									{
										curMessage.BodyEncoding = System.Text.Encoding.UTF8;
										curMessage.Save(saveHtmPath, SaveOptions.DefaultHtml);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread40 func");
									}

									int iExtensionlen = saveHtmPath.Length;
									string strDestFilePathofWord = "";
									try
									{
										// Replaces the last four characters of the HTML path with
										// "doc", so "<dest>/Hello.html" becomes
										// "<dest>/Hello.doc".
										strDestFilePathofWord = saveHtmPath.Substring(0, iExtensionlen - 4);

										strDestFilePathofWord += "doc";

										// A path over 250 characters is cut and ends in ".doc",
										// with "_0", "_1" and so on tried while that name exists.
										if (strDestFilePathofWord.Length > 250)
										{
											string strdest = "";
											strdest = saveHtmPath.Remove(250, saveHtmPath.Length - 250);

											strDestFilePathofWord = strdest;
											strDestFilePathofWord += ".doc";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(strDestFilePathofWord))
											{
												strDestFilePathofWord = strdest + "_" + iFileExtCnt + ".doc";
												++iFileExtCnt;
											}
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread130");
									}

									// The library HTML is read back; the bytes become the body
									// part of the page built below.
									byte[] resultHtmlBinary = System.IO.File.ReadAllBytes(saveHtmPath);

									MapiMessage ExportmapiMsg = null;
									try
									{
										ExportmapiMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(curMessage, MapiConversionOptions.UnicodeFormat);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread41");
									}

									string EmailDate = string.Empty;
									try
									{
										EmailDate = curMessage.Date.ToString();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread42");
									}

									string EmailCCs = string.Empty;
									try
									{
										if (curMessage.CC.Count > 0)
										{
											EmailCCs = curMessage.CC.ToString();
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread43");
									}

									string EmailAttachments = string.Empty;
									try
									{
										foreach (Aspose.Email.Mapi.MapiAttachment attach in ExportmapiMsg.Attachments)
										{
											string attchFileName = string.Empty;
											if (null != attach.LongFileName)
											{
												attchFileName = attach.LongFileName;
											}
											else if (null != attach.DisplayName)
											{
												attchFileName = attach.DisplayName;
											}
											else if (null != attach.FileName)
											{
												attchFileName = attach.FileName;
											}

											if (attchFileName.Length > 0)
											{
												EmailAttachments += attchFileName;
												EmailAttachments += ";";
											}

											attchFileName.Trim();
											attchFileName = attchFileName.Replace(':', '_');
											attchFileName = attchFileName.Replace('*', '_');
											attchFileName = attchFileName.Replace('?', '_');
											attchFileName = attchFileName.Replace('>', '_');
											attchFileName = attchFileName.Replace('<', '_');
											attchFileName = attchFileName.Replace('|', '_');
											attchFileName = attchFileName.Replace('\"', '_');
											attchFileName = attchFileName.Replace('\\', '_');
											attchFileName = attchFileName.Replace('/', '_');
											attchFileName = attchFileName.Replace('\t', '_');
											attchFileName = attchFileName.Replace('\n', '_');

											// Attachments here keep every file: a name clash adds
											// a counter before the extension, so "report.pdf"
											// becomes "report_1.pdf", then "report_2.pdf".
											string attchFilePath = filePath + "/" + attchFileName;

											string curatchFilePath = attchFilePath;
											int iAttachFilecurcnt = 1;
											while (System.IO.File.Exists(attchFilePath))
											{
												// The counter is always applied to the original
												// name, not to the last candidate, so suffixes never
												// stack ("report_1_2.pdf" cannot occur).
												FileInfo attachedFile = new FileInfo(curatchFilePath);

												String attachedFileDirectoryName = attachedFile.DirectoryName;
												String attachedFileName = attachedFile.Name;
												String attachedFileExtention = attachedFile.Extension;
												String attachedFileNameWithoutExtenstion = attachedFileName.Remove(attachedFileName.Length - attachedFileExtention.Length, attachedFileExtention.Length);

												attchFilePath = filePath + "/" + attachedFileNameWithoutExtenstion + "_" + iAttachFilecurcnt + attachedFileExtention;
												iAttachFilecurcnt += 1;
											}

											attach.Save(attchFilePath);
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread44");
									}

									string resultContent = string.Empty;
									string charSet = string.Empty;

									string charFileAttribute = string.Empty;

									try
									{
										charSet = "utf-8";
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread45");
									}

									// The page is composed in the same order as in the HTML
									// branch; only the final conversion differs.
									resultContent = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + charSet + "\"></head><body>";

									try
									{
										if (task_curMapiMessage.DeliveryTime.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Date : " + task_curMapiMessage.DeliveryTime.ToString() + "</b><br />";
										}
										else if (curMessage.Date.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Date : " + curMessage.Date.ToString() + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread46");
									}

									try
									{
										if (curMessage.From.ToString().Length > 0)
										{
											string strTemp = curMessage.From.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>From : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread47");
									}

									try
									{
										if (curMessage.To.ToString().Length > 0)
										{
											string strTemp = curMessage.To.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>To : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread48");
									}

									try
									{
										if (curMessage.CC.Count > 0)
										{
											string strTemp = curMessage.CC.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>Cc : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread49");
									}

									try
									{
										if (curMessage.Bcc.Count > 0)
										{
											string strTemp = curMessage.Bcc.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>BCc : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread50");
									}

									try
									{
										if (curMessage.Subject.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Subject : " + curMessage.Subject.ToString() + "</b><br />";

											string strInvalidFilenameChars = curMessage.Subject.ToString();
											strInvalidFilenameChars.Trim();
											strInvalidFilenameChars = strInvalidFilenameChars.Replace(':', '_')
											.Replace('*', '_')
											.Replace('?', '_')
											.Replace('>', '_')
											.Replace('<', '_')
											.Replace('|', '_')
											.Replace('\"', '_')
											.Replace('\\', '_')
											.Replace('/', '_')
											.Replace('\t', '_')
											.Replace('\n', '_');
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread51");
									}

									if (EmailAttachments.Length > 0)
									{
										resultContent = resultContent + "<b>Attachment : " + EmailAttachments.ToString() + "</b><br />";
									}

									resultContent += "\r\n";
									resultContent += System.Text.Encoding.UTF8.GetString(resultHtmlBinary);
									resultContent += "</body></html>";

									try
									{
										string tmp_pfp = "";
										// The .doc name gets a number if it already exists:
										// "Hello.doc" becomes "Hello_1.doc", then "Hello_2.doc".
										tmp_pfp = strDestFilePathofWord.Substring(0, strDestFilePathofWord.Length - 4);

										int sfncnt = 1;
										while (System.IO.File.Exists(strDestFilePathofWord))
										{
											strDestFilePathofWord = tmp_pfp + "_" + sfncnt + ".doc";
											sfncnt++;
										}

										// The composed HTML string is handed to Aspose.Words with
										// HTMLCallBack as the resource-loading callback.
										MemoryStream dataStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(resultContent));
										StreamWriter mySw = new StreamWriter(dataStream);
										mySw.Write(resultContent);
										mySw.Flush();

										HtmlLoadOptions loadOptions = new HtmlLoadOptions();
										loadOptions.ResourceLoadingCallback = new HTMLCallBack();

										Aspose.Words.Document doc = new Aspose.Words.Document(dataStream, loadOptions);
										// Saved in the binary Word format. The message counts as
										// converted only once this Save returns.
										doc.Save(strDestFilePathofWord, Aspose.Words.SaveFormat.Doc);

										iTotConvertedMsgFiles++;
										iCurConvertedMsgFilesPerFolder++;

										// The intermediate HTML file is deleted only after a
										// successful conversion.
										if (System.IO.File.Exists(saveHtmPath))
										{
											System.IO.File.Delete(saveHtmPath);
										}

									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread1441");
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread52");
								}
							}


							else if (iExportType == 12)
							{
								// TXT export follows the DOC branch step by step, but saves with
								// the plain-text format and the .txt extension.
								try
								{
									string strSavingName = string.Empty;
									string strFileNameToSave = string.Empty;
									try
									{
										strSavingName = GetSavingName(task_curMapiMessage, curMessage, iCurMsgFilesinFolderCount, curFileNameOnly);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread35");
										strSavingName = iCurMsgFilesinFolderCount.ToString();
									}

									string filePath = strDestFilePath;

									if (iInputValue == 2)
									{
										strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
									}
									else
									{
										if (radioFlag == 1)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
										}
										else
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + ".html";
										}
									}

									try
									{
										if (System.IO.Directory.Exists(filePath))
										{
											filePath += "/" + "Attachments";
											try
											{
												System.IO.Directory.CreateDirectory(filePath);
											}
											catch (Exception eX)
											{
												string strX = string.Format("{0} exception caught", eX);
												Log.WriteErrorLog(" " + strX + " in VC.Thread36");
												filePath = strDestFilePath;
											}
										}
										else
										{
											filePath = strDestFilePath;
										}

									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread37");
										filePath = strDestFilePath;
									}

									if (System.IO.File.Exists(strFileNameToSave))
									{
										strFileNameToSave = string.Empty;

										if (iInputValue == 2)
										{
											strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
										}
										else
										{
											if (radioFlag == 1)
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
											else
											{
												strFileNameToSave = strDestFilePath + "/" + strSavingName + "_" + iCurMsgFilesinFolderCount.ToString() + ".html";
											}
										}
									}

									try
									{
										if (strFileNameToSave.Length > 250)
										{
											string strdest = "";
											strdest = strFileNameToSave.Remove(250, strFileNameToSave.Length - 250);

											strFileNameToSave = strdest;
											strFileNameToSave += ".html";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(strFileNameToSave))
											{
												strFileNameToSave = strdest + "_" + iFileExtCnt + ".html";
												++iFileExtCnt;
											}
										}

										System.IO.File.Create(strFileNameToSave).Close();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread38");
									}

									if (System.IO.File.Exists(strFileNameToSave))
									{
										try
										{
											System.IO.File.Delete(strFileNameToSave);
										}
										catch (Exception eX)
										{
											string strX = string.Format("{0} exception caught", eX);
											Log.WriteErrorLog(" " + strX + " in VC.Thread39");

											strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".html";
										}
									}
									else
									{
										strFileNameToSave = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".html";
									}

									string saveHtmPath = strFileNameToSave;

									try
									{
										curMessage.BodyEncoding = System.Text.Encoding.UTF8;
										curMessage.Save(saveHtmPath, SaveOptions.DefaultHtml);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread40 func");
									}

									int iExtensionlen = saveHtmPath.Length;
									string strDestFilePathofWord = "";
									try
									{
										// Replaces the last four characters of the HTML path with
										// "txt", so "<dest>/Hello.html" becomes
										// "<dest>/Hello.txt".
										strDestFilePathofWord = saveHtmPath.Substring(0, iExtensionlen - 4);

										strDestFilePathofWord += "txt";

										if (strDestFilePathofWord.Length > 250)
										{
											string strdest = "";
											strdest = saveHtmPath.Remove(250, saveHtmPath.Length - 250);

											strDestFilePathofWord = strdest;
											strDestFilePathofWord += ".txt";

											int iFileExtCnt = 0;
											while (System.IO.File.Exists(strDestFilePathofWord))
											{
												strDestFilePathofWord = strdest + "_" + iFileExtCnt + ".txt";
												++iFileExtCnt;
											}
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread130");
									}

									byte[] resultHtmlBinary = System.IO.File.ReadAllBytes(saveHtmPath);

									MapiMessage ExportmapiMsg = null;
									try
									{
										ExportmapiMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(curMessage, MapiConversionOptions.UnicodeFormat);
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread41");
									}

									string EmailDate = string.Empty;
									try
									{
										EmailDate = curMessage.Date.ToString();
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread42");
									}

									string EmailCCs = string.Empty;
									try
									{
										if (curMessage.CC.Count > 0)
										{
											EmailCCs = curMessage.CC.ToString();
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread43");
									}

									string EmailAttachments = string.Empty;
									try
									{
										foreach (Aspose.Email.Mapi.MapiAttachment attach in ExportmapiMsg.Attachments)
										{
											string attchFileName = string.Empty;
											if (null != attach.LongFileName)
											{
												attchFileName = attach.LongFileName;
											}
											else if (null != attach.DisplayName)
											{
												attchFileName = attach.DisplayName;
											}
											else if (null != attach.FileName)
											{
												attchFileName = attach.FileName;
											}

											if (attchFileName.Length > 0)
											{
												EmailAttachments += attchFileName;
												EmailAttachments += ";";
											}

											attchFileName.Trim();
											attchFileName = attchFileName.Replace(':', '_');
											attchFileName = attchFileName.Replace('*', '_');
											attchFileName = attchFileName.Replace('?', '_');
											attchFileName = attchFileName.Replace('>', '_');
											attchFileName = attchFileName.Replace('<', '_');
											attchFileName = attchFileName.Replace('|', '_');
											attchFileName = attchFileName.Replace('\"', '_');
											attchFileName = attchFileName.Replace('\\', '_');
											attchFileName = attchFileName.Replace('/', '_');
											attchFileName = attchFileName.Replace('\t', '_');
											attchFileName = attchFileName.Replace('\n', '_');

											string attchFilePath = filePath + "/" + attchFileName;

											string curatchFilePath = attchFilePath;
											int iAttachFilecurcnt = 1;
											while (System.IO.File.Exists(attchFilePath))
											{
												FileInfo attachedFile = new FileInfo(curatchFilePath);

												String attachedFileDirectoryName = attachedFile.DirectoryName;
												String attachedFileName = attachedFile.Name;
												String attachedFileExtention = attachedFile.Extension;
												String attachedFileNameWithoutExtenstion = attachedFileName.Remove(attachedFileName.Length - attachedFileExtention.Length, attachedFileExtention.Length);

												attchFilePath = filePath + "/" + attachedFileNameWithoutExtenstion + "_" + iAttachFilecurcnt + attachedFileExtention;
												iAttachFilecurcnt += 1;
											}

											attach.Save(attchFilePath);
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread44");
									}

									string resultContent = string.Empty;
									string charSet = string.Empty;

									string charFileAttribute = string.Empty;

									try
									{
										charSet = "utf-8";
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread45");
									}

									resultContent = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + charSet + "\"></head><body>";

									try
									{
										if (task_curMapiMessage.DeliveryTime.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Date : " + task_curMapiMessage.DeliveryTime.ToString() + "</b><br />";
										}
										else if (curMessage.Date.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Date : " + curMessage.Date.ToString() + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread46");
									}

									try
									{
										if (curMessage.From.ToString().Length > 0)
										{
											string strTemp = curMessage.From.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>From : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread47");
									}

									try
									{
										if (curMessage.To.ToString().Length > 0)
										{
											string strTemp = curMessage.To.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>To : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread48");
									}

									try
									{
										if (curMessage.CC.Count > 0)
										{
											string strTemp = curMessage.CC.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>Cc : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread49");
									}

									try
									{
										if (curMessage.Bcc.Count > 0)
										{
											string strTemp = curMessage.Bcc.ToString();
											strTemp = strTemp.Replace("<", "");
											strTemp = strTemp.Replace(">", "");
											resultContent = resultContent + "<b>BCc : " + strTemp + "</b><br />";
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread50");
									}

									try
									{
										if (curMessage.Subject.ToString().Length > 0)
										{
											resultContent = resultContent + "<b>Subject : " + curMessage.Subject.ToString() + "</b><br />";

											string strInvalidFilenameChars = curMessage.Subject.ToString();
											strInvalidFilenameChars.Trim();
											strInvalidFilenameChars = strInvalidFilenameChars.Replace(':', '_')
											.Replace('*', '_')
											.Replace('?', '_')
											.Replace('>', '_')
											.Replace('<', '_')
											.Replace('|', '_')
											.Replace('\"', '_')
											.Replace('\\', '_')
											.Replace('/', '_')
											.Replace('\t', '_')
											.Replace('\n', '_');
										}
									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread51");
									}

									if (EmailAttachments.Length > 0)
									{
										resultContent = resultContent + "<b>Attachment : " + EmailAttachments.ToString() + "</b><br />";
									}

									resultContent += "\r\n";
									resultContent += System.Text.Encoding.UTF8.GetString(resultHtmlBinary);
									resultContent += "</body></html>";

									// A clash numbers the .txt file the same way: "Hello.txt"
									// becomes "Hello_1.txt", then "Hello_2.txt".
									try
									{
										string tmp_pfp = "";
										tmp_pfp = strDestFilePathofWord.Substring(0, strDestFilePathofWord.Length - 4);

										int sfncnt = 1;
										while (System.IO.File.Exists(strDestFilePathofWord))
										{
											strDestFilePathofWord = tmp_pfp + "_" + sfncnt + ".txt";
											sfncnt++;
										}

										MemoryStream dataStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(resultContent));
										StreamWriter mySw = new StreamWriter(dataStream);
										mySw.Write(resultContent);
										mySw.Flush();

										HtmlLoadOptions loadOptions = new HtmlLoadOptions();
										loadOptions.ResourceLoadingCallback = new HTMLCallBack();

										Aspose.Words.Document doc = new Aspose.Words.Document(dataStream, loadOptions);
										// With the Text save format, Aspose.Words writes the page
										// as plain text, so the header lines and the body end up
										// as lines of text.
										doc.Save(strDestFilePathofWord, Aspose.Words.SaveFormat.Text);

										iTotConvertedMsgFiles++;
										iCurConvertedMsgFilesPerFolder++;

										if (System.IO.File.Exists(saveHtmPath))
										{
											System.IO.File.Delete(saveHtmPath);
										}

									}
									catch (Exception eX)
									{
										string strX = string.Format("{0} exception caught", eX);
										Log.WriteErrorLog(" " + strX + " in VC.Thread1441");
									}
								}
								catch (Exception eX)
								{
									string strX = string.Format("{0} exception caught", eX);
									Log.WriteErrorLog(" " + strX + " in VC.Thread52");
								}
							}

							// Both message objects are released after whichever branch ran; the
							// failure paths that skip ahead release them themselves.
							if (task_curMapiMessage != null)
							{
								task_curMapiMessage.Dispose();
							}

							if (curMessage != null)
							{
								curMessage.Dispose();
							}

							// The converted count for this input is stored after every message, so
							// the status list always has the current value.
							CurConvertedFilesPerFolderCountList[iCurInputListFin] = iCurConvertedMsgFilesPerFolder;
						}

						// Reached for every file returned for the input, including names that are
						// not eml. Zero-length files exit earlier without counting, and load
						// failures count themselves before skipping ahead.
						iCurMsgFilesCount++;
						iCurMsgFilesinFolderCount++;
					}

					// The failure count is total minus converted. With strProductType "1" and more
					// than 25 files, it is set only if fewer than 25 files were reached, so files
					// left out by the limit are not reported as failed: 40 files, 25 reached and
					// 25 converted leave it at 0.
					if (TotFilesPerFolderCountList[iCurInputListFin] > CurConvertedFilesPerFolderCountList[iCurInputListFin])
					{
						if (strProductType == "1")
						{
							if (TotFilesPerFolderCountList[iCurInputListFin] > 25)
							{
								if (iCurMsgFilesinFolderCount < 25)
								{
									FailedFilesPerFolderCountList[iCurInputListFin] = TotFilesPerFolderCountList[iCurInputListFin] - CurConvertedFilesPerFolderCountList[iCurInputListFin];
								}
							}
							else
							{
								FailedFilesPerFolderCountList[iCurInputListFin] = TotFilesPerFolderCountList[iCurInputListFin] - CurConvertedFilesPerFolderCountList[iCurInputListFin];
							}
						}
						else
						{
							FailedFilesPerFolderCountList[iCurInputListFin] = TotFilesPerFolderCountList[iCurInputListFin] - CurConvertedFilesPerFolderCountList[iCurInputListFin];
						}
					}

					// This input's converted count is added to the run total that the summary log
					// reports.
					iCurConvertedMailOverall += CurConvertedFilesPerFolderCountList[iCurInputListFin];

					// An input is marked "aborted" when StopFlag was raised while it ran, and
					// "Complete" otherwise.
					if (StopFlag)
					{
						ExportedStatusList[iCurInputListFin] = "aborted";
					}
					else
					{
						ExportedStatusList[iCurInputListFin] = "Complete";
					}

					if (iInputValue == 1)
					{
						// Remove(0, 1) strips the leading type digit from the entry, so the log
						// shows only the path.
						Log.WriteLog("Folder: " + inputListFin[iCurInputListFin].Remove(0, 1));
						Log.WriteLog("Total Eml/Emlx Files: " + TotFilesPerFolderCountList[iCurInputListFin].ToString());
						Log.WriteLog("Converted Messages Count: " + iCurConvertedMsgFilesPerFolder.ToString());
						Log.WriteLog("Failed Messages Count: " + FailedFilesPerFolderCountList[iCurInputListFin].ToString());
						Log.WriteLog("\n");
					}
					else
					{
						Log.WriteLog("File: " + inputListFin[iCurInputListFin].Remove(0, 1));

						// A single-file input is logged as failed when fewer messages were
						// converted than were counted for it.
						if (TotFilesPerFolderCountList[iCurInputListFin] > CurConvertedFilesPerFolderCountList[iCurInputListFin])
						{
							Log.WriteLog("Conversion Status: Failed");
						}
						else
						{
							Log.WriteLog("Conversion Status: Success");
						}
					}

					// The index advances only here, after all per-input lists have been read and
					// written for this input.
					iCurInputListFin++;

					// Only folder inputs count toward the folder total shown in the status.
					if (iInputValue == 1)
					{
						iCurFoldersCount += 1;
					}

					// Type 8 releases this input's stream and writer and sets both to null, so the
					// repeat cleanup after the loop has nothing left to release.
					if (iExportType == 8)
					{
						try
						{
							if (curMboxFileStream != null)
							{
								curMboxFileStream.Close();
								curMboxFileStream = null;
							}
							if (curMboxWriter != null)
							{
								curMboxWriter.Dispose();
								curMboxWriter = null;
							}
						}
						catch (Exception eX)
						{
							string strX = string.Format("{0} exception caught", eX);
							Log.WriteErrorLog(" " + strX + " in VC.Thread76");

							if (curMboxWriter != null)
							{
								curMboxWriter.Dispose();
							}
						}
					}
				} // end foreach

				// Releases the last input's stream and writer if the loop ended while they were
				// still open.
				if (iExportType == 8)
				{
					try
					{
						if (curMboxFileStream != null)
						{
							curMboxFileStream.Close();
							curMboxFileStream = null;
						}
						if (curMboxWriter != null)
						{
							curMboxWriter.Dispose();
							curMboxWriter = null;
						}
					}
					catch (Exception eX)
					{
						string strX = string.Format("{0} exception caught", eX);
						Log.WriteErrorLog(" " + strX + " in VC.Thread77");

						if (curMboxWriter != null)
						{
							curMboxWriter.Dispose();
						}
					}
				}
				// The PST store is disposed only after all inputs are written; this is the only
				// place the store is closed.
				if (personalStorage != null)
				{
					personalStorage.Dispose();
				}

				// strDestFilePath is logged as it stands after the last input, which can be a
				// per-input subfolder or an IMAP folder name rather than the starting root.
				Log.WriteLog("Destination Path :" + strDestFilePath);
				Log.WriteLog("\n");

				// The summary compares processed and converted counts with the totals computed
				// before the run.
				Log.WriteLog("Total Folders Processed :" + iCurFoldersCount.ToString() + "/" + iTotFoldersCount.ToString());
				Log.WriteLog("Total Files Processed :" + iCurMsgFilesCount.ToString() + "/" + iTotMsgFilesCount.ToString());
				Log.WriteLog("Total Messages Converted : " + iCurConvertedMailOverall.ToString() + "/" + iTotMsgFilesCount.ToString());
				Log.WriteLog("\n");

				if (StopFlag)
				{
					Log.WriteLog("Conversion aborted.");
				}
				else
				{
					Log.WriteLog("Conversion completed successfully");
				}

				Log.WriteLog("----------------------------------------------");

				// The count strings are refreshed one last time, so the final status shows the
				// totals.
				Tab4FolderCountStatusUpdateStr = iCurFoldersCount.ToString() + "/" + iTotFoldersCount.ToString();
				Tab4FilesCountStatusUpdateStr = iCurMsgFilesCount.ToString() + "/" + iTotMsgFilesCount.ToString();

				BeginInvokeOnMainThread(delegate
				{
					Tab4FolderStatusUpdate();
				});
				BeginInvokeOnMainThread(delegate
				{
					UpdateExportStatus();
				});

				// OnExportComplete is queued after the two status updates, so it runs on the main
				// thread after them.
				BeginInvokeOnMainThread(delegate
				{
					OnExportComplete();
				});
			}
			catch (Exception eX)
			{
				// An exception that reaches this catch is only logged; OnExportComplete is not
				// queued on this path.
				string strX = string.Format("{0} exception caught", eX);
				Log.WriteErrorLog(" " + strX + " in VC.Thread78");
			}
		}
		#endregion
	}
}
