/*
 * Converts one mail message into either an MHTML file or an HTML file with its attachments saved
 * beside it, and returns a status code. SaveHtmlOrMhtFile picks the output kind from iExportType,
 * asks GetSavingName for a base file name and falls back to the message counter when that fails,
 * then adds "_n" suffixes until the path is unused. Before saving, it creates and deletes a probe
 * file at the chosen path to confirm the path can be written. On the HTML path, the saved body is
 * read back and re-encoded to UTF-8. A header table (date, addresses, subject, optional
 * Message-Id, attachment names) is then prepended and the file is rewritten.
 */
using System;
using System.Text;
using Aspose.Email.Mapi;
using Aspose.Email;
using System.IO;
using System.Collections.Generic;
using static EMLConverter.ConstantsDll;

namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// mailMessageObj supplies the body and most header values, and mapiMessageObj supplies the
        /// delivery time, Internet Message-Id and fallback attachments. Most failures are logged
        /// through LogDll rather than thrown. The return value is 0 unless a Save call succeeds.
        /// </summary>
        public int SaveHtmlOrMhtFile(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iCurMsgFilesinFolderCount, string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag, int iExportType)
        {
            // Stays 0 unless mailMessageObj.Save succeeds, when it becomes
            // ExportFlag.GenericSuccess; the caller can tell success from this value alone.
            int iExportFlag = 0;
            // When iExportType equals ExportType.EML, the message is written as a single MHTML
            // file; any other value takes the HTML-plus-attachments path below.
            if (iExportType == (int)ConstantsDll.ExportType.EML)
            {
                string savingName = string.Empty;
                string destinationName = string.Empty;
                try
                {
                    savingName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string strMsg = string.Format("EMLConverterDLL : 7311 : The exception is  {0}\n", ex);
                    bool bExportFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "Converting the Filename in Custom Naming");
                    // A naming failure falls back to the message counter, so message 12 becomes
                    // "12" and then "12.mht".
                    savingName = iCurMsgFilesinFolderCount.ToString();
                }
                // iFileFlag and radioFlag select among three branches, but each branch builds the
                // same "<folder>/<name>.mht" path.
                if (iFileFlag == (int)SplitSeperateflag.SeperateFile)
                {
                    destinationName = strDestFilePath + @"/" + savingName + ".mht";
                }

                else if (radioFlag == (int)ConversionType.oneTone)
                {
                    destinationName = strDestFilePath + @"/" + savingName + ".mht";
                }
                else
                {
                    destinationName = strDestFilePath + @"/" + savingName + ".mht";
                }
                // Collision suffixes start at 1. If "Inbox.mht" exists, the loop tries
                // "Inbox_1.mht", then "Inbox_2.mht", and keeps the first path that does not exist.
                int counter = 1;
                while (File.Exists(destinationName))
                {
                    destinationName = "";
                    if (iFileFlag == (int)SplitSeperateflag.SeperateFile)
                    {
                        destinationName = strDestFilePath + @"/" + savingName + "_" + counter + ".mht";
                    }
                    else if (radioFlag == (int)ConversionType.oneTone)
                    {
                        destinationName = strDestFilePath + @"/" + savingName + "_" + counter + ".mht";
                    }
                    else
                    {
                        destinationName = strDestFilePath + @"/" + savingName + "_" + counter + ".mht";
                    }

                    counter = counter + 1;
                }
                try
                {
                    // Paths longer than 248 characters keep only their first 244 characters, then
                    // ".mht" is added back. A 300-character path becomes 244 + 4 = 248 characters;
                    // the cut can drop the old extension and any "_n" suffix.
                    if (destinationName.Length > 248)
                    {
                        string filename = destinationName.Remove(244, destinationName.Length - 244);
                        destinationName = filename;
                        destinationName += ".mht";
                        int i = 0;
                        // After truncation, the suffix counter starts at 0, unlike the loop above,
                        // so the first alternative is "<cut>_0.mht".
                        while (File.Exists(destinationName))
                        {
                            destinationName = filename + "_" + i + ".mht";
                            i = i + 1;
                        }
                    }
                    // Creates an empty file and closes it at once, as a probe that the path is
                    // valid and writable. A failure here is only logged; the Exists check below
                    // then sees no file.
                    File.Create(destinationName).Close();
                }
                catch (Exception ex)
                {
                    string strMsg = string.Format("EMLConverterDLL : 7438 : The exception is  {0}\n", ex);
                    LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Deleting the file");
                }
                // If the probe file exists it is deleted, so Save starts from a missing file. If
                // the probe was never created, the name falls back to "<folder>/<counter>.mht",
                // which is not checked for collisions.
                if (File.Exists(destinationName))
                {
                    try
                    {
                        File.Delete(destinationName);
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7452 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Deleting the file");
                        // If the probe cannot be deleted, the counter-based name is used instead
                        // of the probed path.
                        destinationName = strDestFilePath + @"/" + iCurMsgFilesinFolderCount + ".mht";
                    }
                }
                else
                {
                    destinationName = strDestFilePath + @"/" + iCurMsgFilesinFolderCount + ".mht";
                }
                try
                {
                    // DefaultMhtml save options write the whole message, with inline parts, into
                    // the one .mht file; the success flag is set only when this call returns.
                    mailMessageObj.Save(destinationName, Aspose.Email.SaveOptions.DefaultMhtml);
                    iExportFlag = (int)ExportFlag.GenericSuccess;
                }
                catch (Exception ex)
                {
                    string strMsg = string.Format("EMLConverterDLL : 7558 : The exception is  {0}\n", ex);
                    bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Saving the eml file");
                }
            }
            else
            {
                // This outer try covers the whole HTML path. An exception not caught by an inner
                // block skips the remaining steps and is logged under 8229; the return value then
                // keeps whatever iExportFlag held at that point.
                try
                {
                    String savingName = string.Empty;
                    String destinationName = string.Empty;
                    String destinationPath;

                    try
                    {
                        savingName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt, SelectedNamingCon);
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7583 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "Converting the Filename in Custom Naming");
                        // Same fallback as the MHT path: the counter becomes the base name, so
                        // message 5 gives "5.html".
                        savingName = iCurMsgFilesinFolderCount.ToString();
                    }
                    // destinationPath is the folder for saved attachments. The HTML file path is
                    // always built from strDestFilePath, so both land in the same folder.
                    destinationPath = strDestFilePath;
                    if (iFileFlag == (int)SplitSeperateflag.SeperateFile)
                    {
                        destinationName = strDestFilePath + @"/" + savingName + ".html";
                    }
                    else if (radioFlag == (int)ConversionType.oneTone)
                    {
                        destinationName = strDestFilePath + @"/" + savingName + ".html";
                    }
                    else
                    {
                        destinationName = strDestFilePath + @"/" + savingName + ".html";
                    }

                    try
                    {

                        // When the folder exists, a trailing "/" is appended and CreateDirectory
                        // is called on it; that call does not fail on an existing folder. Any
                        // error, or a missing folder, resets destinationPath to strDestFilePath.
                        if (Directory.Exists(destinationPath))
                        {
                            destinationPath += @"/";
                            try
                            {
                                Directory.CreateDirectory(destinationPath);
                            }
                            catch (Exception ex)
                            {
                                string strMsg = string.Format("EMLConverterDLL : 7630 : The exception is  {0}\n", ex);
                                bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "If directory already exists");
                                destinationPath = strDestFilePath;
                            }

                        }
                        else
                        {
                            destinationPath = strDestFilePath;
                        }

                    }

                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7646 : The exception is  {0}\n", ex);
                        LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Create Directory");
                        destinationPath = strDestFilePath;
                    }
                    // Same collision scheme as the MHT path: "Mail.html", then "Mail_1.html",
                    // "Mail_2.html", and so on.
                    int counter = 1;

                    while (File.Exists(destinationName))
                    {
                        destinationName = "";

                        if (iFileFlag == (int)SplitSeperateflag.SeperateFile)
                        {
                            destinationName = strDestFilePath + @"/" + savingName + "_" + counter + ".html";
                        }
                        else if (radioFlag == (int)ConversionType.oneTone)
                        {
                            destinationName = strDestFilePath + @"/" + savingName + "_" + counter + ".html";
                        }
                        else
                        {
                            destinationName = strDestFilePath + @"/" + savingName + "_" + counter + ".html";
                        }

                        counter = counter + 1;
                    }
                    try
                    {
                        // A path over 248 characters keeps its first 244 characters and gets
                        // ".html" back, for 249 characters in all. A collision then tries
                        // "<cut>_0.html", "<cut>_1.html" and so on.
                        if (destinationName.Length > 248)
                        {
                            string filename = destinationName.Remove(244, destinationName.Length - 244);
                            destinationName = filename;
                            destinationName += ".html";
                            int j = 0;
                            while (File.Exists(destinationName))
                            {
                                destinationName = filename + "_" + j + ".html";
                                j = j + 1;
                            }
                        }
                        // Creates an empty probe file to confirm the path can be written; failure
                        // is logged, and the Exists check below then picks the counter-based name.
                        File.Create(destinationName).Close();
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7703 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Deleting the file");
                    }
                    // The probe file is removed before Save. A missing or undeletable probe
                    // switches to "<folder>/<counter>.html".
                    if (File.Exists(destinationName))
                    {
                        try
                        {
                            File.Delete(destinationName);
                        }
                        catch (Exception ex)
                        {
                            string strMsg = string.Format("EMLConverterDLL : 7717 : The exception is  {0}\n", ex);
                            LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Deleting the file");
                            destinationName = strDestFilePath + @"/" + iCurMsgFilesinFolderCount + ".html";
                        }
                    }
                    else
                    {
                        destinationName = strDestFilePath + @"/" + iCurMsgFilesinFolderCount + ".html";
                    }
                    // filePath holds the final name, because later steps read this same file back
                    // and overwrite it.
                    string filePath = destinationName;
                    try
                    {
                        // DefaultHtml writes only the message body as HTML; attachments are not
                        // embedded, which is why they are saved separately below.
                        mailMessageObj.Save(filePath, Aspose.Email.SaveOptions.DefaultHtml);
                        // The flag is set here, so a failure in any later step (header,
                        // attachments, rewrite) still returns success.
                        iExportFlag = (int)ExportFlag.GenericSuccess;
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7742 : The exception is  {0}\n", ex);
                        bool bExportFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg + "While Saving the file in html");
                    }
                    // Reads back the raw bytes Save just wrote. If Save failed and no file exists,
                    // this throws and the outer catch ends the HTML path.
                    byte[] htmlBytes = System.IO.File.ReadAllBytes(filePath);


                    MapiMessage msg = null;
                    try
                    {
                        // Attachments are listed from a fresh Unicode MapiMessage built from
                        // mailMessageObj. If that conversion fails, the attachments of
                        // mapiMessageObj are used instead.
                        msg = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : While reading the mails from MailMEssage(msg) : The exception is  {0}\n", ex);
                        LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                        msg = mapiMessageObj;
                    }
                    // Collects display names as "a.pdf; b.docx; ", which later fill the
                    // Attachments line of the header.
                    string attchmentNames = string.Empty;


                    try
                    {
                        // One try wraps the whole loop, so an exception outside the per-attachment
                        // Save catch stops the remaining attachments; a failing Save only skips
                        // its own attachment.
                        foreach (MapiAttachment attachment in msg.Attachments)
                        {
                            // Inline attachments and text/calendar parts are skipped; the MIME tag
                            // comparison is exact and case-sensitive.
                            if (!attachment.IsInline)
                            {
                                if (attachment.MimeTag != "text/calendar")
                                {

                                    string singleAttchLongFileName = string.Empty;

                                    // The name comes from LongFileName if set, else DisplayName,
                                    // else FileName; if all three are null it stays empty.
                                    if (attachment.LongFileName != null)
                                    {
                                        singleAttchLongFileName = attachment.LongFileName;
                                    }
                                    else if (attachment.DisplayName != null)
                                    {
                                        singleAttchLongFileName = attachment.DisplayName;
                                    }

                                    else if (attachment.FileName != null)
                                    {
                                        singleAttchLongFileName = attachment.FileName;
                                    }


                                    // A TNEF part gets ".att" appended, so a part named "winmail"
                                    // is listed and saved as "winmail.att".
                                    if (attachment.MimeTag == "application/ms-tnef")
                                    {
                                        singleAttchLongFileName += ".att";
                                    }
                                    // The header list uses the name before the character cleanup
                                    // below, so it can differ from the saved file name; empty
                                    // names are left out.
                                    if (singleAttchLongFileName.Length > 0)
                                    {
                                        attchmentNames += singleAttchLongFileName;
                                        attchmentNames += "; ";
                                    }

                                    // Strips characters Windows does not allow in file names, and
                                    // also "#", "$" and "%". A colon becomes a space, so "Re:
                                    // plan?.txt" becomes "Re  plan.txt".
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"/", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"\", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"?", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"*", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"""", "");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@":", @" ");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"<", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@">", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"|", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"#", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"$", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"%", @"");
                                    singleAttchLongFileName = singleAttchLongFileName.Replace(@"*", @"");


                                    // Attachments go into destinationPath, the same folder as the
                                    // HTML file.
                                    string saveAttchmentsPath = destinationPath + @"/" + singleAttchLongFileName;

                                    FileInfo attchFileInfo = new FileInfo(saveAttchmentsPath);

                                    // The name is split into stem and extension so the collision
                                    // suffix goes before the extension: "a.pdf" gives stem "a" and
                                    // ext ".pdf"; a name without a dot gives an empty ext.
                                    string filename = attchFileInfo.Name;
                                    string ext = attchFileInfo.Extension;
                                    String tempFile = filename.Remove(filename.Length - ext.Length, ext.Length);
                                    int z = 0;
                                    // Collision suffixes start at 0: if "a.pdf" exists, "a_0.pdf"
                                    // is tried, then "a_1.pdf", until a free name is found.
                                    while (File.Exists(saveAttchmentsPath))
                                    {
                                        saveAttchmentsPath = destinationPath + @"/" + tempFile + "_" + z + ext;
                                        z = z + 1;
                                    }
                                    try
                                    {
                                        // A failed Save is logged and the loop continues with the
                                        // next attachment.
                                        attachment.Save(saveAttchmentsPath);
                                    }
                                    catch (Exception ex)
                                    {
                                        string strMsg = string.Format("EMLConverterDLL : 7871 : The exception is  {0}\n", ex);
                                        LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7871 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }

                    // sContentEntry holds the header table that is placed ahead of the message
                    // body.
                    String sContentEntry = "";
                    String Header = "";
                    try
                    {
                        // The banner is HTML-escaped angle brackets around "Begin forwarded
                        // message", so it shows as literal "<<<" and ">>>" marks in the browser.
                        Header = "&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt;&lt; Begin forwarded message &gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;&gt;";


                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7898 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }

                    // A two-column table: a narrow left cell with the banner and a 95% wide right
                    // cell with the header fields added below.
                    sContentEntry += "<table width=\"98%\">";
                    sContentEntry += "<tr>";
                    sContentEntry += "<td width=\"100px\">";
                    sContentEntry += "<p>" + Header + "</p> ";
                    sContentEntry += "</td>";
                    sContentEntry += "<td align=\"left\" width=\"95%\">";
                    try
                    {
                        // GetDateTimeFormats returns every standard format of mailMessageObj.Date
                        // for the current culture. Index 1 is used with its "-" characters removed
                        // when there is more than one, else index 0.
                        String[] dateFormats = mailMessageObj.Date.GetDateTimeFormats();
                        String formatDate = dateFormats[0];

                        if (dateFormats.Length > 1)
                        {
                            formatDate = dateFormats[1];
                            formatDate = formatDate.Replace("-", "");
                        }
                        else
                        {
                            formatDate = dateFormats[0];
                        }

                        // DeliveryTime only takes part in this test; both branches append
                        // formatDate, which comes from mailMessageObj.Date.
                        if (mapiMessageObj.DeliveryTime.ToString().Length > 0)
                        {
                            sContentEntry += "<p><b>Date:</b>&nbsp;" + formatDate + "</p>";
                        }
                        else if (mailMessageObj.Date.ToString().Length > 0)
                        {
                            sContentEntry += "<p><b>Date:</b>&nbsp;" + formatDate + "</p>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7913 : The exception is  {0}\n", ex);
                        LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }

                    try
                    {
                        if ((mailMessageObj.From).ToString().Length > 0)
                        {

                            String chngFromEmlAddrForHtml = (mailMessageObj.From).ToString();
                            chngFromEmlAddrForHtml = chngFromEmlAddrForHtml.Replace("<", "");
                            chngFromEmlAddrForHtml = chngFromEmlAddrForHtml.Replace(">", "");
                            sContentEntry += "<p><b>From:</b>&nbsp;" + chngFromEmlAddrForHtml + "</p>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7956 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }
                    try
                    {
                        if ((mailMessageObj.To).ToString().Length > 0)
                        {

                            String chngToEmlAddrForHtml = (mailMessageObj.To).ToString();
                            chngToEmlAddrForHtml = chngToEmlAddrForHtml.Replace("<", "");
                            chngToEmlAddrForHtml = chngToEmlAddrForHtml.Replace(">", "");
                            sContentEntry += "<p><b>To:</b>&nbsp;" + chngToEmlAddrForHtml + "</p>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 7979 : The exception is  {0}\n", ex);
                        LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }
                    try
                    {
                        // Cc and Bcc lines appear only when their collection has at least one
                        // address; each field has its own try, so one failure drops only that
                        // line.
                        if (mailMessageObj.CC.Count > 0)
                        {

                            String chngCCEmlAddrForHtml = (mailMessageObj.CC).ToString();
                            chngCCEmlAddrForHtml = chngCCEmlAddrForHtml.Replace("<", "");
                            chngCCEmlAddrForHtml = chngCCEmlAddrForHtml.Replace(">", "");
                            sContentEntry += "<p><b>Cc:</b>&nbsp;" + chngCCEmlAddrForHtml + "</p>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 8002 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }
                    try
                    {
                        if (mailMessageObj.Bcc.Count > 0)
                        {

                            String chngBCCEmlAddrForHtml = (mailMessageObj.Bcc).ToString();
                            chngBCCEmlAddrForHtml = chngBCCEmlAddrForHtml.Replace("<", "");
                            chngBCCEmlAddrForHtml = chngBCCEmlAddrForHtml.Replace(">", "");
                            sContentEntry += "<p><b> Bcc: </b>" + chngBCCEmlAddrForHtml + "</p>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 8047 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }

                    try
                    {
                        if (mailMessageObj.Subject.ToString().Length > 0)
                        {
                            // The subject is HTML-encoded, so markup in it is shown as text.
                            sContentEntry += "<p class=\"subject\"><b>Subject: </b>" + System.Net.WebUtility.HtmlEncode(mailMessageObj.Subject.ToString()) + "</p>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = string.Format("EMLConverterDLL : 8099 : The exception is  {0}\n", ex);
                        bool bConversionFlag = LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                    }


                    // The Message-Id line is written only when the shared flag
                    // ConstantsDll.MIDFlag is set. mailMessageObj.MessageId is preferred, then
                    // mapiMessageObj.InternetMessageId; if both are empty, no line is added.
                    if (ConstantsDll.MIDFlag == true)
                    {
                        if (string.IsNullOrEmpty(mailMessageObj.MessageId))
                        {
                            if (string.IsNullOrEmpty(mapiMessageObj.InternetMessageId))
                            {
                                sContentEntry += "";
                            }
                            else
                            {

                                string chngmesIDEmlAddrForHtml = mapiMessageObj.InternetMessageId;
                                // Angle brackets are turned into entities so "<id@host>" shows
                                // with its brackets instead of being read as a tag.
                                chngmesIDEmlAddrForHtml = chngmesIDEmlAddrForHtml.Replace("<", "&lt;");
                                chngmesIDEmlAddrForHtml = chngmesIDEmlAddrForHtml.Replace(">", "&gt;");
                                sContentEntry += "<p><b>Message-Id: </b>" + chngmesIDEmlAddrForHtml + "</p><br />";
                            }
                        }
                        else
                        {

                            string chngmesIDEmlAddrForHtml = mailMessageObj.MessageId;
                            chngmesIDEmlAddrForHtml = chngmesIDEmlAddrForHtml.Replace("<", "&lt;");
                            chngmesIDEmlAddrForHtml = chngmesIDEmlAddrForHtml.Replace(">", "&gt;");
                            sContentEntry += "<p><b>Message-Id: </b>" + chngmesIDEmlAddrForHtml + "</p><br />";
                        }
                    }


                    if (attchmentNames.Length > 0)
                    {
                        // The names list is HTML-encoded and keeps its trailing "; ".
                        sContentEntry += "<p><b>Attachments: </b> " + System.Net.WebUtility.HtmlEncode(attchmentNames) + "</p><br />";

                    }
                    sContentEntry += "<br/><br/>";
                    sContentEntry += "</td>";
                    sContentEntry += "</tr>";

                    sContentEntry += "</table>";

                    try
                    {
                        // The body bytes are re-encoded to UTF-8 from the encoding named by
                        // BodyEncoding. Only the code pages tested below are recognised; any other
                        // leaves UTF-8 as the source.
                        Encoding srcEncoding = Encoding.UTF8;

                        // The ifs are independent, not else-if, but a code page matches at most
                        // one of them, so the last match wins trivially.
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 949)
                        {

                            srcEncoding = Encoding.GetEncoding(949);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 65001)
                        {

                            srcEncoding = Encoding.GetEncoding(65001);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 866)
                        {

                            srcEncoding = Encoding.GetEncoding(866);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 20866)
                        {

                            srcEncoding = Encoding.GetEncoding(20866);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1250)
                        {

                            srcEncoding = Encoding.GetEncoding(1250);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1251)
                        {

                            srcEncoding = Encoding.GetEncoding(1251);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1252)
                        {

                            srcEncoding = Encoding.GetEncoding(1252);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1253)
                        {

                            srcEncoding = Encoding.GetEncoding(1253);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1254)
                        {

                            srcEncoding = Encoding.GetEncoding(1254);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1255)
                        {

                            srcEncoding = Encoding.GetEncoding(1255);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1256)
                        {

                            srcEncoding = Encoding.GetEncoding(1256);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1257)
                        {

                            srcEncoding = Encoding.GetEncoding(1257);

                        }
                        if (mailMessageObj.BodyEncoding.WindowsCodePage == 1258)
                        {

                            srcEncoding = Encoding.GetEncoding(1258);

                        }

                        // Rewrites htmlBytes from srcEncoding into UTF-8. If anything in this
                        // block throws, such as a null BodyEncoding or an unavailable code page,
                        // the empty catch leaves the bytes as Save wrote them.
                        htmlBytes = Encoding.Convert(srcEncoding, Encoding.UTF8, htmlBytes);
                    }
                    catch { }
                    string completeMessage = "";
                    // The output starts with a style block and an opening div that set the fonts
                    // and the subject style; the div is closed after the body.
                    completeMessage += " <style>@import url('https://fonts.googleapis.com/css?family=Libre+Caslon+Display&display=swap');.text {font-family: 'Libre Caslon Display', serif; }  body {font-family: 'Libre Caslon Display', serif;}.subject {    font-weight: bold;     font-size: medium;}p {   font-size: medium;} </style> <div class=\"text\"> ";

                    completeMessage += sContentEntry;
                    // Decodes the body as UTF-8, which matches the bytes only when the conversion
                    // above ran or Save already wrote UTF-8; the body follows the header table
                    // inside the div.
                    completeMessage += Encoding.UTF8.GetString(htmlBytes);
                    completeMessage += " </div>";

                    // Overwrites the file Save produced with style, header and body, all encoded
                    // as UTF-8.
                    System.IO.File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(completeMessage));
                }
                catch (Exception ex)
                {
                    string strMsg = string.Format("EMLConverterDLL : 8229 : The exception is  {0}\n", ex);
                    LogDll.WriteErrorLog(LogDll.sStandardErrorMsg + strMsg);
                }
            }

            // GenericSuccess if the relevant Save call returned, otherwise 0; errors logged after
            // that point do not change it.
            return iExportFlag;
        }

    }
}
