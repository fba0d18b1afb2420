/*
 * Builds the source tree in the form and handles the option and navigation events around it.
 * FillTree runs from bgwFillTree_DoWork, so every node is added through treeView1.Invoke with
 * AddCheckedNode, and the node just added is read back from tnLastAddedNode. The tree's content
 * comes either from recursing the path in txtPSTPath or from the files chosen in openFileDialog1,
 * depending on blnSourceSelected, which BrowseButton_OnClick sets. ExpandNodes then moves itself
 * onto the UI thread to sort, select and expand the tree. Most steps swallow their exceptions in
 * empty catch blocks, so a failure ends that step without any message.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Storage = Aspose.Email.Storage.Pst;

namespace PSTConverterWizard
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Fills treeView1 with a machine-name root, a source-directory child, and then either a
		/// recursive scan or one node per selected file, and finishes with ExpandNodes.
		/// ListFolderInfo is cleared first, so AddNode calls made during the scan start from an
		/// empty list.
		/// </summary>
		public void FillTree()
		{
			// Gives a fresh, empty PAB folder under the temp path: an existing one is deleted with
			// its contents and then created again. If this fails, the catch lets the tree fill go
			// on anyway.
			try
			{
				bool bExists = Directory.Exists(Path.GetTempPath() + @"PAB");
				if (!bExists)
				{
					DirectoryInfo di = Directory.CreateDirectory(Path.GetTempPath() + @"PAB");
				}
				else
				{
					Directory.Delete(Path.GetTempPath() + @"PAB", true);
					DirectoryInfo di = Directory.CreateDirectory(Path.GetTempPath() + @"PAB");
				}
			}
			catch
			{
			}
			try
			{
				ListFolderInfo.Clear();
				// When false, the path typed in txtPSTPath is scanned. When true,
				// BrowseButton_OnClick has run and the dialog's file list is used instead.
				if (blnSourceSelected == false)
				{
					// Invoke runs AddCheckedNode on the UI thread. The next line reads
					// tnLastAddedNode as the node just added, so the two lines
					// must stay in this order.
					this.treeView1.Invoke(new Add(AddCheckedNode), null, System.Environment.MachineName, 21, 21);
					this.tnLastAddedNode.Tag = System.Environment.MachineName;
					TreeNode tnTopNode;
					tnTopNode = this.tnLastAddedNode;
					this.treeView1.Invoke(new Add(AddCheckedNode), tnTopNode, this.strSourceDirectory, 0, 0);
					this.tnLastAddedNode.Tag = this.strSourceDirectory;
					tnTopNode = this.tnLastAddedNode;
					// The store-database scan first clears the content, index and container lists
					// that it fills again. The plain scan leaves them as they are.
					if (isMUltipleAccount == true)
					{
						ListContentFiles.Clear();
						ListEmailIndexes.Clear();
						listStoreDBContainers.Clear();
						this.FindSubsRecurseStoreDB(this.txtPSTPath.Text, tnTopNode);
					}
					else
					{
						this.FindSubsRecurse(this.txtPSTPath.Text, tnTopNode);
					}
					this.ExpandNodes();
				}
				else
				{
					string strName = string.Empty;
					string[] arrFileNames = this.openFileDialog1.FileNames;
					int iFilesCount = arrFileNames.Length;
					// An empty selection adds no nodes and skips ExpandNodes.
					if (arrFileNames.Length > 0)
					{
						string strSourceFolder = string.Empty;
						// Takes the folder of the first selected file. For example,
						// "C:\data\a.pst" has its last separator at index 7, so strSourceDirectory
						// becomes "C:\data" and strSourceFolder becomes "C:\data\". With no
						// separator nothing is added, but the lines after the if still run.
						int iLastSlashIndex = arrFileNames[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (iLastSlashIndex != -1)
						{
							strSourceFolder = arrFileNames[0].ToString().Substring(0, iLastSlashIndex + 1);
							this.strSourceDirectory = arrFileNames[0].ToString().Substring(0, iLastSlashIndex);
							this.treeView1.Invoke(new Add(AddCheckedNode), null, System.Environment.MachineName, 21, 21);
							this.tnLastAddedNode.Tag = System.Environment.MachineName;
							TreeNode tnTopNode;
							tnTopNode = this.tnLastAddedNode;
							this.treeView1.Invoke(new Add(AddCheckedNode), tnTopNode, this.strSourceDirectory, 0, 0);
							this.tnLastAddedNode.Tag = this.strSourceDirectory;
							tnTopNode = this.tnLastAddedNode;
							TreeNode tnChildNode;
							// Every file is placed under the first file's folder node. If a name
							// holds no separator, strChildName stays empty.
							for (int l = 0; l < iFilesCount; l++)
							{
								string fileName = arrFileNames[l];
								string strChildName = string.Empty;
								int lastSlash = fileName.ToString().LastIndexOf(Path.DirectorySeparatorChar);
								if (lastSlash != -1)
								{
									strChildName = fileName.ToString().Substring(lastSlash + 1);
								}
								// The length test keeps the 5-character Substring in range. For
								// example, "mail.box.lock" becomes "mail.box" so the name checks
								// below can match. Only the trailing ".lock" is cut.
								if (strChildName.Length > 5)
								{
									string strExtention = strChildName.Substring(strChildName.Length - 5, 5);
									if (strExtention == ".lock")
										strChildName = strChildName.Substring(0, strChildName.Length - 5);
								}
								// Names are matched ignoring case. Each match clears the three
								// store lists, so only the last matching file's data is kept in
								// them.
								if (string.Compare(strChildName, "priv1.stm", true) == 0 || string.Compare(strChildName, "priv.edb", true) == 0 || string.Compare(strChildName, "mail.box", true) == 0)
								{
									ListContentFiles.Clear();
									ListEmailIndexes.Clear();
									listStoreDBContainers.Clear();
									StreamWriter swStore = null;
									string strStoreDB = string.Empty;
									// priv1.stm passes 2 and priv.edb passes 1, both to ConnectDB
									// and to FillTreeFromDomainServices. The two calls must get
									// the same value.
									if (string.Compare(strChildName, "priv1.stm", true) == 0)
									{
										isMUltipleAccount = true;
										strStoreDB = fileName;
										bool bRes = this.ConnectDB(strStoreDB, ref swStore, "", false, strStoreDB, 2);
										this.FillTreeFromDomainServices(tnTopNode, "", 2);
									}
									else if (string.Compare(strChildName, "priv.edb", true) == 0)
									{
										isMUltipleAccount = true;
										strStoreDB = fileName;
										this.ConnectDB(strStoreDB, ref swStore, "", false, strStoreDB, 1);
										this.FillTreeFromDomainServices(tnTopNode, "", 1);
									}
									else if (string.Compare(strChildName, "mail.box", true) == 0)
									{
										// mail.box only gets a node with image 3. Unlike the other
										// two names, it does not connect to a database here.
										isMUltipleAccount = true;
										strStoreDB = fileName;
										this.treeView1.Invoke(new Add(AddCheckedNode), tnTopNode, strChildName, 3, 3);
										this.tnLastAddedNode.Tag = strChildName;
										tnChildNode = this.tnLastAddedNode;
									}
								}
								else
								{
									// Every other file, .pst and .ost files too, gets a plain node
									// with image indexes 19 and 20.
									this.treeView1.Invoke(new Add(AddCheckedNode), tnTopNode, strChildName, 19, 20);
									this.tnLastAddedNode.Tag = strChildName;
									tnChildNode = this.tnLastAddedNode;
								}
							}
						}
						// FileName is reset to the first file, and that path becomes
						// strCurrentFolder until ExpandNodes overwrites it with
						// the first node's path.
						this.openFileDialog1.FileName = arrFileNames[0];
						this.strCurrentFolder = this.openFileDialog1.FileName;
						this.ExpandNodes();
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// Adds a node with key ParentFolder and text value, picks its image by the first rule that
		/// matches, and records the folder in ListFolderInfo. An empty value adds nothing. The
		/// order of the tests decides the image: "Inbox Contacts" gets 4, because contacts is
		/// tested before inbox.
		/// </summary>
		public void AddNode(String ParentFolder, System.Windows.Forms.TreeNodeCollection nodes,
			string value, Storage.FolderInfo folderInfo)
		{
			try
			{
				if (value.Length > 0)
				{
					TreeNode tn = nodes.Add(ParentFolder, value);
					// IndexOf must return 0, so the container class has to begin with
					// "ipf.appointment", in any case.
					if (value.ToLower().Trim().Contains("exchange top of information store") || !(folderInfo.ContainerClass.IndexOf("ipf.appointment", 0, StringComparison.OrdinalIgnoreCase) != 0))
					{
						nodes[nodes.Count - 1].ImageIndex = 3;
					}
					else if (value.ToLower().Trim().Contains("contacts"))
					{
						nodes[nodes.Count - 1].ImageIndex = 4;
					}
					else if (value.ToLower().Trim().Contains("drafts"))
					{
						nodes[nodes.Count - 1].ImageIndex = 5;
					}
					else if (value.ToLower().Trim().Contains("deleted items"))
					{
						nodes[nodes.Count - 1].ImageIndex = 8;
					}
					else if (value.ToLower().Trim().Contains("inbox") || folderInfo.ContainerClass == "IPF.Note")
					{
						nodes[nodes.Count - 1].ImageIndex = 2;
					}
					else if (value.ToLower().Trim().Contains("journal"))
					{
						nodes[nodes.Count - 1].ImageIndex = 14;
					}
					else if (value.ToLower().Trim().Contains("notes"))
					{
						nodes[nodes.Count - 1].ImageIndex = 17;
					}
					else if (value.ToLower().Trim().Contains("outbox"))
					{
						nodes[nodes.Count - 1].ImageIndex = 18;
					}
					else if (value.ToLower().Trim().Contains("sent items"))
					{
						nodes[nodes.Count - 1].ImageIndex = 9;
					}
					else if (value.ToLower().Trim().Contains("tasks"))
					{
						nodes[nodes.Count - 1].ImageIndex = 13;
					}
					else if (value.ToLower().Trim().Contains("calendar"))
					{
						nodes[nodes.Count - 1].ImageIndex = 6;
					}
					// If folderInfo is null, the tests above or this record throw after the node
					// is already in the tree. The catch then leaves the node without a
					// ListFolderInfo entry.
					FolderInfoClass fic = new FolderInfoClass();
					fic.FolderName = value;
					fic.Parent = folderInfo.RetrieveFullPath();
					ListFolderInfo.Add(fic);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Called from the worker thread, it calls itself again through Invoke, and the UI-thread
		/// call does the work. It hides the scanning indicators and clears blnStopScan on every
		/// fill.
		/// </summary>
		private void ExpandNodes()
		{
			try
			{
				if (this.treeView1.InvokeRequired == false)
				{
					this.lblScanning.Visible = false;
					this.blnStopScan = false;
					this.prgScanning.Visible = false;
					// Sorting comes first, so Nodes[0] is the first root in sorted order when it
					// is selected below.
					this.treeView1.Sort();
					if (this.treeView1.Nodes.Count > 0)
					{
						this.strCurrentFolder = this.treeView1.Nodes[0].FullPath;
						this.treeView1.SelectedNode = this.treeView1.Nodes[0];
						this.treeView1.Focus();
						// With several accounts, only the root and its first child are expanded.
						// If there is no child, FirstNode is null and the inner catch ignores it.
						if (isMUltipleAccount == true)
						{
							try
							{
								this.treeView1.SelectedNode.Expand();
								TreeNode treeNode = this.treeView1.SelectedNode.FirstNode;
								treeNode.Expand();
							}
							catch
							{
							}
						}
						else
						{
							this.treeView1.ExpandAll();
						}
					}
					else
					{
						// An empty tree falls back to the source directory as the current folder.
						this.strCurrentFolder = this.strSourceDirectory;
						this.treeView1.ExpandAll();
						this.treeView1.Focus();
					}
				}
				else
				{
					this.Invoke(new ExpandNodesCallback(ExpandNodes), new object[0]);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Runs on the BackgroundWorker thread, which is why FillTree and ExpandNodes marshal their
		/// UI work.
		/// </summary>
		private void bgwFillTree_DoWork(object Sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				this.FillTree();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Sets blnSourceSelected and txtPSTPath for the next FillTree. The PST/OST check box is
		/// only ever checked here, never cleared, and only the first file's extension (lowercased)
		/// is tested.
		/// </summary>
		private void BrowseButton_OnClick(object Sender, System.EventArgs e)
		{
			try
			{
				this.ListFolderInfo.Clear();
				DialogResult dr = this.openFileDialog1.ShowDialog();
				if (dr != DialogResult.Cancel)
				{
					this.blnSourceSelected = true;
					string[] arrfilenames = this.openFileDialog1.FileNames;
					int iFilesCount = arrfilenames.Length;
					if (iFilesCount > 0)
					{
						int Lastslash = arrfilenames[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (Lastslash != -1)
						{
							if (arrfilenames[0].ToString().ToLower().EndsWith(".pst") || arrfilenames[0].ToString().ToLower().EndsWith(".ost"))
							{
								this.chkPstOstFiles.Checked = true;
							}
							string strFolder = arrfilenames[0].Substring(0, Lastslash);
							this.txtPSTPath.Text = strFolder;
						}
					}
				}
			}
			catch
			{
				// A failure here only hides the progress bar.
				this.prgScanning.Visible = false;
			}
		}
		private void CmdConvertExit_OnClick(object Sender, System.EventArgs e)
		{
			// Answering Yes sets blnStopScan to true. ExpandNodes resets it
			// to false on every tree fill.
			string strMsg = "Broken folders detected. We will try to retrieve the original name. Do you want to turn off this feature?";
			MessageBoxButtons btn = MessageBoxButtons.YesNo;
			DialogResult result;
			result = MessageBox.Show(strMsg, this.strProductName, btn, MessageBoxIcon.Question);
			if (result == DialogResult.Yes)
				blnStopScan = true;
			else
				blnStopScan = false;
		}
		private void cbPSTFilesizeSelect_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			this.intPSTFileSizeIndex = this.cmbPSTFileSize.SelectedIndex;
		}
		/// <summary>
		/// The file-size combo is usable only while splitting is checked.
		/// cbConvertOnlyNewer_CheckedChanged follows the same pattern.
		/// </summary>
		private void cbSplitPST_CheckedChanged(object Sender, System.EventArgs e)
		{
			if (chkSplitPST.Checked == true)
			{
				this.cmbPSTFileSize.Enabled = true;
			}
			else
			{
				this.cmbPSTFileSize.Enabled = false;
			}
		}
		private void AttachSize_CheckedChanged(object Sender, System.EventArgs e)
		{
		}
		private void lnkHelp_LinkClicked(object Sender, System.EventArgs e)
		{
			// The relative help file name is resolved against the current working directory and
			// opened by the shell's associated program.
			System.Diagnostics.Process.Start("PSTConverterWizard_Help.chm");
		}
		private void CmdConvertExit_OnClick1(object Sender, System.EventArgs e)
		{
		}
		private void cmbConvertOnlyNewer_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			this.intConvertOnlyNewerIndex = this.cmbConvertOnlyNewer.SelectedIndex;
		}
		private void cbConvertOnlyNewer_CheckedChanged(object Sender, System.EventArgs e)
		{
			if (chkConvertOnlyNewer.Checked == true)
			{
				this.cmbConvertOnlyNewer.Enabled = true;
			}
			else
			{
				this.cmbConvertOnlyNewer.Enabled = false;
			}
		}
		private void cbCretePublicFolders_CheckedChanged(object Sender, System.EventArgs e)
		{
		}
		private void cbUseCommercialExchangeLicense_CheckedChanged(object Sender, System.EventArgs e)
		{
		}
		private void btnOptions_Click(object Sender, System.EventArgs e)
		{
		}
		private void llFeedback_LinkClicked(object Sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Storing the row index in the menu's Tag lets the menu's handlers know which row was
		/// clicked. Header clicks (row -1) and other columns are ignored.
		/// </summary>
		private void dgPstFileList_CellContentClick(object Sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex == 2)
			{
				contextMenuStrip2.Tag = e.RowIndex;
				contextMenuStrip2.Show(System.Windows.Forms.Cursor.Position);
			}
		}
		/// <summary>
		/// Builds ListDestinationFolder from column 1 of every grid row, then starts the conversion
		/// that matches intOperationMode.
		/// </summary>
		private void btn_ContentList_Click(object Sender, System.EventArgs e)
		{
			bool bNoValidFolder = true;
			this.ListDestinationFolder.Clear();
			foreach (DataGridViewRow dr in this.dataGridView1.Rows)
			{
				try
				{
					// A row whose cell value is null throws here and is skipped without adding
					// anything.
					string strFileName = dr.Cells[1].Value.ToString();
					try
					{
						// The search for ".SDC" is case-sensitive. For example, "X.SDC\Mail.PST"
						// finds it at 1, Remove(0, 2) leaves "SDC\Mail.PST", and the replace gives
						// "SDC\Mail".
						int lastSlash = strFileName.IndexOf(".SDC", 0);
						if (lastSlash != -1)
						{
							strFileName = strFileName.Remove(0, lastSlash + 1);
							strFileName = strFileName.Replace(".PST", "");
							strFileName = strFileName.Replace(".pst", "");
						}
					}
					catch
					{
					}
					ListDestinationFolder.Add(strFileName);
					// Rows that read "(see above)" are still added to the list but do not count as
					// a valid folder. If every row is like that or was skipped, the warning is
					// shown.
					if (strFileName != "(see above)")
					{
						bNoValidFolder = false;
					}
				}
				catch
				{
				}
			}
			if (bNoValidFolder == true)
			{
				string strMsg = "No valid folder name found! Please use the 'Select Folders' button";
				MessageBoxButtons btn = MessageBoxButtons.OK;
				DialogResult result;
				result = MessageBox.Show(strMsg, this.strProductName, btn, MessageBoxIcon.Exclamation);
			}
			else
			{
				this.pnlFolderList.Enabled = false;
				this.tabControlMain.SelectedIndex = 0;
				// Values other than 25, 26 and 27 disable the panel and switch tabs, but start no
				// conversion.
				if (intOperationMode == 25)
				{
					this.StartConverting_PST_Files();
				}
				else if (intOperationMode == 26 || intOperationMode == 27)
				{
					this.StartConverting_EDB_Files();
				}
			}
		}
		/// <summary>
		/// Switches to the first tab and puts it in folder-list mode: the output controls and the
		/// convert button are hidden, and the folder list and its hints are shown.
		/// </summary>
		private void folderDiagnosticsToolStripMenuItem_Click(object Sender, System.EventArgs e)
		{
			this.tabControlMain.SelectedIndex = 0;
			this.lblOutputFolder.Visible = false;
			this.lblOutputFolderNote.Visible = false;
			this.lblOutputFolderNote.Text = "";
			this.strOutputFolderNote = "";
			btnConvert.Enabled = false;
			btnConvert.Visible = false;
			this.pnlOutputOptions.Visible = false;
			this.lblOutputOptions.Visible = false;
			this.txtBrowseDestinationDirectory.Visible = false;
			this.lblDefaultOutputFolder.Visible = false;
			this.grpFolderList.Visible = true;
			this.lblFolderListHint.Visible = true;
			this.lblMailboxesHint.Visible = true;
			this.lblPSTOutputHint.Visible = true;
			lblFolderListHint.Enabled = true;
			lblPSTOutputHint.Enabled = true;
			lblSourceColumnHint.Enabled = true;
			lblNameColumnHint.Enabled = true;
			btnBuild.Text = "Build PST Files";
		}
		private void MainTab_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			// The tab is recognised by its trimmed caption. Any other tab leaves btnBuild's text
			// unchanged.
			string strTabName = this.tabControlMain.SelectedTab.Text.Trim();
			if (strTabName == "FolderDiagnosticsPage")
			{
				this.btnBuild.Text = "Build Folder Structure";
				// On the diagnostics tab the button says "Build PST Files" only for values 25 to
				// 27 with chkAllSourceFolders checked.
				if (intOperationMode == 25 || intOperationMode == 26 || intOperationMode == 27)
				{
					if (chkAllSourceFolders.Checked)
					{
						btnBuild.Text = "Build PST Files";
					}
				}
			}
		}
		private void cmbConvertOnlyNewer_SelectedIndexChanged1(object Sender, System.EventArgs e)
		{
			this.intConvertOnlyNewerIndex = this.cmbConvertOnlyNewer.SelectedIndex;
		}
		/// <summary>
		/// Unlike MainTab_SelectedIndexChanged, this sets the caption from the check box alone,
		/// whatever intOperationMode is.
		/// </summary>
		private void cbAllSourceFolders_CheckedChanged(object Sender, System.EventArgs e)
		{
			if (this.chkAllSourceFolders.Checked)
			{
				this.btnBuild.Text = "Build PST Files";
			}
			else
			{
				this.btnBuild.Text = "Build Folder Structure";
			}
		}
		/// <summary>
		/// Stops threadLoadFolders and waits one second before loading the new selection. The wait
		/// blocks the UI thread that raises this event. If Abort throws, the catch skips the wait
		/// too.
		/// </summary>
		private void tv_AfterSelect(object Sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				threadLoadFolders.Abort();
				Thread.Sleep(1000);
			}
			catch
			{
			}
			try
			{
				ProcessSelectedNode();
			}
			catch
			{
			}
		}
	}
}
