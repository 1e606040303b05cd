/*
 * Lets the operator trim a sensor of the online HART device by writing an entered or fetched
 * reference value into the device parameter chosen for the trim type. The sensor is either sensor
 * 1 or 2 of a temperature transmitter, or a trim point of a non-temperature device. The
 * constructor resolves that parameter through the SensorTrimType setter, and InitialForm must be
 * called next: it reads the trim range inside a waiting box, builds the DUT channel control and,
 * if RefChannel was set, a reference channel control, then lays them out. Enter, the numeric pad's
 * enter event or the title bar button start ProceedTrim, which writes on a worker thread and
 * passes the outcome to SensorTrimFinished on the UI thread. Progress and result popups share one
 * static popup ID, and the write's exception crosses threads through a field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using SelreFen.Formulae.Temperature;
using VALBERA.Module;
using VALBERA.Module.Pressure;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.HART.Components;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Core;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HART;
using SelreFen.Formulae;
using SelreFen.Formulae.Temperature.RTDS;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.FieldBus.HARTDD;

namespace VALBERA.UI.HART.Service
{
    /// <summary>
    /// Sensor Trim Screen (for Temp.)
    /// </summary>
    public class SensorTrimProceed : ucForm
    {
        #region Display Components
        /// <summary>
        /// Built in InitialForm only when RefChannel is set; it shows the reference reading that
        /// the fetch button copies into the input box.
        /// </summary>
        ucSensorTrimRefChannelControl refChannelControl;    // Reference Channel Control
        /// <summary>
        /// Built in InitialForm from the trim type, the HART channel, the conform unit and the
        /// range strings read by ReadingSensorInfo.
        /// </summary>
        ucSensorTrimDUTChannelControl dutChannel;           // DUT Channel Control
        ucTitleBar titleBar;
        ucFetchNumericSmallBox ucInputBox;
        /// <summary>
        /// Backing field of RefChannel; InitialForm and SetChannelStyle read it to decide whether a
        /// reference control is built and laid out.
        /// </summary>
        BaseChannel bs;
        #endregion

        #region Properties
       public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }
       private VALBERA.Module.Pressure.PressureModule _epmA = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;
       private VALBERA.Module.Pressure.PressureModule _epmB = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB;
       private VALBERA.Module.Pressure.DifferentialPressureModule _epmDiff = VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff;
       private delegate void SensorTrimFinishedEventHandler(Param param);
       /// <summary>
       /// Subscriptions are combined into br, the delegate the write thread invokes once it ends.
       /// </summary>
       private event SensorTrimFinishedEventHandler SensorTrimWritten { add { br += value; } remove { br -= value; } }

       /// <summary>
       /// Unit the trim value must be expressed in: the temperature device's target trim sensor
       /// unit, otherwise the service's PV unit. It is set in InitialForm and compared with the
       /// reference channel's unit when fetching.
       /// </summary>
       private Unit conformUnit = null;
       /// <summary>
       /// Static, so every instance uses one ID; this lets NotifyProcedure update the popup that
       /// ProceedTrim opened, and lets SensorTrimFinished or btnZero_Tapped close it.
       /// </summary>
       private static Guid _WritingPopupID = Guid.NewGuid();
       private EMHartChannel hartChannel = null;
       private HartDDDevice targetDevice = null;
       /// <summary>
       /// Filled by ReadingSensorInfo inside the waiting box and shown by InitialForm after the box
       /// returns something other than OK.
       /// </summary>
       private Exception readingSensorInfoException = null;
       /// <summary>
       /// Written on the write thread and read by SensorTrimFinished on the UI thread; it is reset
       /// to null at the start of each write.
       /// </summary>
       private Exception writeSensorTrimException = null;
       /// <summary>
       /// Device parameter resolved by the SensorTrimType setter; it stays null when no device is
       /// online, which makes InitialForm fail.
       /// </summary>
       private Param trimTarget = null;
       /// <summary>
       /// 选取的报警值所设置到的变量
       /// </summary>
       private float controlPoint = float.NaN;
       /// <summary>
       /// 传感器调校结束，写入下载与否，发通知
       /// </summary>
       private SensorTrimFinishedEventHandler br = null;
       /// <summary>
       /// Set true by ReadingSensorInfo when the trim sensor's system unit is not a temperature
       /// unit; nothing in this class sets it back to false.
       /// </summary>
       private bool isSensorUsingElectricalUnit =false;
       /// <summary>
       /// Conversion formula of the trimmed sensor, which the fetch button uses to turn a reference
       /// temperature into an electrical value for an RTD.
       /// </summary>
       private TemperatureSensor transferSensor = null;
       /// <summary>
       /// Range strings handed to the DUT channel; for a non-temperature device they hold the upper
       /// value, then the lower.
       /// </summary>
       private string[] trimInfo = null;
       /// <summary>
       /// Sensor index 1 or 2 picked by the SensorTrimType setter. It selects the sensor type name
       /// and unit in ReadingSensorInfo and the range returned by GetTrimInfo.
       /// </summary>
       private int sensorNo =1;

       /// <summary>
       /// Must be assigned before InitialForm to get the two-channel layout; InitialForm clears it
       /// when the reference control cannot be initialized.
       /// </summary>
       public BaseChannel RefChannel
       {
           get { return bs; }
           set { bs = value; }
       }
         
        private TrimType trimType = TrimType.Low_Trim;
        public TrimType SensorTrimType
        {
            get { return this.trimType; }
            set
            {
                // The stored type changes even without an online device, but the target parameter
                // and sensor number are resolved only when one exists, which is why the
                // constructor assigns targetDevice first.
                trimType = value;
                
                if (this.targetDevice != null)
                {
                    // Temperature devices carry separate trim parameters per sensor, so each case
                    // decides both the parameter name and sensorNo; for example, Low_Sensor02Trim
                    // looks up SensorLowerTrimPoint02 and sets sensorNo to 2.
                    if (this.targetDevice.IsTemperatureHart)
                    {
                        string trimname = string.Empty;
                        switch (trimType)
                        { 
                           case TrimType.High_Trim:
                                trimname = "SensorUpperTrimPoint01";
                                this.sensorNo = 1;
                                break;
                            case TrimType.Low_Trim:
                                trimname= "SensorLowerTrimPoint01";
                                this.sensorNo = 1;
                                break;
                            case TrimType.High_Sensor02Trim:
                                trimname = "SensorUpperTrimPoint02";
                                this.sensorNo = 2;
                                break;
                            case TrimType.Low_Sensor02Trim:
                                trimname = "SensorLowerTrimPoint02";
                                this.sensorNo = 2;
                                break;
                            case TrimType.SinglePoint_Sensor01:
                                trimname = "SensorTrimSinglePoint01";
                                this.sensorNo = 1;
                                break;
                            case TrimType.SinglePoint_Sensor02:
                                trimname = "SensorTrimSinglePoint02";
                                this.sensorNo = 2;
                                break;
                        } 
                        this.trimTarget = targetDevice.FindParam(trimname);
                     }
                    //压力传感器通道的校准
                    else
                    {
                        // Non-temperature devices are handled as a single sensor, so every case
                        // keeps sensorNo at 1 and only the parameter name varies. Zero_Trim maps
                        // to PressureZero, which btnZero_Tapped writes without a value.
                        string trimname = string.Empty;
                        switch (trimType)
                        {
                            case TrimType.High_Trim:
                                trimname = "HighTrimPoint";
                                this.sensorNo = 1;
                                break;
                            case TrimType.Low_Trim:
                                trimname = "LowTrimPoint";
                                this.sensorNo = 1;
                                break;
                            case TrimType.Single_Trim:
                                trimname = "SingleTrimPoint";
                                this.sensorNo = 1;
                                break;
                            case TrimType.Zero_Trim:
                                trimname = "PressureZero";
                                this.sensorNo = 1;
                                break;
                        }
                        this.trimTarget = this.targetDevice.FindParam(trimname);
                    }
                }
            }
        }
        /// <summary>
        /// 设置/获取校准参考值
        /// </summary>
        public double Value
        {
            set
            {
                // Writes the number into the input box; the getter re-reads the box's text rather
                // than returning this value.
                this.ucInputBox.Value = value;
            }
            get
            {
                // Parses the box's text each time it is read, so the result follows what was
                // typed; FormEnterTapped treats a NaN result as no entry.
                double value = double.NaN;
                TextConverter.TryParse(this.ucInputBox.ValueText, out value);
                return value;
            }
        }

        public float ValueF
        {
            set
            {
                // Single-precision counterpart of Value. ProceedTrim uses it for single-precision
                // parameters so the text is parsed straight to float.
                this.ucInputBox.Value = System.Convert.ToDouble(value);                
            }
            get
            {
                float value = float.NaN;
                TextConverter.TryParse(this.ucInputBox.ValueText, out value);
                return value;
            }
        }
        #endregion

        #region Constructor & Destructor

       public SensorTrimProceed(TrimType type, EMHartChannel channel)
        {            
            // Must run first, since the title bar and input box it creates are used by the
            // handlers wired below.
            InitializeComponent();
            this.hartChannel = channel;
            if (HartService.Entity.HART.OnlineHartDDDevice != null)
            {
                this.targetDevice = HartService.Entity.HART.OnlineHartDDDevice;
            } 
            // Goes through the property setter so trimTarget and sensorNo are resolved against the
            // device stored just above.
            this.SensorTrimType = type;
            this.ucInputBox.OnNumericBoxPadEnterEvent += new ucFetchNumericSmallBox.OnNumericBoxPadEnterEventHandler(this.ProceedTrim);
            this.ucInputBox.OnBtnFetchTapped += new EventHandler(ucInputBox_OnBtnFetchTapped);            
            // br is the delegate the write thread calls in its finally block, so
            // SensorTrimFinished runs after every write attempt, whether it failed or not.
            br = new SensorTrimFinishedEventHandler(SensorTrimFinished);
        }
        /// <summary>
        ///剪切的DUT值到设置值  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ucInputBox_OnBtnFetchTapped(object sender, EventArgs e)
        {
            //检查参考传感器 
            if (this.refChannelControl != null && this.refChannelControl.RefChannel != null)
            {
                // Copies a reference reading into the input box, directly when the reference unit
                // equals conformUnit and otherwise through a per-type conversion. Every path that
                // does not fill the box falls through to the HART_Param_Null popup at the end.
                double fValue = double.NaN;
                //参考传感器与实际要求为同一类型
                if (this.refChannelControl.RefChannel.Unit == this.conformUnit)
                {
                    // With matching units the displayed PV text is parsed; an unparsable text only
                    // sounds an error and still returns, skipping the popup.
                    if (TextConverter.TryParse(this.refChannelControl.RefChannel.PVText, out fValue))
                    {
                        this.ucInputBox.Value = fValue;
                    }
                    else
                    {
                        Sound.Error();
                    }
                    return;
                }
                //比如：所选为化度，参考传感器为电阻或电压、温度 单位不一致的情况
                switch (this.refChannelControl.RefChannelType)
                {
                    //参考端是测量模块的分支
                    case RefType.TemperatureM:
                        //获取是否转换公式，需要转换。
                        if (this.transferSensor != null && this.isSensorUsingElectricalUnit)
                        {
                            //获取参考通道的温度值单位
                            if ((object)this.refChannelControl.RefChannel.Unit is TemperatureUnit)
                            {
                                // Applies only when the trim unit is the sensor's electrical unit
                                // and the sensor is an RTD. The reference PV is first brought to
                                // Celsius from its own temperature unit and then converted, so a
                                // reference of 212 °F becomes 100 °C before the RTD formula is
                                // applied.
                                if (this.conformUnit.Id == this.transferSensor.ElectricalUnitId)
                                {  
                                    //只要是RTDS公式，在这里进行转换后返回一个欧姆就行
                                     if (this.transferSensor is RTD)
                                       {
                                            double tempCelsius = TemperatureUnit.ConvertToCelsius(this.refChannelControl.RefChannel.PV.Value, (this.refChannelControl.RefChannel.PV.Unit as TemperatureUnit));
                                            this.ucInputBox.Value =  this.transferSensor.ConvertToElectrical(tempCelsius);
                                            return;
                                        }
                                }
                            }
                        } 
                        break;
                    case RefType.TemperatureS:
                        if (this.transferSensor != null && this.isSensorUsingElectricalUnit)
                        {
                            if ((object)this.refChannelControl.RefChannel.Unit is TemperatureUnit)
                            { 
                                // Takes the reference channel's own sensor-trimmed variable when
                                // its unit id matches conformUnit, with no formula conversion.
                                if (this.conformUnit.Id == this.refChannelControl.RefChannel.SensorTrimmedVar.Unit.Id)
                                { 
                                    //都是化度
                                     this.ucInputBox.Value = this.refChannelControl.RefChannel.SensorTrimmedVar.Value; 
                                     return;
                                }
                            }
                        }
                        break;
                }
            }

            // Reached when there is no reference channel or when no unit conversion applies.
            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_Param_Null"), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        void RightButton_Tapped(object sender, EventArgs e)
        {
            // Zero trim writes the command without a value, so the input box is bypassed. Other
            // types need a number, read from the box's Value rather than parsed from its text as
            // FormEnterTapped does.
            if (this.SensorTrimType == TrimType.Zero_Trim)
                this.btnZero_Tapped(sender, e);
            else
            {  
                if (!double.IsNaN(ucInputBox.Value))
                   ProceedTrim(ucInputBox.Value);                
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the device's trim range (ReadingSensorInfo), builds the DUT channel and, with a
        /// RefChannel given, the reference channel, and lays them out (SetChannelStyle), as
        /// ReRangeService.InitialForm does; false, with an error sound or the device's error, when
        /// there is no device, trim parameter or range.
        /// </summary>
        public bool InitialForm()
        {
            // All three come from the constructor; trimTarget is null when no device was online or
            // the device has no parameter with the mapped name.
            if (this.targetDevice == null || this.hartChannel == null || this.trimTarget == null)
            {
                Sound.Error();
                return false;
            }
            // ReadingSensorInfo runs under the waiting box and sets trimInfo, controlPoint and the
            // sensor fields. Any result other than OK stops the form, and the stored exception, if
            // there is one, is shown.
            if (IWaitingMessageBox.Show(StringsManager.GetString("HART_Reading_SensorsInfo"), StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed_Title"), ReadingSensorInfo) != DialogResult.OK)
            {
                Sound.Error();
                if (this.readingSensorInfoException != null)
                    GlobalPopupManager.ShowMessagePopup(this.readingSensorInfoException.Message, StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            HartTemperatureTransmitterDevice temperatureDevice = this.targetDevice as HartTemperatureTransmitterDevice;
            // The unit must be set before the channels are built, since both are created with it
            // and the fetch button compares against it.
            this.conformUnit = temperatureDevice != null ? temperatureDevice.TargetTrimSensorSystemUnit : HartService.Entity.PVUnit;
            this.dutChannel = new ucSensorTrimDUTChannelControl(this.SensorTrimType, this.hartChannel, this.conformUnit);
            // The DUT channel receives the range strings read above; if it rejects them,
            // InitialForm returns false.
            if (!this.dutChannel.InitializeControl(this.trimInfo))
            {
                Sound.Error();
                return false;
            }
            if (this.RefChannel != null)
            {
                bool disposeRefChannel;
                ChannelConfigDetails details;
                this.refChannelControl = new ucSensorTrimRefChannelControl();
                // controlPoint, the upper or lower range value for high or low trims, is passed to
                // the reference control together with conformUnit and the reference channel.
                if (!this.refChannelControl.InitializeControl(false, this.conformUnit, this.controlPoint, this.RefChannel, null, out disposeRefChannel, out details))
                {
                    // Without its reference the DUT channel is laid out alone.
                    this.RefChannel = null;
                    Sound.Error();
                    GlobalPopupManager.ShowMessagePopup(Helper.GetChannelConfigDetailsText(details), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Runs after the reference control may have been dropped, so the layout follows the
            // current RefChannel.
            SetChannelStyle();
            this.ucInputBox.Title = this.titleBar.Title;
            return true;
        }

        private void SetChannelStyle()
        {
            // Both channel controls are removed first so that the layout below re-adds only the
            // ones it positions, such as leaving out the reference control after RefChannel was
            // cleared.
            SuspendLayout();
            this.Controls.Remove(this.dutChannel);
            this.Controls.Remove(this.refChannelControl);
            if (!this.targetDevice.IsTemperatureHart)
            {
                 // The form is 480 by 800 and the channels start at y 120 below the title bar.
                 // With a reference and a zero trim, each channel is 340 high, so together they
                 // fill 120 to 800 and the input box is hidden because zero trim sends no value.
                 if (this.RefChannel != null)
                {
                    if (SensorTrimType == TrimType.Zero_Trim)
                    {
                        refChannelControl.Height = dutChannel.Height = 340;
                        this.dutChannel.Style = DUTChannelStyle.ZeroScreen;
                        this.ucInputBox.Visible = false;                        
                    }
                    else
                    {
                        // For other trims each channel is 280 high, so they end at 680, leaving
                        // room for the 110-high input box placed at 690 to reach 800.
                        this.ucInputBox.Visible = true;
                        this.ucInputBox.Mode = ucNumericSmallInputBox.NumericInputMode.ShowTrimInterface;
                        ucInputBox.Location = new Point(0, 690);

                        refChannelControl.Height = dutChannel.Height = 280;
                        this.dutChannel.Style = DUTChannelStyle.ZeroScreen;
                    }

                    dutChannel.Location = new Point(0, 120);
                    refChannelControl.Location = new Point(0, dutChannel.Bottom);
                    this.Controls.Add(this.dutChannel);
                    this.Controls.Add(this.refChannelControl);
                }
                else
                {
                    // Without a reference, a zero trim lets the DUT channel take the full 680 down
                    // to 800; other trims stop it at 680, above the input box.
                    if (SensorTrimType == TrimType.Zero_Trim)
                    {
                        this.ucInputBox.Visible = false;
                        this.dutChannel.Height = 680;
                        this.dutChannel.BottomLineImage = null;
                        this.dutChannel.Style = DUTChannelStyle.withoutRefChannel;
                    }
                    else
                    {
                        this.ucInputBox.Visible = true;
                        this.ucInputBox.Mode = ucNumericSmallInputBox.NumericInputMode.EnterControlPoint;
                        ucInputBox.Location = new Point(0, 690);

                        this.dutChannel.Height = 560;
                        this.dutChannel.Style = DUTChannelStyle.withoutRefChannel;
                        this.dutChannel.BottomLineImage = null;
                        this.dutChannel.BottomBorder = true;
                    }

                    dutChannel.Location = new Point(0, 120);
                    this.Controls.Add(this.dutChannel);
                }
            }
            else
            {
                 // Temperature devices have no zero-trim layout; only the presence of a reference
                 // decides the arrangement.
                 if (this.RefChannel == null)
                {
                    this.ucInputBox.Visible = true;                     
                    this.ucInputBox.Mode = ucNumericSmallInputBox.NumericInputMode.EnterControlPoint;
                    ucInputBox.Location = new Point(0, 690);
                    this.dutChannel.Height = 560;
                    this.dutChannel.Style = DUTChannelStyle.withoutRefChannel;
                    this.dutChannel.BottomLineImage = null;
                    this.dutChannel.BottomBorder = true;
                    dutChannel.Location = new Point(0, 120);
                    this.Controls.Add(this.dutChannel);
                }                
                else
                {   
                    // With a reference, the DUT channel ends at 400, the reference control starts
                    // there at its own height, and the input box is lowered to 740.
                    this.ucInputBox.Visible = true;             
                    this.ucInputBox.Mode = ucNumericSmallInputBox.NumericInputMode.ShowTemperatureTrimInterface;
                    ucInputBox.Location = new Point(0, 740);
                    this.dutChannel.Height = 280;
                    this.dutChannel.Style = DUTChannelStyle.ZeroScreen;
                    dutChannel.Location = new Point(0, 120);
                    refChannelControl.Location = new Point(0, dutChannel.Bottom);
                    this.Controls.Add(this.dutChannel);
                    this.Controls.Add(this.refChannelControl);                    
                }
            }
            // Layout was suspended at the top so the removals, resizes and additions take effect
            // together.
            ResumeLayout();
        }

        /// <summary>
        /// 获取目标设备操作的参数，确定量程和单位
        /// </summary>
        /// <param name="msgBox"></param>
        /// <returns></returns>
        protected DialogResult ReadingSensorInfo(IWaitingMessageBox msgBox)
        {
            // Runs inside the waiting box and stays Cancel unless the range was read. A failed
            // range lookup therefore returns Cancel with no exception for InitialForm to show.
            DialogResult result = DialogResult.Cancel;
            HartTemperatureTransmitterDevice temperatureDevice = targetDevice as HartTemperatureTransmitterDevice;
            this.readingSensorInfoException = null;
            float lower = float.NaN;
            float upper = float.NaN;
            if (temperatureDevice != null)
            {
                try
                {
                    string type = string.Empty;
                    // The sensor number decides both the sensor type name and the unit the device
                    // is set to trim in, and both must be set before GetTransferSensor and
                    // GetTrimInfo are called.
                    if (this.sensorNo ==1)
                    {
                        type = "SensorType01";
                        temperatureDevice.TargetTrimSensorUnitID = (ushort)temperatureDevice.SensorUnit01;
                    }
                    else if(this.sensorNo ==2)
                    {
                        type = "SensorType02";
                        temperatureDevice.TargetTrimSensorUnitID = (ushort)temperatureDevice.SensorUnit02;
                     }

                     this.transferSensor =temperatureDevice.GetTransferSensor(type);
                     //获得传感器值的单位，不是变送器内部的单位。如果是化度，则为false ；反之为电阻或电压，为true。 是：根据公式从电阻或电压转换成化度。
                     if (!(temperatureDevice.TargetTrimSensorSystemUnit is TemperatureUnit))//判断是否电阻电压，根据是否转换公式
                     {
                         this.isSensorUsingElectricalUnit = true;
                     }

                     // GetTrimInfo fills trimInfo and the range. High trims use upper and low
                     // trims use lower as the control point, while single-point types leave
                     // controlPoint unchanged, which is NaN unless an earlier call set it.
                     if (temperatureDevice.GetTrimInfo(this.sensorNo , out this.trimInfo, out lower, out upper))
                     {                        
                         switch (SensorTrimType)
                         {                           
                             case TrimType.High_Trim:
                             case TrimType.High_Sensor02Trim:
                                 controlPoint = upper;                                 
                                 break;
                             case TrimType.Low_Trim:
                             case TrimType.Low_Sensor02Trim:
                                 controlPoint = lower;                                
                                 break;
                         }
                         result = DialogResult.OK;
                     }
                }
                catch (HartException toex)
                {
                    // HART and other exceptions end the same way: they are kept for InitialForm to
                    // show after the waiting box closes.
                    result = DialogResult.Cancel;
                    this.readingSensorInfoException = toex;
                }
                catch (Exception ex)
                {
                    result = DialogResult.Cancel;
                    this.readingSensorInfoException = ex;
                }
            }
            else
            {
                Unit unit;
                // Non-temperature devices read the range from the service and round it to the
                // channel's decimals, so an upper value of 100.456 with 2 decimals becomes 100.46.
                // Both values are then stored as text, upper first.
                if (HartService.Entity.GetHartRange(out lower, out upper, out unit))
                {
                     upper = (float)Math.Round(upper, hartChannel.Decimals);
                     lower = (float)Math.Round(lower, hartChannel.Decimals);
                     trimInfo = new string[] {
                     TextConverter.Format(upper, hartChannel.Decimals, false),
                     TextConverter.Format(lower, hartChannel.Decimals, false)                    
                     };

                    // Only high and low trims get a control point here; single and zero trims
                    // leave it unchanged.
                    switch (SensorTrimType)
                    {
                        case TrimType.High_Trim:
                            controlPoint = upper;
                            break;
                        case TrimType.Low_Trim:
                            controlPoint = lower;
                            break;
                              }
                    result = DialogResult.OK;                    
                }
            }

            return result;
        }
        private void ProceedTrim(double inputBoxValue)
        {
            // The work starts on the UI thread because it reads the input box; the device write
            // itself runs on a worker thread below.
            UIHelper.UIThread(this, delegate
            {
                Param trimParam = this.trimTarget;
                if (trimParam != null && trimParam.WriteCommand != null)
                {
                    object p;

                    // The parameter's type decides how the text is parsed: double for a
                    // DoubleParam or an 8-byte PropertyParam, float for a SingleParam or any other
                    // PropertyParam, and no value for a NullParam. Any other type sounds an error
                    // and stops.
                    if (this.trimTarget is DoubleParam || (this.trimTarget is PropertyParam && this.trimTarget.Size == 8))
                    {
                        //双精度小数
                        p = this.Value; //ucSensorTrimPoint值为双精度字符串
                    }                    
                    else if (trimParam is SingleParam || trimParam is PropertyParam)
                    {
                        //单精度小数
                        p = this.ValueF; //ucSensorTrimPoint值为单精度字符串
                    }
                    else if (trimParam is NullParam)
                    {
                        p = null;
                    }
                    else
                    {
                        Sound.Error();
                        GlobalPopupManager.CloseSplashingPopup(_WritingPopupID);
                        return;
                    }
                     
                    // The write goes through a clone, so trimTarget keeps its stored value. If the
                    // clone refuses the value (SetValue returns -1), the method returns without
                    // any popup.
                    Param param = trimParam.Clone();
                    if (param is PropertyParam) //对标准对象兼容。
                    {
                        if ((param as PropertyParam).SetValue(p) == -1)
                        { 
                            return;
                        }
                    }
                    else if (param.SetValue(param.ToBigEndianBytes(p), 0) == -1)
                    { 
                        return;
                    }                  
                    //写入过程中提醒
                    GlobalPopupManager.ShowSplashingPopup(_WritingPopupID, StringsManager.GetString("HART_Apply_Setting"), StringsManager.GetString("HART"));
                     // Only temperature transmitters report progress, through NotifyProcedure,
                     // which updates the splash popup.
                     HartTemperatureTransmitterDevice temperatureDevice = targetDevice as HartTemperatureTransmitterDevice;
                     if (temperatureDevice != null)
                     {
                         temperatureDevice.OnNotifyProcedure = new NotifyProcedureEventHandler(this.NotifyProcedure);
                     }

                    // The device write runs off the UI thread. Its finally block always invokes
                    // br, so the splash popup is closed and any error reported whether the write
                    // succeeded, failed or threw.
                    Thread thread = new Thread((ThreadStart)delegate
                    { 
                        try
                        {
                            this.writeSensorTrimException = null;
                            HartError er;
                            if(temperatureDevice !=null)
                            {
                                // A reply that is not NoError is turned into a HartException so
                                // SensorTrimFinished can build the device's error text for it.
                                er  = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
                                if (!er.IsNoError)
                                {
                                    throw new HartException(er);
                                }
                             }
                            else
                            {
                                //清除温度偏置值,向变送器发送清除偏置指令
                                HARTCommand hartCmd = this.targetDevice.FindCommand("ResetPVBias"); //在HART Dm文件里面已经命名为"ResetPVBias"
                                    // For other devices, the device's ResetPVBias command is sent
                                    // first with no data when the device defines it, its reply is
                                    // not checked, and then the trim parameter is written.
                                    if (hartCmd != null) (this.targetDevice as HartUniversalDevice).SendCommand((byte)hartCmd.Number, null);

                                er = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
                                if (!er.IsNoError)
                                {
                                    throw new HartException(er);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.writeSensorTrimException = ex;
                        }
                        finally
                        {
                            // br is invoked on this worker thread; SensorTrimFinished moves its
                            // own work to the UI thread.
                            this.br(param);
                        }
                    });
                    // Started without waiting, so ProceedTrim returns at once while the splash
                    // popup stays up.
                    thread.Start();


                }
                else
                {
                    // Shown when no trim parameter was found or the parameter has no write
                    // command.
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_Param_Null"), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            });
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e); 
        }
        private void SensorTrimFinished(Param param)
        {
            UIHelper.UIThread(this, delegate
            {
                // Closes the popup first whatever the outcome; a successful write shows nothing
                // more.
                GlobalPopupManager.CloseSplashingPopup(_WritingPopupID);
                if (this.writeSensorTrimException != null)
                {
                    // A HartException, thrown directly or wrapped as the inner exception, is
                    // reported the same way. Without an error message, the text comes from
                    // HartUtils for the device and command, falling back to the response code's
                    // description, and a DdPolicy code gets an information icon instead of a
                    // warning.
                    if (this.writeSensorTrimException is HartException)
                    {
                        HartError error = (this.writeSensorTrimException as HartException).Error;
                        string message = string.Empty;
                        if (string.IsNullOrEmpty(error.Message))
                        {
                            ResponseCode code = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(error, param.WriteCommand);
                            message = HartUtils.GetErrorMessage(HartService.Entity.HART.OnlineHartDDDevice, error, param.WriteCommand);
                            message = string.IsNullOrEmpty(message) ? code.Description : message;
                            GlobalPopupManager.ShowMessagePopup(message, StringsManager.GetString("HART"), MessageBoxButtons.OK, (code.CodeType == ResponseCodeClass.DdPolicy) ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                        }
                        else
                        {
                            message = HartUtils.GetErrorMessage(error);
                            GlobalPopupManager.ShowMessagePopup(message, StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else if (this.writeSensorTrimException.InnerException != null && this.writeSensorTrimException.InnerException is HartException)
                    {
                        HartError error = (this.writeSensorTrimException.InnerException as HartException).Error;
                        string message = string.Empty;
                        if (string.IsNullOrEmpty(error.Message))
                        {
                            ResponseCode code = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(error, param.WriteCommand);
                            message = HartUtils.GetErrorMessage(HartService.Entity.HART.OnlineHartDDDevice, error, param.WriteCommand);
                            message = string.IsNullOrEmpty(message) ? code.Description : message;
                            GlobalPopupManager.ShowMessagePopup(message, StringsManager.GetString("HART"), MessageBoxButtons.OK, (code.CodeType == ResponseCodeClass.DdPolicy) ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                        }
                        else
                        {
                            message = HartUtils.GetErrorMessage(error);
                            GlobalPopupManager.ShowMessagePopup(message, StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        // Any other exception shows its message, with the exception's type name as
                        // the caption.
                        GlobalPopupManager.ShowMessagePopup(this.writeSensorTrimException.Message, this.writeSensorTrimException.GetType().ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                }                
            });
        }
        private void NotifyProcedure(int percent)
        {
            UIHelper.UIThread(this, delegate
            {
                // Reuses the writing popup's ID so the new text replaces the old one; for example,
                // 40 gives the apply-setting text, then "40", then the percent-complete text.
                GlobalPopupManager.ShowSplashingPopup(_WritingPopupID, StringsManager.GetString("HART_Apply_Setting") + percent.ToString() + StringsManager.GetString("HART_Procedure_Complete_Percent"), StringsManager.GetString("HART"));
            });
        }

        /// <summary>
        /// Zero trim writes the trim parameter's command as it stands, with no value from the input
        /// box. It runs on the calling UI thread, so the splash popup is shown and closed around a
        /// blocking call.
        /// </summary>
        private void btnZero_Tapped(object sender, EventArgs e)
        {
            if (this.trimTarget == null)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("HART_Param_Null"), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            GlobalPopupManager.ShowSplashingPopup(_WritingPopupID, StringsManager.GetString("HART_Apply_Setting"), StringsManager.GetString("HART"));

            HartError error = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(this.trimTarget.WriteCommand, this.trimTarget.WriteCommand.GetRequestData());
            GlobalPopupManager.CloseSplashingPopup(_WritingPopupID);
            // Errors are reported as in SensorTrimFinished, and success shows nothing.
            if (!error.IsNoError)
            {
                ResponseCode code = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(error, this.trimTarget.WriteCommand);
                string message = HartUtils.GetErrorMessage(HartService.Entity.HART.OnlineHartDDDevice, error, this.trimTarget.WriteCommand);
                GlobalPopupManager.ShowMessagePopup(string.IsNullOrEmpty(message) ? code.Description : message, StringsManager.GetString("HART"), MessageBoxButtons.OK, (code.CodeType == ResponseCodeClass.DdPolicy) ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            }

        }
      
        protected override bool ProcessKeyUp(XKeyEventArgs e)
        {
            // The selected control gets the key first; only a key it leaves unhandled reaches the
            // switch, and the method always reports the key as handled.
            if (!(this.Selection == null ? false : this.Selection.ProcessKeyUp(e)))
            {
                switch (e.KeyCode)
                {
                    // Escape first clears the selection; FormEscapeTapped is empty, so a second
                    // Escape does nothing.
                    case Keys.Escape: if (Selection != null) Selection = null; else FormEscapeTapped(); break;
                    // Enter on any selected control other than the input box acts as a touch on
                    // that control; otherwise FormEnterTapped starts the trim.
                    case Keys.Enter: if ((Selection != null) && (Selection != ucInputBox)) Utils.OnTouch(Selection.ControlHandle); else FormEnterTapped(); break;
                    case Keys.Up:
                    case Keys.Down:
                        Selection = GetNextSelectionInColumn(Selection == null ? -1 : SelectionRow, SelectionColumn , e.KeyCode == Keys.Down ? true : false , 0);
                        break;
                    case Keys.Left:
                    case Keys.Right:
                        Selection = GetNextSelectionInRow(SelectionRow, Selection == null ? -1 : SelectionColumn, e.KeyCode == Keys.Right ? true : false, 0); 
                        break;
                    //Numbers 0~9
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
                    //Add and Decimal
                    case Keys.Decimal:
                    case Keys.Add:
                        // Digits, the decimal point and plus go to the input box only while it is
                        // visible: the box is selected and the key forwarded, so typing starts
                        // without navigating there. While the box is hidden for a non-temperature
                        // zero trim, these keys are ignored.
                        if (this.ucInputBox.Visible )
                        {
                            Selection = this.ucInputBox;
                             Selection.ProcessKeyUp(e);
                        }
                        break;

                }
            }

            return true;
        }

        protected override void SetKeyboardFunctions()
        {
            if (refChannelControl != null)
            {
                this.refChannelControl.SetSelectedFeatures(1, 0); //ucSensorTrimRefChannelControl
            }

            // Positions are registered before the base call, and the reference control only when
            // InitialForm created it.
            ucInputBox.SetSelectedFeatures(0, ColumnMax + 1);  //ucFetchNumericSmallBox        
              
            base.SetKeyboardFunctions();
        }

        protected override void FormEscapeTapped()
        {

        }

        protected override void FormEnterTapped()
        {
            if (this.ucInputBox.Visible)
            {
                // Runs only while the input box is visible. Unlike the title bar button, this path
                // parses the box's text and sounds an error for a NaN result.
                double pValue = Value;
                if (double.IsNaN(pValue))
                {
                    Sound.Error();
                    return;
                }
                else ProceedTrim(pValue);                 
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The channel controls are built in InitialForm rather than added to components, so
            // they are detached and disposed here. This includes a reference control that was
            // created but left out of the layout.
            if (dutChannel != null)
            {
                this.dutChannel.Parent = null;
                this.dutChannel.Dispose();
                this.dutChannel = null;
            }
            if (refChannelControl != null)
            {
                this.refChannelControl.Parent = null;
                this.refChannelControl.Dispose();
                this.refChannelControl = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds only designer-created components; the channel controls are disposed separately in
        /// Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            ucInputBox = new ucFetchNumericSmallBox();
            this.SuspendLayout();
            titleBar.Location = new System.Drawing.Point(0, 50);
            titleBar.Name = "titleBar";
            titleBar.Style = TitleBarStyle.RightButtonOnly;
            titleBar.RightButton.Tapped += new System.EventHandler(this.RightButton_Tapped);
            titleBar.TabIndex = 30;
            titleBar.RightButton.Image = VALBERA.Resources.ImagesManager.General.Send;
            titleBar.Title = "Profibus_Label_Sensor_Trim";
            // 
            // ucInputBox
            //
            ucInputBox.ForeColor = System.Drawing.Color.White;
            ucInputBox.Location = new System.Drawing.Point(0, 690);
            ucInputBox.Name = "ucInputBox";
            ucInputBox.Size = new System.Drawing.Size(480, 110); 
            ucInputBox.TabIndex = 27;
            ucInputBox.Value = double.NaN;
            //  
            //SensorTrimProceed
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucInputBox);
            this.Controls.Add(titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorTrimProceed";
            this.Text = "SensorTrimProceed";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
