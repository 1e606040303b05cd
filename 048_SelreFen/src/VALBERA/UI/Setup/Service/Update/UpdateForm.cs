/*
 * Looks for an update package in the application update folder and runs UpdateHelper.Update on a
 * background thread as soon as the form loads. While the update runs, UpdateHelper's messages are
 * passed to the splash screen on the UI thread, and a null message closes it. The USB handler and
 * the timer wait for the "\Hard Disk" folder to appear, polling up to 21 ticks before showing a
 * not-found text, and then run the same package search again.
 */
namespace VALBERA.UI.Setup.Service.Update
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using SelreFen.OS;

    public class UpdateForm : Form
    {
        private const string USBDiskName = "Hard Disk";
        private Label ucLabel1;
        private string PackageFilePath { get; set; }

        public bool IsNeedConfirm { get; set; }

        public bool IsShowResult { get; set; }

        /// <summary>
        /// Checked on every read; true when the "\Hard Disk" root folder exists.
        /// </summary>
        private bool IsUSBDiskExisted
        {
            get
            {
                return Directory.Exists(@"\Hard Disk");
            }
        }

        private System.Windows.Forms.Timer timer = null;
        private int tickCount = 0;
        private IContainer components = null;

        public UpdateForm(string filePath)
        {
            this.InitializeComponent();
            this.PackageFilePath = filePath;
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Abort;
        }

        /// <summary>
        /// Runs the package search at once with a null sender, then routes UpdateHelper messages to
        /// this form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.liUsbUpdate_Click(null, new EventArgs());
            UpdateHelper.ShowUpdateMessage = new UpdateHelper.UpdateMessageEventHandler(this.ShowUpdateMessage);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Marshalled onto the UI thread. An attach restarts the tick count and turns on polling; a
        /// detach stops polling and shows the removal text.
        /// </summary>
        private void DeviceMonitor_OnUSBDetectNotificaton(object sender, string diskName, bool bAttached)
        {
            UIHelper.UIThreadSafe(this, delegate
            {
                this.tickCount = 0;
                if (bAttached)
                {
                    this.ucLabel1.Text = "Update_SearchService";
                    this.timer.Enabled = true;
                }
                else
                {
                    this.ucLabel1.Text = "Update_USBRemoved";
                    this.timer.Enabled = false;
                    this.ucLabel1.Visible = true;
                }
            });
        }

        /// <summary>
        /// Collects package candidates in priority order: application packages first, then
        /// .DPCDDLib libraries (on VALBERA only), then language packs. Only the first one found is
        /// installed.
        /// </summary>
        private void liUsbUpdate_Click(object sender, EventArgs e)
        {
            DirectoryInfo info;
            FileSystemInfo[] infoArray2;
            FileSystemInfo[] infoArray3;
            FileSystemInfo[] infoArray = null;
            string BIN = PackageFilePath;

            info = new DirectoryInfo(VALBERA.Core.FilePath.AppUpdateZipPath);
            infoArray2 = info.GetFileSystemInfos("*" + UpdateHelper.AppExtension);
            infoArray3 = info.GetFileSystemInfos("*" + UpdateHelper.LanguagePackExtension);
            // Only an exact "VALBERA" result adds the .DPCDDLib files; an empty or "DDT" result
            // leaves them out.
            if (boot_serialport_recovery.Util.GlobalUtil.GetDeviceType() == "VALBERA")
            {
                FileSystemInfo[] infoArray4 = info.GetFileSystemInfos("*.DPCDDLib");
                // Lays the three lists end to end. Example: 2 packages, 1 library, 3 language
                // packs give length 6, with the library at index 2 and the language packs at 3 to
                // 5.
                infoArray = new FileSystemInfo[((infoArray2.Length + infoArray4.Length) +
                    infoArray3.Length)];
                infoArray2.CopyTo(infoArray, 0);
                infoArray4.CopyTo(infoArray, infoArray2.Length);
                infoArray3.CopyTo(infoArray, infoArray2.Length + infoArray4.Length);
            }
            else
            {
                infoArray = new FileSystemInfo[(infoArray2.Length + infoArray3.Length)];
                infoArray2.CopyTo(infoArray, 0);
                infoArray3.CopyTo(infoArray, infoArray2.Length);
            }
            // When no file matches, an empty path is passed to UpdateHelper.Update.
            if (infoArray.Length >= 1)
            {
                BIN = infoArray[0].FullName;
            }
            else
            {
                BIN = string.Empty;
            }
            // Runs the update off the UI thread; IsBackground means the thread does not keep the
            // process alive.
            new Thread(delegate()
            {
                UpdateHelper.Update(BIN, IsNeedConfirm, IsShowResult);
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Each tick checks for the disk; if it is found, polling stops and the search runs again.
        /// Each miss counts, and the 21st miss (tickCount 21 &gt; 20) stops the timer with a
        /// not-found text.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.IsUSBDiskExisted)
            {
                this.tickCount = 0;
                this.timer.Enabled = false;
                this.ucLabel1.Visible = false;

                this.liUsbUpdate_Click(null, new EventArgs());
            }
            else
            {
                this.tickCount++;
                if (this.tickCount > 20)
                {
                    this.timer.Enabled = false;
                    this.ucLabel1.Text = "USB Not Found";
                    this.tickCount = 0;
                }
            }
        }

        /// <summary>
        /// Marshalled onto the UI thread; a null message closes the splash box, any other text
        /// turns on the animation if needed and shows the text.
        /// </summary>
        private void ShowUpdateMessage(string message)
        {
            UIHelper.UIThreadSafe(this, delegate
            {
                if (message == null)
                {
                    Splash.CloseBox();
                }
                else
                {
                    if (!Splash.Entity.Animated)
                    {
                        Splash.Entity.Animated = true;
                    }
                    Splash.Entity.ShowMessage(message);
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a borderless 480x800 form with one 480x165 label placed near the bottom at y=322.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucLabel1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ucLabel1
            // 
            this.ucLabel1.Location = new System.Drawing.Point(0, 322);
            this.ucLabel1.Name = "ucLabel1";
            this.ucLabel1.Size = new System.Drawing.Size(480, 165);
            this.ucLabel1.TabIndex = 6;
            this.ucLabel1.Text = "";
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucLabel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UpdateForm";
            this.Text = "UpdateForm";
            this.ResumeLayout(false);

        }
    }
}
