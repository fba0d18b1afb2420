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
        string strProductName = Application.ProductName;

        // Scan-stop flag of the folder walks (CmdConvertExit_OnClick).
        bool ca0d6a41689d99e3a85a90281d9940a18;
        // The node that Add1 added last.
        TreeNode c2658ab1b711d9bfa9fed350a9ec6b363;
        TreeNode RootTreeNode;
        // Operation mode number (cmbOperationMode_SelectedIndexChanged) and its combo box index.
        int c36a7f21613f5eb83616802780a535c34 = 16;
        int intFileType;
        // What ConnectDB collects from a store database's Emails table.
        List<string> cb83a2e8f5d5776a159e643946ce5fd52 = new List<string>();
        List<int> c938140f03ef5b9bda2c50cde2f785855 = new List<int>();
        List<long> caf388fe6e30076f417ea218199eaf0aa = new List<long>();
        List<long> c0753a06c1a98e4dca6cef295fabc566b = new List<long>();
        // The mbox file that mboxWriter writes, and the tar.gz that mode 9 packs the output into.
        string c93611e87e88bbf88735837f7e628dbfb = string.Empty;
        string cac3d8cb1dc3bdd4b925adae168e0b992 = string.Empty;
        string c8a466e83a4193c433e05dcffd4b65ec9 = string.Empty;
        int c156f8ef68250acd0d561a70cf99b24bf;
        int c6718b7eac07ddf870ee895cdca55110d;
        bool c684f966cb106f342f6fb5b03afcd70f3;
        string c0b8aef10a014c106b45ff4f62512329f = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\";
        bool blnCustomPath;
        bool new_import;
        bool blnWinOS64Bit = Environment.Is64BitOperatingSystem;
        string HelpFilePath = Path.Combine(Application.StartupPath, "PSTConverterWizard_Help.chm");
        string HelpFileX64Path = Path.Combine(Application.StartupPath, "PSTConverterWizard_Help.chm");
        bool isPostConversionReport;
        string FilePostConversionReport = string.Empty;
        string evolutionFileExtension = ".csv";
        string m_sTempFilesPath = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
        List<string> m_arrRtfPaths = new List<string>();
        List<long> m_arrRtfOffsets = new List<long>();
        List<long> m_arrRtfLengths = new List<long>();
        bool m_bRtfCheck;
        string m_sBodyType = string.Empty;

        bool ceaa864cd53da322ff6056a3da1d38058 { get => Is_Stop_Conversion; set => Is_Stop_Conversion = value; }
        TextBox c354ad83019c815aa6478435b049858a1 => txtBrowseDestinationDirectory;
        TextBox c7840e6b1630a3024a289f080cb3e88dc => txtPSTPath;
        string c1020c26cef969824877f6e85817574ff { get => Temp_MY_DOC_ACCOUNT_NAME; set => Temp_MY_DOC_ACCOUNT_NAME = value; }
        bool c89f6d1bceae4541aeb6ac374801dc189 { get => isMUltipleAccount; set => isMUltipleAccount = value; }
        CheckBox c35826aa398bacc355d3bc7b28088292b => chkCreateFolder;
        string c98122c5d140c8831fc812d1da32fac9a => strProductName;
        string messageCaption => strProductName;
        bool c0834c2fbeff0214fca5b0b74e05a6180 { get => blnTrialVersion; set => blnTrialVersion = value; }
        Thread ThreadMainActivities { get => threadConversion; set => threadConversion = value; }
        Thread c69a0b89655f548c709184dade422c32e { get => threadConversion; set => threadConversion = value; }
        Thread c5ac6152a3882b884c607c7ce56d5d374 { get => threadLoadFolders; set => threadLoadFolders = value; }
        SautinSoft.UseOffice c9c5efe90d48e9b7d461fd3d03a233564 { get => useOffice; set => useOffice = value; }
        SautinSoft.PdfVision c6246add36f701a7078b621b0b2bdeb42 { get => pdfVision; set => pdfVision = value; }
        Aspose.Email.Storage.Mbox.MboxrdStorageWriter c201353e942eaaffe207c8ca68849e5c8 { get => mboxWriter; set => mboxWriter = value; }
        LinkedList<StoreDBContainersTable> c87486485b9c596f2fb6c0bb2041fea96 => listStoreDBContainers;
        List<FolderInfoClass> cd7afc438746b997ddf2a544225ed2c51 => ListFolderInfo;
        List<FolderInfoClass> c6fa16acc6c3cf379a549d1112b3dbdf8 => ListFolderInfo;
        List<FolderInfoClass> Folderlist => ListFolderInfo;
        List<string> cde97bf57e7173a668fa869f3f5c12b45 => ListDestinationFolder;
        string cd1b9ed05ef6ce23f12fdb70f2b80ec7a { get => strSourceFileName; set => strSourceFileName = value; }
        int c7f99d13280d3b32f69404e19cd8e12d6 { get => intTotalNumberofMessage; set => intTotalNumberofMessage = value; }
        string cbb99e52fce58fe9cbec99c6dec388f64 { get => strLicenseInfo; set => strLicenseInfo = value; }
        string cc275c0f0e9e05564cc09fd1ab42932f7 { get => strCurrentFolder; set => strCurrentFolder = value; }
        bool c73487255c8e2a63dd5cdde9a9d467fa9 { get => blnSourceSelected; set => blnSourceSelected = value; }
        string PleaseSelecttheSourceDirectory => Constants.PartialMailMigrationSrcFileName;
        static RemoteCertificateValidationCallback RemoteCertValidationCallback { get => certificateValidationCallback; set => certificateValidationCallback = value; }

        bool ConsistentFolderName(ref string strFolderName) => IsValidImapFolderNameCreation(ref strFolderName);
        bool SanitizeFolderName(ref string strFolderName) => IsValidImapFolderNameCreation(ref strFolderName);
        bool c91c0a7e62002f03675442a2fbcd2c3ef(ref string strFolderName) => IsValidImapFolderNameCreation(ref strFolderName);
        void SaveLogFile(string sLine) => WriteLog(sLine);
        void WriteStatusFile(string sLine) => WriteLog(sLine);
        void ProcessLaunch(string sLine) => WriteLog(sLine);
        void c423d9e542f6d3e7f7ff33bcf0b1fa22e(string sLine) => WriteLog(sLine);
        void ClearStatusLabel() => ResetConversionControls();
        void CloseNotify() => ResetConversionControls();
        void cd6ceff0065b4b199393c96d311dd46b2() => ResetConversionControls();
        void FillTreeFromDomainServices(TreeNode MailBoxNode, string szRootFolder, int iRootLevel) => LoadFolders(MailBoxNode, szRootFolder, iRootLevel);
        void UpdateNotesDBInfo(TreeNode MailBoxNode, string szRootFolder, int iRootLevel) => LoadFolders(MailBoxNode, szRootFolder, iRootLevel);
        void FindSubsRecurse(string sDir, TreeNode tn) => recurNotesNis14Tree(sDir, tn);
        void FindSubsRecurseStoreDB(string sDir, TreeNode tn) => recurNotesTree(sDir, tn);
        bool c64a79bd80ae6cb24b1fd0b74a704c0fa() => initialise_License();
        bool c1d0c38b9cc183a9f07d4a68603b8bb33() => initialise_License();
        void StartConverting_EDB_Files() => StartConverting_PST_Files();

        /// <summary>
        /// Replaces the characters that a folder name may not hold with '_'; returns true when the
        /// name was already valid.
        /// </summary>
        private bool IsValidImapFolderNameCreation(ref string strFolderName)
        {
            StringBuilder sbValid = new StringBuilder();
            foreach (char c in strFolderName)
                sbValid.Append(c < ' ' || "\\/:*?\"<>|".IndexOf(c) >= 0 ? '_' : c);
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
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ResetConversionControls));
                return;
            }
            cf3801949919513d88739a9e4f7657a3b.Text = string.Empty;
            progressBar1.Style = ProgressBarStyle.Blocks;
            progressBar1.Value = 0;
            cb6fe854cc5e6deef00c1aee5db7eea15.Enabled = true;
            cf1fb1589982bbfe51ccec7d25cf565c9.Enabled = true;
            btnLoad.Enabled = true;
        }

        /// <summary>Shows a line of progress in the status label; blnBusy runs the progress bar.</summary>
        private void cdfe8cf62b2c34d08a3d2e18dab380efe(string strStatus, bool blnBusy)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string, bool>(cdfe8cf62b2c34d08a3d2e18dab380efe), strStatus, blnBusy);
                return;
            }
            cf3801949919513d88739a9e4f7657a3b.Text = strStatus;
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
            c25ad511ae5af4c7d6483e2a8dd6d65da.Visible = iState == -1;
        }

        private void StoreBodyType(string sBodyType, bool blnStore)
        {
            if (blnStore)
                m_sBodyType = sBodyType;
        }

        /// <summary>Plain grid settings of the folder list; the columns are added by the constructor.</summary>
        private void ConfigureDataGridView(int iMode)
        {
            colSourceFolder.HeaderText = "Source folder";
            colSourceFolder.Width = 250;
            colDestinationFolder.HeaderText = iMode == 1 ? "PST file name" : "Folder name";
            colDestinationFolder.Width = 180;
            colBrowse.HeaderText = "Browse";
            colBrowse.Text = "...";
            colBrowse.UseColumnTextForButtonValue = true;
            dataGridView1.AllowUserToAddRows = true;
            dataGridView1.RowHeadersVisible = false;
        }

        /// <summary>Records the node that the user selected in the tree and its path.</summary>
        private void ProcessSelectedNode()
        {
            selectedTreeNode = treeView1.SelectedNode;
            strCurrentFolder = selectedTreeNode == null ? strSourceDirectory : selectedTreeNode.FullPath;
        }

        /// <summary>Fills the custom folder's node (LoadFolderTree) and shows the tree under RootTreeNode.</summary>
        private void LoadSubDir()
        {
            RootTreeNode.Tag = Environment.MachineName;
            TreeNode objTopMailFolderNode = RootTreeNode.Nodes[0];
            objTopMailFolderNode.Nodes.Clear();
            treeView1.Nodes.Clear();
            treeView1.Nodes.Add(RootTreeNode);
            FindSubsRecurse(txtCustomPath.Text, objTopMailFolderNode);
            RootTreeNode.ExpandAll();
        }

        private static bool CheckInternetConnection()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        private static void ValidateServicePointsProtocols()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return certificate != null && sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>A message box that stays above every other window.</summary>
        public static class TopMostMessageBox
        {
            public static DialogResult Show(string message, string title)
            {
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
