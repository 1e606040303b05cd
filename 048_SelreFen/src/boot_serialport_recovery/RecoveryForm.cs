/*
 * Recovers an application on the device by unpacking a package from the SD card or a USB disk into
 * the install folder, and switches the USB function to the configured vendor and product ids so
 * the device can be reached over USB. The click handlers check the package, store the source and
 * target paths in shared fields, disable the recovery buttons and start Install on a background
 * thread. Install reads those fields and reports back through Invoke, as do the zip helper's
 * progress and message events. The isSerialPort flag records whether the configured ids are
 * already active, and Install reads it when deciding which buttons to re-enable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using System.IO;

namespace boot_serialport_recovery
{
    public class RecoveryForm : ucForm
    {
        /// <summary>
        /// Written on the UI thread by a click handler before the Install thread starts; Install
        /// only reads them, so they must be set before that thread is started.
        /// </summary>
        string _backupPath;
        string _targetPath;
        string sourcePath = string.Empty;
        /// <summary>
        /// Its progress and message events are hooked in the constructor, and Extract is called
        /// from Install.
        /// </summary>
        SelreFen.IO.Zip.ZipHelper zip = new SelreFen.IO.Zip.ZipHelper();
        private ucButton btn_Native;
        private ucProgressBar progressBar1;
        private ucLabel txtBoxStatus;
        private ucButton btn_USB;
        private ucLabel btn_SerialPort;
        private ucButton button1;

        private ucLabel lblID;
        private ucLabel lblNative;
        private ucLabel lblUsb;
        private ucButton button2;
        /// <summary>
        /// True once the device's current ids equal the configured ones; the serial-port button
        /// then stays disabled, including after Install finishes.
        /// </summary>
        private bool isSerialPort = false;
        private bool isPgc = false;

        [System.Runtime.InteropServices.DllImport("UFNControllerUpdater.dll", EntryPoint = "UpdateUFNController")]
        static extern bool UpdateUFNController(int ufnType);

        public RecoveryForm()
        {
            // Must run before the loop below, which parents each new page to _flipTabControl.
            InitializeComponent();
            List<Image> imgLst = new List<Image>()
            {
                VALBERA.Resources.ImagesManager.Notes.English,
                VALBERA.Resources.ImagesManager.Notes.China,
                VALBERA.Resources.ImagesManager.Notes.French,
                VALBERA.Resources.ImagesManager.Notes.German,
                VALBERA.Resources.ImagesManager.Notes.Portugal
            };

            // The bound of 5 matches the five images in imgLst; changing the list needs the same
            // change here, or imgLst[i] throws.
            for (int i = 0; i < 5; i++)
            {
                var uctab = new ucFlipTabPage();
                uctab.Parent = _flipTabControl;
                uctab.Location = new Point(0, 0);
                uctab.BackColor = Color.FromArgb(16, 19, 23);
                var _pb = new ucPictureBox();
                _pb.Location = new Point(0, 0);
                _pb.Size = new Size(480, 222);
                _pb.Image = imgLst[i];
                _pb.BackColor = Color.FromArgb(16, 19, 23);
                _pb.Parent = uctab;
            }
            // These events may fire off the UI thread, so both handlers marshal their work through
            // Invoke.
            this.zip.UpdateProgressEvent += new SelreFen.IO.Zip.UpdateProgressEventHandler(CallBack);
            this.zip.UpdateZipInfoEvent += new SelreFen.IO.Zip.UpdateZipInfoEventHandler(showMessage);
            ushort vid, pid;
            SelreFen.OS.PlatformHelper.GetVIDPID(out vid, out pid);
            // Ids are shown as hex padded to four digits, e.g. 255 gives "FF" and then "00FF".
            this.Text += "-" + vid.ToString("X").PadLeft(4, '0') + "/" + pid.ToString("X").PadLeft(4, '0');

            // If the configured ids are already active, the controller refresh, the 2-second wait
            // and the SCPI and comm setup all run synchronously here, so the form appears only
            // after they finish.
            if (boot_serialport_recovery.Config.RecoveryConfig.Pid == pid && boot_serialport_recovery.Config.RecoveryConfig.Vid == vid)
            {
                btn_SerialPort.Enabled = false;
                boot_serialport_recovery.UFNControlUpdater.USBFn.UpdateUFNController();
                Thread.Sleep(2000);
                VALBERA.SCPI.SCPICommand.InitialSystemCommands();
                VALBERA.SCPI.SCPICommand.InitialApplicationCommands();
                VALBERA.Communication.Comm.CommClients.Initialize();
                this.isSerialPort = true;
            }
            else
            {
                this.isSerialPort = false;
                // Otherwise the ids are switched on a background thread so the form can show at
                // once; any exception from the setup calls is discarded.
                new Thread(() =>
                {
                    PlatformHelper.SetVIDPID(boot_serialport_recovery.Config.RecoveryConfig.Vid, boot_serialport_recovery.Config.RecoveryConfig.Pid);
                    boot_serialport_recovery.UFNControlUpdater.USBFn.UpdateUFNController();
                    Thread.Sleep(2000);
                    try
                    {
                        VALBERA.SCPI.SCPICommand.InitialSystemCommands();
                        VALBERA.SCPI.SCPICommand.InitialApplicationCommands();
                        VALBERA.Communication.Comm.CommClients.Initialize();
                    }
                    catch { }
                })
                {
                    // A background thread does not keep the process alive when the form closes.
                    IsBackground = true,
                    Priority = ThreadPriority.AboveNormal
                }
                .Start();
            }
        }

        /// <summary>
        /// Receives a percentage from the zip helper. The value 1001 is tested before the bar is
        /// touched, so it is never assigned as a bar value; it hides the bar and shows the
        /// missing-disk text. At 100 the bar is hidden and success is shown.
        /// </summary>
        void CallBack(int count)
        {
            this.Invoke(new Action(() =>
            {
                if (count == 1001)
                {
                    progressBar1.Visible = false;
                    txtBoxStatus.Text = "Can not find usb-disk,Please insert usb-disk and try again .";
                    return;
                }
                progressBar1.Value = count;
                progressBar1.Refresh();
                if (count == 100)
                {
                    progressBar1.Visible = false;
                    txtBoxStatus.Text = "Recover Succeeded";
                }
            }));
        }
        /// <summary>
        /// Shows a message from the zip helper; Refresh repaints at once rather than waiting for
        /// the next paint.
        /// </summary>
        private void showMessage(string msg)
        {
            this.Invoke(new Action(() =>
            {
                this.txtBoxStatus.Text = msg;
                this.txtBoxStatus.Refresh();
            }));
        }



        /// <summary>
        /// This is a eventhandler of recoveryPGC button
        /// get the backup path and target path from the config file
        /// and then start a new thread to do recover 
        /// </summary>
        void btn_RecoverPGC_Click(object sender, EventArgs e)
        {
            // Install reads these fields, so they are set before the thread starts.
            _backupPath = Config.RecoveryConfig.AppPackageSDPath;
            _targetPath = Config.RecoveryConfig.AppInstallPath;


            // Checked here so the user gets an immediate message; Install checks the file again on
            // its own thread.
            if (!File.Exists(_backupPath))
            {
                txtBoxStatus.Text = "can not find " + _backupPath;
                txtBoxStatus.Refresh();
                return;
            }

            txtBoxStatus.Text = "Please Wait...";
            // The buttons stay disabled while Install runs, which stops a second recovery from
            // starting; Install re-enables them when it finishes.
            btn_USB.Enabled = false;
            btn_Native.Enabled = false;
            btn_SerialPort.Enabled = false;
            progressBar1.Visible = true;
            progressBar1.Refresh();
            new Thread(this.Install) 
            { 
                IsBackground = true, 
                Priority = ThreadPriority.AboveNormal
            }.Start();
        }

        /// <summary>
        /// Stretches the form to the primary screen and shows each recovery button only when its
        /// config flag is set; all three start hidden.
        /// </summary>
        private void RecoveryForm_Load(object sender, EventArgs e)
        {
            var resolutionSetting = Screen.PrimaryScreen.Bounds;
            Width = resolutionSetting.Width;
            Height = resolutionSetting.Height;

            var location = new Point(5, 5);
            if (GetKeyValue("local"))
            {
                btn_Native.Visible = true;
            }
            if (GetKeyValue("USB"))
            {
                btn_USB.Visible = true;
            }
            if (GetKeyValue("SerialPort"))
            {
                btn_SerialPort.Visible = true;
            }
            txtBoxStatus.Visible = true;
        }

        /// <summary>
        /// Maps a button key to its visibility flag in the config; any other key yields false.
        /// </summary>
        private bool GetKeyValue(string key)
        {
            switch (key)
            {
                case "local":
                    return Config.RecoveryConfig.SDCardVisable;
                case "USB":
                    return Config.RecoveryConfig.UsbFlashDiskVisable;
                case "SerialPort":
                    return Config.RecoveryConfig.UsbSerialportVisable;
            }
            return false;
        }

        #region serial port

        /// <summary>
        /// After 2 seconds, on a background thread, switches to the configured ids if they differ,
        /// waits another 2 seconds and starts the comm clients. It then rereads the ids and, on the
        /// UI thread, appends them to the title. Each tap appends another suffix.
        /// </summary>
        private void btn_SerialPort_Click(object sender, EventArgs e)
        {

            btn_SerialPort.Enabled = false;
            btn_USB.Enabled = false;
            btn_Native.Enabled = false;
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(2000);
                ushort vendorId, productId;
                SelreFen.OS.PlatformHelper.GetVIDPID(out vendorId, out productId);
                // The ids are rewritten and the controller refreshed only when they differ, so a
                // repeat tap does not reset the USB function.
                if (vendorId != boot_serialport_recovery.Config.RecoveryConfig.Vid || productId != boot_serialport_recovery.Config.RecoveryConfig.Pid)
                {
                    SelreFen.OS.PlatformHelper.SetVIDPID(boot_serialport_recovery.Config.RecoveryConfig.Vid, boot_serialport_recovery.Config.RecoveryConfig.Pid);
                    boot_serialport_recovery.UFNControlUpdater.USBFn.UpdateUFNController();
                }
                Thread.Sleep(2000);
                try
                {
                    VALBERA.Communication.Comm.CommClients.Initialize();
                }
                catch (Exception ex)
                {
                    // A comm failure is only shown as text; the ids are still reread and the
                    // buttons updated below.
                    Invoke(new Action(() =>
                    {
                        this.txtBoxStatus.Text = ex.Message;
                    }));
                }
                // Reread so the title and isSerialPort reflect what is actually active after the
                // switch.
                SelreFen.OS.PlatformHelper.GetVIDPID(out vendorId, out productId);
                Invoke(new Action(() =>
                {
                    this.Text += "-" + vendorId.ToString("X").PadLeft(4, '0') + "/" + productId.ToString("X").PadLeft(4, '0');
                    if (boot_serialport_recovery.Config.RecoveryConfig.Pid == productId && boot_serialport_recovery.Config.RecoveryConfig.Vid == vendorId)
                    {
                        this.btn_SerialPort.Enabled = false;
                        this.isSerialPort = true;
                    }
                    else
                    {
                        // The switch did not take effect, so the button is enabled again to allow
                        // another try.
                        this.btn_SerialPort.Enabled = true;
                        this.isSerialPort = false;
                    }
                    btn_Native.Enabled = true;
                    btn_USB.Enabled = true;
                }
                ));
            });
            thread.Priority = ThreadPriority.AboveNormal;
            thread.IsBackground = true;
            thread.Start();
            // Shows the worker's managed thread id in hex with at least two digits; lblID is
            // hidden by default.
            this.lblID.Text = thread.ManagedThreadId.ToString("X2");
        }

        #endregion
        /// <summary>
        /// Shuts down the USB client, allows 500 ms for that, then ends the whole process, which
        /// also stops any background recovery or comm threads.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            VALBERA.Communication.Comm.CommClients.InitializeUsbClient(false);
            Thread.Sleep(500);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            Application.Exit();
        }


        private void btn_USB_Click(object sender, EventArgs e)
        {
            try
            {

                var backupPath = boot_serialport_recovery.Config.RecoveryConfig.AppPackageUsbFlashPath;
                var targetPath = boot_serialport_recovery.Config.RecoveryConfig.AppInstallPath;


                // A recovery is started only when at least one USB disk is present and the package
                // file exists on it; otherwise a message is shown and nothing is disabled.
                if (Native.GetUsbDiskCount() > 0)
                {
                    if (!File.Exists(backupPath))
                    {
                        txtBoxStatus.Text = "can not find " + backupPath;
                        txtBoxStatus.Refresh();
                        return;
                    }
                }
                else
                {
                    txtBoxStatus.Text = "Please Insert USB-Disk ";
                    this.Refresh();
                    return;
                }
                this.progressBar1.Refresh();
                progressBar1.Visible = true;
                btn_USB.Enabled = false;
                btn_Native.Enabled = false;
                btn_SerialPort.Enabled = false;
                // The shared fields are set only after the checks pass, so a failed check leaves
                // the previous paths in place.
                _backupPath = backupPath;
                _targetPath = targetPath;
                new Thread(Install) { IsBackground = true, Priority = ThreadPriority.AboveNormal }.Start();
            }
            catch
            {
            }
        }



        /// <summary>
        /// Runs on a background thread: deletes the old boot folders, extracts the package, copies
        /// backed-up data if present, sets the ids and runs the init command. The final block that
        /// re-enables the buttons runs whether recovery succeeded, failed or found no package.
        /// </summary>
        public void Install()
        {
            try
            {
                if (File.Exists(_backupPath))
                {
                    try
                    {
                        this.Invoke(new Action(() =>
                        {
                            txtBoxStatus.Text = "UnInstall App";
                            txtBoxStatus.Refresh();
                        }));

                        // Both old boot folders are removed recursively. If either is missing or
                        // cannot be deleted, the exception is swallowed and extraction still goes
                        // ahead.
                        var boot_a = new DirectoryInfo(_targetPath + "\\boot_a");
                        boot_a.Delete(true);
                        var boot_b = new DirectoryInfo(_targetPath + "\\boot_b");
                        boot_b.Delete(true);
                    }
                    catch
                    {
                    }


                    // A false result becomes an IOException, which the outer catch turns into a
                    // stack-trace message.
                    if (!zip.Extract(_backupPath, "ZIP_PASSWORD_PLACEHOLDER", _targetPath))
                        throw new IOException("Extract failed: " + _backupPath);

                    #region 
                    // Backed-up data is restored only when this folder exists; otherwise this step
                    // is skipped.
                    var localDataBackUpFeildPath = "\\SD Card\\BackUp\\data";
                    if (Directory.Exists(localDataBackUpFeildPath))
                    {
                        boot_serialport_recovery.Util.GlobalUtil.CopyDirectory(localDataBackUpFeildPath, Config.RecoveryConfig.DataBackUpTargetPath);
                    }
                    #endregion


                    SelreFen.OS.PlatformHelper.SetVIDPID(Config.RecoveryConfig.Vid, Config.RecoveryConfig.Pid);

                    if (!string.IsNullOrEmpty(Config.RecoveryConfig.AppInitCommand))
                    {
                        // The command is split on single spaces: the first token is the program
                        // and only the second becomes its argument. For example, "\App\run.exe -a
                        // -b" starts "\App\run.exe" with "-a" and drops "-b", and a path
                        // containing a space is cut short.
                        var commandParts = Config.RecoveryConfig.AppInitCommand.Split(' ');
                        var filePath = commandParts[0];
                        var args = commandParts.Length >= 2 ? commandParts[1] : "";
                        if (File.Exists(filePath))
                        {
                            System.Diagnostics.Process.Start(filePath, args);
                        }
                        else if (File.Exists(filePath + ".txt"))
                        {
                            var fileStorage = File.Create(filePath);
                            var fileLocation = File.Open(filePath + ".txt", FileMode.Open);
                            var bytes = new byte[fileLocation.Length];
                            int count = 0;
                            // One Read call; count holds the bytes actually read, and only those
                            // are written.
                            count = fileLocation.Read(bytes, 0, bytes.Length);
                            fileStorage.Write(bytes, 0, count);
                            fileLocation.Close();
                            fileStorage.Close();
                            System.Diagnostics.Process.Start(filePath, args);
                        }
                    }
                }
                else
                {
                    this.Invoke(new Action(() =>
                    {
                        txtBoxStatus.Text = "Can not find " + _backupPath;
                        txtBoxStatus.Refresh();
                    }));
                }
            }
            catch(Exception ex)
            {
                // Shows the stack trace rather than the message text.
                this.Invoke(new Action(() =>
                {
                    txtBoxStatus.Text = ex.StackTrace;
                }));
            }
            this.Invoke(new Action(() =>
            {
                btn_Native.Enabled = true;
                btn_USB.Enabled = true;
                // The serial-port button is re-enabled only when the configured ids are not
                // already active, matching the constructor and btn_SerialPort_Click.
                if (!this.isSerialPort)
                {
                    btn_SerialPort.Enabled = true;
                }
                progressBar1.Visible = false;
            }
            ));
        }

        /// <summary>
        /// Sets fixed ids, refreshes the USB controller, shows the taskbar and closes. Closing goes
        /// through OnClosing, which ends the process.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            PlatformHelper.SetVIDPID(1118, 206);
            boot_serialport_recovery.UFNControlUpdater.USBFn.UpdateUFNController();
            Native.ShowTaskBar();
            this.Close();
        }

        /// <summary>
        /// Runs the init command without a recovery, using the same parsing as Install. When only
        /// the .txt file exists, it is renamed rather than copied.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Config.RecoveryConfig.AppInitCommand))
            {
                var commandParts = Config.RecoveryConfig.AppInitCommand.Split(' ');
                var filePath = commandParts[0];
                var args = commandParts.Length >= 2 ? commandParts[1] : "";
                if (File.Exists(filePath))
                {
                    System.Diagnostics.Process.Start(filePath, args);
                }
                else if (File.Exists(filePath + ".txt"))
                {
                    var file = new FileInfo(filePath + ".txt");
                    // The last four characters are dropped from the name, e.g. "run.exe.txt"
                    // becomes "run.exe" in the same folder.
                    File.Move(filePath + ".txt", Path.Combine(file.Directory.FullName, file.Name.Substring(0, file.Name.Length - 4)));
                    System.Diagnostics.Process.Start(filePath, args);
                }
            }
        }

        /// <summary>
        /// Returns false instead of throwing if the controller update raises an exception.
        /// </summary>
        public static bool UpdateUFNController()
        {
            try
            {
                return boot_serialport_recovery.UFNControlUpdater.USBFn.UpdateUFNController();
            }
            catch { return false; }
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ucFlipTabControl _flipTabControl;
        private ucLabel titleBar;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Native = new VALBERA.Windows.Forms.ucButton();
            this.progressBar1 = new VALBERA.Windows.Forms.ucProgressBar();
            this.txtBoxStatus = new VALBERA.Windows.Forms.ucLabel();
            this.btn_USB = new VALBERA.Windows.Forms.ucButton();
            this.btn_SerialPort = new VALBERA.Windows.Forms.ucLabel();
            this.button1 = new VALBERA.Windows.Forms.ucButton();
            this.lblID = new VALBERA.Windows.Forms.ucLabel();
            this.button2 = new VALBERA.Windows.Forms.ucButton();
            this.titleBar = new VALBERA.Windows.Forms.ucLabel();
            this.lblNative = new VALBERA.Windows.Forms.ucLabel();
            this.lblUsb = new VALBERA.Windows.Forms.ucLabel();
            this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();

            this.SuspendLayout();
            // 
            // btn_Native
            // 
            this.btn_Native.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.btn_Native.BackColor = Color.FromArgb(16, 101, 239);
            this.btn_Native.ActivedBackColor = Color.FromArgb(2, 69, 140);
            this.btn_Native.ForeColor = Color.White;
            this.btn_Native.Location = new System.Drawing.Point(30, 300);
            this.btn_Native.Name = "btn_Native";
            this.btn_Native.Size = new System.Drawing.Size(420, 70);
            this.btn_Native.TabIndex = 0;
            this.btn_Native.Text = "Recover / 恢复";
            this.btn_Native.Visible = false;
            this.btn_Native.Tapped += new System.EventHandler(this.btn_RecoverPGC_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Enabled = false;
            this.progressBar1.Location = new System.Drawing.Point(40, 220);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(400, 20);
            this.progressBar1.TransParent = true;
            this.progressBar1.Visible = false;
            // 
            // txtBoxStatus
            // 
            this.txtBoxStatus.BackColor = System.Drawing.SystemColors.Control;
            this.txtBoxStatus.Enabled = false;
            this.txtBoxStatus.Font = new System.Drawing.Font("Tahoma", 16F, FontStyle.Regular);
            this.txtBoxStatus.Location = new System.Drawing.Point(40, 80);
            this.txtBoxStatus.Name = "txtBoxStatus";
            this.txtBoxStatus.Size = new System.Drawing.Size(400, 130);
            this.txtBoxStatus.TabIndex = 1;
            // 
            // btn_USB
            // 
            this.btn_USB.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.btn_USB.Location = new System.Drawing.Point(40, 500);
            this.btn_USB.Name = "btn_USB";
            this.btn_USB.Size = new System.Drawing.Size(400, 80);
            this.btn_USB.TabIndex = 2;
            this.btn_USB.Text = "USB-Disk Recovery";
            this.btn_USB.Visible = false;
            this.btn_USB.Tapped += new System.EventHandler(this.btn_USB_Click);
            // 
            // btn_SerialPort
            // 
            this.btn_SerialPort.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.btn_SerialPort.BackColor = Color.FromArgb(2, 69, 140);
            this.btn_SerialPort.ForeColor = Color.Gray;
            this.btn_SerialPort.Location = new System.Drawing.Point(30, 540);
            this.btn_SerialPort.Name = "btn_SerialPort";
            this.btn_SerialPort.Size = new System.Drawing.Size(420, 60);
            this.btn_SerialPort.TabIndex = 5;
            this.btn_SerialPort.Text = "Update By USB/USB 升级";
            this.btn_SerialPort.Visible = false;
            this.btn_SerialPort.Tapped += new System.EventHandler(this.btn_SerialPort_Click);
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.button1.Location = new System.Drawing.Point(0, 740);
            this.button1.BackColor = Color.FromArgb(0, 29, 62);
            this.button1.ForeColor = Color.Gray;
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(480, 60);
            this.button1.TabIndex = 2;
            this.button1.Text = "Exit to WinCE";
            this.button1.Tapped += new System.EventHandler(this.button1_Click);
            // 
            // lblID
            // 
            this.lblID.Location = new System.Drawing.Point(250, 692);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(100, 20);
            this.lblID.Text = "label1";
            this.lblID.Visible = false;
            // 
            // lblNative
            // 
            this.lblNative.Location = new System.Drawing.Point(40, 380);
            this.lblNative.Name = "lblNative";
            this.lblNative.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.lblNative.Size = new System.Drawing.Size(400, 30);
            this.lblNative.Text = "Reprise  /  recuperação";
            // 
            // lblUsb
            // 
            this.lblUsb.Location = new System.Drawing.Point(40, 610);
            this.lblUsb.Name = "lblUsb";
            this.lblUsb.Size = new System.Drawing.Size(400, 30);
            this.lblUsb.Text = "USB-Upgrade/Actualização por USB";
            this.lblUsb.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            // 
            // titleBar
            // 
            this.titleBar.ForeColor = Color.Gray;
            this.titleBar.BackColor = Color.FromArgb(0, 29, 62);
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.TabIndex = 2;
            this.titleBar.Text = "App Recovery";
            this.titleBar.Transparent = false;
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button2.Location = new System.Drawing.Point(238, 632);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(72, 40);
            this.button2.TabIndex = 4;
            this.button2.Text = "Run";
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 430);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.Size = new System.Drawing.Size(480, 300);
            this._flipTabControl.TransitionAreaWidth = 150;
            this._flipTabControl.FooterHeight = 35;
            this._flipTabControl.BackColor = Color.FromArgb(16, 19, 23);
            // 
            // RecoveryForm
            // 
            this.AutoScroll = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(798, 775);
            this.Controls.Add(this.lblID);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btn_Native);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btn_USB);
            this.Controls.Add(this.btn_SerialPort);
            this.Controls.Add(this.lblNative);
            this.Controls.Add(this._flipTabControl);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.txtBoxStatus);
            this.ControlBox = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "RecoveryForm";
            this.Text = "RecoveryWindow";
            this.Load += new EventHandler(RecoveryForm_Load);
            this.ResumeLayout(false);
        }
        PictureBox pictureBox1;
        PictureBox pictureBox2;
        #endregion
        static System.Threading.ThreadStart bz;

    }
}
