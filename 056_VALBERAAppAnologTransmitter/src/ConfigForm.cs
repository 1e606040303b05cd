/*
 * Configures a simulated analog transmitter: the user picks a transmitter kind (pressure, RTD,
 * thermocouple or a generic signal converter), an input channel with its range and unit, an output
 * source range and unit, and a transfer function, then confirms to run it.
 * TransmitterTypeChangeHander is the hub. It restores the saved AnologTransmitterConfig for the
 * chosen kind or builds defaults, picks InputChannel and OutputChannel, and fills the per-kind
 * pConfig, rtdConfig or tcConfig objects. Each row handler edits those fields and usually calls
 * ReLayout, which hides the rows and restacks only the ones that the current kind, sensor and
 * output channel need. RightButton_Tapped pairs the configs with channel directions through
 * SetConfig, loads both channels, saves the settings and opens TransmitterForm. External pressure
 * module status events are bound only while the pressure kind is active, and are unbound for other
 * kinds and on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Conversion;
using SelreFen.IO.Profile;
using SelreFen.IO.Log;
using SelreFen.OS;

using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;

using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Base.SensorLibrary;

using VALBERA.Resources;
using VALBERA.Core;
using VALBERA.Windows.Forms;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Temperature;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.Pressure;
using VALBERA.Module.Common;
using VALBERA.UI.Base;
using VALBERA.Module.Base;

namespace VALBERA.App.AnologTransmitter
{
    public partial class ConfigForm : ucForm
    {
        #region 允许变化量: 电量范围
        /// <summary>
        /// 输入量程下限
        /// </summary>
        private double inLrv { get; set; }
        /// <summary>
        /// 输入量程上限
        /// </summary>
        private double inUrv { get; set; }
        /// <summary>
        /// 输出量程下限
        /// </summary>
        private double outLrv { get; set; }
        /// <summary>
        /// 输出量程上限
        /// </summary>
        private double outUrv { get; set; }
        /// <summary>
        /// 输入通道
        /// </summary>
        private BaseChannel InputChannel { get; set; }
        /// <summary>
        /// 输出通道
        /// </summary>
        private BaseChannel OutputChannel { get; set; }
        /// <summary>
        /// 传输类型
        /// </summary>
        public XferFunType xferFucType { get; set; }
        /// <summary>
        /// 输出电度
        /// </summary>
        private SelreFen.Application.Core.Unit outputUnit = ElectricUnit.mA;
        /// <summary>
        /// 输入电度
        /// </summary>
        private SelreFen.Application.Core.Unit inputUnit = null;
        /// <summary>
        /// 可选择单位
        /// </summary>
        private bool _canselectUnit = true;
        /// <summary>
        /// 输入量程显示位数
        /// </summary>
        private int _LRVInputDisplayDecimals = 0;
        /// <summary>
        /// Decimal places used for the upper input bound. UpdateInputDesimals computes it together
        /// with the lower-bound count, so each bound shown in the range box fits the same digit
        /// budget.
        /// </summary>
        private int _URVInputDisplayDecimals = 0;
        /// <summary>
        /// 输出量程显示位数
        /// </summary>
        private int _LRVOutPutDisplayDecimals = 0;
        /// <summary>
        /// Decimal places for the upper output bound, filled by UpdateOutPutDesimals alongside the
        /// lower-bound count.
        /// </summary>
        private int _URVOutPutDisplayDecimals = 0;
        /// <summary>
        /// Configuration handed to ChannelManager for the input channel on confirm. SetConfig fills
        /// it from pConfig, rtdConfig or tcConfig, or sets it to null for the signal-converter
        /// kind.
        /// </summary>
        private ChannelConfig inputConfig;
        /// <summary>
        /// Configuration for the output channel. SetConfig leaves it null unless the
        /// signal-converter kind sources a thermocouple or RTD.
        /// </summary>
        private ChannelConfig outPutConfig;
        /// <summary>
        /// Saved settings for the current transmitter kind, filled by
        /// AnologTransmitterConfig.GetConfig when a record exists.
        /// </summary>
        private AnologTransmitterConfig transConfig;
        /// <summary>
        /// Display names of the external pressure modules currently offered. It is kept
        /// index-aligned with extChannel, so the selected option maps straight to a channel.
        /// </summary>
        private List<string> extPName = new List<string>();
        /// <summary>
        /// Channels matching extPName entry for entry, rebuilt by AddPressureChannelName on every
        /// pressure-kind layout.
        /// </summary>
        private List<BaseChannel> extChannel = new List<BaseChannel>();
        /// <summary>
        /// 压力输入转换器配置
        /// </summary>
        public PressureConfig pConfig { get; set; }
        /// <summary>
        /// 温度传感器配置
        /// </summary>
        public RTDConfig rtdConfig { get; set; }
        /// <summary>
        /// 热电偶配置
        /// </summary>
        public TCConfig tcConfig { get; set; }

        /// <summary>
        /// Current transmitter kind. The setter is private, so only TransmitterTypeChangeHander
        /// changes it, from the combo index.
        /// </summary>
        public TransType TransmitterType
        {
            get { return transmitterType; }
            private set { transmitterType = value; }
        }
        /// <summary>
        /// 转换器类型
        /// </summary>
        public enum TransType
        {
            /// <summary>
            /// Member order must match liTransmitterType's option order (pressure, RTD,
            /// thermocouple, signal converter), because the selected index is cast straight to this
            /// enum and back.
            /// </summary>
            pressureTransmitter, RTDTransmitter, TCTransmitter, other
        };
        /// <summary>
        /// 转换器类型
        /// </summary>
        private TransType transmitterType = TransType.pressureTransmitter;

        #region 设定范围参数Dictionary
        /// <summary>
        /// 系统设定选择温度单位
        /// </summary>
        protected static Dictionary<SelreFen.Application.Core.Unit, bool> _UnitOptions =
            new Dictionary<SelreFen.Application.Core.Unit, bool>() { { TemperatureUnit.C, true },  { TemperatureUnit.K, true }, { TemperatureUnit.F, true } };
 /// <summary>
        /// 可选单位
        /// </summary>
        private readonly Dictionary<SelreFen.Application.Core.Unit, bool> genericUnit = new Dictionary<SelreFen.Application.Core.Unit, bool>(){ 
            { ElectricUnit.mA, true },
            { ElectricUnit.V, true },
            { ElectricUnit.Hz, true },
            };
        /// <summary>
        /// Input units offered for the signal-converter kind. It adds mV to the generic set, and
        /// each choice is mapped to a measurement channel when the input range is confirmed.
        /// </summary>
        private readonly Dictionary<SelreFen.Application.Core.Unit, bool> otherInputUnit = new Dictionary<SelreFen.Application.Core.Unit, bool>(){ 
            { ElectricUnit.mA, true },
            { ElectricUnit.mV, true },
            { ElectricUnit.V, true },
            { ElectricUnit.Hz, true },
            };
        /// <summary>
        /// Output units offered for the signal-converter kind. The temperature entries make the
        /// output range handler switch to the thermocouple source channel.
        /// </summary>
        private readonly Dictionary<SelreFen.Application.Core.Unit, bool> otherOuputUnit = new Dictionary<SelreFen.Application.Core.Unit, bool>(){ 
            { ElectricUnit.mA, true },
            { ElectricUnit.V, true },
            { ElectricUnit.Hz, true },
            {  TemperatureUnit.C, true },
            {  TemperatureUnit.K, true },
            {  TemperatureUnit.F, true },
            };
        /// <summary>
        /// Fixed cold-junction limits per temperature unit name, keyed "C", "F" and "K". They are
        /// static but refilled on every constructor call.
        /// </summary>
        private static Dictionary<string, double> FixedValueLowLimit { get; set; }
        private static Dictionary<string, double> FixedValueHighLimit { get; set; }
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds the controls, wires the title bar, sets the cold-junction limits, creates empty
        /// sensor configs and then loads the last used transmitter kind.
        /// </summary>
        public ConfigForm()
        {
            // 
            // Required for Windows Form Designer support
            // 
            components = null;
            InitializeComponent();

            // The right title button confirms the setup through RightButton_Tapped; the left
            // button only gets an image here.
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            titleBar.RightButton.Tapped += RightButton_Tapped;
            titleBar.Title = StringsManager.GetString("Setup");
            titleBar.LeftButton.Image = ImagesManager.General.Home;

            // The three pairs describe the same span in each unit: -80 °C equals -112 °F and
            // 193.15 K, and 300 °C equals 572 °F and 573.15 K.
            FixedValueLowLimit = new Dictionary<string, double>();
            FixedValueHighLimit = new Dictionary<string, double>();
            FixedValueHighLimit["C"] = 300;
            FixedValueLowLimit["C"] = -80;
            FixedValueHighLimit["F"] = 572;
            FixedValueLowLimit["F"] = -112;
            FixedValueHighLimit["K"] = 573.15;
            FixedValueLowLimit["K"] = 193.15;
            //读取配置文件
            tcConfig = new TCConfig();
            // These configs exist before the type handler runs, because some of its paths set
            // fields on rtdConfig or tcConfig without replacing them first.
            rtdConfig = new RTDConfig();
            pConfig = new PressureConfig();
            // The saved kind selects the combo option by index, which relies on the enum order
            // matching the option order.
            transmitterType = AnologTransmitterConfig.Type;
            liTransmitterType.SelectedIndex = (int)transmitterType;
            // Called directly with null arguments so that the saved or default state for the kind
            // is loaded during construction.
            TransmitterTypeChangeHander(null, null);
            ReLayout();  
        }
        #endregion

        #region 析构函数
        /// <summary>
        /// Disposes the designer components, then calls Init(false) whether or not disposing is
        /// set, so the module objects stop calling this form's status handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            Init(false);
            base.Dispose(disposing);
        }
        #endregion

        #region 函数

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="initial"></param>
        private void Init(bool initial)
        {
            //解绑
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;

            // Every call first removes the handler from all three modules. Passing true again
            // therefore never doubles a subscription, and passing false leaves none.
            if (initial)
            {
                //绑定
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
            }
        }
        /// <summary>
        /// 压力模块发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="status"></param>
        private void ExtP_OnModuleStatusChanged(VALBERA.Module.Base.IModule sender, ModuleStatus status)
        {
            // The status change is handled through UIHelper.UIThread against this form; the second
            // delegate given to it removes the module handlers via Init(false).
            UIHelper.UIThread(this, () =>
            {
                if (status == ModuleStatus.Connected)
                {
                    // A newly connected module replaces the input only when the current input is
                    // offline, so a working module is not switched away.
                    if (!InputChannel.IsOnline)
                    {
                        InputChannel = (PressureModule)sender;
                    }
                    ReLayout();
                }
                else if (status == ModuleStatus.Disconnected)
                {
                    // When a module drops and the input is now offline, the fallback order is
                    // ExtPB, then ExtPA, then the differential module if it is enabled. ExtPA is
                    // kept even while offline when the differential module is disabled.
                    if (!InputChannel.IsOnline)
                    {
                        InputChannel = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.IsOnline ? VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB : VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;
                        if (!InputChannel.IsOnline && VALBERA.Core.Settings.DifferentialPressureModuleConfig.Enable)
                        {
                            InputChannel = VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff;
                        }

                    }
                    ReLayout();
                }
            }, () =>
            {
                Init(false);
            });
        }
        /// <summary>
        /// 重新布局
        /// </summary>
        private void ReLayout()
        {
            // ReLayout is also reached from module status handling, and like that handler it runs
            // its work through UIHelper.UIThread.
            UIHelper.UIThread(this, () =>
                {
                    
                    // Every ucBaseControl child is hidden first, so each branch below only lists
                    // the rows it shows; a row not mentioned in a branch stays hidden.
                    SuspendLayout();
                    for (int i = 0; i < Controls.Count; i++)
                    {
                        if (Controls[i] is ucBaseControl)
                        {
                            Controls[i].Visible = false;
                        }
                    }
                    // Rows are stacked by setting each Top to the Bottom of the row above.
                    // Designer positions only matter for rows whose Top is never set here, such as
                    // liTransmitterType.
                    switch (TransmitterType)
                    {
                        case TransType.pressureTransmitter:
                            // The module options are rebuilt first, so the selector row lists the
                            // modules that are online at this moment.
                            AddPressureChannelName();
                            titleBar.Visible = true;
                            liTransmitterType.Visible = true;
                            // The module selector is shown only while the input module is online.
                            liSelectPressureModule.Visible = InputChannel.IsOnline;
                            liInputRange.Visible = true;
                            liDecimals.Visible = true;
                            liOutputRange.Visible = true;
                            liXferfunction.Visible = true;
                            lbPType.Visible = true;
                            liInputRange.Top = liTransmitterType.Bottom;
                            liSelectPressureModule.Top = liInputRange.Bottom;
                            // Both Visible and VisibleReal on the selector are checked to decide
                            // whether the pressure-type row goes beneath it or directly beneath
                            // the input range.
                            lbPType.Top = liSelectPressureModule.Visible || liSelectPressureModule.VisibleReal ? liSelectPressureModule.Bottom : liInputRange.Bottom;
                            liDecimals.Top = lbPType.Bottom;
                            liOutputRange.Top = liDecimals.Bottom;
                            liXferfunction.Top = liOutputRange.Bottom;
                            break;
                        case TransType.RTDTransmitter:
                            titleBar.Visible = true;
                            liTransmitterType.Visible = true;
                            liSensor.Visible = true;
                            liWire.Visible = true;
                            liInputRange.Visible = true;
                            liOutputRange.Visible = true;
                            liXferfunction.Visible = true;
                            liInputRange.Top = liTransmitterType.Bottom;
                            liSensor.Top = liInputRange.Bottom;
                            // lbRangeOptions is parked where liSensor sits. With both rows 75
                            // pixels tall as in the designer, a hidden lbRangeOptions has the same
                            // Bottom as liSensor, so liWire lands right under the sensor. Example:
                            // a type row ending at 195 puts the input range at 195–270, the sensor
                            // at 270–345 and the wires row at 345.
                            lbRangeOptions.Top = liInputRange.Bottom;
                            // Only the 400 Ω and 4 kΩ resistance sensors show the range options
                            // row. It moves below the sensor and is synced to it, index 0 for 400
                            // Ω and index 1 for 4 kΩ.
                            if (rtdConfig.Sensor == RTD.RTD_R400 || rtdConfig.Sensor == RTD.RTD_R4k)
                            {
                                lbRangeOptions.Visible = true;
                                lbRangeOptions.SelectedIndex = rtdConfig.Sensor == RTD.RTD_R400 ? 0 : 1;
                                lbRangeOptions.Top = liSensor.Bottom;
                            }
                            liWire.Top = lbRangeOptions.Bottom;
                            liOutputRange.Top = liWire.Bottom;
                            liXferfunction.Top = liOutputRange.Bottom;
                            break;
                        case TransType.TCTransmitter:
                            titleBar.Visible = true;
                            liTransmitterType.Visible = true;
                            liSensor.Visible = true;
                            // The cold-junction type row is hidden for the TC.mV sensor.
                            liCJCtype.Visible = tcConfig.Sensor != TC.mV;
                            liInputRange.Visible = true;
                            liOutputRange.Visible = true;
                            liXferfunction.Visible = true;
                            liInputRange.Top = liTransmitterType.Bottom;
                            liSensor.Top = liInputRange.Bottom;
                            liCJCtype.Top = liSensor.Bottom;
                            // liCJCValue sits under the sensor by default. It is shown and moved
                            // under the type row only when that row is visible and index 0 (fixed)
                            // is selected.
                            liCJCValue.Top = liSensor.Bottom;
                            if ((liCJCtype.Visible || liCJCtype.VisibleReal) && liCJCtype.SelectedIndex == 0)
                            {
                                liCJCValue.Visible = true;
                                liCJCValue.Top = liCJCtype.Bottom;
                            }
                            // The output range goes under the CJC value row if it is shown, else
                            // under the CJC type row if that is shown, else directly under the
                            // sensor.
                            liOutputRange.Top = liCJCtype.Visible || liCJCtype.VisibleReal ?
                                (liCJCValue.Visible || liCJCValue.VisibleReal ? liCJCValue.Bottom : liCJCtype.Bottom) : liSensor.Bottom;
                            liXferfunction.Top = liOutputRange.Bottom;
                            break;
                        case TransType.other:
                            titleBar.Visible = true;
                            liTransmitterType.Visible = true;
                            liInputRange.Visible = true;
                            liInputRange.Top = liTransmitterType.Bottom;
                            // With an output channel chosen, the rows after the output range
                            // depend on whether it sources a thermocouple, an RTD or a plain
                            // electrical signal.
                            if (OutputChannel != null)
                            {
                                liOutputRange.Visible = true;
                                liOutputRange.Top = liInputRange.Bottom;
                                if (OutputChannel.FunctionType == FunctionType.SourceTC)
                                {
                                    liOutputProject.Visible = true;
                                    liOutputProject.Top = liOutputRange.Bottom;
                                    liSensor.Visible = true;
                                    liSensor.Top = liOutputProject.Bottom;
                                    // For a thermocouple source, the CJC rows appear only for
                                    // sensors convertible to temperature, and the value row only
                                    // for fixed compensation (index 0).
                                    liCJCtype.Visible = tcConfig.Sensor.IsTemperatureConvertible;
                                    liCJCtype.Top = tcConfig.Sensor.IsTemperatureConvertible ? liSensor.Bottom : liOutputProject.Bottom;
                                    liCJCValue.Visible = tcConfig.Sensor.IsTemperatureConvertible && liCJCtype.SelectedIndex == 0;
                                    liCJCValue.Top = tcConfig.Sensor.IsTemperatureConvertible ? (liCJCtype.SelectedIndex == 0 ? liCJCtype.Bottom : liCJCtype.Top) : liOutputProject.Bottom;
                                    liXferfunction.Visible = true;
                                    // The transfer function row follows the lowest visible row:
                                    // the CJC value, else the CJC type, else the sensor.
                                    liXferfunction.Top = tcConfig.Sensor.IsTemperatureConvertible && liCJCtype.SelectedIndex == 0 ?
                                                         liCJCValue.Bottom : tcConfig.Sensor.IsTemperatureConvertible ? liCJCtype.Bottom : liSensor.Bottom;

                                }
                                else if (OutputChannel.FunctionType == FunctionType.SourceRTD)
                                {
                                    liOutputProject.Visible = true;
                                    liOutputProject.Top = liOutputRange.Bottom;
                                    liSensor.Visible = true;
                                    liSensor.Top = liOutputProject.Bottom;
                                    // As in the RTD branch, the range options row defaults to the
                                    // sensor's slot, so liWire follows the sensor when the options
                                    // row stays hidden.
                                    lbRangeOptions.Top = liOutputProject.Bottom;
                                    if (rtdConfig.Sensor == RTD.RTD_R400 || rtdConfig.Sensor == RTD.RTD_R4k)
                                    {
                                        lbRangeOptions.Visible = true;
                                        lbRangeOptions.Top = liSensor.Bottom;
                                    }
                                    liWire.Visible = true;
                                    liWire.Top = lbRangeOptions.Bottom;
                                    liXferfunction.Visible = true;
                                    liXferfunction.Top = liWire.Bottom;
                                }
                                else
                                {
                                    liXferfunction.Visible = true;
                                    liXferfunction.Top = liOutputRange.Bottom;
                                }
                            }
                            else
                            {
                                // With no output channel, a temperature output unit still gets the
                                // output project row so a temperature source can be picked; other
                                // units show only the range and transfer rows.
                                if (outputUnit == TemperatureUnit.C
                                    || outputUnit == TemperatureUnit.K
                                    || outputUnit == TemperatureUnit.F)
                                {
                                    liOutputRange.Visible = true;
                                    liOutputRange.Top = liInputRange.Bottom;

                                    liOutputProject.Visible = true;
                                    liOutputProject.Top = liOutputRange.Bottom;

                                    liXferfunction.Visible = true;
                                    liXferfunction.Top = liOutputProject.Bottom;
                                }
                                else
                                {
                                    liOutputRange.Visible = true;
                                    liOutputRange.Top = liInputRange.Bottom;

                                    liXferfunction.Visible = true;
                                    liXferfunction.Top = liOutputRange.Bottom;
                                }
                            }
                            break;
                    }
                    ResumeLayout();
                });
        }
        /// <summary>
        /// 参考点温度
        /// </summary>
        private void liCJCValue_Tapped(object sender, EventArgs e)
        {
            // The fixed CJC value is edited in the input unit when that is a temperature unit
            // (thermocouple kind), otherwise in the output unit (thermocouple source in
            // signal-converter mode).
            SelreFen.Application.Core.Unit unit = inputUnit is TemperatureUnit ? inputUnit : outputUnit;
            // Units other than C, F and K leave the dialog limits at the full double range.
            double min = double.MinValue, max = double.MaxValue;
            if (TemperatureUnit.C == unit)
            {
                min = FixedValueLowLimit["C"];
                max = FixedValueHighLimit["C"];
            }
            else if (TemperatureUnit.F == unit)
            {
                min = FixedValueLowLimit["F"];
                max = FixedValueHighLimit["F"];
            }
            else if (TemperatureUnit.K == unit)
            {
                min = FixedValueLowLimit["K"];
                max = FixedValueHighLimit["K"];
            }
            using (NewNumericBox inputBox = new NewNumericBox(min, max, 2, unit.Name))
            {
                // tcConfig stores the value in Celsius; it is converted to the edit unit for
                // display and rounded to 2 decimals.
                inputBox.Value = Math.Round(TemperatureUnit.ConvertFromCelsius(tcConfig.FixedCJCValue_Celsius, unit as TemperatureUnit), 2);
                inputBox.Title = StringsManager.GetString("Sensor_CJC_Fixed_Value");
                if (inputBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The entered value goes back to Celsius, rounded to 2 decimals, and the row
                    // shows it converted again. For example, 77 °F is stored as 25 and shown as
                    // 77.
                    tcConfig.FixedCJCValue_Celsius = Math.Round(SelreFen.Application.Core.Units.Convert(inputBox.Value, unit, TemperatureUnit.C), 2);
                    liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, unit), 2).ToString();
                }
            }
        }
        /// <summary>
        /// Sets _canselectUnit for the range dialog. Electrical functions always allow a unit
        /// choice, pressure only while the channel is online, and thermocouple and RTD only when
        /// the sensor converts to temperature. Any other function keeps the previous value.
        /// </summary>
        private void JudgeCanselectUnit(BaseChannel channel)
        {
            switch (channel.FunctionType)
            {
                case FunctionType.Current:
                case FunctionType.Volt:
                case FunctionType.mvolt:
                case FunctionType.Frequency:
                case FunctionType.SourceCurrent:
                case FunctionType.SourceVolt:
                case FunctionType.SourceFrequency:
                    _canselectUnit = true; break;
                case FunctionType.Pressure:
                case FunctionType.AbsoluteP:
                case FunctionType.DifferentialP:
                    _canselectUnit = channel.IsOnline; break;
                case FunctionType.TC:
                case FunctionType.SourceTC:
                    _canselectUnit = tcConfig.Sensor.IsTemperatureConvertible; break;
                case FunctionType.RTD:
                case FunctionType.SourceRTD:
                    _canselectUnit = rtdConfig.Sensor.IsTemperatureConvertible; break;
                default: break;
            }
        }
        /// <summary>
        /// 输入量程
        /// </summary>
        private void liInputRange_Tapped(object sender, System.EventArgs e)
        {
            // Unit permission and display decimals are refreshed before the dialog opens, so it
            // shows the current bounds with the right precision.
            JudgeCanselectUnit(InputChannel);
            UpdateInputDesimals();
            //旧值
            using (NewNumericRangeBox rangeBox = new NewNumericRangeBox(VALBERA.Resources.StringsManager.GetString("Scale_Input_Range"), inLrv, inUrv,
                                                                TextConverter.Format(inLrv, _LRVInputDisplayDecimals, false),
                                                                TextConverter.Format(inUrv, _URVInputDisplayDecimals, false),
                                                                -9999999, 9999999, _LRVInputDisplayDecimals, _URVInputDisplayDecimals, _canselectUnit, inputUnit, true,
                                                                new NewNumericRangeBoxUnitHandler(InputRangeUnitHandle)))
            {
                // InputRangeUnitHandle can change inputUnit while the dialog is open, so the unit
                // and bounds from before the dialog are kept for restoring on cancel.
                SelreFen.Application.Core.Unit oldUnit = inputUnit;
                double oldInLrv = inLrv;
                double oldInUrv = inUrv;
                if (rangeBox.ShowDialog() == DialogResult.OK)
                {
                    inLrv = rangeBox.Lower;
                    inUrv = rangeBox.Upper;
                    // Decimals are recomputed from the new bounds before the row text is
                    // formatted.
                    UpdateInputDesimals();
                    inputUnit = rangeBox.Unit;

                    //更新输入模式输出单位
                    if (_canselectUnit && InputChannel.FunctionType == FunctionType.TC)
                    {
                        // For a thermocouple input whose unit may have changed, the fixed CJC
                        // value text is redrawn in the new unit.
                        liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, inputUnit), 2).ToString();
                    }
                    // The row text reads "(lower ~ upper)unit", with ".a" appended for absolute
                    // pressure on the pressure kind, for example "(0 ~ 100)kPa.a".
                    liInputRange.TailText = string.Format("({0} ~ {1}){2}{3}",
                                                     TextConverter.Format(inLrv, _LRVInputDisplayDecimals, false),
                                                            TextConverter.Format(inUrv, _URVInputDisplayDecimals, false),
                                                            inputUnit.Name,
                                                            transmitterType == TransType.pressureTransmitter ? pConfig.PType == PressureType.AbsolutePressure ? ".a" : "" : "");
                    // In signal-converter mode the unit decides the measurement channel: mA picks
                    // current, V picks volt, mV picks millivolt, and any frequency-channel unit
                    // picks frequency. Anything else clears InputChannel. For example, choosing mV
                    // selects the mvolt channel.
                    if (TransmitterType == TransType.other)
                    {
                        if (inputUnit == ElectricUnit.mA)
                            InputChannel = ElectricityM.ChannelDic[FunctionType.Current];
                        else if (inputUnit == ElectricUnit.V)
                            InputChannel = ElectricityM.ChannelDic[FunctionType.Volt];
                        else if (inputUnit == ElectricUnit.mV)
                            InputChannel = ElectricityM.ChannelDic[FunctionType.mvolt];
                        else if (ElectricityM.ChannelDic[FunctionType.Frequency].UnitOptions.Keys.Contains(inputUnit))
                            InputChannel = ElectricityM.ChannelDic[FunctionType.Frequency];
                        else
                            InputChannel = null;
                        ReLayout();
                    }
                }
                else
                {
                    //旧值
                    inLrv = oldInLrv;
                    // Cancel restores the bounds and any unit the unit handler set while the
                    // dialog was open.
                    inUrv = oldInUrv;
                    inputUnit = oldUnit;

                }
            }
        }
        /// <summary>
        /// 输出量程
        /// </summary>
        private void liOutputRange_Tapped(object sender, EventArgs e)
        {
            // Follows the same flow as the input range: unit permission, decimals, a dialog with a
            // unit callback, and restore on cancel.
            JudgeCanselectUnit(OutputChannel);
            UpdateOutPutDesimals();
            using (NewNumericRangeBox rangeBox = new NewNumericRangeBox(VALBERA.Resources.StringsManager.GetString("Scale_Output_Range"), outLrv, outUrv,
                                                                        TextConverter.Format(outLrv, _LRVOutPutDisplayDecimals, false),
                                                                        TextConverter.Format(outUrv, _URVOutPutDisplayDecimals, false),
                                                   -9999999, 9999999, _LRVOutPutDisplayDecimals, _URVOutPutDisplayDecimals, _canselectUnit, outputUnit, true,
                                                                 new NewNumericRangeBoxUnitHandler(OutputChannelUnitHandle)))
            {
                // OutputChannelUnitHandle may already have changed outputUnit while the dialog is
                // open, so the unit and bounds are saved here for cancel.
                SelreFen.Application.Core.Unit oldUnit = outputUnit;
                double oldOutLrv = outLrv;
                double oldOutUrv = outUrv;
                if (rangeBox.ShowDialog() == DialogResult.OK)
                {
                    outLrv = rangeBox.Lower;
                    outUrv = rangeBox.Upper;
                    outputUnit = rangeBox.Unit;
                    // For a thermocouple source with a selectable unit, the CJC value text follows
                    // the new output unit.
                    if (_canselectUnit && OutputChannel.FunctionType == FunctionType.SourceTC)
                    {
                        liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, outputUnit), 2).ToString();
                    }
                    liOutputRange.TailText = string.Format("({0} ~ {1}){2}",
                                                TextConverter.Format(outLrv, _LRVOutPutDisplayDecimals, false),
                                                          TextConverter.Format(outUrv, _URVOutPutDisplayDecimals, false),
                                                          outputUnit.Name);

                    // Signal-converter mode maps the output unit to a source channel: mA, V, any
                    // frequency unit, or any temperature unit. A temperature unit selects the
                    // thermocouple source, whose live config builds a new tcConfig shown in the
                    // sensor and CJC rows. Other units keep the current channel.
                    if (transmitterType == TransType.other)
                    {
                        LogHelper.WriteInfo(this.GetType(),outputUnit.Name);
                        if (outputUnit == ElectricUnit.mA)
                            OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceCurrent];
                        else if (outputUnit == ElectricUnit.V)
                            OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceVolt];
                        else if (ElectricityS.ChannelDic[FunctionType.SourceFrequency].UnitOptions.Keys.Contains(outputUnit))
                            OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceFrequency];
                        else if (outputUnit.UnitType == UnitType.Temperature)
                        {
                            OutputChannel = Temperature.SChannelDic[FunctionType.SourceTC];
                            tcConfig = new TCConfig(OutputChannel.CurrentConfig as TCConfig);
                            liSensor.TailText = tcConfig.Sensor.Name;

                            liCJCtype.SelectedIndex = tcConfig.CjcType == CJCType.Fixed ? 0 : 1;
                            if (tcConfig.Sensor.IsTemperatureConvertible)
                            {
                                // The CJC value is redrawn only for sensors that convert to
                                // temperature.
                                liCJCValue.TailText = TextConverter.Format(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, outputUnit), 2);
                            }
                        }
                        // Logs the chosen function so that the mapping from unit to channel can be
                        // traced.
                        LogHelper.WriteInfo(this.GetType(), OutputChannel.FunctionType.ToString());
                        ReLayout();
                    }
                }
                else
                {
                    outLrv = oldOutLrv;
                    outUrv = oldOutUrv;
                    outputUnit = oldUnit;
                }
            }
        }
        /// <summary>
        /// 输入模式改变选项
        /// </summary>
        private void TransmitterTypeChangeHander(object sender, EventArgs e)
        {
            // initByFile records whether saved settings supplied the input range; if they did not,
            // the range is taken from the live input channel at the end.
            bool initByFile = false;
            //with file
            TransmitterType = (TransType)liTransmitterType.SelectedIndex;
            // A saved record restores the transfer type, both ranges and both units, and new
            // sensor config objects are built from the configs it holds.
            if (AnologTransmitterConfig.GetConfig(transmitterType, out transConfig))
            {
                initByFile = true;
                //目前的设定值
                liXferfunction.SelectedIndex = (int)transConfig.xferType;
                xferFucType = transConfig.xferType;//输入输出传输类型
                inLrv = transConfig.InLrv;//原输入下限
                inUrv = transConfig.InUrv;//原输入上限
                outLrv = transConfig.OutLrv; //原输出下限
                outUrv = transConfig.OutUrv;//原输出上限
                inputUnit = transConfig.InputUnit;//输入单位
                outputUnit = transConfig.OutputUnit;//输出单位
                // The fixed kinds output through an electrical source chosen by unit (mA, V or
                // Hz).
                switch (transmitterType)
                {
                    case TransType.pressureTransmitter:
                        pConfig = new PressureConfig(transConfig.InConfig as PressureConfig);
                        SelectOutputChannelOfUnit(outputUnit);
                        break;
                    case TransType.RTDTransmitter:
                        rtdConfig = new RTDConfig(transConfig.InConfig as RTDConfig);
                        SelectOutputChannelOfUnit(outputUnit);
                        break;
                    case TransType.TCTransmitter:
                        tcConfig = new TCConfig(transConfig.InConfig as TCConfig);
                        SelectOutputChannelOfUnit(outputUnit);
                        break;
                    case TransType.other:
                        // In signal-converter mode, a saved output config means a temperature
                        // source. A TCConfig selects the thermocouple source and any other config
                        // the RTD source; without one, the output unit picks the electrical
                        // source.
                        if (transConfig.OutConfig != null)
                        {
                            if (transConfig.OutConfig is TCConfig)
                            {
                                OutputChannel = Temperature.SChannelDic[FunctionType.SourceTC];
                                tcConfig = new TCConfig(transConfig.OutConfig as TCConfig);
                            }
                            else
                            {
                                OutputChannel = Temperature.SChannelDic[FunctionType.SourceRTD];
                                rtdConfig = new RTDConfig(transConfig.OutConfig as RTDConfig);
                            }
                        }
                        else
                        {
                            if (outputUnit == ElectricUnit.mA)
                                OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceCurrent];
                            else if (outputUnit == ElectricUnit.V)
                                OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceVolt];
                            else if (ElectricityS.ChannelDic[FunctionType.SourceFrequency].UnitOptions.Keys.Contains(outputUnit))
                                OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceFrequency];
                        }
                        // The input unit picks the measurement channel as in liInputRange_Tapped,
                        // except that an unmatched unit leaves InputChannel unchanged.
                        if (inputUnit == ElectricUnit.mA)
                            InputChannel = ElectricityM.ChannelDic[FunctionType.Current];
                        else if (inputUnit == ElectricUnit.V)
                            InputChannel = ElectricityM.ChannelDic[FunctionType.Volt];
                        else if (inputUnit == ElectricUnit.mV)
                            InputChannel = ElectricityM.ChannelDic[FunctionType.mvolt];
                        else if (ElectricityM.ChannelDic[FunctionType.Frequency].UnitOptions.Keys.Contains(inputUnit))
                            InputChannel = ElectricityM.ChannelDic[FunctionType.Frequency];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //默认输出选择
                if (transmitterType == TransType.other)
                {
                    // With no saved record, signal-converter mode starts from the first channel in
                    // the measurement list (0) and the first in the source list (1), and takes
                    // their units.
                    InputChannel = ChannelManager.Entity.GetChannelList(0)[0];
                    OutputChannel = ChannelManager.Entity.GetChannelList(1)[0];
                    inputUnit = InputChannel.Range.Unit;

                    outputUnit = OutputChannel.Unit;

                }
                else
                {
                    outputUnit = ElectricUnit.mA;
                    OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceCurrent];
                    // A null input unit marks that no saved unit exists. The per-kind switch below
                    // then fills in the default unit and, for RTD and thermocouple, a config built
                    // from the live channel.
                    inputUnit = null;//让函数进行判断
                }
                liXferfunction.SelectedIndex = 0;
                xferFucType = XferFunType.linear;
                // The output bounds default to the chosen source channel's LRV and URV.
                outLrv = OutputChannel.LRV;
                outUrv = OutputChannel.URV;
            }
            switch (transmitterType)
            {
                case TransType.pressureTransmitter:
                    // The pressure kind subscribes to module status, so connecting or
                    // disconnecting a module updates InputChannel and the layout.
                    Init(true);
                    // Input preference here is ExtPA, then ExtPB, then the differential module if
                    // it is enabled.
                    if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        InputChannel = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;
                    }
                    else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        InputChannel = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB;
                    }
                    else if (Settings.DifferentialPressureModuleConfig.Enable)
                    {
                        InputChannel = VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff;
                    }
                    else
                    {
                        InputChannel = null;
                    }
                    // The decimals row is set from the Digits of the config in hand (saved or
                    // fresh) before pConfig is rebuilt from the live channel, and Digits is then
                    // written back from the row. For example, saved Digits 5 gives index 1, and
                    // the new config ends with 5 again.
                    liDecimals.SelectedIndex = pConfig.Digits - 4;
                    pConfig = InputChannel == null ? new PressureConfig() : new PressureConfig(InputChannel.CurrentConfig as PressureConfig);
                    // With no module found, InputChannel is set to ExtPA, while pConfig stays a
                    // new PressureConfig.
                    InputChannel = InputChannel == null ? VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA : InputChannel;
                    pConfig.Digits = liDecimals.SelectedIndex + 4;
                    // PType follows the pressure type row through a direct cast of its index.
                    pConfig.PType = (PressureType)lbPType.SelectedIndex;
                    // kPa is the default when no saved unit exists.
                    if (inputUnit == null)
                    {
                        inputUnit = PressureUnit.kPa;
                    }
                    break;
                case TransType.RTDTransmitter:
                    // The non-pressure kinds unbind the module status handlers.
                    Init(false);
                    InputChannel = Temperature.MChannelDic[FunctionType.RTD];
                    // Without a saved unit, the RTD channel's unit is used and a config is built
                    // from its current config. With a saved unit, the saved rtdConfig is kept, but
                    // its temperature unit and sensor decimals are refreshed from the live
                    // channel.
                    if (inputUnit == null)
                    {
                        inputUnit = InputChannel.Unit;
                        rtdConfig = new RTDConfig(InputChannel.CurrentConfig as RTDConfig);
                    }
                    rtdConfig.TUnit = (InputChannel.CurrentConfig as RTDConfig).TUnit;
                    rtdConfig.DecimalsForSensor = (InputChannel.CurrentConfig as RTDConfig).DecimalsForSensor;
                    liSensor.TailText = rtdConfig.Sensor.Name;
                    // For resistance-only sensors the range options row is synced: 0 for 400 Ω,
                    // otherwise 1.
                    if (!rtdConfig.Sensor.IsTemperatureConvertible)
                    {
                        lbRangeOptions.SelectedIndex = rtdConfig.Sensor == RTD.RTD_R400 ? 0 : 1;
                    }
                    // A wire count of 2, 3 or 4 maps to row index 0, 1 or 2.
                    liWire.SelectedIndex = (int)rtdConfig.Wire - 2;
                    // DecimalsForSensor ends up as the channel's Decimals, replacing the value
                    // copied two steps earlier.
                    rtdConfig.DecimalsForSensor = InputChannel.Decimals;
                    break;
                case TransType.TCTransmitter:
                    Init(false);
                    InputChannel = Temperature.MChannelDic[FunctionType.TC];
                    // Follows the same pattern for the thermocouple channel. The CJC rows are then
                    // synced, with the fixed value shown in the input unit to 2 decimals.
                    if (inputUnit == null)
                    {
                        inputUnit = InputChannel.Unit;
                        tcConfig = new TCConfig(InputChannel.CurrentConfig as TCConfig);
                    }
                    tcConfig.TUnit = (InputChannel.CurrentConfig as TCConfig).TUnit;
                    tcConfig.DecimalsForSensor = (InputChannel.CurrentConfig as TCConfig).DecimalsForSensor;
                    liSensor.TailText = tcConfig.Sensor.Name;
                    liCJCtype.SelectedIndex = tcConfig.CjcType == CJCType.Fixed ? 0 : 1;
                    liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, inputUnit), 2).ToString();
                    break;
                case TransType.other:
                    // Signal-converter mode needs no module events; the project rows then show the
                    // names of the chosen channels.
                    Init(false);
                    /* 输入输出显示名称 Start */
                    liInputProject.TailText = InputChannel.Name;
                    liOutputProject.TailText = OutputChannel.Name;
                    /* 输入输出显示名称 End */
                    if (OutputChannel.FunctionType == FunctionType.SourceTC)
                    {
                        // For temperature sources, the saved or default sensor config takes its
                        // unit and sensor decimals from the live source channel, and the sensor,
                        // CJC or wire rows are synced.
                        tcConfig.TUnit = (OutputChannel.CurrentConfig as TCConfig).TUnit;
                        tcConfig.DecimalsForSensor = (OutputChannel.CurrentConfig as TCConfig).DecimalsForSensor;
                        liSensor.TailText = tcConfig.Sensor.Name;
                        liCJCtype.SelectedIndex = tcConfig.CjcType == CJCType.Fixed ? 0 : 1;
                        liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, outputUnit), 2).ToString();
                    }
                    else if (OutputChannel.FunctionType == FunctionType.SourceRTD)
                    {
                        rtdConfig.TUnit = (OutputChannel.CurrentConfig as RTDConfig).TUnit;
                        rtdConfig.DecimalsForSensor = (OutputChannel.CurrentConfig as RTDConfig).DecimalsForSensor;
                        liSensor.TailText = rtdConfig.Sensor.Name;
                        liWire.SelectedIndex = (int)rtdConfig.Wire - 2;
                        if (!rtdConfig.Sensor.IsTemperatureConvertible)
                        {
                            lbRangeOptions.SelectedIndex = rtdConfig.Sensor == RTD.RTD_R400 ? 0 : 1;
                        }
                    }
                    break;
            }
            // Without a saved record, the input range comes from the live channel, rounded to its
            // decimals, when the channel is online; otherwise it is 0 to 25.
            if (!initByFile)
            {
                inLrv = InputChannel.IsOnline ? Math.Round(InputChannel.LRV, InputChannel.Decimals) : 0;
                inUrv = InputChannel.IsOnline ? Math.Round(InputChannel.URV, InputChannel.Decimals) : 25;
            }
            // The initial row texts print the bounds with default number formatting, not the
            // TextConverter decimals used after an edit.
            liInputRange.TailText = string.Format("({0} ~ {1}){2}{3}", inLrv, inUrv, inputUnit.Name, transmitterType == TransType.pressureTransmitter ? pConfig.PType == PressureType.AbsolutePressure ? ".a" : "" : "");
            liOutputRange.TailText = string.Format("({0} ~ {1}){2}", outLrv, outUrv, outputUnit.Name);
            ReLayout();
        }
        /// <summary>
        /// 输入量程单位编辑
        /// </summary>
        /// <param name="rangeBox"></param>
        /// <param name="btnUnit"></param>
        /// <param name="unit"></param>
        private void InputRangeUnitHandle(NewNumericRangeBox rangeBox, ucButton btnUnit, SelreFen.Application.Core.Unit unit)
        {
            // Called by the range dialog's unit button. It updates inputUnit and the dialog's unit
            // together, and changes nothing if the user cancels the selection.
            if (transmitterType != TransType.other)
            {
                // Pressure inputs offer the module's own unit list, including custom units tied to
                // the module's pressure range, and only while the module is online; when the
                // module is offline the button does nothing.
                if (InputChannel.FunctionType == FunctionType.Pressure
                    || InputChannel.FunctionType == FunctionType.AbsoluteP || InputChannel.FunctionType == FunctionType.DifferentialP) //外部P
                {
                    if (InputChannel.IsOnline)
                    {
                        using (SelectionsBoxForm selection = new SelectionsBoxForm(InputChannel.UnitOptions, inputUnit, CustomUnitEditForm.CUSTOM_COUNT, true, ((InputChannel as PressureChannel).PRange)))
                        {
                            selection.Title = StringsManager.GetString("UnitSelect");
                            if (selection.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                inputUnit = selection.unit;
                                rangeBox.Unit = selection.unit;
                            }

                        }
                    }
                }
                else if (InputChannel.FunctionType == FunctionType.RTD ? rtdConfig.Sensor.IsTemperatureConvertible : tcConfig.Sensor.IsTemperatureConvertible)
                {
                    using (SelectionsBoxForm selection = new SelectionsBoxForm(_UnitOptions,unit))
                    {
                        selection.Title = StringsManager.GetString("UnitSelect");
                        if (selection.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            inputUnit = selection.unit;
                            rangeBox.Unit = selection.unit;
                        }
                    }

                }
            }
            else
            {
                // Signal-converter mode offers mA, mV, V and Hz; the matching channel is picked
                // when the range dialog is confirmed.
                using (SelectionsBoxForm selectionForm = new SelectionsBoxForm(otherInputUnit, unit))
                {
                    selectionForm.Title = StringsManager.GetString("UnitSelect");
                    if (selectionForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        inputUnit = selectionForm.unit;
                        rangeBox.Unit = selectionForm.unit;
                    }
                }
            }
        }
        /// <summary>
        /// 输出单位编辑
        /// </summary>
        /// <param name="rangeBox"></param>
        /// <param name="btnUnit"></param>
        /// <param name="unit"></param>
        private void OutputChannelUnitHandle(NewNumericRangeBox rangeBox, ucButton btnUnit, SelreFen.Application.Core.Unit unit)
        {
            // For the fixed kinds the output is an electrical source. Picking mA, V or Hz switches
            // OutputChannel at once through SelectOutputChannelOfUnit, before the range dialog is
            // confirmed.
            if (transmitterType != TransType.other)
            {
                using (SelectionsBoxForm selection = new SelectionsBoxForm(genericUnit, null))
                {
                    if (selection.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The selection is read by name and turned back into a unit object.
                        outputUnit = SelreFen.Application.Core.Units.GetUnitByName(selection.Selected);
                        SelectOutputChannelOfUnit(outputUnit);
                        rangeBox.Unit = outputUnit;
                    }
                }
            }
            else
            {
                // Signal-converter mode also offers temperature units; the channel switch waits
                // until liOutputRange_Tapped sees the confirmed unit.
                using (SelectionsBoxForm selectionForm = new SelectionsBoxForm(otherOuputUnit, unit))
                {
                    selectionForm.Title = StringsManager.GetString("UnitSelect");
                    if (selectionForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        outputUnit = selectionForm.unit;
                        rangeBox.Unit = selectionForm.unit;
                    }
                }
            }
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // A pressure transmitter cannot run without an online module, so setup stops with a
            // message.
            if (transmitterType == TransType.pressureTransmitter)
            {
                if (!InputChannel.IsOnline)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_NoModuleError"), StringsManager.GetString("SimulateTransmitter"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            // SetConfig must run first, because it decides which config goes to the input channel
            // and which to the output channel.
            SetConfig();
            // The input is loaded before the output. If either load fails, an error sound plays
            // and nothing is saved or opened; a failed input load also skips the output load.
            if (ChannelManager.Entity.LoadChannel(InputChannel.FunctionType, inputConfig) == false)
                Sound.Error();
            else if (ChannelManager.Entity.LoadChannel(OutputChannel.FunctionType, outPutConfig) == false)
                Sound.Error();
            else
            {
                // CurrentChannels index 0 is treated as the input and index 1 as the output;
                // pressure configs are applied to index 0 again after loading.
                if (InputChannel is PressureChannel)
                {
                    ChannelManager.Entity.CurrentChannels[0].SetConfig(inputConfig);
                }
                // Units are applied only to channels that have unit options.
                if (InputChannel.UnitOptions != null)
                    ChannelManager.Entity.CurrentChannels[0].SetUnit(inputUnit);
                if (OutputChannel.UnitOptions != null)
                    ChannelManager.Entity.CurrentChannels[1].SetUnit(outputUnit);
                //记录配置,量程
                AnologTransmitterConfig.SaveConfig(new AnologTransmitterConfig(transmitterType,
                    inputConfig,
                    outPutConfig,
                    inLrv,
                    inUrv,
                    inputUnit,
                    outLrv,
                    outUrv,
                    outputUnit,
                    xferFucType));
                // Settings are saved before the run screen opens. TransmitterForm gets the
                // transfer function and both ranges, each with its channel's decimals, and is
                // shown modally.
                using (TransmitterForm value = new TransmitterForm(xferFucType, new TRange(InputChannel.Decimals, inLrv, inUrv, inputUnit, null), new TRange(OutputChannel.Decimals, outLrv, outUrv, outputUnit, null)))
                {
                    // After the modal run screen closes, the over-range alarm of the first current
                    // channel is switched off.
                    value.ShowDialog();
                    //关闭量程报警
                    ChannelManager.Entity.CurrentChannels[0].OverRangeAlarmEnabled = false;
                }
            }
        }

        /// <summary>
        /// Pairs the edited config with its channel. The fixed kinds configure only the input, and
        /// signal-converter mode configures only a thermocouple or RTD output; the other side gets
        /// null.
        /// </summary>
        private void SetConfig()
        {
            switch (transmitterType)
            {
                case TransType.pressureTransmitter:
                    inputConfig = pConfig;
                    outPutConfig = null;
                    break;
                case TransType.RTDTransmitter:
                    inputConfig = rtdConfig;
                    outPutConfig = null;
                    break;
                case TransType.TCTransmitter:
                    inputConfig = tcConfig;
                    outPutConfig = null;
                    break;
                case TransType.other:
                    inputConfig = null;
                    if (OutputChannel.FunctionType == FunctionType.SourceTC)
                    {
                        outPutConfig = tcConfig;
                    }
                    else if (OutputChannel.FunctionType == FunctionType.SourceRTD)
                    {
                        outPutConfig = rtdConfig;
                    }
                    else
                    {
                        outPutConfig = null;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The options linear, square root and square are cast straight to XferFunType in that
        /// order.
        /// </summary>
        private void liXferfunction_OptionSelectChange(object sender, EventArgs e)
        {
            xferFucType = (XferFunType)liXferfunction.SelectedIndex;
        }

        /// <summary>
        /// The resolution options 4, 5 and 6 map to Digits as index plus 4, and Digits also sets
        /// the decimal budget in UpdateInputDesimals.
        /// </summary>
        private void liDecimals_OptionSelectChanege(object sender, EventArgs e)
        {
            pConfig.Digits = liDecimals.SelectedIndex + 4;
        }

        /// <summary>
        /// The wire options 2, 3 and 4 map to Wires as index plus 2.
        /// </summary>
        private void liWire_OptionSelectChange(object sender, EventArgs e)
        {
            rtdConfig.Wire = (Wires)(liWire.SelectedIndex + 2);
        }

        /// <summary>
        /// Index 0 means fixed compensation. The value row is redrawn in the input unit for the
        /// thermocouple kind, or the output unit otherwise, and ReLayout shows or hides it.
        /// </summary>
        private void liCJCtype_OptionSelectChange(object sender, EventArgs e)
        {
            tcConfig.CjcType = liCJCtype.SelectedIndex == 0 ? CJCType.Fixed : CJCType.Auto;
            liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, TransmitterType == TransType.TCTransmitter ? inputUnit : outputUnit), 2).ToString();
            ReLayout();
        }

        /// <summary>
        /// A visible wires row means an RTD is being edited, otherwise a thermocouple, and the
        /// sensor library opens on that group.
        /// </summary>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm form = new SensorMgrForm(liWire.Visible ? rtdConfig.Sensor : tcConfig.Sensor, liWire.Visible ? SensorsGroup.RTD : SensorsGroup.TC, true, transmitterType == TransType.TCTransmitter))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The unit code adds 3 when the sensor is on the output side (signal-converter
                    // mode). It then adds 0 for a resistance-only RTD, 1 for a thermocouple that
                    // is not temperature-convertible, and 2 for any convertible sensor. Example:
                    // signal-converter mode with such a thermocouple gives 3 + 1 = 4, so the
                    // output unit becomes mV.
                    int unit = 0;//记录偏移量为更改输出/入单位
                    unit += transmitterType == TransType.other ? 3 : 0;
                    if (liWire.Visible)
                    {
                        // A choice of the 100 Ω resistance entry is replaced by 400 Ω or 4 kΩ,
                        // according to the range options row.
                        rtdConfig.Sensor = form.Selected == RTD.RTD_R100 ? (lbRangeOptions.SelectedIndex > 0 ? RTD.RTD_R4k : RTD.RTD_R400) : form.Selected;
                        unit += rtdConfig.Sensor.IsTemperatureConvertible ? 2 : 0;
                        liSensor.TailText = rtdConfig.Sensor.Name;
                    }
                    else
                    {
                        tcConfig.Sensor = form.Selected;
                        unit += tcConfig.Sensor.IsTemperatureConvertible ? 2 : 1;
                        liSensor.TailText = tcConfig.Sensor.Name;
                    }

                    switch (unit)//根据数值修改单位
                    {
                        case 0:
                            inputUnit = ElectricUnit.ohm;
                            break;
                        case 1:
                            inputUnit = ElectricUnit.mV;
                            break;
                        case 2:
                            // A convertible input switches to Celsius only if it was electrical;
                            // an existing temperature unit is kept. The CJC text here is rounded
                            // to the output channel's decimals.
                            inputUnit = inputUnit is ElectricUnit ? TemperatureUnit.C : inputUnit;
                            liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, inputUnit), OutputChannel.Decimals).ToString();
                            break;
                        case 3:
                            outputUnit = ElectricUnit.ohm;
                            break;
                        case 4:
                            outputUnit = ElectricUnit.mV;
                            break;
                        case 5:
                            outputUnit = outputUnit is ElectricUnit ? TemperatureUnit.C : outputUnit;
                            liCJCValue.TailText = Math.Round(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, outputUnit), OutputChannel.Decimals).ToString();
                            break;
                        default:
                            break;
                    }
                    // Both range rows are redrawn because either unit may have changed, and
                    // ReLayout then shows the rows for the new sensor.
                    liInputRange.TailText = string.Format("({0} ~ {1}){2}", inLrv, inUrv, inputUnit.Name);
                    liOutputRange.TailText = string.Format("({0} ~ {1}){2}", outLrv, outUrv, outputUnit.Name);
                    ReLayout();
                }
            }
        }

        private void RangeOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 selects the 400 Ω sensor and any other index the 4 kΩ one.
            rtdConfig.Sensor = lbRangeOptions.SelectedIndex > 0 ? RTD.RTD_R4k : RTD.RTD_R400;
            liSensor.TailText = rtdConfig.Sensor.Name;
        }
        /// <summary>
        /// Maps mA, V and Hz to the electrical source channels; any other unit leaves OutputChannel
        /// unchanged.
        /// </summary>
        private void SelectOutputChannelOfUnit(SelreFen.Application.Core.Unit unit)
        {
            if (unit == ElectricUnit.mA)
                OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceCurrent];
            else if (unit == ElectricUnit.V)
                OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceVolt];
            else if (unit == ElectricUnit.Hz)
                OutputChannel = ElectricityS.ChannelDic[FunctionType.SourceFrequency];
        }
        private void liInputProject_Tapped(object sender, EventArgs e)
        {
            // Offers the full measurement list (0). The chosen channel's range unit becomes the
            // input unit and the row texts update, while the bounds stay as they were.
            List<BaseChannel> inputList = ChannelManager.Entity.GetChannelList(0);
            using (ChannelSelectionForm selection = new ChannelSelectionForm(inputList))
            {
                selection.ModeNo = 0;
                if (selection.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    InputChannel = selection.Selected;
                    inputUnit = InputChannel.Range.Unit;
                    liInputProject.TailText = InputChannel.Name;
                    liInputRange.TailText = string.Format("({0} ~ {1}){2}", inLrv, inUrv, inputUnit.Name);

                }
            }
        }

        private void liOutputProject_Tapped(object sender, EventArgs e)
        {
            // Only temperature source channels from the source list (1) are offered.
            List<BaseChannel> baseChannels = ChannelManager.Entity.GetChannelList(1);
            List<BaseChannel> outputList = new List<BaseChannel>();
            foreach (BaseChannel ch in baseChannels)
            {
                if (ch is TemperatureSChannel)
                {
                    outputList.Add(ch);
                }
            }
            using (ChannelSelectionForm selection = new ChannelSelectionForm(outputList))
            {
                selection.ModeNo = 1;
                if (selection.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    OutputChannel = selection.Selected;
                    if (OutputChannel is TemperatureSChannel)
                    {
                        if (OutputChannel.FunctionType == FunctionType.SourceRTD)
                        {
                            // An RTD source builds rtdConfig from its config. A thermocouple
                            // source builds tcConfig, takes the channel unit first so the CJC text
                            // uses it, and syncs the CJC rows.
                            rtdConfig = new RTDConfig(OutputChannel.CurrentConfig as RTDConfig);
                            liSensor.TailText = rtdConfig.Sensor.Name;
                        }
                        else
                        {
                            outputUnit = OutputChannel.Unit;
                            tcConfig = new TCConfig(OutputChannel.CurrentConfig as TCConfig);
                            liSensor.TailText = tcConfig.Sensor.Name;
                            liCJCtype.SelectedIndex = tcConfig.CjcType == CJCType.Fixed ? 0 : 1;
                            if (tcConfig.Sensor.IsTemperatureConvertible)
                            {
                                liCJCValue.TailText = TextConverter.Format(SelreFen.Application.Core.Unit.Convert(tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, outputUnit), 2);
                            }
                        }
                    }
                    // The output unit is then taken from the chosen channel for either source
                    // type, and ReLayout adds the rows for that type.
                    outputUnit = OutputChannel.Unit;
                    liOutputProject.TailText = OutputChannel.Name;
                    liOutputRange.TailText = string.Format("({0} ~ {1}){2}", outLrv, outUrv, outputUnit);
                    ReLayout();
                }
            }
        }
        /// <summary>
        /// 增加压力通道名称
        /// </summary>
        private void AddPressureChannelName()
        {
            // Both lists are cleared and refilled together, so index i of the selector names
            // extChannel[i]. The order is ExtA, ExtB, then the differential module when it is
            // enabled.
            extPName.Clear();
            extChannel.Clear();
            if(VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.IsOnline)
            {
                extPName.Add(StringsManager.GetString("DataLogger_ExtA"));
                extChannel.Add(VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA);
            }
            if(VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.IsOnline)
            {
                extPName.Add(StringsManager.GetString("DataLogger_ExtB"));
                extChannel.Add(VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB);
            }
            if (Settings.DifferentialPressureModuleConfig.Enable)
            {
                extPName.Add(StringsManager.GetString("DataLogger_ExtDiff"));
                extChannel.Add(VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff);
            }
            liSelectPressureModule.OptionsTexts = extPName.ToArray();
            // The first listed module is selected on each rebuild.
            liSelectPressureModule.SelectedIndex = 0;
        }

        private void liSelectPressureModule_OnselectChange(object sender, EventArgs e)
        {
            // The selector index picks the module from extChannel, which AddPressureChannelName
            // keeps aligned with the option texts.
            InputChannel = extChannel[liSelectPressureModule.SelectedIndex];
        }
        /// <summary>
        /// 选择压力类型
        /// </summary>
        private void PressureTypeItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 is gauge and any other index is absolute; the input range text is then
            // redrawn with or without the ".a" suffix.
            if (lbPType.SelectedIndex == 0)
            {
                pConfig.PType = PressureType.GaugePressure;
            }
            else
                pConfig.PType = PressureType.AbsolutePressure;
            liInputRange.TailText = string.Format("({0} ~ {1}){2}{3}",
                                        TextConverter.Format(inLrv, _LRVInputDisplayDecimals, false),
                                               TextConverter.Format(inUrv, _URVInputDisplayDecimals, false),
                                               inputUnit.Name,
                                               pConfig.PType == PressureType.AbsolutePressure ? ".a" : "");
        }
        /// <summary>
        /// 更新输入信号量程显示小数位
        /// </summary>
        private void UpdateInputDesimals()
        {
            // Each decimal count is the digit budget minus the integer digits counted by
            // TextConverter.Integerbits, with a floor of 0. The budget is pConfig.Digits for
            // pressure and 7 otherwise. Example: a budget of 5 and an integer part counted as 3
            // digits gives 2 decimals, and 6 integer digits gives 0.
            int dft_lrv = TextConverter.Integerbits(inLrv);
            int dft_urv = TextConverter.Integerbits(inUrv);
            int temp = transmitterType == TransType.pressureTransmitter ? pConfig.Digits : 7;
            _LRVInputDisplayDecimals = dft_lrv < temp ? temp - dft_lrv : 0;
            _URVInputDisplayDecimals = dft_urv < temp ? temp - dft_urv : 0;
        }
        /// <summary>
        /// 更新输出信号量程显示小数位
        /// </summary>
        private void UpdateOutPutDesimals()
        {
            // The output bounds use the same budget rule; the pressure kind also takes
            // pConfig.Digits as the budget here.
            int dft_lrv = TextConverter.Integerbits(outLrv);
            int dft_urv = TextConverter.Integerbits(outUrv);
            int temp = transmitterType == TransType.pressureTransmitter ? pConfig.Digits : 7;
            _LRVOutPutDisplayDecimals = dft_lrv < temp ? temp - dft_lrv : 0;
            _URVOutPutDisplayDecimals = dft_urv < temp ? temp - dft_urv : 0;
        }
        #endregion
    }
}
