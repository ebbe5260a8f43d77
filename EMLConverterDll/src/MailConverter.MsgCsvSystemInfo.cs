/*
 * Writes each message to a uniquely named Outlook .msg file in a destination folder, and appends a
 * tab-separated summary row per message to a text file. It also reads a few machine details from
 * the Windows `systeminfo` command and checks whether the CPU brand string is Apple M1. The save
 * and append methods return 1 on success and 0 on failure, and they log every caught exception
 * through LogDll. When they fail early, they dispose the message objects they were given. GetValue
 * supplies the "Not Found" default for machine details that `systeminfo` did not print.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using NReco.PdfGenerator;

namespace EMLConverter
{
    public partial class MailConverter
    {
        /// <summary>
        /// Returns 1 once the message is saved and 0 otherwise. Only a failure that reaches the
        /// outer handler disposes both message objects; a failed save inside the inner handler
        /// leaves them undisposed.
        /// </summary>
        public int SaveMsgFile(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iCurMsgFilesinFolderCount, string NameWithoutExt, int SelectedNamingCon, int iFileFlag, string strDestFilePath, int radioFlag)
        {
            int result;
            try
            {
                string strFileName = string.Empty;
                string strMsgPath = string.Empty;
                try
                {
                    // If naming throws, the running count becomes the base name, so a count of 7
                    // yields "7.msg".
                    strFileName = this.GetSavingName(mapiMessageObj, mailMessageObj, iCurMsgFilesinFolderCount, NameWithoutExt, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string value = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("\n" + value + "\n Exception Thrown while getting Saving-Name of PST message");
                    strFileName = iCurMsgFilesinFolderCount.ToString();
                }
                if (iFileFlag == 3)
                {
                    strMsgPath = strDestFilePath + "/" + strFileName + ".msg";
                }
                else if (radioFlag == 5)
                {
                    strMsgPath = strDestFilePath + "/" + strFileName + ".msg";
                }
                else
                {
                    strMsgPath = strDestFilePath + "/" + strFileName + ".msg";
                }
                // Adds a numeric suffix until the name is unused. If "Report.msg" exists, it tries
                // "Report_1.msg", then "Report_2.msg", and so on. The suffix is always added to
                // the unsuffixed base name.
                int num = 1;
                while (File.Exists(strMsgPath))
                {
                    strMsgPath = string.Empty;
                    if (iFileFlag == 3)
                    {
                        strMsgPath = string.Concat(new string[]
                        {
                            strDestFilePath,
                            "/",
                            strFileName,
                            "_",
                            num.ToString(),
                            ".msg"
                        });
                    }
                    else if (radioFlag == 5)
                    {
                        strMsgPath = string.Concat(new string[]
                        {
                            strDestFilePath,
                            "/",
                            strFileName,
                            "_",
                            num.ToString(),
                            ".msg"
                        });
                    }
                    else
                    {
                        strMsgPath = string.Concat(new string[]
                        {
                            strDestFilePath,
                            "/",
                            strFileName,
                            "_",
                            num.ToString(),
                            ".msg"
                        });
                    }
                    ++num;
                }
                try
                {
                    // Paths longer than 245 characters are cut to their first 241 characters and
                    // get ".msg" again. A 300-character path becomes 241 + 4 = 245 characters.
                    // Collisions after the cut get "_1", "_2" and so on before the extension.
                    if (strMsgPath.Length > 245)
                    {
                        string strTruncatedPath = strMsgPath.Remove(241, strMsgPath.Length - 241);
                        strMsgPath = strTruncatedPath;
                        strMsgPath += ".msg";
                        int num2 = 1;
                        while (File.Exists(strMsgPath))
                        {
                            strMsgPath = strTruncatedPath + "_" + num2.ToString() + ".msg";
                            num2++;
                        }
                    }
                    // Creating and immediately closing an empty file tests whether the chosen path
                    // can be written. A failure here is only logged, and the file-existence check
                    // below decides the fallback.
                    File.Create(strMsgPath).Close();
                }
                catch (Exception ex2)
                {
                    string value2 = string.Format("{0}", ex2);
                    bool flag = LogDll.WriteErrorLog("\n" + value2 + "\n Exception Thrown while Creating MSG File");
                }
                // The empty test file is removed so that Save writes the real file at that path.
                // If the test file was never created, or cannot be deleted, the path falls back to
                // "<count>.msg" in the destination folder, with no collision check.
                if (File.Exists(strMsgPath))
                {
                    try
                    {
                        File.Delete(strMsgPath);
                    }
                    catch (Exception ex3)
                    {
                        string value2 = string.Format("{0}", ex3);
                        LogDll.WriteErrorLog("\n" + value2 + "\n Exception Thrown while Deleting the File");
                        strMsgPath = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".msg";
                    }
                }
                else
                {
                    strMsgPath = strDestFilePath + "/" + iCurMsgFilesinFolderCount.ToString() + ".msg";
                }
                try
                {
                    // Saves in the Unicode MSG format. The message's original dates are kept only
                    // when radioFlag is 2 or greater.
                    MsgSaveOptions msgSaveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode)
                    {
                        PreserveOriginalDates = (radioFlag > 1)
                    };
                    mailMessageObj.Save(strMsgPath, msgSaveOptions);
                    result = 1;
                }
                catch (Exception ex4)
                {
                    string value2 = string.Format("{0}", ex4);
                    bool flag = LogDll.WriteErrorLog("\n" + value2 + "\n Exception Thrown in SaveMessage while saving message .msg file ");
                    result = 0;
                }
            }
            catch (Exception ex5)
            {
                string value2 = string.Format("{0}", ex5);
                bool flag = LogDll.WriteErrorLog("\n" + value2 + "\n Exception thrown in SaveMessage");
                if (mapiMessageObj != null)
                {
                    mapiMessageObj.Dispose();
                }
                if (mailMessageObj != null)
                {
                    mailMessageObj.Dispose();
                }
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Writes the header first if the file does not exist yet, then appends one row built by
        /// GetCSVStringFromEmail. If the row cannot be built, both message objects are disposed and
        /// 0 is returned. A failed header write is only logged, and the method continues.
        /// </summary>
        public int AppendCsvRow(MapiMessage mapiMessageObj, MailMessage mailMessageObj, string strCsvFileName, string strCsvAttDir)
        {
            try
            {
                if (!File.Exists(strCsvFileName))
                {
                    // The 12 column names are separated by a tab followed by a space, and the
                    // header ends with a newline.
                    string contents = "From\t To\t CC\t Bcc\t Subject\t Sent\t Received\t Attachment(s)\t Attachments\t Attach Size\t Message size\t Message Important\n";
                    File.WriteAllText(strCsvFileName, contents, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                string value = string.Format("{0}", ex);
                LogDll.WriteErrorLog("\n" + value + "\n Exception Thrown in CreateCSVFile while creating CSV file for an PST message");
            }
            string strCsvRow = string.Empty;
            try
            {
                strCsvRow = this.GetCSVStringFromEmail(mapiMessageObj, mailMessageObj, strCsvAttDir);
            }
            catch (Exception ex2)
            {
                string value2 = string.Format("{0}", ex2);
                bool flag = LogDll.WriteErrorLog("\n" + value2 + "\n Exception thrown in CreateCSVFile while conversion of PST message to CSV string");
                if (mapiMessageObj != null)
                {
                    mapiMessageObj.Dispose();
                }
                if (mailMessageObj != null)
                {
                    mailMessageObj.Dispose();
                }
                return 0;
            }
            int result;
            try
            {
                // A newline is written before each row rather than after it, so the last row in
                // the file has no trailing newline.
                File.AppendAllText(strCsvFileName, "\n");
                File.AppendAllText(strCsvFileName, strCsvRow);
                result = 1;
            }
            catch (Exception ex3)
            {
                string value2 = string.Format("{0}", ex3);
                bool flag = LogDll.WriteErrorLog("\n" + value2 + "\n Exception thrown in CreateCSVFile while writing PST message to CSV file");
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Clears the four outputs first, so they stay empty when running or parsing `systeminfo`
        /// throws and 0 is returned. Keys that `systeminfo` did not print come back as "Not Found".
        /// </summary>
        public int GetMachineInfo(ref string OS, ref string BV, ref string CN, ref string UN)
        {
            OS = "";
            BV = "";
            CN = "";
            UN = "";
            int result;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "cmd",
                    UseShellExecute = false,
                    Arguments = "/c systeminfo",
                    RedirectStandardOutput = true
                };
                using Process process = Process.Start(startInfo);
                // All redirected output is read before WaitForExit. Waiting first could block if
                // the child process fills the output pipe.
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                string[] array = text.Split(new char[]
                {
                    '\n'
                });
                for (int i = 0; i < array.Length; i++)
                {
                    string text2 = array[i];
                    if (text2.Contains(":"))
                    {
                        // The split is limited to two parts, so values that contain colons keep
                        // them. For example, "System Boot Time: 10:30:00" keeps "10:30:00" whole.
                        // Trim also removes the '\r' left over from splitting on '\n'. If a key
                        // repeats, the later line overwrites the earlier one.
                        string[] array2 = text2.Split(new char[]
                        {
                            ':'
                        }, 2);
                        if (array2.Length == 2)
                        {
                            dictionary[array2[0].Trim()] = array2[1].Trim();
                        }
                    }
                }
                OS = this.GetValue(dictionary, "OS Name");
                BV = this.GetValue(dictionary, "System Description");
                CN = this.GetValue(dictionary, "System Name");
                UN = this.GetValue(dictionary, "System Owner");
                result = 1;
            }
            catch (Exception ex)
            {
                string value = string.Format("{0}", ex);
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Runs `sysctl` through /bin/bash and returns true only when the trimmed brand string is
        /// exactly "Apple M1". Any other brand string, or any failure such as a missing shell,
        /// returns false.
        /// </summary>
        public bool IsAppleSiliconHardware()
        {
            bool result;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "/bin/bash",
                    Arguments = "-c \"sysctl -n machdep.cpu.brand_string\"",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using Process process = new Process
                {
                    StartInfo = startInfo
                };
                process.Start();
                string text = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                result = (text == "Apple M1");
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns a "Not Found" marker instead of throwing when the key is absent, so
        /// GetMachineInfo can fill every output even when the output lacks some keys.
        /// </summary>
        public string GetValue(Dictionary<string, string> info, string key)
        {
            if (!info.ContainsKey(key))
            {
                return "Not Found";
            }
            return info[key];
        }
    }
}
