/*
 * Turns the chosen operation mode into a conversion routine and runs it on a worker thread,
 * alongside loading the source folder tree and building PST files from the folder list grid. The
 * combo index is stored as a mode number in intOperationMode, which ConvertButton_OnClick switches
 * on. The selected tree folders are collected into shared fields before StartConversion starts
 * threadConversion. Is_Stop_Conversion is the shared stop flag; the worker reads it and resets it
 * when the run ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        /// <summary>Mode number of each entry of cmbOperationMode, by index.</summary>
        static readonly int[] OperationModes = { (int)ConversionSource.HTML, (int)ConversionSource.MSG,
            (int)ConversionSource.EML, (int)ConversionSource.PDF, 3, 7, 8, 20, 9, 12, 25 };

        private void cmbOperationMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbOperationMode_SelectedIndexChanged(cmbOperationMode.SelectedIndex);
        }

        private void cmbOperationMode_SelectedIndexChanged(int iIndex)
        {
            // intFileType keeps the raw index. An index outside the table, such as -1 when nothing
            // is selected, leaves the previous intOperationMode in place.
            intFileType = iIndex;
            if (iIndex >= 0 && iIndex < OperationModes.Length)
                intOperationMode = OperationModes[iIndex];
        }

        /// <summary>Loads the folder tree of the source folder.</summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            // Read on the UI thread, because the loaders read strSourceDirectory from another
            // thread.
            strSourceDirectory = rbtnExportDernpath.Checked ? txtCustomPath.Text : txtPSTPath.Text;
            isMUltipleAccount = chkDefaultPath.Checked;
            treeView1.Nodes.Clear();
            // A custom path is loaded on a plain thread; otherwise the scanning indicators are
            // shown and backgroundWorker1 does the loading.
            if (rbtnExportDernpath.Checked)
            {
                threadLoadFolders = new Thread(LoadFolderTree);
                threadLoadFolders.Start();
            }
            else
            {
                lblScanning.Visible = true;
                prgScanning.Visible = true;
                backgroundWorker1.RunWorkerAsync();
            }
        }

        /// <summary>Converts the ticked folders of the tree in the chosen operation mode.</summary>
        private void ConvertButton_OnClick(object sender, EventArgs e)
        {
            MethodInvoker conversion;
            // Mode 25 and any unknown mode hit default and return before any shared state is
            // touched.
            switch (intOperationMode)
            {
                case (int)ConversionSource.HTML: conversion = HTML; break;
                case (int)ConversionSource.MSG: conversion = MSG; break;
                case (int)ConversionSource.EML: conversion = EML; break;
                case (int)ConversionSource.PDF: conversion = PDF; break;
                case 3: conversion = ConvertFilesWithMatchesFolder; break;
                case 7: conversion = ExportMailboxesMode7; break;
                case 8: conversion = ExportMailboxesMode8; break;
                case 20: conversion = ExportMailboxesMode20; break;
                case 9: conversion = ConvertBox2MboxFileWithMatchesFolder; break;
                case 12: conversion = ConvertToMboxFilesWithMatchesFolder; break;
                default: return;
            }
            // Cleared first because GetSelectedFolders adds to it through ref.
            srchItemDB.Clear();
            List<string> listFolders = new List<string>();
            srcMboxFiles = new ArrayList(GetSelectedFolders(treeView1.Nodes, ref srchItemDB, ref listFolders));
            srcFoldersList = new ArrayList(listFolders);
            // For example, an output of C:\Out gives C:\Out.tar.gz, a file beside the output
            // folder rather than inside it.
            strTarGzFilePath = txtBrowseDestinationDirectory.Text + ".tar.gz";
            StartConversion(conversion);
        }

        /// <summary>
        /// Runs a conversion on threadConversion. The thread and the stop flag are cleared when it
        /// ends, so a stopped run does not cut short the next store-database load.
        /// </summary>
        private void StartConversion(MethodInvoker conversion)
        {
            // Reset before the thread starts, so a stop request from an earlier run cannot end
            // this one at once.
            Is_Stop_Conversion = false;
            intTotalNumberofMessage = 0;
            btnConvert.Enabled = false;
            btnLoad.Enabled = false;
            threadConversion = new Thread(() =>
            {
                try
                {
                    conversion();
                }
                finally
                {
                    // Runs even when the conversion throws. A routine that reads
                    // Is_Stop_Conversion before it returns, like the PST builder's final message,
                    // still sees the stop request.
                    Is_Stop_Conversion = false;
                    threadConversion = null;
                }
            });
            threadConversion.Start();
        }

        /// <summary>Fills the source folder of the grid row whose browse button was clicked.</summary>
        private void browseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu's Tag must hold the grid row index as a boxed int, or this cast throws.
            int iRow = (int)contextMenuStrip2.Tag;
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK)
                return;
            // Clicking the placeholder new row first adds a real row and uses that row's index.
            if (dataGridView1.Rows[iRow].IsNewRow)
                iRow = dataGridView1.Rows.Add();
            dataGridView1.Rows[iRow].Cells[0].Value = folderBrowserDialog1.SelectedPath;
        }

        /// <summary>
        /// Builds one PST file per row of the folder list: &lt;output&gt;\&lt;name&gt;.pst holding every
        /// mailbox found under the row's source folder, one PST folder per mailbox.
        /// </summary>
        private void StartConverting_PST_Files()
        {
            // The grid and text box are read here, on the UI thread, before the worker starts.
            string strOutput = txtBrowseDestinationDirectory.Text;
            List<KeyValuePair<string, string>> listRows = new List<KeyValuePair<string, string>>();
            int iName = 0;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                // Only rows with a name cell take an entry of ListDestinationFolder, in order.
                // That list needs at least as many entries as such rows, and a skipped row still
                // uses up its entry.
                if (row.Cells[1].Value == null)
                    continue;
                string strName = ListDestinationFolder[iName++];
                if (row.Cells[0].Value != null && strName != "(see above)")
                    listRows.Add(new KeyValuePair<string, string>(row.Cells[0].Value.ToString(), strName));
            }

            StartConversion(() =>
            {
                try
                {
                    Directory.CreateDirectory(strOutput);
                    foreach (KeyValuePair<string, string> row in listRows)
                    {
                        if (Is_Stop_Conversion)
                            break;
                        try
                        {
                            using (PersonalStorage pst = PersonalStorage.Create(strOutput + "\\" + row.Value + ".pst"))
                            {
                                // Every file below the row's folder, at any depth, is treated as a
                                // mailbox.
                                foreach (string strMailbox in Directory.GetFiles(row.Key, "*", SearchOption.AllDirectories))
                                {
                                    // Gives the path relative to the source. For example, a key of
                                    // D:\Mail\ trims to D:\Mail (7 characters), so
                                    // D:\Mail\Inbox\a.mbox becomes Inbox\a.mbox.
                                    string strFolder = strMailbox.Substring(row.Key.TrimEnd(Path.DirectorySeparatorChar).Length + 1);
                                    // Mode 25 with the open PST makes each segment of the relative
                                    // path a nested PST folder.
                                    ReadFolderStructure(25, pst, strOutput, strMailbox, string.Empty, null, null, null, null,
                                        strFolder.Replace(Path.DirectorySeparatorChar, '\\'), null);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure ends only this row's PST; the next row still runs.
                            WriteLog(row.Key + ": " + ex.Message);
                        }
                    }

                    SaveLogFile(Constants.DestinationPathInformation + strOutput);
                    ResetConversionControls();
                    // The stop flag picks which message is shown. It is still set here because the
                    // reset comes in StartConversion's finally block.
                    TopMostMessageBox.Show((Is_Stop_Conversion ? Constants.SuccessWebConversion : Constants.SuccessConversion) + strOutput, strProductName);
                    if (blnTrialVersion)
                        TopMostMessageBox.Show(Constants.DemoConvertInformation, strProductName);
                    if (Directory.Exists(strOutput))
                        Process.Start("explorer.exe", strOutput);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
        }
    }
}
