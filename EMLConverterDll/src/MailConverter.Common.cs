  /*
   * Helpers for the converter: finding a Thunderbird install folder, checking a name against a
   * list, counting pattern-matched files, mapping export type names to numeric codes and back, and
   * connecting to an IMAP server and building nested folders there. Most methods catch exceptions,
   * write the full exception text to the error log with an "IP|" prefix, and return a fallback
   * value or status code instead of throwing. FindThunderbirdPath also sets the shared
   * ConstantsDll.TBInstallFlag. ConnectImap fills an Imap client and folder delimiter by
   * reference, and CreateImapFolders takes a client and delimiter of those same types to create
   * folders on the server.
   */
  using System;
  using System.IO;
  using System.Collections.Generic;
  using System.Linq;
  using static MailBee.Global;
  using MailBee.Mime;
  using MailBee.ImapMail;

  namespace EMLConverter
  {
      public partial class MailConverter
      {
          /// <summary>
          /// To identify if Thunderbird is installed.
          /// </summary>
          /// <returns></returns>
          public string FindThunderbirdPath()
          {
              // Starts as the not-found marker and is only replaced once a version folder is
              // found, so every failure path returns this marker.
              string pathTB = ConstantsDll.PathNotFound;
              // Set to 1 at the start of the search and raised to 2 only when a version folder is
              // found, so callers can tell the two outcomes apart.
              ConstantsDll.TBInstallFlag = 1;

              try
              {
                  string folderPath;
                  string pathToTB3 = String.Empty;
                  string os = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                  folderPath = os + @"\Mozilla Thunderbird";

                  System.IO.DirectoryInfo dir;
                  string TBVersion = string.Empty;

                  try
                  {
                      // The variable is reused to hold the version file path, which sits beside
                      // the Mozilla Thunderbird folder rather than inside it.
                      os = os + @"\MozillaThunderbird.txt";
                      using (StreamReader sread = new StreamReader(os))
                      {
                          // The first line is skipped and the second is read as
                          // "IP_Version=<version>" with the prefix removed. If the file is missing
                          // or has one line, ReadLine gives null and Replace throws; the empty
                          // catch leaves TBVersion empty.
                          sread.ReadLine();
                          TBVersion = sread.ReadLine();
                          TBVersion = TBVersion.Replace("IP_Version=", "");
                      }
                  }
                  catch (Exception)
                  {
                      //Version File doesn't exist. Check default version folder path.
                  }

                  dir = new System.IO.DirectoryInfo(folderPath);
                  pathToTB3 = string.Empty;

                  bool directPathFound = false;
                  // With an empty TBVersion this checks folderPath plus a trailing backslash,
                  // which is the base folder itself. The length test below rejects that case, so
                  // the base folder is never taken as the version folder.
                  if (Directory.Exists(folderPath + @"\" + TBVersion))
                  {
                      if (TBVersion.Length > 2)
                      {
                          pathToTB3 = folderPath + @"\" + TBVersion;
                          directPathFound = true; //We found a direct path to folder.
                      }
                  }

                  // Fallback: the first subfolder whose name ends with "X64" (case-sensitive) is
                  // taken. If the base folder does not exist, EnumerateDirectories throws, and the
                  // outer catch returns the not-found marker with the flag still 1.
                  if (!directPathFound)
                  {
                      //Get version folder path.
                      foreach (var tbFolder in dir.EnumerateDirectories())
                      {
                          //Return right away if a folder is found. This assumes that only one TB will be installed.
                          if (tbFolder.Name.EndsWith("X64"))
                          {
                              pathToTB3 = tbFolder.FullName;
                              break;
                          }
                      }
                  }

                  //We have the version folder path. Let's get the default tb profile path.
                  if (pathToTB3.Length > 0)
                  {
                      ConstantsDll.TBInstallFlag = 2;
                      // For example, version "1.2.3" yields "<ProgramFilesX86>\Mozilla
                      // Thunderbird\1.2.3\Global". Whether the Global folder exists is not
                      // checked.
                      pathToTB3 = pathToTB3 + @"\Global";
                      pathTB = pathToTB3;
                  }

                  return pathTB;

              }
              catch (Exception e)
              {
                  // Formatting the exception with {0} logs its full ToString text, including the
                  // stack trace.
                  string msg = string.Format("{0}", e);
                  bool succ = LogDll.WriteErrorLog("IP|" + msg + "\n");
                  return pathTB;
              }
          }

          /// <summary>
          /// Find if a given file name is in given input file list
          /// </summary>
          /// <param name="fileName"></param>
          /// <param name="iList"></param>
          /// <returns></returns>
          public bool FindFileInInputList(string fileName, List<string> iList)
          {
              try
              {
                  // The empty-list branch returns the same false that Find would give; only a null
                  // list or a null element reaches the catch.
                  bool bFound = false;
                  if (iList.Count == 0)
                  {
                      bFound = false;
                  }
                  else
                  {
                      // string.Equals is an exact, case-sensitive ordinal match. Find returns null
                      // when nothing matches, and a null element makes x.Equals throw, which the
                      // catch turns into false.
                      if (iList.Find(x => x.Equals(fileName)) == null)
                      {
                          bFound = false;
                      }
                      else
                      {
                          bFound = true;
                      }
                  }
                  return bFound;
              }
              catch (Exception ex)
              {
                  string msg = string.Format("{0}", ex);
                  LogDll.WriteErrorLog("IP|" + msg + "\n");
                  return false;
              }
          }

          /// <summary>
          /// Find if a given file name is in given input file list (FIN)
          /// </summary>
          /// <param name="fileName"></param>
          /// <param name="iList"></param>
          /// <returns></returns>
          public bool FindFileInInputListFin(string fileName, List<string> iList)
          {
              try
              {
                  // Same logic and results as FindFileInInputList, including false on any
                  // exception; only the log call's result is kept in a variable.
                  bool bFound = false;
                  if (iList.Count == 0)
                  {
                      bFound = false;
                  }
                  else
                  {
                      if (iList.Find(x => x.Equals(fileName)) == null)
                      {
                          bFound = false;
                      }
                      else
                      {
                          bFound = true;
                      }
                  }
                  return bFound;
              }
              catch (Exception ex)
              {
                  string msg = string.Format("{0}", ex);
                  bool succ = LogDll.WriteErrorLog("IP|" + msg + "\n");
                  return false;
              }
          }

          /// <summary>
          /// Get total file count that can be read by DLL. Has to be .msg only.
          /// </summary>
          /// <param name="dir"></param>
          /// <returns></returns>
          public int getMsgFileCountInDir(string dir)
          {
              int count = 0;
              // Only files in the given folder that match ConstantsDll.EmlPattern are counted, not
              // files in subfolders. There is no try block here, so a missing or inaccessible
              // folder throws to the caller.
              foreach (string file in Directory.EnumerateFiles(dir, ConstantsDll.EmlPattern, SearchOption.TopDirectoryOnly))
              {
                  count++;
              }
              return count;
          }

          /// <summary>
          /// Get export type in integer from string
          /// </summary>
          /// <param name="str"></param>
          /// <returns></returns>
          public int GetSelectedExportType(string str)
          {
              // Any unrecognized string, including a different letter case such as "pst" or "eml",
              // keeps the default 0, which is the same code as "PST". For example, "IMAP" maps to
              // 10.
              int iExportType = 0;
              switch (str)
              {
                  case "PST":
                      iExportType = 0;
                      break;
                  case "EML":
                      iExportType = 1;
                      break;
                  case "EMLX":
                      iExportType = 2;
                      break;
                  case "MSG":
                      iExportType = 3;
                      break;
                  case "HTML":
                      iExportType = 4;
                      break;
                  case "MHT":
                      iExportType = 5;
                      break;
                  case "CSV":
                      iExportType = 6;
                      break;
                  case "PDF":
                      iExportType = 7;
                      break;
                  case "MBOX":
                      iExportType = 8;
                      break;
                  case "Thunderbird":
                      iExportType = 9;
                      break;
                  case "IMAP":
                      iExportType = 10;
                      break;
                  case "DOC":
                      iExportType = 11;
                      break;
                  case "TXT":
                      iExportType = 12;
                      break;
                  case "OFT":
                      iExportType = 13;
                      break;
              }
              return iExportType;
          }

          /// <summary>
          /// Get export type string from int
          /// </summary>
          /// <param name="ExportType"></param>
          /// <returns></returns>
          public string GetExportTypeString(int ExportType)
          {
              // Codes 0 to 13 map back to the names used by GetSelectedExportType, so
              // GetExportTypeString(GetSelectedExportType("MBOX")) gives "MBOX". Any other number
              // returns "IP|".
              string exportType = "IP|";
              switch (ExportType)
              {
                  case 0:
                      exportType = "PST";
                      break;
                  case 1:
                      exportType = "EML";
                      break;
                  case 2:
                      exportType = "EMLX";
                      break;
                  case 3:
                      exportType = "MSG";
                      break;
                  case 4:
                      exportType = "HTML";
                      break;
                  case 5:
                      exportType = "MHT";
                      break;
                  case 6:
                      exportType = "CSV";
                      break;
                  case 7:
                      exportType = "PDF";
                      break;
                  case 8:
                      exportType = "MBOX";
                      break;
                  case 9:
                      exportType = "Thunderbird";
                      break;
                  case 10:
                      exportType = "IMAP";
                      break;
                  case 11:
                      exportType = "DOC";
                      break;
                  case 12:
                      exportType = "TXT";
                      break;
                  case 13:
                      exportType = "OFT";
                      break;
              }
              return exportType;
          }

          /// <summary>
          /// Used by SaveMessage function when we need to create directories recursively on IMAP server.
          /// </summary>
          /// <param name="dir"></param>
          /// <param name="imapClient"></param>
          /// <param name="MailBeeDelimeterDest"></param>
          /// <returns></returns>
          public int CreateImapFolders(ref string dir, MailBee.ImapMail.Imap imapClient, string MailBeeDelimeterDest)
          {
              // The path is walked one delimiter-separated segment at a time, and curDir grows to
              // each prefix in turn. For "A/B/C" with "/", the folders "A", "A/B" and "A/B/C" are
              // each selected, or created if selecting fails.
              int index = 0;
              string name = dir;
              string curDir = "";
              try
              {
                  while (index != -1)
                  {
                      //watch for delimeter
                      index = name.IndexOf(MailBeeDelimeterDest);
                      if (index != -1)
                      {
                          //delimeter exists, create folder name and create recurcively
                          string folder = name.Substring(0, index);
                          if (curDir.Length <= 0)
                          {
                              curDir = folder;
                          }
                          else
                          {
                              curDir = curDir + MailBeeDelimeterDest + folder;
                          }

                          bool res = false;
                          try
                          {
                              // If selecting throws, the exception is logged and res stays false,
                              // so the folder is treated as missing and creation is tried.
                              res = imapClient.SelectFolder(curDir);
                          }
                          catch (Exception ex)
                          {
                              string msg = string.Format("{0}", ex);
                              LogDll.WriteErrorLog("IP|" + msg + "\n");
                          }

                          if (!res)
                          {
                              try
                              {
                                  // Only an exception from CreateFolder counts as failure here. It
                                  // returns 3 and leaves dir unchanged, so levels already created
                                  // stay on the server.
                                  bool done = imapClient.CreateFolder(curDir);
                              }
                              catch (Exception ex)
                              {
                                  string msg = string.Format("{0}", ex);
                                  bool status = LogDll.WriteErrorLog("IP|" + msg + "\n");
                                  return 3;
                              }
                          }

                          // Removing index + 1 characters drops the segment just handled plus one
                          // delimiter character, so the next search starts at the following
                          // segment.
                          name = name.Remove(0, index + 1);
                      }
                      else
                      {
                          //we are done
                          if (curDir.Length <= 0)
                          {
                              curDir = name;
                          }
                          else
                          {
                              curDir = curDir + MailBeeDelimeterDest + name;
                          }

                          bool res = false;
                          try
                          {
                              res = imapClient.SelectFolder(curDir);
                          }
                          catch (Exception ex)
                          {
                              string msg = string.Format("{0}", ex);
                              bool stat = LogDll.WriteErrorLog("IP|" + msg + "\n");
                          }

                          if (!res)
                          {
                              try
                              {
                                  bool done = imapClient.CreateFolder(curDir);
                              }
                              catch (Exception ex)
                              {
                                  string msg = string.Format("{0}", ex);
                                  LogDll.WriteErrorLog("IP|" + msg + "\n");
                                  return 3;
                              }
                          }

                          // The last segment, which has no delimiter after it, has been handled,
                          // so the loop ends here.
                          break;//while loop will break
                      }
                  }
              }
              catch (Exception ex)
              {
                  string msg = string.Format("{0}", ex);
                  bool suc = LogDll.WriteErrorLog("IP|" + msg + "\n");
                  // Any other exception, such as a null dir or null delimiter reaching IndexOf,
                  // returns 4.
                  return 4;
              }

              // On success the ref argument is replaced with the joined path, which callers can
              // then use as the target folder name.
              dir = curDir;
              return 0;
          }

          /// <summary>
          /// Identify folder delimiter used by Dest IMAP Szerver
          /// </summary>
          /// <param name="IMAPEmail"></param>
          /// <param name="IMAPPass"></param>
          /// <param name="IMAPHost"></param>
          /// <param name="IMAPPort"></param>
          /// <param name="objMailBeeDest"></param>
          /// <param name="MailBeeDelimeterDest"></param>
          /// <returns></returns>
          public int ConnectImap(string IMAPEmail, string IMAPPass, string IMAPHost, string IMAPPort, ref MailBee.ImapMail.Imap objMailBeeDest, ref string MailBeeDelimeterDest)
          {
              // The port text must parse as an integer. A FormatException from int.Parse falls to
              // the catch and normally returns 2.
              int Imap4SSLPort = 0;

              try
              {
                  Imap4SSLPort = int.Parse(IMAPPort);
                  objMailBeeDest = new MailBee.ImapMail.Imap();
                  // If Connect or Login returns false rather than throwing, the method still
                  // returns 0 and the delimiter keeps whatever value it had. After a failed login
                  // the client is disconnected but still assigned to the ref argument.
                  if (objMailBeeDest.Connect(IMAPHost, Imap4SSLPort))
                  {
                      if (objMailBeeDest.Login(IMAPEmail, IMAPPass))
                      {
                          // The 60000 ms timeout is set only after login, so the connect and login
                          // steps use the library default.
                          objMailBeeDest.Timeout = 60000;
                          // The first folder with a non-empty delimiter decides the result. If
                          // none has one, the delimiter ends up as the last folder's value, or
                          // unchanged when the server lists no folders.
                          foreach (Folder folder in objMailBeeDest.DownloadFolders())
                          {
                              MailBeeDelimeterDest = folder.Delimiter;
                              if (MailBeeDelimeterDest.Length > 0)
                                  break;
                          }
                      }
                      else
                      {
                          objMailBeeDest.Disconnect();
                      }
                      
                  }
                  return 0;
              }
              catch (Exception ex)
              {
                  // The error is classified by searching the exception text for known phrases.
                  // Either credential phrase returns 1, and all other errors return 2.
                  string msg = string.Format("{0}", ex);
                  bool status = LogDll.WriteErrorLog("IP|" + msg + "\n");
                  //check the error to find out if credentials are valid.
                  if (msg.IndexOf(@"Authentication failed.", StringComparison.OrdinalIgnoreCase) != -1)
                  {
                      return 1;
                  }
                  if (msg.IndexOf(@"Invalid login or password.", StringComparison.OrdinalIgnoreCase) != -1)
                  {
                      return 1;
                  }

                  //if credentials aren't invalid, its something else. Return 2.
                  return 2;
              }
          }        
      }
  }
