/*
 * Opens the main window and checks its state at startup: the warning text in the log, the three
 * column headers of the folder-list grid, the trial flag, and the two trial buttons being visible.
 */
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithWarningGridAndTrialButtons()
        {
            using (Ui ui = new Ui())
            {
                Assert.Contains("close every mail program", ui.Get<RichTextBox>("rtbLog").Text);
                DataGridView grid = ui.Get<DataGridView>("dataGridView1");
                Assert.Equal(new[] { "Source folder", "PST file name", "Browse" },
                    new[] { grid.Columns[0].HeaderText, grid.Columns[1].HeaderText, grid.Columns[2].HeaderText });
                // The trial flag is a plain field, read through reflection by Ui.Get.
                Assert.True(ui.Get<bool>("blnTrialVersion"));
                Assert.True(ui.Get<Button>("button5").Visible);
                Assert.True(ui.Get<Button>("button6").Visible);
            }
        }
    }
}
