/*
 * Calls MailConverter directly, without the window. The tests cover the export-type codes in both
 * directions, counting .eml files in one folder, exact lookup in the input list and GetSavingName
 * under several naming conventions. Each test writes its files into a new temp folder of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace EMLConverter.Tests
{
    // The library's scan helpers, naming conventions and export-type codes, as the window's conversion loop uses them.
    public class LibraryTests
    {
        /// <summary>
        /// A title's index in this array is its export-type code, so the order must match the
        /// program's codes.
        /// </summary>
        static readonly string[] Titles = { "PST", "EML", "EMLX", "MSG", "HTML", "MHT", "CSV", "PDF", "MBOX", "Thunderbird", "IMAP", "DOC", "TXT", "OFT" };

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "emlconv-lib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void EveryPopUpTitleMapsToTheLoopsCode()
        {
            var converter = new MailConverter();
            for (int code = 0; code < Titles.Length; code++)
            {
                Assert.Equal(code, converter.GetSelectedExportType(Titles[code]));
                Assert.Equal(Titles[code], converter.GetExportTypeString(code));
            }
        }

        [Fact]
        public void FolderScanCountsTheFoldersOwnEmlFiles()
        {
            string dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "a.eml"), "Subject: a\r\n\r\nA");
            File.WriteAllText(Path.Combine(dir, "b.eml"), "Subject: b\r\n\r\nB");
            // notes.txt and sub/c.eml show that the count takes only .eml files directly inside
            // the folder, not subfolders.
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not mail");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "sub", "c.eml"), "Subject: c\r\n\r\nC");

            var converter = new MailConverter();
            Assert.Equal(2, converter.getMsgFileCountInDir(dir));
            Assert.Equal(1, converter.getMsgFileCountInDir(Path.Combine(dir, "sub")));
        }

        [Fact]
        public void InputListFindsOnlyTheSameEntry()
        {
            var converter = new MailConverter();
            // Matching is by whole entry: "/in/folder" is a prefix of "/in/folder_D" but is not
            // found. An empty list finds nothing.
            var list = new List<string> { "/in/a.eml", "/in/folder_D" };
            Assert.True(converter.FindFileInInputList("/in/folder_D", list));
            Assert.False(converter.FindFileInInputList("/in/folder", list));
            Assert.False(converter.FindFileInInputList("/in/a.eml", new List<string>()));
        }

        /// <summary>
        /// Convention 0 is the subject, then the date as dd.MM.yyyy, with the colon in "Budget: Q1"
        /// turned into a space. Convention 4 is the date and time, the sender, then the subject.
        /// Conventions 9 and 10 return the number and the name passed in (7 and "original").
        /// </summary>
        [Theory]
        [InlineData(0, "Budget  Q1 02.01.2023")]
        [InlineData(4, "2023.01.02-10 20 30 alice@example.com Budget  Q1")]
        [InlineData(9, "7")]
        [InlineData(10, "original")]
        public void SavingNameFollowsTheNamingConvention(int convention, string expected)
        {
            string file = Path.Combine(NewFolder(), "m.eml");
            // Using the local zone's offset for that day keeps the message at 10:20:30 local time
            // on any test machine, which the expected names rely on.
            var date = new DateTimeOffset(2023, 1, 2, 10, 20, 30, TimeZoneInfo.Local.GetUtcOffset(new DateTime(2023, 1, 2)));
            // "zzz" gives an offset such as "+01:00". Index 29 is its colon, so Remove gives "Mon,
            // 02 Jan 2023 10:20:30 +0100", the form mail headers use.
            File.WriteAllText(file, "From: alice@example.com\r\nTo: bob@example.com\r\nSubject: Budget: Q1\r\nDate: "
                + date.ToString("ddd, dd MMM yyyy HH:mm:ss zzz", System.Globalization.CultureInfo.InvariantCulture).Remove(29, 1)
                + "\r\n\r\nBody\r\n");
            // GetSavingName takes both forms of the same message.
            var mail = Aspose.Email.MailMessage.Load(file);
            var mapi = Aspose.Email.Mapi.MapiMessage.Load(file);

            Assert.Equal(expected, new MailConverter().GetSavingName(mapi, mail, 7, "original", convention));
        }
    }
}
