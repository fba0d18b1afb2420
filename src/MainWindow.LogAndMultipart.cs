/*
 * Writes diagnostic lines to a log file and joins the parts of a multipart message into one UTF-8
 * output file. WriteLog appends one line per call, opening and closing log.txt each time.
 * MergeMultipartMessage takes its parts from m_arrRtfPaths with its offset and length lists or,
 * when that list is empty, from subfolders of sDirName holding a body.txt. Both sources share the
 * output stream, a running character offset lOffset, and the lists m_arrRtfOffsets and
 * m_arrRtfLengths, which the method rewrites and extends as it writes. StoreBodyType is called for
 * each part before that part is written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;


namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {     
        /// <summary>
        /// Appends sLine and a line break to log.txt under m_sTempFilesPath and creates the file on
        /// the first call. Every exception, such as a missing folder or a locked file, is
        /// swallowed, so a logging failure never reaches the caller.
        /// </summary>
        private void WriteLog(string sLine)
        {
            try
            {
                StreamWriter sw;
                FileStream log = null;
                FileInfo logFile;
                string path = m_sTempFilesPath + "\\log.txt";
                logFile = new FileInfo(path);
                // Create makes a new empty file. Otherwise Append opens the existing file at its
                // end, so earlier lines are kept.
                if (!logFile.Exists)
                    log = logFile.Create();
                else
                    log = new FileStream(path, FileMode.Append);

                // Closing the writer also closes the FileStream under it. That releases log.txt
                // before the next call opens it again.
                sw = new StreamWriter(log);
                sw.WriteLine(sLine);
                sw.Close();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Builds sFileName from the collected body parts. Each part is written as
        /// "\r\nbodytype:1", a line break, its text and another line break, and its start and
        /// length are recorded in m_arrRtfOffsets and m_arrRtfLengths. A part that fails is left
        /// out and the merge goes on; the method then returns false, as it does when the output
        /// can't be written.
        /// </summary>
        private bool MergeMultipartMessage(string sFileName, string sDirName)
        {   //let's insert all attachments in the mime-text file
            try
            {
                bool bError = false;
                string s1stFile = sDirName;
                // FileMode.Create truncates any existing file at sFileName, so each call starts
                // from an empty output. FileShare.None keeps other openers out until the streams
                // are closed at the end.
                FileStream fsOut = new FileStream(sFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                // UTF8Encoding(false) writes no byte order mark, so the output begins directly
                // with the first part's text.
                StreamWriter swOut = new StreamWriter(fsOut, new UTF8Encoding(false));
                bool bDir = true;
                bool bIsDirectory = false;
                FileAttributes attr = 0;
                // bDir becomes false when the attributes can't be read, for example when sDirName
                // doesn't exist. That case is handled below in the same way as a directory.
                try { attr = File.GetAttributes(sDirName); }
                catch { bDir = false; }
                try
                {
                    // The string test also matches combined flags such as Directory | ReadOnly,
                    // which the equality test alone would miss.
                    if (bDir)
                        if (attr.ToString().IndexOf("Directory") != -1 || attr == FileAttributes.Directory)
                        {
                            bIsDirectory = true;
                        }
                }
                catch { }

                try
                {
                    // The else further down pairs with the inner if, so it runs when m_arrRtfPaths
                    // is empty. When sDirName names an existing file rather than a folder, neither
                    // branch runs and nothing is written. The empty output is then deleted at the
                    // end, and the method still returns true.
                    if (!bDir || bIsDirectory)
                    if (m_arrRtfPaths.Count > 0)
                    {
                        // lOffset counts the characters this method writes through swOut, starting
                        // from zero. Its value is stored as each part's new offset.
                        long lOffset = 0;
                        int i = 0;
                        // This pre-pass runs only when offsets were already recorded and the first
                        // path is an existing .txt file. It copies each recorded range of that
                        // file into the output in order and rewrites the lists so they describe
                        // the ranges' new positions.
                        if (m_arrRtfOffsets.Count > 0)
                        {
                            try
                            {
                                string sPath = m_arrRtfPaths[0];
                                if (sPath.LastIndexOf('\\') != -1)
                                {
                                    // A path with no '.' gives -1 here, and Remove throws; the
                                    // catch below turns that into bError. A path whose last '.'
                                    // lies in a folder name gives an extension containing a
                                    // backslash, which fails the .txt test.
                                    int iNdx = sPath.LastIndexOf('.');
                                    string sExt = sPath;
                                    sExt = sExt.Remove(0, iNdx);
                                    if (sExt == ".txt" && File.Exists(sPath))
                                    {
                                        FileStream fsRtf = new FileStream(sPath, FileMode.Open, FileAccess.Read);
                                        if (fsRtf != null)
                                        {
                                            // Example: take offsets [0, 120] and lengths [100,
                                            // 50], where the first range decodes to 98 characters.
                                            // Entry 0 becomes offset 0 and length 100. lOffset
                                            // then advances by 98 + 2, so entry 1 becomes offset
                                            // 100, and its length becomes the number of bytes
                                            // actually read.
                                            for (int ii = 0; ii < m_arrRtfOffsets.Count; ii++)
                                            {

                                                try
                                                {
                                                    // When m_bRtfCheck is set, the loop stops and later
                                                    // entries keep their old offsets and lengths.
                                                    if (m_bRtfCheck) break;
                                                    string sBodyType = "bodytype:" + (ii + 1);
                                                    string sNewLine = "\r\n";
                                                    //we can't just use offsets, because length is in bytes and offsets is in chars
                                                    long lCurrentLength = m_arrRtfLengths[ii];
                                                    long lCurrentOffset = m_arrRtfOffsets[ii];
                                                    // The offset is overwritten before the read. If the
                                                    // seek or read then throws, the entry already holds
                                                    // the new offset while its length is unchanged.
                                                    m_arrRtfOffsets[ii] = lOffset; //update offset
                                                    byte[] tempBuff = new byte[lCurrentLength];
                                                    fsRtf.Seek(lCurrentOffset, SeekOrigin.Begin);
                                                    int iRead = fsRtf.Read(tempBuff, 0, (int)lCurrentLength);
                                                    string tempRtfString = Encoding.UTF8.GetString(tempBuff, 0, iRead); //don't trust length, trust read
                                                    m_arrRtfLengths[ii] = iRead; //update length
                                                    swOut.Write(tempRtfString);
                                                    // The offset advances by decoded characters, not
                                                    // bytes. A range holding multi-byte UTF-8 text
                                                    // therefore moves later offsets by less than its
                                                    // stored byte length.
                                                    lOffset += tempRtfString.Length;
                                                    swOut.Write(sNewLine);
                                                    lOffset += sNewLine.Length;

                                                }
                                                catch
                                                {
                                                    bError = true;
                                                }
                                            }
                                            try
                                            {
                                                if (fsRtf != null)
                                                {
                                                    // The source is closed before the loop below, which
                                                    // may close the output and copy other files over it.
                                                    fsRtf.Close();
                                                    fsRtf = null;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                // Flushing writes the pre-pass text to the file now.
                                                // A failure here is ignored, and any text still
                                                // buffered is written when the writer closes.
                                                swOut.Flush();
                                            }
                                            catch
                                            {
                                            }
                                            // Index 0 has been consumed as the combined source
                                            // file, so the loop below starts at the second path and
                                            // writes to the same open output.
                                            i = 1;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                bError = true;
                            }
                        }
                        // Each remaining path is one part, numbered i + 1 for StoreBodyType. An
                        // existing .txt part replaces the output. Any other part is parsed as MIME
                        // text and appended between a bodytype header and a line break.
                        for (; i < m_arrRtfPaths.Count; i++)
                        {
                            try
                            {
                                if (m_bRtfCheck) break;
                                string sBodyType = "bodytype:" + (i + 1);
                                string[] sParam = { sBodyType };
                                // string.Concat over the one-element array gives the same string
                                // as sBodyType. StoreBodyType runs before the file is checked, so
                                // a part that later fails to open has still been stored.
                                StoreBodyType(string.Concat(sParam), true);
                                string sPath = m_arrRtfPaths[i];
                                if (sPath.LastIndexOf('\\') != -1)
                                {
                                    int iNdx = sPath.LastIndexOf('.');
                                    string sExt = sPath;
                                    sExt = sExt.Remove(0, iNdx);
                                    // An existing .txt part replaces the whole output: the streams
                                    // are closed, the file is copied over sFileName, and later
                                    // parts append after it. lOffset keeps its value, so offsets
                                    // recorded for later parts don't include the copied text.
                                    if (sExt == ".txt" && File.Exists(sPath))
                                    {
                                        swOut.Close();
                                        fsOut.Close();
                                        File.Copy(sPath, sFileName, true);
                                        // OpenOrCreate, followed by a seek to the end, appends
                                        // after the copied content instead of overwriting it.
                                        fsOut = new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                                        swOut = new StreamWriter(fsOut, new UTF8Encoding(false));
                                        fsOut.Seek(0, SeekOrigin.End);
                                        continue;
                                    }
                                }
                                // Any other path is opened for reading. A missing file throws
                                // here, and the outer catch sets bError for this part only.
                                using (FileStream fs = File.OpenRead(sPath))
                                {
                                    using (BinaryReader br = new BinaryReader(fs))
                                    {
                                        try
                                        {
                                            long lLen = fs.Length;
                                            // The buffer has 1000 spare chars beyond the byte
                                            // length. BinaryReader decodes as UTF-8, so iNum can
                                            // be below lLen for multi-byte text. s1 then carries
                                            // every unused slot as a trailing '\0'.
                                            char[] inFile = new char[lLen + 1000];
                                            int iNum = br.Read(inFile, 0, (int)lLen);
                                            string s1 = new string(inFile);
                                            char[] sParseChar = new char[1000];
                                            sParseChar[0] = '\0';
                                            // This case-sensitive test decides whether the
                                            // filename rewrite is tried. The later search for the
                                            // header position ignores case.
                                            if (lLen > 10 && s1.IndexOf("content-transfer-encoding:", 0) != -1)
                                            {
                                                int iDash1 = 0;
                                                int iDash2 = 0;
                                                bool bFound = false;
                                                bool bFound2 = false;
                                                // The scan back from lLen - 3 finds the last "--"
                                                // pair, and the second loop finds the last CR LF
                                                // before it. Example: for a file ending
                                                // "\r\n--XYZ--\r\n" with the CR at p, iDash1 = p + 7
                                                // and iDash2 = p. The name length is then 7 - 4 = 3,
                                                // and the name XYZ is copied from p + 4.
                                                for (int j = (int)lLen - 3; j >= 0; j--) //boundary ends with --
                                                    if (inFile[j] == '-' && inFile[j + 1] == '-')
                                                    {
                                                        iDash1 = j;
                                                        bFound = true;
                                                        break;
                                                    }
                                                if (bFound)
                                                {
                                                    for (int j = iDash1; j >= 0; j--)
                                                        if (inFile[j] == '\r' && inFile[j + 1] == '\n')
                                                        {
                                                            iDash2 = j;
                                                            bFound2 = true;
                                                            break;
                                                        }
                                                }

                                                // Only a name of 1 to 999 characters is taken, which
                                                // keeps it inside the 1000-slot sParseChar.
                                                // Otherwise sParseChar[0] stays '\0' and the rewrite
                                                // is skipped.
                                                if (bFound && bFound2 && iDash1 - iDash2 - 4 < 1000 && iDash1 - iDash2 - 4 > 0)
                                                {
                                                    Array.Copy(inFile, iDash2 + 4, sParseChar, 0, (iDash1 - iDash2 - 4));
                                                    // The Resize drops the terminator again and trims
                                                    // the array to exactly the name.
                                                    sParseChar[iDash1 - iDash2 - 4] = '\0';
                                                    Array.Resize(ref sParseChar, iDash1 - iDash2 - 4);
                                                }
                                                if (sParseChar[0] != '\0')
                                                {
                                                    s1 = new string(inFile);
                                                    int j = s1.IndexOf("content-transfer-encoding:", 0, StringComparison.OrdinalIgnoreCase);
                                                    // A header at index 0 is never rewritten, because j
                                                    // must be greater than zero.
                                                    if (j > 0)
                                                    {
                                                        // The search is case-insensitive, but the Replace
                                                        // below matches case exactly. The header's name is
                                                        // kept and its value, up to the CR, is cut, so the
                                                        // Replace puts the file name in its place.
                                                        j = j + "content-transfer-encoding:".Length;
                                                        // Only the value between the header name and the
                                                        // next CR is cut. A header with no CR after it is
                                                        // left as it is.
                                                        int jj = s1.IndexOf('\r', j);
                                                        if (jj != -1)
                                                        {
                                                            //fix for filenames which have a '
                                                            string s2 = "\r\nfilename=";
                                                            bool bApostrFound = false;
                                                            // A name that doesn't start with a double quote is
                                                            // wrapped in quotes; one that already starts with a
                                                            // quote is used as it is. Example: the name XYZ
                                                            // turns "content-transfer-encoding: base64\r\n" into
                                                            // "\r\nfilename=\"XYZ\"\r\n".
                                                            if (sParseChar[0] != '"')
                                                            {
                                                                bApostrFound = true;
                                                                s2 = s2 + '"';
                                                            }
                                                            s2 = s2 + new string(sParseChar);
                                                            if (bApostrFound) s2 += '"';
                                                            s1 = s1.Remove(j, (jj - j));
                                                            // Replace changes every exact-case occurrence in s1,
                                                            // not only the one whose value was cut. Any other
                                                            // such header loses its name but keeps its value.
                                                            s1 = s1.Replace("content-transfer-encoding:", s2);
                                                            // Removing the last 1000 characters drops padding
                                                            // from the text. inFile and lLen then match the
                                                            // edited text, so the Resize below is skipped.
                                                            s1 = s1.Remove(s1.Length - 1000, 1000);
                                                            inFile = s1.ToCharArray();
                                                            lLen = s1.Length;
                                                        }
                                                    }
                                                }
                                            }
                                            // The '\0' padding is cut when no filename fix removed it.
                                            if (inFile.Length > lLen) Array.Resize(ref inFile, iNum);
                                            // The recorded offset is where this part's
                                            // "\r\nbodytype:1" header starts in the output. The
                                            // recorded length is lLen plus 47. lLen is the file's
                                            // byte length when no rewrite happened and the edited
                                            // character count when one did.
                                            m_arrRtfOffsets.Add(lOffset);
                                            m_arrRtfLengths.Add(lLen + 43 + 2 + 2);
                                            string sBodyTypeX = "\r\nbodytype:1";
                                            string sNewLine = "\r\n";
                                            byte[] tBuff1 = Encoding.UTF8.GetBytes(sBodyTypeX);
                                            byte[] tBuff2 = Encoding.UTF8.GetBytes(sNewLine);
                                            byte[] tBuff3 = Encoding.UTF8.GetBytes(inFile);
                                            // Every appended part gets the header numbered 1,
                                            // whatever its index. lOffset advances by 12 + 2 +
                                            // inFile.Length + 2, so a 500-character part moves it
                                            // by 516.
                                            swOut.Write(sBodyTypeX);
                                            lOffset += sBodyTypeX.Length;
                                            swOut.Write(sNewLine);
                                            lOffset += sNewLine.Length;
                                            swOut.Write(inFile);
                                            lOffset += inFile.Length;
                                            swOut.Write(sNewLine);
                                            lOffset += sNewLine.Length;
                                            inFile = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            bError = true;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                bError = true;
                            }
                        }
                    }
                    else
                    {
                        // With no listed paths, the parts come from top-level subfolders of
                        // sDirName that match "message-rfc2822.eml". i counts the parts found so
                        // far and numbers them from 1.
                        long lOffset = 0;
                        int i = 0;
                        string sTempPath = "";
                        // When sDirName doesn't exist, GetDirectories throws. The catch around
                        // both branches then sets bError before any part is written.
                        string[] dirStrings = Directory.GetDirectories(sDirName, "message-rfc2822.eml", SearchOption.TopDirectoryOnly);
                        for (int j = 0; j < dirStrings.Length; j++)
                        {
                            if (m_bRtfCheck) break;
                            string sPath = dirStrings[j] + "\\body.txt";
                            // sTempPath keeps only the last folder name. That name locates this
                            // part's attachments under sDirName\attachments.
                            sTempPath = dirStrings[j];
                            int iNdx = sTempPath.LastIndexOf('\\');
                            if (iNdx != -1)
                            {
                                iNdx = sTempPath.LastIndexOf('\\');
                                sTempPath = sTempPath.Substring(iNdx + 1);
                            }
                            if (File.Exists(sPath))
                            {//also get all the attachments in this part
                                try
                                {
                                    // i is raised only when body.txt exists, so part numbers skip
                                    // folders that have no body.
                                    i++;
                                    string sBodyType = "bodytype:" + i;
                                    string[] sParam = { sBodyType };
                                    StoreBodyType(string.Concat(sParam), true);
                                    string sPath2 = sPath;
                                    iNdx = sPath2.LastIndexOf('\\');
                                    if (iNdx != -1)
                                    {
                                        iNdx = sPath2.LastIndexOf('.');
                                        string sExt = sPath2;
                                        sExt = sExt.Remove(0, iNdx);
                                        // An existing body.txt is copied over sFileName, which
                                        // replaces everything earlier parts wrote. The output is
                                        // then reopened at its end, in the same way as in the
                                        // listed-path branch.
                                        if (sExt == ".txt" && File.Exists(sPath2))
                                        {
                                            swOut.Close();
                                            fsOut.Close();
                                            File.Copy(sPath2, sFileName, true);
                                            fsOut = new FileStream(sFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                                            // The reopened writer uses the same UTF-8 encoding,
                                            // without a byte order mark, as the one created at the
                                            // start.
                                            swOut = new StreamWriter(fsOut, new UTF8Encoding(false));
                                            long lSize = fsOut.Seek(0, SeekOrigin.End);
                                            continue;
                                        }
                                    }
                                    using (FileStream fs = File.OpenRead(sPath2))
                                    {
                                        using (BinaryReader br = new BinaryReader(fs))
                                        {
                                            try
                                            {
                                                // Reading and the filename rewrite work as in the
                                                // listed-path branch: a padded UTF-8 char buffer,
                                                // the last "--" and CR LF bounding a name of 1 to
                                                // 999 characters, and a quoted "filename=" in place
                                                // of the header.
                                                long lLen = fs.Length;
                                                char[] inFile = new char[lLen + 1000];
                                                int iNum = br.Read(inFile, 0, (int)lLen);
                                                string s1 = new string(inFile);
                                                char[] sParseChar = new char[1000];
                                                sParseChar[0] = '\0';
                                                if (lLen > 10 && s1.IndexOf("content-transfer-encoding:", 0) != -1)
                                                {
                                                    int iDash1 = 0;
                                                    int iDash2 = 0;
                                                    bool bFound = false;
                                                    bool bFound2 = false;
                                                    for (int iPos1 = (int)lLen - 3; iPos1 >= 0; iPos1--) //boundary ends with --
                                                        if (inFile[iPos1] == '-' && inFile[iPos1 + 1] == '-')
                                                        {
                                                            iDash1 = iPos1;
                                                            bFound = true;
                                                            break;
                                                        }
                                                    if (bFound)
                                                    {
                                                        for (int iPos2 = iDash1; iPos2 >= 0; iPos2--)
                                                            if (inFile[iPos2] == '\r' && inFile[iPos2 + 1] == '\n')
                                                            {
                                                                iDash2 = iPos2;
                                                                bFound2 = true;
                                                                break;
                                                            }
                                                    }

                                                    if (bFound && bFound2 && iDash1 - iDash2 - 4 < 1000 && iDash1 - iDash2 - 4 > 0)
                                                    {
                                                        Array.Copy(inFile, iDash2 + 4, sParseChar, 0, (iDash1 - iDash2 - 4));
                                                        sParseChar[iDash1 - iDash2 - 4] = '\0';
                                                        Array.Resize(ref sParseChar, iDash1 - iDash2 - 4);
                                                    }
                                                    if (sParseChar[0] != '\0')
                                                    {
                                                        s1 = new string(inFile);
                                                        int iPos3 = s1.IndexOf("content-transfer-encoding:", 0, StringComparison.OrdinalIgnoreCase);
                                                        if (iPos3 > 0)
                                                        {
                                                            iPos3 = iPos3 + "content-transfer-encoding:".Length;
                                                            int iPos4 = s1.IndexOf('\r', iPos3);
                                                            if (iPos4 != -1)
                                                            {
                                                                string s2 = "\r\nfilename=";
                                                                bool bApostrFound = false;
                                                                if (sParseChar[0] != '"')
                                                                {
                                                                    bApostrFound = true;
                                                                    s2 = s2 + '"';
                                                                }
                                                                s2 = s2 + new string(sParseChar);
                                                                if (bApostrFound) s2 += '"';
                                                                s1 = s1.Remove(iPos3, (iPos4 - iPos3));
                                                                s1 = s1.Replace("content-transfer-encoding:", s2);
                                                                s1 = s1.Remove(s1.Length - 1000, 1000);
                                                                inFile = s1.ToCharArray();
                                                                lLen = s1.Length;
                                                            }
                                                        }
                                                    }
                                                }

                                                // DetachCloneFiles
                                                try
                                                {
                                                    //if not an empty file and attachments found, look for the attached files
                                                    if (lLen > 10 && s1.IndexOf("clonepages", 0) != -1)
                                                    {
                                                        // iPosStart stays 0, so each pass searches s1 from
                                                        // the start. Each match and the text after it are
                                                        // removed, so the loop ends when no marker or no
                                                        // following line break remains.
                                                        int iPosStart = 0;
                                                        while (true)
                                                        {
                                                            int iNdx2 = s1.IndexOf("v:imagedata src=\"cid:", iPosStart);
                                                            if (iNdx2 == -1) break;
                                                            // The match and the 34 characters from it are
                                                            // removed. The text from there up to the next CR LF
                                                            // is taken as a file name and removed too. These
                                                            // edits only steer the search: the text written to
                                                            // the output is inFile, which they leave unchanged.
                                                            s1 = s1.Remove(iNdx2, 34);
                                                            int iNdx3 = s1.IndexOf("\r\n", iNdx2);
                                                            if (iNdx3 == -1) break;
                                                            string sFile = s1.Substring(iNdx2, iNdx3 - iNdx2);
                                                            s1 = s1.Remove(iNdx2, sFile.Length);
                                                            string[] sTempParam = { sDirName, "\\attachments\\", sTempPath, "\\media\\", sFile };
                                                            string sPath4 = string.Concat(sTempParam);
                                                            string[] sTempParam2 = { sDirName, "\\attachments\\", sTempPath, "\\handler\\", sFile };
                                                            string sPath5 = string.Concat(sTempParam2);
                                                            // Only a file that exists under
                                                            // sDirName\attachments\<folder>\media is copied. It
                                                            // goes into a media folder beside sFileName and
                                                            // overwrites any file of the same name.
                                                            if (File.Exists(sPath4))
                                                            {
                                                                iNdx3 = sFileName.LastIndexOf('\\');
                                                                string sPath6 = sFileName.Substring(0, iNdx3 + 1);
                                                                sPath6 = sPath6 + "media\\"; //destination directory
                                                                string sMediaDir = Path.GetFullPath(sPath6);
                                                                string sTarget = Path.GetFullPath(sPath6 + sFile);
                                                                // A name that resolves outside the media folder, for
                                                                // example one containing ..\, is skipped without
                                                                // copying, and the search goes on.
                                                                if (!sTarget.StartsWith(sMediaDir, StringComparison.OrdinalIgnoreCase)) continue;
                                                                if (!Directory.Exists(sPath6)) Directory.CreateDirectory(sPath6);
                                                                sPath6 = sPath6 + sFile;
                                                                File.Copy(sPath4, sPath6, true);
                                                            }
                                                        }
                                                    }
                                                }
                                                catch { bError = true; }
                                                //end DetachCloneFiles

                                                if (inFile.Length > lLen) Array.Resize(ref inFile, iNum);
                                                // As in the other branch, the offset is where the
                                                // part's header starts, and the length is lLen plus
                                                // 47.
                                                m_arrRtfOffsets.Add(lOffset);
                                                m_arrRtfLengths.Add(lLen + 43 + 2 + 2);
                                                string sBodyTypeX = "\r\nbodytype:1";
                                                string sNewLine = "\r\n";
                                                byte[] tBuff1 = Encoding.UTF8.GetBytes(sBodyTypeX);
                                                byte[] tBuff2 = Encoding.UTF8.GetBytes(sNewLine);
                                                byte[] tBuff3 = Encoding.UTF8.GetBytes(inFile);
                                                swOut.Write(sBodyTypeX);
                                                lOffset += sBodyTypeX.Length;
                                                swOut.Write(sNewLine);
                                                lOffset += sNewLine.Length;
                                                swOut.Write(inFile);
                                                lOffset += inFile.Length;
                                                swOut.Write(sNewLine);
                                                lOffset += sNewLine.Length;
                                                inFile = null;
                                            }
                                            catch (Exception ex)
                                            {
                                                bError = true;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    bError = true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    bError = true;
                }
                try
                {
                    // swOut and fsOut may have been reassigned after a .txt copy, so these are the
                    // most recent streams. Closing the writer flushes any remaining text.
                    swOut.Close();
                    fsOut.Close();
                }
                catch
                {

                }
                try
                {
                    // A zero-length output is deleted, for example when no part was written. A
                    // non-empty output stays even when bError is set.
                    FileInfo test = new FileInfo(sFileName);
                    long size = test.Length;
                    if (size <= 0)
                    {
                        File.Delete(sFileName);
                    }
                }
                catch
                {
                }
                // The result is true only when no step raised an exception. Parts skipped because
                // m_bRtfCheck was set don't count as errors.
                return !bError;
            }
            catch
            {
            }
            return false;
        }

    }
}
