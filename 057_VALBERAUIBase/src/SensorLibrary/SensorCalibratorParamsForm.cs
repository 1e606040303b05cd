/*
 * Shows an editable table of calibration points, one row per point, each pairing a reference
 * temperature with an actual temperature, and hands the result back through ParamDic. The
 * constructor copies the incoming dictionary and builds the rows from its entries. Tapping a value
 * cell opens a numeric entry dialog bounded by tmin and tmax. The title bar's right button
 * rebuilds ParamDic from the table and closes with OK only when every cell is filled and no two
 * rows share a reference value.
 */
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Application.Core;

namespace VALBERA.UI.Base.SensorLibrary
{
	///
	/// 修改各温度点的校准参数
	///
	public class SensorCalibratorParamsForm : ucForm
	{
		#region UI Components

		private ucTable paramTable;
		#endregion

		/// <summary>
		/// 各温度点的校准参数
		/// </summary>
		public Dictionary<double, double> ParamDic { get; set; }
		private double tmin;
		private double tmax;
		private int rows;
		ucTitleBar titleBar;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// 校准
		/// </summary>
		public SensorCalibratorParamsForm(int rows, Dictionary<double, double> paramDic, double tmin, double tmax)
		{
			InitializeComponent();
			// With no dialog result on the button, the form stays open until RightButton_Tapped
			// sets DialogResult itself.
			titleBar.RightButton.DialogResult = DialogResult.None;
			titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
			titleBar.Title = StringsManager.GetString("Sensor_Modified");
			this.rows = rows;
			this.tmin = tmin;
			this.tmax = tmax;
			// Copying keeps the caller's dictionary intact when RightButton_Tapped clears and
			// refills ParamDic.
			if (paramDic != null) ParamDic = new Dictionary<double, double>(paramDic); else ParamDic = new Dictionary<double, double>();
			InitialControls(rows);
		}

		private void RightButton_Tapped(object sender, EventArgs e)
		{
			ParamDic.Clear();
			var msgItems = new List<string>();
			bool notNull = true;
			for (int i = 1; i <= rows; i++)
			{
				notNull = true;
				// Row 0 is the header row, and only columns 1 and 2 hold values; column 0 is the
				// index.
				for (int j = 1; j < 3; j++)
				{
					if (string.IsNullOrEmpty(paramTable.Rows[i][j].Text))
					{
						msgItems.Add(string.Format("{0} {1}", paramTable[0][j].Text, paramTable[i][0].Text));
						notNull = false;
					}
					
				}
				// Rows with equal reference values write to the same key, so the later row
				// overwrites the earlier one.
				if (notNull)
					ParamDic[double.Parse(paramTable[i][1].Text)] = double.Parse(paramTable[i][2].Text);
			}
			if (msgItems.Count != 0)
				GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_MsgItemsNotNull") + "\r\n" + string.Join("\r\n", msgItems.ToArray()), StringsManager.GetString("Sensor_Modified"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			else if (rows == ParamDic.Keys.Count)
				DialogResult = DialogResult.OK;
		}

		private void InitialControls(int rows)
		{
			paramTable = new ucTable();
			paramTable.Size = new Size(400, 350);
			paramTable.Parent = this;
			paramTable.AddColumn("Index", 60);
			paramTable.AddColumn("Reference\nTemperatrue", 170);
			paramTable.AddColumn("Actual\nTemperature", 170);
			paramTable.ColumnHeadHeight = 0;
			paramTable.Location = new Point(40, 300);
			paramTable.AddRow(70, Color.White, Color.Black, StringsManager.GetString("PumpEfficiencyTest_Index"), StringsManager.GetString("Calibration_Reference"), StringsManager.GetString("Calibration_AcutalValue"));
			paramTable.ColumnHeadAlwaysVisible = false;
			for (int r = 1; r <= rows; r++)
			{
				// Entries fill rows in the dictionary's enumeration order, and rows beyond the
				// entry count start empty.
				paramTable.AddRow(70, Color.White, Color.Black, r.ToString(),
					ParamDic.Keys.Count >= r ? ParamDic.Keys.ElementAt(r - 1).ToString() : null,
					ParamDic.Values.Count >= r ? ParamDic.Values.ElementAt(r - 1).ToString() : null);
				paramTable.Rows[r][1].OnTableCellClick += new EventHandler(SensorCalibratorParamsForm_OnTableCellClick);
				paramTable.Rows[r][2].OnTableCellClick += new EventHandler(SensorCalibratorParamsForm_OnTableCellClick);
			}
		}

		void SensorCalibratorParamsForm_OnTableCellClick(object sender, EventArgs e)
		{
			TableCell tc = sender as TableCell;
			// Actual-value cells get a range widened by 10 percent. For example, tmin -50 gives
			// -55, tmin -260 is clamped to -273.15, tmin 10 gives 9, tmax 100 gives 110 and tmax
			// -10 gives -9. Reference cells use tmin to tmax unchanged.
			using (NewNumericBox textbox = new NewNumericBox(tc.ColumnNumber == 2 ? (tmin > 0 ? tmin * 0.9 : (tmin * 1.1 > -273.15 ? tmin * 1.1 : -273.15)) : tmin, tc.ColumnNumber == 2 ? (tmax > 0 ? tmax * 1.1 : tmax * 0.9) : tmax, 3, TemperatureUnit.C.Name))
			{
				if (!string.IsNullOrEmpty(tc.Text))
					textbox.Value = double.Parse(tc.Text);
				textbox.Title = tc.ColumnNumber == 2 ? StringsManager.GetString("Calibration_AcutalValue") : StringsManager.GetString("Calibration_Reference");
				// The cell text changes only on OK, so cancelling keeps the previous value.
				if (textbox.ShowDialog() == DialogResult.OK)
				{
					tc.Text = textbox.ValueText;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.titleBar = new ucTitleBar();
			this.SuspendLayout();
			this.titleBar.Size = new Size(480, 70);
			this.titleBar.Location = new Point(0, 50);
			this.titleBar.Style = TitleBarStyle.CancelOk;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new Size(480, 800);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "SensorCalibratorParamsForm";
			this.Text = "SensorCalibratorParamsForm";
			this.Controls.Add(this.titleBar);
			this.ResumeLayout(false);
		}
	}
}
