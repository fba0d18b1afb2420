/*
 * Converts the shared sample source to DOC, DOCX and RTF, to MBOX packed in tar.gz and to the
 * Thunderbird layout, then reads the output with Open XML, SharpZipLib and MimeKit to check names,
 * content and message counts. Each test loads the tree with TreeTests.Load and runs the conversion
 * with ConvertTests.Convert inside one window.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using MimeKit;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class MailboxFormatTests
    {
        [Fact]
        public void ConvertsToDocDocxAndRtf()
        {
            string root = TestData.NewFolder();
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, ConvertTests.MakeSource());
                // Each format writes under its own subfolder of root, so the three runs cannot
                // overwrite each other.
                foreach (string format in new[] { "DOC", "DOCX", "RTF" })
                    ConvertTests.Convert(ui, format, Path.Combine(root, format));
            }

            // Output files take their names from the message subjects and sit in folders that
            // follow the source layout.
            using (WordprocessingDocument docx = WordprocessingDocument.Open(Path.Combine(root, "DOCX", "Inbox", "Second note.docx"), false))
            {
                Assert.Contains("Subject: Second note", docx.MainDocumentPart.Document.Body.InnerText);
                Assert.Contains("Body two", docx.MainDocumentPart.Document.Body.InnerText);
            }
            Assert.StartsWith(@"{\rtf", File.ReadAllText(Path.Combine(root, "RTF", "Work", "single", "Single message.rtf")));
            Assert.StartsWith(@"{\rtf", File.ReadAllText(Path.Combine(root, "DOC", "Inbox", "First note.doc")));
            // The RTF Inbox holds three files, one for each message in the source's Inbox.
            Assert.Equal(3, ConvertTests.Files(Path.Combine(root, "RTF", "Inbox")).Length);
        }

        [Fact]
        public void MboxModePacksOneMboxPerSourceIntoTarGz()
        {
            string output = Path.Combine(TestData.NewFolder(), "out");
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, ConvertTests.MakeSource());
                ConvertTests.Convert(ui, "MBOX (tar.gz)", output);
            }

            // The mbox mode leaves no output folder, only a sibling archive named after it with
            // ".tar.gz" added.
            Assert.False(Directory.Exists(output));
            using (Stream file = File.OpenRead(output + ".tar.gz"))
            using (TarInputStream tar = new TarInputStream(new GZipInputStream(file), null))
            {
                // GetNextEntry returns null at the end of the archive, so TakeWhile stops there,
                // and Repeat caps the read at 100 entries; entry names keep the output folder name
                // as their prefix.
                var names = Enumerable.Repeat(0, 100).Select(_ => tar.GetNextEntry()).TakeWhile(e => e != null)
                    .Where(e => !e.IsDirectory).Select(e => e.Name).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "out/Inbox.mbox", "out/Work/single.mbox" }, names);
            }
        }

        [Fact]
        public void ThunderbirdModeWritesMboxFilesThatSplitBack()
        {
            string output = Path.Combine(TestData.NewFolder(), "out");
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, ConvertTests.MakeSource());
                ConvertTests.Convert(ui, "Thunderbird", output);
            }

            // In Thunderbird mode each mailbox is written as a file with no extension, holding its
            // messages in source order.
            Assert.Equal(new[] { "First note", "Second note", "Third note" }, ReadMbox(Path.Combine(output, "Inbox")).Select(m => m.Subject));
            MimeMessage single = Assert.Single(ReadMbox(Path.Combine(output, "Work", "single")));
            Assert.Contains("From the start of a line", single.TextBody);
            // The raw file shows the ">From" escape on a body line that begins with "From ", yet
            // the parser still yields a single message.
            Assert.Contains("\n>From the start of a line", File.ReadAllText(Path.Combine(output, "Work", "single")));
        }

        /// <summary>
        /// Reads messages with MimeKit's parser in mbox mode until the end of the stream; an empty
        /// file gives an empty array.
        /// </summary>
        static MimeMessage[] ReadMbox(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
                var messages = new System.Collections.Generic.List<MimeMessage>();
                while (!parser.IsEndOfStream)
                    messages.Add(parser.ParseMessage());
                return messages.ToArray();
            }
        }
    }
}
