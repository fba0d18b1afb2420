/*
 * Fills the form's tree view with folders and data files found on disk, and handles the two help
 * buttons. recurNotesTree and FindSubsRecurse walk a directory one level per call and recurse into
 * subfolders, while recurTree1 turns a slash-separated folder path into nested nodes. Every node
 * is added by calling AddCheckedNode through treeView1.Invoke, so control access runs on the UI
 * thread. AddCheckedNode leaves the new node in the shared field tnLastAddedNode, and callers read
 * that field right after Invoke returns to set its Tag and to choose the parent for the next
 * level. Each walk checks blnStopScan in its loops so a scan can be cut short, and swallows
 * exceptions, so an error silently ends that branch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;

namespace PSTConverterWizard
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// This handles user's click on help button
		/// </summary>
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
            try
            {
                // The helper runs only if the file named by this resource exists. It gets
                // strLicenseInfo as its argument, and the handler blocks the UI until the process
                // exits before license initialization runs again. Any exception, including a
                // failed start, is swallowed.
                if (File.Exists(StringResources.GetString(43447)) == true)
                {
                    System.Diagnostics.Process pr = System.Diagnostics.Process.Start(StringResources.GetString(43447), strLicenseInfo);
                    pr.WaitForExit();
                    bool ret1 = initialise_License();
                    bool ret2 = initialise_License();
                }
            }
            catch
            {
            }
		}
		/// <summary>
		/// This handles user's clicking on the question mark icon
		/// </summary>
		private void btnHelp_ClickQuestion(object sender, System.EventArgs e)
		{
			// blnUseLocalHelp picks between a target named by a resource and a fixed web address.
			// There is no try block here, so a failed start propagates out of the click handler.
			if(blnUseLocalHelp == true)
			{
				System.Diagnostics.Process proc = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(StringResources.GetString(43472)));
			}
			else
			{
				System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://lic-msstore.licensing.example/index.php"));
			}
		}

		#region Required Methods
		/// <summary>
		/// Adds a checked node whose key and text are both strSource, using iImage and yImage as
		/// the image and selected-image indexes, and stores it in tnLastAddedNode for the caller.
		/// Because it touches controls, callers on other threads go through Invoke. The status
		/// label is updated before the node is added.
		/// </summary>
		public void AddCheckedNode(System.Windows.Forms.TreeNode treeNodes,string strSource, int iImage, int yImage)
		{
			lblStatus.Text = strSource + StringResources.GetString(43553) ;
			// The first node ever added becomes the tree's root whatever treeNodes is, and it is
			// selected and focused. Later calls nest under treeNodes. For example, a first call
			// with "C:\Data" makes the root, and every later call must pass a real parent node.
			if(treeView1.Nodes.Count == 0)
			{
				tnLastAddedNode = treeView1.Nodes.Add(strSource ,strSource, iImage, yImage);
				tnLastAddedNode.Checked = true;
				treeView1.SelectedNode = treeView1.Nodes[0];
				treeView1.Focus();
			}
			else
			{
				tnLastAddedNode = treeNodes.Nodes.Add(strSource, strSource, iImage, yImage);
				tnLastAddedNode.Checked	= true;
			}
		}

		/// <summary>
		/// Walks the attached IBM Lotus Notes data files and presents their 
		/// folder hierarchy as a tree.  Recursive subroutine.
		/// </summary>
		/// <param name="sDir"> IBM Lotus Notes data file to walk </param>
		/// <param name="tn"> Tree node that will present these hierarchy </param>
		private void recurNotesTree(string sDir, TreeNode tn)
		{
			try
			{
				string s = string.Empty;
				// A stop request is honoured before any file or folder in this level is touched.
				if(blnStopScan == true)
				{
					return;
				}
				
				s = sDir;
				StreamWriter folderDatabase = null;

                // Only one marker file directly in sDir is used. The first name is tried first,
                // and the second is tried only when the first is absent. ConnectDB and
                // UpdateNotesDBInfo get mode 2 or mode 1 to match which file was found.
                s += "\\names.nsf";
                if (File.Exists(s))
                {
                    bool ret = ConnectDB(s, ref folderDatabase, "", false, s, 2);
                    UpdateNotesDBInfo(tn, "", 2);
                }
                else
                {
                    s = sDir;
                    s += "\\names.ncf";
                    if (File.Exists(s))
                    {
                        bool ret = ConnectDB(s, ref folderDatabase, "", false, s, 1);
                        UpdateNotesDBInfo(tn, "", 1);
                    }
                }

				s = string.Empty;
				// Only immediate subfolders are listed here. Deeper levels come from the recursive
				// call at the end of the loop.
				string[] SubDir = System.IO.Directory.GetDirectories(sDir, "*", System.IO.SearchOption.TopDirectoryOnly);
				for(int i=0;i<SubDir.Length;i++)
				{
					if(blnStopScan == true)
					{
						break;
					}
					s = SubDir[i];
					string strPath = string.Empty;
					// With no path separator, strPath stays empty and no name comparison below matches.
					int pos = s.ToString().LastIndexOf(Path.DirectorySeparatorChar);
					if(pos!=-1)
					{
						strPath = s.ToString().Substring(pos+1);	
					}
					bool bFlag = true;
					
					// A folder whose name contains this resource text is skipped together with
					// everything below it.
					if(strPath.Contains(StringResources.GetString(43660)) == true)
					{
						bFlag = false;
					}
					
					if(bFlag == true)
					{
						// Scans the whole subtree with AllDirectories. A folder gets a node and is
						// walked only if some file at any depth below it has one of the two
						// endings, so folders with no data are left out. A folder that can't be
						// read is left out too, and the walk goes on with the next one.
						string[] SubFile;
						try { SubFile = System.IO.Directory.GetFiles(s, "*", System.IO.SearchOption.AllDirectories); }
						catch { continue; }
						if(SubFile.Length > 0)
						{
							string strTempFile = string.Empty;
							bool bFlag1 = false;
							for(int j=0;j<SubFile.Length;j++)
							{
								if(blnStopScan == true)
								{
									break;
								}
								strTempFile = SubFile[j];
								// The path is lowercased before EndsWith, so the match ignores
								// case only if both resource endings are lowercase.
								if(strTempFile.ToLower().EndsWith(StringResources.GetString(43671)) == true || strTempFile.ToLower().EndsWith(StringResources.GetString(43676)) == true)
								{
									bFlag1 = true;
									// One matching file is enough to keep the folder, so the
									// search stops at the first hit.
									break;
								}
							}
							if(bFlag1 == true)
							{
								// A folder whose lowercased name equals this resource text gets
								// image 3. Other folders fall through to the branches below.
								if(strPath.ToLower() ==StringResources.GetString(4356).ToString())
								{
									// Invoke runs AddCheckedNode on the UI thread and returns only when it
									// is done, so the shared field already holds this node when
									// its Tag is set on the next line.
									this.treeView1.Invoke(new Add(AddCheckedNode), new object[]{tn, strPath , 3 , 3 });
									tnLastAddedNode.Tag = strPath;
								}
								else
								{
									string strBYU = string.Empty;
									
									// For a folder name with this prefix and suffix, a display
									// name is read from a per-user registry key. The key path is
									// the resource path plus a separator plus the folder name. If
									// the value is missing or empty, or any registry call throws,
									// strBYU stays empty and the folder is handled like any other.
									if(strPath.StartsWith(StringResources.GetString(43683)) == true && strPath.EndsWith(StringResources.GetString(43686)) == true)
									{
										String strRegPath = String.Empty;
										strRegPath = StringResources.GetString(43689);
										strRegPath = strRegPath + StringResources.GetString(3783)+ strPath;
                                        try
                                        {
                                            RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegPath);
                                            if (rk != null)
                                            {
                                                try
                                                {
                                                    object value = rk.GetValue(StringResources.GetString(43752));
                                                    if (value != null && value.ToString() != "")
                                                    {
                                                        strBYU=value.ToString();
                                                    }                                              
                                                }
                                                catch
                                                {
                                                }
                                                // The key is closed even when reading the value
                                                // failed, because that failure is caught inside.
                                                rk.Close();
                                            }
                                        }
                                        catch
                                        {
                                        }
									}
									// A folder with a registry name is shown under that name with
									// image 24, but its Tag still holds the folder name, so later
									// code can map the node back to the disk folder.
									if(strBYU!=string.Empty)
									{				
                                        this.treeView1.Invoke(new Add(AddCheckedNode), new object[]{tn, strBYU , 24 , 24 });
                                        tnLastAddedNode.Tag = strPath;
                                    }
                                    else
                                    {
                                        // A folder whose name equals this resource text gets no
                                        // node of its own.
                                        if (strPath != StringResources.GetString(43769))
                                        {
                                            this.treeView1.Invoke(new Add(AddCheckedNode), new object[] { tn, strPath, 6, 6 });
                                            tnLastAddedNode.Tag = strPath;
                                        }
                                    }
								}
								// The contents of that unnamed folder are walked under the current
								// parent tn, so its subfolders appear one level higher in the
								// tree. Every other folder is walked under its own new node.
								TreeNode tN = null;
								if(strPath != StringResources.GetString(43769))
								{
									tN = tnLastAddedNode;
								}
								else
								{
									tN = tn;
								}
								recurNotesTree(s, tN);
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		private void FindSubsRecurse(string sDir, TreeNode tn)
		{
			try
			{
				bool bFlag = false;
				if(sDir.LastIndexOf('\\') != -1)
				{
					int pos = strSourceDirectory.LastIndexOf('\\');
					string strNisPath;
					strNisPath = sDir;
					strNisPath = strNisPath.Remove(0, pos);
					if(String.Compare(strNisPath, StringResources.GetString(4379), true) == 0)
					{
						bFlag = true;
					}
				}

				string tRegPath = System.IO.Path.GetTempPath();
				tRegPath += StringResources.GetString(31584);

				string s = string.Empty;
				// Unlike recurNotesTree, matching files directly in sDir become leaf nodes, named
				// by file name, before any subfolder is handled.
				string[] SubFile = System.IO.Directory.GetFiles(sDir, "*", System.IO.SearchOption.TopDirectoryOnly);
				for(int i=0;i<SubFile.Length;i++)
				{
					if(blnStopScan == true)
					{
						break;
					}
					s = SubFile[i];
					if(s.ToLower().EndsWith(StringResources.GetString(43796)) == true || s.ToLower().EndsWith(StringResources.GetString(43803)) == true ||  s.ToLower().EndsWith(StringResources.GetString(43676)) == true)
					{
						string strPath = string.Empty;
						int pos = s.ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if(pos!=-1)
						{
							strPath = s.ToString().Substring(pos+1);	
						}
						// Files with this ending get image 3. Files with the other two endings get
						// image 19 with selected image 20.
						if(s.ToLower().EndsWith(StringResources.GetString(43676)) == true)
						{
							
							this.treeView1.Invoke(new Add(AddCheckedNode), new object[]{tn, strPath , 3 , 3 });
							tnLastAddedNode.Tag = strPath;
						}
						else
						{

							this.treeView1.Invoke(new Add(AddCheckedNode), new object[]{tn, strPath , 19 , 20 });
							tnLastAddedNode.Tag = strPath;
						}
                    }
                }
                s = string.Empty;
                string[] SubDir = System.IO.Directory.GetDirectories(sDir, "*", System.IO.SearchOption.TopDirectoryOnly);
                for (int i1 = 0; i1 < SubDir.Length; i1++)
                {
                    if (blnStopScan == true)
                    {
                        break;
                    }

                    s = SubDir[i1];
                    string strPath = string.Empty;
                    int pos = s.ToString().LastIndexOf(Path.DirectorySeparatorChar);
                    if (pos != -1)
                    {
                        strPath = s.ToString().Substring(pos + 1);
                    }
                    bool bFlag1 = true;
                    // When the path contains this resource text, the part from a fixed offset past
                    // the match is checked. If that part is non-empty and contains no separator,
                    // the folder gets an image-6 node, and bFlag1 stops it from being scanned or
                    // walked into.
                    if (s.IndexOf(StringResources.GetString(1745), 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        string strTempDir = s;
                        int iCount = s.IndexOf(StringResources.GetString(1745), 0, StringComparison.OrdinalIgnoreCase);
                        strTempDir = strTempDir.Substring(iCount + 9);
                        if (strTempDir.IndexOf(StringResources.GetString(3783), 0) == -1 && strTempDir.Length > 0)
                        {
                            bFlag1 = false;
                            this.treeView1.Invoke(new Add(AddCheckedNode), new object[] { tn, strPath, 6, 6 });
                            tnLastAddedNode.Tag = strPath;
                        }
                    }
                    if (bFlag1 == true)
                    {
                        // As in recurNotesTree, a subfolder is shown and walked into only if a
                        // matching file exists somewhere below it and it can be read.
                        string[] SubFile1;
                        try { SubFile1 = System.IO.Directory.GetFiles(s, "*", System.IO.SearchOption.AllDirectories); }
                        catch { continue; }
                        if (SubFile1.Length > 0)
                        {
                            string strTempFile = string.Empty;
                            bool bFlag2 = false;
                            for (int j = 0; j < SubFile1.Length; j++)
                            {
                                if (blnStopScan == true)
                                {
                                    break;
                                }
                                strTempFile = SubFile1[j];
                                if (strTempFile.ToLower().EndsWith(StringResources.GetString(43796)) == true || strTempFile.ToLower().EndsWith(StringResources.GetString(43803)) == true || strTempFile.ToLower().EndsWith(StringResources.GetString(43676)) == true)
                                {
                                    bFlag2 = true;
                                    break;
                                }
                            }
                            if (bFlag2 == true)
                            {
                                // Image choice for a kept subfolder: a name equal to this resource
                                // text gets 3, a name containing the text of resource 43810 gets
                                // 6, and any other name gets 19 with selected image 20.
                                if (strPath.ToLower() == StringResources.GetString(4356))
                                {
                                    this.treeView1.Invoke(new Add(AddCheckedNode), new object[] { tn, strPath, 3, 3 });
                                    tnLastAddedNode.Tag = strPath;
                                }
                                else
                                {
                                    if (strPath.IndexOf(StringResources.GetString(43810), 0, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        this.treeView1.Invoke(new Add(AddCheckedNode), new object[] { tn, strPath, 6, 6 });
                                        tnLastAddedNode.Tag = strPath;
                                    }
                                    else
                                    {
                                        this.treeView1.Invoke(new Add(AddCheckedNode), new object[] { tn, strPath, 19, 20 });
                                        tnLastAddedNode.Tag = strPath;
                                    }
                                }
                                // Unlike recurNotesTree, every kept subfolder is walked under its
                                // own new node, so the tree mirrors the folder depth.
                                TreeNode tN = tnLastAddedNode;
                                FindSubsRecurse(s, tN);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// This method parses strPath into its tokens, and then adds them to the
		/// tree view. Any TreeNodes which are already under the parent node will be
		/// reused.
		/// </summary>
		/// <param name="strPath">Full path of the child node</param>
		/// <param name="parentNode">Parent node that should hold child node</param>
		private void recurTree1(string strPath, TreeNode parentNode)
		{
            try
            {
                string rpath = String.Empty;
                bool bParse = true;
                // Each pass takes the text before the first '/' as one folder level. For example,
                // "Inbox/Work/Old" yields "Inbox", and the call then recurses with "Work/Old"
                // under the Inbox node. A path with no '/' is handled in a single pass.
                while (bParse)
                {
                    int slash = strPath.IndexOf('/');
                    if (slash != -1)
                    {
                        bParse = true;
                        rpath = strPath.Substring(0, slash);
                    }
                    else
                    {
                        bParse = false;
                        rpath = strPath;
                    }
                    string srpath = rpath;
                    // The icon comes from the first keyword in this chain found in the trimmed,
                    // lowercased segment, and 22 is used when none matches. For example, "Sent
                    // Items" gets 4, while "Inbox sent" gets 3 because the inbox keywords are
                    // tested first.
                    int iIcon = 22;
                    if (srpath.ToLower().Trim().Contains("inbox") == true || srpath.ToLower().Trim().Contains("inboks") == true || srpath.ToLower().Trim().Contains("posteingang") == true || srpath.ToLower().Trim().Contains("arrivée") == true)
                    {
                        iIcon = 3;
                    }
                    else if (srpath.ToLower().Trim().Contains("outbox") == true)
                    {
                        iIcon = 2;
                    }
                    else if (srpath.ToLower().Trim().Contains("sent") == true)
                    {
                        iIcon = 4;
                    }
                    else if (srpath.ToLower().Trim().Contains("uitgaand") == true)
                    {
                        iIcon = 5;
                    }
                    else if (srpath.ToLower().Trim().Contains("prullenbak") == true)
                    {
                        iIcon = 8;
                    }
                    else if (srpath.ToLower().Trim().Contains("verwijderde") == true)
                    {
                        iIcon = 17;
                    }
                    else if (srpath.ToLower().Trim().Contains("conceptberichten") == true)
                    {
                        iIcon = 13;
                    }
                    else if (srpath.ToLower().Trim().Contains("concepten") == true)
                    {
                        iIcon = 18;
                    }

                    TreeNode tempNode = null;
                    // An existing child is looked up by key, which AddCheckedNode sets to the
                    // segment text. A repeated path therefore reuses its nodes rather than adding
                    // duplicates, and only new segments get a Tag.
                    if (!parentNode.Nodes.ContainsKey(srpath))
                    {
                        this.treeView1.Invoke(new Add(AddCheckedNode), new object[] { parentNode, srpath, iIcon, iIcon });
                        tnLastAddedNode.Tag = srpath;
                        tempNode = tnLastAddedNode;
                    }
                    else
                        tempNode = parentNode.Nodes[srpath];
                    if (bParse)
                    {
                        // The segment and its slash are removed. A trailing slash, as in "Inbox/",
                        // leaves an empty remainder, which ends the loop without an empty node.
                        // Otherwise the remainder is handled by recursion, and the break stops
                        // this loop from running on.
                        strPath = strPath.Remove(0, slash + 1);
                        if (strPath.Length > 0)
                        {
                            recurTree1(strPath, tempNode);
                            break;
                        }
                        else
                            bParse = false;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion Required Methods
	}
}
