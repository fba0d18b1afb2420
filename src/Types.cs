using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    /// <summary>Adds a node under a parent node of the folder tree (MainWindow.AddCheckedNode).</summary>
    public delegate void Add(TreeNode treeNodes, string strSource, int iImage, int yImage);

    public delegate void ExpandNodesCallback();

    /// <summary>Output formats that the conversion engine takes by number.</summary>
    public enum ConversionSource
    {
        HTML = 16,
        MSG = 17,
        EML = 18,
        PDF = 19
    }

    /// <summary>A folder of a PST file: its name and the full path of its parent.</summary>
    public class FolderInfoClass
    {
        public string FolderName;
        public string Parent;
    }

    static class Constants
    {
        public const string SuccessConversion = "Conversion completed. Output folder: ";
        public const string SuccessWebConversion = "Conversion stopped. Output folder: ";
        public const string DestinationPathInformation = "Destination path: ";
        public const string HTMLIs32BitOnly = "HTML conversion runs as a 32-bit process.";
        public const string DemoConvertInformation = "This is the trial version.";
        public const string PartialMailMigrationSrcFileName = "PartialMailMigration";
        public const string SerialNo = "";
    }

    static class Resources
    {
        /// <summary>Text of a resource file shipped in the program, e.g. EdbFileWarningMessage.rtf.</summary>
        public static string getResourceString(string name)
        {
            Assembly assembly = typeof(Resources).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream("PSTConverterWizard.Resources." + name + ".rtf"))
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }

    public partial class MainWindow
    {
        /// <summary>One row of a store database's Containers table and the tree node made for it.</summary>
        public class StoreDBContainersTable
        {
            public string szDBPath;
            public string szContainerID;
            public string szFileName;
            public string szLabel;
            public string szParentContainerID;
            public TreeNode hItemDB;
            public int giIncredimailReadDb;
        }
    }
}
