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
                foreach (var pair in new[] { new[] { "c0fe074ef5000ed7bea811618642ef2c1", "cd7eb39a5e56da4c14482a1f87ba7d8ee" },
                                             new[] { "cd1876ee2d6047c47b8c8ebd9f18df334", "c720db29fa64fe6b58729f20b8868bcbc" } })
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
                Button build = ui.Get<Button>("cb8a4c0ce52f7f199773d984592a2517e");
                CheckBox allFolders = ui.Get<CheckBox>("c522855c68862321054851e6376b42c15");
                allFolders.Checked = true;
                Assert.Equal("Build PST Files", build.Text);
                allFolders.Checked = false;
                Assert.Equal("Build Folder Structure", build.Text);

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
                ui.Get<ToolStripMenuItem>("toolStripMenuItem2").PerformClick();

                Assert.Equal(0, ui.Get<TabControl>("tabControlMain").SelectedIndex);
                Assert.True(ui.Get<GroupBox>("c396299a0a2a23d0d3efeaf6f3ae9e032").Visible);
                Assert.True(ui.Get<Button>("cb8a4c0ce52f7f199773d984592a2517e").Visible);
                Assert.False(ui.Get<TextBox>("txtBrowseDestinationDirectory").Visible);
                Assert.False(ui.Get<Button>("cb6fe854cc5e6deef00c1aee5db7eea15").Visible);
                Assert.Equal("Build PST Files", ui.Get<Button>("cb8a4c0ce52f7f199773d984592a2517e").Text);
            }
        }

        [Fact]
        public void ClosingAsksRefusesDuringAConversionAndEndsNoOtherProcess()
        {
            using (Process other = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
            using (Ui ui = new Ui())
            {
                Thread worker = new Thread(() => Thread.Sleep(Timeout.Infinite)) { IsBackground = true };
                worker.Start();
                ui.Set("threadConversion", worker);
                ui.Window.Close();
                Assert.True(ui.Window.Visible);

                ui.Set("threadConversion", null);
                ui.Answer = DialogResult.No;
                ui.Window.Close();
                Assert.True(ui.Window.Visible);
                Assert.Equal(2, ui.DialogCount);

                ui.Answer = DialogResult.Yes;
                ui.Window.Close();
                Assert.False(ui.Window.Visible);
                Assert.False(other.HasExited);
                other.Kill();
            }
        }
    }
}
