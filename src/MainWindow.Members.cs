/*
 * Holds the main window's shared state (stop flags, the tree's root node, the operation mode and
 * the lists that store databases fill) together with small helpers that the conversion code calls.
 * Several members only forward to another method, so two names can give the same behavior. The
 * helpers that touch controls first check InvokeRequired and re-run themselves on the UI thread,
 * so a worker thread can call them while a conversion runs. TopMostMessageBox shows messages above
 * every other window through a hidden owner form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        bool Is_Stop_Conversion;
        string Temp_MY_DOC_ACCOUNT_NAME = string.Empty;
        bool isMUltipleAccount;
        /// <summary>
        /// Application.ProductName is read once, when the window is built, from the entry
        /// assembly's product attribute.
        /// </summary>
        string strProductName = Application.ProductName;

        // Scan-stop flag of the folder walks (CmdConvertExit_OnClick).
        bool blnStopScan;
        // The node that AddCheckedNode added last.
        TreeNode tnLastAddedNode;
        /// <summary>
        /// LoadSubDir reads Nodes[0] of this node, so the node must exist and hold at least one
        /// child before LoadSubDir runs; otherwise it throws.
        /// </summary>
        TreeNode RootTreeNode;
        // Operation mode number (cmbOperationMode_SelectedIndexChanged) and its combo box index.
        int intOperationMode = (int)ConversionSource.HTML;
        int intFileType;
        // What ConnectDB collects from a store database's Emails table.
        List<string> ListContentFiles = new List<string>();
        List<int> ListEmailIndexes = new List<int>();
        List<long> ListStartOffsets = new List<long>();
        List<long> ListEndOffsets = new List<long>();
        // The mbox file that mboxWriter writes, and the tar.gz that mode 9 packs the output into.
        string strMboxFilePath = string.Empty;
        string strTarGzFilePath = string.Empty;
        string strOutputFolderNote = string.Empty;
        int intConvertOnlyNewerIndex;
        int intPSTFileSizeIndex;
        bool blnUseLocalHelp;
        /// <summary>
        /// The trailing backslash lets callers append a file name directly; a 32-bit process on a
        /// 64-bit Windows gets the x86 Program Files folder here.
        /// </summary>
        string strProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\";
        bool blnCustomPath;
        bool new_import;
        bool blnWinOS64Bit = Environment.Is64BitOperatingSystem;
        /// <summary>
        /// Both help paths resolve to the same .chm file in the folder that holds the executable.
        /// </summary>
        string HelpFilePath = Path.Combine(Application.StartupPath, "PSTConverterWizard_Help.chm");
        string HelpFileX64Path = Path.Combine(Application.StartupPath, "PSTConverterWizard_Help.chm");
        bool isPostConversionReport;
        string FilePostConversionReport = string.Empty;
        string evolutionFileExtension = ".csv";
        /// <summary>
        /// The trailing separator is trimmed, so callers must add one before a file name; the tests
        /// point this at a folder of their own and read log.txt there.
        /// </summary>
        string m_sTempFilesPath = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
        List<string> m_arrRtfPaths = new List<string>();
        List<long> m_arrRtfOffsets = new List<long>();
        List<long> m_arrRtfLengths = new List<long>();
        bool m_bRtfCheck;
        string m_sBodyType = string.Empty;

        string PleaseSelecttheSourceDirectory => Constants.PartialMailMigrationSrcFileName;

        /// <summary>
        /// Each of these members only calls the named method with the same arguments, so both names
        /// of a pair behave the same; for example, ConsistentFolderName and SanitizeFolderName both
        /// rewrite the name in place.
        /// </summary>
        bool ConsistentFolderName(ref string strFolderName) => IsValidImapFolderNameCreation(ref strFolderName);
        bool SanitizeFolderName(ref string strFolderName) => IsValidImapFolderNameCreation(ref strFolderName);
        void SaveLogFile(string sLine) => WriteLog(sLine);
        void WriteStatusFile(string sLine) => WriteLog(sLine);
        void ProcessLaunch(string sLine) => WriteLog(sLine);
        void ClearStatusLabel() => ResetConversionControls();
        void CloseNotify() => ResetConversionControls();
        void FillTreeFromDomainServices(TreeNode MailBoxNode, string szRootFolder, int iRootLevel) => LoadFolders(MailBoxNode, szRootFolder, iRootLevel);
        void UpdateNotesDBInfo(TreeNode MailBoxNode, string szRootFolder, int iRootLevel) => LoadFolders(MailBoxNode, szRootFolder, iRootLevel);
        void FindSubsRecurseStoreDB(string sDir, TreeNode tn) => recurNotesTree(sDir, tn);
        void StartConverting_EDB_Files() => StartConverting_PST_Files();

        /// <summary>
        /// Replaces the characters that a folder name may not hold with '_'; returns true when the
        /// name was already valid.
        /// </summary>
        private bool IsValidImapFolderNameCreation(ref string strFolderName)
        {
            // Control characters below a space and the nine characters that are not allowed in
            // Windows file names become '_'. For example, "Re: a/b?" becomes "Re_ a_b_" and the
            // method returns false; a null name throws in the loop.
            StringBuilder sbValid = new StringBuilder();
            foreach (char c in strFolderName)
                sbValid.Append(c < ' ' || "\\/:*?\"<>|".IndexOf(c) >= 0 ? '_' : c);
            // The name is trimmed after the replacement, so surrounding spaces alone also make the
            // result differ and the method return false; an empty name stays empty and returns
            // true.
            string strValid = sbValid.ToString().Trim();
            bool blnValid = strValid == strFolderName;
            strFolderName = strValid;
            return blnValid;
        }

        /// <summary>
        /// After a run: clears the status text and the progress bar and enables the convert
        /// controls again.
        /// </summary>
        private void ResetConversionControls()
        {
            // Controls may only be changed on the thread that created them; Invoke blocks until
            // the UI thread has run this method, and the return stops the worker from touching the
            // controls itself.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ResetConversionControls));
                return;
            }
            lblStatus.Text = string.Empty;
            // Switching back from Marquee to Blocks comes before the value reset so that the bar
            // shows an empty block bar instead of a running animation.
            progressBar1.Style = ProgressBarStyle.Blocks;
            progressBar1.Value = 0;
            btnConvert.Enabled = true;
            pnlFolderList.Enabled = true;
            btnLoad.Enabled = true;
        }

        /// <summary>Shows a line of progress in the status label; blnBusy runs the progress bar.</summary>
        private void ShowStatus(string strStatus, bool blnBusy)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string, bool>(ShowStatus), strStatus, blnBusy);
                return;
            }
            lblStatus.Text = strStatus;
            // Marquee animates without regard to Value; Blocks shows the bar's current Value
            // again.
            progressBar1.Style = blnBusy ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
        }

        /// <summary>The packing animation of mode 9: -1 shows it, -2 hides it.</summary>
        private void AnimationRunning(int iState)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<int>(AnimationRunning), iState);
                return;
            }
            // Only -1 shows the animation; any other state, not only -2, hides it.
            prgScanning.Visible = iState == -1;
        }

        private void StoreBodyType(string sBodyType, bool blnStore)
        {
            // When blnStore is false, the body type from the previous call is kept.
            if (blnStore)
                m_sBodyType = sBodyType;
        }

        /// <summary>Plain grid settings of the folder list; the columns are added by the constructor.</summary>
        private void ConfigureDataGridView(int iMode)
        {
            colSourceFolder.HeaderText = "Source folder";
            colSourceFolder.Width = 250;
            // Mode 1 names the destination column for a PST file name; every other mode names it
            // for a folder.
            colDestinationFolder.HeaderText = iMode == 1 ? "PST file name" : "Folder name";
            colDestinationFolder.Width = 180;
            colBrowse.HeaderText = "Browse";
            colBrowse.Text = "...";
            colBrowse.UseColumnTextForButtonValue = true;
            // With this setting the grid always keeps one blank new row at its end, besides the
            // rows that the user filled.
            dataGridView1.AllowUserToAddRows = true;
            dataGridView1.RowHeadersVisible = false;
        }

        /// <summary>Records the node that the user selected in the tree and its path.</summary>
        private void ProcessSelectedNode()
        {
            selectedTreeNode = treeView1.SelectedNode;
            // With no selection, the source directory is used; FullPath joins the node texts from
            // the root with the tree's PathSeparator.
            strCurrentFolder = selectedTreeNode == null ? strSourceDirectory : selectedTreeNode.FullPath;
        }

        /// <summary>Fills the custom folder's node (LoadFolderTree) and shows the tree under RootTreeNode.</summary>
        private void LoadSubDir()
        {
            RootTreeNode.Tag = Environment.MachineName;
            TreeNode objTopMailFolderNode = RootTreeNode.Nodes[0];
            // The old children and the old tree are cleared before the fill, so a repeated load
            // does not add the folders a second time.
            objTopMailFolderNode.Nodes.Clear();
            treeView1.Nodes.Clear();
            treeView1.Nodes.Add(RootTreeNode);
            FindSubsRecurse(txtCustomPath.Text, objTopMailFolderNode);
            RootTreeNode.ExpandAll();
        }

        private static bool CheckInternetConnection()
        {
            // True when any network interface other than loopback or tunnel is up; it does not
            // prove that an internet host can be reached.
            return NetworkInterface.GetIsNetworkAvailable();
        }

        private static void ValidateServicePointsProtocols()
        {
            // The bitwise OR adds TLS 1.2 and keeps the protocols that were already enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // As a RemoteCertificateValidationCallback, it accepts a server only when a
            // certificate is present and there are no policy errors, so a name mismatch or a chain
            // error rejects it.
            return certificate != null && sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>A message box that stays above every other window.</summary>
        public static class TopMostMessageBox
        {
            public static DialogResult Show(string message, string title)
            {
                // The 1×1 owner form sits off screen and out of the taskbar; because it is
                // TopMost, the modal box it owns appears above other windows, and the using block
                // disposes it once the box is closed.
                using (Form topmostForm = new Form())
                {
                    topmostForm.Size = new Size(1, 1);
                    topmostForm.StartPosition = FormStartPosition.Manual;
                    topmostForm.Location = new Point(-2000, -2000);
                    topmostForm.ShowInTaskbar = false;
                    topmostForm.TopMost = true;
                    topmostForm.Show();
                    return MessageBox.Show(topmostForm, message, title);
                }
            }
        }
    }
}
