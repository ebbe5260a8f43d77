// Stand-in for NReco.PdfGenerator (HtmlToPdfConverter): not NReco's code; like the real wrapper it runs the
// wkhtmltopdf program that PdfToolPath and WkHtmlToPdfExeName name, and fails when that program cannot be run.
using System;
using System.Diagnostics;
using System.IO;

namespace NReco.PdfGenerator
{
    public class LicenseInfo
    {
        internal string Owner, Key;

        // Stores the key; it unlocks nothing.
        public void SetLicenseKey(string owner, string key)
        {
            Owner = owner;
            Key = key;
        }
    }

    public class HtmlToPdfConverter
    {
        public LicenseInfo License { get; } = new LicenseInfo();

        // The folder of the program, and the program's file name in it.
        public string PdfToolPath { get; set; } = AppContext.BaseDirectory;
        public string WkHtmlToPdfExeName { get; set; } = "wkhtmltopdf";

        public string CustomWkHtmlPageArgs { get; set; }

        // coverHtml is the HTML of a cover page, or null for none.
        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            // wkhtmltopdf [global options] [cover FILE] PAGE [page options] OUTPUT
            string arguments = "-q";
            string coverFile = null;
            if (coverHtml != null)
            {
                coverFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
                File.WriteAllText(coverFile, coverHtml);
                arguments += " cover \"" + coverFile + "\"";
            }
            arguments += " \"" + htmlFilePath + "\" " + CustomWkHtmlPageArgs + " \"" + outputPdfFilePath + "\"";
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(PdfToolPath, WkHtmlToPdfExeName), arguments);
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            try
            {
                using (Process process = Process.Start(start))
                {
                    string errors = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        // Failures throw a plain Exception here; NReco throws
                        // WkHtmlToPdfException.
                        throw new Exception("Cannot generate PDF: " + errors + " (exit code: " + process.ExitCode + ")");
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                throw new Exception("Cannot generate PDF: " + ex.Message, ex);
            }
            finally
            {
                if (coverFile != null)
                {
                    File.Delete(coverFile);
                }
            }
        }
    }
}
