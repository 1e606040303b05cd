/*
 * A settings screen for a thermocouple channel that works on its own TCConfig instance, built from
 * the one passed in. It shows or hides rows based on whether the sensor converts to temperature
 * and on the cold-junction compensation (CJC) mode. Each user edit is written straight back into
 * Config. TCInit drives the layout, calling ConfigInit to load the unit, CJC mode and resolution,
 * then CanCJCValueShow to pick the visible CJC rows. The fixed CJC value is always stored in
 * Celsius and only converted to the chosen unit for display, while FixedValueLimit holds the entry
 * bounds in the current unit.
 */
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.IO.Log;
using SelreFen.OS;
using VALBERA.Resources;

namespace VALBERA.UI.Base
{
    public class TCSettingForm : ucForm
    {
        /// <summary>
        /// Passed through to SensorMgrForm when the main sensor is picked.
        /// </summary>
        private bool isMeasure = false;
        public TCSettingForm(TCConfig config, bool isMeasure)
        {
            try
            {
                InitializeComponent();
                this.SuspendLayout();
                this.isMeasure = isMeasure;
                SensorTypes = TC.InnerTCs.Select(i => i.Name).ToList();
                // All edits below go to this new instance built by TCConfig's constructor, not to
                // the object the caller passed.
                Config = new TCConfig(config);
                ///定义温度单位的边界值
                FixedValueLimit = new Dictionary<string, double>()
                {
                    {"HighLimit",0},
                    {"LowLimit",0}
                };
                // The wires list shows "2","3","4", so the enum's integer value minus 2 gives the
                // row; for example, value 3 selects row 1, the "3" option.
                // lbCjcWires_OnOptionsSelectedChanged adds the 2 back.
                lbCjcWires.SelectedIndex = ((int)Config.CjcWire) - 2;
                lbCJCSensorType.TailText = Config.ExtCJCSensor.ToString();
                TCInit();
             
                this.ResumeLayout(false);
            }
            catch (Exception ex)
            {
                // Construction errors are only logged; the form still opens, possibly half set up,
                // and the ResumeLayout call above is skipped.
                LogHelper.WriteInfo(typeof(int), "TCSettingForm:" + ex.Message + ex.StackTrace);
            }
        }

        List<string> SensorTypes;
        private MainMenu mainMenu1;
        private ucTitleBar ucTitleBar;
        ucListItem lbSensorType;
        ucListComboItem lbCJCOptions;

        /// <summary>
        /// Holds the bounds for the fixed CJC entry in the current unit. The three sets used are
        /// the same range in each unit: -80..300 °C equals -112..572 °F and 193.15..573.15 K.
        /// </summary>
        private Dictionary<string, double> FixedValueLimit { get; set; }
        public TCConfig Config { get; set; }

        ucListItem lbCJCValue;
        ucListComboItem lbResolution;
        ucListComboItem lbTemperatureUnitOptions;

        ucListItem lbCJCSensorType;
        ucListComboItem lbCjcWires;
        /// <summary>
        /// 类型转换
        /// </summary>
        public Unit SourceUnit { set; get; }

        /// <summary>
        /// TC 初始化
        /// </summary>
        void TCInit()
        {
            lbSensorType.TailText = Config.Sensor.ToString();
            // For non-temperature sensors, ConfigInit is not run, so FixedValueLimit stays at 0/0
            // and SourceUnit is not set by this form.
            if (!Config.Sensor.IsTemperatureConvertible)
            {
                ///V,mV
                lbCJCOptions.Visible = false;
                lbCJCValue.Visible = false;
                lbResolution.Visible = false;
                lbTemperatureUnitOptions.Visible = false;
                lbCJCValue.Visible = false;
                lbCJCSensorType.Visible = false;
                lbCjcWires.Visible = false;
            }
            else
            {
                // The external sensor and wires rows are not shown here; CanCJCValueShow decides
                // those.
                lbCJCOptions.Visible = true;
                lbCJCValue.Visible = true;
                lbResolution.Visible = true;
                lbTemperatureUnitOptions.Visible = true;
                // ConfigInit must run first because it sets SourceUnit, which the conversion in
                // CanCJCValueShow uses, and it may force CjcType to Fixed before that method reads
                // it.
                ConfigInit();
                CanCJCValueShow();
            }
        }
        /// <summary>
        /// 类型,更改传感器类型，重新刷新界面
        /// </summary>
        void SensorType_Tapped(object sender, EventArgs e)
        {
            // The picker is limited to the TC group. A new sensor can change whether it converts
            // to temperature, so the whole layout is rebuilt afterwards.
            using (SensorMgrForm form = new SensorMgrForm(
                Config.Sensor,
                SensorsGroup.TC,
                true,
                isMeasure))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Config.Sensor = form.Selected;
                    TCInit();
                }
            }
        }
        /// <summary>
        ///  CJC拖拽事件
        /// </summary>
        void CJCOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            ///转换项
            Config.CjcType = (CJCType)lbCJCOptions.SelectedIndex;
            ///可以使用CJC来对输出的温度值进行校准，所以设定一个CJC室温值的输入区域。
            CanCJCValueShow();
        }

        /// <summary>
        /// 当相应项不同时的处理
        /// </summary>
        private void CanCJCValueShow()
        {
            // Every CJC sub-row and its styling is reset first; Auto mode matches no branch below,
            // so it ends with all of them hidden.
            lbCJCValue.Visible = false;
            lbCJCSensorType.Visible = false;
            lbCjcWires.Visible = false;
            lbCJCSensorType.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Item;
            lbCjcWires.Enabled = true;
            lbCjcWires.TailImageVisible = true;
            if (Config.CjcType == CJCType.Fixed)
            {
                ///输入框
                lbCJCValue.Visible = true;
                var value = Unit.Convert(Config.FixedCJCValue_Celsius, SourceUnit, Config.TUnit);
                // If the conversion yields NaN, the stored value is reset to 0 and converted again
                // for display. For example, 25 °C shown in °F with 0 decimals gives 77 followed by
                // the unit name.
                if (double.IsNaN(value))
                {
                    Config.FixedCJCValue_Celsius = 0;
                }
                lbCJCValue.TailText = Math
                    .Round(
                        Unit.Convert(Config.FixedCJCValue_Celsius, SourceUnit, Config.TUnit),Config.DecimalsForSensor)
                        .ToString()
                    + " "
                    + Config.TUnit.Name;
            }
            else if (Config.CjcType == CJCType.External)
            {
                /// 外部外部热电阻，高精准控制设备，（需要外部接入外部V板，而外部V板具有内部补偿功能，V板使用热电阻作为外部温度补偿传感器，把补偿的温度值直接反馈到温度变送器，在变送器内部直接进行补偿。
                lbCJCValue.Visible = false;
                lbCJCSensorType.Visible = true;
                lbCjcWires.Visible = true;
            }
            else if (Config.CjcType == CJCType.External_Adapter)
            {
                /// TC的热电偶
                lbCJCValue.Visible = false;
                lbCJCSensorType.Visible = true;
                lbCJCSensorType.ItemStyle = 0;
                // Adapter mode overwrites the user's earlier external choices in Config. It forces
                // two wires (row 0) and the Pt100_385 sensor, and it locks the wires row.
                Config.CjcWire = Wires.Two;
                lbCjcWires.Enabled = false;
                lbCjcWires.TailImageVisible = false;
                lbCjcWires.Visible = true;
                lbCjcWires.SelectedIndex = 0;
                Config.ExtCJCSensor = RTD.Pt100_385;
                lbCJCSensorType.TailText = Config.ExtCJCSensor.ToString();
            }
        }
        /// <summary>
        /// 配置
        /// </summary>
        void ConfigInit()
        {

            // This matches the Celsius storage of FixedCJCValue_Celsius; every display conversion
            // goes from this unit to Config.TUnit.
            SourceUnit = TemperatureUnit.C;
            // A unit other than C, F or K leaves both the selection and the limits unchanged.
            if (TemperatureUnit.C == Config.TUnit)
            {///加载温度单位内容
                lbTemperatureUnitOptions.SelectedIndex = 0;
                FixedValueLimit["HighLimit"] = 300;
                FixedValueLimit["LowLimit"] = -80;
            }
            else if (TemperatureUnit.F == Config.TUnit)
            {
                lbTemperatureUnitOptions.SelectedIndex = 1;
                FixedValueLimit["HighLimit"] = 572;
                FixedValueLimit["LowLimit"] = -112;
            }
            else if (TemperatureUnit.K == Config.TUnit)
            {
                lbTemperatureUnitOptions.SelectedIndex = 2;
                FixedValueLimit["HighLimit"] = 573.15;
                FixedValueLimit["LowLimit"] = 193.15;
            }
            ///将拖拽到的项赋值到cjc的内容中，默认是选中自动
            lbCJCOptions.SelectedIndex = (int)Config.CjcType;
            //10μV和1mV的传感器类型
            if (Config.Sensor == TC._10uVPerDegree || Config.Sensor == TC._1mVPerDegree)
            {
                lbCJCOptions.SelectedIndex = 1;   ///这个数值要与values保持一致
                Config.CjcType = CJCType.Fixed;
                lbCJCOptions.Enabled = false;
                lbCJCOptions.TailImageVisible = false;
                if (Config.FixedCJCValue_Celsius > 15)
                {
                    Config.FixedCJCValue_Celsius = 0;
                }
            }
            else
            {
                lbCJCOptions.Enabled = true;
                lbCJCOptions.TailImageVisible = true;
            }
            // The resolution options are "0","0.1","0.01","0.001", so the row index equals the
            // number of decimals.
            lbResolution.SelectedIndex = Config.DecimalsForSensor;
        }

        /// <summary>
        /// 温度单位的变化
        /// </summary>
        void TemperatureUnitOptionsItem_Tapped(object sender, EventArgs e)
        {
            // While either service flag is set, the handler returns without changing Config.TUnit,
            // the limits or the displayed CJC text.
            if (FieldbusService.CalibratorMenuFlag || HartService.HartEntrySensorTirmFlag)
                return;
            switch (lbTemperatureUnitOptions.SelectedIndex)
            {
                case 2:
                    Config.TUnit = TemperatureUnit.K;
                    FixedValueLimit["HighLimit"] = 573.15;
                    FixedValueLimit["LowLimit"] = 193.15;
                    break;
                case 1:
                    Config.TUnit = TemperatureUnit.F;
                    FixedValueLimit["HighLimit"] = 572;
                    FixedValueLimit["LowLimit"] = -112;
                    break;
                case 0:
                    Config.TUnit = TemperatureUnit.C;
                    FixedValueLimit["HighLimit"] = 300;
                    FixedValueLimit["LowLimit"] = -80;
                    break;
                default:
                    break;
            }
            //将温度单位的变化应用到cjc当中。
            lbCJCValue.TailText = Math
                .Round(Unit.Convert(Config.FixedCJCValue_Celsius, SourceUnit, Config.TUnit)
                , Config.DecimalsForSensor)
                .ToString()
                + " "
                + Config.TUnit.Name;
        }
        /// <summary>
        ///  设置cjc的拖拽事件内容
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CJCValueItem_Tapped(object sender, EventArgs e)
        {
            // These limits are in the current display unit, matching what the numeric box shows.
            double lowlimit = FixedValueLimit["LowLimit"];
            double highlimit = FixedValueLimit["HighLimit"];

            // For the 1 mV-per-degree sensor, the bounds become -15..80 °C converted into
            // Config.TUnit, replacing the per-unit limits.
            if (Config.Sensor == TC._1mVPerDegree)
            {
                lowlimit = Units.Convert(-15, TemperatureUnit.C, Config.TUnit);
                highlimit = Units.Convert(80, TemperatureUnit.C, Config.TUnit);
            }

            using (NewNumericBox form = new NewNumericBox(
                lowlimit,
                highlimit,
                Config.DecimalsForSensor,
                Config.TUnit.Name))
            {
                form.Title = StringsManager.GetString("Sensor_CJC_Fixed_Value");
                // The current value is parsed back from the displayed text, taking the part before
                // the first space. This depends on every writer keeping the "value unit" format.
                form.Value = Convert.ToDouble(lbCJCValue.TailText.Split(' ')[0]);
                form.ShowDialog();
                if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    lbCJCValue.TailText = TextConverter.Format(form.Value, Config.DecimalsForSensor)
                            + " "
                            + Config.TUnit.Name;
                    // The entered value is converted back to Celsius and rounded to the same
                    // decimals. For example, 77 °F at 0 decimals stores 25.
                    Config.FixedCJCValue_Celsius = Math.Round(
                            Unit.Convert(form.Value,
                            Config.TUnit,
                            SourceUnit)
                            , Config.DecimalsForSensor);
                }
            }

        }
        /// <summary>
        /// 精度切换
        /// </summary>
        void Resolution_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Only the display rounding changes here; the stored Celsius value keeps its own
            // precision.
            Config.DecimalsForSensor = lbResolution.SelectedIndex;
            //更新温度，将温度数据应用到CJC当中，进行修改。
            lbCJCValue.TailText = Math
                .Round(Unit.Convert(Config.FixedCJCValue_Celsius, SourceUnit, Config.TUnit), Config.DecimalsForSensor)
                .ToString()
                + " "
                + Config.TUnit.Name;
        }
        /// <summary>
        /// 显示外部传感器类型界面
        /// </summary>
        void CJCSensorType_Tapped(object sender, EventArgs e)
        {
            // The external CJC sensor is chosen from the RTD group, and the last two arguments are
            // fixed to false, unlike the main sensor picker.
            using (SensorMgrForm form = new SensorMgrForm(
                  Config.ExtCJCSensor,
                  SensorsGroup.RTD,
                  false,
                  false))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Config.ExtCJCSensor = form.Selected;
                    lbCJCSensorType.TailText = Config.ExtCJCSensor.ToString();
                }
            }

        }

        private void lbCjcWires_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // This reverses the constructor's mapping: row 0, 1 or 2 gives the enum value 2, 3 or
            // 4.
            Config.CjcWire = (Wires)lbCjcWires.SelectedIndex + 2;
        }
        #region VS窗口
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose, then lets the base form
            // clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lbSensorType = new VALBERA.Windows.Forms.ucListItem();
            this.lbCJCOptions = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbCJCValue = new VALBERA.Windows.Forms.ucListItem();
            this.lbResolution = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbTemperatureUnitOptions = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbCJCSensorType = new VALBERA.Windows.Forms.ucListItem();
            this.lbCjcWires = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.LocalizableTitleKeyword = "Setup";
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.Back;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ucTitleBar.TabIndex = 0;
            this.ucTitleBar.Title = "TC_Settings";
            // 
            // lbSensorType
            // 
            this.lbSensorType.LocalizableHeadTextKeyword = "Sensor_Type";
            this.lbSensorType.Location = new System.Drawing.Point(0, 120);
            this.lbSensorType.Name = "lbSensorType";
            this.lbSensorType.Size = new System.Drawing.Size(480, 75);
            this.lbSensorType.TabIndex = 1;
            this.lbSensorType.Text = "Sensor_Type";
            this.lbSensorType.TailText = "K";
            this.lbSensorType.Tapped += new System.EventHandler(this.SensorType_Tapped);
            // 
            // lbCJCOptions
            // 
            this.lbCJCOptions.HeadText = "Sensor_CJCType";
            this.lbCJCOptions.LocalizableHeadTextKeyword = "Sensor_CJCType";
            this.lbCJCOptions.LocalizeableOptionsTextKeywords = new string[] {
        "Sensor_TCAuto",
        "Sensor_TCFixed",
        "Sensor_TCExt",
        "Sensor_TCAdapter"};
            this.lbCJCOptions.Location = new System.Drawing.Point(0, 345);
            this.lbCJCOptions.Name = "lbCJCOptions";
            this.lbCJCOptions.OptionsTexts = new string[] {
        "Sensor_TCAuto",
        "Sensor_TCFixed",
        "Sensor_TCExt",
        "Sensor_TCAdapter"};
            this.lbCJCOptions.Size = new System.Drawing.Size(480, 75);
            this.lbCJCOptions.TabIndex = 2;
            this.lbCJCOptions.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lbCJCOptions.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lbCJCOptions.HeadTextWidth = 240;
            this.lbCJCOptions.TailTextColor = System.Drawing.Color.White;
            this.lbCJCOptions.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.CJCOptionsItem_OnOptionsSelectedChanged);
            // 
            // lbCJCValue
            // 
            this.lbCJCValue.LocalizableHeadTextKeyword = "Sensor_CJC_Fixed_Value";
            this.lbCJCValue.Location = new System.Drawing.Point(0, 420);
            this.lbCJCValue.Name = "lbCJCValue";
            this.lbCJCValue.Size = new System.Drawing.Size(480, 75);
            this.lbCJCValue.TabIndex = 5;
            this.lbCJCValue.Text = "Sensor_CJC_Fixed_Value";
            this.lbCJCValue.TailText = "0";
            this.lbCJCValue.Tapped += new System.EventHandler(this.CJCValueItem_Tapped);
            // 
            // lbResolution
            // 
            this.lbResolution.Alignment = VALBERA.Windows.Forms.Alignment.Bottom;
            this.lbResolution.HeadText = "Resolution";
            this.lbResolution.LocalizableHeadTextKeyword = "Resolution";
            this.lbResolution.LocalizeableOptionsTextKeywords = null;
            this.lbResolution.Location = new System.Drawing.Point(0, 195);
            this.lbResolution.Name = "lbResolution";
            this.lbResolution.OptionsTexts = new string[] {
        "0",
        "0.1",
        "0.01",
        "0.001"};
            this.lbResolution.Size = new System.Drawing.Size(480, 75);
            this.lbResolution.TabIndex = 6;
            this.lbResolution.Text = "ucListComboItem1";
            this.lbResolution.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lbResolution.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lbResolution.HeadTextWidth = 240;
            this.lbResolution.TailTextColor = System.Drawing.Color.White;
            this.lbResolution.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.Resolution_OnOptionsSelectedChanged);
            // 
            // lbTemperatureUnitOptions
            // 
            this.lbTemperatureUnitOptions.Alignment = VALBERA.Windows.Forms.Alignment.Bottom;
            this.lbTemperatureUnitOptions.HeadText = "TemperatureUnit";
            this.lbTemperatureUnitOptions.LocalizableHeadTextKeyword = "TemperatureUnit";
            this.lbTemperatureUnitOptions.LocalizeableOptionsTextKeywords = null;
            this.lbTemperatureUnitOptions.Location = new System.Drawing.Point(0, 270);
            this.lbTemperatureUnitOptions.Name = "lbTemperatureUnitOptions";
            this.lbTemperatureUnitOptions.OptionsTexts = new string[] {
        ((string)(TemperatureUnit.C.Name)),
        ((string)(TemperatureUnit.F.Name)),
        ((string)(TemperatureUnit.K.Name))};
            this.lbTemperatureUnitOptions.Size = new System.Drawing.Size(480, 75);
            this.lbTemperatureUnitOptions.TabIndex = 7;
            this.lbTemperatureUnitOptions.Text = "ucListComboItem1";
            this.lbTemperatureUnitOptions.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lbTemperatureUnitOptions.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lbTemperatureUnitOptions.HeadTextWidth = 240;
            this.lbTemperatureUnitOptions.TailTextColor = System.Drawing.Color.White;
            this.lbTemperatureUnitOptions.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.TemperatureUnitOptionsItem_Tapped);
            // 
            // lbCJCSensorType
            // 
            this.lbCJCSensorType.LocalizableHeadTextKeyword = "Sensor_Type";
            this.lbCJCSensorType.Location = new System.Drawing.Point(0, 420);
            this.lbCJCSensorType.Name = "lbCJCSensorType";
            this.lbCJCSensorType.Size = new System.Drawing.Size(480, 75);
            this.lbCJCSensorType.TabIndex = 1;
            this.lbCJCSensorType.Text = "Sensor_Type";
            this.lbCJCSensorType.TailText = "Pt100(385)";
            this.lbCJCSensorType.Tapped += new System.EventHandler(this.CJCSensorType_Tapped);
            // 
            // lbCjcWires
            // 
            this.lbCjcWires.Alignment = VALBERA.Windows.Forms.Alignment.Bottom;
            this.lbCjcWires.HeadText = "Sensor_Wires";
            this.lbCjcWires.LocalizableHeadTextKeyword = "Sensor_Wires";
            this.lbCjcWires.LocalizeableOptionsTextKeywords = null;
            this.lbCjcWires.Location = new System.Drawing.Point(0, 495);
            this.lbCjcWires.Name = "lbCjcWires";
            this.lbCjcWires.OptionsTexts = new string[] {
        "2",
        "3",
        "4"};
            this.lbCjcWires.Size = new System.Drawing.Size(480, 75);
            this.lbCjcWires.TabIndex = 6;
            this.lbCjcWires.Text = "ucListComboItem1";
            this.lbCjcWires.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lbCjcWires.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lbCjcWires.HeadTextWidth = 240;
            this.lbCjcWires.TailTextColor = System.Drawing.Color.White;
            this.lbCjcWires.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbCjcWires_OnOptionsSelectedChanged);
            // 
            // TCSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lbCJCSensorType);
            this.Controls.Add(this.lbCjcWires);
            this.Controls.Add(this.lbTemperatureUnitOptions);
            this.Controls.Add(this.lbResolution);
            this.Controls.Add(this.lbCJCValue);
            this.Controls.Add(this.lbCJCOptions);
            this.Controls.Add(this.lbSensorType);
            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TCSettingForm";
            this.Text = "TCSetting";
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        private System.ComponentModel.IContainer components = null;

    }
}
