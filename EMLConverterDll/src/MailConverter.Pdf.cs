/*
 * Renders one e-mail message as a PDF in a destination folder, with optional handling of its
 * attachments. SavePdfFile extracts the attachments into a per-call temporary folder. It then
 * writes an HTML file beside the target PDF: a hand-built header (date, addresses, subject,
 * optional message ID, attachment names) followed by the message's own HTML rendering. That file
 * is converted with wkhtmltopdf, falling back to iText and then Aspose.Words. The extracted files
 * are reused in a fixed order (embedded into the PDF, copied to a folder, converted and appended
 * as pages), and most failures are logged through LogDll and skipped rather than stopping the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Drawing;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.XlsIORenderer;
using Aspose.Words;
using Syncfusion.Presentation;
using Syncfusion.PresentationRenderer;
using Aspose.Email.Mapi;
using Aspose.Email;
using iText.Html2pdf.Resolver.Font;
using iText.Layout.Font;
using iText.Html2pdf;
using iText.Kernel.Pdf.Filespec;


namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// Takes both an Aspose MapiMessage and MailMessage of the same mail and reads from each:
        /// the MAPI object supplies the HTML body and delivery time, the MailMessage supplies
        /// addresses, subject, encoding and the attachment list. NameWithoutExt and
        /// SelectedNamingCon only reach GetSavingName; iCurMsgFilesinFolderCount is the fallback
        /// name. The two bTab3 flags turn on copying attachments to a folder and appending them as
        /// pages. Returns 0 when the end is reached and 11 when every PDF converter failed or an
        /// exception escaped the inner handlers.
        /// </summary>
        public int SavePdfFile(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iCurMsgFilesinFolderCount, string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag, bool bTab3PdfAttSaveFlag, bool bTab3PdfAttFlag)
        {
            // The temp root must end with "/" so the subfolder names appended below form a path
            // instead of being glued onto the last folder name.
            String tempPath = Path.GetTempPath();

            if (tempPath.Substring(tempPath.Length - 1, 1) != "/")
            {
                tempPath += "/";
            }

            // Assigned only just before the success return, so the outer catch can tell whether
            // the HTML file name has already been recorded and needs deleting.
            String strProcessedFile = string.Empty;

            try
            {
                // A GUID in "N" format (32 hex digits, no hyphens) gives each call its own folder
                // under actvtemp, so attachments of concurrent or earlier messages never mix with
                // this one's. Everything later that enumerates tempPath relies on it holding only
                // this message's files.
                tempPath += "actvtemp/" + Guid.NewGuid().ToString("N") + "/";

                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                else
                {
                    // Reached only if a folder with the freshly generated name already exists; its
                    // files are removed so that later enumerations see only this message's
                    // attachments.
                    foreach (string filesToDel in Directory.EnumerateFiles(tempPath, "*.*", SearchOption.AllDirectories))
                    {
                        File.Delete(filesToDel);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to prepare the folder is only logged; processing continues, and
                // attachment saves into the folder then fail and are logged one by one.
                string strErrMsg = string.Format("Exception occured - {0}", ex);
                bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
            }

            try
            {
                String FileName = string.Empty;
                String fname = string.Empty;

                try
                {
                    // GetSavingName builds the base file name from the naming option; both the
                    // HTML and the PDF names below start from this value.
                    FileName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                    // When naming fails, the running message count becomes the base name, e.g. 7
                    // gives "7.html" and later "7.pdf".
                    FileName = iCurMsgFilesinFolderCount.ToString();
                }

                // Every iFileFlag and radioFlag combination here yields strDestFilePath + "/" +
                // FileName + ".html".
                if (iFileFlag == 0)
                {
                    fname = strDestFilePath + "/" + FileName + ".html";
                }
                else
                {

                    if (radioFlag == 1)
                    {
                        fname = strDestFilePath + "/" + FileName + ".html";
                    }
                    else
                    {
                        fname = strDestFilePath + "/" + FileName + ".html";
                    }
                }

                //Handle Duplicate File Names
                int iFileDuplicationHandlingFlagCount = 1;
                // Existing files are stepped past with a numeric suffix that grows by 15 per try.
                // With Mail.html already present the names tried are Mail_1.html, then
                // Mail_16.html, then Mail_31.html, and so on until a free one is found.
                while (File.Exists(fname))
                {
                    fname = string.Empty;

                    if (iFileFlag == 0)
                    {
                        fname = strDestFilePath + "/" + FileName + @"_" + iFileDuplicationHandlingFlagCount + @".html";
                    }
                    else
                    {
                        if (radioFlag == 1)
                        {
                            fname = strDestFilePath + "/" + FileName + @"_" + iFileDuplicationHandlingFlagCount + @".html";
                        }
                        else
                        {
                            fname = strDestFilePath + "/" + FileName + @"_" + iFileDuplicationHandlingFlagCount + @".html";
                        }
                    }
                    iFileDuplicationHandlingFlagCount += 15;
                }

                try
                {
                    // Paths longer than ConstantsDll.iMaxFilePathLength keep only their first
                    // iMaxFilePathLength characters, which drops the ".html" and usually part of
                    // the name, and then get ".html" appended again. With a limit of 100 and a
                    // 120-character path, the result is the first 100 characters plus ".html", 105
                    // characters in total.
                    if (fname.Length > ConstantsDll.iMaxFilePathLength)
                    {
                        string sTruncatedValue = "";
                        sTruncatedValue = fname.Remove(ConstantsDll.iMaxFilePathLength, fname.Length - ConstantsDll.iMaxFilePathLength);
                        fname = sTruncatedValue;
                        fname += @".html";

                        int iFileTruncationHandlingFlagCount = 1;
                        // Unlike the loop above, the truncated name is suffixed in steps of one:
                        // base_1.html, base_2.html, and so on.
                        while (File.Exists(fname))
                        {
                            fname = sTruncatedValue + @"_" + iFileTruncationHandlingFlagCount + @".html";
                            iFileTruncationHandlingFlagCount += 1;
                        }
                    }


                    // Creating and closing an empty file tests whether the chosen path can be
                    // written at all; if it cannot, the exception is logged and the check below
                    // takes the fallback path.
                    File.Create(fname).Close();

                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                // The probe file is removed again so that the Aspose save below creates it fresh.
                // If the probe was never created, the name falls back to the plain, unsuffixed,
                // untruncated FileName.html.
                if (File.Exists(fname))
                {
                    File.Delete(fname);
                }
                else
                {
                    fname = strDestFilePath + "/" + FileName.ToString() + @".html";
                }


                // This HTML file sits in the destination folder, not in tempPath, and is deleted
                // only at the end of a successful run or when every converter fails.
                String tempFileName = fname;
                try
                {
                    // Aspose writes the message's own HTML view to the file; the bytes are read
                    // back below and become the body part of the page that is converted.
                    mapiMessageObj.Save(tempFileName, SaveOptions.DefaultHtml);
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }
                // If the save failed and no file exists, ReadAllBytes throws; that is caught only
                // by the outer handler, which cleans up and returns 11.
                byte[] bytesMsg = File.ReadAllBytes(tempFileName);

                MapiMessage msg = null;
                try
                {
                    // A Unicode MAPI copy of the MailMessage is used for the attachment loop. If
                    // the conversion throws, the caller's MapiMessage is used instead, so
                    // attachments still come from the same mail.
                    msg = MapiMessage.FromMailMessage(mailMessageObj, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                    msg = mapiMessageObj;
                }

                string strCCAddress = string.Empty;
                try
                {
                    string strDeliveryTime = mapiMessageObj.DeliveryTime.ToString();
                }
                catch (Exception ex)
                {
                    string strDt = mailMessageObj.Date.ToString();
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                string strDTNow = string.Empty;
                try
                {
#pragma warning disable CC0006
                    if (mailMessageObj.CC.Count > 0)
#pragma warning restore CC0006
                    {
                        mailMessageObj.CC.ToString();
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                string strAttachmentNames = string.Empty;
                // Each attachment except an embedded message is saved into tempPath, and its name
                // is added to the list printed in the header. Every later attachment step works on
                // the files in tempPath, not on this collection.
                foreach (MapiAttachment attachment in msg.Attachments)
                {
                    // Embedded messages are not extracted
                    if (attachment.MimeTag != "message/rfc822")
                    {

                        bool bIsInline = attachment.IsInline;
                        //Maintaining Original Filename for Attachment
                        String AttachmentFileName = string.Empty;

                        // The name comes from LongFileName first, then DisplayName, then FileName;
                        // if all three are null it stays empty, which leaves sAttachmentPath equal
                        // to the temp folder itself and lets attachment.Save fail into its log
                        // handler.
                        if (attachment.LongFileName != null)
                        {
                            AttachmentFileName = attachment.LongFileName;
                        }
                        else if (attachment.DisplayName != null)
                        {
                            AttachmentFileName = attachment.DisplayName;
                        }
                        else if (attachment.FileName != null)
                        {
                            AttachmentFileName = attachment.FileName;
                        }

                        // Zip attachments get ".zip" appended to whatever name was found, so
                        // "archive.zip" becomes "archive.zip.zip" and an unnamed one becomes
                        // ".zip".
                        if (attachment.MimeTag == "application/zip")
                        {
                            AttachmentFileName += @".zip";
                        }

                        // The header list records the name before the character replacements
                        // below, HTML-encoded so that characters such as & or < show as text.
                        // Entries are separated by newlines, which HTML rendering collapses into
                        // spaces.
                        if (AttachmentFileName.Length > 0)
                        {
                            strAttachmentNames += System.Net.WebUtility.HtmlEncode(AttachmentFileName);
                            strAttachmentNames += "\n";
                        }

                        // Characters that would break a file name are swapped for harmless ones:
                        // quotes become apostrophes, path separators, angle brackets and the pipe
                        // become hyphens, and the rest become underscores. Without the slash and
                        // backslash replacements a name such as "a/b.txt" would point into a
                        // subfolder of tempPath.
                        AttachmentFileName = AttachmentFileName.Replace((char)34, (char)39);    // "
                        AttachmentFileName = AttachmentFileName.Replace((char)60, (char)45);    // <
                        AttachmentFileName = AttachmentFileName.Replace((char)62, (char)45);    // >
                        AttachmentFileName = AttachmentFileName.Replace((char)94, (char)95);    // ^
                        AttachmentFileName = AttachmentFileName.Replace((char)96, (char)95);    // `
                        AttachmentFileName = AttachmentFileName.Replace((char)123, (char)95);   // {
                        AttachmentFileName = AttachmentFileName.Replace((char)124, (char)45);   // |
                        AttachmentFileName = AttachmentFileName.Replace((char)125, (char)95);   // }
                        AttachmentFileName = AttachmentFileName.Replace((char)126, (char)95);   // ~
                        AttachmentFileName = AttachmentFileName.Replace((char)47, (char)45);    // /
                        AttachmentFileName = AttachmentFileName.Replace((char)92, (char)45);    // \
                        AttachmentFileName = AttachmentFileName.Replace((char)63, (char)95);    // ?

                        // sAttachmentPathNew keeps the first candidate path so that every retry
                        // below derives its suffix from the original name rather than from the
                        // previous retry.
                        string sAttachmentPath = tempPath + AttachmentFileName;
                        string sAttachmentPathNew = sAttachmentPath;

                        int iAttachmentNamingHandlingCount = 1;
                        // Attachments sharing a name are kept apart by suffixing the name part
                        // before the extension. Three attachments named report.pdf are saved as
                        // report.pdf, report_1.pdf and report_2.pdf. A name without an extension
                        // gets the suffix at its end.
                        while (File.Exists(sAttachmentPath))
                        {
                            FileInfo fiFileAtt = new FileInfo(sAttachmentPathNew);
                            string sDirPath = fiFileAtt.DirectoryName;
                            string sFileNamewithoutExt = fiFileAtt.Name;
                            string sExt = fiFileAtt.Extension;

                            string sFileNameWithoutExtension = sFileNamewithoutExt.Remove(sFileNamewithoutExt.Length - sExt.Length, sExt.Length);
                            sAttachmentPath = tempPath + sFileNameWithoutExtension + @"_" + iAttachmentNamingHandlingCount + sExt;

                            iAttachmentNamingHandlingCount += 1;
                        }

                        try
                        {
                            // A failed save is logged and the attachment is skipped on disk, yet
                            // its name has already been added to the header list.
                            attachment.Save(sAttachmentPath);
                        }
                        catch (Exception ex)
                        {
                            string strErrMsg = string.Format("Exception occured - {0}", ex);
                            LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                        }
                    }
                }


                string DTWrite = string.Empty;
                string sCharset = string.Empty;
                try
                {
                    sCharset = "utf-8";
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }
                // The output document opens with a UTF-8 charset declaration, matching the UTF-8
                // bytes written to the file below; the header rows follow directly after the head
                // element.
                DTWrite = @"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=" + sCharset + @"""></head>";

                try
                {
                    // Delivery time from the MAPI message is preferred; the MailMessage date is
                    // the fallback when reading it throws, and the current time remains only if
                    // both throw.
                    DateTime dtTemp = System.DateTime.Now;

                    try
                    {
                        dtTemp = mapiMessageObj.DeliveryTime;
                    }
                    catch
                    {
                        dtTemp = mailMessageObj.Date;
                    }

                    // The display string is taken from the culture's list of standard formats for
                    // dtTemp: entry 44 when the list has more than 44 entries, otherwise entry 0.
                    // Newlines inside the chosen string are removed so the value stays on one
                    // header line.
                    string[] dateTimeFormats = dtTemp.GetDateTimeFormats();
                    string DTToBeUsed = dateTimeFormats[0];
                    if (dateTimeFormats.Length > 44)
                    {
                        DTToBeUsed = dateTimeFormats[44];
                        DTToBeUsed = DTToBeUsed.Replace("\n", "");
                    }
                    else
                    {
                        DTToBeUsed = dateTimeFormats[0];
                    }

                    // Both branches write the same row with DTToBeUsed. The condition reads
                    // DeliveryTime again, so if that property throws here the DateTime row is
                    // skipped and the exception is logged by the catch below.
                    if ((mapiMessageObj.DeliveryTime.ToString()).Length > 0)
                    {
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>DateTime:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + DTToBeUsed;
                        DTWrite += @"</BR>";
                    }
                    else if ((mailMessageObj.Date.ToString()).Length > 0)
                    {
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>DateTime:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + DTToBeUsed;
                        DTWrite += @"</BR>";
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                try
                {
                    if ((mailMessageObj.From.ToString()).Length > 0)
                    {
                        string sAddTemp = (mailMessageObj.From.ToString());
                        sAddTemp = sAddTemp.Replace(@"<", "");
                        sAddTemp = sAddTemp.Replace(@">", "");
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>From:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + sAddTemp;
                        DTWrite += @"</BR>";
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                try
                {
                    // Same treatment as From; any exception, such as a null To, is logged and the
                    // row is omitted.
                    if ((mailMessageObj.To.ToString()).Length > 0)
                    {
                        string sAddTemp = (mailMessageObj.To.ToString());
                        sAddTemp = sAddTemp.Replace(@"<", "");
                        sAddTemp = sAddTemp.Replace(@">", "");
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>To:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + sAddTemp;
                        DTWrite += @"</BR>";
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                try
                {
                    // The CC row appears only when the collection has at least one address, so
                    // mails without CC get no empty row.
                    if ((mailMessageObj.CC.Count) > 0)
                    {
                        string sAddTemp = (mailMessageObj.CC.ToString());
                        sAddTemp = sAddTemp.Replace(@"<", "");
                        sAddTemp = sAddTemp.Replace(@">", "");
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>CC:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + sAddTemp;
                        DTWrite += @"</BR>";
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                try
                {
                    // Bcc follows the CC rule: written only when non-empty, with angle brackets
                    // stripped.
                    if ((mailMessageObj.Bcc.Count) > 0)
                    {
                        string sAddTemp = (mailMessageObj.Bcc.ToString());
                        sAddTemp = sAddTemp.Replace(@"<", "");
                        sAddTemp = sAddTemp.Replace(@">", "");
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>Bcc:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + sAddTemp;
                        DTWrite += @"</BR>";
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                try
                {
#pragma warning disable CC0006
                    // The subject is HTML-encoded, unlike the address rows, so all markup
                    // characters in it are shown literally; an empty subject produces no row.
                    if ((mailMessageObj.Subject.ToString()).Length > 0)
#pragma warning restore CC0006
                    {
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>Subject:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + System.Net.WebUtility.HtmlEncode(mailMessageObj.Subject.ToString());
                        DTWrite += @"</BR>";
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                // The Message ID row is written only when ConstantsDll.MIDFlag is set. The
                // MailMessage ID is preferred and the MAPI InternetMessageId is the fallback;
                // angle brackets become square brackets, so "<abc@host>" shows as "[abc@host]".
                // With neither ID present only a line break is added.
                if (ConstantsDll.MIDFlag)
                {
                    if (string.IsNullOrEmpty(mailMessageObj.MessageId))
                    {
                        if (string.IsNullOrEmpty(mapiMessageObj.InternetMessageId))
                        {
                            DTWrite += @"<BR>";
                        }
                        else
                        {
                            string sTemp = (mapiMessageObj.InternetMessageId);
                            sTemp = sTemp.Replace(@"<", @"[");
                            sTemp = sTemp.Replace(@">", @"]");
                            DTWrite += @"<BR>";
                            DTWrite += @"<B><U>Message ID:";
                            DTWrite += @"</U></B>";
                            DTWrite += @"&nbsp;&nbsp;" + sTemp;
                            DTWrite += @"</BR>";
                        }
                    }
                    else
                    {
                        string sTemp = (mailMessageObj.MessageId);
                        sTemp = sTemp.Replace(@"<", @"[");
                        sTemp = sTemp.Replace(@">", @"]");
                        DTWrite += @"<BR>";
                        DTWrite += @"<B><U>Message ID:";
                        DTWrite += @"</U></B>";
                        DTWrite += @"&nbsp;&nbsp;" + sTemp;
                        DTWrite += @"</BR>";
                    }
                }

                // The attachment block is added only when at least one attachment produced a
                // non-empty name; the same length test later gates embedding, copying and
                // appending attachments.
                if ((strAttachmentNames.Length) > 0)
                {
                    DTWrite += @"<BR>";
                    DTWrite += @"<BR>";
                    DTWrite += @"<BR>";
                    DTWrite += @"<div><span style='widow: 1; line-height: 16px; display: inline-block; font-size: 14px;font-weight:600;'>";
                    DTWrite += @"<font face='Bradley Hand ITC'><b>" + "Attachment Files: </b></font></span></div>";
                    DTWrite += @"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + strAttachmentNames;
                    DTWrite += @"</BR>";
                }

                // The horizontal rule separates the generated header from the message body
                // appended below.
                DTWrite += @"<HR>";

                try
                {
                    // The body bytes are re-encoded to UTF-8 from one of the single-byte ISO 8859
                    // code pages 28591 to 28599 when the MailMessage body encoding names one;
                    // otherwise UTF-8 is assumed and the conversion leaves the bytes as they are.
                    // Any exception, for example a null BodyEncoding, is swallowed, and the bytes
                    // are used unconverted.
                    Encoding encodingToUse = Encoding.UTF8;

                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28591)
                    {
                        encodingToUse = Encoding.GetEncoding(28591);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28592)
                    {
                        encodingToUse = Encoding.GetEncoding(28592);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28593)
                    {
                        encodingToUse = Encoding.GetEncoding(28593);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28594)
                    {
                        encodingToUse = Encoding.GetEncoding(28594);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28595)
                    {
                        encodingToUse = Encoding.GetEncoding(28595);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28596)
                    {
                        encodingToUse = Encoding.GetEncoding(28596);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28597)
                    {
                        encodingToUse = Encoding.GetEncoding(28597);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28598)
                    {
                        encodingToUse = Encoding.GetEncoding(28598);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 28599)
                    {
                        encodingToUse = Encoding.GetEncoding(28599);
                    }

                    // The encoding is chosen from the MailMessage, while the bytes come from the
                    // HTML file that Aspose saved from the MAPI message.
                    bytesMsg = Encoding.Convert(encodingToUse, Encoding.UTF8, bytesMsg);
                }
                catch
                {

                }
                // The saved HTML is appended after the header as text, so the result is one string
                // holding the header markup followed by the body markup, closed by two breaks and
                // a rule.
                DTWrite = DTWrite + System.Text.Encoding.UTF8.GetString(bytesMsg);
                DTWrite += @"<BR><BR><HR>";

                // The file saved by Aspose is overwritten with the combined page; this file is the
                // input of the first two converters, while the Aspose.Words fallback reads the
                // same text from targetStream.
                File.WriteAllBytes(tempFileName, System.Text.Encoding.UTF8.GetBytes(DTWrite));

                string strPath = "";

                // The PDF name is built from the same FileName as the HTML file, so the two end up
                // side by side in strDestFilePath.
                if (iFileFlag == 0)
                {
                    strPath = strDestFilePath + "/" + FileName + ".pdf";
                }
                else
                {
                    if (radioFlag == 1)
                    {
                        strPath = strDestFilePath + "/" + FileName + ".pdf";
                    }
                    else
                    {
                        strPath = strDestFilePath + "/" + FileName + ".pdf";
                    }
                }

                //Handle Duplicate File Names
                int iFileDuplicationHandlingCount = 1;
                // Same suffix scheme as for the HTML name, in steps of 15: Mail.pdf, Mail_1.pdf,
                // Mail_16.pdf, Mail_31.pdf.
                while (File.Exists(strPath))
                {
                    strPath = string.Empty;

                    if (iFileFlag == 0)
                    {
                        strPath = strDestFilePath + "/" + FileName + @"_" + iFileDuplicationHandlingCount + @".pdf";
                    }
                    else
                    {
                        if (radioFlag == 1)
                        {
                            strPath = strDestFilePath + "/" + FileName + @"_" + iFileDuplicationHandlingCount + @".pdf";
                        }
                        else
                        {
                            strPath = strDestFilePath + "/" + FileName + @"_" + iFileDuplicationHandlingCount + @".pdf";
                        }
                    }
                    iFileDuplicationHandlingCount += 15;
                }

                //Handle file name length
                try
                {
                    // Same truncation as for the HTML path: the first iMaxFilePathLength
                    // characters are kept and ".pdf" is appended, followed by suffixes in steps of
                    // one if that name is taken.
                    if (strPath.Length > ConstantsDll.iMaxFilePathLength)
                    {
                        string sTruncatedValue = "";
                        sTruncatedValue = strPath.Remove(ConstantsDll.iMaxFilePathLength, strPath.Length - ConstantsDll.iMaxFilePathLength);
                        strPath = sTruncatedValue;
                        strPath += @".pdf";

                        int iFileTruncationHandlingCount = 1;
                        while (File.Exists(strPath))
                        {
                            strPath = sTruncatedValue + @"_" + iFileTruncationHandlingCount + @".pdf";
                            iFileTruncationHandlingCount += 1;
                        }
                    }

                    // An empty file is created as a writability probe; the converters below write
                    // the real content to the same path.
                    File.Create(strPath).Close();

                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                // If the probe could not be created, the PDF falls back to the message count as
                // its name, e.g. strDestFilePath/7.pdf, rather than to FileName.
                if (File.Exists(strPath))
                {
                    File.Delete(strPath);
                }
                else
                {
                    strPath = strDestFilePath + "/" + (iCurMsgFilesinFolderCount).ToString() + @".pdf";
                }

                // The combined page is kept in memory for the Aspose.Words fallback, which reads
                // from a stream rather than from the HTML file.
                MemoryStream targetStream = new MemoryStream(Encoding.UTF8.GetBytes(DTWrite));
                try
                {
                    // The first converter runs the wkhtmltopdf executable through
                    // NReco.PdfGenerator, using the license registered on the next line.
                    NReco.PdfGenerator.HtmlToPdfConverter htmlToPdf = new NReco.PdfGenerator.HtmlToPdfConverter();
                    htmlToPdf.License.SetLicenseKey("LICENSE_OWNER", "LICENSE_KEY");

                    htmlToPdf.WkHtmlToPdfExeName = "wkhtmltopdf";
                    if (ConstantsDll.iECCheck == 0)
                    {
                        // The page arguments disable local file access, add no JavaScript delay,
                        // apply print media styles and keep external links as links; both values
                        // of ConstantsDll.iECCheck pass the same string.
                        htmlToPdf.CustomWkHtmlPageArgs = "--disable-local-file-access --javascript-delay 0 --print-media-type --enable-external-links";
                    }
                    else
                    {
                        htmlToPdf.CustomWkHtmlPageArgs = "--disable-local-file-access --javascript-delay 0 --print-media-type --enable-external-links";
                    }

                    // With an empty tool path the executable named by WkHtmlToPdfExeName is looked
                    // up on the PATH.
                    htmlToPdf.PdfToolPath = string.Empty;    // wkhtmltopdf is looked up on the PATH

                    // The converter reads the HTML file from disk and writes the PDF straight to
                    // strPath.
                    htmlToPdf.GeneratePdfFromFile(tempFileName, null, strPath);
                }
                catch (Exception ex)
                {
                    // wkhtmltopdf can report an error yet still leave a usable PDF, so the output
                    // size decides. When the message contains "No extractable text found." the
                    // file must exceed 95 bytes; for any other error any non-empty file counts. A
                    // missing file makes FileInfo.Length throw, which the empty catch turns into
                    // "not converted".
                    bool bConverted = false;
                    string strEx = string.Format("Exception occured - {0}", ex);
                    if (strEx.IndexOf("No extractable text found.") != -1)
                    {
                        try
                        {
                            FileInfo info = new FileInfo(strPath);
                            long bytes = info.Length;
                            if (bytes > 95)
                            {
                                bConverted = true;
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        try
                        {
                            FileInfo info = new FileInfo(strPath);
                            long bytes = info.Length;
                            if (bytes > 0)
                            {
                                bConverted = true;
                            }
                        }
                        catch
                        {

                        }
                    }

                    // Only when no usable PDF was left is the original error logged and the iText
                    // HTML converter tried, after removing any partial output at strPath.
                    if (!bConverted)
                    {
                        bool bWriteError = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strEx + LogDll.s_RemoteTrailer);

                        try
                        {
                            if (File.Exists(strPath))
                            {
                                File.Delete(strPath);
                            }

                            // Default converter properties are used, so iText applies its default
                            // font handling and base URI to the HTML file.
                            ConverterProperties converterProperties = new ConverterProperties();

                            using FileStream source = new FileStream(tempFileName, FileMode.Open, FileAccess.Read);
                            FileStream dest = new FileStream(strPath, FileMode.Create, FileAccess.Write);
                            HtmlConverter.ConvertToPdf(source, dest, converterProperties);
                            source.Close();
                        }
                        catch (Exception exD)
                        {
                            string strErrMsgD = string.Format("Exception occured - {0}", exD);
                            LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgD + LogDll.s_RemoteTrailer);

                            try
                            {
                                if (File.Exists(strPath))
                                {
                                    File.Delete(strPath);
                                }

                                // Last resort: Aspose.Words loads the in-memory HTML as a document
                                // and saves it as PDF. Picture fields are preserved, and resource
                                // loading is routed through HTMLCallBack.
                                Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();
                                loadOptions.LoadFormat = Aspose.Words.LoadFormat.Html;
                                loadOptions.PreserveIncludePictureField = true;
                                loadOptions.ResourceLoadingCallback = new HTMLCallBack();

                                Aspose.Words.Document htmlDocument = new Aspose.Words.Document(targetStream, loadOptions);
                                Aspose.Words.Saving.SaveOptions.CreateSaveOptions(Aspose.Words.SaveFormat.Pdf);
                                htmlDocument.Save(strPath, Aspose.Words.SaveFormat.Pdf);

                            }
                            catch (Exception ex1)
                            {
                                string strErrMsg1 = string.Format("Exception occured - {0}", ex1);
                                bool bWriteError1 = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg1 + LogDll.s_RemoteTrailer);
                                // All three converters failed: the HTML file and the whole temp
                                // folder are removed and 11 is returned, so no attachment step
                                // runs and no PDF is left behind.
                                if (File.Exists(tempFileName))
                                {
                                    File.Delete(tempFileName);
                                }
                                Directory.Delete(tempPath, true);
                                return 11;
                            }
                        }
                    }
                }

                //Embed the extracted attachments into the PDF
                string strPdfWithAttachmentsPath = strPath.Remove(strPath.Length - 4);
                // The embedded-file copy is written beside the PDF; "/out/Mail.pdf" gives
                // "/out/Mail_WithAttachments.pdf", because the last four characters, ".pdf", are
                // removed first.
                strPdfWithAttachmentsPath += @"_WithAttachments.pdf";
                try
                {
                    // Embedding runs only when attachment names were recorded, regardless of the
                    // two bTab3 flags.
                    if ((strAttachmentNames.Length) > 0)
                    {
                        // iText reads the converted PDF from strPath and writes a PDF 2.0 copy to
                        // the _WithAttachments path; the original cannot be replaced while the
                        // reader holds it open.
                        iText.Kernel.Pdf.PdfReader pdfReader = new iText.Kernel.Pdf.PdfReader(strPath);
                        iText.Kernel.Pdf.PdfWriter pdfWriter = new iText.Kernel.Pdf.PdfWriter(strPdfWithAttachmentsPath, new iText.Kernel.Pdf.WriterProperties().SetPdfVersion(iText.Kernel.Pdf.PdfVersion.PDF_2_0));
                        iText.Kernel.Pdf.PdfDocument pdfWithAttachments = new iText.Kernel.Pdf.PdfDocument(pdfReader, pdfWriter);
                        new iText.Layout.Document(pdfWithAttachments);

                        // Every file in the temp folder becomes an embedded file named after its
                        // file name, so inline images that were saved there are embedded too,
                        // using their de-duplicated names such as report_1.pdf.
                        foreach (string filename in Directory.EnumerateFiles(tempPath, "*.*", SearchOption.AllDirectories))
                        {
                            FileInfo fileInfo1 = new FileInfo(filename);
                            byte[] bytes1 = System.IO.File.ReadAllBytes(filename);
                            PdfFileSpec fileSpec = PdfFileSpec.CreateEmbeddedFileSpec(pdfWithAttachments, bytes1, null, fileInfo1.Name, null, null, null);
                            pdfWithAttachments.AddFileAttachment(fileInfo1.Name, fileSpec);
                        }

                        // Closing the document writes the new file and releases both the reader on
                        // strPath and the writer. Only then can the original be deleted and the
                        // copy moved into its place under the original name.
                        pdfWithAttachments.Close();
                        File.Delete(strPath);
                        System.IO.File.Move(strPdfWithAttachmentsPath, strPath);
                        System.IO.File.Delete(strPdfWithAttachmentsPath);
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                //Copy the extracted attachments into a folder beside the PDF
                try
                {
                    // When bTab3PdfAttSaveFlag is set, the attachments are copied into a folder
                    // named after the PDF without its extension, e.g. "/out/Mail". This must run
                    // before the page-appending step, which deletes the attachment files it
                    // converts. File.Copy does not overwrite, so a name already in that folder
                    // throws and ends the loop through the outer catch.
                    if (bTab3PdfAttSaveFlag)
                    {
                        if ((strAttachmentNames.Length) > 0)
                        {
                            string strAttachmentFolder = strPath.Remove(strPath.Length - 4);
                            if (!Directory.Exists(strAttachmentFolder))
                            {
                                Directory.CreateDirectory(strAttachmentFolder);
                            }

                            foreach (string filename in Directory.EnumerateFiles(tempPath, "*.*", SearchOption.AllDirectories))
                            {
                                FileInfo fiAttachment = new FileInfo(filename);
                                string sCopyPath = strAttachmentFolder + "/" + fiAttachment.Name;
                                File.Copy(filename, sCopyPath);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                }

                //Convert the attachments and append them as pages
                try
                {
                    // When bTab3PdfAttFlag is set, supported attachments are converted to PDF and
                    // appended after the message pages in a new Syncfusion document. bVarAddFlag
                    // records whether anything was added, which decides whether the PDF on disk is
                    // replaced at the end.
                    if (bTab3PdfAttFlag)
                    {
                        bool bVarAddFlag = false;
                        if ((strAttachmentNames.Length) > 0)
                        {
                            string strMergedPdfPath = strPath.Remove(strPath.Length - 4);
                            strMergedPdfPath += @"_WithAttachments.pdf";

                            // The message PDF is merged first so its pages come before all
                            // attachment pages. DisposeOnClose ties each source stream to
                            // finalpdfwith; the streams stay open until that document is closed,
                            // and strPath cannot be replaced before then.
                            PdfDocument finalpdfwith = new PdfDocument();
                            FileStream mainPdfStream = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                            PdfDocumentBase.Merge(finalpdfwith, mainPdfStream);
                            finalpdfwith.DisposeOnClose(mainPdfStream);

                            // Attachments are chosen by case-insensitive file extension; files of
                            // other types stay in the temp folder and are only removed by the
                            // final cleanup. Most types are first rendered to an intermediate file
                            // named by appending ".pdf", e.g. "notes.docx.pdf", which is merged
                            // and then deleted together with the source.
                            foreach (string strAttachmentFileName in Directory.EnumerateFiles(tempPath, "*.*", SearchOption.AllDirectories))
                            {
                                if (strAttachmentFileName.EndsWith(".doc", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        try
                                        {
                                            // Word files are loaded with automatic format
                                            // detection and rendered by DocIORenderer; a
                                            // conversion error is logged, and the merge below
                                            // still runs if an intermediate PDF exists.
                                            Syncfusion.DocIORenderer.DocIORenderer renderer = new Syncfusion.DocIORenderer.DocIORenderer();
                                            FileStream docStream = new FileStream(strAttachmentFileName, FileMode.Open, FileAccess.Read);
                                            WordDocument wordDocument = new WordDocument(docStream, Syncfusion.DocIO.FormatType.Automatic);
                                            PdfDocument cpdfDocument = renderer.ConvertToPDF(wordDocument);
                                            FileStream cpdfStream = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                            cpdfDocument.Save(cpdfStream);
                                            cpdfDocument.Close();
                                            renderer.Dispose();
                                            wordDocument.Dispose();
                                            docStream.Close();
                                            cpdfStream.Close();
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErrMsg = string.Format("Exception occured - {0}", ex);
                                            bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                        }
                                        // On a successful merge the source attachment is deleted
                                        // and bVarAddFlag is set; the intermediate PDF is deleted
                                        // separately so that a failure there does not undo the
                                        // merge.
                                        if (File.Exists(strAttachmentFileName + ".pdf"))
                                        {
                                            try
                                            {
                                                FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                                PdfDocumentBase.Merge(finalpdfwith, pdfStreams);
                                                finalpdfwith.DisposeOnClose(pdfStreams);
                                                File.Delete(strAttachmentFileName);
                                                bVarAddFlag = true;
                                                try
                                                {
                                                    File.Delete((strAttachmentFileName + ".pdf"));
                                                }
                                                catch (Exception ex)
                                                {
                                                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                                                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErrMsg = string.Format("Exception occured - {0}", ex);
                                                bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                                // If merging fails, both the intermediate PDF and
                                                // the source document are deleted, with any deletion
                                                // error ignored.
                                                if (File.Exists(strAttachmentFileName + ".pdf"))
                                                {
                                                    try
                                                    {
                                                        File.Delete((strAttachmentFileName + ".pdf"));
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                                if (File.Exists(strAttachmentFileName))
                                                {
                                                    try
                                                    {
                                                        File.Delete(strAttachmentFileName);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // PDF attachments need no conversion and are merged
                                        // straight from their file, which is deleted afterwards.
                                        FileStream pdfStreams = new FileStream(strAttachmentFileName, FileMode.Open, FileAccess.Read);
                                        PdfDocumentBase.Merge(finalpdfwith, pdfStreams);
                                        finalpdfwith.DisposeOnClose(pdfStreams);
                                        File.Delete(strAttachmentFileName);
                                        bVarAddFlag = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".xlsm", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // Excel workbooks (.xlsx, .xlsm, .xls) are rendered by
                                        // XlsIORenderer to an intermediate PDF, which is reopened
                                        // for reading and merged; any failure in this chain is
                                        // logged and the workbook is left out.
                                        Syncfusion.XlsIORenderer.XlsIORenderer renderer = new Syncfusion.XlsIORenderer.XlsIORenderer();
                                        FileStream excelStream = new FileStream(strAttachmentFileName, FileMode.Open, FileAccess.Read);
                                        PdfDocument cpdfDocument = renderer.ConvertToPDF(excelStream);

                                        FileStream cpdfStream = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                        cpdfDocument.Save(cpdfStream);
                                        cpdfDocument.Close();
                                        excelStream.Close();
                                        cpdfStream.Close();

                                        FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                        PdfDocumentBase.Merge(finalpdfwith, pdfStreams);
                                        finalpdfwith.DisposeOnClose(pdfStreams);

                                        File.Delete(strAttachmentFileName);
                                        bVarAddFlag = true;

                                        try
                                        {
                                            File.Delete((strAttachmentFileName + ".pdf"));
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErrMsg = string.Format("Exception occured - {0}", ex);
                                            bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".pptx", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".ppt", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // Presentations (.pptx, .ppt) are opened from their path
                                        // and converted by PresentationToPdfConverter before the
                                        // same save-reopen-merge sequence.
                                        PdfDocument cpdfDocument = Syncfusion.PresentationRenderer.PresentationToPdfConverter.Convert(Syncfusion.Presentation.Presentation.Open(strAttachmentFileName));
                                        FileStream cpdfStream = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                        cpdfDocument.Save(cpdfStream);
                                        cpdfDocument.Close();
                                        cpdfStream.Close();

                                        FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                        PdfDocumentBase.Merge(finalpdfwith, pdfStreams);
                                        finalpdfwith.DisposeOnClose(pdfStreams);
                                        File.Delete(strAttachmentFileName);
                                        bVarAddFlag = true;
                                        try
                                        {
                                            File.Delete((strAttachmentFileName + ".pdf"));
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErrMsg = string.Format("Exception occured - {0}", ex);
                                            bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // Text files are read as UTF-8 and drawn in 10-point
                                        // Helvetica over the page's client area. With
                                        // PdfLayoutType.Paginate, text that does not fit continues
                                        // on further pages added to textPdf, so a long file yields
                                        // several pages.
                                        PdfDocument textPdf = new PdfDocument();
                                        PdfPage pageText = textPdf.Pages.Add();
                                        PdfGraphics graphicsText = pageText.Graphics;

                                        StreamReader textReader = new StreamReader(strAttachmentFileName, Encoding.UTF8);
                                        string strText = textReader.ReadToEnd();
                                        textReader.Close();

                                        PdfTextElement element = new PdfTextElement(strText, new PdfStandardFont(PdfFontFamily.Helvetica, 10));
                                        PdfLayoutFormat format = new PdfLayoutFormat();
                                        format.Layout = PdfLayoutType.Paginate;
                                        format.Break = PdfLayoutBreakType.FitElement;
                                        PdfTextLayoutResult result = element.Draw(pageText, new RectangleF(0, 0, pageText.GetClientSize().Width, pageText.GetClientSize().Height), format);

                                        FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                        textPdf.Save(pdfStreams);
                                        textPdf.Close(true);
                                        pdfStreams.Close();

                                        FileStream pdfStreams2 = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                        PdfDocumentBase.Merge(finalpdfwith, pdfStreams2);
                                        finalpdfwith.DisposeOnClose(pdfStreams2);
                                        File.Delete(strAttachmentFileName);
                                        bVarAddFlag = true;
                                        try
                                        {
                                            File.Delete((strAttachmentFileName + ".pdf"));
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErrMsg = string.Format("Exception occured - {0}", ex);
                                            bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // iaddFlagV works as a status for HTML attachments: 0
                                        // means an intermediate PDF is ready to merge, 16 means
                                        // every attempt failed. It starts at 16 and is set to 0 by
                                        // whichever converter succeeds.
                                        int iaddFlagV = 16;
                                        try
                                        {
                                            // HTML attachments get the same wkhtmltopdf setup as
                                            // the message itself and are written to the
                                            // intermediate ".pdf" path.
                                            NReco.PdfGenerator.HtmlToPdfConverter htmlToPdf = new NReco.PdfGenerator.HtmlToPdfConverter();
                                            htmlToPdf.License.SetLicenseKey("LICENSE_OWNER", "LICENSE_KEY");
                                            htmlToPdf.WkHtmlToPdfExeName = "wkhtmltopdf";

                                            if (ConstantsDll.iECCheck == 0)
                                            {
                                                htmlToPdf.CustomWkHtmlPageArgs = "--disable-local-file-access --javascript-delay 0 --print-media-type --enable-external-links";
                                            }
                                            else
                                            {
                                                htmlToPdf.CustomWkHtmlPageArgs = "--disable-local-file-access --javascript-delay 0 --print-media-type --enable-external-links";
                                            }
                                            htmlToPdf.PdfToolPath = string.Empty;    // wkhtmltopdf is looked up on the PATH
                                            htmlToPdf.GeneratePdfFromFile(strAttachmentFileName, null, strAttachmentFileName + ".pdf");
                                            iaddFlagV = 0;
                                            bVarAddFlag = true;
                                        }
                                        catch (Exception exw)
                                        {
                                            string strErrMsgW = string.Format("Exception occured - {0}", exw);
                                            // The size tests mirror those for the message PDF but
                                            // are stricter for other errors: with "No extractable
                                            // text found." the output must exceed 95 bytes,
                                            // otherwise it must exceed 215 bytes to be kept.
                                            iaddFlagV = 16;
                                            if (strErrMsgW.IndexOf("No extractable text found.") != -1)
                                            {
                                                try
                                                {
                                                    FileInfo info = new FileInfo(strAttachmentFileName + ".pdf");
                                                    long bytes = info.Length;
                                                    if (bytes > 95)
                                                    {
                                                        iaddFlagV = 0;
                                                        bVarAddFlag = true;
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    FileInfo info = new FileInfo(strAttachmentFileName + ".pdf");
                                                    long bytes = info.Length;
                                                    if (bytes > 215)
                                                    {
                                                        iaddFlagV = 0;
                                                        bVarAddFlag = true;
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                            }

                                            // When no usable output exists, the error is logged
                                            // and iText, and then Aspose.Words, are tried in turn,
                                            // each one deleting the partial intermediate PDF
                                            // first.
                                            if (iaddFlagV == 16)
                                            {

                                                bool bWriteW = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgW + LogDll.s_RemoteTrailer);

                                                try
                                                {
                                                    if (File.Exists(strAttachmentFileName + ".pdf"))
                                                    {
                                                        File.Delete(strAttachmentFileName + ".pdf");
                                                    }
                                                }
                                                catch
                                                {

                                                }

                                                try
                                                {
                                                    ConverterProperties converterProperties = new ConverterProperties();
                                                    // iText converts the attachment's text, read as
                                                    // UTF-8, using a font provider built with all three
                                                    // registration flags set to false.
                                                    converterProperties.SetFontProvider(new DefaultFontProvider(false, false, false));

                                                    var bytes = File.ReadAllBytes(strAttachmentFileName);
                                                    var strHtml = System.Text.Encoding.UTF8.GetString(bytes);

                                                    FileStream dest = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                                    HtmlConverter.ConvertToPdf(strHtml, dest, converterProperties);
                                                    iaddFlagV = 0;
                                                    bVarAddFlag = true;
                                                }
                                                catch (Exception exd)
                                                {
                                                    string strErrMsgw = string.Format("Exception occured - {0}", exd);
                                                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgw + LogDll.s_RemoteTrailer);
                                                    iaddFlagV = 16;

                                                    try
                                                    {
                                                        if (File.Exists(strAttachmentFileName + ".pdf"))
                                                        {
                                                            File.Delete(strAttachmentFileName + ".pdf");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        // The Aspose.Words fallback loads the attachment's
                                                        // HTML from a memory stream and saves it straight to
                                                        // the intermediate PDF path.
                                                        var bytes = File.ReadAllBytes(strAttachmentFileName);
                                                        var strHtml = System.Text.Encoding.UTF8.GetString(bytes);

                                                        MemoryStream htmlStream = new MemoryStream(Encoding.UTF8.GetBytes(strHtml));
                                                        StreamWriter htmlWriter = new StreamWriter(htmlStream);
                                                        htmlWriter.Write(strHtml);
                                                        htmlWriter.Flush();

                                                        new Aspose.Words.Document(htmlStream).Save(strAttachmentFileName + ".pdf", Aspose.Words.SaveFormat.Pdf);
                                                        iaddFlagV = 0;
                                                        bVarAddFlag = true;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string strErrMsgw1 = string.Format("Exception occured - {0}", ex1);
                                                        bool bWriteW1 = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgw1 + LogDll.s_RemoteTrailer);
                                                        iaddFlagV = 16;
                                                    }
                                                }
                                            }
                                        }
                                        // Only a successful attempt reaches the merge; otherwise
                                        // the HTML file stays in the temp folder until the final
                                        // cleanup.
                                        if (iaddFlagV == 0)
                                        {
                                            FileStream pdfStreams1 = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                            PdfDocumentBase.Merge(finalpdfwith, pdfStreams1);
                                            finalpdfwith.DisposeOnClose(pdfStreams1);
                                            File.Delete(strAttachmentFileName);
                                            bVarAddFlag = true;
                                            try
                                            {
                                                File.Delete((strAttachmentFileName + ".pdf"));
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErrMsg = string.Format("Exception occured - {0}", ex);
                                                bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // RTF files go through the same DocIORenderer path as Word
                                        // files, but with the format fixed to Rtf instead of being
                                        // detected.
                                        Syncfusion.DocIORenderer.DocIORenderer renderer = new Syncfusion.DocIORenderer.DocIORenderer();
                                        FileStream docStream = new FileStream(strAttachmentFileName, FileMode.Open, FileAccess.Read);
                                        WordDocument wordDocument = new WordDocument(docStream, Syncfusion.DocIO.FormatType.Rtf);
                                        PdfDocument cpdfDocument = renderer.ConvertToPDF(wordDocument);
                                        FileStream cpdfStream = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                        cpdfDocument.Save(cpdfStream);
                                        cpdfDocument.Close();
                                        renderer.Dispose();
                                        wordDocument.Dispose();
                                        docStream.Close();
                                        cpdfStream.Close();

                                        FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                        PdfDocumentBase.Merge(finalpdfwith, pdfStreams);
                                        finalpdfwith.DisposeOnClose(pdfStreams);
                                        File.Delete(strAttachmentFileName);
                                        bVarAddFlag = true;
                                        try
                                        {
                                            File.Delete((strAttachmentFileName + ".pdf"));
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErrMsg = string.Format("Exception occured - {0}", ex);
                                            bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // Images are placed one per page; iaddFlagS is 0 while a
                                        // usable intermediate PDF exists and 16 once both drawing
                                        // attempts have failed.
                                        int iaddFlagS = 0;
                                        try
                                        {
                                            PdfDocument pdfDocument = new PdfDocument();
                                            //Adding a new page to the PDF document.
                                            PdfPage page1 = pdfDocument.Pages.Add();
                                            //Creating a PDF graphics for the page.
                                            PdfGraphics graphics1 = page1.Graphics;
                                            //Creating a PDF bitmap from the file's bytes.
                                            PdfBitmap image1 = new PdfBitmap(new MemoryStream(File.ReadAllBytes(strAttachmentFileName)));
                                            //Get the bounds of the bitmap image to resize with respect to page size.
                                            SizeF clientSize = page1.GetClientSize();
                                            // Width and height are clamped separately to the
                                            // page's client area, so a large image is stretched
                                            // rather than scaled evenly. With a client area of 500
                                            // by 700 points, an 800 by 600 image is drawn at 500
                                            // by 600, and a 300 by 200 image keeps its size,
                                            // anchored at the top-left corner.
                                            float width = 0;
                                            if (image1.Width > clientSize.Width)
                                            {
                                                width = clientSize.Width;
                                            }
                                            else
                                            {
                                                width = image1.Width;
                                            }
                                            float height = 0;
                                            if (image1.Height > clientSize.Height)
                                            {
                                                height = clientSize.Height;
                                            }
                                            else
                                            {
                                                height = image1.Height;
                                            }
                                            RectangleF bounds = new RectangleF(0, 0, width, height);
                                            //Draw the image to PDF page.
                                            graphics1.DrawImage(image1, bounds);
                                            // bVarAddFlag is set as soon as the image PDF is
                                            // saved, before the merge below has run.
                                            FileStream pdfStreams1 = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create);
                                            pdfDocument.Save(pdfStreams1);
                                            pdfDocument.Close(true);
                                            pdfStreams1.Close();
                                            bVarAddFlag = true;
                                        }
                                        catch (Exception exw)
                                        {
                                            string strErrMsgW = string.Format("Exception occured - {0}", exw);
                                            LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgW + LogDll.s_RemoteTrailer);
                                            // If the first attempt fails, the image is drawn again
                                            // at its natural size at offset (10, 150) without
                                            // clamping; if that fails too, iaddFlagS stays 16 and
                                            // the image is not merged.
                                            iaddFlagS = 16;
                                            try
                                            {
                                                PdfDocument pdfDocument = new PdfDocument();
                                                //Adding a new page to the PDF document.
                                                PdfGraphics graphics1 = pdfDocument.Pages.Add().Graphics;
                                                //Creating a PDF bitmap from the file's bytes.
                                                PdfBitmap image1 = new PdfBitmap(new MemoryStream(File.ReadAllBytes(strAttachmentFileName)));
                                                //Draw the image to PDF page.
                                                graphics1.DrawImage(image1, 10, 150);
                                                FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                                pdfDocument.Save(pdfStreams);
                                                pdfStreams.Position = 0;
                                                pdfDocument.Close(true);
                                                pdfStreams.Close();

                                                iaddFlagS = 0;
                                                bVarAddFlag = true;
                                            }
                                            catch (Exception ex3)
                                            {
                                                string strErrMsg3 = string.Format("Exception occured - {0}", ex3);
                                                bool bWrite3 = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg3 + LogDll.s_RemoteTrailer);
                                                iaddFlagS = 16;
                                            }
                                        }
                                        // Merging, deleting the source image and deleting the
                                        // intermediate PDF happen only when one of the two
                                        // attempts produced a file.
                                        if (iaddFlagS == 0)
                                        {
                                            FileStream pdfStreamso = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                            PdfDocumentBase.Merge(finalpdfwith, pdfStreamso);
                                            finalpdfwith.DisposeOnClose(pdfStreamso);
                                            File.Delete(strAttachmentFileName);

                                            try
                                            {
                                                File.Delete((strAttachmentFileName + ".pdf"));
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErrMsg = string.Format("Exception occured - {0}", ex);
                                                LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // BMP files first go through PdfImage.FromStream; the
                                        // fallback below uses PdfBitmap at natural size, as for
                                        // the other image types.
                                        int iaddFlagS = 0;
                                        try
                                        {
                                            PdfDocument pdfDocument = new PdfDocument();
                                            //Adding a new page to the PDF document.
                                            PdfPage page1 = pdfDocument.Pages.Add();
                                            //Creating a PDF graphics for the page.
                                            PdfGraphics graphics1 = page1.Graphics;
                                            //Loading the image from the file's bytes.
                                            PdfImage image1 = PdfImage.FromStream(new MemoryStream(File.ReadAllBytes(strAttachmentFileName)));
                                            //Get the bounds of the image to resize with respect to page size.
                                            SizeF clientSize = page1.GetClientSize();
                                            // Same independent clamping to the client area as for
                                            // JPEG, GIF and PNG images.
                                            float width = 0;
                                            if (image1.Width > clientSize.Width)
                                            {
                                                width = clientSize.Width;
                                            }
                                            else
                                            {
                                                width = image1.Width;
                                            }
                                            float height = 0;
                                            if (image1.Height > clientSize.Height)
                                            {
                                                height = clientSize.Height;
                                            }
                                            else
                                            {
                                                height = image1.Height;
                                            }
                                            RectangleF bounds = new RectangleF(0, 0, width, height);
                                            //Draw the image to PDF page.
                                            graphics1.DrawImage(image1, bounds);
                                            FileStream pdfStreams1 = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create);
                                            pdfDocument.Save(pdfStreams1);
                                            pdfDocument.Close(true);
                                            pdfStreams1.Close();
                                            bVarAddFlag = true;
                                        }
                                        catch (Exception exw)
                                        {
                                            string strErrMsgW = string.Format("Exception occured - {0}", exw);
                                            LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgW + LogDll.s_RemoteTrailer);
                                            iaddFlagS = 16;
                                            // The second attempt repeats the image-branch
                                            // fallback: PdfBitmap drawn at (10, 150) without
                                            // resizing.
                                            try
                                            {
                                                PdfDocument pdfDocument = new PdfDocument();
                                                //Adding a new page to the PDF document.
                                                PdfGraphics graphics1 = pdfDocument.Pages.Add().Graphics;
                                                //Creating a PDF bitmap from the file's bytes.
                                                PdfBitmap image1 = new PdfBitmap(new MemoryStream(File.ReadAllBytes(strAttachmentFileName)));
                                                //Draw the image to PDF page.
                                                graphics1.DrawImage(image1, 10, 150);
                                                FileStream pdfStreams = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                                pdfDocument.Save(pdfStreams);
                                                pdfStreams.Position = 0;
                                                pdfDocument.Close(true);
                                                pdfStreams.Close();

                                                iaddFlagS = 0;
                                                bVarAddFlag = true;
                                            }
                                            catch (Exception ex3)
                                            {
                                                string strErrMsg3 = string.Format("Exception occured - {0}", ex3);
                                                bool bWrite3 = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg3 + LogDll.s_RemoteTrailer);
                                                iaddFlagS = 16;
                                            }
                                        }
                                        if (iaddFlagS == 0)
                                        {
                                            FileStream pdfStreamso = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                            PdfDocumentBase.Merge(finalpdfwith, pdfStreamso);
                                            finalpdfwith.DisposeOnClose(pdfStreamso);
                                            File.Delete(strAttachmentFileName);

                                            try
                                            {
                                                File.Delete((strAttachmentFileName + ".pdf"));
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErrMsg = string.Format("Exception occured - {0}", ex);
                                                bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                                else if (strAttachmentFileName.EndsWith(".tif", StringComparison.OrdinalIgnoreCase) || strAttachmentFileName.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        int iaddFlagS = 0;
                                        try
                                        {
                                            // TIFF pages get zero margins, so each frame fills the
                                            // whole page.
                                            FileStream docStream = new FileStream(strAttachmentFileName, FileMode.Open, FileAccess.Read);
                                            PdfDocument pdfDocument = new PdfDocument();
                                            pdfDocument.PageSettings.Margins.All = 0;
                                            PdfTiffImage tiffImage = new PdfTiffImage(docStream);
                                            int frameCount = tiffImage.FrameCount;
                                            // Each TIFF frame gets its own page, drawn at the full
                                            // client size, so a three-frame file adds three pages
                                            // in frame order.
                                            for (int i = 0; i < frameCount; i++)
                                            {
                                                //Add a page.
                                                PdfPage page = pdfDocument.Pages.Add();
                                                //Get PdfGraphics
                                                PdfGraphics graphics = page.Graphics;
                                                //Drawing tiff image.
                                                tiffImage.ActiveFrame = i;
                                                graphics.DrawImage(tiffImage, 0, 0, page.GetClientSize().Width, page.GetClientSize().Height);
                                            }
                                            FileStream pdfStreams1 = new FileStream(strAttachmentFileName + ".pdf", FileMode.Create, FileAccess.Write);
                                            pdfDocument.Save(pdfStreams1);
                                            //Close the document.
                                            pdfDocument.Close(true);
                                            //Close the file streams
                                            pdfStreams1.Close();
                                            docStream.Close();
                                        }
                                        catch (Exception exw)
                                        {
                                            string strErrMsgW = string.Format("Exception occured - {0}", exw);
                                            LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsgW + LogDll.s_RemoteTrailer);
                                            iaddFlagS = 16;
                                        }
                                        // As with the other image types, the source and the
                                        // intermediate PDF are deleted only after a successful
                                        // merge.
                                        if (iaddFlagS == 0)
                                        {
                                            FileStream pdfStreamso = new FileStream(strAttachmentFileName + ".pdf", FileMode.Open, FileAccess.Read);
                                            PdfDocumentBase.Merge(finalpdfwith, pdfStreamso);
                                            finalpdfwith.DisposeOnClose(pdfStreamso);
                                            File.Delete(strAttachmentFileName);
                                            bVarAddFlag = true;

                                            try
                                            {
                                                File.Delete((strAttachmentFileName + ".pdf"));
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErrMsg = string.Format("Exception occured - {0}", ex);
                                                LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                                        bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                    }
                                }
                            }

                            // When at least one attachment was added, the merged document is saved
                            // to the _WithAttachments path and then moved over strPath, so the
                            // final PDF keeps the name chosen earlier.
                            if (bVarAddFlag == true)
                            {
                                try
                                {
                                    if (System.IO.File.Exists(strMergedPdfPath))
                                    {
                                        System.IO.File.Delete(strMergedPdfPath);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                                    LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                }
                                try
                                {
                                    // finalpdfwith must be closed before strPath is deleted,
                                    // because closing it disposes the stream still open on
                                    // strPath; the merged file is fully written before the
                                    // original is removed.
                                    FileStream theFileStream = new FileStream(strMergedPdfPath, FileMode.Create, FileAccess.Write);
                                    finalpdfwith.Save(theFileStream);
                                    finalpdfwith.Close();
                                    theFileStream.Close();
                                    finalpdfwith = null;

                                    if (File.Exists(strPath))
                                    {
                                        File.Delete(strPath);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                }
                                try
                                {
                                    // The move puts the merged document under the PDF's final
                                    // name; if it throws, the error is logged and the merged file
                                    // stays under its _WithAttachments name.
                                    System.IO.File.Move(strMergedPdfPath, strPath);
                                    System.IO.File.Delete(strMergedPdfPath);
                                }
                                catch (Exception ex)
                                {
                                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                                }
                            }
                            else
                            {
                                // With nothing appended, the document is closed only to release
                                // the stream on strPath; the PDF on disk stays as it was, and any
                                // leftover _WithAttachments file is removed.
                                finalpdfwith.Close();
                                if (File.Exists(strMergedPdfPath))
                                {
                                    try
                                    {
                                        File.Delete(strMergedPdfPath);
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = string.Format("Exception occured - {0}", ex);
                    bool bWrite = LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);

                }

                // The watermark is applied only for the ConstantsDll.ThreeFour product type, after
                // all pages and embedded files are in place; a failure is logged and the PDF is
                // kept.
                if (ConstantsDll.strProdTypeG == ConstantsDll.ThreeFour)
                {
                    try
                    {
                        WaterMarkPdf(strPath);
                    }
                    catch (Exception ex)
                    {
                        string strErrMsg = string.Format("Exception occured - {0}", ex);
                        LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);
                    }
                }

                // The intermediate HTML file beside the PDF is removed; its path is then recorded
                // in strProcessedFile.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
                strProcessedFile = tempFileName;

                // Remaining attachments, such as unsupported types or those that failed to
                // convert, are deleted before the per-call temp folder itself is removed.
                foreach (string filestodel in Directory.EnumerateFiles(tempPath, "*.*", SearchOption.AllDirectories))
                {
                    File.Delete(filestodel);
                }
                Directory.Delete(tempPath, true);

                // Reaching this point means a PDF was produced; failures in the embedding,
                // copying, appending and watermark steps have only been logged.
                return 0;
            }
            catch (Exception ex)
            {
                // Catches anything the inner handlers let through, such as reading a missing HTML
                // file or a failure while removing the temp folder. strProcessedFile is set only
                // near the end, so for earlier failures no file is found under it, while the temp
                // folder is always removed if it still exists.
                string strErrMsg = string.Format("Exception occured - {0}", ex);
                LogDll.WriteErrorLog(LogDll.s_RemoteHeader + strErrMsg + LogDll.s_RemoteTrailer);

                if (File.Exists(strProcessedFile))
                {
                    File.Delete(strProcessedFile);
                }
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }

                return 11;
            }
        }
    }
}
