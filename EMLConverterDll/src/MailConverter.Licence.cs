/*
 * Installs the licences for the Aspose, MailBee and Syncfusion libraries and manages a per-user
 * licence config file under the roaming application-data folder, in ROOT/NAME/CONFIGFILE form.
 * ActivateLic writes a fresh file through CreateNewConfigFileWithLicKey, which calls
 * CreateConfigFile for the header line and then AddEntryInToConfigFile for each later line.
 * TwentyOne, ReadEntryFromConfigFile and CheckProductType read that file back, decrypting one line
 * at a time. Each line is encrypted on its own, so readers must decrypt it with the same key that
 * wrote it. ENC_DEC_KEY is used by the activation path and SECURITY_KEY by CheckProductType and
 * the one-argument AddEntryInToConfigFile.
 */
using Aspose.Email;
using Aspose.Words;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace EMLConverter
{
    public partial class MailConverter
    {
        public MailConverter()
        {

        }


        /// <summary>
        /// Loads the Aspose.Email and Aspose.Words licences from embedded Base64 text. Each library
        /// has its own try block with an empty catch, so a bad or rejected Email licence still lets
        /// the Words licence be tried, and neither failure reaches the caller or the log.
        /// </summary>
        public void ReadEncodedLic()
        {
            #region Read Encoded Lic
            try
            {
                String base64EncodedString = "ASPOSE_LICENSE_BASE64_PLACEHOLDER";
                // The Base64 text is decoded to bytes, read as a UTF-8 string and re-encoded to
                // UTF-8 bytes, so SetLicense receives the licence XML as an in-memory stream
                // rather than a file path.
                byte[] data = System.Convert.FromBase64String(base64EncodedString);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(decodedString));
                Aspose.Email.License licAspose = new Aspose.Email.License();
                licAspose.SetLicense(ms);
            }
            catch
            {

            }
            // Same decode sequence as above, repeated independently so this step runs even if the
            // Aspose.Email step threw.
            try
            {
                String base64EncodedString = "ASPOSE_LICENSE_BASE64_PLACEHOLDER";
                byte[] data = System.Convert.FromBase64String(base64EncodedString);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(decodedString));
                Aspose.Words.License licAsposeW = new Aspose.Words.License();
                licAsposeW.SetLicense(ms);
            }
            catch
            {
            }
            #endregion Read Encoded Lic
        }

        #region Config File

        /// <summary>
        /// Returns a short hex string built from an MD5 digest, or an empty string after logging if
        /// hashing throws.
        /// </summary>
        public string GetMD5Hash(byte[] byteInput)
        {
            #region  Get MD5 Hash for byteInput
            try
            {
                using (MD5 md5 = new MD5CryptoServiceProvider())
                {
                    byte[] byteHash = md5.ComputeHash(byteInput);
                    StringBuilder sbHash = new StringBuilder();
                    // The loop steps by 4 over the 16-byte digest, so only bytes 0, 4, 8 and 12
                    // are used, and the result is always 8 uppercase hex characters. For example,
                    // a digest starting 9A 0B 1C 2D 3E… contributes "9A" from byte 0, then byte 4
                    // next.
                    for (int i = 0; i < byteHash.Length; i += 4)
                    {
                        sbHash.Append(byteHash[i].ToString("X2"));
                    }
                    return sbHash.ToString();
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : GetMD5Hash(byte[])\n********************End of Exception********************\n");
                return "";
            }
            #endregion  Get MD5 Hash for byteInput
        }
        /// <summary>
        /// Same sampled-digest scheme as the byte[] overload, applied to the string's ASCII bytes.
        /// </summary>
        public string GetMD5Hash(string strInput)
        {
            #region  Get MD5 Hash for strInput
            try
            {

                // ASCII encoding turns any non-ASCII character into '?', so two inputs that differ
                // only in such characters hash alike.
                byte[] byteInput = Encoding.ASCII.GetBytes(strInput);
                using (MD5 md5 = new MD5CryptoServiceProvider())
                {
                    byte[] byteHash = md5.ComputeHash(byteInput);
                    StringBuilder sbHash = new StringBuilder();
                    for (int i = 0; i < byteHash.Length; i += 4)
                    {
                        sbHash.Append(byteHash[i].ToString("X2"));
                    }
                    return sbHash.ToString();
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : GetMD5Hash(string)\n********************End of Exception********************\n");
                return "";
            }
            #endregion  Get MD5 Hash for strInput
        }
        /// <summary>
        /// Scrambles each character of the address with a key derived from iHashCode, then hashes
        /// the UTF-8 bytes of the result through GetMD5Hash. Any exception, such as a null address,
        /// is logged and gives an empty string.
        /// </summary>
        public string GetEncryptedEmail(string strEmailAdd, int iHashCode)
        {
            #region Get Encrypted Email From String to Code
            try
            {

                // The cast keeps only the low 16 bits of iHashCode, so for example 65601 (0x10041)
                // and 65 (0x41) both give the key 'A'.
                char character = (char)iHashCode;
                int strLength = strEmailAdd.Length;
                char[] newChar = new char[strLength];
                for (int i = 0; i < strLength; i++)
                {
                    // Each character is XORed with the key and then shifted by
                    // ConstantsDll.newKeyChar. Adding the shift can go past 0xFFFF, and the char
                    // cast then wraps it into 16 bits.
                    int newKey = strEmailAdd[i] ^ character;
                    newKey = newKey + ConstantsDll.newKeyChar;
                    newChar[i] = (char)newKey;
                }
                byte[] data = Encoding.UTF8.GetBytes(newChar);
                string Md5Hash = GetMD5Hash(data);
                if (Md5Hash.Length <= 50)
                    return "";
                return Md5Hash;

            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : GetEncryptedEmail()\n");
                return "";
            }
            #endregion Get Encrypted Email From String to Code
        }

        #endregion Config File



        /// <summary>
        /// Writes a licence config holding the licence type, em and li. If no config exists yet,
        /// the file is written directly. Otherwise the new content is written to a spare file and
        /// swapped in, and the previous config is kept as CONFIGFILE.old. The method returns false
        /// only when deleting the .old backup or the current config throws; every other path,
        /// including a failed write, reaches the final return true.
        /// </summary>
        public bool ActivateLic(int iLicType, string em, string li)
        {
            #region Activate Lic
            // This folder path is built the same way as the path in CreateConfigFile, so the bare
            // file names passed to CreateNewConfigFileWithLicKey end up in this folder.
            string STR_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;
            string configFilepath = STR_PATH + "/" + ConstantsDll.CONFIGFILE;
            if (!File.Exists(configFilepath))
            {
                int iOutput = CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType, em, li);
                if (iOutput == 0)
                {
                    return true;
                }
            }
            else
            {
                // The loop first tests the existing config itself, then OLDConfig1.oc,
                // OLDConfig2.oc and so on. If OLDConfig1.oc and OLDConfig2.oc already exist,
                // newFile becomes OLDConfig3.oc.
                int iCountVersion = 1;
                string newNewFile = configFilepath;
                string newFile = "";
                while (File.Exists(newNewFile))
                {
                    newFile = "OLDConfig" + iCountVersion.ToString() + ".oc";
                    newNewFile = STR_PATH + "/" + newFile;
                    iCountVersion = iCountVersion + 1;
                }
                // The new content is fully written to the spare name before the live config is
                // touched, so if writing fails the existing config stays as it was.
                int iOutput = CreateNewConfigFileWithLicKey(newFile, iLicType, em, li);
                if (iOutput == 0)
                {
                    try
                    {
                        // Only one .old backup is kept. A previous one is removed first because
                        // File.Move throws if the target file already exists.
                        if (File.Exists(configFilepath + ".old"))
                        {
                            File.Delete(configFilepath + ".old");
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrMsg = String.Format("Exception Message :{0}", ex);
                        bool blRes = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : ActivateLic() old file\n");
                        return false;
                    }
                    // After this move the live config exists only as the .old backup until the
                    // next step renames the spare file into place.
                    File.Move(configFilepath, configFilepath + ".old");
                    if (!File.Exists(configFilepath))
                    {
                        File.Move(STR_PATH + "/" + newFile, configFilepath);
                    }
                    else
                    {
                        // This branch runs if the config still exists after the move. The file is
                        // deleted and rewritten directly under the config name instead of using
                        // the spare file.
                        try
                        {
                            File.Delete(configFilepath);
                        }
                        catch (Exception ex)
                        {
                            string strErrMsg = String.Format("Exception Message :{0}", ex);
                            LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : ActivateLic() config file\n");
                            return false;
                        }
                        if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType, em, li) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return true;
            #endregion Activate Lic
        }
       
        

        /// <summary>
        /// Returns 0 on success and 1 on failure. The file gets an encrypted header line from
        /// CreateConfigFile, then one line each for the licence type, em and li. TwentyOne depends
        /// on this order.
        /// </summary>
        public int CreateNewConfigFileWithLicKey(string strFile, int iLicType, string em, string li)
        {
            #region Create New Config File With Lic Key
            try
            {
                if (CreateConfigFile(strFile) == 1)
                {
                    return 1;
                }
                // Type codes 0 to 3 map to SIL_IP, PDF_EML, EMAIL_RE and IC_MM. Any other value
                // leaves the type as an empty string, and that empty string is still written as a
                // line.
                string lictype = "";
                if (iLicType == 0)
                {
                    lictype = ConstantsDll.SIL_IP;
                }
                if (iLicType == 1)
                {
                    lictype = ConstantsDll.PDF_EML;
                }
                if (iLicType == 2)
                {
                    lictype = ConstantsDll.EMAIL_RE;
                }
                else if (iLicType == 3)
                {
                    lictype = ConstantsDll.IC_MM;
                }
                if (AddEntryInToConfigFile(strFile, lictype) == 1)
                {
                    return 1;
                }
                // The results of writing em and li are ignored, so a failure on either still gives
                // 0, and the file may have fewer lines than TwentyOne expects.
                AddEntryInToConfigFile(strFile, em);
                int iEntry = AddEntryInToConfigFile(strFile, li);
                return 0;
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : CreateNewConfigFileWithLicKey()\n");
                return 1;
            }
            #endregion Create New Config File With Lic Key
        }
        /// <summary>
        /// Creates the folder if needed and creates or truncates the named file with a single
        /// encrypted header line. Returns 0 on success, or 1 after logging.
        /// </summary>
        public int CreateConfigFile(string strFileName)
        {
            #region Create Config File
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;
                if (!Directory.Exists(path))
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                }
                // FileMode.Create empties an existing file of the same name, so anything appended
                // earlier is lost when a file is re-created.
                FileStream fsConfig = new FileStream(path + "/" + strFileName, FileMode.Create, FileAccess.Write);
                StreamWriter objStreamWriterConfig = new StreamWriter(fsConfig);
                // The header is encrypted together with its trailing newline, and WriteLine then
                // adds the line break that separates it from the next entry.
                string encstr = Security.Encrypt(ConstantsDll.PRODUCTNAMEDIR + "\n", ConstantsDll.ENC_DEC_KEY);
                objStreamWriterConfig.WriteLine(encstr);
                objStreamWriterConfig.Close();
                fsConfig.Close();
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : CreateConfigFile()\n");
                return 1;
            }
            return 0;
            #endregion Create Config File
        }
        /// <summary>
        /// Appends one line holding strData encrypted with ENC_DEC_KEY to a file in the product
        /// folder. Returns 0 on success, or 1 after logging if, for example, the folder does not
        /// exist.
        /// </summary>
        public int AddEntryInToConfigFile(string strFileName, string strData)
        {
            #region Add Entry In To Config File
            try
            {

                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;
                FileStream fsConfig = new FileStream(path + "/" + strFileName, FileMode.Append, FileAccess.Write);
                StreamWriter objStreamWriterConfig = new StreamWriter(fsConfig);
                string encstr = Security.Encrypt(strData, ConstantsDll.ENC_DEC_KEY);
                objStreamWriterConfig.WriteLine(encstr);
                objStreamWriterConfig.Close();
                fsConfig.Close();
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : AddEntryInToConfigFile(file)\n");
                return 1;
            }
            return 0;
            #endregion Add Entry In To Config File
        }

        /// <summary>
        /// Returns the text after the LICKEY_WTR prefix from the first decrypted line that contains
        /// it. Returns an empty string if the file is missing, no line matches, or reading or
        /// decrypting throws.
        /// </summary>
        public string ReadEntryFromConfigFile()
        {
            #region Read Entry To Config File
            string strWANTTOREAD = ConstantsDll.LICKEY_WTR;
            string strReturn = "";
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE;
                if (!File.Exists(path))
                {
                    return "";
                }
                using (StreamReader sr = new StreamReader(new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read)))
                {
                    string strInput;

                    while ((strInput = sr.ReadLine()) != null)
                    {
                        string decrstr = Security.Decrypt(strInput, ConstantsDll.ENC_DEC_KEY);
                        if (decrstr.Contains(strWANTTOREAD))
                        {
                            // Substring removes the first LICKEY_WTR.Length characters, whether or
                            // not the match starts at position 0.
                            strReturn = decrstr.Substring(strWANTTOREAD.Length);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : ReadEntryFromConfigFile()\n");
                strReturn = "";
            }
            return strReturn;
            #endregion Read Entry To Config File
        }

        /// <summary>
        /// Reads the licence type, email and licence back from the config by line position. Returns
        /// 1 if the file is missing and 0 if a type longer than 2 characters was found. Returns 2
        /// otherwise, including after a logged exception, and the outputs keep whatever was read
        /// before the failure.
        /// </summary>
        public int TwentyOne(ref string type, ref string email, ref string lic)
        {
            #region Check Lic
            // The outputs are cleared first, so callers never see stale values when the file is
            // missing or a line is absent.
            email = string.Empty;
            lic = string.Empty;
            type = string.Empty;
            string strWANTTOREAD = ConstantsDll.LICKEY_WTR;
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE;
                if (!File.Exists(path))
                {
                    return 1;
                }
                using (StreamReader sr = new StreamReader(new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read)))
                {
                    string strInput;
                    // lc goes up by 2 for each line, so the values 2, 4 and 6 select the second,
                    // third and fourth lines. These are the type, em and li lines written by
                    // CreateNewConfigFileWithLicKey.
                    int lc = 0;
                    while ((strInput = sr.ReadLine()) != null)
                    {
                        string decrstr = Security.Decrypt(strInput, ConstantsDll.ENC_DEC_KEY);
                        // The type is taken only when the second line contains LICKEY_WTR, and its
                        // first LICKEY_WTR.Length characters are dropped.
                        if (lc == 2)
                        {
                            if (decrstr.Contains(strWANTTOREAD))
                            {
                                type = decrstr.Substring(strWANTTOREAD.Length);
                            }
                        }
                        if (lc == 4)
                        {
                            email = decrstr;
                        }
                        if (lc == 6)
                        {
                            lic = decrstr;
                        }
                        lc = lc + 2;
                    }
                }
                if (type.Length > 2)
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool r = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : TwentyOne()\n");
            }
            return 2;
            #endregion Check Lic
        }

        /// <summary>
        /// Returns 2 for an IC_MM licence line, 3 for PDF_EML, 1 when the file is missing or
        /// neither type is found, and -1 after logging an exception.
        /// </summary>
        public int CheckProductType()
        {
            #region Check Product Type
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE;
                int i = 1;
                if (!File.Exists(path))
                {
                    return 1;
                }
                using (StreamReader sr = new StreamReader(new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read)))
                {
                    string strInput;
                    while ((strInput = sr.ReadLine()) != null)
                    {
                        // Lines here are decrypted with SECURITY_KEY, the key used by the
                        // one-argument AddEntryInToConfigFile, while the activation path writes
                        // with ENC_DEC_KEY.
                        string decrstr = Security.Decrypt(strInput, ConstantsDll.SECURITY_KEY);
                        if (decrstr.Contains(ConstantsDll.LICKEY_WTR))
                        {
                            string strProType = decrstr.Substring(ConstantsDll.LICKEY_WTR.Length);
                            // The first matching line decides the result. A LICKEY_WTR line with
                            // any other type is skipped and the search goes on.
                            if (strProType == ConstantsDll.IC_MM)
                            {
                                i = 2;
                                break;
                            }
                            if (strProType == ConstantsDll.PDF_EML)
                            {
                                i = 3;
                                break;
                            }
                        }
                    }
                }
                return i;
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool blReturn = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : CheckProductType()\n");
                return -1;
            }
            #endregion Check Product Type
        }
        #region Add Entry In To ConfigFile
        /// <summary>
        /// Appends one line encrypted with SECURITY_KEY directly to the main config file. Failures
        /// are logged and not reported to the caller.
        /// </summary>
        public void AddEntryInToConfigFile(string strData)
        {

            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE;
                FileStream fsConfig = new FileStream(path, FileMode.Append, FileAccess.Write);
                StreamWriter objStreamWriterConfig = new StreamWriter(fsConfig);
                string encstr = Security.Encrypt(strData, ConstantsDll.SECURITY_KEY);
                objStreamWriterConfig.WriteLine(encstr);
                objStreamWriterConfig.Close();
                fsConfig.Close();
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : AddEntryInToConfigFile()\n");
            }
        }
        #endregion Add Entry In To ConfigFile

        /// <summary>
        /// Sets MailBee's process-wide licence key. An exception is logged rather than thrown.
        /// </summary>
        public void ApplyMailBeeLicense()
        {
            try
            {
                MailBee.Global.LicenseKey = ConstantsDll.MAILBEE_KEY;
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : Class1\n");
            }
        }

        /// <summary>
        /// Registers the Syncfusion licence key for the process. An exception is logged rather than
        /// thrown.
        /// </summary>
        public void RegisterSyncfusionLicense()
        {
            try
            {
                Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(ConstantsDll.SyncUS_KEY);
            }
            catch (Exception ex)
            {
                string strErrMsg = String.Format("Exception Message :{0}", ex);
                bool r = LogDll.WriteErrorLog("Class1.cs \n " + strErrMsg + "\nException Location : Class1\n");
            }
        }
    }

}
