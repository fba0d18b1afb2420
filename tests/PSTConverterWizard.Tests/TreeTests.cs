/*
 * Loads mail sources into the main window's tree and checks the nodes: a machine node holding one
 * source node, then folders and mailbox files beneath it, and store-database containers nested by
 * parent id. Load fills the path and the store-database box, clicks Load and waits on
 * backgroundWorker1. Other tests read private state such as listStoreDBContainers,
 * strSourceDirectory and the stop flags through Ui.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class TreeTests
    {
        /// <summary>
        /// The store-database tests pass true, which ticks chkDefaultPath before the load.
        /// </summary>
        internal static void Load(Ui ui, string source, bool storeDatabases = false)
        {
            ui.Get<TextBox>("txtPSTPath").Text = source;
            ui.Get<CheckBox>("chkDefaultPath").Checked = storeDatabases;
            ui.Click("btnLoad");
            ui.WaitFor(() => !ui.Get<BackgroundWorker>("backgroundWorker1").IsBusy);
        }

        /// <summary>
        /// Returns the texts of a node's direct children in tree order.
        /// </summary>
        static string[] Children(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        [Fact]
        public void FolderOfMailboxesLoadsAsTree()
        {
            string source = TestData.NewFolder();
            TestData.WriteMbox(Path.Combine(source, "Inbox.mbox"), TestData.Message("One", "1"));
            TestData.WriteFile(Path.Combine(source, "Work", "Projects", "plan.eml"), TestData.Message("Plan", "p"));
            TestData.WriteFile(Path.Combine(source, "Work", "note.eml"), TestData.Message("Note", "n"));
            // The empty folder must not appear in the tree, as the assertions below show.
            Directory.CreateDirectory(Path.Combine(source, "Empty"));

            using (Ui ui = new Ui())
            {
                Load(ui, source);

                TreeView tree = ui.Get<TreeView>("treeView1");
                Assert.Equal(source, ui.Get<string>("strSourceDirectory"));
                TreeNode machine = Assert.Single(tree.Nodes.Cast<TreeNode>());
                Assert.Equal(Environment.MachineName, machine.Text);
                TreeNode top = Assert.Single(machine.Nodes.Cast<TreeNode>());
                Assert.Equal(source, top.Text);
                // Top-level children appear as Inbox.mbox then Work, and Work's as note.eml then
                // Projects.
                Assert.Equal(new[] { "Inbox.mbox", "Work" }, Children(top));
                TreeNode work = top.Nodes[1];
                Assert.Equal(new[] { "note.eml", "Projects" }, Children(work));
                Assert.Equal(new[] { "plan.eml" }, Children(work.Nodes[1]));
                // Message nodes deep in the tree start checked.
                Assert.True(work.Nodes[1].Nodes[0].Checked);
            }
        }

        /// <summary>
        /// Both row orders, children first and root first, must give the same nesting and one tree
        /// node per container.
        /// </summary>
        [Theory]
        [InlineData(TestData.ChildContainersFirst, "Mailbox", "Archive")]
        [InlineData("('3', '', 'Personal'), ('3', '3', 'Inbox'), ('3', '3', 'Sent Items')", "Personal", "Sent Items")]
        public void StoreDatabaseLoadsEachContainerOnceAsNestedNodes(string containerRows, string rootLabel, string childLabel)
        {
            string source = TestData.NewFolder();
            TestData.WriteStoreDatabase(source, containerRows);

            using (Ui ui = new Ui())
            {
                Load(ui, source, storeDatabases: true);

                // Every container id is "3", so the root container is the source node itself,
                // Inbox sits under it and the other child under Inbox.
                TreeNode top = ui.Get<TreeView>("treeView1").Nodes[0].Nodes[0];
                TreeNode inbox = Assert.Single(top.Nodes.Cast<TreeNode>());
                Assert.Equal("Inbox", inbox.Text);
                TreeNode child = Assert.Single(inbox.Nodes.Cast<TreeNode>());
                Assert.Equal(childLabel, child.Text);
                Assert.Empty(child.Nodes);
                // The root container's entry in listStoreDBContainers must point at the source
                // node itself as its tree item.
                var containers = ui.Get<System.Collections.Generic.LinkedList<MainWindow.StoreDBContainersTable>>("listStoreDBContainers");
                Assert.Same(top, containers.Single(c => c.szLabel == rootLabel).hItemDB);
            }
        }

        [Fact]
        public void StoreDatabaseLoadsWholeAfterAStoppedConversion()
        {
            string source = TestData.NewFolder();
            TestData.WriteStoreDatabase(source);

            using (Ui ui = new Ui())
            {
                // An EML run that is stopped before its first folder, as Stop answered Yes does.
                ui.Set("srcMboxFiles", new System.Collections.ArrayList());
                // An empty srcMboxFiles list and a stop flag set before EML runs make the
                // conversion end at once; the load that follows must still read every container.
                ui.Get<TextBox>("txtBrowseDestinationDirectory").Text = Path.Combine(TestData.NewFolder(), "out");
                ui.Call("StartConversion", (MethodInvoker)(() => { ui.Set("Is_Stop_Conversion", true); ui.Call("EML"); }));
                ui.WaitForConversion();
                Load(ui, source, storeDatabases: true);

                TreeNode top = ui.Get<TreeView>("treeView1").Nodes[0].Nodes[0];
                // The whole load gives the source a single Inbox child, the same as without the
                // earlier run.
                Assert.Equal(new[] { "Inbox" }, Children(top));
            }
        }

        [Fact]
        public void PickedStoreDatabaseFileLoadsItsContainers()
        {
            string source = TestData.NewFolder();
            TestData.WriteStoreDatabase(source, "('3', '', 'Personal'), ('3', '3', 'Inbox')");
            // names.nsf is renamed so the test shows that the picked file is read for its
            // containers whatever its name.
            File.Move(Path.Combine(source, "names.nsf"), Path.Combine(source, "priv1.stm"));

            using (Ui ui = new Ui())
            {
                // What Browse leaves after the file was picked in its dialog.
                ui.Set("blnSourceSelected", true);
                ui.Get<OpenFileDialog>("openFileDialog1").FileName = Path.Combine(source, "priv1.stm");
                ui.Get<TextBox>("txtPSTPath").Text = source;
                ui.Click("btnLoad");
                ui.WaitFor(() => !ui.Get<BackgroundWorker>("backgroundWorker1").IsBusy);

                TreeNode top = ui.Get<TreeView>("treeView1").Nodes[0].Nodes[0];
                Assert.Equal(new[] { "Inbox" }, Children(top));
            }
        }

        [Fact]
        public void MissingSourceGivesOnlyMachineAndSourceNodes()
        {
            // This path is never created.
            string source = Path.Combine(TestData.NewFolder(), "missing");
            using (Ui ui = new Ui())
            {
                Load(ui, source);

                TreeNode machine = Assert.Single(ui.Get<TreeView>("treeView1").Nodes.Cast<TreeNode>());
                TreeNode top = Assert.Single(machine.Nodes.Cast<TreeNode>());
                Assert.Equal(source, top.Text);
                Assert.Empty(top.Nodes);
            }
        }
    

        [Fact]
        public void CustomPathLoadsUnderTheMachineNode()
        {
            string source = TestData.NewFolder();
            TestData.WriteFile(Path.Combine(source, "Inbox", "a.eml"), TestData.Message("A", "a"));

            using (Ui ui = new Ui())
            {
                // The custom-path radio button makes Load read txtCustomPath; this test waits for
                // the tree to fill rather than on backgroundWorker1.
                ui.Get<RadioButton>("rbtnExportDernpath").Checked = true;
                ui.Get<TextBox>("txtCustomPath").Text = source;
                ui.Click("btnLoad");
                ui.WaitFor(() => ui.Get<TreeView>("treeView1").Nodes.Count > 0);

                TreeNode top = Assert.Single(ui.Get<TreeView>("treeView1").Nodes[0].Nodes.Cast<TreeNode>());
                Assert.Equal(source, top.Text);
                // The source holds one folder, Inbox, with one message, shown as a.eml under it.
                Assert.Equal(new[] { "a.eml" }, Children(Assert.Single(top.Nodes.Cast<TreeNode>())));
                Assert.Equal(source, ui.Get<string>("strSourceDirectory"));
            }
        }

        [Fact]
        public void StopScanAnsweredYesLeavesTheSourceUnwalked()
        {
            string source = TestData.NewFolder();
            TestData.WriteFile(Path.Combine(source, "a.eml"), TestData.Message("A", "a"));

            using (Ui ui = new Ui())
            {
                // Answer is set to Yes before button4 is clicked so the stop-scan question is
                // confirmed; the load that follows then leaves the source node empty, and
                // blnStopScan is cleared again.
                ui.Answer = DialogResult.Yes;
                ui.Click("button4");
                Load(ui, source);

                Assert.Empty(ui.Get<TreeView>("treeView1").Nodes[0].Nodes[0].Nodes);
                Assert.False(ui.Get<bool>("blnStopScan"));
            }
        }
    }
}
