/*
 * A dialog that edits a separate copy of an ES pulse configuration: frequency, amplitude, wave
 * shape and counting edge. The constructor copies the incoming values, fills each row's text and
 * hooks the handlers. Tapping a numeric row opens a NewNumericBox, and on OK the rounded value is
 * written to the copy. The caller reads the copy through ESPulseConfig after the dialog closes.
 * The wave row is shown only when isES2 is true, and the edge row only while the wave is square.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.UI.Base.SettingForms
{
    /// <summary>
    /// ES脉冲设置界面
    /// </summary>
    public class ESPulseSettingForm : ucForm
    {
        #region 字段

        private ucTitleBar ucTitleBar;

        /// <summary>
        /// 幅度
        /// </summary>
        private ucListItem AmplitudeItem;
        
        /// <summary>
        /// 频率
        /// </summary>
        private ucListItem FrequencyItem;

        private ucListComboItem liWave;  //波形类型

        private ucListComboItem IsRisingEdgeOptionsItem;  //计数

        /// <summary>
        /// The decimal count for frequency text and rounding. It is set only by
        /// UpdateFrequencyDecimals and is read by the constructor and the frequency tap handler.
        /// </summary>
        private int frequencyDecimals;

        private ESPulseConfig _ESPluseConfig;  //设置项 频率 幅值 波形 计数

        private IContainer components = null;
        #endregion

        #region DisPose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //DisPose

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.AmplitudeItem = new ucListItem();
            this.FrequencyItem = new ucListItem();
            this.ucTitleBar = new ucTitleBar();
            this.liWave = new ucListComboItem();
            this.IsRisingEdgeOptionsItem = new ucListComboItem();
            
            this.SuspendLayout();
            // 
            // AmplitudeItem
            // 
            this.AmplitudeItem.LocalizableHeadTextKeyword = "Amplitude";  //幅度
            this.AmplitudeItem.Location = new Point(0, 120);
            this.AmplitudeItem.Name = "AmplitudeItem";
            this.AmplitudeItem.Size = new Size(480, 75);
            this.AmplitudeItem.TabIndex = 1;
            this.AmplitudeItem.Text = "ucListItem1";

            // 
            // liWave
            // 
            this.liWave.Location = new Point(0, 270);
            this.liWave.Size = new System.Drawing.Size(480, 75);
            this.liWave.LocalizableHeadTextKeyword = "WaveShape";  //波形选项
            this.liWave.LocalizeableOptionsTextKeywords = new string[] { "SquareWave", "Sine" };  //方波，正弦波

            this.liWave.Visible = false;  //默认不可见
            this.liWave.HeadTextAlignment = Alignment.MiddleLeft;
            this.liWave.Alignment = Alignment.MiddleRight;
            this.liWave.TailTextColor = Color.White;
            this.liWave.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liWave_OnOptionsSelectedChanged);

            // 
            // FrequencyItem
            // 
            this.FrequencyItem.LocalizableHeadTextKeyword = "Applications_PowerQuality_Frequency";  //频率
            this.FrequencyItem.Location = new Point(0, 195);
            this.FrequencyItem.Name = "FrequencyItem";
            this.FrequencyItem.Size = new Size(480, 75);
            this.FrequencyItem.TabIndex = 2;
            this.FrequencyItem.Text = "ucListItem2";

            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = TitleBarStyle.Save_Cancel;
            this.ucTitleBar.TabIndex = 0;
            //
            // IsRisingEdgeOptionsItem  计数选项
            //
            this.IsRisingEdgeOptionsItem.HeadText = "CountAlong";
            this.IsRisingEdgeOptionsItem.LocalizableHeadTextKeyword = "TriggerEdgeOut";
            this.IsRisingEdgeOptionsItem.LocalizeableOptionsTextKeywords = new string[] { "RisingEdge", "FallingEdge" };    //上升沿，下降沿
            this.IsRisingEdgeOptionsItem.Location = new System.Drawing.Point(0, 120);
            this.IsRisingEdgeOptionsItem.Name = "IsRisingEdgeOptionsItem";
            this.IsRisingEdgeOptionsItem.OptionsTexts = new string[] { "RisingEdge", "FallingEdge" };
            this.IsRisingEdgeOptionsItem.Size = new System.Drawing.Size(480, 75);
            this.IsRisingEdgeOptionsItem.TabIndex = 1;
            this.IsRisingEdgeOptionsItem.HeadTextWidth = 240;
            this.IsRisingEdgeOptionsItem.Alignment = VALBERA.Windows.Forms.Alignment.MiddleRight;
            this.IsRisingEdgeOptionsItem.TailTextColor = System.Drawing.Color.White;
            this.IsRisingEdgeOptionsItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.IsRisingEdgeOptionsItem.Text = "ucListOptionsItem1";
            this.IsRisingEdgeOptionsItem.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(IsRisingEdgeOptionsItem_OnOptionsSelectedChanged);
            // 
            // ESPulseSettingForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.FrequencyItem);
            this.Controls.Add(this.AmplitudeItem);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.IsRisingEdgeOptionsItem);
            this.Controls.Add(this.liWave);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ESPulseSettingForm";
            this.Text = "ESPluse";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the working copy, which also holds edits made before a Cancel.
        /// ChannelSettingFormsMannager reads it only after OK.
        /// </summary>
        public ESPulseConfig ESPulseConfig 
        {
            get { return _ESPluseConfig; }
        }
        #endregion //InitializeComponent

        #region Constructor
        public ESPulseSettingForm(ESPulseConfig config,bool isES2)
        {
            InitializeComponent();

            //添加多语言
            this.ucTitleBar.Title = Resources.StringsManager.GetString("Setup");  //设置

            // A new ESPulseConfig is built from the passed values, so edits never reach the
            // caller's object unless the caller applies them.
            _ESPluseConfig = new ESPulseConfig(config.FrequencyHz, config.AmplitudeV, config.Wave, config.IsRisingEdge);
            this.AmplitudeItem.TailText = TextConverter.Format(_ESPluseConfig.AmplitudeV, 3) + "V";

            //动态小数位
            UpdateFrequencyDecimals(_ESPluseConfig.FrequencyHz);
            this.FrequencyItem.TailText = TextConverter.Format(_ESPluseConfig.FrequencyHz, this.frequencyDecimals) + "Hz";

            //添加事件
            this.FrequencyItem.Tapped += new EventHandler(this.FrequencyItem_Tapped);
            this.AmplitudeItem.Tapped += new EventHandler(this.AmplitudeItem_Tapped);

            //波形
            this.liWave.Visible =isES2;
            // The enum value is used directly as the option index, so the ESWaveShape order must
            // match the option list (square wave 0, sine 1). It is set even when the row is
            // hidden.
            this.liWave.SelectedIndex = (int)config.Wave;
            //计数
            this.IsRisingEdgeOptionsItem.Location = isES2 ? new Point(0, 345) : new Point(0, 270);
            this.IsRisingEdgeOptionsItem.SelectedIndex = config.IsRisingEdge == true ? 0 : 1;
            this.IsRisingEdgeOptionsItem.Visible = config.Wave == ESWaveShape.SquareWave;
        }

        #endregion //Constructor

        #region Methods

        private void AmplitudeItem_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox numBox = new NewNumericBox(
                1d, 15d, 3, "V"))
            {
                numBox.Title = Resources.StringsManager.GetString("Amplitude");  //幅度
                numBox.Value = _ESPluseConfig.AmplitudeV;

                numBox.Title = Resources.StringsManager.GetString("Amplitude");

                if (numBox.ShowDialog() == DialogResult.OK)
                {
                    
                    // The value is rounded to 3 places before the float cast, so 2.34567 is stored
                    // as 2.346.
                    this._ESPluseConfig.AmplitudeV = (float)Math.Round(numBox.Value, 3);
                    this.AmplitudeItem.TailText = TextConverter.Format(numBox.Value, 3) + "V";
                }
            }
        }

        private void FrequencyItem_Tapped(object sender, EventArgs e)
        {
            // Decimals are computed from the stored frequency before the box opens, then again
            // from the entered value on OK. The stored rounding and the row text therefore use the
            // precision of the new value.
            UpdateFrequencyDecimals(_ESPluseConfig.FrequencyHz);

            using (NewNumericBox numBox = new NewNumericBox(
                0.01, 50000d, 7, "Hz"))
            {
                numBox.Title = Resources.StringsManager.GetString("Applications_PowerQuality_Frequency");  //频率
                numBox.Value = _ESPluseConfig.FrequencyHz;

                numBox.Title = Resources.StringsManager.GetString("Applications_PowerQuality_Frequency");

                if (numBox.ShowDialog() == DialogResult.OK)
                {
                    UpdateFrequencyDecimals(numBox.Value);
                    this._ESPluseConfig.FrequencyHz = Math.Round(numBox.Value, frequencyDecimals);
                    this.FrequencyItem.TailText = TextConverter.Format(numBox.Value, frequencyDecimals,false) + "Hz";
                }
            }
        }

        public void UpdateFrequencyDecimals(double value)
        {
            int exponent;

            // Only the decimal count is kept; the exponent output is discarded.
            frequencyDecimals = ESFrequencyChannel.GetDynamicDecimals(value, ElectricUnit.Hz,out exponent);
        }


        void liWave_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The selected index is cast straight to ESWaveShape. Square wave shows the edge row
            // and any other shape hides it, while IsRisingEdge keeps its last value.
            _ESPluseConfig.Wave = (ESWaveShape)this.liWave.SelectedIndex;
            if (this._ESPluseConfig.Wave == ESWaveShape.SquareWave)
            {
                this.IsRisingEdgeOptionsItem.Visible = true;
            }
            else
            {
                this.IsRisingEdgeOptionsItem.Visible = false;
            }
        }

        void IsRisingEdgeOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _ESPluseConfig.IsRisingEdge = this.IsRisingEdgeOptionsItem.SelectedIndex == 0 ? true : false;
        }
        #endregion //Methods
    }
}
