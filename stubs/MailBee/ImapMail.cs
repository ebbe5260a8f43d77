// Stand-in for MailBee.NET (MailBee.ImapMail: Imap, Folder, MessageFlagSet, SystemMessageFlags): not AfterLogic's code;
// the IMAP work is done by MailKit. Failures throw, carrying the server's or the socket's own words.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.ImapMail
{
    [Flags]
    public enum SystemMessageFlags
    {
        None = 0,
        Answered = 1,
        Flagged = 2,
        Deleted = 4,
        Seen = 8,
        Draft = 16,
        Recent = 32
    }

    public static class MessageFlagSet
    {
        // IMAP form of the flags, e.g. "\Seen \Flagged".
        public static string SystemFlagsToString(SystemMessageFlags flags)
        {
            if (flags == SystemMessageFlags.None)
                return "";
            return string.Join(" ", flags.ToString().Split(", ").Select(f => "\\" + f));
        }
    }

    public class Folder
    {
        public string Delimiter { get; internal set; }
    }

    public class Imap
    {
        private readonly ImapClient client = new ImapClient();

        public int Timeout
        {
            get { return client.Timeout; }
            set { client.Timeout = value; }
        }

        public bool Connect(string host, int port)
        {
            client.Connect(host, port, SecureSocketOptions.Auto);
            return true;
        }

        public bool Login(string user, string password)
        {
            client.Authenticate(user, password);
            return true;
        }

        /// <summary>
        /// Only each folder's delimiter is filled in here, and only the first personal namespace is
        /// listed, whereas MailBee's Folder also carries the folder's name and flags.
        /// </summary>
        public List<Folder> DownloadFolders()
        {
            return client.GetFolders(client.PersonalNamespaces[0])
                .Select(f => new Folder { Delimiter = f.DirectorySeparator == '\0' ? "" : f.DirectorySeparator.ToString() })
                .ToList();
        }

        public bool SelectFolder(string name)
        {
            IMailFolder folder;
            try
            {
                folder = client.GetFolder(name);
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
            folder.Open(FolderAccess.ReadWrite);
            return true;
        }

        // Creates NAME; its parent (the part before the last delimiter) must exist.
        public bool CreateFolder(string name)
        {
            FolderNamespace ns = client.PersonalNamespaces[0];
            int i = name.LastIndexOf(ns.DirectorySeparator);
            IMailFolder parent = i < 0 ? client.GetFolder(ns) : client.GetFolder(name.Substring(0, i));
            parent.Create(name.Substring(i + 1), true);
            return true;
        }

        // FLAGS is the IMAP form ("\Seen \Flagged", brackets allowed); DATE becomes the internal date unless it is DateTime.MinValue.
        public bool UploadMessage(MailBee.Mime.MailMessage message, string folderName, string flags, DateTime date)
        {
            MessageFlags set = MessageFlags.None;
            var keywords = new List<string>();
            foreach (string word in flags.Trim('(', ')').Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (word.StartsWith("\\") && Enum.TryParse(word.Substring(1), true, out MessageFlags flag))
                    set |= flag;
                else
                    keywords.Add(word);
            }
            var request = new AppendRequest(message.Mime, set, keywords);
            if (date != DateTime.MinValue)
                request.InternalDate = new DateTimeOffset(date);
            client.GetFolder(folderName).Append(request);
            return true;
        }

        public bool Disconnect()
        {
            client.Disconnect(true);
            return true;
        }
    }
}
