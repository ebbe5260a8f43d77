/*
 * Appends messages to dated text files under the machine-wide application data folder, one file
 * per day. Any I/O error is swallowed and reported only as a false return.
 */
using System;
using System.IO;

namespace EMLConverter
{
	public class LogDll
	{
		public static string s_RemoteHeader = "EMLConverterDLL : ";
		public static string s_RemoteTrailer = "\n";
		public static string sStandardErrorMsg = "EML Converter error: ";

		public LogDll()
		{
		}

		/// <summary>
		/// The file goes to PRODUCTROOTDIR with a PRODUCTNAMEDIR prefix. FileStream does not create
		/// folders, so a missing directory returns false.
		/// </summary>
		public static bool WriteLog(string strMessage)
		{
			try
			{
				string str = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string[] array = new string[6];
				array[0] = str;
				array[1] = "\\";
				array[2] = ConstantsDll.PRODUCTROOTDIR;
				array[3] = "\\";
				array[4] = ConstantsDll.PRODUCTNAMEDIR;
				array[5] = $"-StrLog{DateTime.Now:yyyyMMdd}.txt";
				str = string.Concat(array);
				FileStream stream = new FileStream(str, FileMode.Append, FileAccess.Write);
				StreamWriter streamWriter = new StreamWriter(stream);
				streamWriter.WriteLine($"{strMessage}");
				// Closing the writer flushes its buffered text to the file.
				streamWriter.Close();
				stream.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Unlike WriteLog, the file sits one folder deeper, inside PRODUCTNAMEDIR, and each line
		/// starts with the local time.
		/// </summary>
		public static bool WriteErrorLog(string strMessage)
		{
			try
			{
				string str = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string[] array = new string[8];
				array[0] = str;
				array[1] = "\\";
				array[2] = ConstantsDll.PRODUCTROOTDIR;
				array[3] = "\\";
				array[4] = ConstantsDll.PRODUCTNAMEDIR;
				array[5] = "\\";
				array[6] = ConstantsDll.PRODUCTNAMEDIR;
				array[7] = $"-ErrLog{DateTime.Now:yyyyMMdd}.txt";
				str = string.Concat(array);
				FileStream stream = new FileStream(str, FileMode.Append, FileAccess.Write);
				StreamWriter streamWriter = new StreamWriter(stream);
				DateTime now = DateTime.Now;
				streamWriter.WriteLine(now.ToString() + "   Error: " + strMessage);
				streamWriter.Close();
				stream.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
