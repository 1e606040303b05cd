/*
 * Shows a three-column table of modules on a borderless 480x800 form, in one of two modes picked
 * by constructor. The ServiceVersionInfo constructor compares installed versions with those in an
 * update package and lets the user confirm or go back; the UpdateInfo constructor shows the
 * version each module now has and the outcome of its update. Both build the title bar through
 * InitializeComponent, then add the table below it, count rows to size them into 520 pixels, and
 * add the same fixed module rows plus optional CDP and extension rows.
 */
using System;
using System.Text;
using System.Windows.Forms;
using SelreFen.Comm;
using SelreFen.IO.Zip;
using VALBERA.Core;
using SelreFen.Protocols;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace App.Updater
{
	/// <summary>
	/// 更新信息
	/// </summary>
	public class UpdateInfomationNew : ucForm
	{
		/// <summary>
		/// Created and sized in InitializeComponent; the constructors only set its title, style and
		/// button handlers.
		/// </summary>
		private VALBERA.UI.Components.ucTitleBar titleBar;

		/// <summary>
		/// Preview mode: the left button is wired to btnBack_Tapped and the right one to
		/// btnOK_Tapped, so the caller sees Cancel or OK in DialogResult.
		/// </summary>
		public UpdateInfomationNew(ServiceVersionInfo serviceInfo)
		{
			this.InitializeComponent();
			// Layout is suspended while the table and its rows are added and resumed without
			// forcing a layout at the end of the constructor.
			this.SuspendLayout();

			//
			// titleBar
			//
			this.titleBar.Title = StrResources.GetString("AppUpdate_UpdateInformation");
			this.titleBar.Style = TitleBarStyle.Close | TitleBarStyle.Back;
			this.titleBar.LeftButton.Tapped += new EventHandler(this.btnBack_Tapped);
			this.titleBar.RightButton.Tapped += new EventHandler(this.btnOK_Tapped);

			// The table is created here rather than in InitializeComponent; assigning Parent adds
			// it to this form's controls, placed just under the 70-pixel title bar.
			this.table = new ucTable();
			this.table.Location = new System.Drawing.Point(0, 70);
			this.table.Size = new System.Drawing.Size(480, 700);
			this.table.Parent = this;
			this.table.ColumnHeadHeight = 60;
			this.table.ColumnHeadAlwaysVisible = false;
			// The unlabeled first column holds the module name; 120 + 180 + 180 fills the
			// 480-pixel width.
			this.table.AddColumn("", 120);
			this.table.AddColumn(string.Format("{0}", StrResources.GetString("UpateVersion_Instrument")), 180);
			this.table.AddColumn(string.Format("{0}", StrResources.GetString("Upate_Pacakge")), 180);

			// Five rows always appear: application, EM, ES, TMS and ACM. Extension side A adds one
			// when either its CC or CO update is set, side B likewise, and each CDP module adds
			// one.
			int rowCount = 5;
			if (serviceInfo.IsExtCCAModuleUpdate || serviceInfo.IsExtCOAModuleUpdate)
			{
				rowCount++;
			}
			if (serviceInfo.IsExtCCBModuleUpdate || serviceInfo.IsExtCOBModuleUpdate)
			{
				rowCount++;
			}
			if (serviceInfo.IsCDPAModuleUpdate)
			{
				rowCount++;
			}
			if (serviceInfo.IsCDPBModuleUpdate)
			{
				rowCount++;
			}
			// Integer division sets each row's height, e.g. 5 rows give 104 pixels and 7 rows give
			// 74, since 520 / 7 is 74.28 truncated.
			int rowHeight = 520 / rowCount;

			// The middle column is the installed version; the package column is N/A unless the
			// package carries an application update.
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_App"),
				ServiceVersionInfo.LocalAppVersion, serviceInfo.IsAppUpdate ? serviceInfo.AppVersion : "N/A");
			// Within this block the flag is true, so the package column always shows
			// CDPAModuleFWVersion.
			if (serviceInfo.IsCDPAModuleUpdate)
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_CDPModuleA"),
			    string.IsNullOrEmpty(ServiceVersionInfo.LocalCDPAModuleVersion) ? "N/A" : ServiceVersionInfo.LocalCDPAModuleVersion, serviceInfo.IsCDPAModuleUpdate ? serviceInfo.CDPAModuleFWVersion : "N/A");
			}
			if (serviceInfo.IsCDPBModuleUpdate)
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_CDPModuleB"),
					string.IsNullOrEmpty(ServiceVersionInfo.LocalCDPBModuleVersion) ? "N/A" : ServiceVersionInfo.LocalCDPBModuleVersion, serviceInfo.IsCDPBModuleUpdate ? serviceInfo.CDPBModuleFWVersion : "N/A");
			}
			// The EM, ES, TMS and ACM rows are always added; an empty installed version shows as
			// N/A.
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_Electricity_Measure"),
			    string.IsNullOrEmpty(ServiceVersionInfo.LocalEMModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalEMModuleFWVersion, serviceInfo.IsEMModuleUpdate ? serviceInfo.EMModuleFWVersion : "N/A");
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_Electricity_Source"),
				string.IsNullOrEmpty(ServiceVersionInfo.LocalESModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalESModuleFWVersion, serviceInfo.IsESModuleUpdate ? serviceInfo.ESModuleFWVersion : "N/A");
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_TMSModule"),
				string.IsNullOrEmpty(ServiceVersionInfo.LocalTMSModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalTMSModuleFWVersion, serviceInfo.IsTMSModuleUpdate ? serviceInfo.TMSModuleFWVersion : "N/A");
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ACMModule"),
			    string.IsNullOrEmpty(ServiceVersionInfo.LocalACMModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalACMModuleFWVersion, serviceInfo.IsACMModuleUpdate ? serviceInfo.ACMModuleFWVersion : "N/A");
			// Extension rows follow in the order CC A, CC B, CO A, CO B; both CC rows use the same
			// label key, as do both CO rows.
			if (serviceInfo.IsExtCCAModuleUpdate)
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCCModule"), string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCCAModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCCAModuleFWVersion, serviceInfo.IsExtCCAModuleUpdate ? serviceInfo.ExtCCAModuleFWVersion : "N/A");
			}
			if (serviceInfo.IsExtCCBModuleUpdate)
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCCModule"), string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCCBModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCCBModuleFWVersion, serviceInfo.IsExtCCBModuleUpdate ? serviceInfo.ExtCCBModuleFWVersion : "N/A");
			}
			if (serviceInfo.IsExtCOAModuleUpdate)
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCOModule"), string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCOAModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCOAModuleFWVersion, serviceInfo.IsExtCOAModuleUpdate ? serviceInfo.ExtCOAModuleFWVersion : "N/A");
			}
			if (serviceInfo.IsExtCOBModuleUpdate)
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCOModule"), string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCOBModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCOBModuleFWVersion, serviceInfo.IsExtCOBModuleUpdate ? serviceInfo.ExtCOBModuleFWVersion : "N/A");
			}

			this.ResumeLayout(false);

		}

		/// <summary>
		/// Sets OK as the form's DialogResult; in preview mode this is the right title-bar button.
		/// </summary>
		private void btnOK_Tapped(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void btnBack_Tapped(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Result mode: only the right button is shown, with the OK image, and it is wired to
		/// btnBack_Tapped, so tapping it leaves Cancel in DialogResult.
		/// </summary>
		public UpdateInfomationNew(UpdateInfo updateInfo)
		{
			this.InitializeComponent();
			this.SuspendLayout();

			ServiceVersionInfo serviceInfo = updateInfo.VersionInfo;
			//
			// titleBar
			//
			this.titleBar.Title = StrResources.GetString("AppUpdate_UpdateInformation");
			this.titleBar.Style = TitleBarStyle.OK;
			this.titleBar.LeftButton.Visible = false;
			this.titleBar.RightButton.Image = ImagesManager.General.Ok;
			this.titleBar.RightButton.Tapped += new EventHandler(this.btnBack_Tapped);
			
			this.table = new ucTable();
			this.table.Location = new System.Drawing.Point(0, 70);
			this.table.Size = new System.Drawing.Size(480, 700);
			this.table.Parent = this;
			this.table.ColumnHeadHeight = 60;
			this.table.ColumnHeadAlwaysVisible = false;
			this.table.AddColumn("", 120);
			this.table.AddColumn(string.Format("{0}", StrResources.GetString("UpateVersion_Instrument")), 180);
			// The third column holds each module's update outcome from GetResult instead of the
			// package version.
			this.table.AddColumn(string.Format("{0}", StrResources.GetString("Upate_Result")), 180);

			int rowCount = 5;
			// Here extension rows are counted from whether a firmware file name was given for each
			// side, not from the version flags, matching the tests used when those rows are added
			// below.
			if (!string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCCAMoule) || !string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCOAMoule))
			{
				rowCount++;
			}
			if (!string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCCBMoule) || !string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCOBMoule))
			{
				rowCount++;
			}
			if (serviceInfo.IsCDPAModuleUpdate)
			{
				rowCount++;
			}
			if (serviceInfo.IsCDPBModuleUpdate)
			{
				rowCount++;
			}
			int rowHeight = 520 / rowCount;

			// The version column shows the package version when the application was part of the
			// update, otherwise the installed one.
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_App"),
				serviceInfo.IsAppUpdate ? serviceInfo.AppVersion : ServiceVersionInfo.LocalAppVersion, GetResult(updateInfo.AppUpdateResult));
			if (serviceInfo.IsCDPAModuleUpdate)
			{
				this.table.AddRow(rowHeight,
				         StrResources.GetString("AppUpdate_CDPModuleA"), 
			    serviceInfo.IsCDPAModuleUpdate ? string.Format("{0}", serviceInfo.CDPAModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalCDPAModuleVersion) ? "N/A" : ServiceVersionInfo.LocalCDPAModuleVersion), 
			    GetResult(updateInfo.CDPAModuleUpdateResult));
			}
			if (serviceInfo.IsCDPBModuleUpdate)
			{
				this.table.AddRow(rowHeight,
				         StrResources.GetString("AppUpdate_CDPModuleB"),
				    serviceInfo.IsCDPBModuleUpdate ? string.Format("{0}", serviceInfo.CDPBModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalCDPBModuleVersion) ? "N/A" : ServiceVersionInfo.LocalCDPAModuleVersion), 
			    GetResult(updateInfo.CDPBModuleUpdateResult));
			}
			// Each module row shows the package version when that module was flagged for update,
			// else the installed version, or N/A when that is empty.
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_Electricity_Measure"),
				   serviceInfo.IsEMModuleUpdate ? string.Format("{0}", serviceInfo.EMModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalEMModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalEMModuleFWVersion), GetResult(updateInfo.EMModuleResult));
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_Electricity_Source"),
				  serviceInfo.IsESModuleUpdate ? string.Format("{0}", serviceInfo.ESModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalESModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalESModuleFWVersion), GetResult(updateInfo.ESModuleResult));
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_TMSModule"),
				 serviceInfo.IsTMSModuleUpdate ? string.Format("{0}", serviceInfo.TMSModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalTMSModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalTMSModuleFWVersion), GetResult(updateInfo.TMSModuleResult));
			this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ACMModule"),
				  serviceInfo.IsACMModuleUpdate ? string.Format("{0}", serviceInfo.ACMModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalACMModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalACMModuleFWVersion), GetResult(updateInfo.ACMModuleResult));
			// An extension row appears only when a firmware file was supplied for it; its version
			// still follows the update flag.
			if (!string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCCAMoule))
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCCModule"),
				  serviceInfo.IsExtCCAModuleUpdate ? string.Format("{0}", serviceInfo.ExtCCAModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCCAModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCCAModuleFWVersion), GetResult(updateInfo.ExtCCAModuleResult));
			}
			if (!string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCCBMoule))
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCCModule"),
				  serviceInfo.IsExtCCBModuleUpdate ? string.Format("{0}", serviceInfo.ExtCCBModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCCBModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCCBModuleFWVersion), GetResult(updateInfo.ExtCCBModuleResult));
			}
			if (!string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCOAMoule))
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCOModule"),
				  serviceInfo.IsExtCOAModuleUpdate ? string.Format("{0}", serviceInfo.ExtCOAModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCOAModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCOAModuleFWVersion), GetResult(updateInfo.ExtCOAModuleResult));
			}
			if (!string.IsNullOrEmpty(updateInfo.FullFileNameFirmwareExtCOBMoule))
			{
				this.table.AddRow(rowHeight, StrResources.GetString("AppUpdate_ExtCOModule"),
				 serviceInfo.IsExtCOBModuleUpdate ? string.Format("{0}", serviceInfo.ExtCOBModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCOBModuleFWVersion) ? "N/A" : ServiceVersionInfo.LocalExtCOBModuleFWVersion), GetResult(updateInfo.ExtCOBModuleResult));
			}

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Maps an outcome to a table cell: Success gives √, Fail gives ×, or ERROR followed by the
		/// code when Message.ErrorCode is non-zero (code 5 gives ERROR5), and any other code gives
		/// N/A.
		/// </summary>
		private string GetResult(UpdateResultInfo result)
		{
			string res = "N/A";
			if (result.Code == UpdateResult.Success)
			{
				res = "√";
			}
			else if (result.Code == UpdateResult.Fail)
			{
				res = "×";
				// Message is read for every failed result, so a Fail result needs it set.
				if (result.Message.ErrorCode != 0)
					res = string.Format("ERROR{0}", result.Message.ErrorCode);
			}
			return res;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		private VALBERA.Windows.Forms.ucTable table = null;

		/// <summary>
		/// Builds only the 480x70 title bar at the top and the borderless 480x800 form without a
		/// control box; the table is added by the constructors.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleBar = new VALBERA.UI.Components.ucTitleBar();
			this.SuspendLayout();
			//
			// titleBar
			//
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.Size = new System.Drawing.Size(480, 70);
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			// 
			// UpdateInfomationNew
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.ControlBox = false;
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "UpdateInfomationNew";
			this.Text = " ";
			this.ResumeLayout(false);

		}

		#endregion

	}
}
