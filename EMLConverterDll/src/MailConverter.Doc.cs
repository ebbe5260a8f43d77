/*
 * Turns one mail message into a .docx file and writes its non-inline attachments out as separate
 * files. A unique name comes from GetSavingName, and a free .pdf path is found for it. The message
 * is saved as HTML to that temporary .pdf path and the bytes are read back. A header block (date,
 * sender, recipients, subject, optional message ID, attachment list) is placed before the body,
 * which is first converted to UTF-8. Aspose.Words then renders the result as a .docx beside the
 * temporary file, and the temporary file is deleted. Most steps log their failure and carry on, so
 * only a few failures stop the conversion.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using Aspose.Email.Mapi;
using Aspose.Email;

namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// Returns 0 only when the .docx has been saved; any failure that reaches the end of the
        /// method returns 1. mapiMessageObj and mailMessageObj are expected to describe the same
        /// message. mailMessageObj supplies the body, headers and date, and mapiMessageObj supplies
        /// fallback values. iFileFlag and radioFlag only choose between path branches that
        /// currently build the same string.
        /// </summary>
        public int SaveDocFile(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iCurMsgFilesinFolderCount, string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag)
        {
            try
            {
                string strFileName = string.Empty;
                string strPath = string.Empty;

                try
                {
                    // If naming throws, the zero-based or one-based message counter passed by the
                    // caller becomes the bare file name, so a name is always set before the paths
                    // are built.
                    strFileName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " during GetSavingName(), so putting customize naming convention.");
                    strFileName = iCurMsgFilesinFolderCount.ToString();
                }

                // Attachments go to this folder. It starts as the destination folder and may get a
                // trailing separator below; every failure in that step resets it to the plain
                // destination.
                string MailAttachmentFolderPath = strDestFilePath;
                // All three branches produce destination + separator + name + ".pdf". This .pdf
                // path is only a temporary home for the HTML export and is deleted once the .docx
                // is written.
                if (iFileFlag == 0)
                {
                    strPath = strDestFilePath + ClassConstants.strPathSeparator + strFileName + ".pdf";
                }
                else if (radioFlag == 4)
                {
                    strPath = strDestFilePath + ClassConstants.strPathSeparator + strFileName + ".pdf";
                }
                else
                    strPath = strDestFilePath + ClassConstants.strPathSeparator + strFileName + ".pdf";

                try
                {
                    // If the destination exists, a trailing separator is appended and
                    // CreateDirectory is called on the same folder. If the destination is missing,
                    // or either call throws, attachments use the plain destination path.
                    if (Directory.Exists(MailAttachmentFolderPath))
                    {
                        MailAttachmentFolderPath = MailAttachmentFolderPath + ClassConstants.strTrailingSlash;
                        try
                        {
                            Directory.CreateDirectory(MailAttachmentFolderPath);

                        }
                        catch (Exception ex)
                        {
                            string strErrorMsg = string.Format("Message:{0}", ex);
                            bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " <strFolderPath>PDFAttachments\\ " + " not exists, so putting in the same folder.");
                            MailAttachmentFolderPath = strDestFilePath;
                        }
                    }
                    else
                        MailAttachmentFolderPath = strDestFilePath;
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " <strFolderPath>PDFAttachments\\ " + " causing Exception, so putting in the same folder.");
                    MailAttachmentFolderPath = strDestFilePath;
                }


                // Adds "_1", "_2", … until no file has that name. For example, if "Invoice.pdf"
                // and "Invoice_1.pdf" both exist, the loop tries "Invoice_1.pdf" and then settles
                // on "Invoice_2.pdf". The suffix is always added to the original name, never
                // stacked.
                var count = 1;
                while (File.Exists(strPath))
                {
                    strPath = string.Empty;
                    if (iFileFlag == 0)
                    {
                        strPath = strDestFilePath + ClassConstants.strPathSeparator + strFileName + "_" + count + ".pdf";
                    }
                    else if (radioFlag == 4)
                    {
                        strPath = strDestFilePath + ClassConstants.strPathSeparator + strFileName + "_" + count + ".pdf";
                    }
                    else
                        strPath = strDestFilePath + ClassConstants.strPathSeparator + strFileName + "_" + count + ".pdf";
                    {
                        count++;
                    }
                }
                try
                {
                    // Paths longer than 256 characters are cut to their first 255 and given ".pdf"
                    // again. A 300-character path becomes 255 + 4 = 259 characters. Because the
                    // cut can remove an earlier "_n" suffix, collisions are retried with suffixes
                    // starting at 257 so they stay apart from the first loop's numbers.
                    if (strPath.Length > 256)//256  260
                    {
                        string strtemp = strPath.Remove(255,strPath.Length-255);
                        strPath = strtemp;
                        strPath += ".pdf";
                        var count1 = 257;
                        while (File.Exists(strPath))
                        {
                            strPath = strtemp + "_" + count1 + ".pdf";
                            count1++;
                        }
                    }
                    // Creating and closing an empty file tests whether the chosen path can
                    // actually be written. An exception here is only logged, and the check below
                    // decides what happens next.
                    File.Create(strPath).Close();

                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg);
                }
                // If the test file exists it is removed at once so that Save can write there. If
                // it was never created, or cannot be deleted, the path falls back to destination +
                // counter + ".pdf", with no collision check.
                if (File.Exists(strPath))
                {
                    try
                    {
                        File.Delete(strPath);
                    }
                    catch (Exception ex)
                    {
                        string strErrorMsg = string.Format("Message:{0}", ex);
                        bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg);
                        strPath = strDestFilePath + ClassConstants.strPathSeparator + iCurMsgFilesinFolderCount + ".pdf";
                    }
                }
                else
                {
                    strPath = strDestFilePath + ClassConstants.strPathSeparator + iCurMsgFilesinFolderCount + ".pdf";
                }



                string strtempfile = strPath;
                try
                {
                    // SaveOptions.DefaultHtml writes the message as HTML, even though the file has
                    // a .pdf extension. If this save fails, ReadAllBytes below normally throws,
                    // and the outer handler makes the method return 1.
                    mailMessageObj.Save(strtempfile, SaveOptions.DefaultHtml);
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg);
                }
                int fileLength = strtempfile.Length;
                string strOnlyname = "";
                try
                {
                    // Removing the last four characters strips ".pdf", so "C:\out\Invoice_2.pdf"
                    // leads to "C:\out\Invoice_2.docx". The .docx always sits next to the
                    // temporary file and shares its base name.
                    strOnlyname = strtempfile.Substring(0, fileLength - 4);
                    strOnlyname += ".docx";

                    // The same limit applies to the .docx name. The first 255 characters of the
                    // temporary path are kept and ".docx" is added, with collisions numbered from
                    // 257. The final uniqueness check happens again just before saving.
                    if (strOnlyname.Length > 256)
                    {
                        string strtemp = strtempfile.Remove(255,strtempfile.Length-255);
                        strOnlyname = strtemp;
                        strOnlyname += ".docx";
                        var count2 = 257;
                        while (File.Exists(strOnlyname))
                        {
                            strOnlyname = strtemp + "_" + count2 + ".docx";
                            count2++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg);
                }
                // These raw bytes of the HTML export become the document body, after the encoding
                // conversion further down.
                byte[] filebytes = File.ReadAllBytes(strtempfile);
                MapiMessage msg = null;
                try
                {
                    // A MapiMessage built in Unicode format from mailMessageObj is used only to
                    // walk the attachments. If the conversion throws, the caller's mapiMessageObj
                    // is used instead.
                    msg = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);

                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3475");
                    msg = mapiMessageObj;
                }
                string attachmentNames = string.Empty;
                try
                {
                    attachmentNames = mailMessageObj.Date.ToString();
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3482");
                }
                attachmentNames = string.Empty;
                try
                {
                    if (mailMessageObj.CC.Count > 0)
                    {
                        string strccRecepients = mailMessageObj.CC.ToString();
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3508");
                }

                string strattachments = string.Empty;
                try
                {
                    // Only attachments that are not inline and whose MIME tag is not
                    // "image/header" are written out and listed. Inline items stay in the HTML
                    // body. An exception outside the per-file save ends the loop, so later
                    // attachments are skipped.
                    foreach (MapiAttachment attachment in msg.Attachments)
                    {
                        if (!attachment.IsInline)
                        {
                            if (attachment.MimeTag != "image/header")
                            {
                                // The name is taken from LongFileName, then DisplayName, then
                                // FileName, using the first that is not null. If all are null, the
                                // name stays empty and the attachment is saved but left out of the
                                // header list.
                                string strAttchName = string.Empty;
                                if (attachment.LongFileName != null)
                                {
                                    strAttchName = attachment.LongFileName;
                                }
                                else if (attachment.DisplayName != null)
                                {
                                    strAttchName = attachment.DisplayName;
                                }
                                else if (attachment.FileName != null)
                                {
                                    strAttchName = attachment.FileName;
                                }
                                // Attachments typed application/octet-stream get ".dat" added to
                                // whatever name they have, so "data.bin" becomes "data.bin.dat".
                                if (attachment.MimeTag == "application/octet-stream")
                                {
                                    strAttchName += ".dat";
                                }
                                // The header list gets the HTML-encoded name before any character
                                // replacement, so the document shows the attachment's own name
                                // rather than the file-system-safe form.
                                if (strAttchName.Length > 0)
                                {
                                    strattachments += System.Net.WebUtility.HtmlEncode(strAttchName);
                                    strattachments += ClassConstants.strAttachSeparator;
                                }

                                // Each character constant listed here is replaced with an
                                // underscore before the name is used as a file name on disk.
                                strAttchName = strAttchName.Replace(ClassConstants.strBackSlashinString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strForwardSlashinString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strColoninString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strLessThaninString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strGreaterThaninString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strPipelineninString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strQuestionmarkninString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strAsteriskinString, ClassConstants.strUnderscore);
                                strAttchName = strAttchName.Replace(ClassConstants.strCirucflexinString, ClassConstants.strUnderscore);

                                string constrPath = MailAttachmentFolderPath + ClassConstants.strPathSeparator + strAttchName;


                                // The collision loop always splits the first candidate path, not
                                // the latest one, so suffixes do not pile up. If "a.txt" and
                                // "a_1.txt" exist, the tries are "a_1.txt" and then "a_2.txt". The
                                // suffix goes before the extension.
                                string constrPathfinal = constrPath;
                                int count1 = 1;
                                while (File.Exists(constrPath))
                                {
                                    FileInfo fq = new FileInfo(constrPathfinal);
                                    string fnamedir = fq.DirectoryName;
                                    string fnameonly = fq.Name;
                                    string fnameext = fq.Extension;

                                    string justfname = fnameonly.Remove(fnameonly.Length - fnameext.Length, fnameext.Length);
                                    constrPath = MailAttachmentFolderPath + ClassConstants.strPathSeparator + justfname + "_" + count1 + fnameext;
                                    count1++;


                                }
                                try
                                {
                                    // A failed save of one attachment is logged and the loop moves
                                    // on to the next one.
                                    attachment.Save(constrPath);
                                }
                                catch (Exception ex)
                                {
                                    string strErrorMsg = string.Format("Message:{0}", ex);
                                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3566");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3566");

                }


                string strHtmlPage = string.Empty;
                string fontSize = string.Empty;
                try
                {

                    fontSize = ClassConstants.strfontsize2;
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3583");

                }

                // The header block opens with a div and a font tag sized by strfontsize2. Each
                // line added after it ends with strLineBreak, and strdivcloser closes the block
                // before the body is added.
                strHtmlPage = ClassConstants.strdivstarted + fontSize + ClassConstants.strFontTagEnd;
                try
                {

                    System.DateTime dtDate = mailMessageObj.Date;
                    // GetDateTimeFormats gives every standard text form of the date for the
                    // current culture. When there is more than one, entry 9 is used with the dot
                    // constant removed. Any exception in this block leaves the date line out of
                    // the header.
                    string[] dateTimeFormats = dtDate.GetDateTimeFormats();
                    string strhtmlformat = dateTimeFormats[0];
                    if (dateTimeFormats.Length > 1)
                    {
                        strhtmlformat = dateTimeFormats[9];
                        strhtmlformat = strhtmlformat.Replace(ClassConstants.strdotinString, "");



                    }
                    else
                    {
                        strhtmlformat = dateTimeFormats[0];
                    }
                    // DeliveryTime and Date only decide whether a line is written. The text shown
                    // is always mailMessageObj.Date in the format chosen above.
                    if (mapiMessageObj.DeliveryTime.ToString().Length > 0)
                    {
                        strHtmlPage = strHtmlPage + ClassConstants.strDateLabel + strhtmlformat + ClassConstants.strLineBreak;
                    }
                    else
                    {
                        if (mailMessageObj.Date.ToString().Length > 0)
                            strHtmlPage = strHtmlPage + ClassConstants.strDateLabel + strhtmlformat + ClassConstants.strLineBreak;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3627");

                }
                try
                {
                    // The sender text has the angle-bracket constants removed before it is added.
                    // Unlike the subject, it is not HTML-encoded.
                    if (mailMessageObj.From.ToString().Length > 0)
                    {
                        string fromFullInfo = mailMessageObj.From.ToString();
                        fromFullInfo = fromFullInfo.Replace(ClassConstants.strOpenAngle, "");
                        fromFullInfo = fromFullInfo.Replace(ClassConstants.strCloseAngle, "");
                        strHtmlPage = strHtmlPage + ClassConstants.strFromLabel + fromFullInfo + ClassConstants.strLineBreak;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3647");

                }

                try
                {
                    // The To, CC and BCC lines follow the same pattern as the sender line. Each
                    // one is written only when it has content, and each has its own try block, so
                    // a failure drops just that line.
                    if (mailMessageObj.To.ToString().Length > 0)
                    {
                        string toFullInfo = mailMessageObj.To.ToString();
                        toFullInfo = toFullInfo.Replace(ClassConstants.strOpenAngle, "");
                        toFullInfo = toFullInfo.Replace(ClassConstants.strCloseAngle, "");
                        strHtmlPage = strHtmlPage + ClassConstants.strToLabel + toFullInfo + ClassConstants.strLineBreak;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3666");

                }

                try
                {
                    if (mailMessageObj.CC.Count > 0)
                    {
                        string ccFullInfo = mailMessageObj.CC.ToString();
                        ccFullInfo = ccFullInfo.Replace(ClassConstants.strOpenAngle, "");
                        ccFullInfo = ccFullInfo.Replace(ClassConstants.strCloseAngle, "");
                        strHtmlPage = strHtmlPage + ClassConstants.strCcLabel + ccFullInfo + ClassConstants.strLineBreak;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3686");

                }

                try
                {
                    if (mailMessageObj.Bcc.Count > 0)
                    {
                        string bccFullInfo = mailMessageObj.Bcc.ToString();
                        bccFullInfo = bccFullInfo.Replace(ClassConstants.strOpenAngle, "");
                        bccFullInfo = bccFullInfo.Replace(ClassConstants.strCloseAngle, "");
                        strHtmlPage = strHtmlPage + ClassConstants.strBccLabel + bccFullInfo + ClassConstants.strLineBreak;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3706");

                }
                try
                {

                    // The subject is HTML-encoded, so characters such as "<" or "&" in it show up
                    // as text in the document.
                    if (mailMessageObj.Subject.ToString().Length > 0)
                    {
                        strHtmlPage = strHtmlPage + ClassConstants.strSubjectLabel + System.Net.WebUtility.HtmlEncode(mailMessageObj.Subject.ToString()) + ClassConstants.strLineBreak;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3724");

                }


                // The message ID line is added only when ConstantsDll.MIDFlag is set. The ID comes
                // from mailMessageObj.MessageId first, then from the MAPI InternetMessageId. If
                // both are empty, only the strMID2 constant follows the label.
                if (ConstantsDll.MIDFlag)
                {
                    if (string.IsNullOrEmpty(mailMessageObj.MessageId))
                    {
                        if (string.IsNullOrEmpty(mapiMessageObj.InternetMessageId))
                        {
                            strHtmlPage = strHtmlPage + ClassConstants.strMessageIdLabel + ClassConstants.strMID2 + ClassConstants.strLineBreak;
                        }
                        else
                        {
                            string mid = mapiMessageObj.InternetMessageId;
                            mid = mid.Replace(ClassConstants.strOpenAngle, ClassConstants.strOpenBracket);
                            mid = mid.Replace(ClassConstants.strCloseAngle, ClassConstants.strCloseBracket);
                            strHtmlPage = strHtmlPage + ClassConstants.strMessageIdLabel + mid + ClassConstants.strMID2 + ClassConstants.strLineBreak;
                        }
                    }
                    else
                    {
                        string mid = mailMessageObj.MessageId;
                        mid = mid.Replace(ClassConstants.strOpenAngle, ClassConstants.strOpenBracket);
                        mid = mid.Replace(ClassConstants.strCloseAngle, ClassConstants.strCloseBracket);
                        strHtmlPage = strHtmlPage + ClassConstants.strMessageIdLabel + mid + ClassConstants.strMID2 + ClassConstants.strLineBreak;
                    }
                }


                // The attachment line appears only when at least one attachment name was
                // collected. The list keeps its trailing separator.
                if (strattachments.Length > 0)
                {
                    strHtmlPage = strHtmlPage + ClassConstants.strAttachmentsLabel + strattachments.ToString() + ClassConstants.strLineBreak;
                }

                strHtmlPage = strHtmlPage + ClassConstants.strdivcloser;

                try
                {
                    // The HTML export is read as bytes in the body's encoding. For the listed
                    // Windows code pages the matching Encoding is used; any other code page is
                    // treated as UTF-8. A failure to get the encoding or to convert leaves the
                    // bytes exactly as they were read.
                    Encoding actualEncoding = Encoding.UTF8;
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 1252)
                    {
                        actualEncoding = Encoding.GetEncoding(1252); // western European language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 932)
                    {
                        actualEncoding = Encoding.GetEncoding(932);  // Japanese language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 20866)
                    {
                        actualEncoding = Encoding.GetEncoding(20866); // Cryillic language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 50221)
                    {
                        actualEncoding = Encoding.GetEncoding(50221); // Japanese language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 50222)
                    {
                        actualEncoding = Encoding.GetEncoding(50222); //Japanese language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 50225)
                    {
                        actualEncoding = Encoding.GetEncoding(50225); //Korean language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 50227)
                    {
                        actualEncoding = Encoding.GetEncoding(50227); // Chinese language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 50229)
                    {
                        actualEncoding = Encoding.GetEncoding(50229);  // Chinese language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 51932)
                    {
                        actualEncoding = Encoding.GetEncoding(51932); // Japanese language
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 51949)
                    {
                        actualEncoding = Encoding.GetEncoding(51949); // Korean language
                    }
                    filebytes = Encoding.Convert(actualEncoding, Encoding.UTF8, filebytes);
                }
                catch
                {
                }
                // The body is decoded as UTF-8 and placed after the header block, followed by the
                // footer constant, to form one HTML page.
                strHtmlPage += Encoding.UTF8.GetString(filebytes);
                strHtmlPage += ClassConstants.strHtmlFooter;


                try
                {
                    // Removing five characters strips ".docx". If the target is taken, "_1", "_2",
                    // … are added until a free name is found, for example "Invoice.docx" then
                    // "Invoice_1.docx".
                    string strDocxPathWithoutExt = strOnlyname.Substring(0, strOnlyname.Length - 5);
                    int iDocxCount = 1;
                    while (File.Exists(strOnlyname))
                    {
                        strOnlyname = strDocxPathWithoutExt + "_" + iDocxCount + ".docx";
                        iDocxCount++;
                    }
                    // The page is written as UTF-8 into a memory stream, which Aspose.Words loads
                    // as HTML. HTMLCallBack handles any external resources the HTML refers to.
                    MemoryStream ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(strHtmlPage));
                    StreamWriter sw = new System.IO.StreamWriter(ms);
                    sw.Write(strHtmlPage);
                    sw.Flush();

                    Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();

                    loadOptions.ResourceLoadingCallback = new HTMLCallBack();
                    Aspose.Words.Document doc = new Aspose.Words.Document(ms, loadOptions);

                    // The temporary HTML file with the .pdf name is deleted only after the .docx
                    // save succeeds. If the save throws, the temporary file stays and the method
                    // returns 1.
                    doc.Save(strOnlyname, Aspose.Words.SaveFormat.Docx);

                    if (File.Exists(strtempfile))
                    {
                        File.Delete(strtempfile);
                    }
                    return 0;
                }
                catch (Exception ex)
                {
                    string strErrorMsg = string.Format("Message:{0}", ex);
                    bool blReturn = LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3952");
                }
            }
            catch (Exception ex)
            {
                // This handler catches anything not caught further in, such as a failed
                // ReadAllBytes or a null message object. It logs the error and falls through to
                // return 1.
                string strErrorMsg = string.Format("Message:{0}", ex);
                LogDll.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType.FullName + " --> " + strErrorMsg + " Line3956");
            }
            return 1;
        }
    }


}
