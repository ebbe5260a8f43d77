/*
 * End-to-end tests that build a small tree of .eml files under a fresh temp root and drive the
 * program through a scripted list of window events with ProgramRunner.Run. Each test then inspects
 * three things: the files under "out" (or in the source folders), the program's printed output,
 * and the saving log under the temp home. MakeInput has to run before Convert, because Convert
 * always adds root/in as a folder. Dated expects exactly one dated folder inside "out", so a test
 * that converts a second time deletes "out" first. Each test deletes its root only when all its
 * assertions pass.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using MimeKit;
using Xunit;

namespace EMLConverter.Tests
{
    // Conversions through Aspose.Email (issue 6): each test makes its input and home in a temp folder, runs the
    // program from its window and opens what it wrote.
    public class EmailJobTests
    {
        /// <summary>
        /// Uses LF line endings, a fixed To and a Date on the given day of March 2025 at 10:00 UTC.
        /// For example, day "03" gives "Date: 03 Mar 2025 10:00:00 +0000", which the default naming
        /// later shows as 03.03.2025. The type defaults to plain UTF-8 text, and callers that pass
        /// a multipart or HTML type also pass a body shaped to match.
        /// </summary>
        static string Eml(string from, string subject, string day, string body, string type = "text/plain; charset=utf-8") =>
            $"From: {from}\nTo: Bob <bob@example.com>\nSubject: {subject}\nDate: {day} Mar 2025 10:00:00 +0000\nMIME-Version: 1.0\nContent-Type: {type}\n\n{body}\n";

        // A folder "in" with three messages (an attachment, HTML only, a non-ASCII subject), its subfolder "sub" with
        // one, and two single files in "single".
        static string MakeInput(string root)
        {
            // Creating "in/sub" also creates "in"; File.WriteAllText below does not create missing
            // folders.
            Directory.CreateDirectory(Path.Combine(root, "in", "sub"));
            Directory.CreateDirectory(Path.Combine(root, "single"));
            // a.eml is multipart/mixed with boundary B. It has a text part "See the report." and
            // an attachment r.txt whose content is "report", and later tests check both.
            File.WriteAllText(Path.Combine(root, "in", "a.eml"), Eml("Alice <alice@example.com>", "With attachment", "03",
                "--B\nContent-Type: text/plain\n\nSee the report.\n--B\nContent-Type: text/plain; name=r.txt\nContent-Disposition: attachment; filename=r.txt\n\nreport\n--B--",
                "multipart/mixed; boundary=B"));
            File.WriteAllText(Path.Combine(root, "in", "b.eml"), Eml("Dan <dan@example.com>", "Html only", "04", "<p>Hello <b>bold</b></p>", "text/html; charset=utf-8"));
            // The subject is an RFC 2047 encoded word, and the tests expect it decoded in subjects
            // and in file names. The body holds non-ASCII text directly under charset utf-8.
            File.WriteAllText(Path.Combine(root, "in", "c.eml"), Eml("Eve <eve@example.com>", "=?UTF-8?B?R3LDvMOfZSDQn9GA0LjQstC10YI=?=", "05", "Grüße"));
            File.WriteAllText(Path.Combine(root, "in", "sub", "d.eml"), Eml("Eve <eve@example.com>", "In sub", "06", "Sub body"));
            File.WriteAllText(Path.Combine(root, "single", "s1.eml"), Eml("Fay <fay@example.com>", "Single one", "07", "One"));
            File.WriteAllText(Path.Combine(root, "single", "s2.eml"), Eml("Fay <fay@example.com>", "Single two", "08", "Two"));
            return root;
        }

        // Adds the folder (and files), scans, picks the type, sets the options and the destination "out", converts
        // (then the events "then", if any) and shows the window at the end.
        static string Convert(string root, string type, string[] files, string[] options, params string[] then)
        {
            // Desktop must exist under the temp home because SavingLog reads the log from there.
            // "out" must exist before it is chosen as the destination.
            Directory.CreateDirectory(Path.Combine(root, "home", "Desktop"));
            Directory.CreateDirectory(Path.Combine(root, "out"));
            // Event order matters. The folder is added first, then the optional files (one
            // "choose" lists every path separated by spaces). Next follows, then a wait so the
            // scan finishes before the second Next, then the type pick, then the options, then the
            // destination and the Next that starts converting. The "then" events (such as a stop
            // click) run during conversion, and the final wait and "show" print the window once it
            // ends.
            var events = new[] { "choose " + Path.Combine(root, "in"), "click Tab1AddFolder" }
                .Concat(files.Length > 0 ? new[] { "choose " + string.Join(" ", files), "click Tab1AddFiles" } : new string[0])
                .Concat(new[] { "click NextButton", "wait", "click NextButton", "pick PopupExportType " + type })
                .Concat(options)
                .Concat(new[] { "choose " + Path.Combine(root, "out"), "click Tab3Box2DestBrowseButton", "click NextButton" })
                .Concat(then)
                .Concat(new[] { "wait", "show" });
            // The temp home is where the program keeps its Desktop output. The returned text holds
            // every alert, tab 4 row and label that the tests search.
            return ProgramRunner.Run(Path.Combine(root, "home"), events.ToArray());
        }

        /// <summary>
        /// Passed where a test adds no single files or no extra options.
        /// </summary>
        static readonly string[] None = new string[0];
        static string[] Singles(string root) => new[] { Path.Combine(root, "single", "s1.eml"), Path.Combine(root, "single", "s2.eml") };
        /// <summary>
        /// Single() throws unless "out" has exactly one subfolder, which is why repeated
        /// conversions delete "out" in between.
        /// </summary>
        static string Dated(string root) => Directory.GetDirectories(Path.Combine(root, "out")).Single();
        static string SavingLog(string root) => File.ReadAllText(Path.Combine(root, "home", "Desktop", "Fendatix", "EMLConverter", "SavingLog.txt"));
        /// <summary>
        /// Each call makes a new uniquely named folder, so tests never share input or output.
        /// </summary>
        static string Root() => Directory.CreateTempSubdirectory("emljob").FullName;

        [Fact]
        public void PstHoldsEachMessageInItsSourceFolder()
        {
            string root = MakeInput(Root());
            string output = Convert(root, "PST", Singles(root), None);

            // The PST result is read as a zip archive whose entries are .eml files stored under
            // paths that mirror the source folders.
            string pst = Directory.GetFiles(Dated(root), "*_Fendatix.pst").Single();
            using (var zip = ZipFile.OpenRead(pst))
            {
                // Keeps entries whose path starts with the folder prefix and has no further '/'
                // after it, so "in/" excludes the entries under "in/sub/". It then sorts their
                // subjects and joins them with commas, for example "Single one,Single two" for
                // "single/".
                string Subjects(string folder) => string.Join(",", zip.Entries.Where(e => e.FullName.StartsWith(folder) && e.FullName.EndsWith(".eml") && !e.FullName.Substring(folder.Length).Contains('/'))
                    .Select(e => MimeMessage.Load(e.Open()).Subject).OrderBy(s => s));
                Assert.Equal("Grüße Привет,Html only,With attachment", Subjects("in/"));
                Assert.Equal("In sub", Subjects("in/sub/"));
                Assert.Equal("Single one,Single two", Subjects("single/"));
            }
            // Tab 4 rows read "index: folder | total | converted | failed | status". The count
            // "6/6" is 3 files in "in", 1 in "in/sub" and the 2 single files.
            Assert.Contains("0: in | 3 | 3 | 0 | Complete", output);
            Assert.Contains("1: in/sub | 1 | 1 | 0 | Complete", output);
            Assert.Contains("label Tab4FileCountStatusText \"6/6\"", output);
            Directory.Delete(root, true);
        }

        [Fact]
        public void EmlAndEmlxAreNamedByTheConventionInAFolderPerSourceFolder()
        {
            string root = MakeInput(Root());
            Convert(root, "EML", Singles(root), None);
            string dated = Dated(root);
            // The default name is the subject, a space and the date as dd.MM.yyyy. Folder messages
            // land under dated/in and dated/in/sub like their sources, while single files land
            // directly in the dated folder.
            Assert.Equal("See the report.", MimeMessage.Load(Path.Combine(dated, "in", "With attachment 03.03.2025.eml")).TextBody.Trim());
            Assert.True(File.Exists(Path.Combine(dated, "in", "Grüße Привет 05.03.2025.eml")));
            Assert.True(File.Exists(Path.Combine(dated, "in", "sub", "In sub 06.03.2025.eml")));
            Assert.True(File.Exists(Path.Combine(dated, "Single one 07.03.2025.eml")));

            // EMLX with "Save in source folder" and the Original Name convention: the byte count, the message, the plist.
            Convert(root, "EMLX", Singles(root), new[] { "check Tab3Box2Radio on", "pick PopupNameCon Original Name" });
            string emlx = File.ReadAllText(Path.Combine(root, "in", "a_1.emlx"));
            // The first line is the byte count n, followed by n characters of message and then the
            // XML plist. Treating n as a character count holds here because a.eml is all ASCII.
            int n = int.Parse(emlx.Substring(0, emlx.IndexOf('\n')));
            var message = MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(emlx.Substring(emlx.IndexOf('\n') + 1, n))));
            Assert.Equal("With attachment", message.Subject);
            // The attachment must survive the EMLX wrapping with its file name intact.
            Assert.Equal("r.txt", message.Attachments.Single().ContentDisposition.FileName);
            Assert.StartsWith("<?xml", emlx.Substring(emlx.IndexOf('\n') + 1 + n));
            Assert.True(File.Exists(Path.Combine(root, "in", "sub", "d_1.emlx")));
            Assert.True(File.Exists(Path.Combine(root, "single", "s2_1.emlx")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void MsgAndOftOpenWithTheSubjectAndBodyOfTheirSource()
        {
            string root = MakeInput(Root());
            // The subject is "Long subject" twenty times with the last space trimmed, 259
            // characters. The .oft file is found by pattern rather than by exact name.
            string longSubject = string.Concat(Enumerable.Repeat("Long subject ", 20)).Trim();
            File.WriteAllText(Path.Combine(root, "in", "long.eml"), Eml("Ann <ann@example.com>", longSubject, "09", "Long"));
            // Both types reuse the same input. "out" is deleted at the end of each pass so Dated
            // finds one folder in the next.
            foreach (var type in new[] { "MSG", "OFT" })
            {
                Convert(root, type, None, None);
                string file = Path.Combine(Dated(root), "in", "Grüße Привет 05.03.2025." + type.ToLower());
                // MsgReader opens the Outlook file so the subject and plain body can be compared
                // with the source text.
                using (var msg = new MsgReader.Outlook.Storage.Message(file))
                {
                    Assert.Equal("Grüße Привет", msg.Subject);
                    Assert.Equal("Grüße", msg.BodyText.Trim());
                }
                // The cast checks that the single attachment entry is a file attachment named
                // r.txt.
                using (var msg = new MsgReader.Outlook.Storage.Message(Path.Combine(Dated(root), "in", "With attachment 03.03.2025." + type.ToLower())))
                    Assert.Equal("r.txt", ((MsgReader.Outlook.Storage.Attachment)msg.Attachments.Single()).FileName);
                if (type == "OFT")
                    using (var msg = new MsgReader.Outlook.Storage.Message(Directory.GetFiles(Path.Combine(Dated(root), "in"), "Long subject*.oft").Single()))
                        Assert.Equal(longSubject, msg.Subject);
                Directory.Delete(Path.Combine(root, "out"), true);
            }
            Directory.Delete(root, true);
        }

        [Fact]
        public void HtmlAndMhtShowTheHeadersAndBody()
        {
            string root = MakeInput(Root());
            // u.eml's first attachment has no file name and its second is u.txt. The test checks
            // that the named one is still written out beside the HTML.
            File.WriteAllText(Path.Combine(root, "in", "u.eml"), Eml("Dan <dan@example.com>", "Unnamed first", "09",
                "--B\nContent-Type: application/octet-stream\nContent-Disposition: attachment\n\nno name\n--B\nContent-Type: text/plain; name=u.txt\nContent-Disposition: attachment; filename=u.txt\n\nnamed\n--B--",
                "multipart/mixed; boundary=B"));
            Convert(root, "HTML", None, None);
            string html = File.ReadAllText(Path.Combine(Dated(root), "in", "Html only 04.03.2025.html"));
            // The From header is shown as the quoted display name, then the address after &nbsp;.
            // The HTML body of b.eml is copied unchanged.
            Assert.Contains("<b>From:</b>&nbsp;\"Dan\" dan@example.com", html);
            Assert.Contains("<b>Subject: </b>Html only", html);
            Assert.Contains("<p>Hello <b>bold</b></p>", html);
            // Attachments are saved in the same folder as the HTML file of their message.
            Assert.Equal("report", File.ReadAllText(Path.Combine(Dated(root), "in", "r.txt")).Trim());
            Assert.Equal("named", File.ReadAllText(Path.Combine(Dated(root), "in", "u.txt")).Trim());

            Directory.Delete(Path.Combine(root, "out"), true);
            Convert(root, "MHT", None, None);
            // The MHT output is itself a MIME message: a multipart/related body whose HTML holds a
            // header table and the text body.
            var mht = MimeMessage.Load(Path.Combine(Dated(root), "in", "sub", "In sub 06.03.2025.mht"));
            Assert.Equal("multipart/related", mht.Body.ContentType.MimeType);
            Assert.Contains("Subject:</th><td>In sub", mht.HtmlBody);
            Assert.Contains("Sub body", mht.HtmlBody);
            Directory.Delete(root, true);
        }

        [Fact]
        public void StopEndsTheConversionAndTheAlertAndLogSaySo()
        {
            string root = Root();
            Directory.CreateDirectory(Path.Combine(root, "in"));
            // Twenty messages give the conversion enough work that the stop click arrives while it
            // is still running.
            for (int i = 0; i < 20; i++)
                File.WriteAllText(Path.Combine(root, "in", $"m{i}.eml"), Eml("Ann <ann@example.com>", "Item " + i, "10", "Body"));

            // "click StopButton" is passed as a "then" event, so it comes after the Next that
            // starts converting and before the final wait.
            string output = Convert(root, "EML", None, None, "click StopButton");

            Assert.Contains("alert Informational: Conversion aborted. | EML file conversion aborted. Please check destination folder", output);
            Assert.DoesNotContain("Conversion Complete", output);
            // At most one message may be written before the stop takes effect.
            Assert.True(Directory.GetFiles(Path.Combine(root, "out"), "*.eml", SearchOption.AllDirectories).Length <= 1);
            Assert.Contains("Saving Type : EML", SavingLog(root));
            // The log ends with the abort line and a dashed separator, using LF line endings.
            Assert.EndsWith("Conversion aborted.\n----------------------------------------------\n", SavingLog(root));
            Directory.Delete(root, true);
        }

        [Fact]
        public void AFileThatFailsToLoadIsCountedAsFailedAndTheRestConverted()
        {
            string root = MakeInput(Root());
            // These bytes are not a message that loads, and the test expects the file to be
            // counted as failed without stopping the rest.
            File.WriteAllBytes(Path.Combine(root, "in", "bad.eml"), new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1, 1, 2, 3, 4, 5, 6, 7, 8 });

            string output = Convert(root, "EML", None, None);

            // "in" now holds 4 files: 3 converted and 1 failed. Together with in/sub that gives
            // the 4 .eml files checked next.
            Assert.Contains("0: in | 4 | 3 | 1 | Complete", output);
            Assert.Contains("1: in/sub | 1 | 1 | 0 | Complete", output);
            Assert.Equal(4, Directory.GetFiles(Dated(root), "*.eml", SearchOption.AllDirectories).Length);
            string log = SavingLog(root);
            Assert.Contains("Folder: " + Path.Combine(root, "in") + "\nTotal EML Files: 4\nConverted Messages Count: 3\nFailed Messages Count: 1\nFailed Files:\n1 : " + Path.Combine(root, "in", "bad.eml"), log);
            // 1/5 is the failed count over all inputs: 4 files in "in" plus 1 in "in/sub", with no
            // single files added.
            Assert.Contains("Total Messages Failed : 1/5", log);
            Directory.Delete(root, true);
        }

        [Fact]
        public void TheDemoEditionStopsAfter25ConvertedItems()
        {
            string root = Root();
            Directory.CreateDirectory(Path.Combine(root, "in"));
            // Thirty messages exceed the 25-item trial limit by five.
            for (int i = 0; i < 30; i++)
                File.WriteAllText(Path.Combine(root, "in", $"m{i}.eml"), Eml("Ann <ann@example.com>", "Item " + i, "10", "Body"));

            string output = Convert(root, "PST", None, None);

            // The row still shows all 30 as total with status Complete, but only 25 are converted
            // and none failed. The alert announces the limit.
            Assert.Contains("0: in | 30 | 25 | 0 | Complete", output);
            Assert.Contains("alert Informational: Trial version | This will convert first 25 items in trial edition.", output);
            using (var zip = ZipFile.OpenRead(Directory.GetFiles(Dated(root), "*.pst").Single()))
                Assert.Equal(25, zip.Entries.Count(e => e.FullName.EndsWith(".eml")));
            Directory.Delete(root, true);
        }
    }
}
