// Stand-in for Aspose.Email.Mapi (MapiMessage, MapiAttachment, MapiDistributionList): not Aspose's code.
// A MapiMessage is the MAPI view of a message parsed by MimeKit (through the MailMessage stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email.Mapi
{
    public interface IMapiMessageItem
    {
    }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat => new MapiConversionOptions();
    }

    public class MapiAttachment
    {
        internal MapiAttachment(MimeEntity entity)
        {
            var ms = new MemoryStream();
            if (entity is MessagePart mp)
            {
                mp.Message.WriteTo(ms);
                LongFileName = entity.ContentDisposition?.FileName ?? (mp.Message.Subject ?? "message") + ".eml";
            }
            else
            {
                ((MimePart)entity).Content?.DecodeTo(ms);
                LongFileName = ((MimePart)entity).FileName;
            }
            Content = ms.ToArray();
            ContentId = entity.ContentId;
            MimeTag = entity.ContentType.MimeType.ToLowerInvariant();
            IsInline = !entity.IsAttachment;
            DisplayName = LongFileName;
            FileName = LongFileName;
        }

        internal byte[] Content { get; }
        internal string ContentId { get; }
        public string MimeTag { get; }
        public bool IsInline { get; }
        public string LongFileName { get; }
        public string DisplayName { get; }
        public string FileName { get; }
        public void Save(string path) => File.WriteAllBytes(path, Content);
    }

    public class MapiMessage : IMapiMessageItem, IDisposable
    {
        internal MapiMessage(MailMessage mail)
        {
            Mail = mail;
            // Every body part except the message's own text and HTML bodies, inline images included.
            Attachments = mail.Mime.BodyParts
                .Where(p => !(p is TextPart t && !t.IsAttachment && (t.IsPlain || t.IsHtml)))
                .Select(p => new MapiAttachment(p)).ToList();
        }

        internal MailMessage Mail { get; }

        public static MapiMessage Load(string path) => new MapiMessage(MailMessage.Load(path));
        /// <summary>
        /// The options argument is ignored in this stub, which always builds the same MapiMessage
        /// from the parsed message, whereas Aspose.Email uses the options to choose how the message
        /// is converted, such as storing its strings as Unicode.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options) => new MapiMessage(message);

        public DateTime DeliveryTime => Mail.Date;
        public string Subject => Mail.Subject;
        public string Body => Mail.TextBody;
        public string SenderEmailAddress => Mail.From?.Address ?? "";
        public string DisplayTo => Display(Mail.Mime.To);
        public string DisplayCc => Display(Mail.Mime.Cc);
        public string InternetMessageId => Mail.MessageId;
        public string DisplayName => Mail.Subject;
        public List<MapiAttachment> Attachments { get; }

        static string Display(InternetAddressList list) =>
            string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name));

        public void Save(string path, SaveOptions options) => Mail.Save(path, options);

        // A message of Outlook's class IPM.DistList (its Content-Class header, which MimeKit files with the body's headers) is a distribution list whose members are its To recipients.
        public IMapiMessageItem ToMapiMessageItem()
        {
            string cls = Mail.Mime.Headers["Content-Class"] ?? Mail.Mime.Body?.Headers["Content-Class"] ?? "";
            // Only distribution lists are recognized here, and any other class gives back this
            // message itself, whereas Aspose.Email also turns other Outlook classes, such as
            // contacts and appointments, into their own item types.
            return cls.IndexOf("DistList", StringComparison.OrdinalIgnoreCase) >= 0 ? new MapiDistributionList(Mail.Mime.To) : this;
        }

        public void Dispose() => Mail.Dispose();
    }

    public class MapiDistributionListMember
    {
        internal MapiDistributionListMember(string displayName, string emailAddress) { DisplayName = displayName; EmailAddress = emailAddress; }
        public string DisplayName { get; }
        public string EmailAddress { get; }
    }

    public class MapiDistributionList : IMapiMessageItem
    {
        internal MapiDistributionList(InternetAddressList list)
        {
            Members = list.Mailboxes.Select(m => new MapiDistributionListMember(m.Name ?? "", m.Address)).ToList();
        }

        public List<MapiDistributionListMember> Members { get; }
    }
}
