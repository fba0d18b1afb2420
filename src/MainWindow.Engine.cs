/*
 * Converts the messages of one source, a single file or a store-database container, into the
 * output of a mode number, and writes single messages to disk. ReadFolderStructure gathers the
 * message files and detects the mbox format. It builds the output location from the account-name
 * segments, parses each message with MimeKit and routes it to a PST folder, an mbox file or
 * WriteMessageFile. WriteMessageFile names the file after the subject. It writes EML, MSG and TXT
 * directly, renders HTML for the other formats, and uses MessageHeaders for the header block. The
 * stop flag is checked before each message, and per-message failures are logged without ending the
 * source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using MimeKit;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        /// <summary>
        /// Converts the messages of one source into the output of iMode: a file (an mbox file or
        /// one message) or a store-database folder node. The output folder is strDestination and
        /// one sub-folder per segment of strAccountName. The four object arguments are not used.
        /// </summary>
        private void ReadFolderStructure(int iMode, PersonalStorage pstStorage, string strDestination, string strSourcePath,
            string strSubFolder, object objFolder, object objStore, object objMessages, object objOptions,
            string strAccountName, TreeNode node)
        {
            List<string> listMessageFiles = new List<string>();
            bool blnMbox = false;
            // A path to an existing file is converted directly; anything else is looked up as a
            // store-database node.
            if (File.Exists(strSourcePath))
            {
                listMessageFiles.Add(strSourcePath);
                using (StreamReader reader = new StreamReader(strSourcePath))
                {
                    char[] start = new char[5];
                    // A file counts as mbox only if its first five characters are "From "; shorter
                    // files and all others are parsed as one message.
                    blnMbox = reader.Read(start, 0, 5) == 5 && new string(start) == "From ";
                }
            }
            else
            {
                foreach (StoreDBContainersTable table in listStoreDBContainers)
                {
                    // Only the container table bound to this tree node is used; with a null node
                    // nothing is found and the method returns below.
                    if (node == null || table.hItemDB != node)
                        continue;
                    // Cleared so that only what ConnectDB adds in this call is read at the
                    // AddRange below.
                    ListContentFiles.Clear();
                    ListEmailIndexes.Clear();
                    ListStartOffsets.Clear();
                    ListEndOffsets.Clear();
                    StreamWriter swNone = null;
                    // For example, C:\S\x\store.db gives C:\S\x\container.db. A path with no
                    // separator gives just \container.db, because Math.Max turns -1 into 0.
                    string strDB = table.szDBPath.Substring(0, Math.Max(0, table.szDBPath.LastIndexOfAny(new[] { '\\', '/' }))) + "\\container.db";
                    ConnectDB(strDB, ref swNone, table.szContainerID, true, strDB, 2);
                    listMessageFiles.AddRange(ListContentFiles);
                    break;
                }
            }
            // Returns before any folder, PST folder or file is created.
            if (listMessageFiles.Count == 0)
                return;

            // The output folder: one level per segment of the account name, the last without its
            // extension. Modes 9 and 12 write the last segment as an mbox file; mode 25 makes the
            // segments PST folders instead.
            string strFolder = strDestination;
            FolderInfo pstFolder = pstStorage == null ? null : pstStorage.RootFolder;
            // With an empty account name there are no segments, so the output goes to
            // strDestination and strLastName stays the source file name.
            string[] arrSegments = strAccountName.Length == 0 ? new string[0] : strAccountName.Split('\\');
            string strLastName = Path.GetFileNameWithoutExtension(strSourcePath.Replace('\\', Path.DirectorySeparatorChar));
            for (int i = 0; i < arrSegments.Length; i++)
            {
                string strSegment = arrSegments[i];
                // For example, Work\Inbox.mbox gives Work and Inbox. A name whose only dot is its
                // first character is kept whole.
                if (i == arrSegments.Length - 1 && strSegment.LastIndexOf('.') > 0)
                    strSegment = strSegment.Substring(0, strSegment.LastIndexOf('.'));
                IsValidImapFolderNameCreation(ref strSegment);
                if (i == arrSegments.Length - 1)
                    strLastName = strSegment;
                // For example, with Work\Inbox.mbox, mode 9 writes dest\Work\Inbox.mbox, mode 12
                // writes the file dest\Work\Inbox, and the file modes write into the folder
                // dest\Work\Inbox.
                if (pstFolder != null)
                    pstFolder = pstFolder.AddSubFolder(strSegment);
                else if (i < arrSegments.Length - 1 || (iMode != 12 && iMode != 9))
                    strFolder = strFolder + "\\" + strSegment;
            }
            if (pstFolder == null)
                Directory.CreateDirectory(strFolder);

            // Local to this call, unlike the shared mboxWriter field used by mode 12.
            MboxrdStorageWriter mboxFile = null;
            try
            {
                foreach (string strFile in listMessageFiles)
                {
                    using (FileStream stream = File.OpenRead(strFile))
                    {
                        MimeParser parser = new MimeParser(stream, blnMbox ? MimeFormat.Mbox : MimeFormat.Entity);
                        // A single-message file runs once; an mbox file loops until the parser
                        // reaches the end of the stream.
                        do
                        {
                            // Returning here still runs the finally block, so open mbox writers
                            // are closed.
                            if (Is_Stop_Conversion)
                                return;
                            // A parse failure is outside the inner try. It goes to the outer catch
                            // and ends the whole source, not just this message.
                            MimeMessage message = parser.ParseMessage();
                            // Counts across sources; StartConversion resets it to 0.
                            intTotalNumberofMessage++;
                            ShowStatus("Converting message " + intTotalNumberofMessage + ": " + message.Subject, true);
                            try
                            {
                                if (iMode == 25)
                                    pstFolder.AddMessage(message);
                                else if (iMode == 12)
                                {
                                    string strMboxFile = strFolder + "\\" + strLastName;
                                    // The open writer is reused while the target path is the same.
                                    if (mboxWriter == null || strMboxFilePath != strMboxFile)
                                        OpenMboxWriter(strMboxFile);
                                    mboxWriter.WriteMessage(message);
                                }
                                else if (iMode == 9)
                                {
                                    if (mboxFile == null)
                                        mboxFile = new MboxrdStorageWriter(strFolder + "\\" + strLastName + ".mbox", false);
                                    mboxFile.WriteMessage(message);
                                }
                                else
                                    WriteMessageFile(iMode, message, strFolder);
                            }
                            catch (Exception ex)
                            {
                                // Logged per message, and the loop goes on with the next one.
                                WriteLog(strFile + ": " + message.Subject + ": " + ex.Message);
                            }
                        } while (blnMbox && !parser.IsEndOfStream);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(strSourcePath + ": " + ex.Message);
            }
            finally
            {
                if (mboxFile != null)
                    mboxFile.Dispose();
                // The mode 12 writer is closed and cleared at the end of each call, so it is
                // shared only among messages of one source.
                if (iMode == 12 && mboxWriter != null)
                {
                    mboxWriter.Dispose();
                    mboxWriter = null;
                }
            }
        }

        /// <summary>Writes one message as a file of the mode's format, named after its subject.</summary>
        private void WriteMessageFile(int iMode, MimeMessage message, string strFolder)
        {
            // A null subject becomes empty, and after cleaning, an empty name becomes "No
            // Subject". Names are cut to 100 characters.
            string strName = message.Subject ?? string.Empty;
            DecodeText(ref strName);
            IsValidImapFolderNameCreation(ref strName);
            if (strName.Length > 100)
                strName = strName.Substring(0, 100);
            if (strName.Length == 0)
                strName = "No Subject";

            string strExtension;
            switch (iMode)
            {
                case (int)ConversionSource.HTML: strExtension = ".html"; break;
                case (int)ConversionSource.MSG: strExtension = ".msg"; break;
                case (int)ConversionSource.EML: strExtension = ".eml"; break;
                case (int)ConversionSource.PDF: strExtension = ".pdf"; break;
                case 3: strExtension = ".txt"; break;
                case 7: strExtension = ".doc"; break;
                case 8: strExtension = ".docx"; break;
                case 20: strExtension = ".rtf"; break;
                // Modes with no file format return before anything is written.
                default: return;
            }
            string strPath = strFolder + "\\" + strName + strExtension;
            // For example, if Hi.html exists, the next one is Hi (2).html, then Hi (3).html.
            for (int i = 2; File.Exists(strPath); i++)
                strPath = strFolder + "\\" + strName + " (" + i + ")" + strExtension;

            if (iMode == (int)ConversionSource.EML)
                message.WriteTo(strPath);
            else if (iMode == (int)ConversionSource.MSG)
            {
                // MSG is made by writing the message as EML into memory and converting that stream
                // into the new file.
                using (MemoryStream eml = new MemoryStream())
                using (FileStream msg = File.Create(strPath))
                {
                    message.WriteTo(eml);
                    eml.Position = 0;
                    MsgKit.Converter.ConvertEmlToMsg(eml, msg);
                }
            }
            else if (iMode == 3)
                File.WriteAllText(strPath, MessageHeaders(message, false) + "\r\n" + (message.TextBody ?? message.HtmlBody ?? string.Empty), Encoding.UTF8);
            else
            {
                // The HTML body is used as it is; a text-only body is HTML-escaped inside pre
                // tags.
                string strHtml = "<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(message.Subject ?? string.Empty) + "</title></head><body>"
                    + "<p>" + MessageHeaders(message, true) + "</p><hr>" + (message.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(message.TextBody ?? string.Empty) + "</pre>") + "</body></html>";
                if (iMode == (int)ConversionSource.HTML)
                {
                    File.WriteAllText(strPath, strHtml, Encoding.UTF8);
                    return;
                }
                // PDF, DOC, DOCX and RTF are converted from a temporary HTML file, which the
                // finally block deletes even when conversion fails.
                string strHtmlFile = Path.GetTempFileName();
                try
                {
                    File.WriteAllText(strHtmlFile, strHtml, Encoding.UTF8);
                    if (iMode == (int)ConversionSource.PDF)
                        pdfVision.ConvertHtmlFileToPdfFile(strHtmlFile, strPath);
                    else
                        useOffice.ConvertFile(strHtmlFile, strPath);
                }
                finally
                {
                    File.Delete(strHtmlFile);
                }
            }
        }

        /// <summary>The From, To, Cc, Date and Subject lines of a message, as text or as HTML.</summary>
        private static string MessageHeaders(MimeMessage message, bool blnHtml)
        {
            StringBuilder sb = new StringBuilder();
            // An unset date (MinValue) becomes empty; any other date uses the RFC 1123 "R" format.
            string[,] arrHeaders = { { "From", message.From.ToString() }, { "To", message.To.ToString() }, { "Cc", message.Cc.ToString() },
                { "Date", message.Date == DateTimeOffset.MinValue ? "" : message.Date.ToString("R") }, { "Subject", message.Subject ?? "" } };
            for (int i = 0; i < arrHeaders.GetLength(0); i++)
            {
                // Empty values are left out, so a message with no Cc has no Cc line.
                if (arrHeaders[i, 1].Length == 0)
                    continue;
                // Only values are HTML-escaped; the header names are fixed text.
                sb.Append(blnHtml ? "<b>" + arrHeaders[i, 0] + ":</b> " + WebUtility.HtmlEncode(arrHeaders[i, 1]) : arrHeaders[i, 0] + ": " + arrHeaders[i, 1]);
                sb.Append(blnHtml ? "<br>" : "\r\n");
            }
            return sb.ToString();
        }
    }
}
