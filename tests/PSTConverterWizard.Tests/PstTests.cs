/*
 * Builds PST files from the folder-list grid, one for each row, and opens the results as zip
 * archives to check each file name and the folder and subject of every stored .eml entry. Build
 * drives the whole path in order: menu item, grid rows, output folder, PST mode, build button,
 * then a wait for the conversion thread to end.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using MimeKit;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class PstTests
    {
        /// <summary>
        /// Each row is a source folder and a PST file name; the menu item is clicked first because
        /// it shows the grid and the build button.
        /// </summary>
        static void Build(Ui ui, string output, params string[][] rows)
        {
            ui.Get<ToolStripMenuItem>("toolStripMenuItem2").PerformClick();
            DataGridView grid = ui.Get<DataGridView>("dataGridView1");
            foreach (string[] row in rows)
                grid.Rows.Add(row[0], row[1]);
            ui.Get<TextBox>("txtBrowseDestinationDirectory").Text = output;
            ComboBox modes = ui.Get<ComboBox>("cmbOperationMode");
            // PST is found by its item text rather than by a fixed index.
            modes.SelectedIndex = modes.Items.IndexOf("PST");
            ui.Click("btnBuild");
            ui.WaitForConversion();
        }

        [Fact]
        public void EachRowBuildsOnePstFileWithAFolderPerMailbox()
        {
            string first = ConvertTests.MakeSource();
            string second = TestData.NewFolder();
            TestData.WriteFile(Path.Combine(second, "Sent.eml"), TestData.Message("Sent one", "s"));
            string output = Path.Combine(TestData.NewFolder(), "out");

            using (Ui ui = new Ui())
                Build(ui, output, new[] { first, "Personal" }, new[] { second, "Sent" });

            Assert.Equal(new[] { "Personal.pst", "Sent.pst" }, ConvertTests.Files(output));
            // Each .pst is read as a zip archive whose .eml entries sit in folders named after the
            // source mailboxes.
            using (ZipArchive pst = ZipFile.OpenRead(Path.Combine(output, "Personal.pst")))
            {
                var messages = pst.Entries.Where(e => e.Name.EndsWith(".eml"))
                    .Select(e => e.FullName.Substring(0, e.FullName.LastIndexOf('/')) + ":" + MimeMessage.Load(e.Open()).Subject)
                    .OrderBy(m => m).ToArray();
                Assert.Equal(new[] { "Inbox:First note", "Inbox:Second note", "Inbox:Third note", "Work/single:Single message" }, messages);
            }
            using (ZipArchive pst = ZipFile.OpenRead(Path.Combine(output, "Sent.pst")))
                Assert.Equal("Sent/00001.eml", pst.Entries.Single(e => e.Name.EndsWith(".eml")).FullName);
        }

        [Fact]
        public void GridWithoutValidNameBuildsNothingAndWarns()
        {
            string output = Path.Combine(TestData.NewFolder(), "out");
            using (Ui ui = new Ui())
            {
                // "(see above)" is not accepted as a PST name, so one warning box appears and no
                // output folder is created.
                Build(ui, output, new[] { ConvertTests.MakeSource(), "(see above)" });

                Assert.Equal(1, ui.DialogCount);
                Assert.False(Directory.Exists(output));
            }
        }
    }
}
