/*
 * Full-screen dialog for editing one logging channel's settings. The passed LogChConfig is edited
 * in place: picking a colour writes ChClrIndex at once and recolours the measurement readout. The
 * back button copies the measurement control's function type and the derived module type into the
 * config, detaches the handlers and closes with DialogResult.OK. Callers can read the result from
 * ChConfig or from their own reference to the config.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Base;
using VALBERA.Core;
using VALBERA.Resources;

using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.Airtightness;

namespace VALBERA.App.DataLogger
{
    public class LoggerChConfigForm : ucForm
    {
        private LogChConfig _chConfig;
        public LogChConfig ChConfig
        {
            get { return _chConfig; }
        }

        private ucMeasure _measure;
        private ColorSelecttingMenu ucColor;
        private ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// editConfig.ChClrIndex indexes Logger.Entity.colorOptions for the readout colour, here
        /// and on every later colour change.
        /// </summary>
        public LoggerChConfigForm(LogChConfig editConfig, int channelNo, List<LogChConfig> configs)
        {
            InitializeComponent();
            base.SuspendLayout();
            titleBar.Title = StringsManager.GetString("DataLogger_CHSettings");
            titleBar.LeftButton.Image = ImagesManager.General.Back;
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            titleBar.RightButton.Visible = false;

            _chConfig = editConfig;
            ucColor = new ColorSelecttingMenu(editConfig.ChClrIndex, configs);
            ucColor.Parent = this;
            ucColor.Location = new Point(30, 550);
            ucColor.Size = new Size(420, 90);
            ucColor.Visible = true;
            ucColor.SelectColorChangeEvent += new ColorSelecttingMenu.SelectColorChange(ucColor_SelectColorChangeEvent);
            this._measure = new ucMeasure(channelNo);
            this._measure.Location = new Point(0, 120);
            this._measure.Parent = this;
            this._measure.ValueColor = Logger.Entity.colorOptions[editConfig.ChClrIndex];
            this.ResumeLayout(false);
        }

        private void ucColor_SelectColorChangeEvent(int i)
        {
            ChConfig.ChClrIndex = i;
            this._measure.ValueColor = Logger.Entity.colorOptions[i];
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            ChConfig.FuncType = _measure.CurrentChannel.FunctionType;
            ChConfig.ChType = ChannelManager.GetModuleType(_measure.CurrentChannel.FunctionType);
            // Removing a new delegate instance works because delegates compare by target and
            // method, so this detaches the handler added in the constructor.
            ucColor.SelectColorChangeEvent -= new ColorSelecttingMenu.SelectColorChange(ucColor_SelectColorChangeEvent);
            _measure.RegisterEvents(false);
            base.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds only the title bar on a 480×800 client area with DPI scaling; the colour menu and
        /// the measurement control are added in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Style = TitleBarStyle.LeftAndRightButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "LoggerChConfigForm";
            this.Text = "LogerChConfigForm";
            this.ResumeLayout(false);
        }
    }
}
