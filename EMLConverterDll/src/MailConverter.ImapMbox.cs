/*
 * Converts an Aspose mail message either into an upload to an IMAP mailbox or into a record in an
 * mboxrd file. UploadToImap saves the message as EML in memory, reloads those bytes as a MailBee
 * message, and uploads it with the Seen flag into the given folder. On a "No destination folder
 * found with id:" error it rebuilds the caller's IMAP connection, refreshes the caller's delimiter
 * and retries the upload once. WriteMboxMessage uses a flag to choose one of two caller-owned
 * writers. Both methods return 0 on success and 1 on failure, and log exceptions through LogDll
 * rather than rethrowing them.
 */
using System;
using System.IO;


using System.Xml.XPath;
using System.Xml.Xsl;

using MailBee;
using MailBee.Mime;
using MailBee.ImapMail;


using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;


using System.Timers;
using System.Threading;

using Aspose.Words;
using Aspose.Words.Saving;
using Aspose.Words.Layout;

using iText.Html2pdf;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.XlsIORenderer;
using Syncfusion.Presentation;
using Syncfusion.PresentationRenderer;
using Syncfusion.XlsIO;
using NReco.PdfGenerator;
using Syncfusion.Drawing;
using iText.Kernel.Utils;
using iText.Kernel.Pdf;


namespace EMLConverter
{
    public partial class MailConverter
    {
        #region Store files as MBOX text file format to disk. 
        //to upload EML file in IMAP server
        public int UploadToImap(Aspose.Email.MailMessage mailMessageObj, ref Imap objMailBeeDest, string strDestFilePath, string IMAPEmail, string IMAPPass, string IMAPHost, string IMAPPort, ref string MailBeeDelimeterDest)
        {
            try
            {
                MailBee.Mime.MailMessage objMimeMessage = new MailBee.Mime.MailMessage();
                try
                {

                    bool blnAllowUpload = true;
                    try
                    {
                        // The message goes through an in-memory EML round trip so that MailBee,
                        // which performs the upload, gets its own MIME object.
                        System.IO.MemoryStream streamEML = new System.IO.MemoryStream();
                        mailMessageObj.Save(streamEML, Aspose.Email.SaveOptions.DefaultEml);

                        // Output under 50 bytes is still loaded, but the upload is skipped and the
                        // method returns 0 without sending anything.
                        if (streamEML.Length < 50)
                        {
                            blnAllowUpload = false;
                        }
                        byte[] bytes = streamEML.ToArray();
                        bool blnLoad = objMimeMessage.LoadMessage(bytes);
                    }
                    catch (Exception ex)
                    {
                        string strErrMessage = String.Format("Message: {0}", ex);
                        LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");
                        // A failure while saving or loading returns 1 before any IMAP call is
                        // made.
                        return 1;
                    }

                    try
                    {
                        if (blnAllowUpload)
                        {
                            // The message's own Date header is passed as the upload date, so the
                            // mailbox shows the original send time rather than the upload time.
                            string strMessageFlags = MailBee.ImapMail.MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                            bool blnUpload = objMailBeeDest.UploadMessage(objMimeMessage, strDestFilePath, strMessageFlags, objMimeMessage.Date);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrMessage = String.Format("Message: {0}", ex);
                        bool blnError = LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");

                        // Only this error text triggers the reconnect path; any other upload error
                        // returns 1.
                        if (strErrMessage.IndexOf("No destination folder found with id:") != -1)
                        {
                            // Parse throws on a non-numeric port. That exception is outside the
                            // inner try, so the outer catch logs it and the method returns 1.
                            int intPort = Int32.Parse(IMAPPort);

                            try
                            {
                                // The replaced client goes back to the caller through ref, so
                                // later calls use the new connection.
                                objMailBeeDest.Disconnect();
                                objMailBeeDest = new Imap();

                                if (objMailBeeDest.Connect(IMAPHost, intPort))
                                {
                                    if (objMailBeeDest.Login(IMAPEmail, IMAPPass))
                                    {

                                        // The 10000 ms timeout is set only after a successful
                                        // login.
                                        objMailBeeDest.Timeout = 10000;

                                        // The first folder with a non-empty delimiter wins. If
                                        // every delimiter is empty, the last folder's value is
                                        // kept. If no folders come back, the caller's value is
                                        // left unchanged.
                                        foreach (MailBee.ImapMail.Folder objFolder in objMailBeeDest.DownloadFolders())
                                        {
                                            MailBeeDelimeterDest = objFolder.Delimiter;

                                            if (MailBeeDelimeterDest.Length > 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // After a failed login, control still falls through to the
                                        // retry below.
                                        objMailBeeDest.Disconnect();
                                    }
                                }
                            }
                            catch (Exception ex1)
                            {
                                string strErrMessage1 = String.Format("Message: {0}", ex1);
                                bool blnError1 = LogDll.WriteErrorLog(" ==> " + strErrMessage1 + "\r\n");
                            }

                            string strMessageFlags = MailBee.ImapMail.MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                            // There is a single retry, made even when the reconnect failed. An
                            // exception here reaches the outer catch and the method returns 1;
                            // success continues on to return 0.
                            bool blnUpload = objMailBeeDest.UploadMessage(objMimeMessage, strDestFilePath, strMessageFlags, objMimeMessage.Date);
                        }
                        else
                        {
                            return 1;
                        }

                    }

                    return 0;

                }
                catch (Exception ex)
                {
                    string strErrMessage = String.Format("Message: {0}", ex);
                    bool blnError = LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");
                }
            }
            catch (Exception ex)
            {
                string strErrMessage = String.Format("Message: {0}", ex);
                bool blnError = LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");
            }

            return 1;
        }


        //to write the message to an MBOX file
        public int WriteMboxMessage(int iFileFlag, Aspose.Email.MailMessage mailMessageObj, ref MboxrdStorageWriter mboxrdStorageWriterTB, ref MboxrdStorageWriter mboxrdStorageWriterFile)
        {
            try
            {
                // A flag of 1 selects the TB writer; any other value, including 0 or negatives,
                // selects the File writer.
                if (iFileFlag == 1)
                {
                    try
                    {
                        mboxrdStorageWriterTB.WriteMessage(mailMessageObj);

                        return 0;
                    }
                    catch (Exception ex)
                    {
                        string strErrMessage = String.Format("Message: {0}", ex);
                        bool blnErr = LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");
                        if (mboxrdStorageWriterTB != null)
                        {
                            // On a write failure the writer is disposed here and 1 is returned.
                            // The caller's variable still refers to the disposed object, because
                            // it is not reset.
                            mboxrdStorageWriterTB.Dispose();
                        }
                    }
                }
                else
                {
                    try
                    {
                        mboxrdStorageWriterFile.WriteMessage(mailMessageObj);

                        return 0;
                    }
                    catch (Exception ex)
                    {
                        string strErrMessage = String.Format("Message: {0}", ex);
                        bool blnErr = LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");
                        if (mboxrdStorageWriterFile != null)
                        {
                            mboxrdStorageWriterFile.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrMessage = String.Format("Message: {0}", ex);
                bool blnErr = LogDll.WriteErrorLog(" ==> " + strErrMessage + "\r\n");
            }

            // Reached only after a logged failure in either branch.
            return 1;
        }
        #endregion

    }
}
