/*
 * Saves a mail message as an Outlook template (.oft) file in a destination folder, under a name
 * that no existing file there uses. The base name comes from GetSavingName, or from the message's
 * count within its folder if naming fails. A numbered suffix is added until the path is free, and
 * overlong paths are cut short. An empty probe file is then created and deleted to check that the
 * path can be written. The message is written to an intermediate file, reloaded and saved in
 * template format, and the intermediate file is removed on both success and failure.
 */
using System;
using System.IO;


using System.IO.Compression;


namespace EMLConverter
    {
        public partial class MailConverter
        {
            /// <summary>
            /// The MAPI message, NameWithoutExt and SelectedNamingCon only feed GetSavingName.
            /// iFileFlag and radioFlag choose among branches that all build a path of the same
            /// form. The result is EMLFileFlags.Converter on success or MSGORPDFFILENAQMEEXISTERROR
            /// if saving throws.
            /// </summary>
            public int SaveOftFile(Aspose.Email.Mapi.MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, int iCurMsgFilesinFolderCount,
            string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag)
            {

                string strDestFileName = string.Empty;
                string strDestFileName2 = string.Empty;  // MSG Save name

                try
                {
                    strDestFileName = GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt,SelectedNamingCon  );

                }
                catch (Exception ex)
                {
                    string strError = string.Format("An exception occurred: {0}", ex);
                    bool writeError = LogDll.WriteErrorLog("Error is: " + strError + "EML Converter");
                    // If naming throws, the message's count within its folder becomes the name, so
                    // a file is still written.
                    strDestFileName = iCurMsgFilesinFolderCount.ToString();
                }
                if (iFileFlag == (int)EMLFileFlags.PDF_ONLY)
                {
                    strDestFileName2 = strDestFilePath + "/" + strDestFileName + ".oft";
                }
                else if (radioFlag == (int)Radios.radio_MSGOnlywithAtts) // radio for msg only with atts has flag 2
                {
                    strDestFileName2 = strDestFilePath + "/" + strDestFileName + ".oft";
                }
                else
                {
                    strDestFileName2 = strDestFilePath + "/" + strDestFileName + ".oft";
                }
                int iCounter = 1;
                // Appends -1, -2 and so on until no file has the path. For example, with
                // Report.oft and Report-1.oft already present, the result is Report-2.oft.
                while (File.Exists(strDestFileName2))
                {
                    strDestFileName2 = string.Empty;
                    if (iFileFlag == (int)EMLFileFlags.PDF_ONLY)
                    {
                        strDestFileName2 = strDestFilePath + "/" + strDestFileName + "-" + iCounter.ToString() + ".oft";
                    }
                    else if (radioFlag == (int)Radios.radio_MSGOnlywithAtts) //radio for msg only with atts has flag 2
                    {
                        strDestFileName2 = strDestFilePath + "/" + strDestFileName + "-" + iCounter.ToString() + ".oft";
                    }
                    else
                    {
                       strDestFileName2 = strDestFilePath + "/" + strDestFileName + "-" + iCounter.ToString() + ".oft";
                    }
                    iCounter = iCounter + 1;
                }
                try
                {
                    // Keeps the first 164 characters, which can cut off the extension and any
                    // numbered suffix, then adds .oft back, giving 168 characters. It renumbers if
                    // that shorter name is already taken.
                    if (strDestFileName2.Length > 165)
                    {
                        string strNewDestFileName = strDestFileName2.Remove(164, strDestFileName2.Length - 164);
                        strDestFileName2 = strNewDestFileName;
                        strDestFileName2 += ".oft"; // need to add extension, it was by default added when saving
                        int iCount = 1;
                        while (File.Exists(strDestFileName2))
                        {
                            strDestFileName2 = strNewDestFileName + "-" + iCount.ToString() + ".oft";
                            iCount = iCount + 1;
                        }
                    }
                    // try creating the file itself, so that if it is readonly or thre is an access error, it would raise errors
                    File.Create(strDestFileName2).Close();
                }
                catch (Exception ex)
                {
                    string strError = string.Format("An exception occurred: {0}", ex);
                    LogDll.WriteErrorLog("Error is: " + strError + "EML Converter");
                }

                // The probe file exists only if creation succeeded, and it is deleted so the real
                // save can write to that path. If the probe could not be created or deleted, the
                // count-based name is used instead.
                if (File.Exists(strDestFileName2))
                {
                    try
                    {
                        File.Delete(strDestFileName2);
                    }
                    catch(Exception ex)
                    { 
                        string strError = string.Format("An exception occurred: {0}", ex);
                        bool writeError = LogDll.WriteErrorLog("Error is: " + strError + "EML Converter");
                        strDestFileName2 = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".oft";
                    }
                }
                else
                    strDestFileName2 = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".oft";

                // The intermediate file takes the checked name of the template, and a name no file has yet
                string originalFileSavingPath = strDestFileName2.Remove(strDestFileName2.Length - 4) + "-" + ".eml";
                // Each clash adds one more hyphen before .eml, so Report-2-.eml becomes
                // Report-2--.eml.
                while (File.Exists(originalFileSavingPath))
                {
                    originalFileSavingPath = originalFileSavingPath.Remove(originalFileSavingPath.Length - 4) + "-" + ".eml";
                }
                try
                {
                    // Saving MSG file, else it is always saved as EML file. Need them as MSG file only
                    Aspose.Email.MsgSaveOptions opts = new Aspose.Email.MsgSaveOptions(Aspose.Email.MailMessageSaveType.OutlookTemplateFormat)
                    {
                        PreserveOriginalDates = true,
                    };

                    // The message is first written with the library's default MSG options, then
                    // reloaded and written to the final path as a template that keeps the original
                    // dates.
                    mailMessageObj.Save(originalFileSavingPath, Aspose.Email.SaveOptions.DefaultMsg);

                    Aspose.Email.MailMessage.Load(originalFileSavingPath).Save(strDestFileName2, opts);

                    // Delete the intermediate file
                    if (File.Exists(originalFileSavingPath))
                    {
                        File.Delete(originalFileSavingPath);
                    }
                }
                catch (Exception ex)
                {
                    string strError = string.Format("An exception occurred: {0}", ex);
                    LogDll.WriteErrorLog("Error is: " + strError + "EML Converter");
                    // On failure the intermediate file is removed too, so none is left beside the
                    // output.
                    if (File.Exists(originalFileSavingPath))
                    {
                        File.Delete(originalFileSavingPath);
                    }
                    return (int)EMLFileFlags.MSGORPDFFILENAQMEEXISTERROR;
                }

                return (int)EMLFileFlags.Converter;

            }
        
        }


    }
