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
		/// Rebuilds the source tree from the folder path, or from the picked file list once files
		/// have been chosen. It runs on the background worker, so every tree change goes through
		/// Invoke. All errors are swallowed, so a failure leaves the tree partly filled.
		/// </summary>
		public void FillTree()
		{
			try
			{
				bool bExists = Directory.Exists(Path.GetTempPath() + @"PAB");
				if (bExists == !true)
				{
					DirectoryInfo di = Directory.CreateDirectory(Path.GetTempPath() + @"PAB");
				}
				else
				{
					// Deleting and recreating the PAB temp folder means each fill starts with an
					// empty folder. Errors here are ignored so tree filling still runs.
					Directory.Delete(Path.GetTempPath() + @"PAB", true);
					DirectoryInfo di = Directory.CreateDirectory(Path.GetTempPath() + @"PAB");
				}
			}
			catch
			{
			}
			try
			{
				c6fa16acc6c3cf379a549d1112b3dbdf8.Clear();
				if (c73487255c8e2a63dd5cdde9a9d467fa9 == false)
				{
					// Invoke runs Add1 on the UI thread. The next line reads
					// c2658ab1b711d9bfa9fed350a9ec6b363 as the node just added, so the two lines
					// must stay in this order.
					this.ca26d43946af25f356cacd3ff99708b18.Invoke(new Add(Add1), null, System.Environment.MachineName, 21, 21);
					this.c2658ab1b711d9bfa9fed350a9ec6b363.Tag = System.Environment.MachineName;
					TreeNode tnTopNode;
					tnTopNode = this.c2658ab1b711d9bfa9fed350a9ec6b363;
					this.ca26d43946af25f356cacd3ff99708b18.Invoke(new Add(Add1), tnTopNode, this.strSourceDirectory, 0, 0);
					this.c2658ab1b711d9bfa9fed350a9ec6b363.Tag = this.strSourceDirectory;
					tnTopNode = this.c2658ab1b711d9bfa9fed350a9ec6b363;
					if (c89f6d1bceae4541aeb6ac374801dc189 == true)
					{
						cb83a2e8f5d5776a159e643946ce5fd52.Clear();
						c938140f03ef5b9bda2c50cde2f785855.Clear();
						c87486485b9c596f2fb6c0bb2041fea96.Clear();
						// These three lists are cleared before a store-database walk so entries
						// from an earlier walk are not mixed in.
						this.FindSubsRecurseStoreDB(this.c7840e6b1630a3024a289f080cb3e88dc.Text, tnTopNode);
					}
					else
					{
						this.FindSubsRecurse(this.c7840e6b1630a3024a289f080cb3e88dc.Text, tnTopNode);
					}
					this.ExpandNodes();
				}
				else
				{
					string strName = string.Empty;
					string[] arrFileNames = this.caf873631f29c00ceef4b72d07feec036.FileNames;
					int iFilesCount = arrFileNames.Length;
					if (arrFileNames.Length > 0)
					{
						string strSourceFolder = string.Empty;
						// The source folder comes from the first picked file only. Every file is
						// hung under that one folder node.
						int iLastSlashIndex = arrFileNames[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (iLastSlashIndex != -1)
						{
							strSourceFolder = arrFileNames[0].ToString().Substring(0, iLastSlashIndex + 1);
							this.strSourceDirectory = arrFileNames[0].ToString().Substring(0, iLastSlashIndex);
							this.ca26d43946af25f356cacd3ff99708b18.Invoke(new Add(Add1), null, System.Environment.MachineName, 21, 21);
							this.c2658ab1b711d9bfa9fed350a9ec6b363.Tag = System.Environment.MachineName;
							TreeNode tnTopNode;
							tnTopNode = this.c2658ab1b711d9bfa9fed350a9ec6b363;
							this.ca26d43946af25f356cacd3ff99708b18.Invoke(new Add(Add1), tnTopNode, this.strSourceDirectory, 0, 0);
							this.c2658ab1b711d9bfa9fed350a9ec6b363.Tag = this.strSourceDirectory;
							tnTopNode = this.c2658ab1b711d9bfa9fed350a9ec6b363;
							TreeNode tnChildNode;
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
								if (string.Compare(strChildName, "priv1.stm", true) == 0 || string.Compare(strChildName, "priv.edb", true) == 0 || string.Compare(strChildName, "mail.box", true) == 0)
								{
									// The lists are reset for each store file, so only the last
									// store's entries remain after the loop.
									cb83a2e8f5d5776a159e643946ce5fd52.Clear();
									c938140f03ef5b9bda2c50cde2f785855.Clear();
									c87486485b9c596f2fb6c0bb2041fea96.Clear();
									StreamWriter swStore = null;
									string strStoreDB = string.Empty;
									if (string.Compare(strChildName, "priv1.stm", true) == 0)
									{
										c89f6d1bceae4541aeb6ac374801dc189 = true;
										strStoreDB = fileName;
										// The last argument picks the store kind: 2 here, 1 for
										// priv.edb. FillTreeFromDomainServices gets the same
										// value, so the two must match.
										bool bRes = this.ConnectDB(strStoreDB, ref swStore, "", false, strStoreDB, 2);
										this.FillTreeFromDomainServices(tnTopNode, "", 2);
									}
									else if (string.Compare(strChildName, "priv.edb", true) == 0)
									{
										c89f6d1bceae4541aeb6ac374801dc189 = true;
										strStoreDB = fileName;
										this.ConnectDB(strStoreDB, ref swStore, "", false, strStoreDB, 1);
										this.FillTreeFromDomainServices(tnTopNode, "", 1);
									}
									else if (string.Compare(strChildName, "mail.box", true) == 0)
									{
										c89f6d1bceae4541aeb6ac374801dc189 = true;
										strStoreDB = fileName;
										this.ca26d43946af25f356cacd3ff99708b18.Invoke(new Add(Add1), tnTopNode, strChildName, 3, 3);
										this.c2658ab1b711d9bfa9fed350a9ec6b363.Tag = strChildName;
										tnChildNode = this.c2658ab1b711d9bfa9fed350a9ec6b363;
									}
								}
								else
								{
									// Every other file, .pst and .ost files too, gets a plain node
									// with image indexes 19 and 20.
									this.ca26d43946af25f356cacd3ff99708b18.Invoke(new Add(Add1), tnTopNode, strChildName, 19, 20);
									this.c2658ab1b711d9bfa9fed350a9ec6b363.Tag = strChildName;
									tnChildNode = this.c2658ab1b711d9bfa9fed350a9ec6b363;
								}
							}
						}
						// FileName is reset to the first file, and that path becomes
						// cc275c0f0e9e05564cc09fd1ab42932f7 until ExpandNodes overwrites it with
						// the first node's path.
						this.caf873631f29c00ceef4b72d07feec036.FileName = arrFileNames[0];
						this.cc275c0f0e9e05564cc09fd1ab42932f7 = this.caf873631f29c00ceef4b72d07feec036.FileName;
						this.ExpandNodes();
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// Adds a folder node and picks its icon. The checks run in order and the first match wins.
		/// For example, "Inbox Notes" gets icon 2, not 17, because "inbox" is tested first. If
		/// there is no match, the icon stays at the default.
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
					// The folder is recorded only if every step above succeeded. An exception, for
					// example from a null folderInfo, skips the record. BrowseButton_OnClick
					// clears this list.
					FolderInfoClass fic = new FolderInfoClass();
					fic.FolderName = value;
					fic.Parent = folderInfo.RetrieveFullPath();
					cd7afc438746b997ddf2a544225ed2c51.Add(fic);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// This can be called from the worker thread. It then re-enters itself through Invoke, so
		/// all tree and control changes happen on the UI thread.
		/// </summary>
		private void ExpandNodes()
		{
			try
			{
				if (this.ca26d43946af25f356cacd3ff99708b18.InvokeRequired == false)
				{
					this.c53b70d6b06874124801848ddc3dc85bb.Visible = false;
					this.ca0d6a41689d99e3a85a90281d9940a18 = false;
					this.c25ad511ae5af4c7d6483e2a8dd6d65da.Visible = false;
					// Sorting comes before the selection, so Nodes[0] is the first node in sorted
					// order.
					this.ca26d43946af25f356cacd3ff99708b18.Sort();
					if (this.ca26d43946af25f356cacd3ff99708b18.Nodes.Count > 0)
					{
						this.cc275c0f0e9e05564cc09fd1ab42932f7 = this.ca26d43946af25f356cacd3ff99708b18.Nodes[0].FullPath;
						this.ca26d43946af25f356cacd3ff99708b18.SelectedNode = this.ca26d43946af25f356cacd3ff99708b18.Nodes[0];
						this.ca26d43946af25f356cacd3ff99708b18.Focus();
						// For store databases only the root and its first child are expanded. A
						// full ExpandAll is used only for plain folder trees. If the root has no
						// child, FirstNode is null and the error is swallowed.
						if (c89f6d1bceae4541aeb6ac374801dc189 == true)
						{
							try
							{
								this.ca26d43946af25f356cacd3ff99708b18.SelectedNode.Expand();
								TreeNode treeNode = this.ca26d43946af25f356cacd3ff99708b18.SelectedNode.FirstNode;
								treeNode.Expand();
							}
							catch
							{
							}
						}
						else
						{
							this.ca26d43946af25f356cacd3ff99708b18.ExpandAll();
						}
					}
					else
					{
						// With an empty tree, the current path falls back to the source directory.
						this.cc275c0f0e9e05564cc09fd1ab42932f7 = this.strSourceDirectory;
						this.ca26d43946af25f356cacd3ff99708b18.ExpandAll();
						this.ca26d43946af25f356cacd3ff99708b18.Focus();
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
		/// Errors are swallowed so the worker always completes without an error result.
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
		private void BrowseButton_OnClick(object Sender, System.EventArgs e)
		{
			try
			{
				this.cd7afc438746b997ddf2a544225ed2c51.Clear();
				DialogResult dr = this.caf873631f29c00ceef4b72d07feec036.ShowDialog();
				if (dr != DialogResult.Cancel)
				{
					// This flag sends the next FillTree down the picked-file branch instead of the
					// folder walk.
					this.c73487255c8e2a63dd5cdde9a9d467fa9 = true;
					string[] arrfilenames = this.caf873631f29c00ceef4b72d07feec036.FileNames;
					int iFilesCount = arrfilenames.Length;
					if (iFilesCount > 0)
					{
						int Lastslash = arrfilenames[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (Lastslash != -1)
						{
							// The checkbox is ticked only when the first picked file is .pst or
							// .ost. It is never unticked here.
							if (arrfilenames[0].ToString().ToLower().EndsWith(".pst") || arrfilenames[0].ToString().ToLower().EndsWith(".ost"))
							{
								this.c5a22047e4a2074670f18fbcdb01e38fa.Checked = true;
							}
							string strFolder = arrfilenames[0].Substring(0, Lastslash);
							this.c7840e6b1630a3024a289f080cb3e88dc.Text = strFolder;
						}
					}
				}
			}
			catch
			{
				this.c25ad511ae5af4c7d6483e2a8dd6d65da.Visible = false;
			}
		}
		private void CmdConvertExit_OnClick(object Sender, System.EventArgs e)
		{
			// Answering Yes sets ca0d6a41689d99e3a85a90281d9940a18 to true. ExpandNodes resets it
			// to false on every tree fill.
			string strMsg = "Broken folders detected. We will try to retrieve the original name. Do you want to turn off this feature?";
			MessageBoxButtons btn = MessageBoxButtons.YesNo;
			DialogResult result;
			result = MessageBox.Show(strMsg, this.c98122c5d140c8831fc812d1da32fac9a, btn, MessageBoxIcon.Question);
			if (result == DialogResult.Yes)
				ca0d6a41689d99e3a85a90281d9940a18 = true;
			else
				ca0d6a41689d99e3a85a90281d9940a18 = false;
		}
		private void cbPSTFilesizeSelect_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			this.c6718b7eac07ddf870ee895cdca55110d = this.cd7eb39a5e56da4c14482a1f87ba7d8ee.SelectedIndex;
		}
		private void cbSplitPST_CheckedChanged(object Sender, System.EventArgs e)
		{
			if (c0fe074ef5000ed7bea811618642ef2c1.Checked == true)
			{
				this.cd7eb39a5e56da4c14482a1f87ba7d8ee.Enabled = true;
			}
			else
			{
				this.cd7eb39a5e56da4c14482a1f87ba7d8ee.Enabled = false;
			}
		}
		private void AttachSize_CheckedChanged(object Sender, System.EventArgs e)
		{
		}
		private void lnkHelp_LinkClicked(object Sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("PSTConverterWizard_Help.chm");
		}
		private void CmdConvertExit_OnClick1(object Sender, System.EventArgs e)
		{
		}
		private void cmbConvertOnlyNewer_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			this.c156f8ef68250acd0d561a70cf99b24bf = this.c720db29fa64fe6b58729f20b8868bcbc.SelectedIndex;
		}
		private void cbConvertOnlyNewer_CheckedChanged(object Sender, System.EventArgs e)
		{
			if (cd1876ee2d6047c47b8c8ebd9f18df334.Checked == true)
			{
				this.c720db29fa64fe6b58729f20b8868bcbc.Enabled = true;
			}
			else
			{
				this.c720db29fa64fe6b58729f20b8868bcbc.Enabled = false;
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
		/// Only clicks in column 2 of a data row open the menu. The header row, with RowIndex -1,
		/// is ignored. The row index goes in Tag for the menu handler.
		/// </summary>
		private void dgPstFileList_CellContentClick(object Sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex == 2)
			{
				ccc52bac3ed6f8c54721d93edc92b2efd.Tag = e.RowIndex;
				ccc52bac3ed6f8c54721d93edc92b2efd.Show(System.Windows.Forms.Cursor.Position);
			}
		}
		private void btn_ContentList_Click(object Sender, System.EventArgs e)
		{
			bool bNoValidFolder = true;
			this.cde97bf57e7173a668fa869f3f5c12b45.Clear();
			foreach (DataGridViewRow dr in this.ca356978af741b310ffa11d922f0bd708.Rows)
			{
				try
				{
					string strFileName = dr.Cells[1].Value.ToString();
					try
					{
						// When ".SDC" is found, everything up to and including its dot is cut, and
						// the ".PST" or ".pst" extension is dropped. For example, "a.SDCbox.pst"
						// becomes "SDCbox".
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
					// Every row is added, including "(see above)" rows, but only other names count
					// as valid. Rows with a null cell are skipped by the outer catch.
					cde97bf57e7173a668fa869f3f5c12b45.Add(strFileName);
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
				result = MessageBox.Show(strMsg, this.c98122c5d140c8831fc812d1da32fac9a, btn, MessageBoxIcon.Exclamation);
			}
			else
			{
				this.cf1fb1589982bbfe51ccec7d25cf565c9.Enabled = false;
				this.c56491a0c53aecf1c336983aa0662be1a.SelectedIndex = 0;
				// Only values 25, 26 and 27 start a conversion. Any other value disables the
				// button and starts nothing.
				if (c36a7f21613f5eb83616802780a535c34 == 25)
				{
					this.StartConverting_PST_Files();
				}
				else if (c36a7f21613f5eb83616802780a535c34 == 26 || c36a7f21613f5eb83616802780a535c34 == 27)
				{
					this.StartConverting_EDB_Files();
				}
			}
		}
		private void folderDiagnosticsToolStripMenuItem_Click(object Sender, System.EventArgs e)
		{
			this.c56491a0c53aecf1c336983aa0662be1a.SelectedIndex = 0;
			this.c77844876767b0e8dcf75cb820e477986.Visible = false;
			this.c0b0226c7993824f0707fc33a7356952e.Visible = false;
			this.c0b0226c7993824f0707fc33a7356952e.Text = "";
			this.c8a466e83a4193c433e05dcffd4b65ec9 = "";
			cb6fe854cc5e6deef00c1aee5db7eea15.Enabled = false;
			cb6fe854cc5e6deef00c1aee5db7eea15.Visible = false;
			this.c4d81ef9518baae71bcca6de700020ec9.Visible = false;
			this.cda731332a96280fe8f75887caea4f0e6.Visible = false;
			this.c354ad83019c815aa6478435b049858a1.Visible = false;
			this.c9766c43fcc02ccde842fdeac261131cf.Visible = false;
			this.c396299a0a2a23d0d3efeaf6f3ae9e032.Visible = true;
			this.c5b20a97c8e162dde60ed85e902c67ccb.Visible = true;
			this.c1120d6cf2c5bbf7a9d2c149f1ee0bc3c.Visible = true;
			this.cd36797ed9db1ad2debde76aac569ebff.Visible = true;
			c5b20a97c8e162dde60ed85e902c67ccb.Enabled = true;
			cd36797ed9db1ad2debde76aac569ebff.Enabled = true;
			c926f04c17dab3cf4a82dcf9315138ce5.Enabled = true;
			c347c503ab584a7daa136705e496a0ab2.Enabled = true;
			cb8a4c0ce52f7f199773d984592a2517e.Text = "Build PST Files";
		}
		private void MainTab_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			string strTabName = this.c56491a0c53aecf1c336983aa0662be1a.SelectedTab.Text.Trim();
			if (strTabName == "FolderDiagnosticsPage")
			{
				this.cb8a4c0ce52f7f199773d984592a2517e.Text = "Build Folder Structure";
				// On the diagnostics tab the button says "Build PST Files" only for values 25 to
				// 27 with c522855c68862321054851e6376b42c15 checked.
				if (c36a7f21613f5eb83616802780a535c34 == 25 || c36a7f21613f5eb83616802780a535c34 == 26 || c36a7f21613f5eb83616802780a535c34 == 27)
				{
					if (c522855c68862321054851e6376b42c15.Checked)
					{
						cb8a4c0ce52f7f199773d984592a2517e.Text = "Build PST Files";
					}
				}
			}
		}
		private void cmbConvertOnlyNewer_SelectedIndexChanged1(object Sender, System.EventArgs e)
		{
			this.c156f8ef68250acd0d561a70cf99b24bf = this.c720db29fa64fe6b58729f20b8868bcbc.SelectedIndex;
		}
		private void cbAllSourceFolders_CheckedChanged(object Sender, System.EventArgs e)
		{
			if (this.c522855c68862321054851e6376b42c15.Checked)
			{
				this.cb8a4c0ce52f7f199773d984592a2517e.Text = "Build PST Files";
			}
			else
			{
				this.cb8a4c0ce52f7f199773d984592a2517e.Text = "Build Folder Structure";
			}
		}
		private void tv_AfterSelect(object Sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				// Any running node worker is aborted first, and the one-second pause gives it time
				// to unwind before the new node is processed. If the thread is null or not
				// started, the error is swallowed.
				c5ac6152a3882b884c607c7ce56d5d374.Abort();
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
