/*
 * Sets up output targets for a mail conversion: one mbox file with an open writer per folder,
 * nested mbox files beside SbdExt-suffixed directories for the TB layout, PST folder chains, and
 * free file paths for single EML or EMLX messages. The mbox and message paths are made unique by
 * checking for an existing file and appending an underscore and a counter until the name is free.
 * Paths longer than 219 characters are cut to their first 150 characters before the extension is
 * added. Streams and writers go back through ref parameters, so the caller holds and disposes
 * them. Errors are logged through LogDll and reported as integer codes: the folder methods return
 * 1 on success, while SaveMessageFile returns 0 on success and 1 on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email;
using Aspose.Email.Storage.Mbox;


namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// Builds the mbox path for one folder item and opens writeStream and mboxrdStorageWriter
        /// on it only when TotFilesPerFolderCountList[iForIndex] is positive. With a zero count it
        /// still returns 1 and leaves both ref arguments unchanged. It returns -1 when the stream
        /// or writer cannot be created.
        /// </summary>
        public int CreateMboxFileForFolder(string strNewItem, string strDestFilePath, ref string strCsvFileName, ref string strCsvAttDir, ref FileStream writeStream, ref MboxrdStorageWriter mboxrdStorageWriter, List<int> TotFilesPerFolderCountList, int iForIndex)
        {
            string strPath = string.Empty;
            try
            {
                // Drops one trailing separator so that LastIndexOf finds the separator before the
                // last real segment. An empty strNewItem makes Substring throw, which sends
                // control to the catch below.
                if (strNewItem.Substring(strNewItem.Length - 1, 1) == ConstantsDll.Slash)
                    strNewItem = strNewItem.Remove(strNewItem.Length - 1, 1);

                int ind = strNewItem.LastIndexOf(ConstantsDll.Slash, StringComparison.Ordinal);

                if (ind != -1)
                {
                    // Example: for "Mail" + Slash + "Inbox" + Slash, the trailing separator is
                    // removed, ind points at the remaining separator, and only "Inbox" is kept,
                    // giving strDestFilePath + Slash + "Inbox" + MboxExt. An item without any
                    // separator is used whole.
                    string subString = strNewItem.Substring(ind + 1, strNewItem.Length - ind - 1);
                    strPath = strDestFilePath + ConstantsDll.Slash + subString + ConstantsDll.MboxExt;
                }
                else
                    strPath = strDestFilePath + ConstantsDll.Slash + strNewItem + ConstantsDll.MboxExt;
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                bool Flag = LogDll.WriteErrorLog("EMLConverter Class1.cs Seven" + stringToWrite +
                                                   " Writing with name created with folder items, can duplicate some name so in the end the number may abruptly finish");

                // This fallback puts a VendorName-named mbox file inside a subdirectory named
                // after the whole item, rather than beside the other folder files.
                strPath = strDestFilePath + ConstantsDll.Slash + strNewItem + ConstantsDll.Slash +
                                    ConstantsDll.VendorName + ConstantsDll.MboxExt;
            }

            //Generate the file name which does not exist in destination
            //including if the file path is long for Windows
            if (TotFilesPerFolderCountList[iForIndex] > 0)
            {
                try
                {
                    int iLoopCnt = 1;
                    // strNewPath is the path without its extension. Collision candidates are built
                    // from it as strNewPath_1, strNewPath_2 and so on.
                    string strNewPath = strPath.Remove(strPath.Length - ConstantsDll.MboxExt.Length);
                    // A path longer than 219 characters keeps only its first 150 characters, which
                    // can cut into the folder name. The counter then starts at 0, so the first
                    // clash gives _0 instead of _1.
                    if (strPath.Length > 219)
                    {
                        strNewPath = strPath.Remove(150, strPath.Length - 150);
                        strPath = strNewPath;
                        strPath += ConstantsDll.MboxExt;

                        iLoopCnt = 0;
                    }

                    // The unsuffixed path is checked first, so an existing "Inbox" mbox leads to
                    // "Inbox_1", then "Inbox_2" if that is also taken.
                    while (File.Exists(strPath))
                    {
                        strPath = strNewPath + "_" + iLoopCnt.ToString() + ConstantsDll.MboxExt;
                        iLoopCnt += 1;
                    }
                    // Creating and deleting an empty file checks that the chosen path can be
                    // written. A failure here is only logged, and the stream is still attempted
                    // below.
                    File.Create(strPath).Close();
                    if (File.Exists(strPath))
                        File.Delete(strPath);
                }
                catch (Exception ex)
                {
                    string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                    bool Flag = LogDll.WriteErrorLog("EMLConverter Class1.cs Seven" + stringToWrite +
                                                       " Writing with name created with folder items and given flag");
                }
                
                try
                {
                    #region destination Root

                    // The writer wraps this stream. Whether the stream stays open when the writer
                    // is disposed depends on ConstantsDll.StrMboxLeaveOpen equalling strTrue.
                    writeStream = new FileStream(strPath, FileMode.OpenOrCreate, FileAccess.Write);
                    mboxrdStorageWriter =
                        new MboxrdStorageWriter(writeStream, ConstantsDll.StrMboxLeaveOpen == ConstantsDll.strTrue);

                    #endregion destination Root
                }
                catch (Exception ex)
                {
                    string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                    bool Flag = LogDll.WriteErrorLog("EMLConverter Class1.cs Seven" + stringToWrite +
                                                       " Writing with name created with folder items and given flag in New MBOX Storage Writer");
                    // Only the writer is disposed on this path. A stream opened before the writer
                    // failed is left in writeStream for the caller.
                    if (mboxrdStorageWriter != null)
                        mboxrdStorageWriter.Dispose();
                    return -1;
                }
            }

            return 1;
        }

        //TB folders
        public int CreateThunderbirdFolder(int noTBProfilePath, string strDestFilePath, string TBProfilePath, List<string> inputListFinRoot, int iForIndex, string strNewItem, 
            ref FileStream writeStreamTB, ref MboxrdStorageWriter mboxrdStorageWriterTB)
        {
            string strParentPath = "";
            string strInnerFolderName = "";
            try
            {
                // A noTBProfilePath of 0 builds the tree under strDestFilePath. Any other value
                // builds it under TBProfilePath.
                if (noTBProfilePath == 0)
                    strParentPath = strDestFilePath;
                else
                    strParentPath = TBProfilePath;

                strInnerFolderName = inputListFinRoot[iForIndex];
                // If the root name occurs in strNewItem, Remove drops it plus the next 7
                // characters. When fewer than 7 characters follow it, Remove throws and the outer
                // catch returns -4.
                int iStr = strNewItem.IndexOf(strInnerFolderName, StringComparison.Ordinal);
                if (iStr != -1)
                    strInnerFolderName = strNewItem.Remove(iStr, strInnerFolderName.Length + 7);
                
                string strSbdPath = strParentPath;
                string strParentSbdPath = "";
                // Segments come from a split on '/' regardless of ConstantsDll.Slash. A null
                // result skips the loop, and the method returns 1 without opening a writer.
                string[] dirs = getSubDirInfo(strNewItem);
                if (dirs != null)
                {
                    // Example: for "Inbox/Work" under root P, the first pass creates directory P +
                    // Slash + "Inbox" + SbdExt and an empty file P + Slash + "Inbox". The second
                    // pass creates "Work" + SbdExt inside the Inbox directory and opens the writer
                    // on the file "Work" beside it.
                    for (int i = 0; i < dirs.Length; i = i + 1)
                    {
                        string strDirName = dirs[i];

                        // strParentSbdPath keeps the previous level's directory, because each
                        // folder's mbox file sits beside its own SbdExt directory, not inside it.
                        strParentSbdPath = strSbdPath;
                        strSbdPath = strSbdPath + ConstantsDll.Slash + strDirName + ConstantsDll.SbdExt;

                        if (!Directory.Exists(strSbdPath))
                        {
                            Directory.CreateDirectory(strSbdPath);
                        }
                        if (Directory.Exists(strSbdPath))
                        {
                            try
                            {
                                string strMboxPath = strParentSbdPath + ConstantsDll.Slash + strDirName;
                                // An existing mbox file is left as it is. If the last segment's
                                // file already exists, no writer is opened, and the method still
                                // returns 1 with the ref arguments unchanged.
                                if (!File.Exists(strMboxPath))
                                {
                                    // Only the deepest segment gets an open writer. Each
                                    // intermediate level gets an empty file so that every parent
                                    // folder has its own mbox file.
                                    if (i == (dirs.Length) - 1)
                                    {
                                        #region destination Root
                                        
                                        try
                                        {
                                            writeStreamTB = new FileStream(strMboxPath, FileMode.OpenOrCreate, FileAccess.Write);
                                            mboxrdStorageWriterTB = new MboxrdStorageWriter(writeStreamTB, ConstantsDll.StrMboxLeaveOpen == ConstantsDll.strTrue);
                                        }
                                        catch (Exception ex)
                                        {
                                            string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                                            bool Flag =
                                                LogDll.WriteErrorLog("EMLConverter Class1.cs Eight" + stringToWrite +
                                                                     " Writing with name created with folder items and given flag in New MBOX Storage Writer");
                                            if (mboxrdStorageWriterTB != null)
                                                mboxrdStorageWriterTB.Dispose();
                                            // Return codes: -2 means the writer could not be
                                            // opened, -3 means a step at one level failed, -4
                                            // means an error outside that inner block, and 1 means
                                            // success.
                                            return -2;
                                        }
                                        
                                        #endregion destination Root
                                    }
                                    else
                                        File.Create(strMboxPath).Close();
                                }

                            }
                            catch (Exception ex)
                            {
                                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                                bool Flag =
                                    LogDll.WriteErrorLog("EMLConverter Class1.cs Eight" + stringToWrite +
                                                         " Writing with name created with folder items and given flag");
                                return -3;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                bool Flag =
                    LogDll.WriteErrorLog("EMLConverter Class1.cs Eight" + stringToWrite +
                                         " Main Try Catch");
                return -4;
            }

            return 1;
        }

        //MBOX
        public string[] getSubDirInfo(string dir)
        {
            try
            {
                // Splits on '/' only. Consecutive or trailing slashes produce empty segments, and
                // an empty string yields one empty segment. A null dir throws inside the try, so
                // the catch logs and returns null.
                return dir.Split('/');
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                bool Flag = LogDll.WriteErrorLog("EMLConverter Class1.cs getSubDirInfo" + stringToWrite +
                                                   " only last part of the destination root is saved and not the entire path folder, make changes in code for it to work.");
                return null;
            }
        }
        

        //PST
        public int AddPstFolders(string strNewItem, ref FolderInfo folderInfo_Write)
        {
            // Walks or builds the PST folder chain for a '/'-separated path, starting at
            // folderInfo_Write and leaving it on the deepest folder. Existing subfolders are
            // reused and missing ones are added. Returns 1 on success and 0 on any exception, in
            // which case folderInfo_Write may already point at an intermediate folder.
            int LastInd = 0;
            string innerString = strNewItem;

            try
            {
                while (LastInd != -1)
                {
                    // Example: for "Inbox/Work", LastInd is 5, "Inbox" is resolved, and
                    // innerString becomes "Work". The next pass finds no '/', resolves "Work" and
                    // breaks. The loop always ends through those breaks, never through its while
                    // condition.
                    LastInd = innerString.IndexOf('/');
                    if (LastInd != -1)
                    {
                        string strFolderName = innerString.Substring(0, LastInd);
                        FolderInfo subFolder = folderInfo_Write.GetSubFolder(strFolderName, true);
                        if (subFolder == null)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strFolderName);
                        }
                        else
                        {
                            folderInfo_Write = subFolder;
                        }
                        innerString = innerString.Remove(0, (LastInd + 1));
                    }
                    else
                    {
                        FolderInfo lastSubFolder = folderInfo_Write.GetSubFolder(innerString, true);
                        if (lastSubFolder == null)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(innerString);
                            break;
                        }
                        else
                        {
                            folderInfo_Write = lastSubFolder;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                bool Flag =
                    LogDll.WriteErrorLog("EMLConverter Class1.cs Nine" + stringToWrite +
                                         " encounterd while searching the folder creation; " +
                                         "Folder path presence not determined");
                return 0;
            }
            return 1;
        }

        //PST, MSG, EML
        public int SaveMessageFile(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iCurMsgFilesinFolderCount,
            string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag, int iExportType)
        {
            // Picks a free file path for one message and saves mailMessageObj there, as EML or,
            // when iExportType equals iEmlxExportType, as EMLX. mapiMessageObj is used only to
            // build the name.
            string strSavingName = string.Empty;
            string savingpath = string.Empty;
            int iCounter;

            try
            {
                strSavingName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt,
                   SelectedNamingCon);
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                bool Flag = LogDll.WriteErrorLog("EMLConverter Class1.cs Ten" + stringToWrite +
                                                   "Problem in Get Saving Name");
                // If GetSavingName throws, the message counter becomes the name, so message 12 is
                // saved as "12" plus the extension.
                strSavingName = iCurMsgFilesinFolderCount.ToString();
            }

            // All three branches build the same strDestFilePath + Strsls + name + Stremlext, so
            // iFileFlag and radioFlag do not change the first candidate or the suffixed ones
            // below.
            if (iFileFlag == 0)
            {
                savingpath = strDestFilePath + ConstantsDll.Strsls + strSavingName +
                    ConstantsDll.Stremlext;
            }
            else if (radioFlag == 0)
            {
                savingpath = strDestFilePath + ConstantsDll.Strsls + strSavingName +
                    ConstantsDll.Stremlext;
            }
            else
            {
                savingpath = strDestFilePath + ConstantsDll.Strsls + strSavingName +
                    ConstantsDll.Stremlext;
            }

            // The counter starts at 1, so an existing "Report" file leads to "Report_1", then
            // "Report_2".
            iCounter = 1;
            while (File.Exists(savingpath))
            {
                savingpath = string.Empty;
                if (iFileFlag == 1)
                {
                    savingpath = strDestFilePath + ConstantsDll.Strsls + strSavingName + "_" + iCounter.ToString() +
                        ConstantsDll.Stremlext;
                }
                else if (radioFlag == 1)
                {
                    savingpath = strDestFilePath + ConstantsDll.Strsls + strSavingName + "_" + iCounter.ToString() +
                   ConstantsDll.Stremlext;
                }
                else
                {
                    savingpath = strDestFilePath + ConstantsDll.Strsls + strSavingName + "_" + iCounter.ToString() +
                        ConstantsDll.Stremlext;
                }
                iCounter += 1;
            }

            //Create the file if does not exist
            try
            {
                // An over-long path keeps its first 150 characters, which can drop part of the
                // name and any counter suffix. The counter restarts at 0, so the first clash after
                // cutting gives _0.
                if (savingpath.Length > 219)
                {
                    string strNewPath = savingpath.Remove(150, savingpath.Length - 150);
                    savingpath = strNewPath;
                    savingpath += ConstantsDll.Stremlext;

                    iCounter = 0;

                    while (File.Exists(savingpath))
                    {
                        savingpath = strNewPath + "_" + iCounter.ToString() + ConstantsDll.Stremlext;
                        iCounter += 1;
                    }
                }
                File.Create(savingpath).Close();
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                LogDll.WriteErrorLog("EMLConverter Class1.cs Ten" + stringToWrite +
                                                   "Problem in creating file at the given path");
            }
            // The probe file proves the path can be written. If it was never created or cannot be
            // deleted, the path falls back to the counter name without another existence check.
            if (File.Exists(savingpath))
            {
                try
                {
                    File.Delete(savingpath);
                }
                catch (Exception ex)
                {
                    string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                    LogDll.WriteErrorLog("EMLConverter Class1.cs Ten" + stringToWrite +
                                                       "File exist exception");
                    savingpath = strDestFilePath + ConstantsDll.Strsls + iCurMsgFilesinFolderCount.ToString() +
                                ConstantsDll.Stremlext;
                }
            }
            else
                savingpath = strDestFilePath + ConstantsDll.Strsls + iCurMsgFilesinFolderCount.ToString() +
                            ConstantsDll.Stremlext;

            string strmsgpath = string.Empty;
            string strTmpPath;
            // For EMLX, StrEmlxSuffix is added after the EML extension. A clash then gives name_1
            // + Stremlext + StrEmlxSuffix, and strmsgpath is that same path without the suffix.
            if (iExportType == ConstantsDll.iEmlxExportType)
            {
                savingpath = savingpath + ConstantsDll.StrEmlxSuffix;
                iCounter = 1;
                strTmpPath = savingpath.Remove(savingpath.Length - ConstantsDll.Stremlext.Length - ConstantsDll.StrEmlxSuffix.Length);
                while (File.Exists(savingpath))
                {
                    savingpath = strTmpPath + "_" + iCounter.ToString() + ConstantsDll.Stremlext + ConstantsDll.StrEmlxSuffix;
                    iCounter += 1;
                }
                strmsgpath = savingpath.Remove(savingpath.Length - ConstantsDll.StrEmlxSuffix.Length);
            }

            try
            {
                if (iExportType == ConstantsDll.iEmlxExportType)
                {
                    // EMLX is produced in two steps: the message is saved in MSG format to
                    // strmsgpath, reloaded with MailMessage.Load and saved as EMLX, and then the
                    // intermediate file is deleted.
                    mailMessageObj.Save(strmsgpath, SaveOptions.DefaultMsg);
                    MailMessage.Load(strmsgpath).Save(savingpath, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
                    if (File.Exists(strmsgpath))
                        File.Delete(strmsgpath);
                }
                else
                    mailMessageObj.Save(savingpath, SaveOptions.DefaultEml);
                // Here 0 means the save succeeded, the reverse of the folder methods, where 1
                // means success.
                return 0;
            }
            catch (Exception ex)
            {
                string stringToWrite = string.Format("Exception Occurred : {0}", ex);
                bool Flag = LogDll.WriteErrorLog("EMLConverter Class1.cs Ten" + stringToWrite +
                                                   "Problem in saving the file at the given path");
            }
            return 1;
        }
    }
}
