/*
 * Drives MainWindow end to end through the Ui helper, which reaches the window's controls and
 * members by name. Each test builds a source folder, loads its tree with TreeTests.Load, sets the
 * destination text box and the mode combo, clicks btnConvert, waits, and checks the output files,
 * the counters or the log. Ui's Answer and DialogCount serve, as these tests use them, as the
 * reply to the window's message boxes and the number of boxes shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MimeKit;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class ConvertTests
    {
        /// <summary>Source: an mbox of three messages and one .eml file in a sub-folder.</summary>
        internal static string MakeSource()
        {
            string source = TestData.NewFolder();
            TestData.WriteMbox(Path.Combine(source, "Inbox.mbox"),
                TestData.Message("First note", "Body one"),
                TestData.Message("Second note", "Body two"),
                TestData.Message("Third note", "Body three"));
            // The body has a line that begins with "From ", so the checks also cover such a line
            // passing through the conversion.
            TestData.WriteFile(Path.Combine(source, "Work", "single.eml"), TestData.Message("Single message", "Single body\nFrom the start of a line"));
            return source;
        }

        internal static string Convert(Ui ui, string format, string output)
        {
            ui.Get<TextBox>("txtBrowseDestinationDirectory").Text = output;
            ComboBox modes = ui.Get<ComboBox>("cmbOperationMode");
            // A format that is not in the list gives IndexOf -1, which clears the selection
            // instead of choosing a mode.
            modes.SelectedIndex = modes.Items.IndexOf(format);
            ui.Click("btnConvert");
            ui.WaitForConversion();
            return output;
        }

        /// <summary>
        /// The list holds bare file names from every sub-folder, sorted, so the same name in two
        /// folders appears twice and the folder layout is not checked.
        /// </summary>
        internal static string[] Files(string folder, string pattern = "*") =>
            Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(n => n).ToArray();

        /// <summary>
        /// This is kept in the sorted order that Files returns; "Single message" comes before
        /// "Third note".
        /// </summary>
        static readonly string[] Subjects = { "First note", "Second note", "Single message", "Third note" };

        [Fact]
        public void ConvertsTickedFoldersToHtmlMsgEmlPdfAndTxt()
        {
            string root = TestData.NewFolder();
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, MakeSource());
                foreach (string format in new[] { "HTML", "MSG", "EML", "PDF", "TXT" })
                {
                    // Each format writes to its own folder, and the expected names are the subject
                    // plus the lower-cased format name, for example "First note.html".
                    string output = Convert(ui, format, Path.Combine(root, format));
                    Assert.Equal(Subjects.Select(s => s + "." + format.ToLowerInvariant()), Files(output));
                }
                // Five runs of four messages each still leave 4, so the counter holds the count of
                // the last run only.
                Assert.Equal(4, ui.Get<int>("intTotalNumberofMessage"));
                Assert.True(ui.Get<Button>("btnConvert").Enabled);
            }

            Assert.Contains("<title>Second note</title>", File.ReadAllText(Path.Combine(root, "HTML", "Second note.html")));
            Assert.Contains("Body two", File.ReadAllText(Path.Combine(root, "HTML", "Second note.html")));

            byte[] msg = File.ReadAllBytes(Path.Combine(root, "MSG", "First note.msg"));
            // These four bytes begin the OLE compound file signature that .msg files use; the
            // subject is stored as UTF-16 text inside.
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, msg.Take(4));
            Assert.Contains("First note", Encoding.Unicode.GetString(msg));

            Assert.Equal("Single message", MimeMessage.Load(Path.Combine(root, "EML", "Single message.eml")).Subject);

            // Reading with the same Latin-1 code page that the PDF is written in maps each byte to
            // one character, so the text operators can be searched.
            string pdf = File.ReadAllText(Path.Combine(root, "PDF", "Third note.pdf"), Encoding.GetEncoding(28591));
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("(Body three) Tj", pdf);

            // The TXT output keeps the mbox file's name as a sub-folder, which Files does not see
            // because it lists names only.
            string txt = File.ReadAllText(Path.Combine(root, "TXT", "Inbox", "First note.txt"));
            Assert.Contains("Subject: First note", txt);
            Assert.Contains("Body one", txt);
        }

        [Fact]
        public void StoreDatabaseFolderConvertsItsContentFiles()
        {
            string source = TestData.NewFolder();
            TestData.WriteStoreDatabase(source);
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, source, storeDatabases: true);
                string output = Convert(ui, "EML", Path.Combine(TestData.NewFolder(), "out"));

                // Each container node converts into a folder named after its tree path. ConnectDB
                // drops the newest row of the Emails query (103) as written.
                string[] inbox = Files(Path.Combine(output, "Inbox"), "*.eml");
                Assert.Contains("Stored 101.eml", inbox);
                Assert.Contains("Stored 102.eml", inbox);
                Assert.Equal("Body of 2026b/102", MimeMessage.Load(Path.Combine(output, "Inbox", "Stored 102.eml")).TextBody.Trim());
            }
        }

        [Theory]
        [InlineData(DialogResult.Yes, true)]
        [InlineData(DialogResult.No, false)]
        public void StopButtonSetsTheStopFlagOfTheRunningConversionOnYes(DialogResult answer, bool stopped)
        {
            using (Ui ui = new Ui())
            {
                // This thread never ends, and as a background thread it does not keep the test
                // process alive; stored as threadConversion, it makes the stop button see a
                // running conversion.
                Thread worker = new Thread(() => Thread.Sleep(Timeout.Infinite)) { IsBackground = true };
                worker.Start();
                ui.Set("threadConversion", worker);
                ui.Answer = answer;
                ui.Click("button8");

                // Yes sets the flag and No leaves it false, while the confirmation box appears
                // once either way.
                Assert.Equal(stopped, ui.Get<bool>("Is_Stop_Conversion"));
                Assert.Equal(1, ui.DialogCount);
            }
        }

        [Fact]
        public void StopFlagEndsTheRunBeforeAnyMessage()
        {
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, MakeSource());
                string output = Path.Combine(TestData.NewFolder(), "out");
                ui.Get<TextBox>("txtBrowseDestinationDirectory").Text = output;
                // GetSelectedFolders returns the mbox files and fills the list passed third with
                // the folder names, which is why arguments[2] is read after the call.
                object[] arguments = { ui.Get<TreeView>("treeView1").Nodes, ui.Get<List<TreeNode>>("srchItemDB"), new List<string>() };
                ui.Set("srcMboxFiles", new ArrayList((ICollection)ui.Call("GetSelectedFolders", arguments)));
                ui.Set("srcFoldersList", new ArrayList((ICollection)arguments[2]));
                ui.Set("Is_Stop_Conversion", true);

                // This calls the EML routine on its own thread with the flag already set,
                // bypassing btnConvert.
                Thread run = new Thread(() => ui.Call("EML"));
                run.Start();
                ui.WaitFor(() => !run.IsAlive);

                // The check passes when the output folder is missing or holds no file.
                Assert.False(Directory.Exists(output) && Directory.GetFiles(output, "*", SearchOption.AllDirectories).Any());
                Assert.Equal(0, ui.Get<int>("intTotalNumberofMessage"));
            }
        }

        [Fact]
        public void UnreadableSourceIsLoggedAndTheNextStillConverts()
        {
            string source = TestData.NewFolder();
            // The null bytes make this file unreadable as a message, while good.eml is valid, so
            // one failure must not stop the other source.
            TestData.WriteFile(Path.Combine(source, "broken.eml"), "\0\0\0 not a message");
            TestData.WriteFile(Path.Combine(source, "good.eml"), TestData.Message("Good one", "fine"));
            string logFolder = TestData.NewFolder();
            using (Ui ui = new Ui())
            {
                ui.Set("m_sTempFilesPath", logFolder);
                TreeTests.Load(ui, source);
                string output = Convert(ui, "EML", Path.Combine(TestData.NewFolder(), "out"));

                Assert.Equal(new[] { "Good one.eml" }, Files(output));
                Assert.Contains("broken.eml", File.ReadAllText(Path.Combine(logFolder, "log.txt")));
            }
        }

        [Fact]
        public void FolderThatFailsIsLoggedAndShownBeforeTheSummary()
        {
            string logFolder = TestData.NewFolder();
            // Because a file takes the path where the output folder's parent would be, creating
            // the output folder fails for each source.
            string blocker = Path.Combine(TestData.NewFolder(), "blocker");
            TestData.WriteFile(blocker, "a file where the output folder should go");
            using (Ui ui = new Ui())
            {
                ui.Set("m_sTempFilesPath", logFolder);
                TreeTests.Load(ui, MakeSource());
                Convert(ui, "HTML", Path.Combine(blocker, "out"));

                // One box for each of the two failed sources, then the summary and the trial notice.
                Assert.Equal(4, ui.DialogCount);
                string log = File.ReadAllText(Path.Combine(logFolder, "log.txt"));
                Assert.Contains("Inbox.mbox: ", log);
                Assert.Contains("single.eml: ", log);
            }
        }

        [Fact]
        public void FileNamesAreMadeSafeAndNumberedWhenTaken()
        {
            string source = TestData.NewFolder();
            TestData.WriteMbox(Path.Combine(source, "Inbox.mbox"),
                TestData.Message("Re: plans/costs?", "a"), TestData.Message("Re: plans/costs?", "b"), TestData.Message("", "c"));
            using (Ui ui = new Ui())
            {
                TreeTests.Load(ui, source);
                string output = Convert(ui, "EML", Path.Combine(TestData.NewFolder(), "out"));

                // The slash, the colon and the question mark become '_', a name that is already
                // taken gets " (2)", and an empty subject becomes "No Subject".
                Assert.Equal(new[] { "No Subject.eml", "Re_ plans_costs_ (2).eml", "Re_ plans_costs_.eml" }, Files(output));
            }
        }
    }
}
