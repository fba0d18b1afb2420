/*
 * Creates test inputs in fresh temporary folders: plain text messages, mbox files with a separator
 * line before each message, loose files, and a store-database folder made of two SQLite files plus
 * one content file for each message. Each NewFolder call gives a unique path, so tests never share
 * input or output.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace PSTConverterWizard.Tests
{
    /// <summary>Mail sources that the tests make in a temporary folder.</summary>
    static class TestData
    {
        public static string NewFolder()
        {
            // The "N" format writes the GUID as 32 hex digits with no hyphens, all under one
            // common pstcw-tests folder.
            string folder = Path.Combine(Path.GetTempPath(), "pstcw-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Message(string subject, string body)
        {
            // A new Message-ID on each call keeps messages distinct even when their subjects and
            // bodies are equal.
            return "From: Ann Example <ann@example.com>\nTo: bob@example.com\nSubject: " + subject +
                "\nDate: Mon, 07 Dec 2026 10:00:00 +0000\nMessage-ID: <" + Guid.NewGuid().ToString("N") +
                "@example.com>\nContent-Type: text/plain; charset=utf-8\n\n" + body + "\n";
        }

        public static void WriteMbox(string path, params string[] messages)
        {
            StringBuilder mbox = new StringBuilder();
            foreach (string message in messages)
                mbox.Append("From ann@example.com Mon Dec  7 10:00:00 2026\n").Append(message).Append('\n');
            // The parent folders are created first, so nested paths work.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, mbox.ToString());
        }

        public static void WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>Runs SQL statements on an SQLite file, creating it.</summary>
        public static void Sql(string path, params string[] statements)
        {
            // One connection runs all the statements in the order given, each as its own command.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path + ";Version=3;"))
            {
                connection.Open();
                foreach (string statement in statements)
                    using (SQLiteCommand command = new SQLiteCommand(statement, connection))
                        command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A store-database folder as ConnectDB reads it: names.nsf holds the Containers rows
        /// (column 0 the id, 1 the parent id, 3 the label), container.db the Emails rows (column 0
        /// the message id, 1 its folder under Messages, 3 the container id), and each message is
        /// Messages\&lt;folder&gt;\&lt;id&gt;\Content.0.
        /// </summary>
        public const string ChildContainersFirst = "('3', '3', 'Inbox'), ('3', '3', 'Archive'), ('3', '', 'Mailbox')";

        /// <summary>
        /// The default rows put the child containers before the root row with its empty parent. For
        /// each id, e.g. "2026a/101", the content file goes to Messages\2026a\101\Content.0 with
        /// subject "Stored 101", because Substring(6) drops the six characters before the id.
        /// </summary>
        public static void WriteStoreDatabase(string folder, string containerRows = ChildContainersFirst)
        {
            Sql(Path.Combine(folder, "names.nsf"),
                "CREATE TABLE Containers (idCnt TEXT, IDPath TEXT, Path TEXT, Cnt TEXT, DisplayName TEXT, Label TEXT, DTModifed TEXT, DTCreated TEXT)",
                "INSERT INTO Containers (idCnt, IDPath, Cnt) VALUES " + containerRows);
            Sql(Path.Combine(folder, "container.db"),
                "CREATE TABLE Emails (idEmail TEXT, DTReceivedDT TEXT, messageID TEXT, Path TEXT, idCnt INTEGER, Deleted INTEGER, MIMEShortHeader TEXT)",
                "INSERT INTO Emails VALUES ('101', '2026a', '1', '3', 4, 0, 'h'), ('102', '2026b', '2', '3', 4, 0, 'h'), ('103', '2026c', '3', '3', 4, 0, 'h')");
            foreach (string id in new[] { "2026a/101", "2026b/102", "2026c/103" })
                WriteFile(Path.Combine(folder, "Messages", id, "Content.0"), Message("Stored " + id.Substring(6), "Body of " + id));
        }
    }
}
