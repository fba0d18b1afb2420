/*
 * Each method here runs one mailbox export: it starts a Word session through SautinSoft.UseOffice,
 * walks srcMboxFiles in order, and closes Word before reporting. For each index i, it works out an
 * output folder and an account name from the mailbox path relative to strSourceDirectory. It then
 * passes them to ReadFolderStructure with srcFoldersList[i] and srchItemDB[i], so those three
 * lists must line up by index. The three methods follow the same steps and pass the mode numbers
 * 7, 8 and 20 to ReadFolderStructure. Shared fields carry the state: Temp_MY_DOC_ACCOUNT_NAME is
 * rewritten per mailbox, Is_Stop_Conversion ends the loop early and picks the closing message, and
 * useOffice holds the Word session.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    partial class MainWindow
    {
        /// <summary>
        /// Exports every mailbox with mode 7, then logs, resets the controls, shows the closing
        /// messages and opens the destination folder; any exception outside the per-mailbox
        /// handling ends up in the outer catch as a plain message box.
        /// </summary>
        private void ExportMailboxesMode7()
        {
            try
            {
                // A failure while creating the UseOffice object or setting Serial is swallowed, so
                // the method still goes on to InitWord.
                try { useOffice = new SautinSoft.UseOffice(); useOffice.Serial = (StringResources.GetString(42022)); }
                catch { }
                try
                {
                    // InitWord must run before any mailbox is exported, because the loop below
                    // relies on the open Word session.
                    int status = useOffice.InitWord();
                    // A status of 4 stops the whole export before the loop, after showing a
                    // message; CloseWord and the closing report are then skipped too.
                    if (4 == status)
                    {
                        String text = StringResources.GetString(42045);

                        TopMostMessageBox.Show(text, strProductName);
                        return;
                    }
                }
                catch { }

                // Mailboxes are handled one at a time in list order, and each pass has its own
                // try, so one failed mailbox does not stop the rest.
                for (int i = 0; i < srcMboxFiles.Count; ++i)
                {
                    try
                    {

                        // The stop flag is read only at the start of each pass, so a mailbox
                        // already under way finishes before the loop exits.
                        if (Is_Stop_Conversion) break;

                        String strMailbox = String.Empty;
                        // strMailbox is the text after the last backslash, for example
                        // "C:\Src\Inbox" gives "Inbox"; with no backslash it stays empty.
                        Int32 iFileNameIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (-1 != iFileNameIndex)
                        {
                            strMailbox = srcMboxFiles[i].ToString().Substring(iFileNameIndex + 1);
                        }

                        // Every mailbox starts from the destination root, and the branches below
                        // may extend that path with subfolders.
                        String localFile1 = txtBrowseDestinationDirectory.Text;
                        // Reset each pass so an account name from the previous mailbox is not
                        // carried into a mailbox that takes the else branch.
                        Temp_MY_DOC_ACCOUNT_NAME = String.Empty;

                        // if this condition is true then we are creating PST for all the mailboxes on server
                        if ((true == isMUltipleAccount) || (0 == strMailbox.IndexOf(StringResources.GetString(21389), 0, StringComparison.OrdinalIgnoreCase)))
                        {
                            try
                            {
                                // Following may be case for all mailboxes
                                Int32 strMboxDir1Length = strSourceDirectory.Length;
                                String tempString1 = srcMboxFiles[i].ToString();
                                Temp_MY_DOC_ACCOUNT_NAME = tempString1.Substring(strMboxDir1Length + 1);

                            }
                            catch (Exception)
                            {
                                // if we have executed above block then we dont need Following

                                continue;
                            }
                        }
                        else
                        {
                            // With the checkbox set, output goes straight into the destination
                            // root and no subfolders are built from the source path.
                            if (chkCreateFolder.Checked)
                                localFile1 = txtBrowseDestinationDirectory.Text;
                            else
                            {
                                // The relative path drops the source directory plus one separator,
                                // hence the +1 in the start index below.
                                Int32 strMboxDir1Length = strSourceDirectory.Length;
                                string src = string.Empty;
                                try
                                {
                                    src = srcMboxFiles[i].ToString().Substring(strMboxDir1Length + 1);
                                    // The suffix test only runs for relative paths longer than 5
                                    // characters. When the last 5 characters match, only that
                                    // ending is cut.
                                    if (src.Length > 5)
                                    {
                                        string sb = src.Substring(src.Length - 5, 5);
                                        if (sb == (StringResources.GetString(25340)))
                                            src = src.Substring(0, src.Length - 5);
                                    }
                                }
                                catch
                                {
                                    // A path too short for Substring lands here with an empty src,
                                    // which selects the fallback folder below.
                                    src = string.Empty;
                                }

                                // An empty relative path means the mailbox sits at the source root
                                // or could not be cut, so a single folder named after strMailbox
                                // is used instead.
                                if (src == string.Empty)
                                {
                                    // The destination text, resource string 3783 and the mailbox
                                    // name are joined, and Directory.CreateDirectory also succeeds
                                    // when the folder already exists.
                                    localFile1 = txtBrowseDestinationDirectory.Text + StringResources.GetString(3783) + strMailbox;
                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                }
                                else
                                {
                                    // This index only acts as the loop's starting flag: if
                                    // strSourceDirectory has no separator, no subfolders are made
                                    // and localFile1 stays the destination root.
                                    iFileNameIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (-1 != iFileNameIndex)
                                    {
                                        // Each pass takes one backslash-separated part of src and
                                        // extends localFile1 by it. For example, src "A\B" first
                                        // takes "A" (index 1), making dest\A, and leaves "B". The
                                        // next pass finds no backslash, appends "B" to give
                                        // dest\A\B, and the index of -1 ends the loop.
                                        while (-1 != iFileNameIndex)
                                        {
                                            iFileNameIndex = src.IndexOf('\\');
                                            if (-1 != iFileNameIndex)
                                            {

                                                // Only parts that are followed by another backslash
                                                // go through IsValidImapFolderNameCreation, which
                                                // may rewrite sb before it is used as a folder name.
                                                // The last part is used as it stands.
                                                string sb = src.Substring(0, iFileNameIndex);
                                                IsValidImapFolderNameCreation(ref sb);
                                                // The existence check only decides whether
                                                // CreateDirectory runs; both branches extend
                                                // localFile1 by the same part.
                                                if (false == System.IO.Directory.Exists(localFile1 + '\\' + sb))
                                                {
                                                    localFile1 = localFile1 + '\\' + sb;
                                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                                }
                                                else
                                                    localFile1 = localFile1 + '\\' + sb;
                                                // Removing the part and its backslash moves the next
                                                // part to the front for the following pass.
                                                src = src.Remove(0, iFileNameIndex + 1);
                                            }
                                            else
                                            {
                                                // The last part has no backslash after it, so it is
                                                // taken whole. The -1 left in iFileNameIndex then
                                                // ends the while loop.
                                                string sb = src;
                                                if (false == System.IO.Directory.Exists(localFile1 + '\\' + sb))
                                                {
                                                    localFile1 = localFile1 + '\\' + sb;
                                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                                }
                                                else
                                                    localFile1 = localFile1 + '\\' + sb;
                                            }
                                        }
                                    }
                                }
                            }
                        }



                        // Any exception for this item is logged and shown by the catch below, and
                        // one failing mailbox does not stop the others.
                        ReadFolderStructure(7, null, localFile1, srcFoldersList[i].ToString(), "", null, null, null, null,
                        Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        // The error is both written to the log and shown with the mailbox path,
                        // and the loop then goes on to the next index.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                // CloseWord is wrapped on its own, so a failure while closing Word still lets the
                // closing report and folder opening run.
                try
                {
                    useOffice.CloseWord();
                }
                catch { }

                String msg11;
                String msg13;

                // The opening text of the message depends on whether the run was stopped or
                // finished; the destination path is appended to it below.
                if (Is_Stop_Conversion)
                    msg11 = StringResources.GetString(21593);
                else
                    msg11 = StringResources.GetString(21632);

                // The destination text is trimmed only for the messages and log lines. The folder
                // opened at the end uses the untrimmed text.
                msg11 += StringResources.GetString(21701) + txtBrowseDestinationDirectory.Text.Trim();

                String productId13;
                try
                {

                    // The log lines are written inside a try whose catch is empty, so a logging
                    // failure does not stop the closing messages.
                    productId13 = StringResources.GetString(21768) + txtBrowseDestinationDirectory.Text.Trim();

                    WriteLog(productId13);

                    // The same stop flag as above picks which closing line is written to the log.
                    if (Is_Stop_Conversion)
                    {
                        String url11 = StringResources.GetString(21807);
                        WriteLog(url11);
                    }
                    else
                    {

                        String url13 = StringResources.GetString(21862);
                        WriteLog(url13);
                    }
                }
                catch { }

                // The destination is read before ResetConversionControls, so the folder opened at
                // the end is the text as it stood during the export.
                String path1 = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                // The summary message box blocks until it is closed. Only after that do the trial
                // message and the process launches below run.
                DialogResult r112 = TopMostMessageBox.Show(msg11, strProductName);

                // Trial builds show one more message after the summary.
                if (true == blnTrialVersion)
                {

                    msg13 = StringResources.GetString(21947);

                    DialogResult r113 = TopMostMessageBox.Show(msg13, strProductName);
                }
                // The file is built from strProgramFilesPath and a resource string, and it is only
                // opened when it exists on disk.
                String f = strProgramFilesPath + StringResources.GetString(1887);
                if (true == System.IO.File.Exists(f))
                {

                    // The program to start is named by resource 22201, and the file path is its
                    // argument; the same program also opens the destination folder below.
                    Process.Start(StringResources.GetString(22201), f);
                }

                // The destination folder is opened only if it exists, so a missing or mistyped
                // destination path just skips this step.
                if (true == System.IO.Directory.Exists(path1))
                {
                    Process.Start(StringResources.GetString(22201), path1);

                }
            }
            catch (System.Exception excep)
            {
                // Errors from the setup, the summary or the launches come here and are shown
                // without being logged, unlike the per-mailbox errors.
                DialogResult r112 = MessageBox.Show(excep.Message);
            }
        }

        /// <summary>
        /// Exports every mailbox with mode 8. Setup, folder building and reporting follow the same
        /// steps as ExportMailboxesMode7.
        /// </summary>
        private void ExportMailboxesMode8()
        {
            try
            {
                // As in mode 7, an error while creating the UseOffice object is swallowed and
                // InitWord is still tried.
                try { useOffice = new SautinSoft.UseOffice(); useOffice.Serial = (StringResources.GetString(42022)); }
                catch { }
                try
                {
                    int status = useOffice.InitWord();
                    // Status 4 ends this export before any mailbox is read or Word is closed.
                    if (4 == status)
                    {
                        String text = StringResources.GetString(42045);
                        TopMostMessageBox.Show(text, strProductName);
                        return;
                    }
                }
                catch { }

                for (int i = 0; i < srcMboxFiles.Count; ++i)
                {
                    try
                    {
                        // The stop flag is tested once per mailbox. After a stop, the remaining
                        // entries are left and the stopped message is chosen below.
                        if (Is_Stop_Conversion) break;

                        String strMailbox = String.Empty;
                        Int32 iFileNameIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (-1 != iFileNameIndex)
                        {
                            strMailbox = srcMboxFiles[i].ToString().Substring(iFileNameIndex + 1);
                        }

                        String localFile1 = txtBrowseDestinationDirectory.Text;
                        // Cleared each pass so a mailbox on the else branch passes an empty
                        // account name to ReadFolderStructure.
                        Temp_MY_DOC_ACCOUNT_NAME = String.Empty;

                        // if this condition is true then we are creating PST for all the mailboxes on server
                        if ((true == isMUltipleAccount) || (0 == strMailbox.IndexOf(StringResources.GetString(21389), 0, StringComparison.OrdinalIgnoreCase)))
                        {
                            // On this branch the output stays at the destination root and only the
                            // account name is set. A path too short to cut makes Substring throw,
                            // and continue then skips the mailbox silently.
                            try
                            {
                                // Following may be case for all mailboxes
                                Int32 strMboxDir1Length = strSourceDirectory.Length;
                                String tempString1 = srcMboxFiles[i].ToString();
                                Temp_MY_DOC_ACCOUNT_NAME = tempString1.Substring(strMboxDir1Length + 1);
                            }
                            catch (Exception)
                            {
                                // if we have executed above block then we dont need Following

                                continue;
                            }
                        }
                        else
                        {
                            if (chkCreateFolder.Checked)
                                localFile1 = txtBrowseDestinationDirectory.Text;
                            else
                            {
                                Int32 strMboxDir1Length = strSourceDirectory.Length;
                                string src = string.Empty;
                                try
                                {
                                    // For source "C:\Src", a mailbox at "C:\Src\A\B" gives the
                                    // relative path "A\B", which becomes dest\A\B below.
                                    src = srcMboxFiles[i].ToString().Substring(strMboxDir1Length + 1);
                                    if (src.Length > 5)
                                    {
                                        string sb = src.Substring(src.Length - 5, 5);
                                        // This only applies to paths longer than 5 characters, and
                                        // only the ending is cut.
                                        if (sb == (StringResources.GetString(25340)))
                                            src = src.Substring(0, src.Length - 5);
                                    }
                                }
                                catch
                                {
                                    // A failed cut leaves src empty, which selects the folder
                                    // named after strMailbox.
                                    src = string.Empty;
                                }

                                if (src == string.Empty)
                                {
                                    // CreateDirectory is called without a prior existence check;
                                    // it returns the existing folder when there is one.
                                    localFile1 = txtBrowseDestinationDirectory.Text + StringResources.GetString(3783) + strMailbox;
                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                }
                                else
                                {
                                    iFileNameIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (-1 != iFileNameIndex)
                                    {
                                        // The while loop runs as long as the last IndexOf found a
                                        // backslash. Each pass adds one part of src to localFile1
                                        // and creates the folder when it is missing.
                                        while (-1 != iFileNameIndex)
                                        {
                                            iFileNameIndex = src.IndexOf('\\');
                                            if (-1 != iFileNameIndex)
                                            {

                                                string sb = src.Substring(0, iFileNameIndex);
                                                // The name check applies only to parts before a
                                                // backslash, and it may change sb before the folder
                                                // is made.
                                                IsValidImapFolderNameCreation(ref sb);
                                                if (false == System.IO.Directory.Exists(localFile1 + '\\' + sb))
                                                {
                                                    localFile1 = localFile1 + '\\' + sb;
                                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                                }
                                                else
                                                    localFile1 = localFile1 + '\\' + sb;
                                                // Drops the handled part and its separator, so the
                                                // next IndexOf finds the following boundary.
                                                src = src.Remove(0, iFileNameIndex + 1);
                                            }
                                            else
                                            {
                                                // The final part is appended whole. iFileNameIndex
                                                // is -1 here, so the loop stops after this pass.
                                                string sb = src;
                                                if (false == System.IO.Directory.Exists(localFile1 + '\\' + sb))
                                                {
                                                    localFile1 = localFile1 + '\\' + sb;
                                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                                }
                                                else
                                                    localFile1 = localFile1 + '\\' + sb;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Mode 8 is passed with the built folder, the folder list entry, the
                        // account name and the search item entry for the same index i.
                        ReadFolderStructure(8, null, localFile1, srcFoldersList[i].ToString(), "", null, null,
                        null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        // A per-mailbox failure is logged and shown with its path, and the export
                        // carries on with the next entry.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                try
                {
                    // Word is closed after the loop, whether the loop finished or was stopped, and
                    // any error from closing is ignored.
                    useOffice.CloseWord();
                }
                catch { }

                String msg12;
                String msg13;

                // The message reflects the stop flag as it stands after the loop.
                if (Is_Stop_Conversion)
                    msg12 = StringResources.GetString(21593);
                else
                    msg12 = StringResources.GetString(21632);
                msg12 += StringResources.GetString(21701) + txtBrowseDestinationDirectory.Text.Trim();

                String productId12;
                try
                {

                    // The log lines sit in a try with an empty catch, so a logging error does not
                    // block the summary or the folder opening.
                    productId12 = StringResources.GetString(21768) + txtBrowseDestinationDirectory.Text.Trim();

                    WriteLog(productId12);

                    if (Is_Stop_Conversion)
                    {
                        String url12 = StringResources.GetString(21807);
                        WriteLog(url12);
                    }
                    else
                    {

                        String url13 = StringResources.GetString(21862);
                        WriteLog(url13);
                    }
                }
                catch { }

                // Read before the controls are reset; the untrimmed text is what gets opened at
                // the end.
                String path1 = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                // The summary blocks until it is closed, and then the trial notice and launches
                // follow.
                DialogResult r121 = TopMostMessageBox.Show(msg12, strProductName);

                if (true == blnTrialVersion)
                {

                    msg13 = StringResources.GetString(21947);

                    DialogResult r122 = TopMostMessageBox.Show(msg13, strProductName);
                }

                // The extra file is opened only when it exists under strProgramFilesPath.
                String f = strProgramFilesPath + StringResources.GetString(1887);
                if (true == System.IO.File.Exists(f))
                {

                    Process.Start(StringResources.GetString(22201), f);
                }

                // The destination folder is opened last, and only if it exists.
                if (true == System.IO.Directory.Exists(path1))
                {

                    Process.Start(StringResources.GetString(22201), path1);

                }
            }
            catch (System.Exception excep)
            {
                // Catches errors outside the per-mailbox try, such as from message boxes or
                // process launches, and shows them without logging.
                MessageBox.Show(excep.Message);
            }
        }

        /// <summary>
        /// Exports every mailbox with mode 20, using the same setup, folder building, summary and
        /// launch steps as the mode 7 and mode 8 methods.
        /// </summary>
        private void ExportMailboxesMode20()
        {
            try
            {
                // As in the other modes, a failure here is ignored and the code goes on to
                // InitWord.
                try { useOffice = new SautinSoft.UseOffice(); useOffice.Serial = (StringResources.GetString(42022)); }
                catch { }
                try
                {
                    // A status of 4 shows a message and returns before the loop; the controls are
                    // then not reset by this method.
                    int status = useOffice.InitWord();
                    if (4 == status)
                    {
                        String text = StringResources.GetString(42045);
                        TopMostMessageBox.Show(text, strProductName);
                        return;
                    }
                }
                catch { }

                for (int i = 0; i < srcMboxFiles.Count; ++i)
                {
                    try
                    {
                        // A stop request is seen only between mailboxes, so the current
                        // ReadFolderStructure call is not interrupted.
                        if (Is_Stop_Conversion) break;

                        String strMailbox = String.Empty;
                        Int32 iFileNameIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');

                        if (-1 != iFileNameIndex)
                        {
                            // Example: "D:\Mail\Work" gives strMailbox "Work". This name is tested
                            // against resource 21389 and names the fallback folder.
                            strMailbox = srcMboxFiles[i].ToString().Substring(iFileNameIndex + 1);
                        }

                        String localFile1 = txtBrowseDestinationDirectory.Text;
                        // Cleared so a mailbox outside the multiple-account branch gets no account
                        // name from an earlier pass.
                        Temp_MY_DOC_ACCOUNT_NAME = String.Empty;
                        // if this condition is true then we are creating PST for all the mailboxes on server
                        if ((true == isMUltipleAccount) || (0 == strMailbox.IndexOf(StringResources.GetString(21389), 0, StringComparison.OrdinalIgnoreCase)))
                        {
                            // The account name is the path after strSourceDirectory and its
                            // separator. If Substring throws, this mailbox is skipped without
                            // being logged.
                            try
                            {
                                // Following may be case for all mailboxes
                                Int32 strMboxDir1Length = strSourceDirectory.Length;
                                String tempString1 = srcMboxFiles[i].ToString();
                                Temp_MY_DOC_ACCOUNT_NAME = tempString1.Substring(strMboxDir1Length + 1);

                            }
                            catch (Exception)
                            {
                                // if we have executed above block then we dont need Following

                                continue;
                            }
                        }
                        else
                        {
                            // A checked box keeps all output in the destination root, so mailboxes
                            // are not split into folders by source path.
                            if (chkCreateFolder.Checked)
                                localFile1 = txtBrowseDestinationDirectory.Text;
                            else
                            {
                                Int32 strMboxDir1Length = strSourceDirectory.Length;
                                string src = string.Empty;
                                try
                                {
                                    // The +1 skips the separator after strSourceDirectory; a
                                    // mailbox path shorter than that makes Substring throw and
                                    // leaves src empty.
                                    src = srcMboxFiles[i].ToString().Substring(strMboxDir1Length + 1);
                                    if (src.Length > 5)
                                    {
                                        string sb = src.Substring(src.Length - 5, 5);
                                        // The suffix is only tested when the path is longer than 5
                                        // characters. Only the ending is then cut.
                                        if (sb == (StringResources.GetString(25340)))
                                            src = src.Substring(0, src.Length - 5);
                                    }
                                }
                                catch
                                {
                                    src = string.Empty;
                                }

                                // Empty src, from a failed cut or a mailbox at the source root,
                                // sends output to one folder named after strMailbox.
                                if (src == string.Empty)
                                {
                                    localFile1 = txtBrowseDestinationDirectory.Text + StringResources.GetString(3783) + strMailbox;
                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                }
                                else
                                {
                                    // Used only so the loop below runs at all; the value is
                                    // replaced by the first src.IndexOf before it is read again.
                                    iFileNameIndex = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (-1 != iFileNameIndex)
                                    {
                                        while (-1 != iFileNameIndex)
                                        {
                                            // Each pass looks for the next backslash in what is
                                            // left of src. For example, "X\Y\Z" yields "X", then
                                            // "Y", then the last part "Z".
                                            iFileNameIndex = src.IndexOf('\\');
                                            if (-1 != iFileNameIndex)
                                            {

                                                string sb = src.Substring(0, iFileNameIndex);
                                                // Parts with a backslash after them pass through
                                                // IsValidImapFolderNameCreation, which may rewrite
                                                // sb before it names a folder.
                                                IsValidImapFolderNameCreation(ref sb);
                                                if (false == System.IO.Directory.Exists(localFile1 + '\\' + sb))
                                                {
                                                    localFile1 = localFile1 + '\\' + sb;
                                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                                }
                                                else
                                                    localFile1 = localFile1 + '\\' + sb;
                                                // The handled part and its backslash are cut so the
                                                // next pass starts at the following part.
                                                src = src.Remove(0, iFileNameIndex + 1);
                                            }
                                            else
                                            {
                                                // The last part takes this branch with
                                                // iFileNameIndex at -1, which ends the loop after it
                                                // is appended.
                                                string sb = src;
                                                if (false == System.IO.Directory.Exists(localFile1 + '\\' + sb))
                                                {
                                                    localFile1 = localFile1 + '\\' + sb;
                                                    DirectoryInfo childTempDir = Directory.CreateDirectory(localFile1);
                                                }
                                                else
                                                    localFile1 = localFile1 + '\\' + sb;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The lists are indexed by the same i, and errors for this one mailbox are
                        // logged and shown.
                        ReadFolderStructure(20, null, localFile1, srcFoldersList[i].ToString(), "", null, null,
                        null, null, Temp_MY_DOC_ACCOUNT_NAME, srchItemDB[i]);
                    }
                    catch (Exception ex)
                    {
                        // Logged and shown with the mailbox path; the loop then moves on to the
                        // next index.
                        WriteLog(srcMboxFiles[i] + ": " + ex.Message);
                        MessageBox.Show(srcMboxFiles[i] + ": " + ex.Message);
                    }
                }

                try
                {
                    // Closing Word is kept apart from the report, so an error here does not skip
                    // the messages.
                    useOffice.CloseWord();
                }
                catch { }

                String msg14;
                String msg13;
                // The stop flag after the loop decides whether the message reports a stopped or a
                // finished export.
                if (Is_Stop_Conversion)
                    msg14 = StringResources.GetString(21593);
                else
                    msg14 = StringResources.GetString(21632);
                msg14 += StringResources.GetString(21701) + txtBrowseDestinationDirectory.Text.Trim();

                String productId14;
                try
                {

                    // The trimmed destination is logged with a fixed prefix, and a second log line
                    // depends on the stop flag.
                    productId14 = StringResources.GetString(21768) + txtBrowseDestinationDirectory.Text.Trim();

                    WriteLog(productId14);

                    if (Is_Stop_Conversion)
                    {
                        String url14 = StringResources.GetString(21807);
                        WriteLog(url14);
                    }
                    else
                    {

                        String url13 = StringResources.GetString(21862);
                        WriteLog(url13);
                    }
                }
                catch { }

                // The destination is read before ResetConversionControls runs, for use in the
                // final launch.
                String path1 = txtBrowseDestinationDirectory.Text;
                ResetConversionControls();

                // Unlike the other modes, the summary's DialogResult is not kept; the flow after
                // it is the same.
                TopMostMessageBox.Show(msg14, strProductName);

                // Trial builds show a further message after the summary is closed.
                if (true == blnTrialVersion)
                {

                    msg13 = StringResources.GetString(21947);


                    DialogResult r143 = TopMostMessageBox.Show(msg13, strProductName);
                }

                // The program named by resource 22201 opens this file only when it exists.
                String f = strProgramFilesPath + StringResources.GetString(1887);
                if (true == System.IO.File.Exists(f))
                {

                    Process.Start(StringResources.GetString(22201), f);
                }

                // The destination folder is opened last, after all messages, and only when it
                // exists.
                if (true == System.IO.Directory.Exists(path1))
                {

                    Process.Start(StringResources.GetString(22201), path1);

                }
            }
            catch (System.Exception excep)
            {
                // Errors outside the per-mailbox try are shown here and are not written to the
                // log.
                DialogResult r134 = MessageBox.Show(excep.Message);
            }
        }


    }
}
