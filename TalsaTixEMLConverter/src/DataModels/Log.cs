/*
 * Appends lines of text to two log files in a product folder on the desktop: one gets plain
 * messages, and the error log gets each message with a timestamp in front. Both methods return
 * false instead of throwing on any failure.
 */
using System;
using System.IO;
using System.Linq;

namespace EMLConverter
{
	public class Log
	{
		public Log()
		{
			
		}
		public static bool WriteLog(string strMessage)
		{
			try
			{
				string mydocpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

				// FileMode.Append creates the file but not missing folders, so if the product
				// folders are absent the constructor throws and the catch returns false.
				mydocpath = mydocpath + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR+"/SavingLog.txt";
				FileStream fs = new FileStream(mydocpath, FileMode.Append, FileAccess.Write);
				StreamWriter writer = new StreamWriter(fs);
				writer.WriteLine(strMessage);
				writer.Close();
				fs.Close();
				return true;
			}
			catch (Exception ex)
			{
				
				return false;
			}
		}

		public static bool WriteErrorLog(string strMessage)
		{
			try
			{
				string mydocpath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

				mydocpath = mydocpath + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR+"/"+ConstantsDll.PRODUCTNAMEDIR+"ErrorLog.txt";
				FileStream fs = new FileStream(mydocpath, FileMode.Append, FileAccess.Write);
				StreamWriter writer = new StreamWriter(fs);

				// DateTime.Now uses the current culture's format, then one space, then the
				// message.
				writer.WriteLine((DateTime.Now).ToString() + " " + strMessage);
				writer.Close();
				fs.Close();
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}
	}
}
