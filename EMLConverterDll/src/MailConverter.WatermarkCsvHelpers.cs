/*
 * Stamps a semi-transparent, rotated text watermark onto every page of a PDF and replaces the file
 * in place. It also flattens one email into a delimited record while saving the email's
 * attachments to a folder. WaterMarkPdf writes through iText to a sibling file and then swaps that
 * file over the original. GetCSVStringFromEmail reads both the MapiMessage and the MailMessage of
 * the same email, so either can supply addresses. It builds the record field by field and calls
 * IsInsideFolder before writing each attachment. Failures are logged through LogDll and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Aspose.Email;
using Aspose.Email.Mapi;
using System.Drawing;
using System.Security.Cryptography;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Pop3;
using Aspose.Email.Clients.Imap;
using Aspose.Words.Tables;
using NReco.PdfGenerator;

namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// Watermarks strFile in place; the caller gets no result or exception, so failure is
        /// visible only in the error log.
        /// </summary>
        public void WaterMarkPdf(string strFile)
        {
            try
            {
                string strWaterMarkFile = "";    //the file that we will use here 

                // Drops the last four characters, assuming a ".pdf"-style extension; for example,
                // "a.pdf" becomes "a" and then "a__2.pdf". A path shorter than four characters
                // throws and is logged.
                strWaterMarkFile = strFile.Remove(strFile.Length - 4);
                strWaterMarkFile += "__2.pdf";
                iText.Kernel.Pdf.PdfReader reader = new iText.Kernel.Pdf.PdfReader(strFile);
                iText.Kernel.Pdf.PdfWriter writer = new iText.Kernel.Pdf.PdfWriter(strWaterMarkFile);
                // Opening a document with both a reader and a writer copies the input to the
                // output file with the edits applied.
                iText.Kernel.Pdf.PdfDocument pdfDoc = new iText.Kernel.Pdf.PdfDocument(reader, writer);
                //---Template page begin---

                iText.Kernel.Pdf.Canvas.PdfCanvas canvas = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc.GetFirstPage().NewContentStreamBefore(), new iText.Kernel.Pdf.PdfResources(), pdfDoc);
                // The font is loaded once from the configured path and reused for every page.
                iText.Kernel.Font.PdfFont font = iText.Kernel.Font.PdfFontFactory.CreateFont(iText.IO.Font.FontProgramFactory.CreateFont(ConstValue.strWaterFontPath));
                //---Each page begin---
                int intPageCount = pdfDoc.GetNumberOfPages();
                // iText page numbers start at 1, so the loop runs from 1 to the page count
                // inclusive.
                for (int i = 1; i <= intPageCount; i++)
                {
                    // A canvas built on an existing page appends drawing on top of the page's
                    // current content.
                    iText.Kernel.Pdf.Canvas.PdfCanvas pdfCanvas = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc.GetPage(i));
                    pdfCanvas.SetFillColor(iText.Kernel.Colors.ColorConstants.RED);
                    iText.Layout.Element.Paragraph header = new iText.Layout.Element.Paragraph(ConstValue.strWateContent)
                        .SetFont(font)
                        .SetFontSize(20);
                    // SaveState and RestoreState bracket the opacity change, so the 0.2 fill
                    // opacity does not leak into anything drawn later on the page.
                    pdfCanvas.SaveState();
                    iText.Kernel.Pdf.Extgstate.PdfExtGState gs1 = new iText.Kernel.Pdf.Extgstate.PdfExtGState();
                    iText.Kernel.Pdf.Extgstate.PdfExtGState xx = gs1.SetFillOpacity(0.2f);
                    iText.Kernel.Pdf.Canvas.PdfCanvas xxxx = pdfCanvas.SetExtGState(gs1);
                    // Places the text at a fixed point and angle, centred both ways on that point;
                    // the inline note asks to keep these numbers short and free of decimals.
                    new iText.Layout.Canvas(pdfCanvas, pdfDoc.GetDefaultPageSize())
                    .ShowTextAligned(header, 298, 421, 1, iText.Layout.Properties.TextAlignment.CENTER, iText.Layout.Properties.VerticalAlignment.MIDDLE, 45);//linux环境下请勿将数据写那么多位，也不要加小数点
                    iText.Kernel.Pdf.Canvas.PdfCanvas wwww = pdfCanvas.RestoreState();//恢复 
                }
                // Close must run before the file operations, because it flushes the output and
                // releases both files.
                pdfDoc.Close();
                // Deletes the original and then renames the watermarked copy to the original name,
                // so callers keep using the same path.
                File.Delete(strFile);
                File.Move(strWaterMarkFile, strFile);
                File.Delete(strWaterMarkFile);
            }
            catch (Exception ex)
            {
                string str1 = string.Format("WaterMarkPdf方法调用失败错误信息{0}", ex);
                var er = LogDll.WriteErrorLog(DateTime.Now + ":" + str1 + "错误是在WaterMarkPdf文件路径{0}位置返现的");
            }
        }
        /// <summary>
        /// Builds one record for the email and saves each attachment into strFolderPath. The fields
        /// are delivery time, subject, body, sender, To, CC, attachment names and, optionally, the
        /// folder path. Each field has its own try, so a failing field becomes an empty field and
        /// the later fields keep their places.
        /// </summary>
        public string GetCSVStringFromEmail(MapiMessage mapiMessageObj, MailMessage mailMessageObj, string strFolderPath)
        {
            string strReturn = string.Empty;
            try
            {
                // Each field is written as two quote characters, the value, one quote character
                // and the end character; a subject "Hi" becomes 5,5,"Hi",5,3.
                char cFieldQuote = (char)5;
                char cFieldEnd = (char)3;
                try { DateTime dTime = mapiMessageObj.DeliveryTime; strReturn = strReturn + cFieldQuote + cFieldQuote + dTime.ToString() + cFieldQuote + cFieldEnd; } catch { strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd; }  //date time
                try { strReturn = strReturn + cFieldQuote + cFieldQuote + mapiMessageObj.Subject + cFieldQuote + cFieldEnd; } catch { strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd; }      //subject
                try { string strBody = mapiMessageObj.Body;
                    strBody = strBody.Replace(ConstValue.strDoubleQuote, "");
                    // Limits the body to 5000 characters; a 7000-character body keeps its first
                    // 5000.
                    if(strBody.Length>5000)
                    {
                        strBody=strBody.Remove(5000);
                    }
                    strReturn = strReturn + cFieldQuote + cFieldQuote + strBody + cFieldQuote + cFieldEnd; } catch { strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd; }      //body
                try
                {
                    string strSenderEmailAddress = mapiMessageObj.SenderEmailAddress;
                    // Falls back to the MailMessage From address when the MAPI sender value has no
                    // "@" in it.
                    if(strSenderEmailAddress.IndexOf("@")<0)
                    {
                        strSenderEmailAddress = mailMessageObj.From.Address;
                    }
                    strSenderEmailAddress = strSenderEmailAddress.Replace(ConstValue.strDoubleQuote,"");
                    strSenderEmailAddress=strSenderEmailAddress.Replace(ConstValue.strListSeparator, " ");
                    strReturn = strReturn + cFieldQuote + cFieldQuote + strSenderEmailAddress + cFieldQuote + cFieldEnd;
                }
                catch { strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd; }
                try //收件人
                {
                    string So_dsplayTo = mapiMessageObj.DisplayTo;
                    // When the display string has no "@", the field is built from the MailMessage
                    // To addresses instead; that branch skips the quote and separator stripping.
                    if(So_dsplayTo.IndexOf("@")<0)
                    {
                        string strEmailAddress = string.Empty;
                        MailAddressCollection oMa = mailMessageObj.To;
                        int Index = 0;
                        // Joins the addresses with ";", so two recipients give "a@x;b@y", and an
                        // empty collection gives an empty field.
                        foreach (MailAddress oMa2 in oMa)
                        {
                            if (Index == 0)
                            {
                                strEmailAddress = oMa2.Address;
                            }
                            else
                            {
                                strEmailAddress = strEmailAddress + ";" + oMa2.Address;
                            }
                            Index = Index + 1;
                        }
                        strReturn = strReturn + cFieldQuote + cFieldQuote + strEmailAddress + cFieldQuote + cFieldEnd;
                    }
                    else
                    {
                        So_dsplayTo = So_dsplayTo.Replace(ConstValue.strDoubleQuote, "");
                        So_dsplayTo = So_dsplayTo.Replace(ConstValue.strListSeparator, " ");
                        strReturn = strReturn + cFieldQuote + cFieldQuote + So_dsplayTo + cFieldQuote + cFieldEnd;  // display to 收件人
                    }
                }
                catch { strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd; }
                try //CC
                {
                    string strDisplayCC = mapiMessageObj.DisplayCc;
                    // Uses the same fallback and joining rule as the To field, applied to the CC
                    // addresses.
                    if (strDisplayCC.IndexOf("@") < 0)
                    {
                        string strEmailAddress = string.Empty;
                        MailAddressCollection oMa = mailMessageObj.CC;
                        int Index = 0;
                        foreach (MailAddress oMa2 in oMa)
                        {
                            if (Index == 0)
                            {
                                strEmailAddress = oMa2.Address;
                            }
                            else
                            {
                                strEmailAddress = strEmailAddress + ";" + oMa2.Address;
                            }
                            Index = Index + 1;
                        }
                        strReturn = strReturn + cFieldQuote + cFieldQuote + strEmailAddress + cFieldQuote + cFieldEnd;
                    }
                    else
                    {
                        strDisplayCC = strDisplayCC.Replace(ConstValue.strDoubleQuote, "");
                        strDisplayCC = strDisplayCC.Replace(ConstValue.strListSeparator, " ");
                        strReturn = strReturn + cFieldQuote + cFieldQuote + strDisplayCC + cFieldQuote + cFieldEnd;  // dCC
                    }
                }
                catch { strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd; }

                string strAttachmentLongFileName = string.Empty;

                //附件
                try
                {
                    foreach (var itm in mapiMessageObj.Attachments)
                    {
                        string fName = string.Empty;
                        // Takes the first non-null of LongFileName, DisplayName and FileName; an
                        // attachment whose chosen name is empty is neither listed nor saved.
                        if (itm.LongFileName != null)
                            fName = itm.LongFileName;
                        else if (itm.DisplayName != null)
                            fName = itm.DisplayName;
                        else if (itm.FileName != null)
                            fName = itm.FileName;
                        if (fName.Length > 0)
                        {
                            // The name is recorded before the character mapping, so the list keeps
                            // the raw name even if saving fails later.
                            strAttachmentLongFileName += fName;
                            strAttachmentLongFileName += ConstValue.strListSeparator;
                            try
                            {
                                // Order matters here: later steps produce characters 10 and 13,
                                // which the earlier steps have already replaced.
                                fName = fName.Replace((char)13, (char)1);
                                fName = fName.Replace((char)10, (char)2);
                                fName = fName.Replace((char)31, (char)3);
                                fName = fName.Replace((char)33, (char)4);
                                fName = fName.Replace((char)34, (char)5);
                                fName = fName.Replace((char)36, (char)6);
                                fName = fName.Replace((char)37, (char)7);
                                fName = fName.Replace((char)38, (char)8);
                                fName = fName.Replace((char)39, (char)9);
                                fName = fName.Replace((char)42, (char)10);
                                fName = fName.Replace((char)43, (char)11);
                                fName = fName.Replace((char)47, (char)12);
                                fName = fName.Replace((char)58, (char)13);
                                fName = fName.Replace((char)60, (char)14);
                                fName = fName.Replace((char)62, (char)15);
                                fName = fName.Replace((char)63, (char)16);
                                string strFile1 = strFolderPath + ConstValue.strSlash + fName;
                                string strFile1Picture = strFile1;
                                int IndexFlag = 1;
                                // Adds an increasing "_(n)" suffix to the base name until the path
                                // is free; for example, "r.pdf" becomes "r_(1)", then "r_(2)".
                                while (File.Exists(strFile1))
                                {
                                    FileInfo Odif = new FileInfo(strFile1Picture);
                                    string strFileDirectoryName = Odif.DirectoryName;
                                    string FileName = Odif.Name;
                                    string strExtension = Odif.Extension;
                                    string strFileName1 = FileName.Remove(FileName.Length - strExtension.Length, strExtension.Length);
                                    strFile1 = strFolderPath + ConstValue.strSlash + strFileName1 + "_(" + IndexFlag + ")" + strExtension;
                                    IndexFlag = IndexFlag + 1;
                                }
                                // Rejects any name that resolves outside the target folder. The
                                // exception is caught just below, so only this attachment is
                                // skipped.
                                if (!IsInsideFolder(strFile1, strFolderPath + ConstValue.strSlash))
                                {
                                    throw new ArgumentException("附件文件名无效: " + fName);
                                }
                                itm.Save(strFile1);
                            }
                            catch (Exception ex22)
                            {
                                string str1 = string.Format("MapiMessage保存附件{0}", ex22);
                                var er = LogDll.WriteErrorLog(DateTime.Now + ":" + str1 + "错误是在名字为{0}的文件返现的");

                            }
                        }
                    }



                    // The attachment names field is appended after all attachments have been
                    // tried, whatever happened to each individual save.
                    strReturn = strReturn + cFieldQuote + cFieldQuote + strAttachmentLongFileName + cFieldQuote + cFieldEnd;


                }
                catch (Exception ex)
                {
                    // If enumerating the attachments fails, an empty field keeps the later
                    // positions aligned, but any names already collected still count for the
                    // folder path check.
                    strReturn = strReturn + cFieldQuote + cFieldQuote + cFieldEnd;
                    string str1 = string.Format("MapiMessage保存附件{0}", ex);
                    var er = LogDll.WriteErrorLog(DateTime.Now + ":" + str1 + "错误是在名字为{0}的文件返现的");
                }

                try
                {
                    // The folder path field is added only when the joined names exceed 10
                    // characters, so records can differ in field count.
                    if (strAttachmentLongFileName.Length > 10)
                    {
                        strReturn = strReturn + cFieldQuote + cFieldQuote + strFolderPath + cFieldQuote + cFieldEnd;
                    }
                }
                catch (Exception ex)
                {
                    string str1 = string.Format("MapiMessage保存附件路径{0}", ex);
                    var er = LogDll.WriteErrorLog(DateTime.Now + ":" + str1 + "错误是在名字为{0}的文件返现的");
                }
            }
            catch (Exception ex22)
            {
                string str1 = string.Format("GetCSVStringFromEmail组合字符串方法出错{0}", ex22);
                var er = LogDll.WriteErrorLog(DateTime.Now + ":" + str1 + "错误是在名字为{0}的文件返现的");
            }
            return strReturn;
        }

        /// <summary>
        /// Returns true only when the fully resolved file path is strictly longer than the resolved
        /// folder path and starts with it.
        /// </summary>
        private static bool IsInsideFolder(string strFilePath, string strFolderPrefix)
        {
            string strBase = Path.GetFullPath(strFolderPrefix);
            string strFull = Path.GetFullPath(strFilePath);
            // The comparison ignores case, and ".." segments are resolved first. For example, a
            // folder /data/mail/ and a name resolving to /data/x.txt gives false.
            return strFull.Length > strBase.Length && strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Inserts the path verbatim into an img tag inside a div with class "watermark".
        /// </summary>
        public string ImagePathToHtml(string imagePath)
        {
            return "<div class=\"watermark\"><img src=\"" + imagePath + "\"></div>";
        }

        
    }
}
