// Stand-in for MailBee.NET (MailBee.Mime.MailMessage): not AfterLogic's code; parses the message through MimeKit.
using System;
using System.IO;
using MimeKit;

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MimeMessage Mime { get; private set; } = new MimeMessage();

        public bool LoadMessage(byte[] data)
        {
            Mime = MimeMessage.Load(new MemoryStream(data));
            return true;
        }

        // The Date header in local time; DateTime.MinValue when the message has none.
        public DateTime Date => Mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : Mime.Date.LocalDateTime;
    }
}
