/*
 * Three conversion loops go through the selected sources in srcMboxFiles. For each source they
 * work out a destination folder and pass it to ReadFolderStructure with a mode number (9, 3 or 12)
 * and the entries of srcFoldersList and srchItemDB at the same index. In multiple-account mode, or
 * when the file name starts with a set prefix, the source path relative to strSourceDirectory goes
 * into the shared field Temp_MY_DOC_ACCOUNT_NAME. Otherwise that relative path is rebuilt as
 * nested folders under txtBrowseDestinationDirectory. After the loop, each method builds a
 * summary, calls ProcessLaunch, closes the notification, shows message boxes and opens a report
 * file and an output folder; the first method also packs the output into a tar.gz archive.
 * OpenMboxWriter keeps the shared mboxWriter and strMboxFilePath on the current MBOX file, and the
 * handlers at the end deal with closing the window and choosing the default output folder.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Aspose.Email.Storage.Mbox;

using Chilkat;

namespace PSTConverterWizard
{

    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Converts each source with mode 9, then packs the whole output root into a tar.gz file at
        /// strTarGzFilePath. A failure for one file is logged and shown, and the loop moves on to
        /// the next file. Any failure while archiving is swallowed, so the summary is still shown.
        /// </summary>
        private void ConvertBox2MboxFileWithMatchesFolder()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // The stop flag is only checked between files, so a stop request takes
                        // effect once the current ReadFolderStructure call returns, and it changes
                        // the summary text.
                        if (Is_Stop_Conversion)
                            break;
                        string strSourceFileName = string.Empty;
                        // The file name is the text after the last backslash, for example
                        // "C:\in\a\b.mbox" gives "b.mbox". With no backslash the name stays empty.
                        int newOne = srcMboxFiles[i].ToString().LastIndexOf(@"\");
                        if (newOne != -1)
                            strSourceFileName = srcMboxFiles[i].ToString().Substring(newOne + 1);
                        string destinationFilePath = txtBrowseDestinationDirectory.Text;
                        // Reset for each file so that an account name from the previous source is
                        // not passed on with this one.
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;
                        // Without folders-structure for MBOX files
                        if (isMUltipleAccount || strSourceFileName.IndexOf(Strings.GetString(21389), 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                // The account name is the path after strSourceDirectory and one
                                // separator character, for example directory "C:\in" and file
                                // "C:\in\acc\x.mbox" give "acc\x.mbox".
                                int strLength = strSourceDirectory.Length;
                                string strOutputFolder = srcMboxFiles[i].ToString();
                                // If the file path is shorter than the directory, Substring
                                // throws, and the continue skips this file without logging it or
                                // calling ReadFolderStructure.
                                Temp_MY_DOC_ACCOUNT_NAME = strOutputFolder.Substring((strLength + 1), (strOutputFolder.Length - (strLength + 1)));
                            }
                            catch (Exception) { continue; }
                        }
                        else
                        {
                            // With chkCreateFolder checked, everything for this file goes straight
                            // into the output root and no subfolders are created.
                            if (chkCreateFolder.Checked)
                                destinationFilePath = txtBrowseDestinationDirectory.Text;
                            else
                            {
                                int strLength = strSourceDirectory.Length;
                                string strOutputFolder = string.Empty;
                                try
                                {
                                    // Relative path of the source under strSourceDirectory. When
                                    // it is longer than five characters and ends with the
                                    // five-character text from Strings.GetString(25340), that
                                    // ending is dropped before the path is used for folder names.
                                    strOutputFolder = srcMboxFiles[i].ToString().Substring((strLength + 1), (srcMboxFiles[i].ToString().Length - (strLength + 1)));
                                    if (strOutputFolder.Length > 5)
                                    {
                                        string strCheckFor = strOutputFolder.Substring(strOutputFolder.Length - 5, 5);
                                        if (strCheckFor == Strings.GetString(25340))
                                            strOutputFolder = strOutputFolder.Substring(0, strOutputFolder.Length - 5);
                                    }
                                }
                                catch
                                {
                                    // A file that cannot be cut relative to the source directory
                                    // is handled like a single selected file, as the next branch
                                    // shows.
                                    strOutputFolder = string.Empty;
                                }
                                // Single PST file selected
                                if (strOutputFolder == string.Empty)
                                {
                                    // A folder named after the source file is made under the
                                    // output root. CreateDirectory does not fail when the folder
                                    // already exists.
                                    string strOutput = txtBrowseDestinationDirectory.Text + Strings.GetString(3783) + strSourceFileName;
                                    destinationFilePath = strOutput;
                                    System.IO.DirectoryInfo objDI = System.IO.Directory.CreateDirectory(destinationFilePath);
                                }
                                else
                                {
                                    // The tree is only rebuilt when the source folder path has a path
                                    // separator. Otherwise the destination stays at the output
                                    // root.
                                    int intStartOfFolder = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (intStartOfFolder != -1)
                                    {
                                        // Takes off one backslash-separated segment per pass and
                                        // appends it to destinationFilePath, creating it if
                                        // missing. For example "a\b\c" gives root\a, then
                                        // root\a\b, then root\a\b\c. Only the segments before the
                                        // last are passed through SanitizeFolderName.
                                        do
                                        {
                                            intStartOfFolder = strOutputFolder.IndexOf(@"\");
                                            if (intStartOfFolder != -1)
                                            {
                                                string strOutputFolder1 = strOutputFolder.Substring(0, intStartOfFolder);
                                                SanitizeFolderName(ref strOutputFolder1);
                                                if (!System.IO.Directory.Exists(destinationFilePath + @"\" + strOutputFolder1))
                                                {
                                                    destinationFilePath = destinationFilePath + @"\" + strOutputFolder1;
                                                    System.IO.DirectoryInfo objDI = System.IO.Directory.CreateDirectory(destinationFilePath);
                                                }
                                                else
                                                    destinationFilePath = destinationFilePath + @"\" + strOutputFolder1;
                                                // Drops the segment just handled and its backslash,
                                                // so the next pass sees the rest of the path.
                                                strOutputFolder = strOutputFolder.Remove(0, intStartOfFolder + 1);
                                            }
                                            else
                                            {
                                                string strOutputFolder1 = strOutputFolder;
                                                if (!System.IO.Directory.Exists(destinationFilePath + @"\" + strOutputFolder1))
                                                {
                                                    destinationFilePath = destinationFilePath + @"\" + strOutputFolder1;
                                                    System.IO.DirectoryInfo objDI = System.IO.Directory.CreateDirectory(destinationFilePath);
                                                }
                                                else
                                                    destinationFilePath = destinationFilePath + @"\" + strOutputFolder1;
                                                // The last segment has no backslash, so the loop
                                                // ends here after appending it.
                                                break;
                                            }
                                        } while (intStartOfFolder != -1);
                                    }
                                }
                            }
                        }
                        // srcFoldersList and srchItemDB are read with the same index as
                        // srcMboxFiles, so the three lists must stay in the same order and have
                        // the same length. Any exception for one file is logged and shown, and the
                        // loop goes on to the next file.
                        ReadFolderStructure(9, null, destinationFilePath, srcFoldersList[i].ToString(), string.Empty, null
                                                , null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    
                    }
                    catch (Exception ex)
                    {
                        // Uses the same index i, so the message names the file that failed.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }
                try
                {
                    string strPath = txtBrowseDestinationDirectory.Text;
                    // AnimationRunning(-1) is called before archiving starts, and
                    // AnimationRunning(-2) only after WriteTarGz succeeds.
                    AnimationRunning(-1);

                    Tar t = new Tar();
                    // Each step runs only when the step before it returned true: unlock, set the
                    // format, add the output root, then write the archive.
                    bool success = t.UnlockComponent(Strings.GetString(19126));
                    if (success == true)
                    {
                        t.WriteFormat = Strings.GetString(42946);
                        success = t.AddDirRoot(strPath);
                        if (success == true)
                        {
                            success = t.WriteTarGz(strTarGzFilePath);
                            if (success == true)
                            {
                                AnimationRunning(-2);
                                // The output root is deleted, with all its contents, only after
                                // the archive was written.
                                Directory.Delete(strPath, true);
                            }
                        }
                    }
                }
                catch
                {
                }
               
                    string strSummary;
                    if (Is_Stop_Conversion)
                        strSummary = Strings.GetString(21593);
                    else
                        strSummary = Strings.GetString(21632);
                    // The summary starts with stop or finish text and ends with the trimmed output
                    // root.
                    strSummary = strSummary + Strings.GetString(21701) + txtBrowseDestinationDirectory.Text.Trim();

                    string path = txtBrowseDestinationDirectory.Text;
                    // The parent of the output root is what gets opened later, for example
                    // "D:\out\run1" gives "D:\out". The root itself is gone when archiving
                    // succeeded.
                    int index = path.LastIndexOf(@"\");
                    if (index != -1)
                    {
                        path = path.Substring(0, index);
                    }
                    // A failure in ProcessLaunch is swallowed so the message boxes still appear.
                    try
                    {
                        string folder_ = Strings.GetString(21768) + path;
                        ProcessLaunch(folder_);
                        
                        if (Is_Stop_Conversion)
                            ProcessLaunch(Strings.GetString(21807));
                        else
                            ProcessLaunch(Strings.GetString(21862));

                    } catch
                    {
                    }
                    // The notification is closed before the modal summary box blocks this thread.
                    CloseNotify();
                    DialogResult result1 = TopMostMessageBox.Show(strSummary, strProductName);
                    // Trial versions get a second message box after the summary.
                    if (blnTrialVersion)
                    {
                        strSummary = Strings.GetString(21947);
                        DialogResult result2 = TopMostMessageBox.Show(strSummary, strProductName);
                    }

                    // open the merged PDFReports if exsits
                    string strPDF = strProgramFilesPath + Strings.GetString(1887);
                    // The report file under strProgramFilesPath and then the output folder are
                    // each passed to the program named by Strings.GetString(22201), and only if
                    // they exist.
                    if (System.IO.File.Exists(strPDF))
                        System.Diagnostics.Process.Start(Strings.GetString(22201), strPDF);
                    // Open folder where previous files were extracted
                    if (System.IO.Directory.Exists(path))
                        System.Diagnostics.Process.Start(Strings.GetString(22201), path);
                
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-file handler, such as those from the message
                // boxes or Process.Start, and shows only the message.
                DialogResult result1 = System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same per-file flow with mode 3, but no archive is written and the output root itself is
        /// opened at the end. The file name is also copied to the strSourceFileName field.
        /// </summary>
        private void ConvertFilesWithMatchesFolder()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        if (Is_Stop_Conversion)
                            break;
                        string strSourceFileName = string.Empty;
                        int newOne = srcMboxFiles[i].ToString().LastIndexOf(@"\");
                        if (newOne != -1)
                        {
                            strSourceFileName = srcMboxFiles[i].ToString().Substring(newOne + 1);
                            // The field is only set when the path has a backslash; otherwise it
                            // keeps the previous file's name.
                            this.strSourceFileName = strSourceFileName;
                        }
                        string destinationFilePath = txtBrowseDestinationDirectory.Text;
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;
                        if (isMUltipleAccount || strSourceFileName.IndexOf(Strings.GetString(21389), 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                string strInputFile = srcMboxFiles[i].ToString();
                                // Takes everything after the source directory and its separator; a
                                // path shorter than that throws and the file is skipped.
                                Temp_MY_DOC_ACCOUNT_NAME = strInputFile.Substring(strSourceDirectory.Length + 1);
                            }
                            catch (Exception) { continue; }
                        }
                        else if (chkCreateFolder.Checked)
                        {
                            destinationFilePath = txtBrowseDestinationDirectory.Text;
                        }
                        else
                        {
                            string strOutputFolder = string.Empty;
                            try
                            {
                                strOutputFolder = srcMboxFiles[i].ToString().Substring(strSourceDirectory.Length + 1);
                                // The same five-character ending test as in the mode 9 method,
                                // written as one condition.
                                if (strOutputFolder.Length > 5 && strOutputFolder.Substring(strOutputFolder.Length - 5, 5) == Strings.GetString(25340))
                                    strOutputFolder = strOutputFolder.Substring(0, strOutputFolder.Length - 5);
                            }
                            catch
                            {
                                strOutputFolder = string.Empty;
                            }

                            // If no relative path could be found, a folder named after the file is
                            // made under the output root.
                            if (strOutputFolder == string.Empty)
                            {
                                destinationFilePath = txtBrowseDestinationDirectory.Text + Strings.GetString(3783) + strSourceFileName;
                                System.IO.Directory.CreateDirectory(destinationFilePath);
                            }
                            else if (strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar) != -1)
                            {
                                // Each pass appends one segment and creates the folder if it is
                                // missing, so "a\b\c" gives root\a, root\a\b and root\a\b\c. Only
                                // the segments before the last are sanitized.
                                int intStartOfFolder;
                                do
                                {
                                    intStartOfFolder = strOutputFolder.IndexOf(@"\");
                                    string strFolderName = intStartOfFolder != -1 ? strOutputFolder.Substring(0, intStartOfFolder) : strOutputFolder;
                                    if (intStartOfFolder != -1)
                                        SanitizeFolderName(ref strFolderName);
                                    destinationFilePath = destinationFilePath + @"\" + strFolderName;
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                    // The rest of the path is only cut while a backslash remains;
                                    // the last segment ends the loop.
                                    if (intStartOfFolder != -1)
                                        strOutputFolder = strOutputFolder.Remove(0, intStartOfFolder + 1);
                                } while (intStartOfFolder != -1);
                            }
                        }
                        ReadFolderStructure(3, null, destinationFilePath, srcFoldersList[i].ToString(), string.Empty, null
                                                , null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string strSummary;
                if (Is_Stop_Conversion)
                    strSummary = Strings.GetString(21593);
                else
                    strSummary = Strings.GetString(21632);
                strSummary = strSummary + Strings.GetString(21701) + txtBrowseDestinationDirectory.Text.Trim();
                try
                {
                    // The launched text ends with the trimmed output root; any failure is
                    // swallowed.
                    ProcessLaunch(Strings.GetString(21768) + txtBrowseDestinationDirectory.Text.Trim());
                    if (Is_Stop_Conversion)
                        ProcessLaunch(Strings.GetString(21807));
                    else
                        ProcessLaunch(Strings.GetString(21862));
                }
                catch
                {
                }
                // Read before the message boxes, then checked with Directory.Exists before it is
                // opened.
                string strOutputPath = txtBrowseDestinationDirectory.Text;
                CloseNotify();
                DialogResult result1 = TopMostMessageBox.Show(strSummary, strProductName);
                if (blnTrialVersion)
                {
                    strSummary = Strings.GetString(21947);
                    DialogResult result2 = TopMostMessageBox.Show(strSummary, strProductName);
                }

                // open the merged PDFReports if exsits
                string strPDF = strProgramFilesPath + Strings.GetString(1887);
                if (System.IO.File.Exists(strPDF))
                    System.Diagnostics.Process.Start(Strings.GetString(22201), strPDF);
                // Open folder where previous files were extracted
                if (System.IO.Directory.Exists(strOutputPath))
                    System.Diagnostics.Process.Start(Strings.GetString(22201), strOutputPath);
            }
            catch (Exception ex)
            {
                DialogResult result1 = System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 12 flow. Whenever a folder for a file or a path segment is newly created, a
        /// matching MBOX file is started through OpenMboxWriter, so later writes go into that file.
        /// The summary wording depends on whether intOperationMode is EML.
        /// </summary>
        private void ConvertToMboxFilesWithMatchesFolder()
        {
            try
            {
                // The length of the source directory is read once and used to cut each relative
                // path.
                int iLength = strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        if (Is_Stop_Conversion)
                            break;
                        string strSourceFileName = string.Empty;
                        int newOne = srcMboxFiles[i].ToString().LastIndexOf(@"\");
                        if (newOne != -1)
                            strSourceFileName = srcMboxFiles[i].ToString().Substring(newOne + 1);
                        string destinationFilePath = string.Empty;
                        Temp_MY_DOC_ACCOUNT_NAME = string.Empty;
                        if (isMUltipleAccount || strSourceFileName.IndexOf(Strings.GetString(21389), 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            try
                            {
                                string strInputFile = srcMboxFiles[i].ToString();
                                Temp_MY_DOC_ACCOUNT_NAME = strInputFile.Substring(strSourceDirectory.Length + 1);
                                // In account mode the output root is the destination and no MBOX
                                // file is started here.
                                destinationFilePath = txtBrowseDestinationDirectory.Text;
                            }
                            catch (Exception) { continue; }
                        }
                        else
                        {
                            string strOutputFolder = string.Empty;
                            try
                            {
                                strOutputFolder = srcMboxFiles[i].ToString().Substring(iLength + 1);
                                if (strOutputFolder.Length > 5 && strOutputFolder.Substring(strOutputFolder.Length - 5, 5) == Strings.GetString(25340))
                                    strOutputFolder = strOutputFolder.Substring(0, strOutputFolder.Length - 5);
                            }
                            catch
                            {
                                strOutputFolder = string.Empty;
                            }

                            if (strOutputFolder == string.Empty)
                            {
                                // The folder is the output root plus the file name plus the suffix
                                // text from Strings.GetString(3829). The MBOX file has the same
                                // path without the suffix.
                                if (newOne != -1)
                                {
                                    destinationFilePath = txtBrowseDestinationDirectory.Text + @"\" + strSourceFileName + Strings.GetString(3829);
                                    if (!System.IO.Directory.Exists(destinationFilePath))
                                    {
                                        System.IO.Directory.CreateDirectory(destinationFilePath);
                                        // A new writer is only opened when the folder was just
                                        // created. If the folder already exists, mboxWriter stays
                                        // on whatever file it already had.
                                        OpenMboxWriter(txtBrowseDestinationDirectory.Text + @"\" + strSourceFileName);
                                    }
                                }
                            }
                            else
                            {
                                // The segment loop starts from the output root, because
                                // destinationFilePath starts empty in this method.
                                destinationFilePath = txtBrowseDestinationDirectory.Text;
                                if (strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar) != -1)
                                {
                                    int intStartOfFolder;
                                    do
                                    {
                                        intStartOfFolder = strOutputFolder.IndexOf(@"\");
                                        string strFolderName = intStartOfFolder != -1 ? strOutputFolder.Substring(0, intStartOfFolder) : strOutputFolder;
                                        if (intStartOfFolder != -1)
                                            SanitizeFolderName(ref strFolderName);
                                        if (!System.IO.Directory.Exists(destinationFilePath + @"\" + strFolderName))
                                        {
                                            // A missing segment gets an MBOX file named after it
                                            // in the current folder and a folder named after it
                                            // plus the suffix text. For example root "D:\out" and
                                            // segment "a" give a folder "D:\out\a" plus the suffix
                                            // and an MBOX file at "D:\out" joined to "a" by the
                                            // text from Strings.GetString(3783).
                                            string strMboxFile = destinationFilePath + Strings.GetString(3783) + strFolderName;
                                            destinationFilePath = destinationFilePath + @"\" + strFolderName + Strings.GetString(3829);
                                            System.IO.Directory.CreateDirectory(destinationFilePath);
                                            OpenMboxWriter(strMboxFile);
                                        }
                                        else
                                            destinationFilePath = destinationFilePath + @"\" + strFolderName;
                                        if (intStartOfFolder != -1)
                                            strOutputFolder = strOutputFolder.Remove(0, intStartOfFolder + 1);
                                    } while (intStartOfFolder != -1);
                                }
                            }
                        }
                        ReadFolderStructure(12, null, destinationFilePath, srcFoldersList[i].ToString(), string.Empty, null
                                                , null, null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                string strSummary;
                if (Is_Stop_Conversion)
                    strSummary = Strings.GetString(21593);
                else
                    strSummary = Strings.GetString(21632);
                string strResultPath = txtBrowseDestinationDirectory.Text.Trim();
                // EML runs and other runs end the summary with different texts before the output
                // path.
                if (intOperationMode == (int)ConversionSource.EML)
                    strSummary = strSummary + Strings.GetString(42953) + strResultPath;
                else
                    strSummary = strSummary + Strings.GetString(43078) + strResultPath;
                try
                {
                    ProcessLaunch(Strings.GetString(21768) + txtBrowseDestinationDirectory.Text.Trim());
                    if (Is_Stop_Conversion)
                        ProcessLaunch(Strings.GetString(21807));
                    else
                        ProcessLaunch(Strings.GetString(21862));
                }
                catch
                {
                }
                string strOutputPath = txtBrowseDestinationDirectory.Text;
                CloseNotify();
                // The summary box and the trial box are shown one after the other, and the results
                // are not used.
                TopMostMessageBox.Show(strSummary, strProductName);
                if (blnTrialVersion)
                {
                    strSummary = Strings.GetString(21947);
                    TopMostMessageBox.Show(strSummary, strProductName);
                }

                // open the merged PDFReports if exsits
                string strPDF = strProgramFilesPath + Strings.GetString(1887);
                if (System.IO.File.Exists(strPDF))
                    System.Diagnostics.Process.Start(Strings.GetString(22201), strPDF);
                // Open folder where previous files were extracted
                if (System.IO.Directory.Exists(strOutputPath))
                    System.Diagnostics.Process.Start(Strings.GetString(22201), strOutputPath);
            }
            catch (Exception ex)
            {
                DialogResult result1 = System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        // Starts a new MBOX file unless it already exists.
        private void OpenMboxWriter(string strMboxFile)
        {
            // The path is stored even when the file exists. In that case only strMboxFilePath
            // changes and mboxWriter stays as it was.
            strMboxFilePath = strMboxFile;
            if (!System.IO.File.Exists(strMboxFilePath))
            {
                if (mboxWriter != null)
                {
                    // The old writer is disposed before the new one is made, so only one MBOX file
                    // is held open at a time.
                    mboxWriter.Dispose();
                    mboxWriter = null;
                }
                mboxWriter = new MboxrdStorageWriter(strMboxFilePath, false);
            }
        }
       
        /// <summary>
        /// Cuts the input at the last place where the text from Strings.GetString(3783) appears.
        /// For example, a match at index 7 keeps the first 7 characters. With no match the input
        /// comes back unchanged.
        /// </summary>
        private string RemoveFilename(string strInput)
        {
            string strResult;
            int intStartOfFolder = strInput.LastIndexOf(Strings.GetString(3783));
            if (intStartOfFolder != -1)
                strResult = strInput.Substring(0, intStartOfFolder);
            else
                strResult = strInput;
            return strResult;
        }
        // Handle the ControlBox close button.
        private void MainWindow_Closing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // While threadConversion is set, the window cannot close. The thread is suspended
                // while the warning is shown, resumed afterwards, and the close is cancelled.
                if (threadConversion != null)
                {
                    threadConversion.Suspend();
                    string s = Strings.GetString(43191);
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result;
                    result = MessageBox.Show(s, strProductName, buttons, MessageBoxIcon.Exclamation);
                    threadConversion.Resume();
                    e.Cancel = true;
                    return;
                }

                // Only after a Yes answer are matching processes ended and the window allowed to
                // close; No cancels the close.
                string str = Strings.GetString(43367);
                DialogResult answer = MessageBox.Show(str, strProductName,
                                         MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                {
                    // When the user confirms, every process whose lower-case name contains the
                    // given text is killed. That text is a hidden string: when it is empty it
                    // would match every process on the machine, so an empty name ends none. An
                    // exception here is swallowed and the window still closes, because Cancel
                    // stays false.
                    foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
                    {
                        if (Strings.GetString(43408).Length > 0 && process.ProcessName.ToLower().Contains(Strings.GetString(43408)))
                            process.Kill();
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch
            {
            }
        }

        private void cb_textBox2_TextChanged(object sender, EventArgs e)
        {
        }

        private void cb_extractToCurrentDir_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cb_createFolder_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only acts when chkExtractToCurrentDir is visible. It fills the output box either with a
        /// new Desktop folder or with the parent of the source folder.
        /// </summary>
        private void SetSourceFolderBtn_Click(object sender, EventArgs e)
        {   
            if (chkExtractToCurrentDir.Visible)
            {
                if(!chkExtractToCurrentDir.Checked)
                {
                    // The folder name is the current time formatted by Strings.GetString(1916),
                    // joined to the Desktop path by the text from Strings.GetString(14018).
                    string mdat = DateTime.Now.ToString(Strings.GetString(1916));
                    string strDate = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    strDate = strDate + Strings.GetString(14018) + mdat;
                    txtBrowseDestinationDirectory.Text = strDate;
                    strOutputFolderNote = Strings.GetString(3745);
                    // The default-folder label is enabled only for this Desktop path and is
                    // disabled in the branch below.
                    lblDefaultOutputFolder.Enabled = true;
                }
                else
                {
                    // When the box is checked, the output goes to the parent of the source folder.
                    // If the source folder has no path separator, the output is the source folder
                    // itself.
                    int index = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                    if (index != -1)
                    {
                        txtBrowseDestinationDirectory.Text = strSourceDirectory.Substring(0, index);
                    }
                    else
                        txtBrowseDestinationDirectory.Text = strSourceDirectory;
                    // The same note text is set in both branches.
                    strOutputFolderNote = Strings.GetString(3745);
                    lblDefaultOutputFolder.Enabled = false;
                }
            } 
        }
    }
} 
