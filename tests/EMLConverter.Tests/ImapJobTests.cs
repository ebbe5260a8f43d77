/*
 * Runs the program's IMAP export against a local server that imap/dovecot.sh starts for each test,
 * then reads the mailbox back with MailKit to see what arrived. xUnit creates a new instance per
 * test, so the constructor and Dispose give every test its own folder, messages and server.
 * Convert drives the window with the folder "in", one.eml and skip.eml and the IMAP fields.
 * Mailbox lists every folder with its messages sorted, so whole lists can be compared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using Xunit;

namespace EMLConverter.Tests
{
    // Export type IMAP against the dovecot server that imap/dovecot.sh starts on 127.0.0.1 for each test.
    public class ImapJobTests : IDisposable
    {
        const string User = "test@localhost", Password = "secret";
        /// <summary>
        /// dir is the test's temp root, home is the program's home inside it, and port is the
        /// server's port as printed by the script.
        /// </summary>
        readonly string dir, home, port;

        public ImapJobTests()
        {
            // The server's users must reach the folder: mode 755 under the temp folder.
            dir = Path.Combine(Path.GetTempPath(), "imapjob-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir, (UnixFileMode)0b111_101_101);
            home = Path.Combine(dir, "home");
            Directory.CreateDirectory(Path.Combine(home, "Desktop"));
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            for (int i = 1; i <= 3; i++)
                WriteMail(Path.Combine(dir, "in", "m" + i + ".eml"), "Folder mail " + i);
            WriteMail(Path.Combine(dir, "one.eml"), "Single mail");
            WriteMail(Path.Combine(dir, "skip.eml"), "Unchecked mail");
            // The script's trimmed standard output is kept as the port the tests connect to.
            port = Script("start", Path.Combine(dir, "srv"), "0", User, Password);
        }

        public void Dispose()
        {
            // Stop gets the same srv folder that start was given before the whole folder is
            // deleted.
            Script("stop", Path.Combine(dir, "srv"));
            Directory.Delete(dir, true);
        }

        static void WriteMail(string path, string subject)
        {
            // The body "Body of <subject>" is what Mails expects back from the server.
            File.WriteAllText(path, "From: a@example.com\r\nTo: b@example.com\r\nSubject: " + subject +
                "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\n\r\nBody of " + subject + "\r\n");
        }

        static string Script(params string[] args)
        {
            // bash runs the script copied beside the test binaries. Arguments are added one by
            // one, so each reaches the script as a separate argument. A non-zero exit fails the
            // test, including in the constructor.
            var info = new ProcessStartInfo("bash") { RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "imap", "dovecot.sh"));
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        // Tab 1 to tab 3 with the folder, one.eml and skip.eml (unchecked on tab 2), then the IMAP fields, then Export.
        string Convert(string password, string serverPort, params string[] more)
        {
            // The tab 2 toggle is what leaves skip.eml unchecked, so it must come after the scan
            // wait and before the second Next.
            var events = new List<string> {
                "choose " + Path.Combine(dir, "in"), "click Tab1AddFolder",
                "choose " + Path.Combine(dir, "one.eml") + " " + Path.Combine(dir, "skip.eml"), "click Tab1AddFiles",
                "click NextButton", "wait", "toggle Tab2OutlineView 3", "click NextButton",
                "pick PopupExportType IMAP", "type Tab3Box4EditEmail " + User, "type Tab3Box4EditPassword " + password,
                "type Tab3Box4EditHost 127.0.0.1", "type Tab3Box4EditPort " + serverPort };
            // Extra events such as a checkbox go after the IMAP fields and before the Next that
            // exports.
            events.AddRange(more);
            events.AddRange(new[] { "click NextButton", "wait", "show" });
            return ProgramRunner.Run(home, events.ToArray());
        }

        // Each folder of the mailbox (by full name) with its messages as "subject|body|seen".
        Dictionary<string, List<string>> Mailbox()
        {
            var result = new Dictionary<string, List<string>>();
            using (var client = new ImapClient())
            {
                // Connects without TLS to the local server.
                client.Connect("127.0.0.1", int.Parse(port), SecureSocketOptions.None);
                client.Authenticate(User, Password);
                foreach (var folder in client.GetFolders(client.PersonalNamespaces[0]))
                {
                    folder.Open(FolderAccess.ReadOnly);
                    // Fetch is skipped for an empty folder. Otherwise flags are fetched from index
                    // 0 to the end (-1), so flags[i] belongs to message i.
                    var flags = folder.Count == 0 ? new List<IMessageSummary>() : folder.Fetch(0, -1, MessageSummaryItems.Flags);
                    // Each entry is "subject|body|seen" and the list is sorted, so upload order
                    // does not matter.
                    result[folder.FullName] = Enumerable.Range(0, folder.Count).Select(i => folder.GetMessage(i).Subject + "|" +
                        folder.GetMessage(i).TextBody.Trim() + "|" + flags[i].Flags.Value.HasFlag(MessageFlags.Seen)).OrderBy(m => m).ToList();
                }
            }
            return result;
        }

        static string[] Mails(params string[] subjects)
        {
            // Every expected message carries the standard body and the Seen flag.
            return subjects.Select(s => s + "|Body of " + s + "|True").ToArray();
        }

        [Fact]
        public void Job1UploadsEachCheckedMessageIntoTheFoldersTheCodeNames()
        {
            Convert(Password, port);

            var box = Mailbox();
            // The dated folder is the single top-level folder with the program's prefix; the
            // server separates levels with '.', as in dated + ".in". Ordinal sorting puts the
            // dated folders before INBOX, and skip.eml must not appear anywhere.
            string dated = box.Keys.Single(f => f.StartsWith("Fendatix_") && !f.Contains('.'));
            Assert.Equal(new[] { dated, dated + ".in", "INBOX" }, box.Keys.OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(Mails("Folder mail 1", "Folder mail 2", "Folder mail 3"), box[dated + ".in"]);
            Assert.Equal(Mails("Single mail"), box[dated]);
        }

        [Fact]
        public void Job2DefaultFolderUploadsIntoFoldersNamedAfterTheSourceFolders()
        {
            // With CheckDefault on, the folder's messages go to a top-level "in" named after the
            // source folder. The single file still goes to the prefixed folder.
            Convert(Password, port, "check CheckDefault on");

            var box = Mailbox();
            Assert.Equal(Mails("Folder mail 1", "Folder mail 2", "Folder mail 3"), box["in"]);
            Assert.Equal(Mails("Single mail"), box.Single(f => f.Key.StartsWith("Fendatix_")).Value);
        }

        [Fact]
        public void Job3WrongPasswordOrNoServerAlertsAndReturnsToTab3()
        {
            // Binding to port 0 gets a free port from the system, and stopping the listener leaves
            // nothing listening there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string freePort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            string wrongPassword = Convert("wrong", port);
            string noServer = Convert(Password, freePort);

            Assert.Contains("| Email or password is wrong. Please enter valid IMAP Email Address or Password. |", wrongPassword);
            Assert.Contains("| Please enter valid IMAP host address. |", noServer);
            // After either failure the window is back on tab 3.
            Assert.Contains("> show\nwindow \"EML Converter Demo\" tab Tab3", wrongPassword);
            Assert.Contains("> show\nwindow \"EML Converter Demo\" tab Tab3", noServer);
            var box = Mailbox();
            // Neither failed run uploaded anything, so only an empty INBOX remains.
            Assert.Equal(new[] { "INBOX" }, box.Keys);
            Assert.Empty(box["INBOX"]);
        }

        [Fact]
        public void Job4Tab4AndSavingLogReportTheUploadedCounts()
        {
            // A message the server refuses (over its 1 MB limit) is not counted as uploaded.
            File.WriteAllText(Path.Combine(dir, "in", "big.eml"), "From: a@example.com\r\nSubject: Big mail\r\n\r\n" +
                string.Concat(Enumerable.Repeat(new string('x', 76) + "\r\n", 20000)));
            string output = Convert(Password, port);

            // The "in" row counts 4 files, with 3 converted and 0 failed: the refused message is
            // neither converted nor failed. The single file's row is named by its full path.
            Assert.Contains("\n    0: in | 4 | 3 | 0 |", output);
            Assert.Contains("\n    1: " + Path.Combine(dir, "one.eml") + " | 1 | 1 | 0 |", output);
            string log = File.ReadAllText(Path.Combine(home, "Desktop", "Fendatix", "EMLConverter", "SavingLog.txt"));
            Assert.Contains("Saving Type : IMAP", log);
            // The folder's converted line in the log reports the same 3.
            Assert.Contains(ConstantsDll.ReportFolderConverted + "3\n", log);
            // The overall converted and failed lines (their labels are ConstantsDll's).
            Assert.Matches("\n" + Regex.Escape(ConstantsDll.ReportTotalConverted + "4/") + "\\d+\n" + Regex.Escape(ConstantsDll.ReportTotalFailed + "0/"), log);
        }
    }
}
