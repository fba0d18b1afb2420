/*
 * Exercises the main window's event handlers. Each test opens a fresh window through Ui and
 * changes controls by name, so their handlers run at once on the test thread. The tests cover
 * option check boxes that enable their combo boxes, the build button's label following the
 * all-folders box and the operation mode, the folder-list menu item swapping the output controls,
 * and the close handler's refusal and confirmation paths.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class HandlerTests
    {
        [Fact]
        public void OptionBoxesEnableTheirComboBoxes()
        {
            using (Ui ui = new Ui())
            {
                // Each pair is a check box name followed by the combo box it enables; the combo
                // starts disabled, so both directions of the toggle are checked.
                foreach (var pair in new[] { new[] { "chkSplitPST", "cmbPSTFileSize" },
                                             new[] { "chkConvertOnlyNewer", "cmbConvertOnlyNewer" } })
                {
                    CheckBox box = ui.Get<CheckBox>(pair[0]);
                    ComboBox combo = ui.Get<ComboBox>(pair[1]);
                    Assert.False(combo.Enabled);
                    box.Checked = true;
                    Assert.True(combo.Enabled);
                    box.Checked = false;
                    Assert.False(combo.Enabled);
                }
            }
        }

        [Fact]
        public void AllSourceFoldersAndTheOptionsTabSetTheBuildButtonText()
        {
            using (Ui ui = new Ui())
            {
                Button build = ui.Get<Button>("btnBuild");
                CheckBox allFolders = ui.Get<CheckBox>("chkAllSourceFolders");
                allFolders.Checked = true;
                Assert.Equal("Build PST Files", build.Text);
                allFolders.Checked = false;
                Assert.Equal("Build Folder Structure", build.Text);

                // With mode index 0 the label falls back to the folder-structure text when tab 2
                // is shown, and after "PST" is selected showing tab 2 again restores the PST
                // label, so the label is recomputed from the mode on tab change.
                allFolders.Checked = true;
                ui.Get<ComboBox>("cmbOperationMode").SelectedIndex = 0;
                ui.Get<TabControl>("tabControlMain").SelectedIndex = 2;
                Assert.Equal("Build Folder Structure", build.Text);
                ui.Get<TabControl>("tabControlMain").SelectedIndex = 0;
                ui.Get<ComboBox>("cmbOperationMode").SelectedItem = "PST";
                ui.Get<TabControl>("tabControlMain").SelectedIndex = 2;
                Assert.Equal("Build PST Files", build.Text);
            }
        }

        [Fact]
        public void FolderListMenuShowsTheFolderListInPlaceOfTheOutputFolder()
        {
            using (Ui ui = new Ui())
            {
                ui.Get<TabControl>("tabControlMain").SelectedIndex = 1;
                // Tab 1 is selected first so the assertion below shows the menu item itself
                // switches back to tab 0.
                ui.Get<ToolStripMenuItem>("toolStripMenuItem2").PerformClick();

                Assert.Equal(0, ui.Get<TabControl>("tabControlMain").SelectedIndex);
                Assert.True(ui.Get<GroupBox>("grpFolderList").Visible);
                Assert.True(ui.Get<Button>("btnBuild").Visible);
                Assert.False(ui.Get<TextBox>("txtBrowseDestinationDirectory").Visible);
                Assert.False(ui.Get<Button>("btnConvert").Visible);
                Assert.Equal("Build PST Files", ui.Get<Button>("btnBuild").Text);
            }
        }

        [Fact]
        public void ClosingAsksRefusesDuringAConversionAndEndsNoOtherProcess()
        {
            // A separate sleep process is started so the test can check that closing the window
            // leaves unrelated processes running; the test kills it at the end.
            using (Process other = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
            using (Ui ui = new Ui())
            {
                // A live background thread stored in threadConversion makes Close refuse while a
                // conversion appears to run.
                Thread worker = new Thread(() => Thread.Sleep(Timeout.Infinite)) { IsBackground = true };
                worker.Start();
                ui.Set("threadConversion", worker);
                ui.Window.Close();
                Assert.True(ui.Window.Visible);

                // With the thread cleared Close asks instead; a DialogCount of 2 means the refusal
                // and this question each showed one box, and the No answer keeps the window open.
                ui.Set("threadConversion", null);
                ui.Answer = DialogResult.No;
                ui.Window.Close();
                Assert.True(ui.Window.Visible);
                Assert.Equal(2, ui.DialogCount);

                // Only a Yes answer lets the window close, and the other process must still be
                // running afterwards.
                ui.Answer = DialogResult.Yes;
                ui.Window.Close();
                Assert.False(ui.Window.Visible);
                Assert.False(other.HasExited);
                other.Kill();
            }
        }
    }
}
