/*
 * Provides a settings dialog for editing a pulse configuration's amplitude and frequency. The
 * constructor copies the given config into a private working copy, so edits reach the caller only
 * through the ESPulseConfig property. Tapping a row opens a NewNumericBox; on OK the value is
 * rounded, stored in the copy and shown in that row's tail text. Frequency precision is shared
 * state that UpdateFrequencyDecimals recalculates from the current value.
 */
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using VALBERA.Resources;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricS.Channels;

namespace VALBERA.UI.Base.SettingForms 
{
	public class ESPulseSettingForm : ucForm {
		/// <summary>
		/// Holds the number of digits used both to round and to display the frequency; only
		/// UpdateFrequencyDecimals sets it, while amplitude always uses one digit.
		/// </summary>
		private int frequencyDecimals;
		private ESPulseConfig _ESPluseConfig;
		private VALBERA.UI.Components.ucTitleBar ucTitleBar;
		private VALBERA.Windows.Forms.ucListItem AmplitudeItem;
		private VALBERA.Windows.Forms.ucListItem FrequencyItem;

		public ESPulseConfig ESPulseConfig { get { return _ESPluseConfig; } }

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public ESPulseSettingForm(ESPulseConfig config) {
			// Required for Windows Form Designer support
			InitializeComponent();
			ucTitleBar.Title = StringsManager.GetString("Setup");
			_ESPluseConfig = new ESPulseConfig(config.FrequencyHz, config.AmplitudeV);
			AmplitudeItem.TailText = TextConverter.Format(_ESPluseConfig.AmplitudeV, 1) + "V";
			// This must run before the next line so that the initial frequency text is formatted
			// with the precision that fits the starting value.
			UpdateFrequencyDecimals(_ESPluseConfig.FrequencyHz);
			FrequencyItem.TailText = TextConverter.Format(_ESPluseConfig.FrequencyHz, frequencyDecimals) + "Hz";
			FrequencyItem.Tapped += FrequencyItem_Tapped;
			AmplitudeItem.Tapped += AmplitudeItem_Tapped;
		}

		void AmplitudeItem_Tapped(object sender, System.EventArgs e) {
			using (NewNumericBox frm = new NewNumericBox(1, 12, 1, "V")) {
				frm.Title = StringsManager.GetString("Amplitude");
				frm.Value = _ESPluseConfig.AmplitudeV;
				frm.Title = StringsManager.GetString("Amplitude");
				if (frm.ShowDialog() == DialogResult.OK) {
					// The stored value is rounded to one digit, so an entry of 3.46 is kept as
					// 3.5, matching the text shown.
					_ESPluseConfig.AmplitudeV = (float)System.Math.Round(frm.Value, 1);
					AmplitudeItem.TailText = TextConverter.Format(frm.Value, 1) + "V";
				}
			}
		}

		private void FrequencyItem_Tapped(object sender, System.EventArgs e) {
			UpdateFrequencyDecimals(_ESPluseConfig.FrequencyHz);
			using (NewNumericBox frm = new NewNumericBox(0.01, 50000, 7, "Hz")) {
				frm.Title = StringsManager.GetString("Applications_PowerQuality_Frequency");
				frm.Value = _ESPluseConfig.FrequencyHz;
				frm.Title = StringsManager.GetString("Applications_PowerQuality_Frequency");
				if (frm.ShowDialog() == DialogResult.OK) {
					// The precision is taken from the newly entered value, not the old one, so the
					// rounding and the display both follow the new frequency.
					UpdateFrequencyDecimals(frm.Value);
					_ESPluseConfig.FrequencyHz = System.Math.Round(frm.Value, frequencyDecimals);
					FrequencyItem.TailText = TextConverter.Format(frm.Value, frequencyDecimals, false) + "Hz";
				}
			}
		}

		public void UpdateFrequencyDecimals(double value) {
			int decimals;
			// Only the returned digit count is kept; the out value is discarded.
			frequencyDecimals = ESFrequencyChannel.GetDynamicDecimals(value, ElectricUnit.Hz, out decimals);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.AmplitudeItem = new VALBERA.Windows.Forms.ucListItem();
			this.FrequencyItem = new VALBERA.Windows.Forms.ucListItem();
			this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
			this.SuspendLayout();
			// 
			// AmplitudeItem
			// 
			this.AmplitudeItem.LocalizableHeadTextKeyword = "Amplitude";
			this.AmplitudeItem.Location = new System.Drawing.Point(0, 120);
			this.AmplitudeItem.Name = "AmplitudeItem";
			this.AmplitudeItem.Size = new System.Drawing.Size(480, 75);
			this.AmplitudeItem.TabIndex = 1;
			this.AmplitudeItem.Text = "ucListItem1";
			// 
			// FrequencyItem
			// 
			this.FrequencyItem.LocalizableHeadTextKeyword = "Applications_PowerQuality_Frequency";
			this.FrequencyItem.Location = new System.Drawing.Point(0, 195);
			this.FrequencyItem.Name = "FrequencyItem";
			this.FrequencyItem.Size = new System.Drawing.Size(480, 75);
			this.FrequencyItem.TabIndex = 2;
			this.FrequencyItem.Text = "ucListItem2";
			// 
			// ucTitleBar
			// 
			this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
			this.ucTitleBar.Name = "ucTitleBar";
			this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.TitleWithoutLogo;
			this.ucTitleBar.TabIndex = 0;
			// 
			// ESPulseSettingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.Controls.Add(this.FrequencyItem);
			this.Controls.Add(this.AmplitudeItem);
			this.Controls.Add(this.ucTitleBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ESPulseSettingForm";
			this.Text = "ESPluse";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
