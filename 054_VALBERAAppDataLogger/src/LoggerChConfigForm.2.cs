/*
 * Edits one logger channel's settings in a full-screen dialog. It shows a measurement control for
 * the given channel number and a color picker, and writes every change directly into the
 * LogChConfig passed in, which ChConfig then returns. Picking a color updates ChClrIndex and the
 * measurement's value color together. Tapping the back button stores the measurement's current
 * function and module type, unhooks both controls' events and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.Pressure;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.ElectricM;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.HART;
using VALBERA.UI.Base.Channels;
using SelreFen.OS;
using SelreFen.Application.Core;
using ImageManager = VALBERA.Resources.ImagesManager;
using VALBERA.Windows;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;

namespace VALBERA.App.DataLogger
{
    public class LoggerChConfigForm : VALBERA.Windows.Forms.ucForm
    {
        ucTitleBar titleBar;
        ucMeasure _measure;
        ColorSelecttingMenu ucColor;
        private LogChConfig _chConfig;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Style=TitleBarStyle.MenuWithLeftButton;
            // 
            // LoggerChConfigForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LoggerChConfigForm";
            this.Text = "LogerChConfigForm";
            this.ResumeLayout(false);
        }
        public LogChConfig ChConfig
        {
            get { return _chConfig; }
        }

        private System.ComponentModel.IContainer components = null;

        public LoggerChConfigForm(LogChConfig editConfig,int channelNo)
        {
            InitializeComponent();
            this.SuspendLayout();

            // Title
            titleBar.Title = VALBERA.Resources.StringsManager.GetString("DataLogger_CHSettings");
            titleBar.LeftButton.Image = ImageManager.General.Back;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;
            titleBar.RightButton.Visible = false;

            // Every handler changes this same object, so the caller already sees the edits once
            // the dialog returns.
            _chConfig = editConfig;
            ucColor = new ColorSelecttingMenu(editConfig.ChClrIndex);
            ucColor.Parent = this;
            ucColor.Location = new Point(30, 550);
            ucColor.Size = new Size(420, 90);
            ucColor.Visible = true;
            ucColor.SelectColorChangeEvent += ucColor_SelectColorChangeEvent;

            _measure = new ucMeasure(channelNo);
            _measure.Location = new Point(0, 120);
            _measure.Parent = this;
            // ChClrIndex is used directly as an index into colorOptions, so it must already be in
            // range.
            _measure.ValueColor = Logger.Entity.colorOptions[editConfig.ChClrIndex];
            this.ResumeLayout(false);
        }

        void ucColor_SelectColorChangeEvent(int i)
        {
            ChConfig.ChClrIndex = i;
            _measure.ValueColor = Logger.Entity.colorOptions[i];
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // The channel type is taken from the measurement control only on close, so whatever
            // function the user left selected is what gets saved.
            ChConfig.FuncType = _measure.CurrentChannel.FunctionType;
            ChConfig.ChType = VALBERA.UI.Base.ChannelManager.GetModuleType(_measure.CurrentChannel.FunctionType);
            // The handlers are detached before the dialog closes so that neither child control
            // keeps calling into this form.
            ucColor.SelectColorChangeEvent -= ucColor_SelectColorChangeEvent;
            _measure.RegisterEvents(false);
            this.DialogResult = DialogResult.OK;
        }

    }
}
