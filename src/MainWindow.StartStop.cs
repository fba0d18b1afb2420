/*
 * Handles the wizard's start, stop and help buttons, builds the folder tree and collects the
 * folders the user checked. The start handler resets the export options, points the source path at
 * a local data folder if one exists and installs a certificate validation callback before any
 * connection is made. The stop handler suspends the conversion thread while the user confirms,
 * then sets Is_Stop_Conversion and resumes the thread so it can end its own run.
 * GetSelectedFolders walks the checked tree and fills three index-aligned lists: returned source
 * paths, CustomFolderTree paths and the matching nodes in UpdateData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MailBee.ImapMail;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters;
using System.Security;
using System.Security.AccessControl;
using Microsoft.Win32;
using Aspose;
using Aspose.Email;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32.SafeHandles;
using System.Data.SQLite;
using System.Security.Permissions;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        private void btnStop_Click(object sender, EventArgs e)
        {
            // With a conversion thread present, the confirmation is about stopping that thread.
            // Without one, confirming instead steps the operation mode back by one.
            if (threadConversion != null)
            {
                // Suspending keeps the worker from going on while the question is open.
                if (threadConversion != null)
                    if (threadConversion.IsAlive == true)
                        threadConversion.Suspend();
                string messageBoxText = "Are you sure, you would like to abort the current process?";
                string caption = strProductName;
                MessageBoxButtons button = MessageBoxButtons.YesNo;
                DialogResult dResult;

                DialogResult result = MessageBox.Show(
                messageBoxText,
                caption,
                button,
                MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                    Is_Stop_Conversion = true;
                // This resumes the worker once the box is closed. After Yes the stop flag set above
                // ends its run; after No it goes on. The IsAlive check skips the call if the thread
                // has already finished.
                if (threadConversion != null)
                    if (threadConversion.IsAlive == true)
                        threadConversion.Resume();
            }
            else
            {
                string messageBoxText = "Are you sure, you would like to abort the current process?";
                string caption = strProductName;
                MessageBoxButtons button = MessageBoxButtons.YesNo;
                DialogResult dResult;
                dResult = MessageBox.Show(
                                       messageBoxText,
                                       caption,
                                       button,
                                       MessageBoxIcon.Question);

                if (dResult == DialogResult.Yes)
                {
                    // The decremented intFileType is passed straight to
                    // cmbOperationMode_SelectedIndexChanged, so a Yes moves the wizard back one
                    // mode.
                    intFileType--;
                    cmbOperationMode_SelectedIndexChanged(intFileType);
                }
            }
        }

        private void helptoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // blnWinOS64Bit picks which of the two help file paths is opened.
            if (blnWinOS64Bit == true)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(HelpFileX64Path));
            }
            else
            {
                System.Diagnostics.Process OpenHelp = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(HelpFilePath));
            }
        }

        /// <summary>
        /// Builds a root node named after this machine, with one child for the custom path whose
        /// Tag holds that path.
        /// </summary>
        private void LoadFolderTree()
        {
            RootTreeNode = new TreeNode(Environment.MachineName, 0, 0);
            TreeNode objTopMailFolderNode;
            objTopMailFolderNode = new TreeNode(txtCustomPath.Text, 2, 2);
            objTopMailFolderNode.Tag = txtCustomPath.Text;
            objTopMailFolderNode.Text = txtCustomPath.Text;
            // The placeholder child makes the node show as expandable before its real subfolders
            // are known.
            objTopMailFolderNode.Nodes.Add("Please Wait....Scanning...");
            RootTreeNode.Nodes.Add(objTopMailFolderNode);
            // Invoke runs LoadSubDir on the thread that owns the form's handle and blocks until it
            // returns.
            object objData = this.Invoke(new MethodInvoker(LoadSubDir));
        }

        /// <summary>
        /// Recursive walk over every node, checked or not. Each checked node whose FullPath is not
        /// an existing directory adds one entry to the returned list, to CustomFolderTree and to
        /// UpdateData. Because child results are appended after the parent's entries, the three
        /// lists stay aligned by index.
        /// </summary>
        private List<string> GetSelectedFolders(TreeNodeCollection objMailFolderNode, ref List<TreeNode> UpdateData, ref List<string> CustomFolderTree)
        {
            List<string> strPath = new List<string>();
            if (objMailFolderNode != null)
            {
                foreach (TreeNode Node in objMailFolderNode)
                {
                    if (Node.Checked == true)
                    {
                        string path = string.Empty;
                        List<string> list = new List<string>();
                        try
                        {
                            list.Clear();
                            // The path is built from Tag values, not node text. The node's Tag is
                            // collected first and each ancestor's Tag after it, so the list runs
                            // from leaf to root.
                            list.Add(Node.Tag.ToString());
                            TreeNode parent = Node.Parent;
                            while (parent != null)
                            {
                                list.Add(parent.Tag.ToString());
                                parent = parent.Parent;
                            }
                            path = "";
                            // Reading the list backwards joins root to leaf. For example,
                            // ["Inbox", "D:\Mail"] becomes "D:\Mail\Inbox". Any "MachineName\"
                            // prefix from the root node is removed as it builds.
                            for (int idx = list.Count - 1; idx >= 0; idx--)
                            {
                                string listItem = list[idx];
                                path += listItem;
                                if (idx != 0) path += @"\";
                                string RemoteMachineName = Environment.MachineName + @"\";
                                path = path.Replace(RemoteMachineName, "");
                            }
                        }
                        catch
                        {
                            // Ignore errors
                        }
                        try
                        {
                            // This retry runs only in custom path mode, when new_import is false,
                            // FullPath has no "Folders" and the first path does not exist. It
                            // rebuilds the path, inserting a "Folders" level wherever one exists
                            // on disk. If D:\Mail\Folders exists, the example becomes
                            // "D:\Mail\Folders\Inbox".
                            if ((blnCustomPath == true) && (new_import == false) && (Node.FullPath.IndexOf("Folders", 0, StringComparison.OrdinalIgnoreCase) == -1) &&
                                (Directory.Exists(path) == false))
                            {
                                path = string.Empty;
                                for (int idx = list.Count - 1; idx >= 0; idx--)
                                {
                                    string listItem = list[idx];
                                    path += listItem;
                                    if (((blnCustomPath == true) && (new_import == false)) && (Node.FullPath.IndexOf("Folders", 0, StringComparison.OrdinalIgnoreCase) == -1))
                                    {
                                        string strTemp = path + @"\Folders";
                                        if (Directory.Exists(strTemp))
                                        {
                                            path += @"\Folders";
                                        }
                                    }
                                    if (idx != 0) path += @"\";
                                    string RemoteMachineName = Environment.MachineName + @"\";
                                    path = path.Replace(RemoteMachineName, "");
                                }
                            }
                        }
                        catch
                        {
                            // Ignore errors
                        }
                        // attr stays zero unless FullPath is an existing directory. So a node is
                        // added only when its FullPath is not a directory on disk.
                        FileAttributes attr = (FileAttributes)0;
                        if (Directory.Exists(Node.FullPath))
                            attr = File.GetAttributes(Node.FullPath);
                        if ((attr & FileAttributes.Directory) != FileAttributes.Directory)
                        {
                            // Check if it folder
                            string RemoteMachineName = Environment.MachineName + @"\";

                            // Test2 is based on FullPath, the node texts joined by the tree's path
                            // separator, with the machine name prefix removed. Test1 is the
                            // Tag-based path built above.
                            string Test2 = Node.FullPath.Replace(RemoteMachineName, "");
                            string Test1 = path;
                            // In custom path mode with new_import false, a "Folders" path gets
                            // "\cur" appended in both lists.
                            if ((blnCustomPath == true) && (Test2.IndexOf("Folders", 0, StringComparison.OrdinalIgnoreCase) != -1) && (new_import == false))
                            {
                                strPath.Add(Test2 + @"\cur");
                                CustomFolderTree.Add(Test1 + @"\cur");
                            }
                            else
                            {
                                strPath.Add(Test2);
                                CustomFolderTree.Add(path);
                            }
                            UpdateData.Add(Node);
                        }
                    }
                    // Recursion into the children happens whether or not this node was checked, so
                    // checked descendants of unchecked nodes are still found.
                    strPath.AddRange(GetSelectedFolders(Node.Nodes, ref UpdateData, ref CustomFolderTree));
                }
            }
            return strPath;
        }

        /// <summary>
        /// Frees the designer's components when disposing, then lets the base Form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void lblCustomPath_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The new callback accepts a certificate only when there are no policy errors and
        /// ValidateRemoteCertificate also returns true. It is created once and kept in a static
        /// field.
        /// </summary>
        public static void BypassCertificateError()
        {
            RemoteCertificateValidationCallback currentCallback = ServicePointManager.ServerCertificateValidationCallback;
            if (certificateValidationCallback == null)
            {
                certificateValidationCallback = new RemoteCertificateValidationCallback(
                    (sender, certificate, chain, sslPolicyErrors) =>
                        sslPolicyErrors == SslPolicyErrors.None &&
                        ValidateRemoteCertificate(sender, certificate, chain, sslPolicyErrors));
            }
            // For a delegate that returns a value, a combined invocation list returns the result
            // of the last delegate, so the appended callback decides. Each call appends it again
            // to whatever is installed.
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(currentCallback, certificateValidationCallback);
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            bool blnConnected = CheckInternetConnection();
            ValidateServicePointsProtocols();
            // The protocol and certificate settings are applied before any connection, on every
            // click of Start.
            BypassCertificateError();
            if (blnWinOS64Bit == true)
            {
                lblCustomPath.Text = "Select Incredimail XChange Storage folder below";
                linkLabel1.Text = "eg: C:\\Users\\user\\AppData\\Roaming\\IncrediMail\\Data\\profiles\\d6776e5be3b74682b95b1846cf5cc90b\\Identities\\8A6A9353-1EB1-40BA-AE88-24312448717E\\Account1\\Identities\\7187DAB6-95F7-4C7B-B4C1-777043B27959\\Stores";
            }
            try
            {
                // Options are reset first, so a missing data folder leaves export disabled and the
                // alternate option selected.
                chkDefaultPath.Checked = false;
                rbtnExport.Checked = true;
                rbtnExportDernpath.Checked = false;
                rbtnExportDernpath.Enabled = true;
                string strDefaultPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                strDefaultPath += "\\DBackupapp";
                // Check if it default location

                if (System.IO.Directory.Exists(strDefaultPath))
                {
                    // The search is recursive. Any .IMDB file under the folder ticks
                    // chkDefaultPath, but the folder is used as the source either way.
                    string[] files = System.IO.Directory.GetFiles(strDefaultPath, "*.IMDB", SearchOption.AllDirectories);
                    if (files.Length > 0)
                    {
                        chkDefaultPath.Checked = true;
                    }
                    txtPSTPath.Text = strDefaultPath;
                    rbtnExport.Enabled = true;
                    ListFolderInfo.Clear();
                    txtCustomPath.Text = txtPSTPath.Text;
                    // new_import false turns on the "Folders" and "\cur" handling in
                    // GetSelectedFolders.
                    new_import = false;
                    strSourceDirectory = txtPSTPath.Text;
                }
                else
                {
                    // Without the default folder, only the alternate export option and the Start
                    // and Load buttons are left usable.
                    rbtnExport.Checked = false;
                    rbtnExportDernpath.Checked = true;
                    rbtnExport.Enabled = false;
                    btnStart.Enabled = true;
                    btnLoad.Enabled = true;
                }
            }
            catch
            {
                // Ignore errors
            }
        }
    }
}
