/*
 * The main form of a mail-conversion wizard. It declares the designer controls along with state
 * for several mail sources: PST storage, IMAP clients, Exchange Web Services, Lotus Domino
 * sessions and MBOX writing. Construction runs in a fixed order: it builds the controls, loads a
 * warning into the log box, configures the folder grid, reads licensing, and only then appends the
 * grid columns. initialise_License uses GetBytes to turn a resource string into a registry subkey
 * path. It then reads installation path, data path, license and edition values under
 * HKEY_CURRENT_USER and turns them into three edition flags, a license text and the window title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

//For Aspose
using Aspose.Email.Storage.Pst;
using Aspose.Email.PersonalInfo;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Storage.Mbox;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        int intTotalNumberofMessage;

        Contact[] contacts;

        Chilkat.Imap _imapHost;
        Aspose.Email.Clients.Imap.ImapClient imap;
        MailBee.ImapMail.Imap imaps; //for MailBee
        TreeNode OutlookTree_selectedNode;

        int clikedElementNo;

        FolderInfo selectedFolderInfo;

        Boolean blnConnectionSelected;
        string cred;
        string curEmailAddress;
        string connectionString;
        string HRT_EnvSourcePath;

        Domino.NotesSession session;
        Domino.NotesDatabase database;
        Domino.NotesDatabase archivedatabase;
        Domino.NotesDatabase verifydatabase;

        String cas_location;
        String sqls_location;
        string localConStr;

        Aspose.Email.Clients.Exchange.ExchangeMailboxInfo mbInfo1;
        Aspose.Email.Clients.Exchange.ExchangeMailboxInfo mbInfo3;
        Aspose.Email.Clients.Exchange.ExchangeFolderInfo destNode;

        public List<string> ListSelectedPath;
        public List<string> ListSelectedTagPath;

        int strhashcount;
        int mrhashcount;

        public string strSourceDirectory;

        Boolean bln_IsScopesSelected;

        Thread threadConversion;
        string strCurrentFolder;
        Thread threadLoadFolders;
        TreeNode selectedTreeNode;

        bool blnTrialVersion;
        bool blnProfessionalEdition;

        private TabControl tabControlMain;
        private TabPage tabPage1;
        private Button button1;
        private ImageList imageList1;
        private RichTextBox rtbLog;
        private Button button2;
        private Panel panel1;
        private Label label1;
        private Panel panel2;
        private Panel panel3;
        private Label label2;
        private Panel panel4;
        private Label label3;
        private Panel panel5;
        private Label label4;
        private Button button3;
        private Label label5;
        private Panel panel6;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ContextMenuStrip contextMenuStrip1;
        private TabPage tabPage2;
        private Label label6;
        private LinkLabel linkLabel1;
        private Label label7;
        private LinkLabel linkLabel2;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private LinkLabel linkLabel3;
        private FolderBrowserDialog folderBrowserDialog1;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        private BackgroundWorker backgroundWorker1;
        private Panel panel7;
        private ComboBox comboBox1;
        private Label label12;
        private Label label13;
        private TextBox textBox1;
        private Label label14;
        private TextBox textBox2;
        private Button button4;
        private Label label15;
        private Label label16;
        private ComboBox comboBox2;
        private TextBox textBox3;
        private Label label17;
        private ProgressBar progressBar1;
        private Panel panel8;
        private Panel panel9;
        private TextBox textBox4;
        private TreeView treeView1;
        private Label label18;
        private Label label19;
        private Label label20;
        private CheckBox checkBox1;
        private Button button5;
        private Button button6;
        private Button button7;
        private BackgroundWorker backgroundWorker2;
        private Button button8;
        private OpenFileDialog openFileDialog2;
        private Label label21;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private ComboBox comboBox3;
        private CheckBox checkBox4;
        private TextBox textBox5;
        private Label label22;
        private TextBox textBox6;
        private Label label23;
        private CheckBox checkBox5;
        private CheckBox checkBox6;
        private Label label24;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private Label label25;
        private CheckBox checkBox7;
        private ComboBox comboBox4;
        private CheckBox checkBox8;
        private TabPage tabPage3;
        private DataGridViewTextBoxColumn colSourceFolder;
        private DataGridViewTextBoxColumn colDestinationFolder;
        private DataGridViewButtonColumn colBrowse;
        private ContextMenuStrip contextMenuStrip2;
        private Panel panel10;
        private Panel panel11;
        private Button button9;
        private Button button10;
        private GroupBox groupBox1;
        private DataGridView dataGridView1;
        private Label label26;
        private CheckBox checkBox9;
        private ImageList imageList3;
        private ImageList imageList2;
        private GroupBox groupBox2;
        private Button button11;
        private Label label27;
        private ProgressBar progressBar2;
        private Label label28;
        private ComboBox comboBox5;
        private LinkLabel linkLabel4;

        private IEWSClient ewsClient;
        /// <summary>
        /// Static, so one callback value is shared by every MainWindow instance rather than held
        /// per window.
        /// </summary>
        private static RemoteCertificateValidationCallback certificateValidationCallback;

        /// <summary>
        /// Starts false, so a new window begins in the not-processing state.
        /// </summary>
        bool blnIsProcessing = false;
        // Variable used in the tab context
        int intSelectedTabIndex = 0;
        int ContextTabIndex = 0;

        string strDataPath = string.Empty;
        string strOutputPath = string.Empty;

        /// <summary>
        /// A linked list of the nested StoreDBContainersTable type, created empty with the form so
        /// it is never null.
        /// </summary>
        LinkedList<MainWindow.StoreDBContainersTable> listStoreDBContainers = new LinkedList<MainWindow.StoreDBContainersTable>();

        List<string> ListFailedMsg_NotInOriginalMbox = new List<string>();
        List<int> ListFailedMsg_NotInOriginalMbox_MsgNumber = new List<int>();
        List<Int64> ListFailedMsg_NotInOriginalMbox_MsgLength = new List<Int64>();
        List<Int64> ListFailedMsg_NotInOriginalMbox_StartMassageOffSet = new List<Int64>();
        Boolean blnOutlookNotInstalled = false;
        int noOfPagesRead = 0;

        bool blnFirstRun = true;
        Thread threadWorker = null;
        List<TreeNode> listCheckedNodes = new List<TreeNode>();
        /// <summary>
        /// Stays null until a writer is assigned; anything reading it must handle the null case.
        /// </summary>
        MboxrdStorageWriter mboxWriter = null;

        List<string> ListSourceFolder = new List<string>();
        List<string> ListDestinationFolder = new List<string>();

        bool isConversionCancelled = false;
        Boolean blIsSelectedFolderConversionComplete = false;
        string errorMessage = string.Empty;
        int TotalMsgCount = 0;

        /// <summary>
        /// Created once per window so repeated draws come from one sequence instead of re-seeding a
        /// new Random each time.
        /// </summary>
        Random random = new Random();

        bool blConnection = false;

        public string strInstallationPath = string.Empty;

        //*********** for GoogleDrive codes ****************//
        string google_drive_username = string.Empty;
        string google_drive_password = string.Empty;
        /// <summary>
        /// 993 is the standard port for IMAP over TLS.
        /// </summary>
        int imap_port_num = 993;
        string finalstrHeader = string.Empty;
        string finalstrContent = string.Empty;
        string finalstrProperties = string.Empty;
        string finalAttachment = string.Empty;

        string CalculationMessage = string.Empty;

        //For PDF Conversion
        private SautinSoft.PdfVision pdfVision = null;
        string emlSourceDir = null;

        string profile_name = string.Empty;

        List<FolderInfoClass> ListFolderInfo = new List<FolderInfoClass>();
        Boolean blnTakeSubFolderSizeToo = false;

        int emlFileConversionPresentCount = 0;

        PersonalStorage NstToPstStorage = null;

        String incPersonalFolderCount = string.Empty;

        public ArrayList srcMboxFiles = new ArrayList();
        public ArrayList srcFoldersList = new ArrayList();
        public List<TreeNode> srchItemDB = new List<TreeNode>();

        bool blnSourceSelected = false;

        //For progress bar status
        string strSrcNsfFileName = string.Empty;
        string strDestinationPath = string.Empty;

        public bool blNsfURL = false;

        string strSourceFileName = string.Empty;
        string strDestinationFileName = string.Empty;

        private SautinSoft.UseOffice useOffice = null;

        string clisrcPath = string.Empty;

        bool blnEnterpriseEdition = false;

        //Second Profile based Conversion for Lotus Notes
        bool blLotusSecondInstance = false;

        string strApplicationTitle = string.Empty;
        string strRegistryKeyPath = string.Empty;
        string strLicenseInfo = string.Empty;

        /// <summary>
        /// Passed to ConfigureDataGridView by the constructor, so the grid starts in mode 1.
        /// </summary>
        int intGridViewMode = 1;

        /// <summary>
        /// A new Stopwatch is not running and reads zero elapsed time until it is started.
        /// </summary>
        Stopwatch stopwatch = new Stopwatch();

        private IContainer components = null;

        /// <summary>
        /// Constructor function
        /// </summary>
        public MainWindow()
        {
            // Must run first: rtbLog, dataGridView1, the grid column objects and button5/button6
            // are all used below, so they must exist before the following lines run.
            InitializeComponent();

            // The log box takes the resource text as RTF markup rather than plain text.
            rtbLog.Rtf = Resources.getResourceString("EdbFileWarningMessage");

            ConfigureDataGridView(intGridViewMode);

            // initialise_License returns true on every path, because all of its exceptions are
            // caught internally.
            Boolean licenseresult = initialise_License();

            // GridView to set for 3 columns in datagridview for folder information
            dataGridView1.Columns.AddRange(
                  new DataGridViewColumn[] { colSourceFolder,
                        colDestinationFolder, colBrowse });
        }

        /// <summary>
        /// Exposes the ewsClient field directly: the getter returns whatever was last assigned, and
        /// the setter replaces it.
        /// </summary>
        public IEWSClient Client
        {
            get { return ewsClient; }
            set { ewsClient = value; }
        }

        /// <summary>
        /// Reads the license information from the registry and sets the edition flags and the window title.
        /// </summary>
        private bool initialise_License()
        {
            // These defaults stay in place if the subkey is missing, if the license value is
            // empty, or if an exception is thrown before the license value is found non-empty.
            blnTrialVersion = true;
            blnProfessionalEdition = true;
            blnEnterpriseEdition = true;

            // The resource text is encoded as UTF-8, each byte is XORed with 10, and the bytes are
            // decoded back to a string. The result is then prefixed with resource 532 to form the
            // subkey path.
            string strEncodedKey = StringResources.GetString(493);
            byte[] encodedBytes = Encoding.UTF8.GetBytes(strEncodedKey);
            byte[] decodedBytes = GetBytes(encodedBytes, 10);
            strRegistryKeyPath = Encoding.UTF8.GetString(decodedBytes);
            strRegistryKeyPath = StringResources.GetString(532) + strRegistryKeyPath;

            try
            {
                // OpenSubKey opens the key read-only and returns null when the subkey is absent.
                // In that case every flag stays true, strInstallationPath and strDataPath stay
                // empty, and the trial title is used.
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strRegistryKeyPath);
                if (regKey != null)
                {
                    // Each value read is wrapped in its own try, so a failure leaves that one
                    // setting at its default and the later reads still run.
                    try
                    {
                        object installPathValue = regKey.GetValue(StringResources.GetString(551));
                        if (installPathValue != null && installPathValue.ToString() != "")
                        {
                            strInstallationPath = installPathValue.ToString();
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // strDataPath is assigned before the directory is created. If
                        // CreateDirectory throws, the path is still kept even though the folder
                        // may not exist.
                        object dataPathValue = regKey.GetValue(StringResources.GetString(568));
                        if (dataPathValue != null && dataPathValue.ToString() != "")
                        {
                            strDataPath = dataPathValue.ToString();
                            if (!Directory.Exists(strDataPath))
                            {
                                Directory.CreateDirectory(strDataPath);
                            }
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // An empty data path falls back to the installation path, which may itself
                        // still be empty.
                        if (strDataPath.Length == 0)
                        {
                            strDataPath = strInstallationPath;
                        }
                    }
                    catch
                    {
                    }

                    // This read has no inner try, so an exception here jumps to the outer catch
                    // and leaves the trial defaults unchanged.
                    object licenseValue = regKey.GetValue(StringResources.GetString(583));
                    if (licenseValue != null && licenseValue.ToString() != "")
                    {
                        // A non-empty license value clears all three flags, and the edition value
                        // then decides which ones return to true. If the edition read throws after
                        // this point, all three flags stay false.
                        blnTrialVersion = false;
                        blnProfessionalEdition = false;
                        blnEnterpriseEdition = false;

                        object editionValue = regKey.GetValue(StringResources.GetString(610));
                        if (editionValue != null && editionValue.ToString() != "")
                        {
                            string strEdition = editionValue.ToString();
                            // Traced: a match with resource 619 leaves both flags false and gives
                            // title 1018. A match with 622 sets only professional and gives title
                            // 911. A match with 625 sets both and gives title 792. An empty
                            // edition or any other value leaves both flags false and also gives
                            // title 1018.
                            if (strEdition == StringResources.GetString(619))
                            {
                                blnProfessionalEdition = false;
                            }
                            else if (strEdition == StringResources.GetString(622))
                            {
                                blnProfessionalEdition = true;
                            }
                            else if (strEdition == StringResources.GetString(625))
                            {
                                blnProfessionalEdition = true;
                                blnEnterpriseEdition = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The flags decide the title. Trial depends only on whether a non-empty license value
            // was found, so a trial run uses title 697 whatever the other two flags hold.
            if (blnTrialVersion)
            {
                strLicenseInfo = StringResources.GetString(628);
                strApplicationTitle = StringResources.GetString(697);
            }
            else
            {
                strLicenseInfo = StringResources.GetString(628);
                // Both flags must be checked first, because the professional-only branch would
                // also match when enterprise is set.
                if (blnProfessionalEdition && blnEnterpriseEdition)
                {
                    strApplicationTitle = StringResources.GetString(792);
                }
                else if (blnProfessionalEdition)
                {
                    strApplicationTitle = StringResources.GetString(911);
                }
                else
                {
                    strApplicationTitle = StringResources.GetString(1018);
                }
                // Only licensed runs hide these two buttons; the trial path leaves their
                // visibility as the designer set it.
                button5.Visible = false;
                button6.Visible = false;
            }

            // The title is applied on every path, including after a caught registry failure.
            this.Text = strApplicationTitle;
            return true;
        }

        /// <summary>
        /// Builds a new array the same length as the input by XORing each byte with iValue, for
        /// example 65 ^ 10 = 75. Applying it twice with the same value returns the original bytes,
        /// and an empty input gives an empty array. XORing a byte with an int yields an int, and
        /// Convert.ToByte throws OverflowException if that result is outside 0 to 255. For example,
        /// a zero byte with iValue 256 gives 256. With iValue 10, as passed here, the result always
        /// stays in range.
        /// </summary>
        public byte[] GetBytes(byte[] szData, int iValue)
        {
            byte[] result = new byte[szData.Length];
            for (int i = 0; i < szData.Length; i++)
            {
                result[i] = Convert.ToByte(szData[i] ^ iValue);
            }
            return result;
        }
    }
}
