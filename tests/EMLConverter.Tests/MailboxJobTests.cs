/*
 * Drives the built program through its scripted window events to run the CSV, MBOX and Thunderbird
 * exports, then reads back the files it wrote and the text it printed. Input builds a fresh temp
 * tree and Run feeds the add, scan, type and destination events through ProgramRunner with HOME at
 * root/home, so each test owns its tree and deletes it at the end. Subjects reads a written
 * mailbox with MimeKit's mbox parser and sorts the subjects, so assertions don't depend on append
 * order. DateNames predicts the dated output folder so a test can occupy its path before the
 * program runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using Xunit;

namespace EMLConverter.Tests
{
    // The CSV, MBOX and Thunderbird jobs, run from the window on a folder of three messages (one with an attachment),
    // its subfolder with one more, and two single files.
    public class MailboxJobTests
    {
        /// <summary>
        /// Builds an LF-ended message: a single text/plain part when no attachment is given,
        /// otherwise multipart/mixed with boundary B holding the body and one text/plain attachment
        /// reading "attached text". The plain body has a line starting with "From", which the MBOX
        /// test expects to be escaped.
        /// </summary>
        static string Eml(string subject, string attachment = null)
        {
            string head = "From: Alice <alice@example.com>\nTo: Bob <bob@example.com>\nSubject: " + subject +
                          "\nDate: Mon, 03 Mar 2025 10:15:00 +0000\nMIME-Version: 1.0\n";
            if (attachment == null)
                return head + "Content-Type: text/plain\n\nBody of " + subject + ".\nFrom the start of a line.\n";
            return head + "Content-Type: multipart/mixed; boundary=B\n\n--B\nContent-Type: text/plain\n\nBody of " + subject +
                   ".\n--B\nContent-Type: text/plain\nContent-Disposition: attachment; filename=" + attachment +
                   "\n\nattached text\n--B--\n";
        }

        // Makes the input and HOME in a temp folder.
        static string Input()
        {
            // CreateTempSubdirectory makes a uniquely named folder per call, so tests running side
            // by side never share input or output.
            string root = Directory.CreateTempSubdirectory("emlmbox").FullName;
            // Creating in/sub also creates in; sub gives the exports a nested source folder to
            // recurse into.
            Directory.CreateDirectory(root + "/in/sub");
            Directory.CreateDirectory(root + "/single");
            Directory.CreateDirectory(root + "/home/Desktop");
            Directory.CreateDirectory(root + "/out");
            // Only one.eml has an attachment, so the CSV test can expect exactly one attachment
            // name and one saved file.
            File.WriteAllText(root + "/in/one.eml", Eml("One", "notes.txt"));
            File.WriteAllText(root + "/in/two.eml", Eml("Two"));
            File.WriteAllText(root + "/in/three.eml", Eml("Three"));
            File.WriteAllText(root + "/in/sub/four.eml", Eml("Four"));
            // five and six are later added as single files rather than as a folder; the tests
            // expect them gathered into one output under a folder named after their parent,
            // single.
            File.WriteAllText(root + "/single/five.eml", Eml("Five"));
            File.WriteAllText(root + "/single/six.eml", Eml("Six"));
            return root;
        }

        // Adds the folder (and root/other/in where there is one) and the two files, picks the type, browses to
        // root/out and converts.
        static string Run(string root, string type, params string[] beforeBrowse)
        {
            // The second folder goes into the same choose only when a test made root/other/in; it
            // is also named in, which is how the MBOX test reaches the in_1.mbox case.
            string folders = root + "/in" + (Directory.Exists(root + "/other/in") ? " " + root + "/other/in" : "");
            // Add the folder, add the two files, Next to scan, wait for the scan to finish, Next
            // to tab 3, then pick the export type.
            var events = new List<string> { "choose " + folders, "click Tab1AddFolder",
                "choose " + root + "/single/five.eml " + root + "/single/six.eml", "click Tab1AddFiles",
                "click NextButton", "wait", "click NextButton", "pick PopupExportType " + type };
            // Extra events land after the type is picked and before the destination is chosen.
            events.AddRange(beforeBrowse);
            // The last wait lets the export finish before show prints the window and its per-item
            // status rows, which the tests match.
            events.AddRange(new[] { "choose " + root + "/out", "click Tab3Box2DestBrowseButton", "click NextButton", "wait", "show" });
            return ProgramRunner.Run(root + "/home", events.ToArray());
        }

        /// <summary>
        /// Parses the file as a stream of mbox messages until end of stream; for a mailbox written
        /// One, Two, Three it returns One, Three, Two.
        /// </summary>
        static string[] Subjects(string mbox)
        {
            using var stream = File.OpenRead(mbox);
            var parser = new MimeParser(stream, MimeFormat.Mbox);
            var subjects = new List<string>();
            while (!parser.IsEndOfStream)
                subjects.Add(parser.ParseMessage().Subject);
            return subjects.OrderBy(s => s).ToArray();
        }

        // The dated folder names the way the loop does (dt[15]), for this minute and the next.
        static IEnumerable<string> DateNames()
        {
            // Both this minute and the next are named so the test still matches if the minute
            // turns over before the job starts.
            return new[] { DateTime.Now, DateTime.Now.AddMinutes(1) }.Select(d => d.GetDateTimeFormats()[15]);
        }

        [Fact]
        public void CsvWritesOneFilePerSourceFolderAndTheAttachments()
        {
            string root = Input();
            string output = Run(root, "CSV");

            // Single proves the job made exactly one dated folder; all outputs of the run sit
            // beneath it.
            string dated = Directory.GetDirectories(root + "/out").Single();
            string csv = File.ReadAllText(dated + "/in/in.csv");
            // The header row separates columns with a tab followed by a space.
            Assert.StartsWith("From\t To\t CC", csv);
            // Each value is matched with the control characters around it as the test shows them,
            // so a short value such as One only matches as a whole field.
            Assert.Contains("\u0005\u0005One\u0005\u0003", csv);
            Assert.Contains("\u0005\u0005alice@example.com\u0005\u0003\u0005\u0005bob@example.com\u0005\u0003", csv);
            Assert.Contains("\u0005\u0005notes.txt;\u0005\u0003", csv);
            // Splitting on the framed sender and subtracting one counts its occurrences: three
            // rows in in.csv, with sub's message kept out in its own file.
            Assert.Equal(3, csv.Split("\u0005\u0005alice@example.com").Length - 1);
            Assert.Equal("attached text", File.ReadAllText(dated + "/in/Attachments/notes.txt").Trim());
            Assert.Contains("\u0005\u0005Four\u0005\u0003", File.ReadAllText(dated + "/in/sub/sub.csv"));
            // The two single files share one CSV in the folder named after their parent.
            string single = File.ReadAllText(dated + "/single/Fendatix.csv");
            Assert.Contains("\u0005\u0005Five\u0005\u0003", single);
            Assert.Contains("\u0005\u0005Six\u0005\u0003", single);
            // The skipped-folder test expects 3 | 0 | 0 for the same folder, so here the second
            // count shows all three were written.
            Assert.Contains("in | 3 | 3 | 0", output);
            Directory.Delete(root, true);
        }

        [Fact]
        public void MboxWritesOneMailboxPerSourceFolder()
        {
            string root = Input();
            // A second source folder also named in makes two mailboxes want in.mbox in the same
            // place; the second is expected as in_1.mbox.
            Directory.CreateDirectory(root + "/other/in");
            File.WriteAllText(root + "/other/in/seven.eml", Eml("Seven"));
            string output = Run(root, "MBOX");

            string dated = Directory.GetDirectories(root + "/out").Single();
            Assert.Equal(new[] { "One", "Three", "Two" }, Subjects(dated + "/in/in.mbox"));
            Assert.Equal(new[] { "Seven" }, Subjects(dated + "/in/in_1.mbox"));
            Assert.Equal(new[] { "Four" }, Subjects(dated + "/in/sub/sub.mbox"));
            Assert.Equal(new[] { "Five", "Six" }, Subjects(dated + "/single/Fendatix.mbox"));
            // Mbox storage escapes body lines that start with From; the written mailbox must carry
            // >From.
            Assert.Contains("\n>From the start of a line.", File.ReadAllText(dated + "/in/sub/sub.mbox"));
            Assert.Contains("in/sub | 1 | 1 | 0", output);

            // A destination whose mailbox paths pass 259 characters: the single files still land in their folder.
            string deep = root + "/out/" + string.Join("/", Enumerable.Repeat(new string('d', 60), 4));
            // Four 60-character segments add 244 characters under out, so with the root, the dated
            // folder and the file names the mailbox paths pass 259.
            Directory.CreateDirectory(deep);
            // A second run in the same home adds only the two single files and writes into the
            // deep folder.
            ProgramRunner.Run(root + "/home", "choose " + root + "/single/five.eml " + root + "/single/six.eml", "click Tab1AddFiles",
                "click NextButton", "wait", "click NextButton", "pick PopupExportType MBOX", "choose " + deep, "click Tab3Box2DestBrowseButton", "click NextButton", "wait");
            string single = Directory.GetDirectories(deep).Single() + "/single";
            // At this depth the mailboxes are expected under temp-prefixed names; only their
            // combined subjects are checked.
            Assert.Equal(new[] { "Five", "Six" }, Directory.GetFiles(single, "temp*.mbox").SelectMany(Subjects).OrderBy(s => s));
            Directory.Delete(root, true);
        }

        [Fact]
        public void ThunderbirdShowsTheHelpThenWritesMailboxesUnderTheChosenFolder()
        {
            string root = Input();
            // The extra show runs right after the type is picked, while the help button is on
            // screen.
            string output = Run(root, "Thunderbird", "show");

            // Picking Thunderbird raises a warning alert before the next event is echoed.
            Assert.Contains("> pick PopupExportType Thunderbird\nalert Warning: ", output);
            Assert.Contains("button Tab3Box2THelp", output);
            // The top .sbd folder is found by pattern since its suffix is not fixed; Single proves
            // there is one.
            string sbd = Directory.GetDirectories(root + "/out", "Fendatix_*.sbd").Single();
            // Dropping the four characters of .sbd gives the sibling mailbox file holding the
            // single files.
            Assert.Equal(new[] { "Five", "Six" }, Subjects(sbd.Remove(sbd.Length - 4)));
            // The source folder in becomes a mailbox inside the top .sbd, and its subfolder sub a
            // mailbox under in.sbd.
            Assert.Equal(new[] { "One", "Three", "Two" }, Subjects(sbd + "/in"));
            Assert.Equal(new[] { "Four" }, Subjects(sbd + "/in.sbd/sub"));
            // sub.sbd is made even though sub has no subfolders.
            Assert.True(Directory.Exists(sbd + "/in.sbd/sub.sbd"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void MboxThatCannotBeMadeIsReportedAndTheRestIsConverted()
        {
            string root = Input();
            // A directory at the path where in.mbox would go blocks that file from being made,
            // under either candidate dated folder.
            foreach (string name in DateNames())
                Directory.CreateDirectory(root + "/out/" + name + "/in/in.mbox");

            string output = Run(root, "MBOX");

            Assert.Contains("alert Warning: Error in creating mbox file.", output);
            // Up to two dated folders can exist after the setup above; the job's own is the one
            // that also holds in/sub.
            string dated = Directory.GetDirectories(root + "/out").Single(d => Directory.Exists(d + "/in/sub"));
            // The blocking directory stays empty: nothing was written into it.
            Assert.Empty(Directory.GetFileSystemEntries(dated + "/in/in.mbox"));
            Assert.Equal(new[] { "Four" }, Subjects(dated + "/in/sub/sub.mbox"));
            Assert.Equal(new[] { "Five", "Six" }, Subjects(dated + "/single/Fendatix.mbox"));
            // The skipped folder's row counts nothing, and each item after it has its own row.
            Assert.Contains("\n    0: in | 3 | 0 | 0 |", output);
            // six.eml is row 3 with its full path and Complete, so each single file keeps its own
            // row after the skipped folder.
            Assert.Contains("\n    3: " + root + "/single/six.eml | 1 | 1 | 0 | Complete\n", output);
            Directory.Delete(root, true);
        }
    }
}
