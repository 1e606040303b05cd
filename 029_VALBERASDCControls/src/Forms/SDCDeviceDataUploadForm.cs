/*
 * Uploads the connected device's data to the first USB disk volume on a background thread, with a
 * progress bar and a back button that cancels. OnLoad calls OnStartUpload, which checks the USB
 * disk, the root menu and the SDC instance before starting UploadingProcess. The worker passes
 * OnNotifyDeviceUploadProcessEvent to UploadDeviceData; the callback hands back the cancel flag
 * and moves the progress onto the UI thread. Each outcome ends on the UI thread: it closes the
 * stopping popup, shows a result message, clears uploadingThread and closes the form. While
 * uploadingThread is set, OnClosing turns a close into a stop request.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;

using SelreFen.IO.Log;
using VALBERA.UI.Components;
using VALBERA.SDCControls;
using SDCModule.SDCDrawClass;
using VALBERA.Windows.Forms;
using System.Resources;

using SelreFen.OS;
using SelreFen.Application.Core;
using SDCModule;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Core;
namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// the sdc device data upload form
    /// </summary>
    public partial class SDCDeviceDataUploadForm : SDCBaseForm
    {
        #region define the const members & data members
        /// <summary>
        /// Relative folder with a trailing backslash. It is passed to UploadDeviceData and also
        /// formatted into the success message.
        /// </summary>
        protected const String deviceDataDirectory = @"HART_Xmls\";
        #endregion

        #region data members
        /// <summary>
        /// Written on the UI thread by OnStopUpload and read on the worker thread by the progress
        /// callback.
        /// </summary>
        protected bool isUserCancel = false;
        /// <summary>
        /// Non-null for as long as an upload may be running. OnClosing relies on it to decide
        /// whether the form may close.
        /// </summary>
        protected Thread uploadingThread = null;
        protected SDCDrawMainTable _RootMenu;
        protected String udiskPath = String.Empty;
        /// <summary>
        /// One id for the stopping popup, so every completion path can close the popup that
        /// OnStopUpload opened.
        /// </summary>
        protected Guid stoppingBoxGUID = Guid.NewGuid();
        #endregion


        #region public form reference members
        /// <summary>
        /// Must be set before the form loads; OnStartUpload closes the form when it is null.
        /// </summary>
        public SDCDrawMainTable RootMenu
        {
            get { return _RootMenu; }
            set { this._RootMenu = value; }
        }
        #endregion

    

        #region constructor & form override
        public SDCDeviceDataUploadForm()
        {
            InitializeComponent();
            this.Title = StringsManager.GetString("SDC_Upload_Title");
            this.titleBar.LeftButton.Image = ImagesManager.General.Back;
            this.titleBar.LeftButton.Visible = true;
            this.titleBar.LeftButton.Tapped += new EventHandler(OnStopUpload);
            RootMenu = null;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The upload starts as soon as the form loads, with no further user step.
            this.OnStartUpload(null, null);

        }
        protected override void OnClosing(CancelEventArgs e)
        {
            if (uploadingThread == null)
            {

                LogHelper.WriteInfo(typeof(SDCDeviceDataUploadForm), "OnClosing thread==null");
                GlobalPopupManager.CloseSplashingPopup(this.stoppingBoxGUID);
                base.OnClosing(e);
            }
            else
            {
                LogHelper.WriteInfo(typeof(SDCDeviceDataUploadForm), "OnClosing thread!=null");
                // The close is cancelled while the worker runs. The worker's completion delegate
                // clears uploadingThread and calls Close again, and that second close goes
                // through.
                e.Cancel = true;
                OnStopUpload(null, null);
            }
        }
        #endregion

        #region private effect methods

        private void OnStartUpload(object sender, EventArgs e)
        {

            this.isUserCancel = false;
            // Short-circuit order means the volume list is only queried once the monitor reports a
            // disk attached.
            if (DeviceMonitor.IsUsbDiskAttached != true
                || Native.GetUsbDiskVolumes() == null
                || Native.GetUsbDiskVolumes().Length < 1)//有效性判断
            {
                LogHelper.WriteError(typeof(SDCDeviceDataUploadForm), "USB not online");
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("USBNotFound"), StringsManager.GetString("SDC_Upload_Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
                return;
            }

            if (_RootMenu == null)
            {
                LogHelper.WriteError(typeof(SDCDeviceDataUploadForm), "root menu is null");
                Sound.Error();
                this.Close();
                return;
            }
            // Only the first volume is used; a backslash is appended so the folder name can follow
            // it directly.
            udiskPath = Native.GetUsbDiskVolumes()[0] + "\\";//初始化udiskpath
            LogHelper.WriteInfo(typeof(SDCDeviceDataUploadForm), "USB path is" + udiskPath);

            this.uploadingThread = new System.Threading.Thread(UploadingProcess);

            if (uploadingThread == null || SDCModule.SDCModule.SDCInstance == null)
            {
                LogHelper.WriteError(typeof(SDCDeviceDataUploadForm), "SDCInstance or UploadThread is null");
                // Cleared before Close so that OnClosing lets the form close instead of treating
                // it as a running upload.
                uploadingThread = null;
                Sound.Error();
                this.Close();
                return;
            }

            LogHelper.WriteInfo(typeof(SDCDeviceDataUploadForm), "going to Start upload Thread");

            // A background thread does not keep the process alive if the application exits during
            // the upload.
            this.uploadingThread.IsBackground = true;
            this.titleBar.LeftButton.Enabled = true;
            this.uploadingThread.Start();

        }
        private void OnStopUpload(object sender, EventArgs e)
        {
            this.progressBar.Value = 0f;
            // Disabled so that a second tap cannot show the stopping popup again. The popup stays
            // up until a completion delegate closes it.
            this.titleBar.LeftButton.Enabled = false;
            // The worker only sees this flag through the progress callback, or at the check before
            // UploadDeviceData starts.
            isUserCancel = true;

            GlobalPopupManager.ShowSplashingPopup(this.stoppingBoxGUID, StringsManager.GetString("SDC_Upload_Stoping"), StringsManager.GetString("SDC_Upload_Title"));
        }

        private void UploadingProcess()
        {
            LogHelper.WriteInfo(typeof(SDCDeviceDataUploadForm), "upload Thread started");
            String xmlName = String.Empty;

            try
            {
                if (SDCModule.SDCModule.SDCInstance != null)
                {
                    xmlName = SDCModule.SDCModule.SDCInstance.DeviceTag; //获取设备位号名
                    // With no device tag, the device type is used as the name, formatted as at
                    // least four upper-case hex digits; for example, 0x1A2 gives "01A2".
                    if (String.IsNullOrEmpty(xmlName))
                    {
                        xmlName = SDCModule.SDCModule.SDCInstance.DeviceIdentity.wDeviceType.ToString("X4");
                    }
                    LogHelper.WriteInfo(typeof(SDCDeviceDataUploadForm), "xmlName is " + xmlName);
                    // If the user has already cancelled, UploadDeviceData is not called and ret is
                    // false, so the failure message is shown. xmlName is passed by ref and may be
                    // changed by the call; the changed value appears in the messages.
                    bool ret = !isUserCancel && SDCModule.SDCModule.SDCInstance.UploadDeviceData(udiskPath, deviceDataDirectory, ref xmlName, 3, _RootMenu, OnNotifyDeviceUploadProcessEvent);
                    if (ret != false)
                    {

                        this.UIThread(delegate
                        {
                            GlobalPopupManager.CloseSplashingPopup(this.stoppingBoxGUID);
                            GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("SDC_Upload_Success"), deviceDataDirectory, xmlName), StringsManager.GetString("SDC_Upload_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // Cleared before Close for the same reason as in OnClosing; otherwise
                            // the close would be cancelled.
                            this.uploadingThread = null;
                            this.Close();
                        }, delegate
                        {

                        });
                        // Returning here skips the failure block below.
                        return;
                    }
                }
                else
                {
                    LogHelper.WriteError(typeof(SDCDeviceDataUploadForm), "sdcinstance is null");
                    Sound.Error();
                }
                // Reached both when the instance is null and when the upload returns false,
                // including after a user cancel.
                LogHelper.WriteError(typeof(SDCDeviceDataUploadForm), "upload process failed");
                this.UIThread(delegate
                {
                    GlobalPopupManager.CloseSplashingPopup(this.stoppingBoxGUID);
                    GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("SDC_Upload_Failed"), xmlName), StringsManager.GetString("SDC_Upload_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.uploadingThread = null;
                    this.Close();
                }, delegate
                {

                });
            }
            catch (Exception ex)
            {
                // An exception ends the same way as a failure. xmlName may still be empty if the
                // exception came before it was set.
                LogHelper.WriteError(typeof(SDCDeviceDataUploadForm), "upload process failed with exception:" + ex.ToString());
                this.UIThread(delegate
                {
                    GlobalPopupManager.CloseSplashingPopup(this.stoppingBoxGUID);
                    GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("SDC_Upload_Failed"), xmlName), StringsManager.GetString("SDC_Upload_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.uploadingThread = null;
                    this.Close();
                }, delegate
                {

                });
            }
        }
        /// <summary>
        /// Called by UploadDeviceData during the upload. The ref parameter returns the current
        /// cancel flag, and the progress bar is only touched on the UI thread.
        /// </summary>
        protected void OnNotifyDeviceUploadProcessEvent(float process, ref bool isUserCanel)
        {
            isUserCanel = this.isUserCancel;

            this.UIThread(delegate
            {
                this.progressBar.Value = process;
            }, delegate { });
        }
        #endregion

    }
}
