/*
 * Reads a list of attachment names from the file passed as the first argument and matches them
 * against files in the user's temp folder. It keeps matches whose type is enabled in pmoutlook.cfg
 * and whose size passes the soft and hard quota checks, and deletes the other matches. Main loads
 * the Yes/No captions from User32.dll and then runs AttachmentHandler, whose constructor does all
 * of the work and ends the process. Kept files are renamed with a _TMP suffix and
 * FILEminimizer.exe is started with an optimization level. Their paths are then sent to its window
 * via WM_COPYDATA, after which the renamed files and the list file are deleted. MessageWindow asks
 * a timed yes/no question the first time a file exceeds the soft limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Globalization;

namespace FILEminimizer
{
    /// <summary>
    /// Obsługa typu zawartości załącznika
    /// </summary>
    public enum FileType { Word, Excel, PowerPoint, Image, PDF, Zip, Unsupported }

    /// <summary>
    /// Obsługuje plik konfiguracji FILEminimizer'a
    /// </summary>
    public class IniObject
    {
        /// <summary>
        /// The file's path is kept so that Save writes back to the same place; keys and values are
        /// parallel lists, where index i of one pairs with index i of the other.
        /// </summary>
        private string path;
        List<string> keys = new List<string>();
        List<string> values = new List<string>();
        /// <summary>
        /// Ustanawia nowy obiekt opisujący plik INI
        /// </summary>
        /// <param name="filepath">Ścieżka do pliku INI</param>

        public IniObject(string filepath)
        {
            path = filepath;
            // The expected layout is a "[key]" line followed by its value on the next line, read
            // as Windows-1252 text.
            String[] input = File.ReadAllLines(path, Encoding.GetEncoding(1252));
            // The step of 2 skips a header and its value together, while the i-- below cancels one
            // step so that a line that is not a header advances only by one.
            for (int i = 0; i < input.Length; i += 2)
            {
                if (input[i].Length > 0 && input[i][0] == '[' && input[i][input[i].Length - 1] == ']')
                {
                    // The brackets are stripped, so "[SoftQuota]" is stored as the key
                    // "SoftQuota", and the following line, trimmed, becomes its value.
                    keys.Add(input[i].Substring(1, input[i].Length - 2));
                    values.Add(input[i + 1].Trim());
                }
                else
                {
                    i--;
                }
            }
        }
        /// <summary>
        /// Klucz pliku INI
        /// </summary>
        /// <param name="key">Nazwa klucza</param>
        /// <returns>Wartość powiązaną z kluczem</returns>
        public string this[string key]
        {
            get
            {
                // The search is a linear scan, so with duplicate keys the getter returns the first
                // one's value.
                for (int i = 0; i < keys.Count; i++)
                    if (keys[i] == key)
                        return values[i];
                // For a missing key the getter returns an empty string, so comparisons like
                // conf["X"] == "1" are simply false rather than throwing.
                return "";
            }
            set
            {
                // The setter only overwrites existing keys, and every duplicate with that name is
                // changed; an unknown key is silently ignored and never added.
                for (int i = 0; i < keys.Count; i++)
                    if (keys[i] == key)
                        values[i] = value;
            }
        }
        /// <summary>
        /// Zaktualizuje plik INI (a co za tym idzie także plik konfiguracji)
        /// </summary>
        public void Save()
        {
            // Pairs are rebuilt in their original order as alternating "[key]" and value lines,
            // the same shape the constructor parses.
            List<string> res = new List<string>();
            for (int i = 0; i < keys.Count; i++)
            {
                res.Add("[" + keys[i] + "]");
                res.Add(values[i]);
            }
            File.WriteAllLines(path, res.ToArray());
        }
    }
    static class Program
    {
        /// <summary>
        /// These are filled once in Main and read by every MessageWindow for its button captions.
        /// </summary>
        public static string YES;
        public static string NO;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);
        [DllImport("kernel32")]
        private static extern IntPtr LoadLibrary(string lpFileName);
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                StringBuilder sb = new StringBuilder(256);
                IntPtr user32 = LoadLibrary(System.Environment.SystemDirectory + @"\User32.dll");
                // Resource strings 805 and 806 are loaded from the system's User32.dll into the
                // same 256-character buffer, and the second call replaces the first one's text.
                LoadString(user32, 805, sb, sb.Capacity);
                // The first character of each loaded string is dropped before it is stored.
                YES = sb.ToString().Substring(1);
                LoadString(user32, 806, sb, sb.Capacity);
                NO = sb.ToString().Substring(1);
                // args[0] is the path of the attachment list. Any exception, including a missing
                // argument, is caught below and the program ends without showing anything.
                Application.Run(new AttachmentHandler(args[0]));

            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// Okno wiadomości służące jako pytające (toplevel window)
    /// </summary>
    public class MessageWindow : Form
    {
        /// <summary>
        /// Time holds the seconds remaining; the timer ticks once per second and counts it down.
        /// </summary>
        private int Time;
        private Timer Timer = new Timer();
        /// <summary>
        /// Odpowiedź użytkownika
        /// </summary>
        public bool Result = false;

        private IContainer components;
        private Label Message;
        private Button Yes;
        private Button No;
        private Panel MessagePanel;
        private PictureBox pictureBox1;

        /// <summary>
        /// The constructor shows the form modally, so it returns only after the window closes and
        /// Result has been set.
        /// </summary>
        public MessageWindow(string msg, int time)
        {
            InitializeComponent();
            ShowIcon = false;
            Message.Text = msg;
            Time = time;
            Timer.Interval = 1000;
            Timer.Tick += new EventHandler(CheckTime);
            Timer.Start();
            Yes.Text = Program.YES;
            No.Text = Program.NO;
            ShowDialog();

        }
        /// <summary>
        /// Pytanie do użytkownika z limitem czasu na odpowiedź
        /// </summary>
        /// <param name="question">Pytanie do użytkownika</param>
        /// <param name="time">Limit czasu w sekundach</param>
        /// <returns>Bool, czy użytkownik potwierdził</returns>
        public static bool Ask(string question, int time)
        {
            // No separate Show call is needed because construction already ran the dialog to
            // completion.
            MessageWindow Q = new MessageWindow(question, time);
            return Q.Result;
        }

        private void CheckTime(object sender, EventArgs e)
        {
            // With time = 30, the first tick leaves 29 and the button reads "Yes (29)"; when Time
            // reaches 0 the dialog closes.
            Time--;
            if (Time <= 0)
            {
                // A timeout counts as consent: Result becomes true exactly as if Yes had been
                // clicked.
                Result = true; 
                this.Close();
            }
            else
                Yes.Text = Program.YES + " (" + Time + ")";
        }

        private void Yes_Click(object sender, EventArgs e)
        {
            Result = true;
            Close();
        }

        private void No_Click(object sender, EventArgs e)
        {
            Result = false;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Message = new Label();
            this.Yes = new Button();
            this.No = new Button();
            this.MessagePanel = new Panel();
            this.pictureBox1 = new PictureBox();
            this.MessagePanel.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // Message
            // 
            this.Message.AutoSize = true;
            this.Message.Dock = DockStyle.Fill;
            this.Message.Location = new Point(0, 0);
            this.Message.Name = "Message";
            this.Message.Size = new Size(0, 13);
            this.Message.TabIndex = 0;
            this.Message.UseMnemonic = false;
            // 
            // Yes
            // 
            this.Yes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Yes.Location = new Point(3, 41);
            this.Yes.Name = "Yes";
            this.Yes.Size = new Size(123, 23);
            this.Yes.TabIndex = 1;
            this.Yes.Text = "Yes (30s)";
            this.Yes.UseVisualStyleBackColor = true;
            this.Yes.Click += new EventHandler(this.Yes_Click);
            // 
            // No
            // 
            this.No.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.No.Location = new Point(128, 41);
            this.No.Name = "No";
            this.No.Size = new Size(123, 23);
            this.No.TabIndex = 2;
            this.No.Text = "No";
            this.No.UseVisualStyleBackColor = true;
            this.No.Click += new EventHandler(this.No_Click);
            // 
            // MessagePanel
            // 
            this.MessagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.MessagePanel.AutoSize = true;
            this.MessagePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.MessagePanel.Controls.Add(this.Message);
            this.MessagePanel.Location = new Point(41, 12);
            this.MessagePanel.Name = "MessagePanel";
            this.MessagePanel.Size = new Size(211, 26);
            this.MessagePanel.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = FILEminimizer.Properties.Resources.helpbig;
            this.pictureBox1.Location = new Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(32, 32);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // MessageWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.ClientSize = new Size(255, 68);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.MessagePanel);
            this.Controls.Add(this.No);
            this.Controls.Add(this.Yes);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(260, 75);
            this.Name = "MessageWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FILEminimizer";
            this.MessagePanel.ResumeLayout(false);
            this.MessagePanel.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

    /// <summary>
    /// Formularz, który odczytuje z pliku ścieżki do załączników i je przetwarza
    /// </summary>
    public class AttachmentHandler : Form
    {

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// This layout matches Win32 COPYDATASTRUCT: a caller-defined value, a byte count, and
            /// a pointer to the bytes being copied.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg,
                                             int wParam, ref COPYDATASTRUCT lParam);
        [DllImport("user32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

        public const int WM_COPYDATA = 0x004A;

        private IContainer components;

        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "Form1";
        }

        /// <summary>
        /// Konstruktor przetwarzający listę załączników zdefiniowanych w pliku tekstowym
        /// </summary>
        public AttachmentHandler(string file)
        {
            InitializeComponent();
            // Both configuration files live under the common application data folder, in its
            // FILEminimizer subfolder.
            IniObject conf = new IniObject(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\FILEminimizer\pmoutlook.cfg");
            // StartPath is concatenated directly with file names later, so fmpath.cfg must hold a
            // directory path ending in a separator; line breaks are removed from it.
            StartPath = File.ReadAllText(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\FILEminimizer\fmpath.cfg").Replace("\r\n", "");
            List<FileType> conts = new List<FileType>();
            if (conf["PDFAttachment"] == "1") conts.Add(FileType.PDF);
            if (conf["WordAttachment"] == "1") conts.Add(FileType.Word);
            if (conf["ExcelAttachment"] == "1") conts.Add(FileType.Excel);
            if (conf["PowerPointAttachment"] == "1") conts.Add(FileType.PowerPoint);
            if (conf["ImageAttachment"] == "1") conts.Add(FileType.Image);
            if (conf["ZipAttachment"] == "1") conts.Add(FileType.Zip);
            // A comma decimal is accepted by turning it into a dot before invariant parsing, and
            // the result is converted from megabytes to bytes, e.g. "10,5" → 10.5 × 1024 × 1024 =
            // 11010048.
            double soft_size = Convert.ToDouble(conf["SoftQuotaSize"].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture.NumberFormat) * 1024 * 1024;
            string soft_message = conf["SoftQuotaMessage"];
            bool overQuota = false;
            bool quotaAnswer = false;
            // When SoftQuota is "0", overQuota starts true, so no question is ever asked,
            // quotaAnswer stays false, and files between the soft and hard limits are rejected.
            if (conf["SoftQuota"] == "0")
            {
                overQuota = true;
            }
            int optimization = Convert.ToInt32(conf["SoftQuotaOptimization"]);
            double hard_size = (Convert.ToDouble(conf["HardQuotaSize"].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture.NumberFormat) * 1024 * 1024);
            string hard_message = conf["HardQuotaMessage"];
            bool hardQuota = conf["HardQuota"] == "1";
            bool skip = conf["HardQuotaSkipMessage"] == "1";
            bool hardQuotaDetected = false;
            int hardQuotaOptimization = Convert.ToInt32(conf["HardQuotaOptimization"]);

            String[] attachments = File.ReadAllLines(file);
            List<string> ready = new List<string>();

            // Each temp-folder file is checked against every listed name by prefix, so a list line
            // "report" matches both "report.pdf" and "report (2).pdf".
            foreach (String filePath in System.IO.Directory.GetFiles(TempPath))//Get all attachments in temp path that user sent for processing
            {
                string strippedPath = Path.GetFileName(filePath);
                foreach (String attachment in attachments) //Process listed attachments
                    if (strippedPath.StartsWith(attachment))
                    {
                        FileType content = ToFileType(filePath);
                        if (conts.Contains(content))//Is the attachment included in whitelist?
                        {
                            bool supported = false;
                            if (content == FileType.Zip)
                            {
                                // For an archive, the archive counts as supported if any entry has
                                // an enabled type other than Zip; nested archives do not qualify
                                // it.
                                Ionic.Zip.ZipFile attached_archive = Ionic.Zip.ZipFile.Read(filePath);
                                //searching for supported content in archives
                                foreach (Ionic.Zip.ZipEntry archive_part in attached_archive)
                                {
                                    FileType archive_part_content = ToFileType(archive_part.FileName);
                                    if ((conts.Contains(archive_part_content)) && (archive_part_content != FileType.Zip))
                                    {
                                        supported = true;
                                        break;
                                    }
                                }
                                attached_archive.Dispose();
                            }
                            else
                                supported = true;
                            if (supported)
                            {
                                // The size is taken as the length of the whole file read into
                                // memory.
                                long size = File.ReadAllBytes(filePath).Length;
                                // Reaching the hard limit, when HardQuota is on, keeps the file
                                // and marks the batch for the hard-quota optimization level,
                                // without asking the user.
                                if ((size >= hard_size) && (hardQuota != false))
                                {
                                    hardQuotaDetected = true;
                                }
                                else if (size >= soft_size)//File too big?
                                {
                                    // Only the first file over the soft limit triggers the
                                    // 30-second question; later files reuse that same answer
                                    // because overQuota is then true.
                                    if (!overQuota)
                                        quotaAnswer = MessageWindow.Ask(soft_message, 30);
                                    overQuota = true;
                                    // Files below the soft limit, or over it when the answer was
                                    // no, end up unsupported and are deleted.
                                    supported = quotaAnswer;
                                }
                                else//File small - skipping
                                    supported = false;
                            }
                            if (supported)//Supported file
                            {
                                // The suffix is inserted before the last dot, so "report.v2.docx"
                                // becomes "report.v2_TMP.docx" in the same temp folder.
                                string newPath = TempPath + strippedPath.Substring(0, strippedPath.LastIndexOf(".")) + "_TMP" + strippedPath.Substring(strippedPath.LastIndexOf("."));
                                File.Move(filePath, newPath);
                                ready.Add(newPath);
                            }
                            else
                                File.Delete(filePath);//Unsupported or too small - remove file
                        }
                        else
                            File.Delete(filePath);
                    }
            }
            if (ready.Count > 0)
            {
                // The hard-quota message is shown unless HardQuotaSkipMessage is "1", and then
                // only when no soft-limit question was answered yes.
                if (!skip)
                    if (!overQuota || !quotaAnswer)
                        MessageBox.Show(hard_message, "FILEminimizer");
                // If any file hit the hard limit, the whole batch uses HardQuotaOptimization;
                // otherwise it uses SoftQuotaOptimization. The list is sent only once the
                // receiving window exists.
                if (StartFILEminimizer(hardQuotaDetected ? hardQuotaOptimization : optimization))
                    SendFileList(String.Join("\r\n", ready.ToArray()));
                // The renamed copies are deleted whether or not the program started and the list
                // was sent.
                foreach (string fname in ready)
                    File.Delete(fname);
            }
            // The list file is removed in every case, and the process exits here, so the form is
            // never shown.
            File.Delete(file);
            Environment.Exit(0);
        }
        private string StartPath = "";
        private string TempPath = Path.GetTempPath();
        /// <summary>
        /// Wykrywa typ załącznika
        /// </summary>
        public static FileType ToFileType(string path)
        {
            // Only the text after the last dot decides the type, case-insensitively, so "a.b.PDF"
            // is PDF; a name without a dot is checked whole.
            switch (path.Split('.')[path.Split('.').Length - 1].ToUpper())
            {
                case "DOC":
                case "DOT":
                case "DOCX":
                case "DOTX":
                case "DOCM":
                case "DOTM":
                    return FileType.Word;
                case "XLS":
                case "XLT":
                case "XLSX":
                case "XLTX":
                case "XLSM":
                    return FileType.Excel;
                case "PPT":
                case "PPS":
                case "POT":
                case "PPTX":
                case "PPSX":
                case "POTX":
                case "PPTM":
                case "PPSM":
                case "POTM":
                    return FileType.PowerPoint;
                case "JPG":
                case "JPEG":
                case "PNG":
                case "GIF":
                case "BMP":
                case "TIF":
                case "TIFF":
                case "EMF":
                    return FileType.Image;
                case "PDF":
                    return FileType.PDF;
                case "ZIP":
                    return FileType.Zip;
                default:
                    return FileType.Unsupported;
            }
        }

        /// <summary>
        /// Wysyła do programu FILEminimizer, manipulując oknem o tytule TDGPPTCopyDataForm
        /// </summary>
        /// <param name="cpd">Informacje o wysyłanych danych</param>
        /// <returns></returns>
        private static int SendData(COPYDATASTRUCT cpd)
        {
            IntPtr hWnd = new IntPtr(0);

            // The receiver is located only by its window title, with no class name given.
            hWnd = FindWindow(null, "TDGPPTCopyDataForm");

            if (hWnd.Equals(IntPtr.Zero))
                return -1;

            // The call returns the receiver's reply, or -1 if no such window exists.
            return SendMessage(hWnd, WM_COPYDATA, 0, ref cpd);
        }
        private byte[] StrToByteArray(string str)
        {
            // An encoding.txt in the FILEminimizer folder can name the charset for the path list;
            // otherwise the system default ANSI encoding is used.
            if (File.Exists(StartPath + "encoding.txt"))
            {
                string charset = File.ReadAllText(StartPath + "encoding.txt");
                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(charset.Trim());
                return encoding.GetBytes(str);
            }
            System.Text.Encoding defaultEncoding = System.Text.Encoding.Default;
            return defaultEncoding.GetBytes(str);
        }
        /// <summary>
        /// Funkcja wysyłania ścieżek do plików załączników do programu FILEminimizer
        /// </summary>
        /// <param name="DataString">Lista ścieżek do plików</param>
        /// <returns>Zawsze 0</returns>
        public int SendFileList(string DataString)
        {
            byte[] sarr = StrToByteArray(DataString);
            int len = sarr.Length;
            var ms = new System.IO.MemoryStream();

            ms.Seek(0, System.IO.SeekOrigin.Begin);
            ms.Read(sarr, 0, len);

            // The bytes are copied to unmanaged memory because WM_COPYDATA needs a pointer to a
            // contiguous buffer.
            IntPtr ptrCopyData = Marshal.AllocCoTaskMem(len);
            Marshal.Copy(sarr, 0, ptrCopyData, len);
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.dwData = IntPtr.Zero;
            cds.cbData = len;
            cds.lpData = ptrCopyData;
            // SendMessage is synchronous, so the buffer is used only after the receiver has
            // handled the message and can then be freed; the send result is ignored.
            SendData(cds);

            Marshal.FreeCoTaskMem(ptrCopyData);

            return 0;
        }
        /// <summary>
        /// Uruchamia program FILEminimizer
        /// </summary>
        /// <param name="optimization">Poziom optymalizacji</param>
        /// <returns>true jeżeli uruchomienie się powiedzie</returns>
        public bool StartFILEminimizer(int optimization)
        {
            // StartPath must end with a separator for this concatenation to form a valid path.
            string FILEminimizerPath = StartPath + @"FILEminimizer.exe";
            if (File.Exists(FILEminimizerPath))
            {
                Process proc = null;
                try
                {
                    // The program is started in its OUTLOOK mode with the chosen level passed as
                    // NFOLEVEL. If starting fails, proc stays null, so the loop below waits once
                    // for 200 ms.
                    proc = Process.Start(new ProcessStartInfo(FILEminimizerPath, @"/OUTLOOK /NFOLEVEL=" + optimization));
                }
                catch (Win32Exception)
                {
                }
                // This polls every 200 ms until the receiving window exists or the started process has ended.
                do
                {
                    System.Threading.Thread.Sleep(200);
                } while (FindWindow(null, "TDGPPTCopyDataForm") == IntPtr.Zero && proc != null && !proc.HasExited);
                // Success means only that the receiving window exists now, not that the process
                // was started by this call.
                return FindWindow(null, "TDGPPTCopyDataForm") != IntPtr.Zero;
            }
            else
                return false;
        }
    }
}
