/*
 * Reads a message store kept in SQLite files through System.Data.SQLite and turns it into data the
 * rest of the window uses. ConnectDB returns only success or failure. Its real output goes into
 * shared instance state: the index, offset and content-file lists, the folder records in
 * listStoreDBContainers, the message counter and the status line shown through ShowStatus, or
 * event text written to the caller's stream. These lists are appended to across calls, and only
 * the lookup pass clears three of them, so callers see results from earlier calls unless they
 * clear them first. Every row loop and column loop checks blnStopScan and Is_Stop_Conversion, so
 * setting either flag ends a pass early and keeps what was read so far.
 */
namespace PSTConverterWizard
{
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;

public partial class MainWindow : Form
{
    /// <summary>
    /// Picks one of three paths from the file name at the end of strDBPath. "container.db" with
    /// giIncredimailReadDb == 2 lists folders or collects message content files. "container.rdf"
    /// writes every live message as event text to FinalStream. Any other name reopens
    /// strSourcePath. A failed Open, a failed folder listing, and a failed Emails query return
    /// false; an error while matching a folder by file name is swallowed.
    /// </summary>
    public bool ConnectDB(string strDBPath, ref StreamWriter FinalStream, string strContainerID, bool blHeadersData, string strSourcePath, int giIncredimailReadDb)
    {
        // The status line is set before the path is examined, so it shows even when no branch
        // finds any work.
        this.ShowStatus("Loading Incredimail.", true);
        string fileName = "";
        // Only a backslash counts as a separator. A path without one leaves fileName empty, which
        // matches neither store name and falls through to the last branch; a bare "container.db"
        // with no folder goes there too.
        int index = strDBPath.LastIndexOf('\\');
        if (index != -1)
        {
            fileName = strDBPath.Substring(index + 1);
        }
        // The name test ignores case, so "Container.DB" also matches. The same name with any mode
        // other than 2 fails this test and the "container.rdf" test, so it reaches the last
        // branch.
        if ((string.Compare(fileName, "container.db", true) == 0) && (giIncredimailReadDb == 2))
        {
            // A missing file skips all work, and the method still returns true.
            if (File.Exists(strDBPath))
            {
                SQLiteConnection dbCon = null;
                try
                {
                    string connectionString = "Data Source=" + strDBPath + ";Version=3;";
                    dbCon = new SQLiteConnection(connectionString);
                    try
                    {
                        dbCon.Open();
                    }
                    catch (Exception)
                    {
                        // A failed open disposes dbCon and returns false.
                        dbCon.Dispose();
                        return false;
                    }
                    // The headers flag selects the message pass, which fills the shared lists.
                    // Without it, the folder pass reads the Containers table into
                    // listStoreDBContainers.
                    if (blHeadersData)
                    {
                        try
                        {
                            // COLLATE NOCASE is appended right after the parameter, so the Path
                            // comparison ignores case. DESC puts the newest received rows first.
                            string strSQL = "SELECT idEmail, DTReceivedDT, messageID ,Path FROM Emails WHERE idCnt == 4 AND Deleted == 0 AND MIMEShortHeader IS NOT NULL AND Path  == @containerId";
                            strSQL = strSQL + " ";
                            strSQL = strSQL + "COLLATE NOCASE ORDER BY DTReceivedDT DESC";
                            SQLiteCommand cmd = dbCon.CreateCommand();
                            cmd.CommandText = strSQL;
                            // A null container id is sent as an empty string, which matches only
                            // rows whose Path is empty.
                            cmd.Parameters.AddWithValue("@containerId", strContainerID ?? "");
                            SQLiteDataReader rdr = cmd.ExecuteReader();
                            while (rdr.Read())
                            {
                                // Either stop flag ends the row loop at the next row. A stop seen
                                // inside the column loop ends only that loop, so the half-read row
                                // is still handled below before this check ends the scan.
                                if (this.blnStopScan || this.Is_Stop_Conversion)
                                {
                                    break;
                                }
                                string emailId = "";
                                string emailFolder = "";
                                int emailIndex = -1;
                                long startValue = -1L;
                                long endValue = -1L;
                                // Columns are taken by position, not by name: 0 idEmail into
                                // emailId, 1 DTReceivedDT into emailFolder, 2 messageID into
                                // emailIndex and 3 Path into startValue.
                                int column = 0;
                                while (column < rdr.FieldCount)
                                {
                                    if (this.blnStopScan || this.Is_Stop_Conversion)
                                    {
                                        break;
                                    }
                                    // Any exception while reading one column is swallowed, and
                                    // that variable keeps its default. One bad column therefore
                                    // does not drop the whole row.
                                    try
                                    {
                                        string value = null;
                                        if ((column == 0) || (column == 1))
                                        {
                                            value = rdr.GetString(column);
                                            // An empty string counts as no value and leaves the
                                            // empty default in place.
                                            if (value.Length > 0)
                                            {
                                                switch (column)
                                                {
                                                    case 0:
                                                        emailId = value;
                                                        break;

                                                    case 1:
                                                        emailFolder = value;
                                                        break;
                                                }
                                            }
                                        }
                                        else if (column == 2)
                                        {
                                            emailIndex = rdr.GetInt32(column);
                                        }
                                        else if (column == 3)
                                        {
                                            startValue = rdr.GetInt32(column);
                                        }
                                        else if (column == 4)
                                        {
                                            endValue = rdr.GetInt32(column);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    column++;
                                }
                                // Rows with both offsets and no folder go to the offset lists.
                                // endValue is set only from a fifth column, so rows from this
                                // four-column query always take the content-file branch.
                                if (((emailFolder == "") && (startValue != -1L)) && (endValue != -1L))
                                {
                                    this.ListEmailIndexes.Add(emailIndex);
                                    this.ListStartOffsets.Add(startValue);
                                    this.ListEndOffsets.Add(endValue);
                                }
                                else if (strDBPath.LastIndexOf('\\') != -1)
                                {
                                    // The content file is looked for beside the database. For
                                    // strDBPath C:\Store\container.db, folder value F and id 7,
                                    // contentPath becomes C:\Store\Messages\F\7\Content.0. The
                                    // backslash test always passes here, because fileName is only
                                    // set when a backslash was found.
                                    int slash = strDBPath.LastIndexOf('\\');
                                    string contentPath = strDBPath.Substring(0, slash);
                                    contentPath = (contentPath + @"\Messages\") + emailFolder;
                                    contentPath = (contentPath + @"\") + emailId;
                                    contentPath = (contentPath + @"\") + "Content.0";
                                    // A row whose file is absent adds nothing, so the content path
                                    // and its index are added as a pair.
                                    if (File.Exists(contentPath))
                                    {
                                        this.ListContentFiles.Add(contentPath);
                                        this.ListEmailIndexes.Add(emailIndex);
                                        // The count shown is the size of ListEmailIndexes, which
                                        // this branch never clears, so it includes entries from
                                        // earlier calls.
                                        string status = "Counting : " + this.ListEmailIndexes.Count;
                                        this.ShowStatus(status, true);
                                    }
                                }
                            }
                            // When no start values were gathered, the first content path is
                            // dropped. That path belongs to the newest row, because of the DESC
                            // order. Its index is dropped with it, so the two lists stay in step.
                            if ((this.ListStartOffsets.Count == 0) && (this.ListContentFiles.Count > 0))
                            {
                                this.ListContentFiles.RemoveAt(0);
                                this.ListEmailIndexes.RemoveAt(0);
                            }
                        }
                        catch (Exception)
                        {
                            // A failed query closes dbCon and returns false. What was read
                            // before the failure stays in the lists.
                            dbCon.Close();
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Positions used: 0 idCnt into containerId, 1 IDPath into parentId, 3
                            // Cnt into label and 4 DisplayName into szFileName. Columns 2, 5, 6
                            // and 7 are read and ignored.
                            string strSQL = "SELECT idCnt, IDPath, Path, Cnt, DisplayName, Label, DTModifed, DTCreated  FROM Containers WHERE idCnt == 3";
                            SQLiteCommand cmd = dbCon.CreateCommand();
                            cmd.CommandText = strSQL;
                            SQLiteDataReader rdr = cmd.ExecuteReader();
                            while (rdr.Read())
                            {
                                // These are reset for each row, so a column that fails to read
                                // cannot carry a value over from the previous folder.
                                string containerId = "";
                                string parentId = "";
                                string label = "";
                                string szFileName = "";
                                if (this.blnStopScan || this.Is_Stop_Conversion)
                                {
                                    break;
                                }
                                int column = 0;
                                while (column < rdr.FieldCount)
                                {
                                    if (this.blnStopScan || this.Is_Stop_Conversion)
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        string value = rdr.GetString(column);
                                        if (value.Length > 0)
                                        {
                                            switch (column)
                                            {
                                                case 0:
                                                    containerId = value;
                                                    break;

                                                case 1:
                                                    parentId = value;
                                                    break;

                                                case 3:
                                                    label = value;
                                                    break;

                                                case 4:
                                                    szFileName = value;
                                                    break;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    column++;
                                }
                                // A row whose first column is empty or unreadable adds no record.
                                if (containerId.Length > 0)
                                {
                                    // Each record holds the database it came from and the read
                                    // mode, with no item handle yet. Records are added at the end
                                    // in query order, after whatever earlier calls stored.
                                    StoreDBContainersTable table = new StoreDBContainersTable {
                                        szDBPath = strDBPath,
                                        szContainerID = containerId,
                                        szFileName = szFileName,
                                        szLabel = label,
                                        szParentContainerID = parentId,
                                        hItemDB = null,
                                        giIncredimailReadDb = giIncredimailReadDb
                                    };
                                    this.listStoreDBContainers.AddLast(table);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A failure while listing folders closes dbCon and returns false.
                            // Entries already appended stay in the list.
                            dbCon.Close();
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                }
                // An exception outside the inner handlers, such as one while building the
                // connection, is swallowed above. dbCon can then still be null; the Close here
                // throws, the exception is caught, and the method returns true.
                try
                {
                    dbCon.Close();
                }
                catch (Exception)
                {
                }
            }
        }
        else if (string.Compare(fileName, "container.rdf", true) == 0)
        {
            this.ShowStatus("Converting Incredimail...", true);
            // The counter restarts at zero on each call to this branch, so status numbers count
            // only this database's messages.
            this.intTotalNumberofMessage = 0;
            SQLiteConnection rdfCon = null;
            try
            {
                string connectionString = "Data Source=" + strDBPath + ";Version=3;";
                rdfCon = new SQLiteConnection(connectionString);
                try
                {
                    rdfCon.Open();
                }
                catch (Exception)
                {
                    rdfCon.Dispose();
                    return false;
                }
                try
                {
                    // The query yields twelve columns, 0 to 11. Positions used: 1 SMPath, 2
                    // DTSentDT, 3 DTReceivedDT, 4 DTModifiedDT, 7 MsgIsIcon, 8
                    // MsgDeliverFolderFlags, 9 MIMEShortHeader, 10 messageID and 11 Path.
                    // Positions 0, 5 and 6 are ignored, and case 12 is never reached, so
                    // extraValue stays empty.
                    string strSQL = "SELECT idEmail, SMPath,  DTSentDT, DTReceivedDT, DTModifiedDT, DTClientSubmit, MsgIsRead, MsgIsIcon, MsgDeliverFolderFlags, MIMEShortHeader, messageID, Path FROM Emails WHERE idCnt == 4 AND Deleted == 0";
                    string smPath = "";
                    string sentDate = "";
                    string receivedDate = "";
                    string modifiedDate = "";
                    string iconFlag = "";
                    string folderFlags = "";
                    string shortHeader = "";
                    string messageId = "";
                    string emailPath = "";
                    string extraValue = "";
                    SQLiteCommand cmd = rdfCon.CreateCommand();
                    cmd.CommandText = strSQL;
                    SQLiteDataReader rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        // All fields are cleared at the top of each row. Without this, a column
                        // that fails to read would repeat the previous message's value.
                        smPath = "";
                        sentDate = "";
                        receivedDate = "";
                        modifiedDate = "";
                        iconFlag = "";
                        folderFlags = "";
                        shortHeader = "";
                        messageId = "";
                        emailPath = "";
                        extraValue = "";
                        // The stop check comes after the reset, so a stop ends the loop before
                        // anything is written for that row.
                        if (this.blnStopScan || this.Is_Stop_Conversion)
                        {
                            break;
                        }
                        int column = 0;
                        while (column < rdr.FieldCount)
                        {
                            if (this.blnStopScan || this.Is_Stop_Conversion)
                            {
                                break;
                            }
                            // As in the other passes, a column that throws on read is skipped, and
                            // an empty value counts as absent.
                            try
                            {
                                string value = rdr.GetString(column);
                                if (value.Length > 0)
                                {
                                    switch (column)
                                    {
                                        case 1:
                                            smPath = value;
                                            break;

                                        case 2:
                                            sentDate = value;
                                            break;

                                        case 3:
                                            receivedDate = value;
                                            break;

                                        case 4:
                                            modifiedDate = value;
                                            break;

                                        case 7:
                                            iconFlag = value;
                                            break;

                                        case 8:
                                            folderFlags = value;
                                            break;

                                        case 9:
                                            shortHeader = value;
                                            break;

                                        case 10:
                                            messageId = value;
                                            break;

                                        case 11:
                                            emailPath = value;
                                            break;

                                        case 12:
                                            extraValue = value;
                                            break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            column++;
                        }
                        // With no output stream, rows are still read, but nothing is written and
                        // the counter stays at zero. FinalStream is passed by reference but never
                        // reassigned here.
                        if (FinalStream != null)
                        {
                            // The status shows the counter plus one before the increment, so the
                            // first message reads "Converting Message : 1".
                            string status = "Converting Message : " + (this.intTotalNumberofMessage + 1);
                            this.ShowStatus(status, true);
                            this.intTotalNumberofMessage++;
                            // Each message becomes one block that opens with BEGIN:VEVENT and
                            // closes with END:VEVENT, with its lines separated by real CR LF
                            // pairs.
                            string eventText = "BEGIN:VEVENT";
                            eventText = eventText + "\r\n";
                            // The doubled backslashes put the four characters \r\n into the
                            // DESCRIPTION value as text, not as a line break, so the property
                            // stays on one line.
                            eventText = eventText + "DESCRIPTION:logfile=Container.log\\r\\nversion=_20150720";
                            eventText = eventText + "\r\n";
                            // With modified date A and received date B, the line is
                            // DTSTART:A;B;;;. An empty part still keeps its separator, as in
                            // DTSTART:;B;;;. The sent date is used only when both are empty, and
                            // with all three empty no DTSTART line is written.
                            if ((modifiedDate.Length > 0) || (receivedDate.Length > 0))
                            {
                                eventText = (eventText + "DTSTART:") + modifiedDate;
                                eventText = (eventText + ";") + receivedDate;
                                eventText = ((eventText + ";") + ";") + ";";
                                eventText = eventText + "\r\n";
                            }
                            else if (sentDate.Length > 0)
                            {
                                eventText = (eventText + "DTSTART:") + sentDate;
                                eventText = eventText + "\r\n";
                            }
                            // DTSTAMP takes the same two dates in reverse order, each preceded by
                            // a space, plus a trailing space. Received B and modified A give
                            // "DTSTAMP: B A ".
                            if ((modifiedDate.Length > 0) || (receivedDate.Length > 0))
                            {
                                eventText = ((eventText + "DTSTAMP:") + " ") + receivedDate;
                                eventText = ((eventText + " ") + modifiedDate) + " ";
                                eventText = eventText + "\r\n";
                            }
                            // Each property below is written only when its value is non-empty, in
                            // a fixed order. A missing column just drops its line.
                            if (iconFlag.Length > 0)
                            {
                                eventText = (eventText + "CLASS:") + iconFlag;
                                eventText = eventText + "\r\n";
                            }
                            if (folderFlags.Length > 0)
                            {
                                eventText = (eventText + "COMMENT:") + folderFlags;
                                eventText = eventText + "\r\n";
                            }
                            if (shortHeader.Length > 0)
                            {
                                eventText = (eventText + "CONTACT:") + shortHeader;
                                eventText = eventText + "\r\n";
                            }
                            if (emailPath.Length > 0)
                            {
                                eventText = ((eventText + "LOCATION:") + emailPath) + ";";
                                eventText = eventText + "\r\n";
                            }
                            if (messageId.Length > 0)
                            {
                                eventText = (eventText + "X-IMM-IG-MSG-TYPE:") + messageId;
                                eventText = eventText + "\r\n";
                            }
                            if (smPath.Length > 0)
                            {
                                eventText = (eventText + "URL:") + smPath;
                                eventText = eventText + "\r\n";
                            }
                            if (extraValue.Length > 0)
                            {
                                eventText = (eventText + "NAME:") + extraValue;
                                eventText = eventText + "\r\n";
                            }
                            // The stamp is the UTC time on a 24-hour clock, as its Z says. Messages
                            // written within the same second share one X-UID.
                            string stamp = DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'");
                            eventText = (eventText + "X-UID:") + stamp;
                            eventText = eventText + "\r\n";
                            eventText = (eventText + "END:VEVENT") + "\r\n";
                            // The whole block is written in one call. No flush happens here, so
                            // the caller's stream decides when the text reaches its target.
                            FinalStream.Write(eventText);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed query or write closes rdfCon and returns false.
                    rdfCon.Close();
                    return false;
                }
            }
            catch (Exception)
            {
            }
            // If building the connection failed, the exception was swallowed above and rdfCon is
            // still null. This Close then throws, the exception is caught, and the result stays
            // true.
            try
            {
                rdfCon.Close();
            }
            catch (Exception)
            {
            }
        }
        else
        {
            // From here the source path replaces strDBPath, so the opened file and each record's
            // szDBPath use the source path. fileName still comes from the original strDBPath.
            strDBPath = strSourcePath;
            // The condition reduces to: no headers flag and the source file exists. That case
            // lists folders. The headers flag or a missing source file leads to the lookup below.
            if (!(blHeadersData || !File.Exists(strDBPath)))
            {
                SQLiteConnection sourceCon = null;
                try
                {
                    string connectionString = "Data Source=" + strDBPath + ";Version=3;";
                    sourceCon = new SQLiteConnection(connectionString);
                    try
                    {
                        sourceCon.Open();
                    }
                    catch (Exception)
                    {
                        // A failed open disposes sourceCon and returns false.
                        sourceCon.Dispose();
                        return false;
                    }
                    try
                    {
                        // This listing uses the same query and the same column positions as the
                        // container.db folder pass.
                        string strSQL = "SELECT idCnt, IDPath, Path, Cnt, DisplayName, Label, DTModifed, DTCreated  FROM Containers WHERE idCnt == 3";
                        SQLiteCommand cmd = sourceCon.CreateCommand();
                        cmd.CommandText = strSQL;
                        SQLiteDataReader rdr = cmd.ExecuteReader();
                        while (rdr.Read())
                        {
                            string containerId = "";
                            string parentId = "";
                            string label = "";
                            string szFileName = "";
                            if (this.blnStopScan || this.Is_Stop_Conversion)
                            {
                                break;
                            }
                            int column = 0;
                            while (column < rdr.FieldCount)
                            {
                                if (this.blnStopScan || this.Is_Stop_Conversion)
                                {
                                    break;
                                }
                                try
                                {
                                    string value = rdr.GetString(column);
                                    if (value.Length > 0)
                                    {
                                        switch (column)
                                        {
                                            case 0:
                                                containerId = value;
                                                break;

                                            case 1:
                                                parentId = value;
                                                break;

                                            case 3:
                                                label = value;
                                                break;

                                            case 4:
                                                szFileName = value;
                                                break;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                column++;
                            }
                            if (containerId.Length > 0)
                            {
                                // szDBPath here holds the source path set above.
                                StoreDBContainersTable table = new StoreDBContainersTable {
                                    szDBPath = strDBPath,
                                    szContainerID = containerId,
                                    szFileName = szFileName,
                                    szLabel = label,
                                    szParentContainerID = parentId,
                                    hItemDB = null,
                                    giIncredimailReadDb = giIncredimailReadDb
                                };
                                this.listStoreDBContainers.AddLast(table);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failure while listing closes sourceCon and returns false. Entries
                        // already appended stay in the list.
                        sourceCon.Close();
                        return false;
                    }
                }
                catch (Exception)
                {
                }
                // As in the other passes, a failure building the connection is swallowed, the
                // Close on a null sourceCon throws and is caught, and true is returned.
                try
                {
                    sourceCon.Close();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // The three lists are cleared before any other check, so a missing file or a
                // failed lookup still leaves them empty. ListContentFiles is not cleared.
                this.ListEndOffsets.Clear();
                this.ListStartOffsets.Clear();
                this.ListEmailIndexes.Clear();
                fileName = fileName.Replace(@"\", "");
                string dbPath = strDBPath;
                SQLiteConnection cn = null;
                bool found = false;
                string containerId = string.Empty;
                string label = string.Empty;
                string displayName = string.Empty;
                // A missing source file ends the branch here, with the lists empty and a true
                // result.
                if (File.Exists(dbPath))
                {
                    cn = null;
                    try
                    {
                        string connectionString = "Data Source=" + dbPath + ";Version=3;";
                        cn = new SQLiteConnection(connectionString);
                        try
                        {
                            cn.Open();
                        }
                        catch (Exception)
                        {
                            cn.Dispose();
                            return false;
                        }
                        // Without the headers flag, found stays false. The Emails query is then
                        // skipped, and only the clearing above takes effect.
                        if (blHeadersData)
                        {
                            try
                            {
                                // Matching reads column 0 into containerId, 3 (Cnt) into label and
                                // 4 (DisplayName) into displayName. These are not reset per row,
                                // so a column that is empty or fails to read keeps an earlier
                                // row's value.
                                string strSQL = "SELECT idCnt, IDPath, Path, Cnt, DisplayName, Label, DTModifed, DTCreated  FROM Containers WHERE idCnt == 3";
                                SQLiteCommand cmd = cn.CreateCommand();
                                cmd.CommandText = strSQL;
                                SQLiteDataReader rdr = cmd.ExecuteReader();
                                while (rdr.Read())
                                {
                                    if (this.blnStopScan || this.Is_Stop_Conversion)
                                    {
                                        break;
                                    }
                                    int column = 0;
                                    while (column < rdr.FieldCount)
                                    {
                                        if (this.blnStopScan || this.Is_Stop_Conversion)
                                        {
                                            break;
                                        }
                                        try
                                        {
                                            string value = rdr.GetString(column);
                                            if (value.Length > 0)
                                            {
                                                switch (column)
                                                {
                                                    case 0:
                                                        containerId = value;
                                                        break;

                                                    case 3:
                                                        label = value;
                                                        break;

                                                    case 4:
                                                        displayName = value;
                                                        break;
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        column++;
                                    }
                                    // string.Compare without a case flag is case-sensitive, so the
                                    // name taken from strDBPath must match label or displayName
                                    // exactly. The first match stops the scan and keeps that row's
                                    // containerId for the query below.
                                    if ((string.Compare(label, fileName) == 0) || (string.Compare(displayName, fileName) == 0))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // A failed folder scan is swallowed above and leaves found false. Only a
                    // matched folder leads to the message query.
                    if (found)
                    {
                        try
                        {
                            // Rows are filtered by IDPath against the matched containerId,
                            // ignoring case through COLLATE NOCASE, newest first. Column 0 idEmail
                            // goes to ListEmailIndexes, 1 DTReceivedDT to ListStartOffsets and 2
                            // Path to ListEndOffsets. Column 3 Main is read but not stored.
                            string strSQL = "SELECT idEmail,  DTReceivedDT, Path ,Main FROM Emails WHERE idCnt == 4 AND Deleted == 0 AND MIMEShortHeader IS NOT NULL AND IDPath  == @containerId";
                            strSQL = strSQL + " ";
                            strSQL = strSQL + "COLLATE NOCASE ORDER BY DTReceivedDT DESC";
                            found = false;
                            SQLiteCommand cmd = cn.CreateCommand();
                            cmd.CommandText = strSQL;
                            cmd.Parameters.AddWithValue("@containerId", containerId);
                            SQLiteDataReader rdr = cmd.ExecuteReader();
                            while (rdr.Read())
                            {
                                if (this.blnStopScan || this.Is_Stop_Conversion)
                                {
                                    break;
                                }
                                int column = 0;
                                while (column < rdr.FieldCount)
                                {
                                    if (this.blnStopScan || this.Is_Stop_Conversion)
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        // Both typed reads run before the switch, so a value that
                                        // fails either read adds nothing for that column. The
                                        // three lists are filled one column at a time, and they
                                        // fall out of step when one column of a row fails.
                                        int intValue = rdr.GetInt32(column);
                                        long longValue = rdr.GetInt64(column);
                                        switch (column)
                                        {
                                            case 0:
                                                this.ListEmailIndexes.Add(intValue);
                                                break;

                                            case 1:
                                                this.ListStartOffsets.Add(longValue);
                                                break;

                                            case 2:
                                                this.ListEndOffsets.Add(longValue);
                                                break;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    column++;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Entries added before the failure stay in the lists that were cleared
                            // at the start of this branch.
                            cn.Close();
                            return false;
                        }
                    }
                    // The connection is closed on every path that reaches here, including when no
                    // folder matched. A null cn from a failed constructor throws inside this try,
                    // and the exception is ignored.
                    try
                    {
                        cn.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        // True covers every path without an early false: a missing file, a stopped scan, a folder
        // that did not match, or a listing that found no rows.
        return true;
    }
}
}
