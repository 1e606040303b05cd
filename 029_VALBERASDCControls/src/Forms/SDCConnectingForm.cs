/*
 * A splash dialog that starts the SDC module and shows its start-up progress until the module
 * runs, fails or is cancelled. OnLoad registers UpdateSDCStartingUpInfo as the module's report
 * callback and then starts the module's start-up thread. Each report is marshalled onto the UI
 * thread to update the progress bar, icons and text, and it closes the dialog with OK once the
 * module reports RUNNING. Cancel hands the user's request back through the same callback and
 * starts a one-second watchdog timer that gives up and closes the dialog if no answer comes.
 * OnPaint draws the title and message text, which live in fields that these handlers change.
 */
using System;
using System.ComponentModel;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.SDCControls.Resources;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.OS;
using System.Threading;
using SDCModule;

using SDCDrawClass = SDCModule.SDCDrawClass;
using System.Windows.Forms;
using System.Drawing;

namespace VALBERA.SDCControls.Forms
{
    public class SDCConnectingForm : ucForm
    {
        #region Private parameter
        /// <summary>
        /// The module being started; it may be null, in which case OnLoad closes the form at once.
        /// </summary>
        private SDCModule.SDCModule sdcModule = null;
        private Color TitleBackColor;
        private ucPictureBox picMsgIcon;
        private ucButton btnCancel;
        private ucProgressBar progressBar;
        private ucAnimation animationBox;
        /// <summary>
        /// Watchdog countdown in timer ticks. CloseMonitor post-decrements it, so with a start of
        /// 20 the give-up branch runs on the 22nd one-second tick.
        /// </summary>
        private int closeCount = 20;
        private MessageBoxIcon icon;
        private System.Windows.Forms.Timer closeTimer;
        private string _title = string.Empty;
        private string _message = string.Empty;
        private Thread sdcModuleStartingThread = null;
        /// <summary>
        /// Area for the message text, used both to measure it in the constructor and to draw it in
        /// OnPaint.
        /// </summary>
        private Rectangle _messageRectangle = new Rectangle(100, 120, 340, 180);
        private DialogResult buttonClickResult = DialogResult.None;
        private Font _messageFont = null;
        #endregion

        #region Protected parameter
        /// <summary>
        /// Set by the Cancel button and handed back to the module on every progress report through
        /// the callback's ref parameter.
        /// </summary>
        public bool IsUserCancel { get; set; } = false;

        public bool IsTerminateThread { get; protected set; } = false;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SDCConnectingForm(SDCModule.SDCModule sdcInstance)
        {
            sdcModule = sdcInstance;
            StatusBarVisible = false;
            GraphicsHelper.NotifyActivedFormWeakened();
            InitializeComponent();
            SuspendLayout();
            // Places the dialog 440 pixels down from the top-left corner of the screen.
            Location = new Point(0, 440);
            this.buttonClickResult = DialogResult.None;
            this.TitleBackColor = ThemesManager.Theme.SplashingBoxBackClr;
            this.BackColor = ThemesManager.Theme.MenuItemBackClr;
            this.ForeColor = ThemesManager.Theme.SplashingBoxForeClr;
            picMsgIcon.ImageDrawingMode = VALBERA.Windows.Forms.ImageDrawingMode.SourceCopy;
            _title = SDCControlResourceManager.GetString("SDC_HART_Setup");
            _message = SDCControlResourceManager.GetString("SDC_Connecting_Message");
            btnCancel.Image = ImagesManager.Message.PopBtn_480w;
            btnCancel.ActiveImage = ImagesManager.Message.PopBtn_480w_Active;
            btnCancel.TransParent = false;
            btnCancel.TextImageRelationStyle = TextImageRelationStyle.TextOnImage;
            // The form owns this font; the shrinking loop below can replace it, and Dispose
            // releases whichever one is current.
            _messageFont = new Font(Font.Name, 14.0f, FontStyle.Bold);
            if (!string.IsNullOrEmpty(_message))
            {
                Size mesSize = Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont);
                // Shrinking is tried only when the text is taller than the 180-pixel message area
                // and also taller than the screen-based limit.
                if (mesSize.Height > _messageRectangle.Height)
                {
                    if(mesSize.Height > Screen.PrimaryScreen.Bounds.Height - 200)
                    {
                        // Steps down 0.5 point at a time from 14, for example 14, 13.5, 13, and
                        // disposes each old font before replacing it. It stops at the first size
                        // whose measured height passes the primary-screen check.
                        for(float fontSize = _messageFont.Size;fontSize > 0; fontSize = fontSize - 0.5f)
                        {
                            Font temp = new Font(_messageFont.Name, fontSize, _messageFont.Style);
                            _messageFont.Dispose();
                            _messageFont = temp;
                            mesSize = Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont);
                            if (mesSize.Height <= Screen.PrimaryScreen.Bounds.Width-200)
                                break;                          
                        }
                    }
                }
            }
            else
            {
                // With no message, the animation is centred. On the designer's 480x360 client area
                // with a 60x60 box, that gives Left 210 and Top 150.
                animationBox.Left = (this.Width-animationBox.Width)/2;
                animationBox.Top = (this.Height-animationBox.Height)/2;
            }
            // Pins the 60-pixel-high Cancel button to the bottom edge and centres it horizontally.
            // A 480-wide button on a 480-wide form gets Left 0.
            btnCancel.Top = this.Height - btnCancel.Height;
            btnCancel.LocalizableTextKeyword = "Cancel";
            btnCancel.Visible = true;
            btnCancel.Left = (this.Width-btnCancel.Width)/2;
            // The timer is created here but only gets a Tick handler and is started once the user
            // asks to cancel while the module is still active.
            closeTimer = new System.Windows.Forms.Timer();
            
            ResumeLayout(false);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.picMsgIcon = new VALBERA.Windows.Forms.ucPictureBox();
            this.btnCancel = new VALBERA.Windows.Forms.ucButton();
            this.progressBar = new VALBERA.Windows.Forms.ucProgressBar();
            this.animationBox = new VALBERA.Windows.Forms.ucAnimation();
            this.SuspendLayout();
            // 
            // animationBox
            // 
            this.animationBox.Location = new System.Drawing.Point(25, 120);
            this.animationBox.Name = "animationBox";
            this.animationBox.Size = new System.Drawing.Size(60, 60);
            this.animationBox.TabIndex = 1;
            this.animationBox.Visible = true;
            this.animationBox.BackColor = ThemesManager.Theme.SplashingBoxWorkspaceBackClr;
            // 
            // picMsgIcon
            // 
            this.picMsgIcon.Image = ImagesManager.Message.Info;
            this.picMsgIcon.Location = new System.Drawing.Point(25, 120);
            this.picMsgIcon.Name = "picMsgIcon";
            this.picMsgIcon.Size = new System.Drawing.Size(60, 60);
            this.picMsgIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picMsgIcon.TabIndex = 3;
            this.picMsgIcon.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Lucida Sans Unicode", 16.0F, System.Drawing.FontStyle.Bold);
            this.btnCancel.LocalizableTextKeyword = "Cancel";
            this.btnCancel.Location = new System.Drawing.Point(0, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(480, 60);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TransParent = false;
            this.btnCancel.IsDefaultColorKey = false;
            this.btnCancel.BackColor = ThemesManager.Theme.SplashingBoxBackClr;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Click);
            this.btnCancel.Enabled = true;
            // 
            // progressBar
            // 
            this.progressBar.DisplayFormat = DisplayFormat.PercentValue;
            this.progressBar.Location = new System.Drawing.Point(75, 257);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 30);
            this.progressBar.TabIndex = 2;
            this.progressBar.TransParent = true;
            this.progressBar.TransParentColor = ThemesManager.Theme.MenuItemBackClr;
            this.progressBar.BackColor = ThemesManager.Theme.MsgBoxWorkspaceBackClr;
            this.progressBar.ProgressBar = ImagesManager.Setup.ProgressBarGreenBack;
            this.progressBar.ProgressBarSolid = ImagesManager.Setup.ProgressBarGreen;
            // 
            // SDCConnectingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 360);
            this.Controls.Add(this.animationBox);
            this.Controls.Add(this.picMsgIcon);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SDCConnectingForm";
            this.Text = "SDCConnectingForm";
            this.ResumeLayout(false);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Once the module has STOPPED, for example after a failure turned this button into
            // "Done", the click only closes the dialog with Cancel.
            if (sdcModule != null && sdcModule.SDCModuleState == SDCModuleOperatingState.STOPPED)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                // While start-up is still active, the form cannot stop the thread directly. It
                // raises the flag that the next progress report returns to the module, then waits.
                IsUserCancel = true;
                _title = SDCControlResourceManager.GetString("SDC_Disconnect_Title");
                _message = SDCControlResourceManager.GetString("SDC_Disconnect_Message");
                btnCancel.Enabled = false;
                picMsgIcon.Image = ImagesManager.Message.Error;
                picMsgIcon.Visible = true;
                progressBar.Visible = false;
                animationBox.Visible = true;
                // Starts the watchdog, which counts down closeCount on each one-second tick.
                closeTimer.Tick += new EventHandler(CloseMonitor);
                closeTimer.Interval = 1000;
                closeTimer.Enabled = true;
                this.Refresh();
            }
        }

        protected void CloseMonitor(object sender, EventArgs e)
        {
            // Post-decrement: the test sees 20, 19, ... 0 and then -1, so the forced shutdown
            // happens about 22 seconds after Cancel.
            if(closeCount-- < 0)
            {
                LogHelper.WriteFatal(this.GetType(), "SDCConnectingForm no response, will force starting thread terminated");
                if (sdcModuleStartingThread != null)
                {
                    // Set before the abort so that code outside can tell that the start-up thread
                    // was ended forcibly.
                    IsTerminateThread = true;
                    try
                    {
                        sdcModuleStartingThread.Abort();
                        sdcModuleStartingThread = null;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteFatal(this.GetType(), string.Format("SDCConnectingForm terminate thread got exception {0}",ex.ToString()));
                    }
                    finally
                    {
                        LogHelper.WriteFatal(this.GetType(), "SDCConnectingForm terminate thread over");
                        // Runs whether the abort succeeded or threw, so the dialog always closes
                        // after the timeout.
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
                else
                {
                    LogHelper.WriteFatal(this.GetType(), "SDCConnectingForm starting thread is null");
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (sdcModule != null)
            {
                // The callback is registered before the thread starts, so the first progress
                // report already reaches this form.
                sdcModule.SDCModuleOperatingInfo = UpdateSDCStartingUpInfo;
                if (!sdcModule.RunStartSDCModuleThread())
                {
                    LogHelper.WriteFatal(this.GetType(), "SDCConnectingForm start SDCModuleThread failed");
                    // If the thread cannot be started, the dialog closes right away and its result
                    // stays unset.
                    Close();
                }
            }
            else
            {
                LogHelper.WriteFatal(this.GetType(), "SDCConnectingForm OnLoad no SDCModule");
                Close();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Color formColor = ThemesManager.Theme.FormBackColor;
            // Everything is drawn into an off-screen bitmap first and copied to the screen in one
            // step. The bitmap and its Graphics are disposed at the end of each paint.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics bitmapGraphic = Graphics.FromImage(bitmap);
            bitmapGraphic.Clear(formColor);

            // Draw Title
            Rectangle titleRect = new Rectangle(20, 0, (this.Width - 40), 55);
            // The splash background covers the whole client area and so paints over the Clear
            // colour.
            GraphicsHelper.DrawImageWithDefaultColorKey(bitmapGraphic, ImagesManager.Message.ISplashBackground, this.ClientRectangle);
            StringFormat sf = new StringFormat();
            if (!string.IsNullOrEmpty(_title))
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                Font titleFont = new Font("Lucida Sans Unicode", 18F, FontStyle.Bold);
                Brush brush = new SolidBrush(Color.White);
                bitmapGraphic.DrawString(_title, titleFont, brush, titleRect, sf);
                brush.Dispose();
                titleFont.Dispose();
            }
            // Draw Text
            if (!string.IsNullOrEmpty(_message))
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;
                // NoClip lets text that is still taller than the message area after shrinking run
                // past its bottom edge instead of being cut off.
                sf.FormatFlags = StringFormatFlags.NoClip;
                Brush msgBrush = new SolidBrush(ThemesManager.Theme.SplashingBoxMsgClr);
                bitmapGraphic.DrawString(_message, _messageFont, msgBrush, _messageRectangle, sf);
                msgBrush.Dispose();
            }
            e.Graphics.DrawImage(bitmap, 0, 0);
            bitmapGraphic.Dispose();
            bitmap.Dispose();
        }

        public void UpdateSDCStartingUpInfo(uint errorCode, uint warningCode, uint progress, ref bool isUserCancel, SDCModuleOperatingState state)
        {
            // The cancel flag is written back first, before the disposed and handle checks, so the
            // module learns about a cancel even when the form can no longer be updated.
            isUserCancel = IsUserCancel;
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            try
            {
            // Invoke runs the update on the UI thread and blocks the calling module thread until
            // it finishes.
            this.Invoke(new MethodInvoker(
                delegate
                {
                    if (!this.IsDisposed)
                    {
                        if (state == SDCModuleOperatingState.STOPPED)
                        {
                            // A STOPPED report with an error code turns the dialog into a failure
                            // notice. The module's error text replaces the message, and Cancel
                            // becomes an enabled "Done" button.
                            if (errorCode != 0)
                            {
                                picMsgIcon.Image = ImagesManager.Message.Error;
                                picMsgIcon.Visible = true;
                                animationBox.Visible = false;
                                _title = SDCControlResourceManager.GetString("SDC_Start_Failed_Title");
                                _message = SDCControlResourceManager.GetSDCModuleErrorString(errorCode);
                                buttonClickResult = DialogResult.Cancel;
                                btnCancel.LocalizableTextKeyword = "Done";
                                btnCancel.Enabled = true;
                                progressBar.Visible = false;
                                LogHelper.WriteFatal(this.GetType(), string.Format("SDCConnectingForm start failed with message {0}", _message));
                            }
                        }
                        // During INIT the progress reports are acted on only until the user has
                        // cancelled. A warning code takes precedence over an error code.
                        if (state == SDCModuleOperatingState.INIT && !IsUserCancel)
                        {
                            if (warningCode != 0)
                            {
                                animationBox.Visible = true;
                                GlobalPopupManager.ShowMessagePopup(SDCControlResourceManager.GetSDCModuleWarningString(warningCode), SDCControlResourceManager.GetString("SDC_DDFile_Title"), 
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else if (errorCode != 0)
                            {
                                GlobalPopupManager.ShowMessagePopup(SDCControlResourceManager.GetSDCModuleErrorString(errorCode), SDCControlResourceManager.GetString("SDC_DDFile_Title"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                progressBar.Visible = false;
                                LogHelper.WriteFatal(this.GetType(), string.Format("SDCConnectingForm start failed with message {0}", SDCControlResourceManager.GetSDCModuleErrorString(errorCode)));
                            }
                            else
                            {
                                // Progress only moves forward. With the bar at 30, a report of 25
                                // or 0 is ignored and a report of 40 sets it to 40.
                                if (progress != 0 && progress > progressBar.Value)
                                    progressBar.Value = progress;
                            }
                        }
                        if (state == SDCModuleOperatingState.RUNNING)
                        {
                            progressBar.Value = progress;
                            // Setting DialogResult on a modal form closes it, so RUNNING ends the
                            // dialog with OK.
                            this.DialogResult = DialogResult.OK;
                        }
                        Refresh();
                    }

                }));
            }
            catch (ObjectDisposedException)
            {
                // The form was disposed while the report was being marshalled.
            }
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Stops the watchdog so it cannot fire while or after the form closes.
            closeTimer.Enabled = false;
            base.OnClosing(e);
        }
        protected override void Dispose(bool disposing)
        {
            // The timer is created in the constructor, so it is released here. The null check
            // keeps a second Dispose call harmless.
            if (closeTimer != null)
            {
                closeTimer.Enabled = false;
                closeTimer.Dispose();
                closeTimer = null;
            }
            if (_messageFont != null)
            {
                _messageFont.Dispose();
                _messageFont = null;
            }
            base.Dispose(disposing);
        }
    }
}
