/*
 * Presents a calibration menu whose entries each open a modal dialog, passing along the
 * CalibrationRole given at construction. The DC entry first loads the current channel in automatic
 * DC mode, and the AC entry picks a dialog by firmware version. A dialog is disposed once it
 * closes.
 */
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ExternalModules;
using VALBERA.UI.Base;
using VALBERA.UI.Setup.Calibration.Calibration.ACM;
using VALBERA.Windows.Forms;
using System;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using System.Data;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;


namespace VALBERA.UI.Setup.Calibration
{
	public partial class TMSCalibrationSelectForm : ucForm
	{
		private CalibrationRole Role { get; set; }
		public TMSCalibrationSelectForm( CalibrationRole role)
		{
			InitializeComponent();
			this.Role = role;
			titleBar.Style = TitleBarStyle.SelectBack;
			titleBar.Title = StringsManager.GetString("Calibration_ACM");

			liDC.HeadText = StringsManager.GetString("DC");
			liAC.HeadText = StringsManager.GetString("AC");
			liFrequency.HeadText = StringsManager.GetString("Frequency");
			liCoe.HeadText = "AC2";
			// The AC2 entry is hidden at start, though its tap handler stays wired.
			this.liCoe.Visible = false;
		}

		private void liDC_Tapped(object sender, EventArgs e)
		{
			CalibrationItemInfo dcCalInfo = ADCurrent.GetDCCalItemInfo;
			ACMConfig acmConfig = new ACMConfig()
			{
				PVSetting = ACMPV.Automatic,
				ACMtype = ACMType.DC,
			};

			// Because of the short-circuit, the channel is loaded only when DC calibration info
			// exists. If either step fails, no dialog opens and no message is shown.
			if (dcCalInfo != null && ChannelManager.Entity.LoadChannel(FunctionType.ADCurrent, acmConfig))
			{
				using (CalibrationSelectForm form = new CalibrationSelectForm(this.Role, ADCurrent.Entity.CurrentChannel, dcCalInfo))
				{
					form.Title = liDC.HeadText;
					form.ShowDialog();
				}
			}
		}

		private void liFrequency_Tapped(object sender, EventArgs e)
		{
			using (FrequencyCorrectProcessForm form = new FrequencyCorrectProcessForm(this.Role))
			{
				form.Title = liFrequency.HeadText;
				form.ShowDialog();
			}
		}

		private void liAC_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The comparison is strict, so a device reporting exactly MultiFrequencyVersion
				// gets the older ACCalibrationProcessForm.
				if (ADCurrent.Entity.SWVersion > ADCurrent.MultiFrequencyVersion)
				{
					using (ACCalibrationProcessNewForm form = new ACCalibrationProcessNewForm(this.Role, ADCurrent.GetACCalItemId))
					{
						form.ShowDialog();
					}
				}
				else
				{
					using (ACCalibrationProcessForm form = new ACCalibrationProcessForm(this.Role, ADCurrent.GetACCalItemId))
					{
						form.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				// Only the stack trace is logged, at info level, without the exception message,
				// and the user sees nothing.
				SelreFen.IO.Log.LogHelper.WriteInfo(typeof(TMSCalibrationSelectForm), ex.StackTrace);
			}
		}

		/// <summary>
		/// AC2校准
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void liCoe_Tapped(object sender, EventArgs e)
		{
			// This uses the same AC calibration item id as the AC entry.
			using (ACCorrectProcessForm form = new ACCorrectProcessForm(this.Role,ADCurrent.GetACCalItemId))
			{
				form.ShowDialog();
			}
		}
	}

}
