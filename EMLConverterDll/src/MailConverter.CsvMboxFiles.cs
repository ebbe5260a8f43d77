/*
 * Works out where converted output goes under the destination root, based on a source item path:
 * CSV file names, attachment directories, and an mbox file. Each method takes either the item's
 * parent folder name or its last path segment, builds paths under strDestFilePath, and hands them
 * back through ref parameters. When an exception occurs, it logs through LogDll.WriteErrorLog and
 * falls back to paths directly under the destination root. None of these methods create a CSV
 * file; only CreateMboxFileForFile creates and opens an output file, returning an append
 * FileStream and an MboxrdStorageWriter that the caller then holds.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System;
using System.IO;
using Aspose.Email.Storage.Mbox;

namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// Puts the CSV in a subfolder named after the file's parent folder. For example,
        /// "data/Inbox/a.eml" gives dest/Inbox/VendorName+CsvExt, with attachments in
        /// dest/Inbox/AttachmentsDir. Every path returns 0, so the result never signals failure.
        /// </summary>
        public int CreateCsvFileForFile(string strNewItem, ref string strCsvFileName, string strDestFilePath, ref string strCsvAttDir)
        {
            try
            {
                int intIndex = strNewItem.LastIndexOf("/", StringComparison.Ordinal);
                if (intIndex != -1)
                {
                    // Remove cuts from the last slash to the end, leaving the parent path;
                    // "data/Inbox/a.eml" becomes "data/Inbox".
                    string strDirName = strNewItem.Remove(intIndex, strNewItem.Length - intIndex);
                    intIndex = strDirName.LastIndexOf("/", StringComparison.Ordinal);
                    if (intIndex != -1)
                    {

                        // Keeps only the parent's last segment. If the parent has no slash, as
                        // with "Inbox/a.eml", the whole parent ("Inbox") is used.
                        strDirName = strDirName.Substring(intIndex + 1, strDirName.Length - intIndex - 1);
                    }
                    strCsvFileName = strDestFilePath + "/" + strDirName + "/" + ConstantsDll.VendorName +
                                     ConstantsDll.CsvExt;
                    strCsvAttDir = strDestFilePath + "/" + strDirName + "/" + ConstantsDll.AttachmentsDir;
                    try
                    {
                        // CreateDirectory also creates the intermediate dest/Inbox folder, so this
                        // one call makes the CSV's folder as well as the attachment folder.
                        // Folders that already exist are left as they are.
                        Directory.CreateDirectory(strCsvAttDir);
                    }
                    catch (Exception ex)
                    {
                        string strError = String.Format("Exception: {0}", ex);
                        bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + strError +
                                                           "\r\n...system use 'Inbox' " +
                                                           "instead\r\n");
                        // If the subfolder can't be created, the CSV and attachments go into the
                        // destination root instead.
                        strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + ConstantsDll.CsvExt;
                        if (!File.Exists(strCsvFileName))
                        {
                            int intVar = 1;
                            while (File.Exists(strCsvFileName))
                            {
                                strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + @"_" +
                                                 intVar.ToString() +
                                                 ConstantsDll.CsvExt;
                                intVar += 1;
                            }
                        }
                        strCsvAttDir = strDestFilePath;
                    }
                }
                else
                {
                    // A bare file name has no parent folder, so its output goes straight into the
                    // destination root.
                    strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + ConstantsDll.CsvExt;
                    strCsvAttDir = strDestFilePath;
                    if (!File.Exists(strCsvFileName))
                    {
                        int intVar = 1;
                        while (File.Exists(strCsvFileName))
                        {
                            strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + @"_" +
                                             intVar.ToString() +
                                             ConstantsDll.CsvExt;
                            intVar += 1;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches anything thrown above, including a null strNewItem failing on
                // LastIndexOf, and resets both outputs to the root.
                string strError = String.Format("Exception: {0}", ex);
                bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + strError +
                                                  "\r\n...system use 'Inbox' " +
                                                  "instead\r\n");
                strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + ConstantsDll.CsvExt;
                strCsvAttDir = strDestFilePath;
                if (!File.Exists(strCsvFileName))
                {
                    int intVar = 1;
                    while (File.Exists(strCsvFileName))
                    {
                        strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + @"_" + intVar.ToString() +
                                         ConstantsDll.CsvExt;
                        intVar += 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Names the CSV after a folder path's last segment. For example, "mail/Sent/" becomes
        /// "mail/Sent" and then "Sent", giving dest/Sent+CsvExt. Attachments go to the shared
        /// dest/AttachmentsDir, not a per-folder directory. Every path returns 0.
        /// </summary>
        public int CreateCsvFileForFolder(string strNewItem, string strDestFilePath, ref string strCsvFileName, ref string strCsvAttDir)
        {
            // TrimEnd removes every trailing slash so the last segment isn't empty. A null
            // strNewItem throws here, outside the try, so the exception reaches the caller.
            string strDirName = strNewItem.TrimEnd('/');
            try
            {
                // With no slash, LastIndexOf returns -1, and adding 1 makes the start 0, so the
                // whole name is kept.
                strDirName = strDirName.Substring(strDirName.LastIndexOf("/", StringComparison.Ordinal) + 1);
                strCsvFileName = strDestFilePath + "/" + strDirName + ConstantsDll.CsvExt;
                strCsvAttDir = strDestFilePath + "/" + ConstantsDll.AttachmentsDir;
                Directory.CreateDirectory(strCsvAttDir);
            }
            catch (Exception ex)
            {
                string strError = String.Format("Exception: {0}", ex);
                bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + strError +
                                                   "\r\n...system use the destination folder instead\r\n");
                // Only the attachment directory is reset; strCsvFileName keeps whatever was
                // assigned before the failure, or the caller's value.
                strCsvAttDir = strDestFilePath;
            }
            return 0;
        }

        /// <summary>
        /// Opens an mbox output in a subfolder named after the file's parent folder, derived the
        /// same way as in CreateCsvFileForFile. When the item has a slash, the mbox path is used
        /// only to open writeStream and mboxrdStorageWriter, which reach the caller through ref;
        /// strCsvFileName and strCsvAttDir are left unchanged in that branch. Returns 0 only when
        /// opening the stream or writer throws.
        /// </summary>
        public int CreateMboxFileForFile(string strNewItem, string strDestFilePath, ref string strCsvFileName, 
                        ref string strCsvAttDir, ref FileStream writeStream, ref MboxrdStorageWriter mboxrdStorageWriter)
        {
            string strMboxPath = string.Empty;

            try
            {
                int intIndex = strNewItem.LastIndexOf("/", StringComparison.Ordinal);
                if (intIndex != -1)
                {
                    string strDirName = strNewItem.Remove(intIndex, strNewItem.Length - intIndex);
                    intIndex = strDirName.LastIndexOf("/", StringComparison.Ordinal);
                    if (intIndex != -1)
                    {

                        strDirName = strDirName.Substring(intIndex + 1, strDirName.Length - intIndex - 1);
                    }
                    strMboxPath = strDestFilePath + "/" + strDirName + "/"
                                        + ConstantsDll.VendorName + ConstantsDll.MboxExt;
                    try
                    {
                        // Creates only the subfolder; the mbox file itself is created further
                        // down.
                        Directory.CreateDirectory(strDestFilePath + "/" + strDirName);
                    }
                    catch (Exception ex)
                    {
                        string strError = String.Format("Exception: {0}", ex);
                        bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + 
                                                           strError + 
                                                            "\r\n...system use 'Inbox' " + 
                                                            "instead\r\n");
                        strMboxPath = strDestFilePath + "/" + 
                                              ConstantsDll.VendorName + ConstantsDll.MboxExt;
                        if (!File.Exists(strMboxPath))
                        {
                            int intVar = 1;
                            while (File.Exists(strMboxPath))
                            {
                                strMboxPath = strDestFilePath + "/" 
                                                    + ConstantsDll.VendorName + @"_" + intVar.ToString() + ConstantsDll.MboxExt;
                                intVar += 1;
                            }
                        }
                    }
                    try
                    {
                        // Paths longer than 259 characters are logged as a long path issue. The
                        // file name is replaced with temp.mbox in the same folder, then
                        // temp_0.mbox, temp_1.mbox and so on, until a name that doesn't exist is
                        // found.
                        if (strMboxPath.Length > 259)
                        {
                            string strTemp = strMboxPath.Remove(strMboxPath.LastIndexOf("/", StringComparison.Ordinal));
                            strMboxPath = strTemp;
                            strMboxPath += "/temp.mbox";
                            int intLoopIncrement = 0;
                            while (File.Exists(strMboxPath))
                            {
                                strMboxPath = strTemp + "/temp_" + intLoopIncrement + ".mbox";
                                intLoopIncrement += 1;
                            }
                        }
                        // Appending an empty string creates the file if it is missing and leaves
                        // existing content untouched. If this fails, the error is only logged and
                        // the open below is still attempted.
                        System.IO.File.AppendAllText(strMboxPath, "");
                    }
                    catch (Exception ex)
                    {
                        string strError = String.Format("Exception: {0}", ex);
                        bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + 
                                                           strError + "\r\n WARNING - Long path issue.");

                    }
                    try
                    {
                        // Append mode positions the stream at the end, so messages already in an
                        // existing file are kept and new ones follow them.
                        writeStream = new FileStream(strMboxPath, FileMode.Append, FileAccess.Write);
                        mboxrdStorageWriter = new MboxrdStorageWriter(writeStream, false);
                    }
                    catch (Exception ex)
                    {
                        string strError = String.Format("Exception: {0}", ex);
                        bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " 
                                                           + strError + "\r\n...system use 'Inbox' " + 
                                                           "instead\r\n");
                        // If a constructor threw, its result was never assigned, so this disposes
                        // only a writer the variable already held.
                        if (mboxrdStorageWriter != null)
                            mboxrdStorageWriter.Dispose();
                        return (0);//failure
                    }
                }
                else
                {
                    // With no slash, no stream is opened and the stream refs stay as passed. Only
                    // the name outputs are set, pointing at the root, and the method still returns
                    // 1.
                    strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + ConstantsDll.MboxExt;
                    strCsvAttDir = strDestFilePath;
                }


            }
            catch (Exception ex)
            {
                string strError = String.Format("Exception: {0}", ex);
                bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + strError + 
                                                  "\r\n...system use 'Inbox' " + 
                                                  "instead\r\n");
                // An outer failure also sets the root names and returns 1, so a caller cannot tell
                // it apart from success by the result.
                strCsvFileName = strDestFilePath + "/" + ConstantsDll.VendorName + ConstantsDll.MboxExt;
                strCsvAttDir = strDestFilePath;
            }
            return 1;
        }


        /// <summary>
        /// Names the CSV after the item's last segment, using ConstantsDll.Slash as the separator;
        /// attachments go to the shared dest/AttachmentsDir. Every path returns 1.
        /// </summary>
        public int ResolveAttachmentPaths(string strNewItem, string strDestFilePath, 
                       ref string strCsvFileName, ref string strCsvAttDir)
        {
            try
            {
                // Only one trailing separator is removed. An empty strNewItem makes Substring
                // start at -1 and throw, and a null one throws on Length; both land in the outer
                // catch.
                if (strNewItem.Substring(strNewItem.Length - 1, 1) == ConstantsDll.Slash)
                {
                    strNewItem = strNewItem.Remove(strNewItem.Length - 1, 1);
                }
                int intIndex = strNewItem.LastIndexOf(ConstantsDll.Slash, StringComparison.Ordinal);
                if (intIndex != -1)
                {
                    string strDirName = strNewItem.Substring(intIndex + 1, strNewItem.Length - intIndex - 1);
                    strCsvFileName = strDestFilePath + ConstantsDll.Slash + strDirName + ConstantsDll.CsvExt;
                }
                else
                {
                    // Without a separator, the whole item names the CSV.
                    strCsvFileName = strDestFilePath + ConstantsDll.Slash + strNewItem + ConstantsDll.CsvExt;
                }
               
                try
                {
                    strCsvAttDir = (strDestFilePath + ConstantsDll.Slash + ConstantsDll.AttachmentsDir);
                    Directory.CreateDirectory(strCsvAttDir);
                }
                catch (Exception ex)
                {
                    string strError = String.Format("Exception: {0}", ex);
                    bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + strError + 
                                                       "\r\n...system use 'Inbox' " + 
                                                       "instead\r\n");
                    // This fallback joins with a literal backslash rather than ConstantsDll.Slash,
                    // and uses the whole trimmed strNewItem rather than its last segment.
                    strCsvAttDir = strDestFilePath + @"\" + strNewItem;
                }
            }
            catch (Exception ex)
            {
                string strError = String.Format("Exception: {0}", ex);
                bool status = LogDll.WriteErrorLog("[msstr.Class1.cs]: " + strError +
                                                  "\r\n...system use 'Inbox' " + 
                                                  "instead\r\n");
                // The outer fallback nests both outputs under dest/strNewItem, with the CSV named
                // VendorName+CsvExt inside that folder; nothing is created on disk here.
                strCsvAttDir = strDestFilePath + ConstantsDll.Slash + strNewItem;
                strCsvFileName = strDestFilePath + ConstantsDll.Slash + strNewItem +
                                 ConstantsDll.Slash + ConstantsDll.VendorName + ConstantsDll.CsvExt;
            }
            return 1;
        }
    }
}
