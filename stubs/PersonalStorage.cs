// Stand-in for Aspose.Email's PST storage (Outlook PST writing: no served package does it).
// THIS IS NOT THE PST FORMAT: the "storage" is a zip file at the given path, each folder a
// directory entry and each message an .eml entry in it, so that the program's folder and
// message flow runs and its output can be read back.
using System;
using System.IO;
using System.IO.Compression;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    public class PersonalStorage : IDisposable
    {
        readonly ZipArchive archive;

        PersonalStorage(string path)
        {
            archive = ZipFile.Open(path, ZipArchiveMode.Create);
            RootFolder = new FolderInfo(this, "");
        }

        /// <summary>Creates a new storage file at path, replacing any file there.</summary>
        public static PersonalStorage Create(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
            return new PersonalStorage(path);
        }

        public FolderInfo RootFolder { get; private set; }

        internal void AddEntry(string name, MimeMessage message)
        {
            ZipArchiveEntry entry = archive.CreateEntry(name);
            using (Stream stream = entry.Open())
                message.WriteTo(stream);
        }

        internal void AddDirectory(string name)
        {
            archive.CreateEntry(name + "/");
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }

    public class FolderInfo
    {
        readonly PersonalStorage storage;
        readonly string path;
        int messageCount;

        internal FolderInfo(PersonalStorage storage, string path)
        {
            this.storage = storage;
            this.path = path;
        }

        /// <summary>Outlook folder class; every folder made here holds mail.</summary>
        public string ContainerClass
        {
            get { return "IPF.Note"; }
        }

        public string RetrieveFullPath()
        {
            return path;
        }

        public FolderInfo AddSubFolder(string name)
        {
            string child = path.Length == 0 ? name : path + "/" + name;
            storage.AddDirectory(child);
            return new FolderInfo(storage, child);
        }

        public void AddMessage(MimeMessage message)
        {
            messageCount++;
            string name = (path.Length == 0 ? "" : path + "/") + messageCount.ToString("D5") + ".eml";
            storage.AddEntry(name, message);
        }
    }
}
