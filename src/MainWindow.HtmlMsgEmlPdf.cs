/*
 * Converts a queue of source mail files into HTML, MSG, EML or PDF output, with one method per
 * format that all follow the same steps. Each method walks srcMboxFiles by index, alongside
 * srcFoldersList and srchItemDB at the same index, and works out a destination folder for the
 * file, optionally rebuilding the source subfolder tree under the chosen destination. It then
 * hands the file to ReadFolderStructure with the matching ConversionSource value. The shared field
 * Temp_MY_DOC_ACCOUNT_NAME carries a relative source path into that call and is cleared at the
 * start of every pass. After the loop each method writes status text through WriteStatusFile,
 * calls ResetConversionControls, shows result dialogs and opens explorer.exe; PDF also prepares
 * the pdfVision field before its loop.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Cryptography;
using Chilkat;
using SautinSoft;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace PSTConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        #region HTML
        /// <summary>
        /// Converts every queued source file to HTML output and then reports the result. The
        /// destination is read from txtBrowseDestinationDirectory.Text on each pass and again after
        /// the loop, not captured once.
        /// </summary>
        private void HTML()
        {
            // This outer try covers the whole method: the loop, the status writing, the dialogs
            // and the process launches.
            try
            {
                // This loop converts one source file per pass. It stops early once
                // Is_Stop_Conversion is set. Any failure inside a pass is logged
                // and shown, and one bad file does not stop the rest.
                for (int index = 0; index < srcMboxFiles.Count; index++)
                {
                    // The stop flag is checked only at the top of each pass, so a file already
                    // handed to ReadFolderStructure finishes before the loop ends.
                    if (Is_Stop_Conversion)
                        break;

                    try
                    {


                        #region Add Folder Structure in the destination PST /EDB
                        // strZipEntryName holds the file name after the last backslash, for
                        // example C:\Src\Inbox.tbox gives Inbox.tbox. Only '\' is searched, so a
                        // path with no backslash leaves this empty.
                        string strZipEntryName = string.Empty;
                        int nIndex = srcMboxFiles[index].ToString().LastIndexOf('\\');
                        if (nIndex != -1)
                        {
                            strZipEntryName = srcMboxFiles[index].ToString().Substring(nIndex + 1);

                        }
                        // root_folder starts at the chosen destination and is extended only in the
                        // create-folder branch below.
                        string root_folder = txtBrowseDestinationDirectory.Text;
                        // Cleared on every pass so a relative path set for an earlier file is not
                        // passed to ReadFolderStructure for a file that takes the else branch.
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // This branch is taken when isMUltipleAccount is set, or
                        // when the file name starts with
                        // Constants.PartialMailMigrationSrcFileName. The name test ignores case
                        // and only matches at position 0. In this branch the destination root is
                        // left unchanged and no folders are created here. Only the relative source
                        // path is stored in Temp_MY_DOC_ACCOUNT_NAME for
                        // ReadFolderStructure.
                        if ((isMUltipleAccount || (strZipEntryName.IndexOf(Constants.PartialMailMigrationSrcFileName, 0, StringComparison.OrdinalIgnoreCase) == 0)))
                        {
                            try
                            {
                                // Only the length of strSourceDirectory is used, not its text, so
                                // this relies on every source path beginning with exactly that
                                // directory.
                                int intSourceLen = strSourceDirectory.Length;
                                string strSource_path = srcMboxFiles[index].ToString();

                                // The +1 skips the separator after the source directory. Example:
                                // strSourceDirectory "C:\Src" has length 6, so "C:\Src\Acc\Inbox"
                                // gives Substring(7) = "Acc\Inbox".
                                Temp_MY_DOC_ACCOUNT_NAME = strSource_path.Substring(intSourceLen + 1);
                            }
                            catch (System.Exception)
                            {
                                // Substring throws when the file path is shorter than the source
                                // directory plus one character; continue then skips
                                // ReadFolderStructure for this file, with no log entry or message.
                                continue;
                            }
                        }
                        else
                        {
                            // When chkCreateFolder is unchecked, every file is
                            // written straight into the chosen destination with no subfolders.
                            if (chkCreateFolder.Checked == false)
                            {
                                // This reassigns the value root_folder already holds, so output
                                // goes to the destination root.
                                root_folder = txtBrowseDestinationDirectory.Text;
                            }
                            else
                            {
                                // Same relative-path rule as the multi-account branch: the source
                                // directory length plus one separator is cut from the front.
                                int intSourceLen1 = strSourceDirectory.Length;
                                string iface_name = string.Empty;

                                try
                                {
                                    // Example: with strSourceDirectory "C:\Src",
                                    // "C:\Src\Inbox\Work.tbox" gives "Inbox\Work.tbox".
                                    iface_name = srcMboxFiles[index].ToString().Substring(intSourceLen1 + 1);
                                    // The test is strictly greater than five, so a relative name
                                    // that is exactly ".tbox" keeps its text.
                                    if (iface_name.Length > 5)
                                    {
                                        string extn = iface_name.Substring((iface_name.Length - 5), 5);
                                        // This compares only the last five characters, and the
                                        // match is case-sensitive. Only the trailing ".tbox" is
                                        // then cut.
                                        if (extn == ".tbox")
                                            iface_name = iface_name.Substring(0, iface_name.Length - 5);
                                    }
                                }
                                catch
                                {
                                    // Any failure while taking the relative path leaves iface_name
                                    // empty, which sends this file to the fallback folder below
                                    // instead of skipping it.
                                    iface_name = string.Empty;
                                }
                                if (iface_name == string.Empty)
                                {
                                    // Fallback: a single folder named after the source file,
                                    // extension included, for example dest\Inbox.tbox. If
                                    // strZipEntryName is empty this becomes the destination with a
                                    // trailing backslash. CreateDirectory returns the existing
                                    // folder when it is already there.
                                    root_folder = txtBrowseDestinationDirectory.Text + "\\" + strZipEntryName;
                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                }

                                else
                                {
                                    // Only the presence of a path separator in the source directory is
                                    // tested here. The index is then reused for scanning the
                                    // relative path.
                                    int nFolderIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    // When strSourceDirectory has no separator, the loop is
                                    // skipped and root_folder stays at the destination root even
                                    // though chkCreateFolder is checked.
                                    if (nFolderIndex != -1)
                                    {

                                        // Walks the relative path one segment at a time and
                                        // appends each segment to root_folder. Example:
                                        // "Inbox\Work" first yields "Inbox", giving dest\Inbox,
                                        // then "Work", giving dest\Inbox\Work.
                                        while (true)
                                        {
                                            nFolderIndex = iface_name.IndexOf('\\');
                                            if (nFolderIndex != -1)
                                            {

                                                // The segment is the text before the first backslash
                                                // of what remains of the relative path.
                                                string ifaceFolder = iface_name.Substring(0, nFolderIndex);
                                                // ifaceFolder is passed by ref, so the value the
                                                // call leaves in it, not the raw segment, becomes
                                                // the folder name.
                                                bool checkfolder = IsValidImapFolderNameCreation(ref ifaceFolder);
                                                // Both branches append the same segment. The Exists
                                                // check only decides whether CreateDirectory runs.
                                                // root_folder must grow before the next segment so
                                                // that nested folders chain correctly.
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                // Drops the segment and its separator. Example:
                                                // "Inbox\Work" with nFolderIndex 5 leaves "Work" for
                                                // the next pass.
                                                iface_name = iface_name.Remove(0, (nFolderIndex + 1));
                                            }
                                            else
                                            {
                                                // The last segment is the file name with any ".tbox"
                                                // already cut. It is used as it stands, without
                                                // IsValidImapFolderNameCreation, so each source file
                                                // gets its own folder named after it.
                                                string ifaceFolder = iface_name;
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                // The loop ends after the last segment; root_folder
                                                // then holds the full folder chain for this file.
                                                break;
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        // Passes the HTML source type, the computed root_folder, this file's entry
                        // from srcFoldersList and the relative path. The srchItemDB entry is cast
                        // with as, so a non-TreeNode entry arrives as null. If srcFoldersList or
                        // srchItemDB has fewer entries than srcMboxFiles, the index throws and the
                        // catch below handles it.
                        ReadFolderStructure((int)ConversionSource.HTML, null, root_folder, srcFoldersList[index].ToString(), string.Empty, null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[index] as TreeNode);
                        #endregion
                    }
                    catch (System.Exception ex)
                    {
                        // Per-file failures are logged and then shown in a modal box. The loop
                        // waits until that box is closed and then moves on to the next file.
                        WriteLog(srcMboxFiles[index] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[index] + ": " + ex.Message);
                    }

                }

                // The result text is built after the loop ends, whether it ran to the end or
                // stopped early.
                string _info = String.Empty;

                // A stopped run is reported with SuccessWebConversion instead of
                // SuccessConversion.
                if (this.Is_Stop_Conversion == true)
                    _info = Constants.SuccessWebConversion;
                else
                    _info = Constants.SuccessConversion;

                // The result line is the message, then a double-quote character, then the trimmed
                // destination path. Example: destination " D:\Out " gives the message followed by
                // "D:\Out.
                _info = _info + "\"" + txtBrowseDestinationDirectory.Text.Trim();
                // Any failure while writing status is swallowed, so the dialogs below still
                // appear.
                try
                {

                    // The status text is Constants.DestinationPathInformation followed directly by
                    // the trimmed destination, with no separator between them.
                    string strSaveStatusPath = Constants.DestinationPathInformation + txtBrowseDestinationDirectory.Text.Trim();

                    // WriteStatusFile is called twice in order: first with the destination text,
                    // then with the result message.
                    WriteStatusFile(strSaveStatusPath);

                    if (this.Is_Stop_Conversion == true)
                    {
                        // The result message is joined to HTMLIs32BitOnly with a newline.
                        // string.Concat over this one-element array returns that element
                        // unchanged.
                        string[] info = { Constants.SuccessWebConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }
                    else
                    {
                        // Same pairing as the stopped case, but using SuccessConversion.
                        string[] info = { Constants.SuccessConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }

                }
                catch
                {

                }

                // The destination is read into szFolder before ResetConversionControls runs, so
                // the folder opened later uses the value from before the reset.
                string szFolder = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                string szInformation = _info;

                // The result dialog is shown first, titled with strProductName.
                DialogResult dr = TopMostMessageBox.Show(szInformation, strProductName);

                // Trial runs get a second dialog with Constants.DemoConvertInformation after the
                // result dialog is closed.
                if (this.blnTrialVersion)
                {
                    szInformation = Constants.DemoConvertInformation;

                    DialogResult INFO = TopMostMessageBox.Show(szInformation, strProductName);

                }

                // Plain concatenation, so strProgramFilesPath has to end with a separator for this
                // to form a valid executable path.
                string szFile = this.strProgramFilesPath + @"Adobe\Reader 11.0\Reader\AcroRd32.exe";
                if (File.Exists(szFile))
                {
                    // The executable path is given to explorer.exe as its argument, and only when
                    // that file exists.
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFile);
                }
                // Opens the destination folder in explorer.exe, but only if it exists at this
                // point.
                if (Directory.Exists(szFolder))
                {
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFolder);
                }

            }

            catch (System.Exception ex)
            {

                // Only exceptions outside the per-file try land here, for example from the dialogs
                // or process launches. Every step after the throwing line is then skipped, which
                // can include ResetConversionControls.
                DialogResult result = MessageBox.Show(ex.Message);



            }
        }
        #endregion

        #region MSG
        /// <summary>
        /// Converts every queued source file to MSG output, using the same folder layout and
        /// reporting steps as HTML.
        /// </summary>
        void MSG()
        {
            try
            {
                // Same flow as HTML, but ConversionSource.MSG is passed to ReadFolderStructure.
                // Each pass handles one source file and stops early when
                // Is_Stop_Conversion is set. Failures in a pass are logged and shown.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    // Checked once per pass; a file already in conversion runs to its end.
                    if (Is_Stop_Conversion)
                        break;

                    try
                    {


                        #region Add Folder Structure in the destination PST /EDB
                        string strZipEntryName = string.Empty;
                        // File name after the last backslash, or empty when the path has none.
                        int nIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (nIndex != -1)
                        {
                            strZipEntryName = srcMboxFiles[i].ToString().Substring(nIndex + 1);

                        }
                        string root_folder = txtBrowseDestinationDirectory.Text;
                        // Reset on every pass so the relative path of an earlier file cannot reach
                        // a later one.
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // Files matching the prefix, or all files when
                        // isMUltipleAccount is set, keep the destination root.
                        // Only their relative path is passed on.
                        if ((isMUltipleAccount || (strZipEntryName.IndexOf(Constants.PartialMailMigrationSrcFileName, 0, StringComparison.OrdinalIgnoreCase) == 0)))
                        {
                            try
                            {
                                int intSourceLen = strSourceDirectory.Length;
                                string strSource_path = srcMboxFiles[i].ToString();

                                // Example: source "C:\Src" and file "C:\Src\Acc\Inbox" give
                                // "Acc\Inbox". The output root stays at the destination.
                                Temp_MY_DOC_ACCOUNT_NAME = strSource_path.Substring(intSourceLen + 1);
                            }
                            catch (System.Exception)
                            {
                                // A path too short for the cut makes Substring throw, and the file
                                // is skipped without a log entry.
                                continue;
                            }
                        }
                        else
                        {
                            // Unchecked means no subfolders: output goes to the destination root.
                            if (chkCreateFolder.Checked == false)
                            {
                                root_folder = txtBrowseDestinationDirectory.Text;
                            }
                            else
                            {
                                int intSourceLen1 = strSourceDirectory.Length;
                                string iface_name = string.Empty;

                                try
                                {
                                    // Relative path below the source directory, for example
                                    // "Inbox\Work.tbox".
                                    iface_name = srcMboxFiles[i].ToString().Substring(intSourceLen1 + 1);
                                    if (iface_name.Length > 5)
                                    {
                                        string extn = iface_name.Substring((iface_name.Length - 5), 5);
                                        // A case-sensitive match on the last five characters;
                                        // ".TBOX" would be kept.
                                        if (extn == ".tbox")
                                            iface_name = iface_name.Substring(0, iface_name.Length - 5);
                                    }
                                }
                                catch
                                {
                                    iface_name = string.Empty;
                                }
                                if (iface_name == string.Empty)
                                {
                                    // Fallback folder named after the whole file name, used when
                                    // the relative path could not be taken.
                                    root_folder = txtBrowseDestinationDirectory.Text + "\\" + strZipEntryName;
                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                }

                                else
                                {
                                    // Gate on strSourceDirectory containing a separator; the index
                                    // is then reused to scan iface_name.
                                    int nFolderIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (nFolderIndex != -1)
                                    {

                                        while (true)
                                        {
                                            // Each pass splits off the text before the first
                                            // backslash of the remaining relative path.
                                            nFolderIndex = iface_name.IndexOf('\\');
                                            if (nFolderIndex != -1)
                                            {

                                                string ifaceFolder = iface_name.Substring(0, nFolderIndex);
                                                // Inner segments pass through
                                                // IsValidImapFolderNameCreation by ref; the value it
                                                // leaves becomes the folder name.
                                                bool checkfolder = IsValidImapFolderNameCreation(ref ifaceFolder);
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                // Removes the segment plus its backslash, so the
                                                // next pass sees the rest of the path.
                                                iface_name = iface_name.Remove(0, (nFolderIndex + 1));
                                            }
                                            else
                                            {
                                                // The final segment, the file name without ".tbox",
                                                // becomes the innermost folder.
                                                string ifaceFolder = iface_name;
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                break;
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        // Same call as HTML but with ConversionSource.MSG. The three lists are
                        // read at the same index i.
                        ReadFolderStructure((int)ConversionSource.MSG, null, root_folder, srcFoldersList[i].ToString(), string.Empty, null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i] as TreeNode);

                        #endregion
                    }
                    catch (System.Exception ex)
                    {
                        // The failure is logged, then shown modally; the next file starts after
                        // the box is closed.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }
                string _info = string.Empty;

                // The stop flag picks the message text even though the loop has already finished.
                if (this.Is_Stop_Conversion == true)
                    _info = Constants.SuccessWebConversion;
                else
                    _info = Constants.SuccessConversion;

                // Message, a double quote, then the trimmed destination.
                _info = _info + "\"" + txtBrowseDestinationDirectory.Text.Trim();
                try
                {

                    #region Create Status file

                    // Destination info text, written as the first status entry.
                    string strSaveStatusPath = Constants.DestinationPathInformation + txtBrowseDestinationDirectory.Text.Trim();

                    // The first of two WriteStatusFile calls; the result message follows it.
                    WriteStatusFile(strSaveStatusPath);

                    if (this.Is_Stop_Conversion == true)
                    {
                        // The result message is followed by a newline and HTMLIs32BitOnly.
                        string[] info = { Constants.SuccessWebConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }
                    else
                    {
                        string[] info = { Constants.SuccessConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }

                    #endregion
                }
                catch
                {

                }

                // Captured before the controls are reset.
                string szFolder = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                string szInformation = _info;

                // Result dialog first; the trial notice, if any, follows it.
                DialogResult dr = TopMostMessageBox.Show(szInformation, strProductName);

                if (this.blnTrialVersion)
                {
                    szInformation = Constants.DemoConvertInformation;

                    DialogResult INFO = TopMostMessageBox.Show(szInformation, strProductName);

                }


                // Same fixed executable path as the other methods, appended to
                // strProgramFilesPath.
                string szFile = this.strProgramFilesPath + @"Adobe\Reader 11.0\Reader\AcroRd32.exe";
                if (File.Exists(szFile))
                {
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFile);
                }
                // The output folder is opened only if it exists.
                if (Directory.Exists(szFolder))
                {
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFolder);
                }
            }

            catch (System.Exception ex)
            {

                // Catches failures outside the per-file try; the steps after the throw are
                // skipped.
                MessageBox.Show(ex.Message);

            }
        }


        #endregion

        #region EML
        /// <summary>
        /// Converts every queued source file to EML output with the same per-file folder logic and
        /// end-of-run reporting as HTML and MSG.
        /// </summary>
        void EML()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    // The stop flag ends the loop before the next file starts.
                    if (Is_Stop_Conversion)
                        break;

                    try
                    {
                        #region Add Folder Structure in the destination PST /EDB
                        string strZipEntryName = string.Empty;
                        // Only backslashes are searched, so the name is empty for a path without
                        // one.
                        int nIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (nIndex != -1)
                        {
                            strZipEntryName = srcMboxFiles[i].ToString().Substring(nIndex + 1);

                        }
                        string root_folder = txtBrowseDestinationDirectory.Text;
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // IndexOf at position 0 with OrdinalIgnoreCase equal to 0 means the file
                        // name starts with the partial-migration prefix, in any letter case.
                        if ((isMUltipleAccount || (strZipEntryName.IndexOf(Constants.PartialMailMigrationSrcFileName, 0, StringComparison.OrdinalIgnoreCase) == 0)))
                        {
                            try
                            {
                                int intSourceLen = strSourceDirectory.Length;
                                string strSource_path = srcMboxFiles[i].ToString();

                                // Relative path below strSourceDirectory, passed on through
                                // Temp_MY_DOC_ACCOUNT_NAME; no folders are created for this file.
                                Temp_MY_DOC_ACCOUNT_NAME = strSource_path.Substring(intSourceLen + 1);
                            }
                            catch (System.Exception)
                            {
                                // Skips this file, with no log entry, when its path is shorter
                                // than the source directory plus one character.
                                continue;
                            }
                        }
                        else
                        {
                            if (chkCreateFolder.Checked == false)
                            {
                                root_folder = txtBrowseDestinationDirectory.Text;
                            }
                            else
                            {
                                int intSourceLen1 = strSourceDirectory.Length;
                                string iface_name = string.Empty;

                                try
                                {
                                    // Example: "C:\Src\Box\Sent.tbox" with source "C:\Src" gives
                                    // "Box\Sent.tbox", then "Box\Sent" after the extension is cut.
                                    iface_name = srcMboxFiles[i].ToString().Substring(intSourceLen1 + 1);
                                    if (iface_name.Length > 5)
                                    {
                                        string extn = iface_name.Substring((iface_name.Length - 5), 5);
                                        if (extn == ".tbox")
                                            iface_name = iface_name.Substring(0, iface_name.Length - 5);
                                    }
                                }
                                catch
                                {
                                    // Failure here falls through to the single fallback folder
                                    // below.
                                    iface_name = string.Empty;
                                }
                                if (iface_name == string.Empty)
                                {
                                    // Used when there is no relative path: the output folder is
                                    // named after the file, extension included.
                                    root_folder = txtBrowseDestinationDirectory.Text + "\\" + strZipEntryName;
                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                }

                                else
                                {
                                    // No separator in strSourceDirectory leaves root_folder at the
                                    // destination.
                                    int nFolderIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (nFolderIndex != -1)
                                    {

                                        while (true)
                                        {
                                            // The remaining relative path is scanned for the next
                                            // backslash on each pass.
                                            nFolderIndex = iface_name.IndexOf('\\');
                                            if (nFolderIndex != -1)
                                            {

                                                string ifaceFolder = iface_name.Substring(0, nFolderIndex);
                                                // The segment may be changed in place by this call
                                                // before it is used as a folder name.
                                                bool checkfolder = IsValidImapFolderNameCreation(ref ifaceFolder);
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                // Example: "Box\Sent" with index 3 becomes "Sent".
                                                iface_name = iface_name.Remove(0, (nFolderIndex + 1));
                                            }
                                            else
                                            {
                                                // Innermost folder: the file name without ".tbox",
                                                // taken as it stands.
                                                string ifaceFolder = iface_name;
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                break;
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        // Same call with ConversionSource.EML; srchItemDB[i] becomes null if it is
                        // not a TreeNode.
                        ReadFolderStructure((int)ConversionSource.EML, null, root_folder, srcFoldersList[i].ToString(), string.Empty, null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i] as TreeNode);
                        #endregion
                    }
                    catch (System.Exception ex)
                    {
                        // Logged and shown; the loop then continues with i + 1.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string _info = string.Empty;

                if (this.Is_Stop_Conversion == true)
                    _info = Constants.SuccessWebConversion;
                else
                    _info = Constants.SuccessConversion;

                // The completion line joins the message, a double quote and the trimmed
                // destination.
                _info = _info + "\"" + txtBrowseDestinationDirectory.Text.Trim();
                try
                {
                    #region Create Status file

                    string strSaveStatusPath = Constants.DestinationPathInformation + txtBrowseDestinationDirectory.Text.Trim();

                    // Status is written in two calls: destination first, then the result message.
                    WriteStatusFile(strSaveStatusPath);

                    if (this.Is_Stop_Conversion == true)
                    {
                        // A stopped run records SuccessWebConversion together with
                        // HTMLIs32BitOnly.
                        string[] info = { Constants.SuccessWebConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }
                    else
                    {
                        string[] info = { Constants.SuccessConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }
                    #endregion
                }
                catch
                {

                }

                // Read before ResetConversionControls so the folder opened later is the one used
                // for output.
                string szFolder = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                string szInformation = _info;
                DialogResult dr = TopMostMessageBox.Show(szInformation, strProductName);

                // Trial builds add a demo notice after the result dialog.
                if (this.blnTrialVersion)
                {
                    szInformation = Constants.DemoConvertInformation;

                    DialogResult INFO = TopMostMessageBox.Show(szInformation, strProductName);

                }

                string szFile = this.strProgramFilesPath + @"Adobe\Reader 11.0\Reader\AcroRd32.exe";
                if (File.Exists(szFile))
                {
                    // explorer.exe is started with the executable path only when that file exists.
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFile);
                }
                if (Directory.Exists(szFolder))
                {
                    // Opens the output folder when it is present on disk.
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFolder);
                }
            }

            catch (System.Exception ex)
            {
                // Exceptions that escape the per-file handling are shown here, and the remaining
                // steps are skipped.
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region PDF
        /// <summary>
        /// Converts every queued source file to PDF output. The pdfVision field is prepared once
        /// before the per-file loop, which is otherwise the same as in the other three methods.
        /// </summary>
        void PDF()
        {
            try
            {

                // The PdfVision instance is set up once before the loop and stored in
                // pdfVision. Errors here are ignored, so the loop still
                // runs even if setup failed.
                try
                {
                    // Each run of PDF replaces the pdfVision field with a new instance, which
                    // ReadFolderStructure can then use for every file of this run.
                    pdfVision = new SautinSoft.PdfVision();

                    // The serial is assigned from Constants.SerialNo before any file is handled.
                    pdfVision.Serial = Constants.SerialNo;

                    // Lets the library size each page automatically instead of using a fixed size.
                    pdfVision.PageStyle.PageSize.Auto();
                }
                catch
                {

                }

                for (int i = 0; i < srcMboxFiles.Count; i++)
                {

                    // The stop check comes after pdfVision is set up, so a stopped run still
                    // creates the instance.
                    if (Is_Stop_Conversion)
                        break;

                    try
                    {

                        #region Add Folder Structure in the destination PST /EDB
                        string strZipEntryName = string.Empty;
                        // File name after the last backslash; empty when the path has none.
                        int nIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (nIndex != -1)
                        {
                            strZipEntryName = srcMboxFiles[i].ToString().Substring(nIndex + 1);

                        }
                        string root_folder = txtBrowseDestinationDirectory.Text;
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;

                        // The multi-account flag or the partial-migration name prefix sends this
                        // file through without building folders.
                        if ((isMUltipleAccount || (strZipEntryName.IndexOf(Constants.PartialMailMigrationSrcFileName, 0, StringComparison.OrdinalIgnoreCase) == 0)))
                        {
                            try
                            {
                                int intSourceLen = strSourceDirectory.Length;
                                string strSource_path = srcMboxFiles[i].ToString();

                                // Example: source "C:\Src" and file "C:\Src\Acc\Inbox" give
                                // "Acc\Inbox".
                                Temp_MY_DOC_ACCOUNT_NAME = strSource_path.Substring(intSourceLen + 1);
                            }
                            catch (System.Exception)
                            {
                                // Skips the file without a log entry when the cut fails.
                                continue;
                            }
                        }
                        else
                        {
                            if (chkCreateFolder.Checked == false)
                            {
                                root_folder = txtBrowseDestinationDirectory.Text;
                            }
                            else
                            {
                                int intSourceLen1 = strSourceDirectory.Length;
                                string iface_name = string.Empty;

                                try
                                {
                                    // Relative path with the source directory and one separator
                                    // removed from the front.
                                    iface_name = srcMboxFiles[i].ToString().Substring(intSourceLen1 + 1);
                                    if (iface_name.Length > 5)
                                    {
                                        string extn = iface_name.Substring((iface_name.Length - 5), 5);
                                        // Exact, case-sensitive match of the last five characters
                                        // against ".tbox".
                                        if (extn == ".tbox")
                                            iface_name = iface_name.Substring(0, iface_name.Length - 5);
                                    }
                                }
                                catch
                                {
                                    iface_name = string.Empty;
                                }
                                if (iface_name == string.Empty)
                                {
                                    // Fallback folder named after the file when no relative path
                                    // is available.
                                    root_folder = txtBrowseDestinationDirectory.Text + "\\" + strZipEntryName;
                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                }

                                else
                                {
                                    // The destination root is kept when strSourceDirectory has no
                                    // separator.
                                    int nFolderIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (nFolderIndex != -1)
                                    {

                                        while (true)
                                        {
                                            // Splits the next segment off the front of the
                                            // remaining relative path.
                                            nFolderIndex = iface_name.IndexOf('\\');
                                            if (nFolderIndex != -1)
                                            {

                                                string ifaceFolder = iface_name.Substring(0, nFolderIndex);
                                                // The folder name is whatever this call leaves in
                                                // ifaceFolder.
                                                bool checkfolder = IsValidImapFolderNameCreation(ref ifaceFolder);
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                // The segment and its backslash are removed before
                                                // the next pass.
                                                iface_name = iface_name.Remove(0, (nFolderIndex + 1));
                                            }
                                            else
                                            {
                                                // The last segment, which is the file name without
                                                // ".tbox", becomes the innermost folder.
                                                string ifaceFolder = iface_name;
                                                if (!System.IO.Directory.Exists(root_folder + '\\' + ifaceFolder))
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                    DirectoryInfo di = Directory.CreateDirectory(root_folder);
                                                }
                                                else
                                                {
                                                    root_folder = root_folder + '\\' + ifaceFolder;
                                                }
                                                break;
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        // Hands the file to ReadFolderStructure with ConversionSource.PDF and the
                        // folder chain built above.
                        ReadFolderStructure((int)ConversionSource.PDF, null, root_folder, srcFoldersList[i].ToString(), string.Empty, null, null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i] as TreeNode);
                        #endregion
                    }
                    catch (System.Exception ex)
                    {
                        // Logged and shown modally; conversion resumes with the next file after
                        // the box is closed.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string _info = string.Empty;

                // Stopped runs report SuccessWebConversion and completed runs report
                // SuccessConversion.
                if (this.Is_Stop_Conversion == true)
                    _info = Constants.SuccessWebConversion;
                else
                    _info = Constants.SuccessConversion;

                // Message, double quote, trimmed destination.
                _info = _info + "\"" + txtBrowseDestinationDirectory.Text.Trim();
                try
                {

                    #region Create Status file
                    // First status entry: the destination info text with the trimmed destination
                    // appended.
                    string strSaveStatusPath = Constants.DestinationPathInformation + txtBrowseDestinationDirectory.Text.Trim();

                    // Errors from either WriteStatusFile call are swallowed by the empty catch.
                    WriteStatusFile(strSaveStatusPath);

                    if (this.Is_Stop_Conversion == true)
                    {
                        // The result message and HTMLIs32BitOnly, joined by a newline.
                        string[] info = { Constants.SuccessWebConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }
                    else
                    {
                        string[] info = { Constants.SuccessConversion + "\n" + Constants.HTMLIs32BitOnly };
                        WriteStatusFile(string.Concat(info));
                    }

                    #endregion
                }
                catch
                {

                }

                // Kept from before ResetConversionControls for the folder launch at the end.
                string szFolder = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                string szInformation = _info;

                // Result dialog, followed by the demo notice on trial builds.
                DialogResult dr = TopMostMessageBox.Show(szInformation, strProductName);

                if (this.blnTrialVersion)
                {
                    szInformation = Constants.DemoConvertInformation;

                    DialogResult INFO = TopMostMessageBox.Show(szInformation, strProductName);

                }

                // Fixed executable path under strProgramFilesPath; explorer.exe is launched with
                // it only when the file exists.
                string szFile = this.strProgramFilesPath + @"Adobe\Reader 11.0\Reader\AcroRd32.exe";
                if (File.Exists(szFile))
                {
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFile);
                }
                // Opens the output folder if it exists.
                if (Directory.Exists(szFolder))
                {
                    Process wmp = System.Diagnostics.Process.Start(@"explorer.exe", szFolder);
                }

            }

            catch (System.Exception ex)
            {
                // Reached only by failures outside the per-file try; the message is shown and the
                // method returns.
                MessageBox.Show(ex.Message);

            }
        }


        #endregion
    }
}
