/*
 * Converts a list of mailbox files into one of four output kinds (HTML, MSG, EML or PDF), with one
 * method per kind and otherwise matching bodies. Each method walks srcMboxFiles, using the same
 * index into srcFoldersList and srchItemDB. For each item it works out a destination folder under
 * the path typed in txtBrowseDestinationDirectory, then hands the item to ReadFolderStructure. The
 * source subfolder path is rebuilt there unless the multiple-account flag, a file name match or
 * chkCreateFolder choose otherwise. Is_Stop_Conversion is checked before each item. Afterwards the
 * methods save logs, clear the status label, show completion messages and open the report file and
 * destination folder in explorer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Converts every queued item to HTML through ReadFolderStructure and then runs the shared
        /// finishing steps. Errors for a single item are logged and shown, and the loop moves on to
        /// the next item. Errors outside the loop reach the outer catch, which shows only the
        /// message.
        /// </summary>
        private void ConvertFoldersMode16()
        {
            // The outer try covers the finishing steps and the loop header, such as a failing
            // srcMboxFiles.Count. Exceptions raised inside one item never reach it, because the
            // inner try catches them.
            try
            {
                // srcMboxFiles, srcFoldersList and srchItemDB are read with the same index, so all
                // three must stay the same length and in the same order. A shorter srcFoldersList
                // or srchItemDB throws inside the per-item try, and that item is logged, shown and
                // skipped.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    // Everything from the stop check to the ReadFolderStructure call sits in this
                    // try, so one failing file cannot end the run.
                    try
                    {
                        // The stop flag is read only here, so the item already being converted
                        // runs to completion. A break still falls through to the saving, message
                        // and explorer steps below.
                        if (Is_Stop_Conversion)
                            break;

                        // temp holds the file name after the last backslash, for example
                        // "Inbox.mbox" from "C:\Mail\Work\Inbox.mbox". It stays empty when the
                        // path has no backslash.
                        string temp = string.Empty;
                        int filePosition = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (filePosition != -1)
                        {
                            temp = (srcMboxFiles[i].ToString().Substring(filePosition + 1));
                        }

                        // strDestDir starts at the raw destination text, untrimmed, and the
                        // branches below may extend it with subfolders.
                        string strDestDir = txtBrowseDestinationDirectory.Text;

                        // The account name is a shared field, so it is reset for every item.
                        // Otherwise the value from the previous item would reach
                        // ReadFolderStructure.
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // IndexOf returning 0 means temp begins with
                        // PleaseSelecttheSourceDirectory, ignoring case. In this branch no
                        // subfolders are made: strDestDir stays at the destination root and the
                        // path relative to the source goes in as the account name.
                        if (isMUltipleAccount || temp.IndexOf(PleaseSelecttheSourceDirectory, 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                // With strSourceDirectory "C:\Mail" (length 7) and file
                                // "C:\Mail\Acct\Inbox", Substring(8) yields "Acct\Inbox". That
                                // value becomes Temp_MY_DOC_ACCOUNT_NAME.
                                int length = strSourceDirectory.Length;
                                string infile = srcMboxFiles[i].ToString();
                                Temp_MY_DOC_ACCOUNT_NAME = infile.Substring(length + 1);
                            }
                            catch (Exception)
                            {
                                // A file path shorter than strSourceDirectory plus one character
                                // makes Substring throw. The item is then skipped silently,
                                // without a log line or message box.
                                continue;
                            }
                        }
                        else
                        {
                            // With chkCreateFolder checked, the item goes straight into the
                            // destination root and no subfolders are built.
                            if (chkCreateFolder.Checked == true)
                                strDestDir = txtBrowseDestinationDirectory.Text;

                            else
                            {
                                // The relative path starts one character past strSourceDirectory,
                                // which skips the separator that follows the source folder. This
                                // assumes every file lies under strSourceDirectory.
                                int position = strSourceDirectory.Length;
                                string strSourceInnerPath = string.Empty;

                                try
                                {
                                    // For "C:\Mail\Work\Inbox.mbox" under "C:\Mail" this gives
                                    // "Work\Inbox.mbox", and the extension check below cuts it to
                                    // "Work\Inbox".
                                    strSourceInnerPath = srcMboxFiles[i].ToString().Substring((position) + 1);

                                    // The length must be greater than 5, so a bare ".mbox"
                                    // (exactly five characters) is kept as it is, while "a.mbox"
                                    // becomes "a".
                                    if (strSourceInnerPath.Length > 5)
                                    {
                                        string extension = strSourceInnerPath.Substring(strSourceInnerPath.Length - 5, 5);
                                        // The test is case-sensitive, so ".MBOX" stays in the
                                        // folder name. Only the trailing ".mbox" is cut.
                                        if (extension == ".mbox")
                                            strSourceInnerPath = strSourceInnerPath.Substring(0, strSourceInnerPath.Length - 5);
                                    }
                                }
                                catch
                                {
                                    strSourceInnerPath = string.Empty;
                                }

                                // An empty relative path comes either from a file exactly one
                                // character longer than the source directory or from the catch
                                // above. Either way the item gets a folder named after its file
                                // name directly under the destination.
                                if (strSourceInnerPath == string.Empty)
                                {
                                    // For example, temp "Inbox.mbox" with destination "D:\Out"
                                    // gives "D:\Out\Inbox.mbox", and that folder is created.
                                    // CreateDirectory does nothing when the folder already exists.
                                    strDestDir = txtBrowseDestinationDirectory.Text + "\\" + temp;
                                    DirectoryInfo folderMake = Directory.CreateDirectory(strDestDir);
                                }
                                else
                                {
                                    // filePosition is reused as the loop guard. If
                                    // strSourceDirectory contains no backslash, the loop never
                                    // runs and strDestDir stays at the destination root.
                                    filePosition = strSourceDirectory.LastIndexOf('\\');
                                    if (filePosition != -1)
                                    {
                                        // Each pass takes the next backslash-delimited segment of
                                        // the relative path and appends it to strDestDir. The last
                                        // segment breaks out, so "Work\Sub\Inbox" builds
                                        // "D:\Out\Work\Sub\Inbox".
                                        while (filePosition != -1)
                                        {
                                            // From here on, filePosition is searched in the
                                            // shrinking relative path, not in the source
                                            // directory.
                                            filePosition = strSourceInnerPath.IndexOf('\\');
                                            if (filePosition != -1)
                                            {
                                                // For "Work\Inbox", IndexOf returns 4, so the
                                                // segment is "Work".
                                                string Foldername = strSourceInnerPath.Substring(0, filePosition);
                                                // ConsistentFolderName may rewrite the segment
                                                // through ref, and the rewritten name is what gets
                                                // appended and created. Only the intermediate
                                                // segments pass through it.
                                                ConsistentFolderName(ref Foldername);
                                                // The existence check only decides whether
                                                // CreateDirectory is called. Both branches append
                                                // the same segment, so strDestDir ends up the same
                                                // either way.
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                // Removing the segment and its backslash moves the
                                                // loop on: "Work\Inbox" becomes "Inbox".
                                                strSourceInnerPath = strSourceInnerPath.Remove(0, filePosition + 1);
                                            }
                                            else
                                            {
                                                // With no backslash left, the remainder is the last
                                                // segment. It is used as it stands, without
                                                // ConsistentFolderName, so its name can differ in
                                                // form from the parent folders.
                                                string Foldername = strSourceInnerPath;
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                // The break is the only exit from the loop once the
                                                // last segment is reached, because filePosition is
                                                // -1 here but the while condition is not checked
                                                // again first.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // srcFoldersList[i] and srchItemDB[i] must match srcMboxFiles[i].
                        // strDestDir is the folder chosen above, and Temp_MY_DOC_ACCOUNT_NAME is
                        // set only by the multiple-account branch.
                        ReadFolderStructure((int)ConversionSource.HTML, null, strDestDir, srcFoldersList[i].ToString(), "", null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged and then shown in a modal box, so the loop waits
                        // for the user before it continues with the next item.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                // Both outcomes of the stop check produce the same text, so a stopped run and a
                // finished run show the same message.
                string output;
                if (Is_Stop_Conversion == true)
                    output = "Conversion Completed";
                else
                    output = "Conversion Completed";

                // The trimmed destination is shown, for example "Conversion Completed to Folder
                // D:\Out".
                output += " to Folder " + txtBrowseDestinationDirectory.Text.Trim();

                try
                {
                    // SaveLogFile receives a name built from "\Output Logs " plus the trimmed
                    // destination text. A second call saves the lost-files log under "\Lost
                    // Files".
                    string strOutputFilePath = "\\Output Logs " + txtBrowseDestinationDirectory.Text.Trim();
                    SaveLogFile(strOutputFilePath);
                    if (Is_Stop_Conversion == true)
                    {
                        // Both branches of this check make the same call, so the lost-files log is
                        // saved whether or not the run was stopped.
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                    else
                    {
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                }
                catch
                {
                }

                // The untrimmed destination text is kept for the explorer step, while the
                // completion message uses the trimmed form.
                string strDestPath = txtBrowseDestinationDirectory.Text;

                // The status label is cleared before the modal messages appear, so it no longer
                // shows item progress while they are open.
                ClearStatusLabel();

                // The completion message has to be dismissed before the report prompt and the
                // explorer windows appear.
                MainWindow.TopMostMessageBox.Show(output, strProductName);
                // isPostConversionReport only adds this extra prompt. Whether the report opens
                // depends on the file check further down.
                if (isPostConversionReport == true)
                {
                    output = "\n\nClick OK to continue and view post-conversion report file. (Please ensure that you have any .csv viewer software installed before opening).";
                    DialogResult dr = MainWindow.TopMostMessageBox.Show(output, strProductName);
                }

                // The report path is FilePostConversionReport followed by evolutionFileExtension.
                string strFile = FilePostConversionReport + evolutionFileExtension;

                // If the report file exists it is handed to explorer, even when
                // isPostConversionReport is false.
                if (File.Exists(strFile))
                {
                    Process.Start("explorer", strFile);
                }
                // The destination folder opens only if it exists. An exception from either
                // Process.Start call is caught by the outer catch.
                if (Directory.Exists(strDestPath))
                {
                    Process.Start("explorer", strDestPath);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown here. Unlike the per-item catch, nothing is
                // written to the log.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Does the same as ConvertFoldersMode16 but passes ConversionSource.MSG to
        /// ReadFolderStructure. Destination-folder building, per-item error handling and the
        /// finishing steps are the same.
        /// </summary>
        private void ConvertFoldersMode17()
        {
            try
            {
                // The loop bound is srcMboxFiles.Count, so srcFoldersList and srchItemDB need at
                // least as many entries for every item to convert.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // A stop request leaves the remaining items unconverted, but the logs are
                        // still saved and explorer is still opened below.
                        if (Is_Stop_Conversion)
                            break;

                        // For a path with no backslash, temp stays empty, and a folder made from
                        // it would be the destination root itself.
                        string temp = string.Empty;
                        int filePosition = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (filePosition != -1)
                        {
                            temp = (srcMboxFiles[i].ToString().Substring(filePosition + 1));
                        }

                        string strDestDir = txtBrowseDestinationDirectory.Text;

                        // This is cleared for each item because ReadFolderStructure gets the
                        // shared field and not a local value.
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // When this is true, every item of the run is written straight into the
                        // destination root, told apart only by the account name passed on.
                        if (isMUltipleAccount || temp.IndexOf(PleaseSelecttheSourceDirectory, 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                int length = strSourceDirectory.Length;
                                string infile = srcMboxFiles[i].ToString();
                                Temp_MY_DOC_ACCOUNT_NAME = infile.Substring(length + 1);
                            }
                            catch (Exception)
                            {
                                // A continue skips ReadFolderStructure for this item, and the item
                                // does not appear in the per-item log.
                                continue;
                            }
                        }
                        else
                        {
                            // A checked chkCreateFolder flattens the output, so items from
                            // different source subfolders all go to the same root folder.
                            if (chkCreateFolder.Checked == true)
                                strDestDir = txtBrowseDestinationDirectory.Text;

                            else
                            {
                                int position = strSourceDirectory.Length;
                                string strSourceInnerPath = string.Empty;

                                try
                                {
                                    // A file lying directly in the source folder, such as
                                    // "C:\Mail\Inbox.mbox", gives "Inbox.mbox" and then "Inbox",
                                    // so the loop makes a single folder named "Inbox".
                                    strSourceInnerPath = srcMboxFiles[i].ToString().Substring((position) + 1);

                                    if (strSourceInnerPath.Length > 5)
                                    {
                                        string extension = strSourceInnerPath.Substring(strSourceInnerPath.Length - 5, 5);
                                        // The comparison is ordinal and case-sensitive, so
                                        // "Inbox.MBOX" keeps its extension in the folder name.
                                        if (extension == ".mbox")
                                            strSourceInnerPath = strSourceInnerPath.Substring(0, strSourceInnerPath.Length - 5);
                                    }
                                }
                                catch
                                {
                                    strSourceInnerPath = string.Empty;
                                }

                                // This fallback also catches the case where Substring threw, so
                                // the item still gets a folder of its own.
                                if (strSourceInnerPath == string.Empty)
                                {
                                    strDestDir = txtBrowseDestinationDirectory.Text + "\\" + temp;
                                    DirectoryInfo folderMake = Directory.CreateDirectory(strDestDir);
                                }
                                else
                                {
                                    // Only whether strSourceDirectory contains a backslash matters
                                    // here, not where that backslash is.
                                    filePosition = strSourceDirectory.LastIndexOf('\\');
                                    if (filePosition != -1)
                                    {
                                        while (filePosition != -1)
                                        {
                                            // IndexOf finds the first backslash, so segments are
                                            // taken from the left, outermost folder first.
                                            filePosition = strSourceInnerPath.IndexOf('\\');
                                            if (filePosition != -1)
                                            {
                                                string Foldername = strSourceInnerPath.Substring(0, filePosition);
                                                // Intermediate segments such as "Work" in
                                                // "Work\Inbox" are normalized by
                                                // ConsistentFolderName before use.
                                                ConsistentFolderName(ref Foldername);
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                // Remove(0, filePosition + 1) also drops the
                                                // backslash, so an empty segment never starts the
                                                // remaining path.
                                                strSourceInnerPath = strSourceInnerPath.Remove(0, filePosition + 1);
                                            }
                                            else
                                            {
                                                // The last segment here is the file name without
                                                // ".mbox", so each mailbox file gets its own leaf
                                                // folder.
                                                string Foldername = strSourceInnerPath;
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // ConversionSource.MSG is cast to int because ReadFolderStructure takes
                        // the source kind as its first argument in that form.
                        ReadFolderStructure((int)ConversionSource.MSG, null, strDestDir, srcFoldersList[i].ToString(), "", null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        // Write to the log first, so the error is recorded even if the message box
                        // is closed without being read.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string output;
                if (Is_Stop_Conversion == true)
                    output = "Conversion Completed";
                else
                    output = "Conversion Completed";

                // The message text does not depend on how many items failed or were skipped.
                output += " to Folder " + txtBrowseDestinationDirectory.Text.Trim();

                try
                {
                    // Any exception from SaveLogFile is swallowed by the empty catch below, so a
                    // logging failure cannot block the messages or explorer.
                    string strOutputFilePath = "\\Output Logs " + txtBrowseDestinationDirectory.Text.Trim();
                    SaveLogFile(strOutputFilePath);
                    if (Is_Stop_Conversion == true)
                    {
                        // The same "\Lost Files" name is built in both branches.
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                    else
                    {
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                }
                catch
                {
                }

                string strDestPath = txtBrowseDestinationDirectory.Text;

                ClearStatusLabel();

                // The result of the completion message is not used, so every button leads to the
                // same next steps.
                MainWindow.TopMostMessageBox.Show(output, strProductName);
                if (isPostConversionReport == true)
                {
                    // The leading blank lines push the prompt text down inside the message box.
                    output = "\n\nClick OK to continue and view post-conversion report file. (Please ensure that you have any .csv viewer software installed before opening).";
                    MainWindow.TopMostMessageBox.Show(output, strProductName);
                }

                // The report file path does not depend on the destination chosen in this run.
                string strFile = FilePostConversionReport + evolutionFileExtension;

                if (File.Exists(strFile))
                {
                    Process.Start("explorer", strFile);
                }
                // Checking for the folder's existence avoids starting explorer for a destination
                // that was never created, for example when every item was skipped.
                if (Directory.Exists(strDestPath))
                {
                    Process.Start("explorer", strDestPath);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the finishing steps, such as ClearStatusLabel or Process.Start,
                // land here after any earlier steps have already run.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Matches ConvertFoldersMode16 except that items are converted with ConversionSource.EML.
        /// Folder creation, logging and the explorer steps are unchanged.
        /// </summary>
        private void ConvertFoldersMode18()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // The flag is checked before each item begins, so setting it during the
                        // last item changes nothing except which branch of the message check runs.
                        if (Is_Stop_Conversion)
                            break;

                        string temp = string.Empty;
                        int filePosition = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (filePosition != -1)
                        {
                            temp = (srcMboxFiles[i].ToString().Substring(filePosition + 1));
                        }

                        string strDestDir = txtBrowseDestinationDirectory.Text;

                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // The file name test uses temp, the part after the last backslash, not the
                        // full path.
                        if (isMUltipleAccount || temp.IndexOf(PleaseSelecttheSourceDirectory, 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                int length = strSourceDirectory.Length;
                                string infile = srcMboxFiles[i].ToString();
                                // An account name taken this way keeps any ".mbox" extension,
                                // because the trimming below runs only in the other branch.
                                Temp_MY_DOC_ACCOUNT_NAME = infile.Substring(length + 1);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // strDestDir already holds this value, so a checked chkCreateFolder
                            // keeps the root as the target.
                            if (chkCreateFolder.Checked == true)
                                strDestDir = txtBrowseDestinationDirectory.Text;

                            else
                            {
                                int position = strSourceDirectory.Length;
                                string strSourceInnerPath = string.Empty;

                                try
                                {
                                    // Skipping position + 1 characters drops the source folder and
                                    // its trailing separator, for example "C:\Mail" plus "\".
                                    strSourceInnerPath = srcMboxFiles[i].ToString().Substring((position) + 1);

                                    if (strSourceInnerPath.Length > 5)
                                    {
                                        string extension = strSourceInnerPath.Substring(strSourceInnerPath.Length - 5, 5);
                                        if (extension == ".mbox")
                                            strSourceInnerPath = strSourceInnerPath.Substring(0, strSourceInnerPath.Length - 5);
                                    }
                                }
                                catch
                                {
                                    strSourceInnerPath = string.Empty;
                                }

                                if (strSourceInnerPath == string.Empty)
                                {
                                    // The folder made here keeps the full file name, including any
                                    // ".mbox" extension, because temp is never trimmed.
                                    strDestDir = txtBrowseDestinationDirectory.Text + "\\" + temp;
                                    DirectoryInfo folderMake = Directory.CreateDirectory(strDestDir);
                                }
                                else
                                {
                                    filePosition = strSourceDirectory.LastIndexOf('\\');
                                    if (filePosition != -1)
                                    {
                                        while (filePosition != -1)
                                        {
                                            // The loop condition is reassigned here, so it depends
                                            // on the relative path from this point on.
                                            filePosition = strSourceInnerPath.IndexOf('\\');
                                            if (filePosition != -1)
                                            {
                                                string Foldername = strSourceInnerPath.Substring(0, filePosition);
                                                ConsistentFolderName(ref Foldername);
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                // Each pass shortens the relative path by one
                                                // segment, so a path with n backslashes takes n + 1
                                                // passes.
                                                strSourceInnerPath = strSourceInnerPath.Remove(0, filePosition + 1);
                                            }
                                            else
                                            {
                                                // This last segment may be a leftover ".mbox"-free
                                                // file name or, for a file without that extension,
                                                // the full file name.
                                                string Foldername = strSourceInnerPath;
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The item is converted as EML into strDestDir, which for nested sources
                        // is the innermost folder built above.
                        ReadFolderStructure((int)ConversionSource.EML, null, strDestDir, srcFoldersList[i].ToString(), "", null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        // The per-item message names the source file, for example
                        // "C:\Mail\Inbox.mbox: " followed by the exception text.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string output;
                if (Is_Stop_Conversion == true)
                    output = "Conversion Completed";
                else
                    output = "Conversion Completed";

                // The destination text is trimmed only for display and for the log name, not for
                // the explorer path.
                output += " to Folder " + txtBrowseDestinationDirectory.Text.Trim();

                try
                {
                    // The log name comes from the destination text, so different destinations give
                    // differently named output logs.
                    string strOutputFilePath = "\\Output Logs " + txtBrowseDestinationDirectory.Text.Trim();
                    SaveLogFile(strOutputFilePath);
                    if (Is_Stop_Conversion == true)
                    {
                        // Whether stopped or finished, this branch makes the same lost-files save.
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                    else
                    {
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                }
                catch
                {
                }

                // This captures the destination again after the loop, so a change to the text box
                // during the run would be reflected here.
                string strDestPath = txtBrowseDestinationDirectory.Text;

                ClearStatusLabel();

                // result is stored but never read, so the rest of the method runs no matter how
                // the box is closed.
                DialogResult result = MainWindow.TopMostMessageBox.Show(output, strProductName);
                if (isPostConversionReport == true)
                {
                    output = "\n\nClick OK to continue and view post-conversion report file. (Please ensure that you have any .csv viewer software installed before opening).";
                    // dr is not read either, so the report still opens whichever button is
                    // pressed.
                    DialogResult dr = MainWindow.TopMostMessageBox.Show(output, strProductName);
                }

                string strFile = FilePostConversionReport + evolutionFileExtension;

                // The report check runs before the folder check, so when both exist the report
                // opens first.
                if (File.Exists(strFile))
                {
                    Process.Start("explorer", strFile);
                }
                // Each existing target starts its own explorer process.
                if (Directory.Exists(strDestPath))
                {
                    Process.Start("explorer", strDestPath);
                }
            }
            catch (Exception ex)
            {
                // The outer catch does not call WriteLog, so failures outside the loop leave no
                // entry in the log file.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Matches the other three modes but passes ConversionSource.PDF, so every item is written
        /// out as PDF into the folder chosen for it.
        /// </summary>
        private void ConvertFoldersMode19()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // Stopping here still leaves the folders already created for earlier items
                        // in place.
                        if (Is_Stop_Conversion)
                            break;

                        string temp = string.Empty;
                        int filePosition = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (filePosition != -1)
                        {
                            // temp is taken before any branch, because both the account test and
                            // the empty-path fallback use it.
                            temp = (srcMboxFiles[i].ToString().Substring(filePosition + 1));
                        }

                        string strDestDir = txtBrowseDestinationDirectory.Text;

                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // The multiple-account flag wins over chkCreateFolder, which is read only
                        // in the else branch.
                        if (isMUltipleAccount || temp.IndexOf(PleaseSelecttheSourceDirectory, 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                int length = strSourceDirectory.Length;
                                string infile = srcMboxFiles[i].ToString();
                                // With source "C:\Mail" and file "C:\Mail\A\B.mbox", the account
                                // name is "A\B.mbox".
                                Temp_MY_DOC_ACCOUNT_NAME = infile.Substring(length + 1);
                            }
                            catch (Exception)
                            {
                                // Unlike other failures for this item, this one produces neither a
                                // log line nor a message box.
                                continue;
                            }
                        }
                        else
                        {
                            if (chkCreateFolder.Checked == true)
                                strDestDir = txtBrowseDestinationDirectory.Text;

                            else
                            {
                                int position = strSourceDirectory.Length;
                                string strSourceInnerPath = string.Empty;

                                try
                                {
                                    // This Substring may throw for a path shorter than the source,
                                    // and the catch then turns that into the empty-path fallback.
                                    strSourceInnerPath = srcMboxFiles[i].ToString().Substring((position) + 1);

                                    if (strSourceInnerPath.Length > 5)
                                    {
                                        // The last five characters are compared, which is the
                                        // length of ".mbox".
                                        string extension = strSourceInnerPath.Substring(strSourceInnerPath.Length - 5, 5);
                                        if (extension == ".mbox")
                                            strSourceInnerPath = strSourceInnerPath.Substring(0, strSourceInnerPath.Length - 5);
                                    }
                                }
                                catch
                                {
                                    strSourceInnerPath = string.Empty;
                                }

                                if (strSourceInnerPath == string.Empty)
                                {
                                    // The fallback bypasses ConsistentFolderName, so the file name
                                    // is used exactly as found.
                                    strDestDir = txtBrowseDestinationDirectory.Text + "\\" + temp;
                                    DirectoryInfo folderMake = Directory.CreateDirectory(strDestDir);
                                }
                                else
                                {
                                    // If strSourceDirectory has no backslash, the relative path is
                                    // ignored and the PDF output goes to the destination root.
                                    filePosition = strSourceDirectory.LastIndexOf('\\');
                                    if (filePosition != -1)
                                    {
                                        while (filePosition != -1)
                                        {
                                            filePosition = strSourceInnerPath.IndexOf('\\');
                                            if (filePosition != -1)
                                            {
                                                string Foldername = strSourceInnerPath.Substring(0, filePosition);
                                                // Normalizing happens before the existence check, so
                                                // the check looks at the same name that is then
                                                // created.
                                                ConsistentFolderName(ref Foldername);
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    // CreateDirectory also creates any missing parents,
                                                    // though each parent has already been made on an
                                                    // earlier pass.
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                // After "Work\Sub\Inbox" loses "Work\", the next
                                                // pass sees "Sub\Inbox".
                                                strSourceInnerPath = strSourceInnerPath.Remove(0, filePosition + 1);
                                            }
                                            else
                                            {
                                                string Foldername = strSourceInnerPath;
                                                if (!System.IO.Directory.Exists(strDestDir + "\\" + Foldername))
                                                {
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                    DirectoryInfo folderMake = System.IO.Directory.CreateDirectory(strDestDir);
                                                }
                                                else
                                                    strDestDir = strDestDir + "\\" + Foldername;
                                                // After this break, strDestDir holds the full nested
                                                // path that ReadFolderStructure receives.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // If srcFoldersList or srchItemDB is shorter than srcMboxFiles, indexing
                        // throws here, and the catch logs the item and skips it.
                        ReadFolderStructure((int)ConversionSource.PDF, null, strDestDir, srcFoldersList[i].ToString(), "", null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        // Each failing item brings up its own modal box, so many failures mean
                        // many clicks before the run ends.
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string output;
                if (Is_Stop_Conversion == true)
                    output = "Conversion Completed";
                else
                    output = "Conversion Completed";

                // Appended after the stop check, so both outcomes share the same folder suffix.
                output += " to Folder " + txtBrowseDestinationDirectory.Text.Trim();

                try
                {
                    string strOutputFilePath = "\\Output Logs " + txtBrowseDestinationDirectory.Text.Trim();
                    // The output log is saved before the lost-files log, and a failure in the
                    // first call skips the second.
                    SaveLogFile(strOutputFilePath);
                    if (Is_Stop_Conversion == true)
                    {
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                    else
                    {
                        string[] fla = { "\\Lost Files" };
                        SaveLogFile(String.Concat(fla));
                    }
                }
                catch
                {
                }

                string strDestPath = txtBrowseDestinationDirectory.Text;

                // The status label is cleared only after the logs have been saved.
                ClearStatusLabel();

                // This completion message is shown even when the run was stopped, with the same
                // wording.
                DialogResult result = MainWindow.TopMostMessageBox.Show(output, strProductName);
                if (isPostConversionReport == true)
                {
                    output = "\n\nClick OK to continue and view post-conversion report file. (Please ensure that you have any .csv viewer software installed before opening).";
                    DialogResult dr = MainWindow.TopMostMessageBox.Show(output, strProductName);
                }

                string strFile = FilePostConversionReport + evolutionFileExtension;

                // FilePostConversionReport with evolutionFileExtension is checked fresh here,
                // after every item has been processed.
                if (File.Exists(strFile))
                {
                    Process.Start("explorer", strFile);
                }
                if (Directory.Exists(strDestPath))
                {
                    // The destination folder opens last, after the report file when that file
                    // exists.
                    Process.Start("explorer", strDestPath);
                }
            }
            catch (Exception ex)
            {
                // Shows the bare message without a title, unlike the TopMostMessageBox calls,
                // which pass strProductName.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
