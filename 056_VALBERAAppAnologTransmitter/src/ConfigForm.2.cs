/*
 * Setup screen for a simulated transmitter. The user picks pressure, RTD or thermocouple
 * measurement, or a general signal converter, then sets input and output ranges, units, sensor and
 * cold-junction options, transfer function and an optional output scale. The whole choice lives in
 * instance fields: ranges, units, the chosen channels and three per-type sensor configs. Each
 * event handler edits those fields, refreshes its row's tail text and usually calls ReLayout,
 * which rebuilds the flip-tab pages for the current type. TransmitterTypeChangeHander loads saved
 * or default values per type, and the Run button loads the channels, saves everything and opens
 * TransmitterForm.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.OS;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.IO.Log;

using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Functions;
using VALBERA.Module.Pressure;
using static VALBERA.Module.Pressure.ExternalModules;
using VALBERA.Module.Temperature;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Base.SettingForms;

using VALBERA.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.HART.Components;
using VALBERA.UI.Components.PopupForms;



#endregion

namespace VALBERA.App.AnologTransmitter
{
    /// <summary>
    /// Analog transmitter config form 配置窗体
    /// </summary>
    public partial class ConfigForm : ucForm
    {
        #region Fields

        /// <summary>
        /// The controls
        /// </summary>
        private Control[] controls;

        /// <summary>
        /// The no presssure
        /// </summary>
        private bool noPresssure;

        /// <summary>
        /// The scale range
        /// </summary>
        private TRange scaleRange;

        /// <summary>
        /// The transmitter type
        /// </summary>
        private TransType transmitterType;

        /// <summary>
        /// The _ unit options
        /// </summary>
        protected static Dictionary<Unit, bool> _UnitOptions;

        /// <summary>
        /// Output units offered by OutputChannelUnitHandle for the pressure, RTD and TC types. The
        /// selection is read back by name and mapped to a source channel by
        /// SelectOutputChannelOfUnit, which handles mA, V, mV and Hz. As an instance field it
        /// starts without mV on each new form, so the ES2 addition in the constructor never adds
        /// the key twice.
        /// </summary>
        readonly Dictionary<Unit, bool> genericUnit = new Dictionary<Unit, bool>()
                                                          {
                                                              {ElectricUnit.mA,true},
                                                              {ElectricUnit.V,true},
                                                              {ElectricUnit.Hz,true}, 
                                                          };
        /// <summary>
        /// Input units offered when the type is other. After the range box is accepted,
        /// liInputRange_Tapped maps mA, V and mV to the matching measure channel, and any other
        /// unit to ElectricNegative if that channel lists it.
        /// </summary>
        readonly Dictionary<Unit, bool> otherInputUnit = new Dictionary<Unit, bool>()
                                                          {
                                                              {ElectricUnit.mA,true},
                                                              {ElectricUnit.mV,true},
                                                              {ElectricUnit.V,true},
                                                              {ElectricUnit.Hz,true},

                                                          };
        /// <summary>
        /// Output units for the other type. Electrical units map to source channels, while C, K or
        /// F makes liOutputRange_Tapped switch to the temperature source channel and copy its TC
        /// config. The constructor adds mV for ES2 hardware.
        /// </summary>
        readonly Dictionary<Unit, bool> otherOuputUnit = new Dictionary<Unit, bool>()
                                                          {
                                                              {ElectricUnit.mA,true},
                                                              {ElectricUnit.V,true},
                                                              {ElectricUnit.Hz,true},
                                                              {TemperatureUnit.C,true},
                                                              {TemperatureUnit.K,true},
                                                              {TemperatureUnit.F,true},

                                                          };

        #endregion



        #region Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on the managed path; the constructor sets it
            // to null, so in that case nothing is released here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribes from the three external pressure modules on every dispose path, so a
            // later module status change no longer calls ExtP_OnModuleStatusChanged on this form.
            Init(false);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liInputRange = new VALBERA.Windows.Forms.ucListItem();
            this.liTransmitterType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liOutputRange = new VALBERA.Windows.Forms.ucListItem();
            this.liSelectPressureModule = new VALBERA.Windows.Forms.ucListComboItem();
            this.liWire = new VALBERA.Windows.Forms.ucListComboItem();
            this.liXferfunction = new VALBERA.Windows.Forms.ucListComboItem();
            this.liDecimals = new VALBERA.Windows.Forms.ucListComboItem();
            this.liCJCtype = new VALBERA.Windows.Forms.ucListComboItem();
            this.liSensor = new VALBERA.Windows.Forms.ucListItem();
            this.liCJCValue = new VALBERA.Windows.Forms.ucListItem();
            this.liInputProject = new VALBERA.Windows.Forms.ucListItem();
            this.liOutputProject = new VALBERA.Windows.Forms.ucListItem();
            this.lbRangeOptions = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbPType = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbCJCSensorType = new VALBERA.Windows.Forms.ucListItem();
            this.lbScale = new VALBERA.Windows.Forms.ucListItem();
            this.btRun = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            //         
            // lbScale            
            // 
            this.lbScale.Size = new System.Drawing.Size(480, 70);
            this.lbScale.Location = new System.Drawing.Point(0, 70);
            this.lbScale.LocalizableHeadTextKeyword = "Scale";
            this.lbScale.Tapped += new System.EventHandler(this.lbScale_Tapped);
            // 
            // titleBar            
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Style4;
            this.titleBar.TabIndex = 0;

            // 
            // PressureTypeItem            
            // 
            this.lbPType.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.lbPType.HeadText = "Model_PressureType";
            this.lbPType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbPType.HeadTextWidth = 240;
            this.lbPType.TailTextColor = Color.White;
            this.lbPType.LocalizableHeadTextKeyword = "Model_PressureType";
            this.lbPType.LocalizeableOptionsTextKeywords = new string[] { "Msg_PressureType_Gauge", "Msg_PressureType_Absolute" };
            this.lbPType.Location = new System.Drawing.Point(0, 70);
            this.lbPType.Name = "PressureTypeItem";
            this.lbPType.OptionsTexts = new string[] { "Msg_PressureType_Gauge", "Msg_PressureType_Absolute" };
            this.lbPType.Size = new System.Drawing.Size(480, 70);
            this.lbPType.TabIndex = 2;
            this.lbPType.TailImageVisible = true;
            this.lbPType.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.PressureTypeItem_OnOptionsSelectedChanged);

            // 
            // liCalibrationRange
            //             
            this.liInputRange.HeadText = "Scale_Input_Range";
            this.liInputRange.LocalizableHeadTextKeyword = "Scale_Input_Range";
            this.liInputRange.Location = new System.Drawing.Point(0, 270);
            this.liInputRange.Name = "liInputRange";
            this.liInputRange.Size = new System.Drawing.Size(480, 70);
            this.liInputRange.TabIndex = 1;
            this.liInputRange.Tapped += new System.EventHandler(this.liInputRange_Tapped);
            // 
            // liTransmitterType            
            // 
            this.liTransmitterType.LocalizableHeadTextKeyword = "SimulateTransmitterType";
            this.liTransmitterType.Location = new System.Drawing.Point(0, 0);
            this.liTransmitterType.Name = "liTransmitterType";
            this.liTransmitterType.Size = new System.Drawing.Size(480, 70);
            this.liTransmitterType.TabIndex = 2;
            this.liTransmitterType.TailImageVisible = true;
            this.liTransmitterType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liTransmitterType.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.liTransmitterType.TailTextColor = Color.White;
            this.liTransmitterType.HeadTextWidth = 240;
            this.liTransmitterType.Text = "";
            this.liTransmitterType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.TransmitterTypeChangeHander);
            // 
            // liCalibrationRange            
            // 
            this.liOutputRange.HeadText = "Scale_Output_Range";
            this.liOutputRange.LocalizableHeadTextKeyword = "Scale_Output_Range";
            this.liOutputRange.Location = new System.Drawing.Point(0, 420);
            this.liOutputRange.Name = "liOutputRange";
            this.liOutputRange.Size = new System.Drawing.Size(480, 70);
            this.liOutputRange.TabIndex = 1;
            this.liOutputRange.Tapped += new System.EventHandler(this.liOutputRange_Tapped);
            // 
            // liSelectPressureModule            
            // 
            this.liSelectPressureModule.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.liSelectPressureModule.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liSelectPressureModule.HeadTextWidth = 240;
            this.liSelectPressureModule.TailTextColor = Color.White;
            this.liSelectPressureModule.LocalizableHeadTextKeyword = "PressureModule";
            this.liSelectPressureModule.LocalizeableOptionsTextKeywords = null;
            this.liSelectPressureModule.Location = new System.Drawing.Point(0, 195);
            this.liSelectPressureModule.Name = "liSelectPressureModule";
            this.liSelectPressureModule.OptionsTexts = new string[] { "DataLogger_ExtA", "DataLogger_ExtB" };
            this.liSelectPressureModule.Size = new System.Drawing.Size(480, 70);
            this.liSelectPressureModule.TabIndex = 2;
            this.liSelectPressureModule.TailImageVisible = true;
            this.liSelectPressureModule.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liSelectPressureModule_OnselectChange);
            this.liSelectPressureModule.Text = "pressureModule";
            // 
            // liWire            
            // 
            this.liWire.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.liWire.HeadText = "Sensor_Wires";
            this.liWire.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liWire.HeadTextWidth = 240;
            this.liWire.TailTextColor = Color.White;
            this.liWire.LocalizableHeadTextKeyword = "Sensor_Wires";
            this.liWire.LocalizeableOptionsTextKeywords = null;
            this.liWire.Location = new System.Drawing.Point(0, 195);
            this.liWire.Name = "liWire";
            this.liWire.OptionsTexts = new string[] { "2", "3", "4" };
            this.liWire.Size = new System.Drawing.Size(480, 70);
            this.liWire.TabIndex = 2;
            this.liWire.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liWire_OptionSelectChange);
            this.liWire.TailImageVisible = true;
            // 
            // liXferfunction            
            // 
            this.liXferfunction.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.liXferfunction.HeadText = "Scale_Type";
            this.liXferfunction.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liXferfunction.HeadTextWidth = 240;
            this.liXferfunction.TailTextColor = Color.White;
            this.liXferfunction.LocalizableHeadTextKeyword = "Scale_Type";
            this.liXferfunction.LocalizeableOptionsTextKeywords = new string[] { "Scale_Linear", "Scale_SquareRoot", "Scale_Square" };
            this.liXferfunction.Location = new System.Drawing.Point(0, 495);
            this.liXferfunction.Name = "liXferfunction";
            this.liXferfunction.OptionsTexts = new string[] { "Scale_Linear", "Scale_SquareRoot", "Scale_Square" };
            this.liXferfunction.Size = new System.Drawing.Size(480, 70);
            this.liXferfunction.TabIndex = 2;
            this.liXferfunction.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liXferfunction_OptionSelectChange);
            this.liXferfunction.TailImageVisible = true;
            // 
            // liDecimals            
            // 
            this.liDecimals.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.liDecimals.HeadText = "Resolution";
            this.liDecimals.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liDecimals.HeadTextWidth = 240;
            this.liDecimals.TailTextColor = Color.White;
            this.liDecimals.LocalizableHeadTextKeyword = "Resolution";
            this.liDecimals.LocalizeableOptionsTextKeywords = null;
            this.liDecimals.Location = new System.Drawing.Point(0, 345);
            this.liDecimals.Name = "liDecimals";
            this.liDecimals.OptionsTexts = new string[] { "4", "5", "6" };
            this.liDecimals.Size = new System.Drawing.Size(480, 70);
            this.liDecimals.TabIndex = 2;
            this.liDecimals.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liDecimals_OptionSelectChanege);
            this.liDecimals.TailImageVisible = true;
            // 
            // liCJCtype            
            // 
            this.liCJCtype.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.liCJCtype.HeadText = "Sensor_CJCType";
            this.liCJCtype.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liCJCtype.HeadTextWidth = 240;
            this.liCJCtype.TailTextColor = Color.White;
            this.liCJCtype.LocalizableHeadTextKeyword = "Sensor_CJCType";
            this.liCJCtype.LocalizeableOptionsTextKeywords = new string[] { "Sensor_TCAuto", "Sensor_TCFixed", "Sensor_TCExt", "Sensor_TCAdapter" };
            this.liCJCtype.Location = new System.Drawing.Point(0, 195);
            this.liCJCtype.Name = "liCJCtype";
            this.liCJCtype.OptionsTexts = new string[] { "Sensor_TCAuto", "Sensor_TCFixed", "Sensor_TCExt", "Sensor_TCAdapter" };
            this.liCJCtype.Size = new System.Drawing.Size(480, 70);
            this.liCJCtype.TabIndex = 2;
            this.liCJCtype.TailImageVisible = true;
            this.liCJCtype.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liCJCtype_OptionSelectChange);
            // 
            // liSensor
            // 
            this.liSensor.HeadText = "Sensor_Type";
            this.liSensor.LocalizableHeadTextKeyword = "Sensor_Type";
            this.liSensor.Location = new System.Drawing.Point(0, 120);
            this.liSensor.Name = "liSensor";
            this.liSensor.Size = new System.Drawing.Size(480, 70);
            this.liSensor.TabIndex = 1;
            this.liSensor.Tapped += new System.EventHandler(this.liSensor_Tapped);
            // 
            // lbCJCSensorType
            // 
            this.lbCJCSensorType.HeadText = "Sensor_Type";
            this.lbCJCSensorType.LocalizableHeadTextKeyword = "Sensor_Type";
            this.lbCJCSensorType.Location = new System.Drawing.Point(0, 120);
            this.lbCJCSensorType.Name = "liSensor";
            this.lbCJCSensorType.Size = new System.Drawing.Size(480, 70);
            this.lbCJCSensorType.TabIndex = 1;
            this.lbCJCSensorType.TailText = "Pt100(385)";
            this.lbCJCSensorType.Tapped += new System.EventHandler(this.CJCSensorType_Tapped);
            // 
            // liCJCValue
            // 
            this.liCJCValue.HeadText = "Sensor_CJC_Fixed_Value";
            this.liCJCValue.LocalizableHeadTextKeyword = "Sensor_CJC_Fixed_Value";
            this.liCJCValue.Location = new System.Drawing.Point(0, 120);
            this.liCJCValue.Name = "liCJCValue";
            this.liCJCValue.Size = new System.Drawing.Size(480, 70);
            this.liCJCValue.TabIndex = 1;
            this.liCJCValue.Tapped += new System.EventHandler(this.liCJCValue_Tapped);
            // 
            // liInputProject
            // 
            this.liInputProject.HeadText = "SimulateTransmitter_MeasureItem";
            this.liInputProject.LocalizableHeadTextKeyword = "SimulateTransmitter_MeasureItem";
            this.liInputProject.Location = new System.Drawing.Point(0, 571);
            this.liInputProject.Name = "liInputProject";
            this.liInputProject.Size = new System.Drawing.Size(480, 70);
            this.liInputProject.TabIndex = 3;
            this.liInputProject.Tapped += new System.EventHandler(this.liInputProject_Tapped);
            // 
            // lbRangeOptions
            // 
            this.lbRangeOptions.HeadText = "Model_Range";
            this.lbRangeOptions.LocalizableHeadTextKeyword = "Model_Range";
            this.lbRangeOptions.LocalizeableOptionsTextKeywords = null;
            this.lbRangeOptions.Location = new System.Drawing.Point(0, 270);
            this.lbRangeOptions.Name = "lbRangeOptions";//400,4000
            this.lbRangeOptions.OptionsTexts = new string[] { "400Ω", "4000Ω" };
            this.lbRangeOptions.Size = new System.Drawing.Size(480, 70);
            this.lbRangeOptions.TabIndex = 4;
            this.lbRangeOptions.Alignment = VALBERA.Windows.Forms.Alignment.BottomMiddle;
            this.lbRangeOptions.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbRangeOptions.HeadTextWidth = 240;
            this.lbRangeOptions.TailTextColor = Color.White;
            this.lbRangeOptions.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.RangeOptionsItem_OnOptionsSelectedChanged);
            // 
            // liOutputProject
            // 
            this.liOutputProject.HeadText = "SimulateTransmitter_SourceItem";
            this.liOutputProject.LocalizableHeadTextKeyword = "SimulateTransmitter_SourceItem";
            this.liOutputProject.Location = new System.Drawing.Point(0, 270);
            this.liOutputProject.Name = "liOutputProject";
            this.liOutputProject.Size = new System.Drawing.Size(480, 70);
            this.liOutputProject.TabIndex = 4;
            this.liOutputProject.Tapped += new System.EventHandler(this.liOutputProject_Tapped);
            // 
            // btRun
            // 
            this.btRun.Location = new System.Drawing.Point(0, 740);
            this.btRun.Size = new System.Drawing.Size(480, 60);
            this.btRun.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
            this.btRun.Tapped += new System.EventHandler(this.RightButton_Tapped);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liOutputProject);
            this.Controls.Add(this.liInputProject);
            this.Controls.Add(this.liTransmitterType);
            this.Controls.Add(this.liInputRange);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liXferfunction);
            this.Controls.Add(this.liWire);
            this.Controls.Add(this.liSelectPressureModule);
            this.Controls.Add(this.liDecimals);
            this.Controls.Add(this.liOutputRange);
            this.Controls.Add(this.liSensor);
            this.Controls.Add(this.liCJCtype);
            this.Controls.Add(this.liCJCValue);
            this.Controls.Add(this.lbRangeOptions);
            this.Controls.Add(this.lbPType);
            this.Controls.Add(this.lbCJCSensorType);
            this.Controls.Add(this.lbScale);
            this.Controls.Add(this.btRun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ConfigForm";
            this.Text = "ConfigForm";
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigForm"/> class.
        /// </summary>
        public ConfigForm()
        {
            // Fields used by later steps are created first. The panel is created here but attached
            // to the form only after the control snapshot below, which keeps it out of the
            // controls array.
            this.components = null;
            this.panel = new ucFlipTabControl();
            this.outputUnit = ElectricUnit.mA;
            this._canselectUnit = true;
            this.extPName = new List<string>();
            this.extChannel = new List<BaseChannel>();
            // When pressure is disabled, the pressure choice is removed from the type list, which
            // shifts every combo index down by one compared with TransType.
            noPresssure = !VALBERAHost.PressureEnable;
            transmitterType = TransType.pressureTransmitter;
            // Creates the rows and wires their handlers; the title bar set up next exists only
            // after this call.
            this.InitializeComponent();
            this.titleBar.Title = StringsManager.GetString("Setup");
            this.titleBar.LeftButton.Image = ImagesManager.General.Home;
            this.titleBar.IsShowHome = false;
            FixedValueLowLimit = new Dictionary<string, double>();
            FixedValueHighLimit = new Dictionary<string, double>();
            // When the electrical source is online and is an ES2, mV becomes selectable as an
            // output unit in both the generic list and the other-type list.
            if (ElectricityS.Entity.IsOnline && ElectricityS.Entity.isES2)
            {
                this.otherOuputUnit.Add(ElectricUnit.mV, true);
                this.genericUnit.Add(ElectricUnit.mV, true);
            }

            // Limits for the fixed cold-junction value in each unit. They describe one span,
            // -80..300 °C, which equals -112..572 °F and 193.15..573.15 K. The dictionaries are
            // static, so each new form replaces them for all instances.
            FixedValueHighLimit["C"] = 300;
            FixedValueLowLimit["C"] = -80;

            FixedValueHighLimit["F"] = 572;
            FixedValueLowLimit["F"] = -112;

            FixedValueHighLimit["K"] = 573.15;
            FixedValueLowLimit["K"] = 193.15;
            // Default configs, so the sensor, wire and CJC handlers have an object to edit before
            // TransmitterTypeChangeHander puts saved or channel configs in place.
            this.tcConfig = new TCConfig();
            this.rtdConfig = new RTDConfig();
            this.pConfig = new PressureConfig();
            // The saved transmitter type decides which option the combo shows first.
            transmitterType = AnologTransmitterConfig.Type;
            // Without pressure the list has three entries, so TransType is shifted down by one:
            // RTDTransmitter (1) shows at index 0, TCTransmitter (2) at 1 and other (3) at 2.
            // TransmitterTypeChangeHander adds the one back. With pressure the enum value is the
            // index directly.
            if (this.noPresssure)
            {
                this.liTransmitterType.LocalizeableOptionsTextKeywords = new string[] { "RTDTransmitter", "TCTransmitter", "SignalConverter" };
                this.liTransmitterType.SelectedIndex = (int)(transmitterType) - 1;
            }
            else
            {
                this.liTransmitterType.LocalizeableOptionsTextKeywords = new string[] { "PressureSimulateTransmitter", "RTDTransmitter", "TCTransmitter", "SignalConverter" };
                this.liTransmitterType.SelectedIndex = (int)(transmitterType);
            }

            // ReLayout walks this array rather than Controls, because reparenting a row onto a
            // flip page removes it from the form's own collection.
            this.controls = new Control[this.Controls.Count];
            for (int i = 0; i < this.Controls.Count; i++)
            {
                this.controls[i] = this.Controls[i];
            }
            //页面夹
            this.panel.Size = new Size(480, 620);
            // The panel fills the band from y=120 to y=740, directly above btRun at y=740, which
            // stays on the form itself.
            this.panel.Location = new Point(0, 120);
            this.panel.Parent = this;
            this.panel.FooterHeight = 35;

            // Runs the type handler by hand with null arguments to load saved or default values
            // and build the first layout. It clears ScaleConfig, so the saved scale can only be
            // read after this call.
            this.TransmitterTypeChangeHander(null, null);
            // The scale maps the output range, so the lookup key is built from the output side:
            // OutputChannel decimals, outLrv, outUrv and outputUnit, even though the local is
            // named inputrange.
            TRange inputrange = new TRange(OutputChannel.Decimals, outLrv, outUrv, outputUnit);
            ScaleConfig = AnologTransmitterConfig.getScaleConfig(inputrange);
            // Shows On only when a saved scale exists and is enabled; a missing scale reads Off.
            lbScale.TailText = ScaleConfig == null ? StringsManager.GetString("Off") : StringsManager.GetString(ScaleConfig.ScaleEnable ? "On" : "Off");

        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the fixed value low limit.
        /// </summary>
        /// <value>The fixed value low limit.</value>
        private static Dictionary<string, double> FixedValueLowLimit
        {
            // Keys are the letters C, F and K written by the constructor; liCJCValue_Tapped reads
            // only those three keys.
            get
            {
                return fixedValueLowLimit;
            }
            set
            {
                fixedValueLowLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the fixed value high limit.
        /// </summary>
        /// <value>The fixed value high limit.</value>
        private static Dictionary<string, double> FixedValueHighLimit
        {
            get
            {
                return fixedValueHighLimit;
            }
            set
            {
                fixedValueHighLimit = value;
            }
        }

        /// <summary>
        /// Gets the INLRV.
        /// </summary>
        /// <value>The in LRV.</value>
        double inLrv
        {
            // The four range properties wrap their backing fields. They hold the bounds shown on
            // the range rows, passed to TRange at Run and saved with the configuration.
            get
            {
                return inLrvValue;
            }
            set
            {
                inLrvValue = value;
            }
        }

        /// <summary>
        /// Gets the INURV.
        /// </summary>
        /// <value>The in URV.</value>
        double inUrv
        {
            get
            {
                return inUrvValue;
            }
            set
            {
                inUrvValue = value;
            }
        }

        /// <summary>
        /// Gets the lrv.
        /// </summary>
        /// <value>The LRV.</value>
        double outLrv
        {
            get
            {
                return outLrvValue;
            }
            set
            {
                outLrvValue = value;
            }
        }

        /// <summary>
        /// Gets the urv.
        /// </summary>
        /// <value>The URV.</value>
        double outUrv
        {
            get
            {
                return outUrvValue;
            }
            set
            {
                outUrvValue = value;
            }
        }

        /// <summary>
        /// Gets the scale config.
        /// </summary>
        /// <value>The scale config.</value>
        ScaleConfig ScaleConfig
        {
            get
            {
                return scaleConfigValue;
            }
            set
            {
                scaleConfigValue = value;
            }
        }

        /// <summary>
        /// Gets the type of the transmitter.
        /// </summary>
        /// <value>The type of the transmitter.</value>
        public TransType TransmitterType
        {
            get
            {
                return this.transmitterType;
            }
            private set
            {
                this.transmitterType = value;
            }
        }

        #endregion

        #region Fields

        #region Readonly & Static Fields

        /// <summary>
        /// The components
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The title bar
        /// </summary>
        private ucTitleBar titleBar;
        /// <summary>
        /// The li input range
        /// </summary>
        private ucListItem liInputRange;
        /// <summary>
        /// The li transmitter type
        /// </summary>
        private ucListComboItem liTransmitterType;
        /// <summary>
        /// The li output range
        /// </summary>
        private ucListItem liOutputRange;
        /// <summary>
        /// The li xferfunction
        /// </summary>
        private ucListComboItem liXferfunction;
        /// <summary>
        /// The li decimals
        /// </summary>
        private ucListComboItem liDecimals;
        /// <summary>
        /// The li select pressure module
        /// </summary>
        private ucListComboItem liSelectPressureModule;
        /// <summary>
        /// The li wire
        /// </summary>
        private ucListComboItem liWire;
        /// <summary>
        /// The li CJCtype
        /// </summary>
        private ucListComboItem liCJCtype;
        /// <summary>
        /// The li sensor
        /// </summary>
        private ucListItem liSensor;
        /// <summary>
        /// The li CJC value
        /// </summary>
        private ucListItem liCJCValue;
        /// <summary>
        /// The li input project
        /// </summary>
        private ucListItem liInputProject;
        /// <summary>
        /// The li output project
        /// </summary>
        private ucListItem liOutputProject;
        /// <summary>
        /// The lb range options
        /// </summary>
        private ucListComboItem lbRangeOptions;
        /// <summary>
        /// The lb p type
        /// </summary>
        private ucListComboItem lbPType;
        /// <summary>
        /// The lb CJC sensor type
        /// </summary>
        private ucListItem lbCJCSensorType;
        /// <summary>
        /// The lb scale
        /// </summary>
        private ucListItem lbScale;
        /// <summary>
        /// The bt run
        /// </summary>
        private ucButton btRun;
        /// <summary>
        /// The panel
        /// </summary>
        private ucFlipTabControl panel;
        /// <summary>
        /// The page
        /// </summary>
        private ucFlipTabPage page;

        #endregion

        #region Static Fields

        /// <summary>
        /// The fixed value low limit
        /// </summary>
        private static Dictionary<string, double> fixedValueLowLimit;
        /// <summary>
        /// The fixed value high limit
        /// </summary>
        private static Dictionary<string, double> fixedValueHighLimit;

        #endregion

        #region Instance Fields
        /// <summary>
        /// The input lower range value
        /// </summary>
        private double inLrvValue;
        /// <summary>
        /// The input upper range value
        /// </summary>
        private double inUrvValue;
        /// <summary>
        /// The output lower range value
        /// </summary>
        private double outLrvValue;
        /// <summary>
        /// The output upper range value
        /// </summary>
        private double outUrvValue;
        /// <summary>
        /// The scale config
        /// </summary>
        private ScaleConfig scaleConfigValue;
        /// <summary>
        /// The output unit
        /// </summary>
        private Unit outputUnit;
        /// <summary>
        /// The _canselect unit
        /// </summary>
        private bool _canselectUnit;
        /// <summary>
        /// The input unit
        /// </summary>
        private Unit inputUnit;
        /// <summary>
        /// The input config
        /// </summary>
        private ChannelConfig inputConfig;
        /// <summary>
        /// The out put config
        /// </summary>
        private ChannelConfig outPutConfig;
        /// <summary>
        /// The trans config
        /// </summary>
        private AnologTransmitterConfig transConfig;
        /// <summary>
        /// The ext p name
        /// </summary>
        private List<string> extPName;
        /// <summary>
        /// The ext channel
        /// </summary>
        private List<BaseChannel> extChannel;
        /// <summary>
        /// The _ LRV input display decimals
        /// </summary>
        private int _LRVInputDisplayDecimals = 0;
        /// <summary>
        /// The _ URV input display decimals
        /// </summary>
        private int _URVInputDisplayDecimals;
        /// <summary>
        /// OutPut Lower Range Value (speaking OutPut) display digits
        /// </summary>
        private int _LRVOutPutDisplayDecimals = 0;
        /// <summary>
        /// OutPut Upper Range Value (speaking OutPut) display digits
        /// </summary>
        private int _URVOutPutDisplayDecimals;

        /// <summary>
        /// The input channel
        /// </summary>
        private BaseChannel inputChannel;

        /// <summary>
        /// The output channel
        /// </summary>
        private BaseChannel outputChannel;
        /// <summary>
        /// The transfer function type
        /// </summary>
        private XferFunType xferFunTypeValue;
        /// <summary>
        /// The pressure config
        /// </summary>
        private PressureConfig pressureConfigValue;
        /// <summary>
        /// The RTD config
        /// </summary>
        private RTDConfig rtdConfigValue;
        /// <summary>
        /// The TC config
        /// </summary>
        private TCConfig tcConfigValue;

        /// <summary>
        /// Gets or sets the input channel.
        /// </summary>
        /// <value>The channel.</value>
        private BaseChannel InputChannel
        {
            get
            {
                return this.inputChannel;
            }
            set
            {
                this.inputChannel = value;

            }
        }

        /// <summary>
        /// Gets or sets the out put chanel.
        /// </summary>
        /// <value>The out put chanel.</value>
        private BaseChannel OutputChannel
        {
            get
            {
                return this.outputChannel;
            }
            set
            {
                this.outputChannel = value;
            }
        }

        /// <summary>
        /// Gets or sets the xfer fucType.
        /// </summary>
        /// <value>The xfer fucType.</value>
        public XferFunType xferFucType
        {
            get
            {
                return this.xferFunTypeValue;
            }
            set
            {
                this.xferFunTypeValue = value;
            }
        }


        /// <summary>
        /// Gets or sets the p config.
        /// </summary>
        /// <value>The p config.</value>
        public PressureConfig pConfig
        {
            get
            {
                return this.pressureConfigValue;
            }
            set
            {
                this.pressureConfigValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the RTD config.
        /// </summary>
        /// <value>The RTD config.</value>
        public RTDConfig rtdConfig
        {
            get
            {
                return this.rtdConfigValue;
            }
            set
            {
                this.rtdConfigValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the TC config.
        /// </summary>
        /// <value>The TC config.</value>
        public TCConfig tcConfig
        {
            get
            {
                return this.tcConfigValue;
            }
            set
            {
                this.tcConfigValue = value;
            }
        }

        #endregion

        #endregion
        #region Methods

        #region Module

        /// <summary>
        /// Inits the specified initial.
        /// </summary>
        /// <param name="initial">if set to <c>true</c> [bool].</param>
        private void Init(bool initial)
        {
            // Removes first, then adds only when initial is true. So Init(true) called twice still
            // leaves one subscription per module, and Init(false) leaves none.
            Entity.ExtPA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            Entity.ExtPB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            Entity.ExtDiff.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            if (initial)
            {
                Entity.ExtPA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                Entity.ExtPB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                Entity.ExtDiff.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
            }
        }

        /// <summary>
        /// Exts the p_ on module status changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="status">The status.</param>
        private void ExtP_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            // The body is handed to UIHelper.UIThread with this form. The second delegate passed
            // to it unsubscribes all three modules through Init(false).
            UIHelper.UIThread(this, () =>
            {
                if (status == ModuleStatus.Online)
                {
                    // A module that comes online takes over only when the current input is
                    // offline, so a working module already in use is kept.
                    if (!this.InputChannel.IsOnline)
                    {
                        this.InputChannel = (PressureModule)sender;
                    }
                    // ReLayout rebuilds the module list and shows or hides the module selector for
                    // the new state.
                    ReLayout();
                }
                else if (status == ModuleStatus.Disconnected)
                {
                    // On disconnect, an offline input falls back to ExtPB if that module is
                    // online, otherwise to ExtPA. If the choice is still offline and the
                    // differential module is enabled, that module is used.
                    if (!this.InputChannel.IsOnline)
                    {
                        this.InputChannel = Entity.ExtPB.IsOnline ? (BaseChannel)Entity.ExtPB : Entity.ExtPA;
                        if (!this.InputChannel.IsOnline && DifferentialPressureModuleConfig.Enable)
                        {
                            this.InputChannel = Entity.ExtDiff;
                        }
                    }
                    ReLayout();
                }
            }, () => { Init(false); });
        }

        /// <summary>
        /// Res the layout.
        /// </summary>
        private void ReLayout()
        {
            // Rebuilds the visible rows for the current TransmitterType. Every case clears the
            // flip pages, makes a new page, parents its rows to it, then stacks them by setting
            // each Top to the previous row's Bottom. Rows are 70 pixels high, so positions step 0,
            // 70, 140 and so on.
            UIHelper.UIThread(this, () =>
            {
                try
                {
                    // Layout is suspended while the many Top values change and resumed at the end
                    // of the try.
                    this.SuspendLayout();
                    // Resets every designer row except btRun to hidden and back on the form. This
                    // pulls it off the old page before TabPages is cleared, and each case below
                    // then shows only its own rows.
                    for (int i = 0; i < this.controls.Count(); i++)
                    {
                        if (this.controls[i] is ucBaseControl && btRun != this.controls[i])
                        {
                            this.controls[i].Visible = false;
                            this.controls[i].Parent = this;
                        }
                    }

                    // The adapter cold-junction branches disable the wire row and change the CJC
                    // sensor row's style, so both are restored before each layout.
                    this.liWire.TailImageVisible = true;
                    this.liWire.Enabled = true;
                    lbCJCSensorType.ItemStyle = ListItemStyle.NormalItem;
                    switch (TransmitterType)
                    {
                        // Pressure layout: type 0-70, input range 70-140, module 140-210, pressure
                        // type 210-280, decimals 280-350, output range 350-420, transfer 420-490,
                        // scale 490-560. When the module row is hidden, pressure type moves up to
                        // 140 and every row below it shifts up by 70.
                        case TransType.pressureTransmitter:
                            panel.TabPages.Clear();
                            this.page = new ucFlipTabPage();
                            this.page.Parent = panel;

                            this.liTransmitterType.Parent = page;
                            this.liSelectPressureModule.Parent = page;
                            this.liInputRange.Parent = page;
                            this.liDecimals.Parent = page;
                            this.liOutputRange.Parent = page;
                            this.liXferfunction.Parent = page;
                            this.lbPType.Parent = page;
                            this.lbScale.Parent = page;
                            // Rebuilds the module names and channels from the modules online now,
                            // before the selector's visibility is decided.
                            this.AddPressureChannelName();
                            this.titleBar.Visible = true;
                            this.liTransmitterType.Visible = true;
                            // The module selector is shown only while the chosen input channel is
                            // online.
                            this.liSelectPressureModule.Visible = this.InputChannel.IsOnline;
                            this.liInputRange.Visible = true;
                            this.liDecimals.Visible = true;
                            this.liOutputRange.Visible = true;
                            this.liXferfunction.Visible = true;
                            this.lbPType.Visible = true;
                            // Pressure type can be changed only when the host supports it.
                            // Otherwise the row stays visible but is disabled and has no arrow
                            // image.
                            this.lbPType.Enabled = VALBERAHost.IsSupportPTypeChange;
                            this.lbPType.TailImageVisible = VALBERAHost.IsSupportPTypeChange;
                            this.liInputRange.Top = this.liTransmitterType.Bottom;
                            this.liSelectPressureModule.Top = this.liInputRange.Bottom;
                            // Either visibility flag counts as shown.
                            this.lbPType.Top = (this.liSelectPressureModule.Visible || liSelectPressureModule.VisibleReal) ? this.liSelectPressureModule.Bottom : this.liInputRange.Bottom;
                            this.liDecimals.Top = this.lbPType.Bottom;
                            this.liOutputRange.Top = this.liDecimals.Bottom;
                            this.liXferfunction.Top = this.liOutputRange.Bottom;
                            this.lbScale.Top = this.liXferfunction.Bottom;
                            this.lbScale.Visible = true;
                            break;
                        // RTD layout: type 0-70, input range 70-140, sensor 140-210, then optional
                        // range options, wire, output range, transfer and scale.
                        case TransType.RTDTransmitter:
                            panel.TabPages.Clear();
                            page = new ucFlipTabPage();
                            this.page.Parent = panel;

                            this.liTransmitterType.Parent = page;
                            this.liSensor.Parent = page;
                            this.liWire.Parent = page;
                            this.liInputRange.Parent = page;
                            this.liOutputRange.Parent = page;
                            this.liXferfunction.Parent = page;
                            this.lbScale.Parent = page;
                            this.lbRangeOptions.Parent = page;
                            this.titleBar.Visible = true;
                            this.liTransmitterType.Visible = true;
                            this.liSensor.Visible = true;
                            this.liWire.Visible = true;
                            this.liInputRange.Visible = true;
                            this.liOutputRange.Visible = true;
                            this.liXferfunction.Visible = true;

                            this.liInputRange.Top = this.liTransmitterType.Bottom;
                            this.liSensor.Top = this.liInputRange.Bottom;
                            // The range-option row first sits hidden on top of the sensor row, so
                            // the wire row starts at the sensor's bottom. Only the resistance
                            // sensors R400 and R4k move it below the sensor and show it, pushing
                            // the wire row down by 70: wire at 210 without it, 280 with it.
                            this.lbRangeOptions.Top = this.liInputRange.Bottom;
                            if (this.rtdConfig.Sensor == RTD.RTD_R400 || this.rtdConfig.Sensor == RTD.RTD_R4k)
                            {
                                this.lbRangeOptions.Visible = true;
                                // Index 0 is the 400 Ω option and 1 the 4000 Ω option, matching
                                // RangeOptionsItem_OnOptionsSelectedChanged.
                                this.lbRangeOptions.SelectedIndex = (this.rtdConfig.Sensor == RTD.RTD_R400) ? 0 : 1;
                                this.lbRangeOptions.Top = this.liSensor.Bottom;
                            }
                            this.liWire.Top = this.lbRangeOptions.Bottom;
                            this.liOutputRange.Top = this.liWire.Bottom;
                            this.liXferfunction.Top = this.liOutputRange.Bottom;
                            this.lbScale.Top = this.liXferfunction.Bottom;
                            this.lbScale.Visible = true;
                            break;
                        // TC layout. For a mV sensor there is no CJC type row and the output range
                        // follows the sensor directly. Otherwise the CJC type row follows the
                        // sensor, and its selected index adds further rows.
                        case TransType.TCTransmitter:
                            panel.TabPages.Clear();
                            page = new ucFlipTabPage();
                            this.page.Parent = panel;

                            this.liTransmitterType.Parent = page;
                            this.liWire.Parent = page;
                            this.liSensor.Parent = page;
                            this.liCJCtype.Parent = page;
                            this.liInputRange.Parent = page;
                            this.liOutputRange.Parent = page;
                            this.liXferfunction.Parent = page;
                            this.liCJCValue.Parent = page;
                            this.lbCJCSensorType.Parent = page;
                            this.liXferfunction.Parent = page;
                            this.titleBar.Visible = true;
                            this.liTransmitterType.Visible = true;
                            this.liSensor.Visible = true;
                            this.liCJCtype.Visible = tcConfig.Sensor != TC.mV;
                            this.liInputRange.Visible = true;
                            this.liOutputRange.Visible = true;
                            this.liXferfunction.Visible = true;
                            this.liInputRange.Top = this.liTransmitterType.Bottom;
                            this.liSensor.Top = this.liInputRange.Bottom;
                            this.liCJCtype.Top = this.liSensor.Bottom;
                            // The fixed-value row shares the CJC type row's slot, hidden, until
                            // index 1 moves it down.
                            this.liCJCValue.Top = this.liSensor.Bottom;
                            // bottom tracks the last visible row above the output range. With
                            // input 70-140 and sensor 140-210, it is 210 for a mV sensor and 280
                            // when the CJC type row shows.
                            int bottom = tcConfig.Sensor == TC.mV ? this.liSensor.Bottom : this.liCJCtype.Bottom;
                            if (this.liCJCtype.Visible || this.liCJCtype.VisibleReal)
                            {
                                // Index 1 (fixed) adds the fixed-value row at 280-350, so the
                                // output range starts at 350.
                                if (liCJCtype.SelectedIndex == 1)
                                {
                                    this.liCJCValue.Visible = true;
                                    this.liCJCValue.Top = this.liCJCtype.Bottom;
                                    bottom = this.liCJCValue.Bottom;
                                }
                                else if (liCJCtype.SelectedIndex == 2)
                                {
                                    // Index 2 (external) hides the fixed value and adds the
                                    // external CJC sensor row and its wire row below it, so the
                                    // output range starts at 420.
                                    this.liCJCValue.Visible = false;
                                    this.lbCJCSensorType.Visible = true;
                                    this.liWire.Visible = true;
                                    this.lbCJCSensorType.Top = this.liCJCtype.Bottom;
                                    this.liWire.Top = this.lbCJCSensorType.Bottom;
                                    bottom = this.liWire.Bottom;
                                }
                                else if (liCJCtype.SelectedIndex == 3)
                                {
                                    // Index 3 (adapter) shows the same two rows but locks the wire
                                    // count: the wire row is disabled and loses its arrow, and the
                                    // CJC sensor row uses WithoutRouteToChild.
                                    // liCJCtype_OptionSelectChange sets these to Pt100_385 and two
                                    // wires.
                                    this.liCJCValue.Visible = false;
                                    this.lbCJCSensorType.Visible = true;
                                    this.liWire.Visible = true;
                                    this.lbCJCSensorType.Top = this.liCJCtype.Bottom;
                                    this.liWire.Top = this.lbCJCSensorType.Bottom;
                                    this.liWire.TailImageVisible = false;
                                    this.liWire.Enabled = false;
                                    lbCJCSensorType.ItemStyle = ListItemStyle.WithoutRouteToChild;
                                    bottom = this.liWire.Bottom;
                                }
                            }
                            this.liOutputRange.Top = bottom;
                            this.liXferfunction.Top = this.liOutputRange.Bottom;
                            // With external or adapter CJC, transfer ends at 560 and scale would
                            // run 560-630, past the 620-pixel panel, so scale moves to the top of
                            // a second page. For auto and fixed CJC it stays below transfer on the
                            // first page.
                            if ((this.liCJCtype.Visible || this.liCJCtype.VisibleReal) && this.liCJCtype.SelectedIndex > 1)
                            {
                                // page now refers to the second page, so lbScale is parented
                                // there.
                                this.page = new ucFlipTabPage();
                                this.page.Parent = panel;
                                this.lbScale.Parent = page;
                                this.lbScale.Location = new Point(0, 0);
                            }
                            else
                            {
                                this.lbScale.Parent = page;
                                this.lbScale.Top = this.liXferfunction.Bottom;
                            }
                            this.lbScale.Visible = true;
                            break;
                        // Signal converter layout. With an output channel chosen, its function
                        // type decides the rows: temperature source, RTD source or plain
                        // electrical output. Without one, the output unit decides whether the
                        // output channel row is shown.
                        case TransType.other:
                            panel.TabPages.Clear();
                            this.page = new ucFlipTabPage();
                            this.page.Parent = panel;

                            this.liTransmitterType.Parent = page;
                            this.liInputRange.Parent = page;
                            this.liOutputRange.Parent = page;
                            this.liOutputProject.Parent = page;
                            this.liXferfunction.Parent = page;
                            this.lbScale.Parent = page;
                            this.liSensor.Parent = page;
                            this.titleBar.Visible = true;
                            this.liTransmitterType.Visible = true;
                            this.liInputRange.Visible = true;
                            this.liInputRange.Top = this.liTransmitterType.Bottom;
                            if (this.OutputChannel != null)
                            {
                                this.liCJCtype.Parent = page;
                                this.liCJCValue.Parent = page;
                                this.lbCJCSensorType.Parent = page;
                                this.liWire.Parent = page;
                                this.liXferfunction.Parent = page;
                                this.lbScale.Parent = page;
                                this.liOutputRange.Visible = true;
                                this.liOutputRange.Top = this.liInputRange.Bottom;
                                // Temperature source: output range 140-210, output channel
                                // 210-280, sensor 280-350, CJC type 350-420, then the CJC rows as
                                // in the TC layout.
                                if (OutputChannel.FunctionType == FunctionType.ElectricSUT_STemperature)
                                {
                                    this.liOutputProject.Visible = true;
                                    this.liOutputProject.Top = this.liOutputRange.Bottom;
                                    this.liSensor.Visible = true;
                                    this.liSensor.Top = this.liOutputProject.Bottom;
                                    // The CJC type row appears only for sensors that convert to
                                    // temperature. The fixed value appears only with index 1, and
                                    // the external CJC sensor row only for the Ext or Adapter
                                    // types.
                                    this.liCJCtype.Visible = tcConfig.Sensor.IsTemperatureConvertible;
                                    this.liCJCtype.Top = this.liSensor.Bottom;
                                    this.liCJCValue.Visible = tcConfig.Sensor.IsTemperatureConvertible && this.liCJCtype.SelectedIndex == 1;
                                    this.liCJCValue.Top = this.liCJCtype.Bottom;
                                    this.lbCJCSensorType.Visible = tcConfig.CjcType == CJCType.Ext || tcConfig.CjcType == CJCType.Adapter;
                                    this.lbCJCSensorType.Top = this.liCJCtype.Bottom;
                                    // The wire row follows the CJC sensor row, and index 3
                                    // (adapter) locks it the same way as in the TC layout.
                                    this.liWire.Visible = this.lbCJCSensorType.Visible || this.lbCJCSensorType.VisibleReal;
                                    this.liWire.Top = this.lbCJCSensorType.Bottom;
                                    this.liWire.TailImageVisible = !(liCJCtype.SelectedIndex == 3);
                                    this.liWire.Enabled = !(liCJCtype.SelectedIndex == 3);
                                    lbCJCSensorType.ItemStyle = liCJCtype.SelectedIndex != 3 ? ListItemStyle.NormalItem : ListItemStyle.WithoutRouteToChild;
                                    this.liXferfunction.Visible = true;
                                    // With CJC sensor and wire rows (420-560), transfer and scale
                                    // move to a second page at 0 and 70. With the fixed value
                                    // (420-490), transfer fits at 490-560 and only scale moves.
                                    // With just the CJC type row, transfer is 420-490 and scale
                                    // 490-560 on the first page. With none of them, transfer
                                    // follows the sensor.
                                    if (liWire.Visible || liWire.VisibleReal)
                                    {
                                        this.page = new ucFlipTabPage();
                                        this.page.Parent = panel;
                                        this.lbScale.Parent = page;
                                        this.liXferfunction.Parent = page;
                                        this.liXferfunction.Location = new Point(0, 0);
                                        this.lbScale.Location = new Point(0, 70);
                                        this.lbScale.Visible = true;
                                    }
                                    else if (liCJCValue.Visible || liCJCValue.VisibleReal)
                                    {
                                        this.page = new ucFlipTabPage();
                                        this.page.Parent = panel;
                                        this.lbScale.Parent = page;
                                        this.lbScale.Location = new Point(0, 0);
                                        this.lbScale.Visible = true;
                                        this.liXferfunction.Top = this.liCJCValue.Bottom;
                                    }
                                    else if (liCJCtype.Visible || liCJCtype.VisibleReal)
                                    {
                                        this.lbScale.Parent = page;
                                        this.liXferfunction.Top = this.liCJCtype.Bottom;
                                        this.lbScale.Visible = true;
                                        this.lbScale.Top = this.liXferfunction.Bottom;
                                    }
                                    else
                                    {
                                        this.lbScale.Parent = page;
                                        this.liXferfunction.Top = this.liSensor.Bottom;
                                        this.lbScale.Visible = true;
                                        this.lbScale.Top = this.liXferfunction.Bottom;
                                    }
                                }
                                else if (OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD)
                                {
                                    // RTD source: the range-option row uses the same overlap as in
                                    // the RTD layout. It sits hidden under the output channel row
                                    // together with the sensor until an R400 or R4k sensor shows
                                    // it below the sensor.
                                    this.lbRangeOptions.Parent = page;
                                    this.liWire.Parent = page;
                                    this.liOutputProject.Visible = true;
                                    this.liOutputProject.Top = this.liOutputRange.Bottom;
                                    this.liSensor.Visible = true;
                                    this.liSensor.Top = this.liOutputProject.Bottom;
                                    this.lbRangeOptions.Top = this.liOutputProject.Bottom;
                                    if (this.rtdConfig.Sensor == RTD.RTD_R400 || this.rtdConfig.Sensor == RTD.RTD_R4k)
                                    {
                                        this.lbRangeOptions.Visible = true;
                                        this.lbRangeOptions.Top = liSensor.Bottom;
                                    }
                                    this.liWire.Visible = true;
                                    this.liWire.Top = this.lbRangeOptions.Bottom;
                                    this.liXferfunction.Visible = true;
                                    this.liXferfunction.Top = this.liWire.Bottom;
                                    this.lbScale.Top = this.liXferfunction.Bottom;
                                    this.lbScale.Visible = true;
                                }
                                else
                                {
                                    // Electrical outputs need only the transfer and scale rows
                                    // after the output range.
                                    this.liXferfunction.Visible = true;
                                    this.liXferfunction.Top = this.liOutputRange.Bottom;
                                    this.lbScale.Visible = true;
                                    this.lbScale.Top = this.liXferfunction.Bottom;
                                }
                            }
                            else
                            {
                                // No output channel: a temperature unit still shows the output
                                // channel row at 210-280 so a channel can be picked, and transfer
                                // follows it. Electrical units put transfer right after the output
                                // range.
                                if (this.outputUnit == TemperatureUnit.C || this.outputUnit == TemperatureUnit.K || this.outputUnit == TemperatureUnit.F)
                                {
                                    this.liOutputRange.Visible = true;
                                    this.liOutputRange.Top = this.liInputRange.Bottom;
                                    this.liOutputProject.Visible = true;
                                    this.liOutputProject.Top = this.liOutputRange.Bottom;
                                    this.liXferfunction.Visible = true;
                                    liXferfunction.Top = liOutputProject.Bottom;
                                }
                                else
                                {
                                    this.liOutputRange.Visible = true;
                                    this.liOutputRange.Top = this.liInputRange.Bottom;
                                    this.liXferfunction.Visible = true;
                                    this.liXferfunction.Top = this.liOutputRange.Bottom;
                                }
                                // Only positions are set here; the wire and sensor rows stay
                                // hidden from the reset at the top.
                                this.liWire.Top = this.liSensor.Top = this.liOutputRange.Bottom;
                                this.lbScale.Visible = true;
                                this.lbScale.Top = this.liXferfunction.Bottom;
                            }
                            break;
                    }
                    this.ResumeLayout();
                }
                catch (Exception e)
                {
                    // A layout failure is logged with its message and stack trace instead of being
                    // thrown.
                    LogHelper.WriteInfo(typeof(TC_MChannel), "relayout" + e.Message + e.StackTrace);
                }
            });

        }
        #endregion
        #region EventHander

        /// <summary>
        /// Handles the Tapped event of the liCJCValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liCJCValue_Tapped(object sender, EventArgs e)
        {
            // Edits the fixed cold-junction value, which is stored in Celsius. It is shown in the
            // input unit when that is a temperature unit, otherwise in the output unit. Limits
            // come from the static tables; a non-temperature unit leaves them at the full double
            // range.
            Unit u = this.inputUnit is TemperatureUnit ? this.inputUnit : this.outputUnit;
            double low = double.MinValue;
            double high = double.MaxValue;
            if (TemperatureUnit.C == u)
            {
                low = FixedValueLowLimit["C"];
                high = FixedValueHighLimit["C"];
            }
            else if (TemperatureUnit.F == u)
            {
                low = FixedValueLowLimit["F"];
                high = FixedValueHighLimit["F"];
            }
            else if (TemperatureUnit.K == u)
            {
                low = FixedValueLowLimit["K"];
                high = FixedValueHighLimit["K"];
            }

            // Keypad with two decimals. Example: a stored 25 °C shown in F opens as 77. Entering
            // 80 stores Math.Round(26.666…, 2) = 26.67, and the row shows that value converted
            // back to F, 80.006, rounded to 80.01.
            using (NewNumericBox keypadForm = new NewNumericBox(low, high, 2, u.Name))
            {
                keypadForm.Value = Math.Round(TemperatureUnit.ConvertFromCelsius(this.tcConfig.FixedCJCValue_Celsius, u as TemperatureUnit), 2);
                keypadForm.Title = StringsManager.GetString("Sensor_CJC_Fixed_Value");
                if (keypadForm.ShowDialog() == DialogResult.OK)
                {
                    this.tcConfig.FixedCJCValue_Celsius = Math.Round(Units.Convert(keypadForm.Value, u, TemperatureUnit.C), 2);
                    this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, u), 2).ToString();
                }
            }
        }

        /// <summary>
        /// 判断通道是否可以选择单位
        /// </summary>
        /// <param name="channel"></param>
        private void JudgeCanselectUnit(BaseChannel channel)
        {
            // Sets _canselectUnit, which the range boxes receive as a constructor argument next to
            // the unit callback. Plain electrical channels allow a unit choice; temperature
            // channels allow it only with a convertible sensor; pressure and ElectricSUB_D
            // channels only while online. Other function types leave the previous value unchanged.
            switch (channel.FunctionType)
            {
                case FunctionType.ElectricM:
                case FunctionType.ElectricMN:
                case FunctionType.ElectricMUN:
                case FunctionType.ElectricNegative:
                case FunctionType.ElectricSM:
                case FunctionType.ElectricSN:
                case FunctionType.ElectricSR:
                case FunctionType.ElectricSUN:
                case FunctionType.ElectricSUV:
                case FunctionType.ElectricSRV:
                    this._canselectUnit = true;
                    break;
                case FunctionType.ElectricMUT_STemperature:
                case FunctionType.ElectricSUT_STemperature:
                    this._canselectUnit = tcConfig.Sensor.IsTemperatureConvertible;
                    break;
                case FunctionType.ElectricMUT_RTD:
                case FunctionType.ElectricSUT_RTD:
                    this._canselectUnit = rtdConfig.Sensor.IsTemperatureConvertible;
                    break;
                case FunctionType.PressureConfigurable:
                case FunctionType.PressureDP:
                case FunctionType.ElectricSUB_D:
                    this._canselectUnit = channel.IsOnline;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the Tapped event of the liInputRange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liInputRange_Tapped(object sender, EventArgs e)
        {
            // The unit flag and display decimals are computed from the current values before the
            // box opens, since both are constructor arguments.
            JudgeCanselectUnit(InputChannel);
            this.UpdateInputDesimals();
            // Bounds are -9999999..9999999. InputRangeUnitHandle runs when the unit is changed
            // inside the box and may write this.inputUnit at once.
            using (NewNumericRangeBox keypadForm = new NewNumericRangeBox(StringsManager.GetString("Scale_Input_Range"), inLrv, inUrv, TextConverter.Format(inLrv, this._LRVInputDisplayDecimals, false), TextConverter.Format(inUrv, this._URVInputDisplayDecimals, false), -9999999, 9999999, this._LRVInputDisplayDecimals, this._URVInputDisplayDecimals, this._canselectUnit, this.inputUnit, true, this.InputRangeUnitHandle))
            {
                // Old values are kept because the unit callback writes this.inputUnit while the
                // box is open; they are restored on cancel.
                Unit oldUnit = this.inputUnit;
                double oldLrv = this.inLrv;
                double oldUrv = this.inUrv;
                if (keypadForm.ShowDialog() == DialogResult.OK)
                {
                    this.inLrv = keypadForm.Lower;
                    this.inUrv = keypadForm.Upper;
                    // Decimals are recomputed for the accepted bounds, so the tail text shows them
                    // with matching precision.
                    this.UpdateInputDesimals();
                    this.inputUnit = keypadForm.Unit;
                    if (this._canselectUnit)
                    {
                        // For TC measurement the fixed CJC value row is redrawn in the new unit.
                        if (this.InputChannel.FunctionType == FunctionType.ElectricMUT_STemperature)
                        {
                            this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.inputUnit), 2).ToString();
                        }
                    }
                    // The tail text is (lower ~ upper) followed by the unit name. .a is appended
                    // only for the pressure type (enum value 0) when the pressure type is
                    // absolute.
                    this.liInputRange.TailText = string.Format("({0} ~ {1}){2}{3}", TextConverter.Format(inLrv, this._LRVInputDisplayDecimals, false), TextConverter.Format(inUrv, this._URVInputDisplayDecimals, false), this.inputUnit.Name, (int)this.transmitterType == 0 ? pConfig.PType == PressureType.Absolute ? ".a" : "" : "");
                    // For the signal converter the input unit selects the measure channel: mA to
                    // ElectricM, V to ElectricMN, mV to ElectricMUN, other units to
                    // ElectricNegative if that channel lists them, else no channel. ReLayout then
                    // rebuilds the rows.
                    if (TransmitterType == TransType.other)
                    {
                        if (this.inputUnit == ElectricUnit.mA)
                            this.InputChannel = (BaseChannel)ElectricityM.ChannelDic[FunctionType.ElectricM];
                        else if (this.inputUnit == ElectricUnit.V)
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricMN];
                        else if (this.inputUnit == ElectricUnit.mV)
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricMUN];
                        else if (((BaseChannel)ElectricityM.ChannelDic[FunctionType.ElectricNegative]).UnitOptions.Keys.Contains(this.inputUnit))
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricNegative];
                        else
                            this.InputChannel = null;
                        this.ReLayout();
                    }
                }
                else
                {
                    this.inLrv = oldLrv;
                    this.inUrv = oldUrv;
                    this.inputUnit = oldUnit;
                }
            }
        }

        /// <summary>
        /// Handles the Tapped event of the liOutputRange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liOutputRange_Tapped(object sender, EventArgs e)
        {
            // Same flow as liInputRange_Tapped for the output side, with OutputChannelUnitHandle
            // as the unit callback. That callback can also change OutputChannel and reset the
            // scale while the box is open.
            JudgeCanselectUnit(this.OutputChannel);
            this.UpdateOutPutDesimals();
            using (NewNumericRangeBox keypadForm = new NewNumericRangeBox(StringsManager.GetString("Scale_Output_Range"), outLrv, outUrv, TextConverter.Format(outLrv, this._LRVOutPutDisplayDecimals, false), TextConverter.Format(outUrv, this._URVOutPutDisplayDecimals, false), -9999999, 9999999, this._LRVOutPutDisplayDecimals, this._URVOutPutDisplayDecimals, this._canselectUnit, this.outputUnit, true, this.OutputChannelUnitHandle))
            {
                Unit oldUnit = this.outputUnit;
                double oldLrv = this.outLrv;
                double oldUrv = this.outUrv;
                if (keypadForm.ShowDialog() == DialogResult.OK)
                {
                    this.outLrv = keypadForm.Lower;
                    this.outUrv = keypadForm.Upper;
                    this.outputUnit = keypadForm.Unit;
                    if (this._canselectUnit)
                    {
                        if (this.OutputChannel.FunctionType == FunctionType.ElectricSUT_STemperature)
                        {
                            this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.outputUnit), 2).ToString();
                        }
                    }
                    // The output tail text never carries the pressure suffix.
                    this.liOutputRange.TailText = string.Format("({0} ~ {1}){2}", TextConverter.Format(outLrv, this._LRVOutPutDisplayDecimals, false), TextConverter.Format(outUrv, this._URVOutPutDisplayDecimals, false), this.outputUnit.Name);
                    // For the signal converter the output unit selects the source channel: mA to
                    // ElectricSM; V to ElectricSRV on an ES2, else ElectricSN; mV to ElectricSUN;
                    // units listed by ElectricSR to that channel. A temperature unit selects the
                    // temperature source, and its TC config, sensor, CJC type and channel name are
                    // copied onto the rows.
                    if (transmitterType == TransType.other)
                    {
                        if (outputUnit == ElectricUnit.mA)
                            this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSM];
                        else if (outputUnit == ElectricUnit.V)
                            this.OutputChannel = ElectricityS.Entity.isES2 ? ElectricityS.ChannelDic[FunctionType.ElectricSRV] : ElectricityS.ChannelDic[FunctionType.ElectricSN];
                        else if (outputUnit == ElectricUnit.mV)
                            this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSUN];
                        else if (((BaseChannel)ElectricityS.ChannelDic[FunctionType.ElectricSR]).UnitOptions.Keys.Contains(this.outputUnit))
                            this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSR];
                        else if (this.outputUnit.UnitType == UnitType.TemperatureUnit)
                        {
                            OutputChannel = Temperature.SChannelDic[FunctionType.ElectricSUT_STemperature];
                            this.tcConfig = new TCConfig(this.OutputChannel.CurrentConfig as TCConfig);
                            liSensor.TailText = this.tcConfig.Sensor.Name;
                            liCJCtype.SelectedIndex = (int)this.tcConfig.CjcType;
                            if (this.tcConfig.Sensor.IsTemperatureConvertible)
                            {
                                // The fixed CJC value is shown only for sensors that convert to
                                // temperature.
                                liCJCValue.TailText = TextConverter.Format(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.outputUnit), 2);
                            }
                            liOutputProject.TailText = OutputChannel.Name;
                        }

                        this.ReLayout();
                    }
                }
                else
                {
                    outLrv = oldLrv;
                    outUrv = oldUrv;
                    outputUnit = oldUnit;
                }
            }
        }

        /// <summary>
        /// Transmitters the type change hander.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TransmitterTypeChangeHander(object sender, EventArgs e)
        {
            // valid records whether a saved configuration exists for the chosen type. Without one,
            // the input range is reset from the channel near the end.
            bool valid = false;
            // Undoes the index shift made in the constructor: without pressure, index 0 means
            // RTDTransmitter (1).
            this.TransmitterType = (TransType)(noPresssure ? this.liTransmitterType.SelectedIndex + 1 : this.liTransmitterType.SelectedIndex);
            if (AnologTransmitterConfig.GetConfig(transmitterType, out transConfig))
            {
                #region 2011.11.16
                valid = true;
                // Restores the saved transfer function, ranges and units. The combo index equals
                // the XferFunType value, in the order Linear, SquareRoot, Square.
                this.liXferfunction.SelectedIndex = (int)transConfig.xferType;
                this.xferFucType = transConfig.xferType;
                this.inLrv = transConfig.InLrv;
                this.inUrv = transConfig.InUrv;
                this.outLrv = transConfig.OutLrv;
                this.outUrv = transConfig.OutUrv;
                this.inputUnit = transConfig.InputUnit;
                this.outputUnit = transConfig.OutputUnit;
                switch (transmitterType)
                {
                    case TransType.pressureTransmitter:
                        // The saved input config is passed to a new config of the same type, and
                        // the output channel is chosen from the saved output unit.
                        this.pConfig = new PressureConfig(transConfig.InConfig as PressureConfig);
                        SelectOutputChannelOfUnit(this.outputUnit);
                        break;
                    case TransType.RTDTransmitter:
                        this.rtdConfig = new RTDConfig((transConfig.InConfig as RTDConfig));
                        SelectOutputChannelOfUnit(this.outputUnit);
                        break;
                    case TransType.TCTransmitter:
                        this.tcConfig = new TCConfig((transConfig.InConfig as TCConfig));
                        SelectOutputChannelOfUnit(this.outputUnit);
                        break;
                    case TransType.other:
                        // For the signal converter, a saved output config means a temperature
                        // source: a TC config selects the TC source channel, any other config the
                        // RTD source. Without an output config, the output unit picks an
                        // electrical source as in liOutputRange_Tapped.
                        if (transConfig.OutConfig != null)
                        {
                            if (transConfig.OutConfig is TCConfig)
                            {
                                this.OutputChannel = Temperature.SChannelDic[FunctionType.ElectricSUT_STemperature];
                                this.tcConfig = new TCConfig((transConfig.OutConfig as TCConfig));
                            }
                            else
                            {
                                this.OutputChannel = Temperature.SChannelDic[FunctionType.ElectricSUT_RTD];
                                this.rtdConfig = new RTDConfig((transConfig.OutConfig as RTDConfig));
                            }
                        }
                        else
                        {
                            if (this.outputUnit == ElectricUnit.mA)
                                this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSM];
                            else if (this.outputUnit == ElectricUnit.V)
                                this.OutputChannel = ElectricityS.Entity.isES2 ? ElectricityS.ChannelDic[FunctionType.ElectricSRV] : ElectricityS.ChannelDic[FunctionType.ElectricSN];
                            else if (this.outputUnit == ElectricUnit.mV)
                                this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSUN];
                            else if (((BaseChannel)ElectricityS.ChannelDic[FunctionType.ElectricSR]).UnitOptions.Keys.Contains(this.outputUnit))
                                this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSR];
                        }
                        // The saved input unit picks the measure channel with the same mapping as
                        // liInputRange_Tapped. An unmatched unit leaves InputChannel as it was.
                        if (this.inputUnit == ElectricUnit.mA)
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricM];
                        else if (this.inputUnit == ElectricUnit.V)
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricMN];
                        else if (this.inputUnit == ElectricUnit.mV)
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricMUN];
                        else if (((BaseChannel)ElectricityM.ChannelDic[FunctionType.ElectricNegative]).UnitOptions.Keys.Contains(this.inputUnit))
                            this.InputChannel = ElectricityM.ChannelDic[FunctionType.ElectricNegative];

                        #endregion
                        break;
                }
            }
            else
            {
                // No saved config. The signal converter takes the first channel of list 0 and of
                // list 1, with their units. The other types start with the mA source, and
                // inputUnit is set to null so the switch below fills it from the input channel.
                if (this.transmitterType == TransType.other)
                {
                    InputChannel = VALBERA.UI.Base.ChannelManager.Entity.GetChannelList(0)[0];
                    OutputChannel = VALBERA.UI.Base.ChannelManager.Entity.GetChannelList(1)[0];
                    this.inputUnit = InputChannel.Range.Unit;
                    this.outputUnit = OutputChannel.Unit;
                }
                else
                {
                    this.outputUnit = ElectricUnit.mA;
                    OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSM];
                    this.inputUnit = null;
                }
                // Defaults are a linear transfer and the output channel's own LRV..URV.
                this.liXferfunction.SelectedIndex = 0;
                this.xferFucType = XferFunType.Linear;
                this.outLrv = OutputChannel.LRV;
                this.outUrv = OutputChannel.URV;
            }

            // Second pass for every type: picks the input channel and syncs the rows with the
            // configs. Only the pressure type subscribes to module status changes; the others call
            // Init(false) to drop any earlier subscription.
            switch (transmitterType)
            {
                case TransType.pressureTransmitter:
                    this.Init(true);
                    // The input preference is ExtPA, then ExtPB, then the differential module when
                    // enabled. With none of them, InputChannel is null for the next two lines.
                    if (Entity.ExtPA.IsOnline)
                    {
                        InputChannel = Entity.ExtPA;
                    }
                    else if (Entity.ExtPB.IsOnline)
                    {
                        InputChannel = Entity.ExtPB;
                    }
                    else if (DifferentialPressureModuleConfig.Enable)
                    {
                        InputChannel = Entity.ExtDiff;
                    }
                    else
                    {
                        InputChannel = null;
                    }
                    // The decimals options are 4, 5 and 6, so the index is Digits - 4. It is set
                    // from the current pConfig before pConfig is replaced and written back just
                    // below, so the digit choice carries over to the new config.
                    this.liDecimals.SelectedIndex = pConfig.Digits - 4;
                    // With a channel, its current pressure config is used; without one, a default
                    // config.
                    this.pConfig = InputChannel == null ? new PressureConfig() : new PressureConfig(this.InputChannel.CurrentConfig as PressureConfig);
                    // Falls back to ExtPA even when it is offline, so later code has a channel
                    // object. Run stops with a message for the pressure type while the input is
                    // offline.
                    this.InputChannel = this.InputChannel == null ? Entity.ExtPA : this.InputChannel;
                    pConfig.Digits = liDecimals.SelectedIndex + 4;
                    // The pressure type combo index is cast directly: 0 is gauge, 1 is absolute.
                    pConfig.PType = (PressureType)this.lbPType.SelectedIndex;
                    // kPa is used only when no unit came from a saved config.
                    if (inputUnit == null)
                    {
                        this.inputUnit = PressureUnit.kPa;
                    }
                    break;
                case TransType.RTDTransmitter:
                    this.Init(false);
                    this.InputChannel = Temperature.MChannelDic[FunctionType.ElectricMUT_RTD];
                    // inputUnit is null only when nothing was saved, so the channel's unit and its
                    // current RTD config are used. A saved config keeps its own unit and sensor.
                    if (inputUnit == null)
                    {
                        this.inputUnit = this.InputChannel.Unit;
                        this.rtdConfig = new RTDConfig(this.InputChannel.CurrentConfig as RTDConfig);
                    }
                    // The temperature unit and decimals for the sensor come from the measure
                    // channel's current config; by the end of this case the decimals equal
                    // InputChannel.Decimals.
                    this.rtdConfig.TUnit = (this.InputChannel.CurrentConfig as RTDConfig).TUnit;
                    this.rtdConfig.DecimalsForSensor = (this.InputChannel.CurrentConfig as RTDConfig).DecimalsForSensor;

                    this.liSensor.TailText = rtdConfig.Sensor.Name;
                    // Sensors that do not convert to temperature use the range-option row: R400 is
                    // index 0, anything else index 1.
                    if (!rtdConfig.Sensor.IsTemperatureConvertible)
                    {
                        this.lbRangeOptions.SelectedIndex = this.rtdConfig.Sensor == RTD.RTD_R400 ? 0 : 1;
                    }
                    // The wire options are 2, 3 and 4, so the index is the Wires value minus 2.
                    this.liWire.SelectedIndex = (int)this.rtdConfig.Wire - 2;
                    this.rtdConfig.DecimalsForSensor = this.InputChannel.Decimals;
                    break;
                case TransType.TCTransmitter:
                    this.Init(false);
                    this.InputChannel = Temperature.MChannelDic[FunctionType.ElectricMUT_STemperature];
                    // Same pattern as RTD, using the TC measure channel. The CJC type index is the
                    // CJCType value, and the fixed CJC value is shown in the input unit, rounded
                    // to 2 places.
                    if (inputUnit == null)
                    {
                        this.inputUnit = this.InputChannel.Unit;
                        this.tcConfig = new TCConfig(this.InputChannel.CurrentConfig as TCConfig);
                    }
                    this.tcConfig.TUnit = (this.InputChannel.CurrentConfig as TCConfig).TUnit;
                    this.tcConfig.DecimalsForSensor = (this.InputChannel.CurrentConfig as TCConfig).DecimalsForSensor;

                    this.liSensor.TailText = tcConfig.Sensor.Name;
                    this.liCJCtype.SelectedIndex = (int)this.tcConfig.CjcType;
                    this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.inputUnit), 2).ToString();
                    break;
                // Signal converter: the channel names go to their rows. For a temperature source,
                // the TC or RTD rows are synced from the source channel's current config, with the
                // fixed CJC value shown in the output unit.
                case TransType.other:
                    this.Init(false);
                    this.liInputProject.TailText = this.InputChannel.Name;
                    this.liOutputProject.TailText = this.OutputChannel.Name;
                    if (OutputChannel.FunctionType == FunctionType.ElectricSUT_STemperature)
                    {
                        this.tcConfig.TUnit = (this.OutputChannel.CurrentConfig as TCConfig).TUnit;
                        this.tcConfig.DecimalsForSensor = (this.OutputChannel.CurrentConfig as TCConfig).DecimalsForSensor;

                        this.liSensor.TailText = tcConfig.Sensor.Name;
                        this.liCJCtype.SelectedIndex = (int)this.tcConfig.CjcType;
                        this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.outputUnit), 2).ToString();
                    }
                    else if (OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD)
                    {
                        this.rtdConfig.TUnit = (this.OutputChannel.CurrentConfig as RTDConfig).TUnit;
                        this.rtdConfig.DecimalsForSensor = (this.OutputChannel.CurrentConfig as RTDConfig).DecimalsForSensor;

                        this.liSensor.TailText = rtdConfig.Sensor.Name;
                        this.liWire.SelectedIndex = (int)this.rtdConfig.Wire - 2;
                        if (!rtdConfig.Sensor.IsTemperatureConvertible)
                        {
                            this.lbRangeOptions.SelectedIndex = this.rtdConfig.Sensor == RTD.RTD_R400 ? 0 : 1;
                        }
                    }
                    break;
            }
            // Without a saved config, the input range comes from the channel rounded to its
            // decimals, or 0..25 when the channel is offline.
            if (!valid)
            {
                //重置上下限
                this.inLrv = InputChannel.IsOnline ? Math.Round(InputChannel.LRV, InputChannel.Decimals) : 0;
                this.inUrv = InputChannel.IsOnline ? Math.Round(InputChannel.URV, InputChannel.Decimals) : 25;
            }
            // Both tail texts use the raw values here, while liInputRange_Tapped formats them with
            // the display decimals.
            this.liInputRange.TailText = string.Format("({0} ~ {1}){2}{3}", this.inLrv, this.inUrv, this.inputUnit.Name, (int)this.transmitterType == 0 ? pConfig.PType == PressureType.Absolute ? ".a" : "" : "");
            this.liOutputRange.TailText = string.Format("({0} ~ {1}){2}", this.outLrv, this.outUrv, this.outputUnit.Name);
            // A type change drops any scale set on the form. The constructor reads the saved scale
            // only after this handler has run.
            ScaleConfig = null;
            scaleRange = null;
            lbScale.TailText = ScaleConfig == null ? StringsManager.GetString("Off") : StringsManager.GetString(ScaleConfig.ScaleEnable ? "On" : "Off");
            this.ReLayout();
        }

        /// <summary>
        /// Inputs the range unit handle.
        /// </summary>
        /// <param name="rangeBox">The range box.</param>
        /// <param name="btnUnit">The BTN unit.</param>
        /// <param name="unit">The unit.</param>
        private void InputRangeUnitHandle(NewNumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            // Unit callback for the input range box. For non-converter types it offers the
            // pressure channel's own units only while that channel is online, or C, K and F for a
            // sensor that converts to temperature; otherwise nothing opens. Each accepted choice
            // is written to inputUnit and back into the box.
            if (transmitterType != TransType.other)
            {
                // The input counts as pressure when its function type is configurable or
                // differential pressure, or when it is any PressureChannel while the differential
                // module is enabled.
                if (InputChannel.FunctionType == FunctionType.PressureConfigurable ||
                    InputChannel.FunctionType == FunctionType.PressureDP ||
                    (DifferentialPressureModuleConfig.Enable && InputChannel is PressureChannel))
                {
                    if (InputChannel.IsOnline)
                    {
                        // Also passes the custom unit count and the channel's pressure range to
                        // the selection form.
                        using (SelectionsBoxForm form = new SelectionsBoxForm(InputChannel.UnitOptions, inputUnit, CustomUnitEditForm.CUSTOM_COUNT, true, (InputChannel as PressureChannel).PRange))
                        {
                            form.Title = StringsManager.GetString("UnitSelect");
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                this.inputUnit = form.unit;
                                rangeBox.Unit = form.unit;
                            }
                        }
                    }
                }
                else if ((InputChannel.FunctionType == FunctionType.ElectricMUT_RTD ? rtdConfig.Sensor.IsTemperatureConvertible : tcConfig.Sensor.IsTemperatureConvertible))
                {
                    // The RTD config is checked for the RTD measure channel and the TC config
                    // otherwise.
                    using (SelectionsBoxForm form = new SelectionsBoxForm(_UnitOptions, unit))
                    {
                        form.Title = StringsManager.GetString("UnitSelect");
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            this.inputUnit = form.unit;
                            rangeBox.Unit = form.unit;
                        }
                    }
                }
            }
            else
            {

                // For the signal converter the choice comes from otherInputUnit; the measure
                // channel is switched only after the range box is accepted.
                using (SelectionsBoxForm form = new SelectionsBoxForm(this.otherInputUnit, unit))
                {
                    form.Title = StringsManager.GetString("UnitSelect");
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        this.inputUnit = form.unit;
                        rangeBox.Unit = form.unit;
                    }
                }
            }

        }

        /// <summary>
        /// Outputs the channel unit handle.
        /// </summary>
        /// <param name="rangeBox">The range box.</param>
        /// <param name="btnUnit">The BTN unit.</param>
        /// <param name="unit">The unit.</param>
        private void OutputChannelUnitHandle(NewNumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            // Unit callback for the output range box. For the three sensor types the choice comes
            // from genericUnit, is read back by name and immediately retargets OutputChannel. For
            // the converter it comes from otherOuputUnit, and the channel is chosen after the box
            // closes. Both paths drop the scale, because it was built for the old output range.
            if (transmitterType != TransType.other)
            {
                using (SelectionsBoxForm form = new SelectionsBoxForm(genericUnit, null))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        this.outputUnit = Units.GetUnitByName(form.Selected);
                        SelectOutputChannelOfUnit(this.outputUnit);
                        rangeBox.Unit = this.outputUnit;
                        ScaleConfig = null;
                        scaleRange = null;
                        lbScale.TailText = ScaleConfig == null ? StringsManager.GetString("Off") : StringsManager.GetString(ScaleConfig.ScaleEnable ? "On" : "Off");

                    }
                }
            }
            else
            {
                using (SelectionsBoxForm form = new SelectionsBoxForm(this.otherOuputUnit, unit))
                {
                    form.Title = StringsManager.GetString("UnitSelect");

                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        this.outputUnit = form.unit;
                        rangeBox.Unit = form.unit;
                        ScaleConfig = null;
                        scaleRange = null;
                        lbScale.TailText = ScaleConfig == null ? StringsManager.GetString("Off") : StringsManager.GetString(ScaleConfig.ScaleEnable ? "On" : "Off");

                    }
                }
            }
        }

        /// <summary>
        /// Handles the Tapped event of the RightButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RightButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // For the pressure type, Run stops with a message while its module is offline
                // instead of opening the transmitter view.
                if (this.transmitterType == TransType.pressureTransmitter)
                {
                    if (!this.InputChannel.IsOnline)
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_NoModuleError"), StringsManager.GetString("SimulateTransmitter"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                }
                
                // Both ranges are built before any channel is loaded, from the chosen channels'
                // decimals and the form's bounds and units.
                TRange inputrange = new TRange(this.InputChannel.Decimals, inLrv, inUrv, inputUnit);
                TRange outputrange = new TRange(this.OutputChannel.Decimals, outLrv, outUrv, outputUnit);
                // SetConfig decides which sensor config goes to the input channel and which to the
                // output channel before they are loaded.
                this.SetConfig();
                // Input first, then output. Either failure plays the error sound and stops before
                // anything is saved.
                if (!ChannelManager.Entity.LoadChannel(this.InputChannel.FunctionType, inputConfig))
                {
                    Sound.Error();
                    return;
                }
                if (!ChannelManager.Entity.LoadChannel(OutputChannel.FunctionType, outPutConfig))
                {
                    Sound.Error();
                    return;
                }


                // Pressure channels get the config set again on the loaded channel. Slot 0 of
                // CurrentChannels is used for the input and slot 1 for the output.
                if (this.InputChannel is PressureChannel)
                {
                    ChannelManager.Entity.CurrentChannels[0].SetConfig(inputConfig);
                }
                // Units are applied only to channels that have unit options.
                if (this.InputChannel.UnitOptions != null)
                    ChannelManager.Entity.CurrentChannels[0].SetUnit(inputUnit);
                if (OutputChannel.UnitOptions != null)
                    ChannelManager.Entity.CurrentChannels[1].SetUnit(this.outputUnit);
                // The scale is given to the output channel and saved only when one exists and the
                // channel supports scaling.
                if ((object)ScaleConfig != null && (OutputChannel.ScaleSupport))
                {
                    OutputChannel.ChannelSettings.ScaleConfig = new ScaleConfig(ScaleConfig);
                    AnologTransmitterConfig.SaveScaleConfig(ScaleConfig);
                }
                // Saves the whole setup, so the next TransmitterTypeChangeHander call for this
                // type can restore it.
                AnologTransmitterConfig.SaveConfig(new AnologTransmitterConfig(transmitterType, inputConfig, outPutConfig, inLrv, inUrv, inputUnit, outLrv, outUrv, outputUnit, xferFucType));
                // The scale range is passed only when it was set through lbScale_Tapped and the
                // scale is enabled; otherwise null is passed.
                using (TransmitterForm form = new TransmitterForm(xferFucType, inputrange, outputrange, (scaleRange != null && ScaleConfig != null && ScaleConfig.ScaleEnable) ? scaleRange : null))
                {
                    // The title bar's right button is disabled while the transmitter view is open.
                    // After the view closes, the over-range alarm on channel slot 0 is turned off.
                    this.titleBar.RightButton.Enabled = false;
                    form.ShowDialog();
                    ChannelManager.Entity.CurrentChannels[0].OverRangeAlarmEnabled = false;
                    this.titleBar.RightButton.Enabled = true;
                }
            }
            catch (Exception e1)
            {
                // Any failure during Run is logged with its stack trace, not shown.
                LogHelper.WriteInfo(typeof(int), "---IIII---" + e1.Message + e1.StackTrace);
            }
        }

        /// <summary>
        /// Sets the config.
        /// </summary>
        private void SetConfig()
        {
            // The sensor types put their config on the input side and have no output config. The
            // converter has no input config; it gives the TC or RTD config to a temperature source
            // and nothing to an electrical one.
            switch (this.transmitterType)
            {
                case TransType.pressureTransmitter:
                    inputConfig = pConfig;
                    outPutConfig = null;
                    break;
                case TransType.RTDTransmitter:
                    inputConfig = this.rtdConfig;
                    outPutConfig = null;
                    break;
                case TransType.TCTransmitter:
                    this.inputConfig = this.tcConfig;
                    this.outPutConfig = null;
                    break;
                case TransType.other:
                    this.inputConfig = null;
                    if (this.OutputChannel.FunctionType == FunctionType.ElectricSUT_STemperature)
                    {
                        this.outPutConfig = this.tcConfig;
                    }
                    else if (this.OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD)
                    {
                        this.outPutConfig = this.rtdConfig;
                    }
                    else
                    {
                        this.outPutConfig = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the OptionSelectChange event of the liXferfunction control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liXferfunction_OptionSelectChange(object sender, EventArgs e)
        {
            // The option order Linear, SquareRoot, Square matches XferFunType, so the index is
            // cast directly.
            this.xferFucType = (XferFunType)this.liXferfunction.SelectedIndex;
        }

        /// <summary>
        /// Handles the OptionSelectChanege event of the liDecimals control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liDecimals_OptionSelectChanege(object sender, EventArgs e)
        {
            // The options are 4, 5 and 6 digits, so index 0 gives 4.
            pConfig.Digits = liDecimals.SelectedIndex + 4;
        }

        /// <summary>
        /// Handles the OptionSelectChange event of the liWire control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liWire_OptionSelectChange(object sender, EventArgs e)
        {
            // One wire row serves two configs. For TC, and for a converter with a TC source, it
            // sets the wire count of the external CJC sensor; otherwise it sets the RTD wire
            // count. Index 0 means two wires.
            if (TransmitterType == TransType.TCTransmitter || (TransmitterType == TransType.other && OutputChannel != null && OutputChannel.FunctionType == FunctionType.ElectricSUT_STemperature))
                this.tcConfig.CjcWire = (Wires)(liWire.SelectedIndex + 2);
            else
                this.rtdConfig.Wire = (Wires)(liWire.SelectedIndex + 2);
        }

        /// <summary>
        /// Handles the OptionSelectChange event of the liCJCtype control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liCJCtype_OptionSelectChange(object sender, EventArgs e)
        {
            // The index equals the CJCType value: auto, fixed, external, adapter. Adapter forces a
            // Pt100_385 CJC sensor with two wires, which ReLayout then shows as locked.
            this.tcConfig.CjcType = (CJCType)liCJCtype.SelectedIndex;
            if (tcConfig.CjcType == CJCType.Adapter)
            {
                tcConfig.ExtCJCSensor = RTD.Pt100_385;
                tcConfig.CjcWire = Wires.Two;
            }
            // The rows are refreshed from the config. The fixed value is shown in the input unit
            // for the TC transmitter and in the output unit otherwise.
            lbCJCSensorType.TailText = this.tcConfig.ExtCJCSensor.ToString();
            this.liWire.SelectedIndex = (int)this.tcConfig.CjcWire - 2;
            liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, TransmitterType == TransType.TCTransmitter ? inputUnit : outputUnit), 2).ToString();
            ReLayout();
        }

        /// <summary>
        /// Handles the Tapped event of the liSensor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            //判断可选传感器以及设置温度转化单位
            using (SensorMgrForm form = new SensorMgrForm((InputChannel.FunctionType == FunctionType.ElectricMUT_RTD || OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD) ? this.rtdConfig.Sensor : tcConfig.Sensor, (InputChannel.FunctionType == FunctionType.ElectricMUT_RTD || OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD) ? SensorsGroup.RTD : SensorsGroup.TC, true, transmitterType == TransType.TCTransmitter))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // count encodes side and result: +3 for the converter (output side). An RTD
                    // sensor adds 2 if it converts to temperature, else 0; a TC sensor adds 2 if
                    // it converts, else 1. So 0/3 set ohm, 1/4 set mV and 2/5 set a temperature
                    // unit on the input/output side. Example: a converter with a mV TC sensor
                    // gives 3 + 1 = 4, so the output unit becomes mV.
                    int count = 0;
                    count += transmitterType == TransType.other ? 3 : 0;
                    if (InputChannel.FunctionType == FunctionType.ElectricMUT_RTD || OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD)
                    {
                        // The RTD_R100 entry is replaced by R400 or R4k according to the
                        // range-option row; an index of 0 or less gives R400.
                        rtdConfig.Sensor =form.Selected== RTD.RTD_R100? lbRangeOptions.SelectedIndex <= 0 ? RTD.RTD_R400 : RTD.RTD_R4k : form.Selected;
                        count += this.rtdConfig.Sensor.IsTemperatureConvertible ? 2 : 0;
                        this.liSensor.TailText = rtdConfig.Sensor.Name;
                    }
                    else
                    {
                        this.tcConfig.Sensor = form.Selected;
                        count += this.tcConfig.Sensor.IsTemperatureConvertible ? 2 : 1;
                        this.liSensor.TailText = tcConfig.Sensor.Name;
                    }
                    switch (count)
                    {
                        case 0:
                            this.inputUnit = ElectricUnit.ohm;
                            break;
                        case 1:
                            this.inputUnit = ElectricUnit.mV;
                            break;
                        case 2:
                            // An electrical unit is replaced by Celsius, while a temperature unit
                            // already chosen is kept. The fixed CJC value is rounded to the output
                            // channel's decimals.
                            this.inputUnit = (this.inputUnit is ElectricUnit) ? TemperatureUnit.C : this.inputUnit;
                            this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.inputUnit), OutputChannel.Decimals).ToString();
                            break;
                        case 3:
                            this.outputUnit = ElectricUnit.ohm;
                            break;
                        case 4:
                            this.outputUnit = ElectricUnit.mV;
                            break;
                        case 5:
                            this.outputUnit = (this.outputUnit is ElectricUnit) ? TemperatureUnit.C : this.outputUnit;
                            this.liCJCValue.TailText = Math.Round(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.outputUnit), OutputChannel.Decimals).ToString();
                            break;
                    }
                    // The range texts are rebuilt with the new units; the bounds stay as they
                    // were.
                    this.liInputRange.TailText = string.Format("({0} ~ {1}){2}", this.inLrv, this.inUrv, this.inputUnit.Name);
                    this.liOutputRange.TailText = string.Format("({0} ~ {1}){2}", this.outLrv, this.outUrv, this.outputUnit.Name);
                    ReLayout();
                }
            }
        }

        /// <summary>
        /// Handles the OnOptionsSelectedChanged event of the lbRangeOptions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RangeOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 is 400 Ω and 1 is 4000 Ω; the sensor name row follows the choice.
            this.rtdConfig.Sensor = lbRangeOptions.SelectedIndex > 0 ? RTD.RTD_R4k : RTD.RTD_R400;
            this.liSensor.TailText = rtdConfig.Sensor.Name;
        }

        /// <summary>
        /// Selects the output channel of unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        private void SelectOutputChannelOfUnit(Unit unit)
        {
            // Maps an output unit to a source channel: mA to ElectricSM; V to ElectricSRV on an
            // ES2, else ElectricSN; mV to ElectricSUN; Hz to ElectricSR. Other units leave
            // OutputChannel unchanged. The mA and Hz tests read the argument and the V and mV
            // tests read outputUnit; every caller passes this.outputUnit.
            if (unit == ElectricUnit.mA)
                this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSM];
            else if (outputUnit == ElectricUnit.V)
                this.OutputChannel = ElectricityS.Entity.isES2 ? ElectricityS.ChannelDic[FunctionType.ElectricSRV] : ElectricityS.ChannelDic[FunctionType.ElectricSN];
            else if (outputUnit == ElectricUnit.mV)
                this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSUN];
            else if (unit == ElectricUnit.Hz)
                this.OutputChannel = ElectricityS.ChannelDic[FunctionType.ElectricSR];
        }

        /// <summary>
        /// Handles the Tapped event of the liInputProject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liInputProject_Tapped(object sender, EventArgs e)
        {
            // List 0 is the list this form uses for input channels; the selection form is given
            // the same mode number.
            List<BaseChannel> channels = VALBERA.UI.Base.ChannelManager.Entity.GetChannelList(0);
            using (ChannelSelectionForm form = new ChannelSelectionForm(channels))
            {
                form.ModeNo = 0;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.InputChannel = form.Selected;
                    // The unit comes from the channel's range, but the bounds stay as they were.
                    this.inputUnit = InputChannel.Range.Unit;
                    this.liInputProject.TailText = InputChannel.Name;
                    this.liInputRange.TailText = string.Format("({0} ~ {1}){2}", this.inLrv, this.inUrv, this.inputUnit.Name);

                }
            }
        }

        /// <summary>
        /// Handles the Tapped event of the liOutputProject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liOutputProject_Tapped(object sender, EventArgs e)
        {
            List<BaseChannel> channels = VALBERA.UI.Base.ChannelManager.Entity.GetChannelList(1);
            //只选择温度/电阻类通道
            List<BaseChannel> channeltemp = new List<BaseChannel>();
            // Only TemperatureSChannel sources from list 1 are offered.
            foreach (BaseChannel c in channels)
            {
                if (c is TemperatureSChannel)
                {
                    channeltemp.Add(c);
                }
            }
            using (ChannelSelectionForm form = new ChannelSelectionForm(channeltemp))
            {
                form.ModeNo = 1;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.OutputChannel = form.Selected;
                    // An RTD source copies its RTD config and sensor name. Any other temperature
                    // source is treated as TC, taking its unit, config, sensor, CJC type and fixed
                    // value.
                    if (this.OutputChannel is TemperatureSChannel)//输出板块是温度/电阻
                    {
                        if (this.OutputChannel.FunctionType == FunctionType.ElectricSUT_RTD)
                        {
                            this.rtdConfig = new RTDConfig(this.OutputChannel.CurrentConfig as RTDConfig);
                            this.liSensor.TailText = this.rtdConfig.Sensor.Name;
                        }
                        else
                        {
                            this.outputUnit = this.OutputChannel.Unit;
                            this.tcConfig = new TCConfig(this.OutputChannel.CurrentConfig as TCConfig);
                            this.liSensor.TailText = tcConfig.Sensor.Name;
                            this.liCJCtype.SelectedIndex = (int)this.tcConfig.CjcType;
                            if (this.tcConfig.Sensor.IsTemperatureConvertible)
                            {
                                liCJCValue.TailText = TextConverter.Format(Unit.Convert(this.tcConfig.FixedCJCValue_Celsius, TemperatureUnit.C, this.outputUnit), 2);
                            }
                        }
                    }
                    // A new output channel invalidates the scale. outputUnit is set from the
                    // channel in both branches.
                    ScaleConfig = null;
                    scaleRange = null;
                    lbScale.TailText = ScaleConfig == null ? StringsManager.GetString("Off") : StringsManager.GetString(ScaleConfig.ScaleEnable ? "On" : "Off");
                    this.outputUnit = OutputChannel.Unit;
                    this.liOutputProject.TailText = OutputChannel.Name;
                    this.liOutputRange.TailText = string.Format("({0} ~ {1}){2}", this.outLrv, this.outUrv, this.outputUnit);
                    ReLayout();
                }
            }

        }

        /// <summary>
        /// Adds the pressure channel name.
        /// </summary>
        private void AddPressureChannelName()
        {
            // Rebuilds two parallel lists, names and channels, in the same order: ExtA and ExtB
            // when online, then the differential module when enabled. The selector's index points
            // into extChannel, so both lists must stay in step.
            extPName.Clear();
            extChannel.Clear();
            if (Entity.ExtPA.IsOnline)
            {
                extPName.Add(StringsManager.GetString("DataLogger_ExtA"));
                extChannel.Add(Entity.ExtPA);
            }
            if (Entity.ExtPB.IsOnline)
            {
                extPName.Add(StringsManager.GetString("DataLogger_ExtB"));
                extChannel.Add(Entity.ExtPB);
            }
            if (DifferentialPressureModuleConfig.Enable)
            {
                extPName.Add(StringsManager.GetString("DataLogger_ExtDiff"));
                extChannel.Add(Entity.ExtDiff);
            }

            // The first entry is selected after every rebuild.
            this.liSelectPressureModule.OptionsTexts = extPName.ToArray();
            this.liSelectPressureModule.SelectedIndex = 0;
        }

        /// <summary>
        /// Handles the OnselectChange event of the liSelectPressureModule control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void liSelectPressureModule_OnselectChange(object sender, EventArgs e)
        {
            // Index into the channel list built by AddPressureChannelName.
            this.InputChannel = extChannel[liSelectPressureModule.SelectedIndex];
        }

        /// <summary>
        /// Handles the OnOptionsSelectedChanged event of the PressureTypeItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PressureTypeItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 is gauge and any other index absolute. The input text is redrawn with .a for
            // absolute.
            if (this.lbPType.SelectedIndex == 0)
            {
                this.pConfig.PType = PressureType.Gauge;
            }
            else
                this.pConfig.PType = PressureType.Absolute;
            this.liInputRange.TailText = string.Format("({0} ~ {1}){2}{3}", TextConverter.Format(inLrv, this._LRVInputDisplayDecimals, false), TextConverter.Format(inUrv, this._URVInputDisplayDecimals, false), this.inputUnit.Name, pConfig.PType == PressureType.Absolute ? ".a" : "");
        }

        /// <summary>
        /// Updates the input desimals.
        /// </summary>
        private void UpdateInputDesimals()
        {
            // Display decimals are a significant-digit budget minus Integerbits of each bound,
            // never below 0. If Integerbits returns 3 for a bound and f is 5, that bound shows 2
            // decimals; a result of 5 or more gives 0.
            int u = TextConverter.Integerbits(inLrv);
            int i = TextConverter.Integerbits(inUrv);
            // The budget is pConfig.Digits for the pressure type (enum value 0) and 7 for the
            // others.
            int f = (int)transmitterType == 0 ? pConfig.Digits : 7;
            this._LRVInputDisplayDecimals = u < f ? f - u : 0;
            this._URVInputDisplayDecimals = i < f ? f - i : 0;
        }

        /// <summary>
        /// Updates the out put desimals.
        /// </summary>
        private void UpdateOutPutDesimals()
        {
            // Same budget rule for the output bounds.
            int u = TextConverter.Integerbits(outLrv);
            int i = TextConverter.Integerbits(outUrv);
            int f = (int)transmitterType == 0 ? pConfig.Digits : 7;
            this._LRVOutPutDisplayDecimals = u < f ? f - u : 0;
            this._URVOutPutDisplayDecimals = i < f ? f - i : 0;
        }

        /// <summary>
        /// Handles the Tapped event of the CJCSensorType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CJCSensorType_Tapped(object sender, EventArgs e)
        {
            // Picks the external CJC sensor from the RTD group; only ExtCJCSensor and its row
            // change.
            using (SensorMgrForm form = new SensorMgrForm(this.tcConfig.ExtCJCSensor, SensorsGroup.RTD,false,false))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.tcConfig.ExtCJCSensor = form.Selected;
                    lbCJCSensorType.TailText = this.tcConfig.ExtCJCSensor.ToString();
                }
            }
        }

        /// <summary>
        /// Handles the Tapped event of the lbScale control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lbScale_Tapped(object sender, EventArgs e)
        {
            // The scale's input side is the output range at 7 digits. A first scale starts
            // disabled and linear, mapping that range to 0..100 in a text unit named UNIT. An
            // existing scale has its input side refreshed to the current output range and unit.
            TRange outputrange = new TRange(7, outLrv, outUrv, outputUnit);
            if (ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, outputrange, new TRange(7, 0, 100, new TextualUnit("UNIT")));

            }
            else
            {
                ScaleConfig.InputLrv = outLrv;
                ScaleConfig.InputUrv = outUrv;
                ScaleConfig.InputUnitID = outputUnit.Id;
            }
            if (ScaleConfig != null && outputrange != null)
            {
                using (ScaleSettingForm form = new ScaleSettingForm(ScaleConfig, outputrange))
                {
                    // The input range is fixed in the dialog. On OK the config is taken, and
                    // scaleRange is built from its output digits, bounds and unit for
                    // TransmitterForm.
                    form.SetInputRangeFix();
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        ScaleConfig = form.Config;
                        scaleRange = new TRange(form.Config.OutputDigits, form.Config.OutputLrv, form.Config.OutputUrv, Units.GetUnitById(form.Config.OutputUnitID));
                        lbScale.TailText = StringsManager.GetString(ScaleConfig.ScaleEnable ? "On" : "Off");
                    }
                }
            }
        }

        /// <summary>
        /// 配置窗口关闭系数恢复正常
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // On closing, the output channel is left with scaling off. A form scale is copied with
            // ScaleEnable cleared, which also clears it on the form's own object; with no scale, a
            // default ScaleConfig is set.
            base.OnClosing(e);
            if (ScaleConfig != null)
            {
                ScaleConfig.ScaleEnable = false;

                OutputChannel.ChannelSettings.ScaleConfig = new ScaleConfig(ScaleConfig);
            }
            else
            {
                OutputChannel.ChannelSettings.ScaleConfig = new ScaleConfig();

            }
        }
        #endregion
        #region StaticInit
        /// <summary>
        /// C, K and F, offered for the input unit when the sensor converts to temperature.
        /// </summary>
        static ConfigForm()
        {
            _UnitOptions = new Dictionary<Unit, bool>()
            {
                {TemperatureUnit.C, true},
                {TemperatureUnit.K,true},
                {TemperatureUnit.F,true}
            };
        }
        #endregion
        #endregion

        #region Nested type: TransType
        /// <summary>
        /// TransmitterTypes
        /// </summary>
        public enum TransType
        {
            /// <summary>
            /// The pressure transmitter
            /// </summary>
            pressureTransmitter,
            /// <summary>
            /// The RTD transmitter
            /// </summary>
            RTDTransmitter,
            /// <summary>
            /// The TC transmitter
            /// </summary>
            TCTransmitter,
            /// <summary>
            /// The other
            /// </summary>
            other,
        }
        #endregion

    }
}
