/*
 * Lets the user write a new lower or upper range value to the online HART device. The constructor
 * picks the target parameter (URV or LRV) from a flag. InitialForm must run next: it reads the
 * current range behind a waiting box, builds the DUT channel control and, for pressure units, an
 * optional reference channel, then lays them out. A value entered through the send button, the
 * keypad enter or the Enter key reaches ProceedReRange. That method fits the value to the
 * parameter's width, writes it on a background thread and raises SensorTrimWritten.
 * SensorTrimFinished then closes the splash popup and either reports the error or rereads the
 * range and refreshes the DUT channel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using VALBERA.UI.HART.Components;
using VALBERA.UI.Components.PopupForms;

using SelreFen.OS;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using SelreFen.Formulae;
using SelreFen.Formulae.Temperature;
using VALBERA.Module.Pressure;

using Convert = System.Convert;
using Color = System.Drawing.Color;
using SystemColors = System.Drawing.SystemColors;
using Keys = System.Windows.Forms.Keys;
using Text = System.Drawing.Text;
using Bitmap = System.Drawing.Bitmap;
using PointF = System.Drawing.PointF;
using VALBERA.Windows;

namespace VALBERA.UI.HART.Service
{
    /// <summary>
    /// ScreenResolution: 480 x 800
    /// </summary>
    public class ReRangeService : VALBERA.Windows.Forms.ucForm
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The channel controls are created at runtime in InitialForm rather than by the
            // designer, so they are released separately below.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (dutChannel != null)
            {
                // Clearing Parent detaches the control from this form's Controls before it is
                // disposed, and nulling the field makes a repeated Dispose call skip it.
                dutChannel.Parent = null;
                dutChannel.Dispose();
                dutChannel = null;
            }

            if (refChannel != null)
            {
                refChannel.Parent = null;
                refChannel.Dispose();
                refChannel = null;
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.ucInputBox = new VALBERA.UI.Components.Components.ucFetchNumericSmallBox();
            this.lbValue = new VALBERA.Windows.Forms.ucNumericLabel();
            this.btnFetch = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftTextRightButton;
            this.titleBar.RightButton.Image = global::VALBERA.Resources.ImagesManager.General.Send;
            // 
            // ucInputBox
            // 
            this.ucInputBox.BottomBorder = true;
            this.ucInputBox.Location = new System.Drawing.Point(0, 690);
            this.ucInputBox.Name = "ucInputBox";
            this.ucInputBox.Size = new System.Drawing.Size(480, 110);
            this.ucInputBox.TabIndex = 27;
            this.ucInputBox.Value = double.NaN;
            // 
            // ReRangeService
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucInputBox);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ReRangeService";
            this.Text = "ReRangeService";
            this.ResumeLayout(false);
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucNumericLabel lbValue;
        private VALBERA.Windows.Forms.ucButton btnFetch;
        private VALBERA.UI.Components.Components.ucFetchNumericSmallBox ucInputBox;
        private ucSensorTrimRefChannelControl refChannel;
        private ucSensorTrimDUTChannelControl dutChannel;

        #endregion

        #region DelegateSetup
        /// <summary>
        /// Raised from the write thread in ProceedReRange whether the write succeeded or failed;
        /// the constructor binds it to SensorTrimFinished.
        /// </summary>
        private event SensorTrimFinishedEventHandler SensorTrimWritten;
        private delegate void SensorTrimFinishedEventHandler(Param param);
        private delegate void MethodInvoker();
        #endregion

        #region Components
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Primary Pressure Module.
        /// </summary>
        private PressureModule _epmA = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;

        /// <summary>
        /// Extended Pressure Module.
        /// </summary>
        private PressureModule _epmB = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB;

        /// <summary>
        /// Extended Differential Pressure Module.
        /// </summary>
        private DifferentialPressureModule _epmDiff = VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff;
        #endregion

        #region Fields
        /// <summary>
        /// The device PV unit, captured in InitialForm and handed to both channel controls; it also
        /// decides whether a reference channel is built.
        /// </summary>
        private Unit conformUnit = null;

        /// <summary>
        /// DUT hart channel
        /// </summary>
        private EMHartChannel hartChannel = null;

        /// <summary>
        /// Snapshot of the online DD device taken in the constructor; when it is null, RangeURV
        /// cannot resolve _Target and InitialForm rejects the form.
        /// </summary>
        private HartDDDevice targetDevice = null;

        /// <summary>
        /// Last time sensor reading exception.
        /// </summary>
        private Exception readingSensorInfoException = null;

        /// <summary>
        /// Written on the worker thread and read by SensorTrimFinished; it is cleared at the start
        /// of each write so an old failure is not reported again.
        /// </summary>
        private Exception writeSensorTrimException = null;

        /// <summary>
        /// Static, so every instance shares one popup id; ProceedReRange opens the splash with it
        /// and SensorTrimFinished closes it.
        /// </summary>
        private static Guid _WritingPopupID = Guid.NewGuid();

        /// <summary>
        /// The LRV or URV parameter that a write targets, resolved in the RangeURV setter; it stays
        /// null when there is no device or the device has no such parameter.
        /// </summary>
        private Param _Target = null;

        /// <summary>
        /// Reference module.
        /// </summary>
        private PressureChannel _refModule = null;

        /// <summary>
        /// Last time user input control point.
        /// </summary>
        private float controlPoint = float.NaN;
        #endregion

        /// <summary>
        /// Range sensor URV. When User selet ReRange URV.
        /// </summary>
        private bool _rangeURV = false;

        private float _URV = float.NaN;

        /// <summary>
        /// Two formatted strings, URV first and LRV second, filled by ReadingSensorInfo and again
        /// after each successful write, then passed to dutChannel.InitializeControl.
        /// </summary>
        private string[] trimInfo = null;

        private int sensorNo = 1;
        #region Public properties
        public PressureChannel RefModule { get { return _refModule; } set { _refModule = value; } }

        /// <summary>
        /// Setting this also re-resolves _Target, so the constructor must assign targetDevice
        /// before it sets RangeURV.
        /// </summary>
        public bool RangeURV
        {
            get
            {
                return _rangeURV;
            }
            set
            {
                _rangeURV = value;

                if (targetDevice != null)
                {
                    _Target = value ? targetDevice.FindParam(URV_ParamName) : targetDevice.FindParam(LRV_ParamName);
                }
            }
        }

        /// <summary>
        /// Parsed from the input box's displayed text; RightButton_Tapped and FormEnterTapped treat
        /// NaN as no usable entry.
        /// </summary>
        public double Value
        {
            get
            {
                double retValue = double.NaN;
                TextConverter.TryParse(ucInputBox.ValueText, out retValue);
                return retValue;
            }
            set
            {
                this.ucInputBox.Value = value;
            }
        }

        /// <summary>
        /// Single-precision twin of Value, used by ProceedReRange when the target parameter holds a
        /// 4-byte value.
        /// </summary>
        public float ValueF
        {
            get
            {
                float retValue = float.NaN;
                TextConverter.TryParse(this.ucInputBox.ValueText, out retValue);
                return retValue;
            }
            set
            {
                this.ucInputBox.Value = Convert.ToDouble(value);
            }
        }
        #endregion

        /// <summary>
        /// Parameter names looked up with FindParam on the target device.
        /// </summary>
        private const string LRV_ParamName = "LRV";
        private const string URV_ParamName = "URV";

        public ReRangeService(bool rangeURV, EMHartChannel channel, PressureChannel refModule)
        {
            InitializeComponent();

            // The same localized title goes to the title bar and the input box; InitialForm copies
            // it to the input box again after layout.
            this.ucInputBox.Title = this.titleBar.Title = rangeURV ? StringsManager.GetString("HART_URV_ReRange") : StringsManager.GetString("HART_LRV_ReRange");
            this.hartChannel = channel;
            this.RefModule = refModule;

            // The device is captured only once, here; writes later send through the device that is
            // current at that moment.
            if(HartService.Entity.HART.OnlineHartDDDevice != null)
            {
                targetDevice = HartService.Entity.HART.OnlineHartDDDevice;
            }

            this.RangeURV = rangeURV;

            // These are three ways to start a write: the title bar send button, the numeric pad
            // enter, and the fetch button, which only fills the box.
            this.titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            this.ucInputBox.OnNumericBoxPadEnterEvent += new ucFetchNumericSmallBox.OnNumericBoxPadEnterEventHandler(ProceedReRange);
            this.ucInputBox.OnBtnFetchTapped += new EventHandler(ucInputBox_OnBtnFetchTapped);

            this.SensorTrimWritten = new SensorTrimFinishedEventHandler(SensorTrimFinished);
        }

        /// <summary>
        /// Beeps instead of writing when the entered text gives NaN.
        /// </summary>
        void RightButton_Tapped(object sender, EventArgs e)
        {
            double d = this.Value;

            if (double.IsNaN(d))
            {
                Sound.Error();
            }
            else
                ProceedReRange(d);
        }

        /// <summary>
        /// Copies the value shown in the DUT channel's label into the input box. Without a
        /// reference module it shows an error popup instead; dutChannel exists only after
        /// InitialForm has built it.
        /// </summary>
        void ucInputBox_OnBtnFetchTapped(object sender, EventArgs e)
        {
            if (this.RefModule != null)
            {
                double value = double.NaN;

                if (TextConverter.TryParse(dutChannel.lblValue.Text, out value))
                {
                    this.ucInputBox.Value = value;
                }
                else
                {
                    Sound.Error();
                }
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_NoModuleError"),
                    StringsManager.GetString("Hart"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true only when the range read succeeded, the target parameter exists and the DUT
        /// control initialized. Temperature devices and a missing device or channel are refused
        /// with a beep; a failed reference channel only shows a message.
        /// </summary>
        public bool InitialForm()
        {
            bool p = false, hasRef = false, disposeRefChannel = false;

            if (targetDevice != null && !targetDevice.IsTemperatureHart && hartChannel != null)
            {
                // The waiting box runs ReadingSensorInfo while it shows; its result is OK only
                // when GetHartRange succeeded.
                DialogResult result = IWaitingMessageBox.Show(StringsManager.GetString("HART_Reading_SensorsInfo"), StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed_Title"), ReadingSensorInfo);
                Application.DoEvents();

                if (result != DialogResult.OK)
                {
                    // When the read failed without a recorded exception, the method returns false
                    // with no popup.
                    if (readingSensorInfoException != null)
                    {
                        Sound.Error();

                        if (readingSensorInfoException is HartException)
                        {
                            HartException hartEx = (HartException)readingSensorInfoException;
                            // A localized text is looked up by the device message; an empty result
                            // or one equal to the id means no translation, so the raw message is
                            // shown. For example, Message "Busy" looks up "HART_Error_Busy" and
                            // shows "Busy" if that id comes back unchanged.
                            string msgID = "HART_Error_" + hartEx.Error.Message;
                            string msg = StringsManager.GetString(msgID);
                            msg = (!string.IsNullOrEmpty(msg) && msgID != msg) ? msg : hartEx.Error.Message;

                            GlobalPopupManager.ShowMessagePopup(msg, 
                                StringsManager.GetString("HART_Error_" + Convert.ToInt32(hartEx.Error.ErrorCode)),
                                MessageBoxButtons.OK, hartEx.Error.IsWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                        }
                        else
                        {
                            GlobalPopupManager.ShowMessagePopup(readingSensorInfoException.Message,
                                readingSensorInfoException.GetType().ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                        // Cleared so a later failure is not shown with this stale exception.
                        readingSensorInfoException = null;
                    }

                    return p;
                }
                else if (this._Target == null)
                {
                    Sound.Error();
                    return p;
                }
                else
                {
                    #region Conform Current Module
                    this.conformUnit = HartService.Entity.PVUnit;

                    this.dutChannel = new ucSensorTrimDUTChannelControl(TrimType.Single_Trim, hartChannel, conformUnit);

                    // trimInfo was just filled by ReadingSensorInfo, so the DUT control starts
                    // with the current URV and LRV.
                    if (dutChannel.InitializeControl(this.trimInfo))
                    {
                        p = true;

                        // A reference channel is built only for pressure units with a reference
                        // module; otherwise the single-channel layout is used.
                        if (conformUnit is PressureUnit && this.RefModule != null)
                        {
                            refChannel = new ucSensorTrimRefChannelControl();

                            hasRef = refChannel.InitializeControl(false, conformUnit, (double)controlPoint, this.RefModule, null, out disposeRefChannel, out ChannelConfigDetails cfgDetails);

                            // A reference setup failure is shown from the config details, but p
                            // stays true so the form still opens.
                            if (!hasRef)
                            {
                                Sound.Error();
                                GlobalPopupManager.ShowMessagePopup(Helper.GetChannelConfigDetailsText(cfgDetails), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }

                    if (p == false)
                    {
                        Sound.Error();
                        return p;
                    }
                    #endregion

                    // targetDevice is known to be non-null here, which SetChannelStyle relies on.
                    this.SetChannelStyle();

                    this.ucInputBox.Title = this.titleBar.Title;

                    return true;
                }
            }
            else
            {
                Sound.Error();
                return p;
            }
        }

        /// <summary>
        /// Picks one of two layouts for non-temperature devices, and changes nothing for
        /// temperature devices. With a reference, DUT spans y 120–400 and the reference spans
        /// 400–680. Without one, DUT alone spans 120–680. The input box sits at 690–800 in both.
        /// </summary>
        private void SetChannelStyle()
        {
            this.SuspendLayout();

            if (targetDevice.IsTemperatureHart == false)
            {
                if (this.RefModule != null && refChannel != null)
                {
                    // Removing before adding keeps each control in the collection only once if the
                    // layout is applied again.
                    Controls.Remove(dutChannel);
                    Controls.Remove(refChannel);

                    this.ucInputBox.Visible = true;
                    this.ucInputBox.Mode = 0;

                    dutChannel.Height = refChannel.Height = 280;

                    dutChannel.Style = DUTChannelStyle.ZeroScreen;
                    dutChannel.Location = new System.Drawing.Point(0, 120);

                    refChannel.Location = new System.Drawing.Point(0, dutChannel.Bottom);

                    Controls.Add(dutChannel);
                    Controls.Add(refChannel);
                }
                else
                {
                    Controls.Remove(dutChannel);

                    this.ucInputBox.Visible = true;
                    this.ucInputBox.Mode = 1;


                    dutChannel.Height = 560;
                    dutChannel.Style = DUTChannelStyle.withoutRefChannel;
                    dutChannel.BottomLineImage = null;
                    dutChannel.BottomBorder = true;
                    dutChannel.Location = new System.Drawing.Point(0, 120);

                    Controls.Add(dutChannel);
                }
            }

            this.ResumeLayout();
        }
        /// <summary>
        /// Reads LRV and URV, then sets up the data that will be displayed.
        /// </summary>
        protected DialogResult ReadingSensorInfo(IWaitingMessageBox msgBox)
        {
            // Defaults to Cancel, so a failed range read makes InitialForm give up.
            DialogResult result = DialogResult.Cancel;

            readingSensorInfoException = null;

            //reading LRV_URV
            double newLRV = double.NaN, newURV = double.NaN;

            if (HartService.Entity.GetHartRange(out float Min, out float Max, out Unit unit))
            {
                // Range values are rounded to the channel's decimals. For example, Max 100.004
                // with 2 decimals becomes 100.0; the unit output is ignored.
                newURV = Math.Round(Max, hartChannel.Decimals);
                newLRV = Math.Round(Min, hartChannel.Decimals);
                // URV first, then LRV, the same order SensorTrimFinished uses when it rebuilds
                // trimInfo.
                trimInfo = new string[] { TextConverter.Format(newURV, hartChannel.Decimals, false), TextConverter.Format(newLRV, hartChannel.Decimals, false) };
                result = DialogResult.OK;
            }

            return result;
        }

        /// <summary>
        /// The argument is not used; the value is read again from the input box text in the width
        /// the target parameter needs.
        /// </summary>
        private void ProceedReRange(double inputBoxValue)
        {
            UIHelper.UIThread(this, new UIThreadDelegate(
                delegate
                {
                    Param pa = this._Target;

                    // Without a target or a write command, only an information popup is shown.
                    if (pa != null && pa.WriteCommand != null)
                    {
                        object value;

                        // A DoubleParam or an 8-byte PropertyParam gets a double; a SingleParam or
                        // any other PropertyParam gets a float. For example, a PropertyParam with
                        // Size 4 takes ValueF.
                        if (pa is DoubleParam || (pa is PropertyParam && pa.Size == 8))
                        {
                            value = this.Value;
                        }
                        else if (pa is SingleParam || pa is PropertyParam)
                        {
                            value = this.ValueF;
                        }
                        else
                        {
                            // Unsupported parameter types beep and return before anything is sent.
                            Sound.Error();
                            GlobalPopupManager.CloseSplashingPopup(_WritingPopupID);
                            return;
                        }

                        // The value is set on the object returned by Clone, and that object is
                        // what the write thread sends and reports.
                        pa = pa.Clone();

                        // PropertyParam takes the value object directly, while other types take
                        // big-endian bytes at offset 0. A result of -1 means the value was
                        // rejected, so nothing is sent and no popup appears.
                        if ((pa is PropertyParam && pa.SetValue(value) != -1) || (!(pa is PropertyParam) && pa.SetValue(pa.ToBigEndianBytes(value), 0) != -1))
                        {
                            // The splash opens before the thread starts; SensorTrimFinished closes
                            // it on every outcome.
                            GlobalPopupManager.ShowSplashingPopup(_WritingPopupID, StringsManager.GetString("HART_Apply_Setting"), StringsManager.GetString("HART"));
                            // The HART command is sent off the calling thread.
                            System.Threading.Thread th = new System.Threading.Thread(
                            delegate ()
                            {
                                try
                                {
                                    writeSensorTrimException = null;
                                    HartError writeCmdError = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(pa.WriteCommand, pa.WriteCommand.GetRequestData());

                                    // A non-success response is turned into an exception so that
                                    // one catch records both kinds of failure.
                                    if (!writeCmdError.IsNoError)
                                    {
                                        throw new HartException(writeCmdError);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    writeSensorTrimException = ex;
                                }
                                finally
                                {
                                    // Running in finally means the handler fires after success or
                                    // failure, so the splash always closes.
                                    SensorTrimWritten?.Invoke(pa);
                                }
                            });

                            th.Start();
                        }
                    }
                    else
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_Param_Null"), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// Called from the write thread with the written clone. The body goes through
        /// UIHelper.UIThread and closes the splash before checking writeSensorTrimException.
        /// </summary>
        private void SensorTrimFinished(Param param)
        {
            UIHelper.UIThread(this, new UIThreadDelegate(
                delegate
                {
                    GlobalPopupManager.CloseSplashingPopup(_WritingPopupID);

                    // A HartException, whether thrown directly or wrapped as InnerException, is
                    // handled the same way.
                    if (writeSensorTrimException != null)
                    {
                        // something wrong
                        if (writeSensorTrimException is HartException)
                        {
                            HartError hartError = (writeSensorTrimException as HartException).Error;

                            string responseMessage = string.Empty;

                            // When the error has no text, the message and icon come from the
                            // device's response code for the write command: a command-specific
                            // error gets Information, anything else gets Warning.
                            if (string.IsNullOrEmpty(hartError.Message))
                            {
                                ResponseCode rc = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(hartError, param.WriteCommand);
                                responseMessage = HartUtils.GetErrorMessage(HartService.Entity.HART.OnlineHartDDDevice, hartError, param.WriteCommand);
                                GlobalPopupManager.ShowMessagePopup(responseMessage, StringsManager.GetString("HART"),
                            MessageBoxButtons.OK, (rc.CodeType == ResponseCodeClass.COMMANDSPECIFICERROR) ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                            }
                            else
                            {
                                responseMessage = HartUtils.GetErrorMessage(hartError);
                                GlobalPopupManager.ShowMessagePopup(responseMessage, StringsManager.GetString("HART"),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else if (writeSensorTrimException.InnerException != null && writeSensorTrimException.InnerException is HartException)
                        {
                            HartError hartError = (writeSensorTrimException.InnerException as HartException).Error;

                            string responseMessage = string.Empty;

                            if (string.IsNullOrEmpty(hartError.Message))
                            {
                                ResponseCode rc = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(hartError, param.WriteCommand);
                                responseMessage = HartUtils.GetErrorMessage(HartService.Entity.HART.OnlineHartDDDevice, hartError, param.WriteCommand);
                                GlobalPopupManager.ShowMessagePopup(responseMessage, StringsManager.GetString("HART"),
                            MessageBoxButtons.OK, (rc.CodeType == ResponseCodeClass.COMMANDSPECIFICERROR) ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                            }
                            else
                            {
                                responseMessage = HartUtils.GetErrorMessage(hartError);
                                GlobalPopupManager.ShowMessagePopup(responseMessage, StringsManager.GetString("HART"),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            // Unknown exception
                            GlobalPopupManager.ShowMessagePopup(writeSensorTrimException.Message,
                                writeSensorTrimException.GetType().ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                        // On failure the displayed range is left as it was.
                        return;
                    }

                    // get the new LRV_URV
                    if (HartService.Entity.GetHartRange(out float Min, out float Max, out Unit _))
                    {
                        trimInfo = new string[] { TextConverter.Format(Max, hartChannel.Decimals, false), TextConverter.Format(Min, hartChannel.Decimals, false) };
                    }

                    dutChannel.InitializeControl(trimInfo);
                }));
        }

        /// <summary>
        /// The selected control gets the key first; the form handles it only if that control did
        /// not. The method always reports the key as handled.
        /// </summary>
        protected override bool ProcessKeyUp(XKeyEventArgs e)
        {
            bool validFlag = false;

            if (Selection != null)
            {
                validFlag = Selection.ProcessKeyUp(e);
            }

            if (!validFlag)
            {
                switch (e.KeyCode)
                {
                    // The first Escape clears the selection; a second Escape with nothing selected
                    // leaves the view.
                    case Keys.Escape:  // Exit from this view.
                        if (Selection != null)
                            Selection = null;
                        else
                            FormEscapeTapped();
                        break;

                    case Keys.Return:  // Enter.
                        // Enter touches the selected control, except the input box, where Enter
                        // starts a write through FormEnterTapped.
                        if (Selection != null && Selection != ucInputBox)
                            Windows.Utils.OnTouch(Selection.ControlHandle);
                        else
                            FormEnterTapped();
                        break;

                    case Keys.Up:
                    case Keys.Down:
                        // -1 is passed as the row or column when nothing is selected, so
                        // navigation starts from an edge.
                        Selection = GetNextSelectionInColumn((Selection == null) ? -1 : SelectionRow, SelectionColumn, (e.KeyCode == Keys.Down), 0);
                        break;

                    case Keys.Left:
                    case Keys.Right:
                        Selection = GetNextSelectionInRow(SelectionRow, (Selection == null) ? -1 : SelectionColumn, (e.KeyCode == Keys.Right), 0);
                        break;

                    case Keys.D0:
                    case Keys.D1:
                    case Keys.D2:
                    case Keys.D3:
                    case Keys.D4:
                    case Keys.D5:
                    case Keys.D6:
                    case Keys.D7:
                    case Keys.D8:
                    case Keys.D9:
                    case Keys.Add:
                    case Keys.Decimal:
                        // Digits, plus and the decimal key select the input box and pass the key
                        // to it, so typing starts an entry without first selecting the box.
                        if (ucInputBox.Visible)
                        {
                            Selection = ucInputBox;
                            Selection.ProcessKeyUp(e);
                        }
                        break;
                }
            }

            return true;
        }

        protected override void SetKeyboardFunctions()
        {
            // refChannel exists only when InitialForm built a reference channel.
            if (this.refChannel != null)
            {
                this.refChannel.SetSelectedFeatures(0, 0);
            }
            this.ucInputBox.SetSelectedFeatures(0, ColumnMax + 1);

            base.SetKeyboardFunctions();
        }

        protected override void FormEnterTapped()
        {
            // The input box is made visible by SetChannelStyle; like the send button, a NaN entry
            // only beeps.
            if (this.ucInputBox.Visible)
            {
                double d = this.Value;

                if (double.IsNaN(d))
                {
                    Sound.Error();
                }
                else
                    ProceedReRange(d);
            }
        }
    }
}
