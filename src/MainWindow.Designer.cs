using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    partial class MainWindow
    {
        // Controls that the code names by role; each is one of the generic fields declared in
        // MainWindow.cs, or one of the few added below where those run out.
        private TextBox txtPSTPath => textBox1;
        private TextBox txtBrowseDestinationDirectory => textBox2;
        private TextBox txtCustomPath => textBox3;
        private CheckBox chkCreateFolder => checkBox1;
        private CheckBox chkDefaultPath => checkBox2;
        private CheckBox chkExtractToCurrentDir => checkBox3;
        private CheckBox chkPstOstFiles => checkBox4;
        private CheckBox chkSplitPST => checkBox5;
        private CheckBox chkConvertOnlyNewer => checkBox6;
        private CheckBox chkAllSourceFolders => checkBox7;
        private RadioButton rbtnExport => radioButton1;
        private RadioButton rbtnExportDernpath => radioButton2;
        private ComboBox cmbOperationMode => comboBox1;
        private ComboBox cmbPSTFileSize => comboBox2;
        private ComboBox cmbConvertOnlyNewer => comboBox3;
        private Button btnStart => button1;
        private Button btnLoad => button2;
        private Button btnConvert => button7;
        private Button btnBuild => button10;
        private Label lblCustomPath => label1;
        private Label lblStatus => label2;
        private Label lblScanning => label3;
        private Label lblOutputFolder => label4;
        private Label lblOutputFolderNote => label5;
        private Label lblDefaultOutputFolder => label6;
        private Label lblOutputOptions => label7;
        private Label lblFolderListHint => label8;
        private Label lblPSTOutputHint => label9;
        private Label lblSourceColumnHint => label10;
        private Label lblNameColumnHint => label11;
        private Label lblMailboxesHint => label12;
        private Panel pnlOutputOptions => panel1;
        private Panel pnlFolderList => panel10;
        private GroupBox grpFolderList => groupBox1;
        private ProgressBar prgScanning => progressBar2;

        private CheckBox checkBox10;
        private Button button12;
        private Button button13;
        private Button button14;
        private ToolStripMenuItem browseToolStripMenuItem;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabControlMain = new TabControl();
            tabPage1 = new TabPage();
            tabPage2 = new TabPage();
            tabPage3 = new TabPage();
            imageList1 = new ImageList(components);
            treeView1 = new TreeView();
            groupBox2 = new GroupBox();
            textBox1 = new TextBox();
            button3 = new Button();
            button1 = new Button();
            button2 = new Button();
            radioButton1 = new RadioButton();
            radioButton2 = new RadioButton();
            checkBox2 = new CheckBox();
            checkBox4 = new CheckBox();
            label1 = new Label();
            textBox3 = new TextBox();
            button4 = new Button();
            linkLabel1 = new LinkLabel();
            label3 = new Label();
            progressBar2 = new ProgressBar();
            comboBox1 = new ComboBox();
            label4 = new Label();
            textBox2 = new TextBox();
            button9 = new Button();
            label6 = new Label();
            label5 = new Label();
            label7 = new Label();
            panel1 = new Panel();
            checkBox1 = new CheckBox();
            checkBox3 = new CheckBox();
            groupBox1 = new GroupBox();
            label8 = new Label();
            panel10 = new Panel();
            dataGridView1 = new DataGridView();
            colSourceFolder = new DataGridViewTextBoxColumn();
            colDestinationFolder = new DataGridViewTextBoxColumn();
            colBrowse = new DataGridViewButtonColumn();
            label9 = new Label();
            label10 = new Label();
            label11 = new Label();
            label12 = new Label();
            button10 = new Button();
            rtbLog = new RichTextBox();
            button5 = new Button();
            button6 = new Button();
            label2 = new Label();
            progressBar1 = new ProgressBar();
            button7 = new Button();
            button8 = new Button();
            linkLabel2 = new LinkLabel();
            linkLabel3 = new LinkLabel();
            button11 = new Button();
            button12 = new Button();
            checkBox7 = new CheckBox();
            checkBox5 = new CheckBox();
            comboBox2 = new ComboBox();
            checkBox6 = new CheckBox();
            comboBox3 = new ComboBox();
            checkBox8 = new CheckBox();
            checkBox9 = new CheckBox();
            checkBox10 = new CheckBox();
            button13 = new Button();
            button14 = new Button();
            contextMenuStrip1 = new ContextMenuStrip(components);
            toolStripMenuItem1 = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripMenuItem();
            contextMenuStrip2 = new ContextMenuStrip(components);
            browseToolStripMenuItem = new ToolStripMenuItem();
            openFileDialog1 = new OpenFileDialog();
            folderBrowserDialog1 = new FolderBrowserDialog();
            backgroundWorker1 = new BackgroundWorker();

            // Placeholder icons: the tree asks for image indexes up to 24.
            imageList1.ImageSize = new Size(16, 16);
            for (int i = 0; i < 25; i++)
                imageList1.Images.Add(new Bitmap(16, 16));

            // Folder tree
            treeView1.CheckBoxes = true;
            treeView1.HideSelection = false;
            treeView1.ImageList = imageList1;
            treeView1.SetBounds(8, 8, 300, 520);
            treeView1.AfterSelect += tv_AfterSelect;

            // Source
            groupBox2.Text = "Source";
            groupBox2.SetBounds(320, 4, 560, 172);
            textBox1.SetBounds(10, 22, 330, 22);
            button3.Text = "Browse...";
            button3.SetBounds(345, 20, 75, 25);
            button3.Click += BrowseButton_OnClick;
            button1.Text = "Start";
            button1.SetBounds(425, 20, 60, 25);
            button1.Click += btnStart_Click;
            button2.Text = "Load";
            button2.SetBounds(490, 20, 60, 25);
            button2.Click += btnLoad_Click;
            radioButton1.Text = "Default location";
            radioButton1.Checked = true;
            radioButton1.SetBounds(10, 50, 130, 22);
            radioButton2.Text = "Custom path";
            radioButton2.SetBounds(145, 50, 110, 22);
            checkBox2.Text = "Store databases";
            checkBox2.SetBounds(260, 50, 130, 22);
            checkBox4.Text = "PST/OST files";
            checkBox4.SetBounds(395, 50, 130, 22);
            label1.Text = "Custom path:";
            label1.SetBounds(10, 76, 540, 18);
            label1.Click += lblCustomPath_Click;
            textBox3.SetBounds(10, 96, 430, 22);
            button4.Text = "Stop scan";
            button4.SetBounds(450, 94, 100, 25);
            button4.Click += CmdConvertExit_OnClick;
            linkLabel1.SetBounds(10, 124, 540, 18);
            label3.Text = "Scanning folders...";
            label3.Visible = false;
            label3.SetBounds(10, 146, 200, 18);
            progressBar2.Style = ProgressBarStyle.Marquee;
            progressBar2.Visible = false;
            progressBar2.SetBounds(220, 148, 200, 14);
            groupBox2.Controls.AddRange(new Control[] { textBox1, button3, button1, button2, radioButton1, radioButton2,
                checkBox2, checkBox4, label1, textBox3, button4, linkLabel1, label3, progressBar2 });

            // Operation mode: index order as in cmbOperationMode_SelectedIndexChanged
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Items.AddRange(new object[] { "HTML", "MSG", "EML", "PDF", "TXT", "DOC", "DOCX", "RTF",
                "MBOX (tar.gz)", "Thunderbird", "PST" });
            comboBox1.SelectedIndex = 0;
            comboBox1.SetBounds(320, 182, 200, 22);
            comboBox1.SelectedIndexChanged += cmbOperationMode_SelectedIndexChanged;

            // Output folder
            label4.Text = "Output folder:";
            label4.SetBounds(320, 212, 200, 18);
            textBox2.SetBounds(320, 232, 400, 22);
            textBox2.TextChanged += cb_textBox2_TextChanged;
            button9.Text = "Default";
            button9.SetBounds(725, 230, 75, 25);
            button9.Click += SetSourceFolderBtn_Click;
            label6.Text = "Default: a dated folder on the Desktop, or beside the source folder.";
            label6.SetBounds(320, 258, 560, 18);
            label5.SetBounds(320, 278, 560, 18);
            label7.Text = "Output options:";
            label7.SetBounds(320, 298, 200, 18);
            panel1.SetBounds(320, 316, 560, 28);
            checkBox1.Text = "Create a folder for each source";
            checkBox1.SetBounds(0, 2, 250, 22);
            checkBox1.CheckedChanged += cb_createFolder_CheckedChanged;
            checkBox3.Text = "Save beside the source folder";
            checkBox3.SetBounds(260, 2, 250, 22);
            checkBox3.CheckedChanged += cb_extractToCurrentDir_CheckedChanged;
            panel1.Controls.AddRange(new Control[] { checkBox1, checkBox3 });

            // Folder list for PST files, shown in place of the output folder
            groupBox1.Text = "Folder list";
            groupBox1.Visible = false;
            groupBox1.SetBounds(320, 262, 560, 176);
            label8.Text = "One row per PST file: source folder, PST file name.";
            label8.Visible = false;
            label8.SetBounds(10, 18, 540, 18);
            panel10.SetBounds(10, 36, 540, 84);
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.CellContentClick += dgPstFileList_CellContentClick;
            panel10.Controls.Add(dataGridView1);
            label9.Text = "PST files are written to the output folder.";
            label9.Visible = false;
            label9.SetBounds(10, 122, 370, 16);
            label10.Text = "Source: any folder.";
            label10.SetBounds(10, 138, 120, 16);
            label11.Text = "Name: without .pst";
            label11.SetBounds(130, 138, 250, 16);
            label12.Text = "Mailboxes below each source folder become PST folders.";
            label12.Visible = false;
            label12.SetBounds(10, 154, 370, 16);
            button10.Text = "Build Folder Structure";
            button10.SetBounds(390, 124, 160, 28);
            button10.Click += btn_ContentList_Click;
            groupBox1.Controls.AddRange(new Control[] { label8, panel10, label9, label10, label11, label12, button10 });

            // Log, trial buttons, status and run buttons
            rtbLog.ReadOnly = true;
            rtbLog.SetBounds(320, 444, 560, 78);
            button5.Text = "Buy Now";
            button5.SetBounds(8, 530, 100, 25);
            button6.Text = "Activate";
            button6.SetBounds(112, 530, 100, 25);
            label2.SetBounds(220, 534, 660, 18);
            progressBar1.SetBounds(8, 562, 600, 20);
            button7.Text = "Convert";
            button7.SetBounds(620, 558, 125, 28);
            button7.Click += ConvertButton_OnClick;
            button8.Text = "Stop";
            button8.SetBounds(755, 558, 125, 28);
            button8.Click += btnStop_Click;

            tabPage1.Text = "Convert";
            tabPage1.Controls.AddRange(new Control[] { treeView1, groupBox2, comboBox1, label4, textBox2, button9, label6,
                label5, label7, panel1, groupBox1, rtbLog, button5, button6, label2, progressBar1, button7, button8 });

            // Help page
            linkLabel2.Text = "Open the help file";
            linkLabel2.SetBounds(20, 20, 300, 20);
            linkLabel2.LinkClicked += lnkHelp_LinkClicked;
            linkLabel3.Text = "Send feedback";
            linkLabel3.SetBounds(20, 50, 300, 20);
            linkLabel3.LinkClicked += llFeedback_LinkClicked;
            button11.Text = "Help";
            button11.SetBounds(20, 80, 100, 25);
            button11.Click += btnHelp_Click;
            button12.Text = "?";
            button12.SetBounds(130, 80, 30, 25);
            button12.Click += btnHelp_ClickQuestion;
            tabPage2.Text = "Help";
            tabPage2.Controls.AddRange(new Control[] { linkLabel2, linkLabel3, button11, button12 });

            // Folder list options page; MainTab_SelectedIndexChanged looks for this tab text
            checkBox7.Text = "All source folders";
            checkBox7.SetBounds(20, 20, 250, 22);
            checkBox7.CheckedChanged += cbAllSourceFolders_CheckedChanged;
            checkBox5.Text = "Split PST files";
            checkBox5.SetBounds(20, 50, 150, 22);
            checkBox5.CheckedChanged += cbSplitPST_CheckedChanged;
            comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox2.Items.AddRange(new object[] { "1 GB", "2 GB", "5 GB", "10 GB" });
            comboBox2.Enabled = false;
            comboBox2.SetBounds(180, 50, 120, 22);
            comboBox2.SelectedIndexChanged += cbPSTFilesizeSelect_SelectedIndexChanged;
            checkBox6.Text = "Convert only newer messages";
            checkBox6.SetBounds(20, 80, 200, 22);
            checkBox6.CheckedChanged += cbConvertOnlyNewer_CheckedChanged;
            comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox3.Items.AddRange(new object[] { "1 week", "1 month", "3 months", "6 months", "1 year", "2 years", "5 years" });
            comboBox3.Enabled = false;
            comboBox3.SetBounds(230, 80, 120, 22);
            comboBox3.SelectedIndexChanged += cmbConvertOnlyNewer_SelectedIndexChanged;
            comboBox3.SelectedIndexChanged += cmbConvertOnlyNewer_SelectedIndexChanged1;
            checkBox8.Text = "Attachment size";
            checkBox8.SetBounds(20, 110, 200, 22);
            checkBox8.CheckedChanged += AttachSize_CheckedChanged;
            checkBox9.Text = "Create public folders";
            checkBox9.SetBounds(20, 140, 200, 22);
            checkBox9.CheckedChanged += cbCretePublicFolders_CheckedChanged;
            checkBox10.Text = "Use commercial Exchange licence";
            checkBox10.SetBounds(20, 170, 250, 22);
            checkBox10.CheckedChanged += cbUseCommercialExchangeLicense_CheckedChanged;
            button13.Text = "Options";
            button13.SetBounds(20, 205, 100, 25);
            button13.Click += btnOptions_Click;
            button14.Text = "Exit";
            button14.SetBounds(130, 205, 100, 25);
            button14.Click += CmdConvertExit_OnClick1;
            tabPage3.Text = "FolderDiagnosticsPage";
            tabPage3.Controls.AddRange(new Control[] { checkBox7, checkBox5, comboBox2, checkBox6, comboBox3,
                checkBox8, checkBox9, checkBox10, button13, button14 });

            // Menus: the tab context menu, and the grid's browse menu
            toolStripMenuItem1.Text = "Help";
            toolStripMenuItem1.Click += helptoolStripMenuItem_Click;
            toolStripMenuItem2.Text = "Folder list (PST files)";
            toolStripMenuItem2.Click += folderDiagnosticsToolStripMenuItem_Click;
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { toolStripMenuItem1, toolStripMenuItem2 });
            browseToolStripMenuItem.Text = "Browse...";
            browseToolStripMenuItem.Click += browseToolStripMenuItem_Click;
            contextMenuStrip2.Items.Add(browseToolStripMenuItem);

            openFileDialog1.Multiselect = true;
            backgroundWorker1.DoWork += bgwFillTree_DoWork;

            tabControlMain.Dock = DockStyle.Fill;
            tabControlMain.ContextMenuStrip = contextMenuStrip1;
            tabControlMain.TabPages.AddRange(new TabPage[] { tabPage1, tabPage2, tabPage3 });
            tabControlMain.SelectedIndexChanged += MainTab_SelectedIndexChanged;

            ClientSize = new Size(900, 620);
            Controls.Add(tabControlMain);
            FormClosing += MainWindow_Closing;
        }
    }
}
