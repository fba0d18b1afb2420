// Stand-in for Aspose.Email's MboxrdStorageWriter (a paid library that is not served): writes
// messages into one mbox file in the mboxrd form, a "From " separator line before each message
// and one more '>' before every body line that starts with any number of '>' and "From ".
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageWriter : IDisposable
    {
        static readonly Regex FromLine = new Regex("^>*From ", RegexOptions.Multiline);
        readonly Stream stream;

        /// <param name="filePath">mbox file to write; an existing file is appended to</param>
        /// <param name="leaveOpen">kept for the caller's form; the file is closed on Dispose</param>
        public MboxrdStorageWriter(string filePath, bool leaveOpen)
        {
            stream = new FileStream(filePath, FileMode.Append, FileAccess.Write);
        }

        public void WriteMessage(MimeMessage message)
        {
            MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
            string sender = from == null ? "MAILER-DAEMON" : from.Address;
            DateTimeOffset date = message.Date == DateTimeOffset.MinValue ? DateTimeOffset.Now : message.Date;
            string separator = "From " + sender + " " + date.UtcDateTime.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\n";

            string text;
            using (MemoryStream memory = new MemoryStream())
            {
                message.WriteTo(FormatOptions.Default, memory);
                text = Encoding.UTF8.GetString(memory.ToArray());
            }
            text = FromLine.Replace(text.Replace("\r\n", "\n"), ">$0");
            if (!text.EndsWith("\n"))
                text += "\n";

            byte[] bytes = Encoding.UTF8.GetBytes(separator + text + "\n");
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
