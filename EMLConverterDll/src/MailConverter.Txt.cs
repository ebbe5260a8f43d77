/*
 * Converts one mail message into a plain-text file. It picks a free output name in the destination
 * folder and saves the message there as HTML under a ".eml" name. It also saves the non-inline
 * attachments beside it and builds a header block of date, addresses, subject, optional Message-ID
 * and attachment names. That header is wrapped around the saved HTML body and rendered to ".txt"
 * through Aspose.Words, after which the intermediate file is deleted. Each step logs its own
 * failure through LogDll and mostly carries on with a fallback value, so a partial run still aims
 * to produce output.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Aspose.Email.Mapi;

namespace EMLConverter
{
    public partial class MailConverter
    {

        /// <summary>
        /// Returns 0 only when the Aspose.Words text save and the intermediate-file cleanup finish.
        /// Returns 1 when that final block throws, or when any uncaught step throws (for example
        /// File.ReadAllBytes), since the outer catch logs it and falls through to the last return.
        /// mapiMessageObj and mailMessageObj describe the same message: mailMessageObj supplies the
        /// body and most header fields, and mapiMessageObj is the fallback for attachments and
        /// Message-ID.
        /// </summary>
        public int SaveTxtFile(MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, int iCurMsgFilesinFolderCount, string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag)
        {
            try
            {
                string strGeneratedName = string.Empty;
                string strMailPath = string.Empty;
                string strSaveCheckPath;
                int iMatch;
                string strcurSourceHTMFilepath;
                int iHtmlPathLength;
                byte[] emlsource;
                MapiMessage mapi;
                string strAttachNames;
                string s_Head;
                string strMimeVersion;


                try
                {
                    // GetSavingName turns the naming-convention index into a base file name
                    // without extension; strGeneratedName is reused by every later path built from
                    // it.
                    strGeneratedName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt, SelectedNamingCon);
                }
                catch (Exception ex34)
                {
                    string strLogMessageText2 = string.Format("Error in GetSavingName() function=={0}", ex34);
                    bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText2 + @":" + "MSG to MIME Conversion:" + "Complex Casewise Naming conventions: ");
                    // If naming fails, the running message count becomes the name, so the third
                    // message in a folder is written as "3.eml" instead.
                    strGeneratedName = iCurMsgFilesinFolderCount.ToString();
                }

                // strSaveCheckPath is the folder for saved attachments; strMailPath is the folder
                // plus name for the message itself.
                strSaveCheckPath = strDestFilePath;
                // With a destination of "C:/out" and the name "Report", the path here is
                // "C:/out/Report.eml".
                if (iFileFlag == 1)
                {
                    strMailPath = strDestFilePath + "/" + strGeneratedName + ".eml";
                }
                else if (radioFlag == 2)
                {
                    strMailPath = strDestFilePath + "/" + strGeneratedName + ".eml";
                }
                else
                {
                    strMailPath = strDestFilePath + "/" + strGeneratedName + ".eml";
                }

                try
                {
                    // Only when the destination already exists is a trailing slash added and
                    // CreateDirectory called on it. Otherwise, or on any error, attachments go
                    // straight to strDestFilePath.
                    if (Directory.Exists(strSaveCheckPath))
                    {


                        strSaveCheckPath = strSaveCheckPath + "/";
                        try
                        {
                            Directory.CreateDirectory(strSaveCheckPath);
                        }
                        catch (Exception ex2)
                        {
                            string strLogMessageText = string.Format("Error in Conversion Process: Failure in CreateDirectory on the Saving Path=={0}", ex2);
                            bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText + @":" + "MSG to MIME Conversion:" + "Continuing to convert with</save/destination> instead of <save/saving/last/nested/last/folder/of/user's/custom/mentioned/path> as the path of conversion");
                            strSaveCheckPath = strDestFilePath;
                        }

                    }
                    else
                    {
                        strSaveCheckPath = strDestFilePath;

                    }


                }
                catch (Exception ex2)
                {
                    string strLogMessageText = string.Format("Error in Conversion Process: Failure in Directory.Exists as the Saving Path=={0}", ex2);
                    bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText + @":" + "MSG to MIME Conversion:" + "Continuing to convert with</save/destination> instead of <save/saving/last/nested/last/folder/of/user's/custom/mentioned/path> as the path of conversion");
                    strSaveCheckPath = strDestFilePath;
                }

                // The numeric suffix starts at 1 and is appended only after the plain name is
                // found taken.
                iMatch = 1;
        
                // Each retry rebuilds from strGeneratedName, so suffixes do not pile up. If
                // "Report.eml" and "Report-1.eml" both exist, the loop tries "-1", then "-2", and
                // stops at "Report-2.eml".
                while (File.Exists(strMailPath))
                {

                    strMailPath = string.Empty;
             if (iFileFlag == 1)
                    {

                        strMailPath = strDestFilePath + "/" + strGeneratedName + "-" + iMatch + ".eml";

                    }
                    else if (radioFlag == 2)
                    {
                        strMailPath = strDestFilePath + "/" + strGeneratedName + "-" + iMatch + ".eml";
                    }
                    else
                    {

                        strMailPath = strDestFilePath + "/" + strGeneratedName + "-" + iMatch + ".eml";
                    }
                    iMatch = iMatch + 1;
                  
                }

                try
                {
                    // Paths longer than 250 characters are cut to their first 175 characters, then
                    // ".eml" is appended. A 260-character path becomes 179 characters, or
                    // "name-1.eml" and so on if that file exists. This requires the path to be at
                    // least 175 characters long, which the 250 check guarantees.
                    if (strMailPath.Length > 250)
                    {
                        string name1 = strMailPath.Remove(175, strMailPath.Length - 175);
                        strMailPath = name1;
                        strMailPath = strMailPath + ".eml";
                        int no = 1;

                        while (System.IO.File.Exists(strMailPath))
                        {

                            strMailPath = name1 + "-" + no + ".eml";
                            no = no + 1;


                        }
                    }

                    // Creating and at once closing an empty file checks that the chosen path can
                    // be written before the real save. A failure here is only logged, and is
                    // caught by the File.Exists check below.
                    File.Create(strMailPath).Close();
                }
                catch (Exception ex3)
                {
                    string strLogMessageText1 = string.Format("Error in File.Create FilePath=={0}", ex3);
                    bool fk = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText1 + @":" + "MSG to MIME Conversion:" + "");

                }
                // The probe file is removed so the HTML save starts from a free path. If the probe
                // was never created or cannot be deleted, the name falls back to the message
                // count, e.g. "C:/out/3.eml".
                if (File.Exists(strMailPath))
                {
                    try
                    {
                        File.Delete(strMailPath);
                    }
                    catch (Exception ex3)
                    {
                        string strLogMessageText1 = string.Format("Error in File.Delete FilePath=={0}", ex3);
                        bool fo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText1 + @":" + "MSG to MIME Conversion:" + "");
                        strMailPath = strDestFilePath + "/" + iCurMsgFilesinFolderCount + ".eml";
                    }
                }
                else
                {
                    strMailPath = strDestFilePath + "/" + iCurMsgFilesinFolderCount + ".eml";
                }
                
                strcurSourceHTMFilepath = strMailPath;

                try
                {
                    // The message is written as HTML under the ".eml" name. That file becomes the
                    // source of the body bytes read further down and is overwritten later with the
                    // full HTML document.
                    mailMessageObj.Save(strcurSourceHTMFilepath, Aspose.Email.SaveOptions.DefaultHtml);
                }
                catch (Exception ex38)
                {
                    string strLogMessageText6 = string.Format("Error in Save as HTML FilePath=={0}", ex38);
                    bool gh = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText6 + @":" + "MSG to MIME Conversion:" + "");
                }


                iHtmlPathLength = strcurSourceHTMFilepath.Length;
                string strTxtFilePath = "";

                try
                {


                    // Dropping the last four characters assumes the path ends in ".eml", which
                    // every branch above produces. "C:/out/Report-2.eml" becomes
                    // "C:/out/Report-2.txt".
                    strTxtFilePath = strcurSourceHTMFilepath.Substring(0, iHtmlPathLength - 4);
                    strTxtFilePath = strTxtFilePath + ".txt";

                    // This length cut mirrors the one for the mail path. It works on the HTML
                    // path, keeps its first 175 characters and appends ".eml" with a numeric
                    // suffix while that name exists.
                    if (strTxtFilePath.Length > 250)
                    {
                        string name1 = strcurSourceHTMFilepath.Remove(175, strcurSourceHTMFilepath.Length - 175);
                        strTxtFilePath = name1;
                        strTxtFilePath = strTxtFilePath + ".eml";
                        int no = 1;

                        while (System.IO.File.Exists(strTxtFilePath))
                        {

                            strTxtFilePath = name1 + "-" + no + ".eml";
                            no = no + 1;
                        }
                    }
                }
                catch (Exception ex37)
                {
                    string strLogMessageText5 = string.Format("Error in Path.Combine=={0}", ex37);
                    LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText5 + @":" + "MSG to MIME Conversion:" + "");

                }

                
                // This read sits outside any inner try, so a missing or locked HTML file ends in
                // the outer catch and a return of 1.
                emlsource = File.ReadAllBytes(strcurSourceHTMFilepath);
                mapi = null;
                try
                {

                    // A fresh Unicode MAPI conversion of the mail supplies the attachment list. If
                    // it throws, the caller's mapiMessageObj is used instead, so mapi is never
                    // null entering the attachment loop unless the caller passed null.
                    mapi = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);
                }
                catch (Exception ex)
                {
                    string strLogMessageText7 = string.Format("Error In Line 348=={0}", ex);
                    LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                    mapi = mapiMessageObj;

                }



                // Header Section

                string aFrom;
                aFrom = string.Empty;

                try
                {
                    aFrom = mailMessageObj.Date.ToString();
                }
                catch (Exception e6)
                {
                    string strLogMessageText7 = string.Format("Error Meil== bject.Date.ToString()=={0}", e6);
                    bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");


                }
                string aCC = string.Empty;
                try
                {
                    if (mailMessageObj.CC.Count > 0)
                    {
                        aCC = mailMessageObj.CC.ToString();

                    }
                }
                catch (Exception ex7)
                {
                    string strLogMessageText6 = string.Format("Error in Line 366=={0}", ex7);
                    bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText6 + @":" + "MSG to MIME Conversion:" + "");
                }



                // strAttachNames collects the original display names separated by "; ", for
                // example "a.pdf; b.docx; ", for the Attachments header line.
                strAttachNames = string.Empty;
                try
                {
                    foreach (MapiAttachment attachment in mapi.Attachments)
                    {

                        // Inline parts and HTML-typed attachments are skipped, so only items a
                        // reader would see as separate files are saved and listed.
                        if (!attachment.IsInline)
                        {
                            if (!(attachment.MimeTag == "text/html"))
                            {

                                string filename1 = string.Empty;
                                // The name is taken from the first non-null of long file name,
                                // display name and short file name. If all three are null it stays
                                // empty, and the attachment is then saved but not listed.
                                if (attachment.LongFileName != null)
                                {
                                    filename1 = attachment.LongFileName;
                                }
                                else if (attachment.DisplayName != null)
                                {
                                    filename1 = attachment.DisplayName;
                                }
                                else if (attachment.FileName != null)
                                {
                                    filename1 = attachment.FileName;
                                }

                                // S/MIME payloads get ".p7m" appended so the saved file keeps an
                                // identifiable extension.
                                if (attachment.MimeTag == "application/pkcs7-mime")
                                {
                                    filename1 = filename1 + ".p7m";

                                }

                                // Names are added to the header list before character replacement,
                                // so the header shows the name as stored in the message.
                                if (filename1.Length > 0)
                                {
                                    strAttachNames += filename1;
                                    strAttachNames += @"; ";
                                }


                                // Characters that are invalid or awkward in Windows file names,
                                // plus '&' and '%', become underscores. "Q1: plan?.pdf" is saved
                                // as "Q1_ plan_.pdf".
                                filename1 = filename1.Replace('\\', '_');
                                filename1 = filename1.Replace('/', '_');
                                filename1 = filename1.Replace(':', '_');
                                filename1 = filename1.Replace('?', '_');
                                filename1 = filename1.Replace('*', '_');
                                filename1 = filename1.Replace('<', '_');
                                filename1 = filename1.Replace('>', '_');
                                filename1 = filename1.Replace('|', '_');
                                filename1 = filename1.Replace('&', '_');
                                filename1 = filename1.Replace('%', '_');
                                filename1 = filename1.Replace('"', '_');


                                string strChildMail = string.Concat(strSaveCheckPath, "/", filename1);
                                string ms1 = strChildMail;


                                int i = 1;

                                // ms1 keeps the first candidate path, so each retry is built from
                                // the same base name and extension. "a.pdf" leads to "a-1.pdf",
                                // then "a-2.pdf", not "a-1-2.pdf".
                                while (System.IO.File.Exists(strChildMail))
                                {
                                    FileInfo fsub = new FileInfo(ms1);
                                    string strName = fsub.Name;
                                    string strExt = fsub.Extension;

                                    // Removing the extension's length from the end leaves the bare
                                    // name. For "a.pdf", Length 5 minus Extension ".pdf" of 4
                                    // leaves "a".
                                    string name1 = strName.Remove(strName.Length - (strExt.Length), (strExt).Length);


                                    strChildMail = strSaveCheckPath + "/" + name1 + "-" + i + strExt;
                                    i = i + 1;
                                }
                                try
                                {
                                    // A failed save of one attachment is logged and the loop moves
                                    // on to the next. An error from the enumeration itself ends
                                    // the loop for all remaining attachments.
                                    attachment.Save(strChildMail);
                                }
                                catch (Exception eb)
                                {
                                    string strLogMessageText7 = string.Format("Error in Line 391=={0}", eb);
                                    LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                                }
                            }
                        }
                    }
                }
                catch (Exception eb)
                {
                    string strLogMessageText7 = string.Format("Error in Line 391=={0}", eb);
                    LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");

                }





                s_Head = string.Empty;
                strMimeVersion = string.Empty;
                try
                {
                    strMimeVersion = @"MIME-Version: 1.0";
                }
                catch (Exception ex8)
                {
                    string strLogMessageText7 = string.Format("Error in in S_HEAD MIME-Version: 1.0=={0}", ex8);
                    bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                }
                // The header block opens an XHTML document and puts the header lines as text
                // inside the head element, each ended by a line break. The body HTML is appended
                // after "</head><body>".
                s_Head = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd""><html xmlns=""http://www.w3.org/1999/xhtml""><head> " + strMimeVersion + @"
";

                try
                {
                    DateTime idate = mailMessageObj.Date;

                    // GetDateTimeFormats returns the date rendered in every standard format
                    // pattern of the current culture.
                    string[] dateFormat = idate.GetDateTimeFormats();

                    string receiveDate = dateFormat[0];
                    if (dateFormat.Length > 1)
                    {
                        // When several renderings exist, entry 12 is used with its hyphens
                        // removed. Any failure, including too few entries, skips the Date line and
                        // is only logged.
                        receiveDate = dateFormat[12];
                        receiveDate = receiveDate.Replace(@"-", "");

                    }
                    else
                    {
                        receiveDate = dateFormat[0];
                    }

                    // Both checks append the same Date line; the second is reached only when the
                    // first is false.
                    if (mapiMessageObj.DeliveryTime.ToString().Length > 0)
                    {
                         s_Head += @"Date : " + receiveDate + @"
";
                    }
                    else if (mailMessageObj.Date.ToString().Length > 0)
                    {
                        s_Head += @"Date : " + receiveDate + @"
";
                    }


                }
                catch (Exception ex9)
                {
                    string strLogMessageText7 = string.Format("Error in Line 448=={0}", ex9);
                    bool ln = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");

                }
                
                try
                {
                    if (mailMessageObj.From.ToString().Length > 0)
                    {
                        string strAddresses = mailMessageObj.From.ToString();
                        strAddresses = strAddresses.Replace(@"<", "");
                        strAddresses = strAddresses.Replace(@">", "");

                        s_Head += @"From : " + strAddresses + @"
";

                    }


                }
                catch (Exception ex10)
                {
                    string strLogMessageText7 = string.Format("Error in Line 468=={0}", ex10);
                    LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                }
                
                try
                {
                    if (mailMessageObj.To.ToString().Length > 0)
                    {

                        string strAddresses = mailMessageObj.To.ToString();
                        strAddresses = strAddresses.Replace(@"<", "");
                        strAddresses = strAddresses.Replace(@">", "");
                        s_Head += @"To : " + strAddresses + @"
";
                    }
                }
                catch (Exception ex11)
                {
                    string strLogMessageText7 = string.Format("Error in Line 487=={0}", ex11);
                    bool mx = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                }

                try
                {
                    if (mailMessageObj.CC.Count > 0)
                    {

                        string strAddresses = mailMessageObj.CC.ToString();
                        strAddresses = strAddresses.Replace(@"<", "");
                        strAddresses = strAddresses.Replace(@">", "");
                        s_Head += @"CC : " + strAddresses + @"
";
                    }
                }
                catch (Exception ex12)
                {
                    string strLogMessageText7 = string.Format("Error in Line 506=={0}", ex12);
                    bool nr = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                }

                try
                {
                    if (mailMessageObj.Bcc.Count > 0)
                    {

                        string strAddresses = mailMessageObj.Bcc.ToString();
                        strAddresses = strAddresses.Replace(@"<", "");
                        strAddresses = strAddresses.Replace(@">", "");
                        s_Head += @"BCC : " + strAddresses + @"
";
                    }
                }
                catch (Exception ex13)
                {
                    string strLogMessageText7 = string.Format("Error in Line 525=={0}", ex13);
                    bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                }

                try
                {
                    if (mailMessageObj.Subject.ToString().Length > 0)
                    {
                        // The subject is HTML-encoded rather than stripped, so characters such as
                        // '<' and '&' survive into the text output.
                        s_Head += @"Subject : " + WebUtility.HtmlEncode(mailMessageObj.Subject.ToString()) + @"
";
                    }
                }
                catch (Exception ex14)
                {
                    string strLogMessageText7 = string.Format("Error in Line 544=={0}", ex14);
                    bool fg = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "");
                }
              

                // The Message-ID line is written only when the global MIDFlag is set. The mail's
                // own MessageId is preferred, then the MAPI InternetMessageId, and otherwise the
                // label is written with no value.
                if (ConstantsDll.MIDFlag)
                {
                    if (string.IsNullOrEmpty(mailMessageObj.MessageId))
                    {
                        if (string.IsNullOrEmpty(mapiMessageObj.InternetMessageId))
                        {
                            s_Head = s_Head + "Message-ID :\r\n";
                        }
                        else
                        {
                            string m_ID = mapiMessageObj.InternetMessageId;
                            // Brackets are turned into entities rather than removed, so
                            // "<id@host>" shows with its brackets after rendering.
                            m_ID = m_ID.Replace(@"<", "&lt;");
                            m_ID = m_ID.Replace(@">", "&gt;");
                            s_Head = s_Head + "Message-ID : " + m_ID + "\r\n";
                        }
                    }
                    else
                    {
                        string m_ID = mailMessageObj.MessageId;
                        m_ID = m_ID.Replace(@"<", "&lt;");
                        m_ID = m_ID.Replace(@">", "&gt;");
                        s_Head = s_Head + "Message-ID : " + m_ID + "\r\n";
                    }
                }
                if (strAttachNames.Length > 0)
                {
                    // The collected names are HTML-encoded as a whole, and the trailing "; " from
                    // the last attachment is kept.
                    s_Head = s_Head + "Attachments: " + WebUtility.HtmlEncode(strAttachNames) + "\r\n";
                }
                s_Head = s_Head + @"</head><body>";
                try
                {

                    // UTF-8 is the default source encoding, which makes the conversion below a
                    // straight round trip. Only the listed code pages cause the saved bytes to be
                    // read as that encoding and re-encoded to UTF-8.
                    System.Text.Encoding bodysplEnco = System.Text.Encoding.UTF8;

                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 65000)
                    {
                        bodysplEnco = Encoding.GetEncoding(65000);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 437)
                    {
                        bodysplEnco = Encoding.GetEncoding(437);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 708)
                    {
                        bodysplEnco = Encoding.GetEncoding(708);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 720)
                    {
                        bodysplEnco = Encoding.GetEncoding(720);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 737)
                    {
                        bodysplEnco = Encoding.GetEncoding(737);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 775)
                    {
                        bodysplEnco = Encoding.GetEncoding(775);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 850)
                    {
                        bodysplEnco = Encoding.GetEncoding(850);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 852)
                    {
                        bodysplEnco = Encoding.GetEncoding(852);
                    }
                    if (mailMessageObj.BodyEncoding.WindowsCodePage == 855)
                    {
                        bodysplEnco = Encoding.GetEncoding(855);
                    }


                    // If the requested code page is unavailable or the conversion throws, the
                    // catch leaves emlsource as read from disk, and those bytes are then decoded
                    // as UTF-8.
                    emlsource = System.Text.Encoding.Convert(bodysplEnco, System.Text.Encoding.UTF8, emlsource);

                }
                catch (Exception exEnc)
                {
                    string strLogMessageText8 = string.Format("Error in body encoding conversion=={0}", exEnc);
                    LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText8 + @":" + "MSG to MIME Conversion:" + "");
                }
                // The converted body is decoded as UTF-8 and appended whole, including any html
                // and head tags from the saved HTML, inside the new body element.
                s_Head = s_Head + System.Text.Encoding.UTF8.GetString(emlsource);
                s_Head = s_Head + @"</body></HTML>";

                // The intermediate file is overwritten with the combined document. Any later
                // failure leaves it on disk, since it is deleted only after a successful text
                // save.
                File.WriteAllBytes(strcurSourceHTMFilepath, System.Text.Encoding.UTF8.GetBytes(s_Head));
                try
                {
                    // name1 is the text path without its last four characters, and the loop
                    // appends "-1", "-2" and so on while the ".txt" target exists.
                    string name1 = strTxtFilePath.Substring(0, strTxtFilePath.Length - 4);
                    int no = 1;

                    while (System.IO.File.Exists(strTxtFilePath))
                    {

                        strTxtFilePath = name1 + "-" + no + ".txt";
                        no = no + 1;
                    }

                    // The stream starts with the document's UTF-8 bytes, then the writer writes
                    // the same text again from position 0 and the position is reset for loading.
                    // The content that Aspose.Words reads therefore comes from that final write.
                    MemoryStream htmlStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(s_Head));
                    StreamWriter htmlWriter = new StreamWriter(htmlStream);
                    htmlWriter.Write(s_Head);
                    htmlWriter.Flush();
                    htmlStream.Position = 0;

                    Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();
                    // HTMLCallBack is called for each external resource the HTML references while
                    // Aspose.Words loads it.
                    loadOptions.ResourceLoadingCallback = new HTMLCallBack();
                    // Aspose.Words renders the HTML document to plain text at the chosen ".txt"
                    // path; this is the only output that remains after success.
                    Aspose.Words.Saving.SaveOutputParameters saveResult = new Aspose.Words.Document(htmlStream, loadOptions).Save(strTxtFilePath, Aspose.Words.SaveFormat.Text);

                    // The HTML file under the ".eml" name exists only as an intermediate and is
                    // removed once the text file is written.
                    if (File.Exists(strcurSourceHTMFilepath))
                    {
                        File.Delete(strcurSourceHTMFilepath);
                    }




                    return 0;


                }
                catch (Exception ex41)
                {
                    string strLogMessageText7 = string.Format("Error in Line 936=={0}", ex41);

                    // Rendering or cleanup failures are logged and execution falls through to the
                    // final return of 1.
                    bool fj = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText7 + @":" + "MSG to MIME Conversion:" + "MIME File Conversion failed");


                }



            }
            catch (Exception ex45)
            {
                string strLogMessageText9 = string.Format("This Throws an Error Overall{0} ", ex45);
                // This catch covers steps with no own handler, such as reading the HTML bytes or
                // writing the combined document, and also leads to a return of 1.
                bool lo = LogDll.WriteErrorLog(@"ParserEngine" + strLogMessageText9 + @":" + "MSG to MIME Conversion:" + "MSG to MIME Failed");
            }

            return 1;



        }

    }



}
