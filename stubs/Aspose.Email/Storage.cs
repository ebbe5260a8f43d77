// Stand-in for Aspose.Email.Storage (PST, MBOX) and Aspose.Email.Clients: not Aspose's code.
// No served package writes Outlook's PST format, so the .pst written here is NOT an Outlook PST: it is a plain
// ZIP container at the .pst path holding the folder tree, each message as an .eml entry in its folder, and the
// store's display name in DisplayName.txt; the container is written out when the storage is disposed, as a PST is
// finished then. MboxrdStorageWriter writes real mboxrd through MimeKit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Ansi,
        Unicode
    }

    public class PersonalStorage : IDisposable
    {
        internal const string Comment = "Not Outlook's PST format: a ZIP container of .eml messages in folders, written by the Aspose.Email stand-in.";

        readonly ZipArchive zip;

        PersonalStorage(string path)
        {
            zip = ZipFile.Open(path, ZipArchiveMode.Update);
            zip.Comment = Comment;
            RootFolder = new FolderInfo(this, "");
            Store = new MessageStore(this);
        }

        public FolderInfo RootFolder { get; }
        public MessageStore Store { get; }

        /// <summary>
        /// The version is ignored here; Aspose.Email uses it to choose an ANSI or a Unicode PST.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            return new PersonalStorage(path);
        }

        internal void Update(Action<ZipArchive> change)
        {
            change(zip);
        }

        // Writes the container out and closes its file.
        public void Dispose()
        {
            zip.Dispose();
        }
    }

    public class MessageStore
    {
        readonly PersonalStorage storage;
        internal MessageStore(PersonalStorage storage) { this.storage = storage; }

        public void ChangeDisplayName(string name) => storage.Update(zip =>
        {
            zip.GetEntry("DisplayName.txt")?.Delete();
            using (var w = new StreamWriter(zip.CreateEntry("DisplayName.txt").Open()))
                w.Write(name);
        });
    }

    public class FolderInfo
    {
        readonly PersonalStorage storage;
        readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        int messageCount;

        internal FolderInfo(PersonalStorage storage, string path) { this.storage = storage; EntryPath = path; }

        internal string EntryPath { get; }
        internal string DisplayName => EntryPath.TrimEnd('/').Split('/').Last();

        public FolderInfo GetSubFolder(string name, bool ignoreCase) =>
            subFolders.FirstOrDefault(f => string.Equals(f.DisplayName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public FolderInfo AddSubFolder(string name)
        {
            var folder = new FolderInfo(storage, EntryPath + name.Replace('/', '_') + "/");
            storage.Update(zip => zip.CreateEntry(folder.EntryPath));
            subFolders.Add(folder);
            return folder;
        }

        /// <summary>
        /// Gives the entry's path in the container, where Aspose.Email gives the message's MAPI
        /// entry ID.
        /// </summary>
        public string AddMessage(MapiMessage message)
        {
            string entry = EntryPath + (++messageCount).ToString("D5", CultureInfo.InvariantCulture) + ".eml";
            storage.Update(zip =>
            {
                using (var s = zip.CreateEntry(entry).Open())
                    message.Mail.Mime.WriteTo(s);
            });
            return entry;
        }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    // mboxrd: each message starts with a "From " line; body lines matching ^>*From get one more '>'.
    public class MboxrdStorageWriter : IDisposable
    {
        readonly Stream stream;
        readonly bool leaveOpen;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen) { this.stream = stream; this.leaveOpen = leaveOpen; }

        public void WriteMessage(MailMessage message)
        {
            var ms = new MemoryStream();
            message.Mime.WriteTo(new FormatOptions { NewLineFormat = NewLineFormat.Unix }, ms);
            string text = Encoding.Latin1.GetString(ms.ToArray());
            text = Regex.Replace(text, "^(>*From )", ">$1", RegexOptions.Multiline);
            DateTime date = message.Mime.Date == DateTimeOffset.MinValue ? DateTime.UtcNow : message.Mime.Date.UtcDateTime;
            string sender = message.From?.Address;
            var sb = new StringBuilder("From ").Append(string.IsNullOrEmpty(sender) ? "MAILER-DAEMON" : sender).Append(' ')
                .Append(date.ToString("ddd MMM ", CultureInfo.InvariantCulture)).Append(date.Day.ToString().PadLeft(2))
                .Append(date.ToString(" HH:mm:ss yyyy", CultureInfo.InvariantCulture)).Append('\n')
                .Append(text.EndsWith("\n") ? text : text + "\n").Append('\n');
            byte[] b = Encoding.Latin1.GetBytes(sb.ToString());
            stream.Write(b, 0, b.Length);
            stream.Flush();
        }

        // Each message is already flushed, so the caller may close the stream before disposing the writer.
        public void Dispose()
        {
            if (!leaveOpen)
                stream.Dispose();
        }
    }
}

namespace Aspose.Email.Clients.Imap
{
    // The program only keeps a null field of this type; it talks IMAP through the MailBee stand-in.
    public class ImapClient
    {
    }
}

namespace Aspose.Email.Clients.Pop3
{
    // Placeholder so that the imported namespace exists; nothing in the program uses POP3.
    public class Pop3Client
    {
    }
}
