// Stand-in for Chilkat.Tar (a paid library that is not served): the members the program calls,
// handing the work on to SharpZipLib. UnlockComponent is the library's own trial unlock, not the
// program's licence check, and always succeeds here.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace Chilkat
{
    public class Tar
    {
        string rootDirectory;

        /// <summary>Archive format name; only gzip-compressed tar is written.</summary>
        public string WriteFormat { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return true;
        }

        /// <summary>Sets the folder whose tree is written, stored under its own name.</summary>
        public bool AddDirRoot(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                return false;
            rootDirectory = Path.GetFullPath(dirPath);
            return true;
        }

        public bool WriteTarGz(string tarGzPath)
        {
            if (rootDirectory == null)
                return false;
            try
            {
                using (Stream file = File.Create(tarGzPath))
                using (GZipOutputStream gzip = new GZipOutputStream(file))
                using (TarArchive archive = TarArchive.CreateOutputTarArchive(gzip))
                {
                    archive.RootPath = Path.GetDirectoryName(rootDirectory).Replace('\\', '/');
                    AddTree(archive, rootDirectory);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static void AddTree(TarArchive archive, string directory)
        {
            archive.WriteEntry(TarEntry.CreateEntryFromFile(directory), false);
            foreach (string file in Directory.GetFiles(directory))
                archive.WriteEntry(TarEntry.CreateEntryFromFile(file), false);
            foreach (string child in Directory.GetDirectories(directory))
                AddTree(archive, child);
        }
    }
}
