// Stand-in for Aspose.Email's PST storage (Outlook PST writing: no served package does it).
// THIS IS NOT THE PST FORMAT: the "storage" is a zip file at the given path, each folder a
// directory entry and each message an .eml entry in it, so that the program's folder and
// message flow runs and its output can be read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    public class PersonalStorage : IDisposable
    {
        readonly ZipArchive archive;
        // Folder path -> number of messages in it.
        readonly Dictionary<string, int> folders = new Dictionary<string, int>();

        PersonalStorage(string path)
        {
            archive = ZipFile.Open(path, ZipArchiveMode.Create);
            folders[""] = 0;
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

        internal void AddFolder(string path)
        {
            if (folders.ContainsKey(path))
                return;
            folders[path] = 0;
            archive.CreateEntry(path + "/");
        }

        internal void AddMessage(string path, MimeMessage message)
        {
            int number = ++folders[path];
            ZipArchiveEntry entry = archive.CreateEntry((path.Length == 0 ? "" : path + "/") + number.ToString("D5") + ".eml");
            using (Stream stream = entry.Open())
                message.WriteTo(stream);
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

        /// <summary>The sub-folder of this name, made when it is not there yet.</summary>
        public FolderInfo AddSubFolder(string name)
        {
            string child = path.Length == 0 ? name : path + "/" + name;
            storage.AddFolder(child);
            return new FolderInfo(storage, child);
        }

        public void AddMessage(MimeMessage message)
        {
            storage.AddMessage(path, message);
        }
    }
}
