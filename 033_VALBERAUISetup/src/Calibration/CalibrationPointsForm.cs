using System;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Core;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// A calibration run over a list of points, as the electric calibration screen runs one:
    /// Ready shows the stored points with their error (actual less reference) and date; Run
    /// outputs the first point (a source item) and steps through the points, each with the
    /// reference the standard gives (editable, the point by default) and the actual value (the
    /// module's live reading, or for an item without one the value the user enters); after the
    /// last point Save hands the points to the screen's module. A screen gives the points, the
    /// live reading, the output and the module's read and write.
    /// </summary>
    public abstract class CalibrationPointsForm : ucForm
    {
        private const string nanStr = "----";

        private readonly ucTitleBar titleBar = new ucTitleBar();
        private ucLabel lblTime;
        private ucTable tbResult;
        private ucTable tbProcess;
        private ucButton btnleft;
        private ucButton btnright;
        private readonly Timer liveTimer = new Timer();

        private bool calibrating;
        private int currentIndex;
        private double[] references;
        private double[] actuals;

        protected readonly CalibrationRole Role;
        protected readonly byte ItemId;
        protected readonly double[] Points;
        protected readonly int Decimals;
        protected readonly string UnitStr;

        public string Title
        {
            set { titleBar.Title = value; }
        }

        protected CalibrationPointsForm(CalibrationRole role, byte itemId, double[] points, int decimals, string unit)
        {
            Role = role;
            ItemId = itemId;
            Points = points;
            Decimals = decimals;
            UnitStr = unit ?? string.Empty;
            ClientSize = new System.Drawing.Size(480, 800);
            FormBorderStyle = FormBorderStyle.None;
            titleBar.Location = new System.Drawing.Point(0, 50);
            titleBar.Style = TitleBarStyle.BackHome;
            Controls.Add(titleBar);
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            liveTimer.Interval = 500;
            liveTimer.Tick += liveTimer_Tick;
        }

        /// <summary>
        /// Whether the module reads the item live (LiveValue); otherwise the user enters the
        /// actual value.
        /// </summary>
        protected virtual bool HasLiveValue
        {
            get { return false; }
        }

        /// <summary>
        /// The module's live reading of the item.
        /// </summary>
        protected virtual double LiveValue
        {
            get { return double.NaN; }
        }

        /// <summary>
        /// Sets the module's output to a point (source items); true for a measure item.
        /// </summary>
        protected virtual bool OutputPoint(double point)
        {
            return true;
        }

        /// <summary>
        /// The item's stored calibration, or null.
        /// </summary>
        protected abstract CalibrationData ReadStored();

        /// <summary>
        /// Writes the points to the module (and its record); true when the module took them.
        /// </summary>
        protected abstract bool Save(CalibrationData data);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowReady(ReadStored());
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            liveTimer.Enabled = false;
            base.OnClosing(e);
        }

        /// <summary>
        /// The stored points (those read, or those just saved), their errors and date.
        /// </summary>
        private void ShowReady(CalibrationData stored)
        {
            calibrating = false;
            liveTimer.Enabled = false;
            InterceptHomeKey = false;
            btnleft.Visible = false;
            btnright.Bounds = new System.Drawing.Rectangle(0, 720, 480, 80);
            btnright.Image = ImagesManager.BottomWhiteButton.Run;
            tbProcess.Visible = false;
            lblTime.Text = stored != null ? stored.CalibrationDate.ToString(DateTimeEx.FinalDateFormat) : DateTimeEx.FinalDateFormat;
            tbResult.Clear();
            AddColumns(tbResult, "Calibration_Reference", "Calibration_AcutalValue", "Calibration_Error");
            int count = stored != null ? stored.PointCount : Points.Length;
            for (int i = 0; i < count; i++)
            {
                if (stored == null)
                    tbResult.AddRow(50, nanStr, nanStr, nanStr);
                else
                    tbResult.AddRow(50, Format(stored.CalibrationPoints[i]), Format(stored.ActualsPoints[i]),
                        Format(CalibrationError(stored.CalibrationPoints[i], stored.ActualsPoints[i])));
            }
            tbResult.Visible = true;
            lblTime.Visible = true;
        }

        /// <summary>
        /// The error of a calibration point: the actual value less the reference.
        /// </summary>
        public static double CalibrationError(double reference, double actual)
        {
            return actual - reference;
        }

        private void AddColumns(ucTable table, params string[] keys)
        {
            foreach (string key in keys)
                table.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString(key), UnitStr), 480 / keys.Length);
        }

        private string Format(double value)
        {
            return double.IsNaN(value) ? nanStr : TextConverter.Format(value, Decimals, false);
        }

        private void Start()
        {
            if (Points.Length == 0 || !OutputPoint(Points[0]))
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_SetTargetFailedMessage"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            references = (double[])Points.Clone();
            actuals = new double[Points.Length];
            for (int i = 0; i < actuals.Length; i++)
                actuals[i] = HasLiveValue ? double.NaN : references[i];
            tbProcess.Clear();
            AddColumns(tbProcess, "Calibration_CalPoint", "Calibration_Reference", "Calibration_AcutalValue");
            for (int i = 0; i < Points.Length; i++)
            {
                tbProcess.AddRow(50, Format(Points[i]), Format(references[i]), Format(actuals[i]));
                tbProcess[i][1].OnTableCellClick += referenceCell_OnTableCellClick;
                if (!HasLiveValue)
                    tbProcess[i][2].OnTableCellClick += actualCell_OnTableCellClick;
            }
            calibrating = true;
            currentIndex = 0;
            InterceptHomeKey = true;
            tbResult.Visible = false;
            lblTime.Visible = false;
            tbProcess.Visible = true;
            btnleft.Visible = true;
            btnleft.Image = ImagesManager.BottomWhiteButton.PrevStep;
            btnright.Bounds = new System.Drawing.Rectangle(240, 720, 240, 80);
            btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
            Highlight(currentIndex, true);
            liveTimer.Enabled = HasLiveValue;
        }

        private void Highlight(int row, bool active)
        {
            if (row < 0 || row >= tbProcess.RowCount)
                return;
            for (int c = 0; c < 3; c++)
            {
                TableCell cell = tbProcess[row][c];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, active ? TableCell.ActiveForeColor : TableCell.DefaultForeColor,
                    active ? TableCell.ActiveBackColor : TableCell.DefaultBackColor, true);
            }
        }

        private void liveTimer_Tick(object sender, EventArgs e)
        {
            if (calibrating && currentIndex < Points.Length)
                tbProcess.SetCellText(currentIndex, 2, Format(LiveValue), TableCell.ActiveForeColor);
        }

        private void btnright_Tapped(object sender, EventArgs e)
        {
            if (!calibrating)
            {
                Start();
                return;
            }
            if (currentIndex >= Points.Length)
            {
                SaveRun();
                return;
            }
            if (HasLiveValue)
                actuals[currentIndex] = LiveValue;
            if (double.IsNaN(actuals[currentIndex]))
            {
                Sound.Error();
                return;
            }
            if (currentIndex + 1 < Points.Length && !OutputPoint(references[currentIndex + 1]))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_SetTargetFailedMessage"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            tbProcess.SetCellText(currentIndex, 2, Format(actuals[currentIndex]));
            Highlight(currentIndex, false);
            currentIndex++;
            if (currentIndex < Points.Length)
            {
                Highlight(currentIndex, true);
                return;
            }
            liveTimer.Enabled = false;
            btnright.Image = ImagesManager.BottomWhiteButton.Save;
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToSave"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                SaveRun();
        }

        private void SaveRun()
        {
            CalibrationData data = new CalibrationData(ItemId, (byte)(Role == CalibrationRole.Manufacturer ? CalibrationType.Check : CalibrationType.Calibration),
                (byte)Points.Length, references, actuals, DateTime.Now);
            if (Save(data))
            {
                ShowReady(data);
                return;
            }
            Sound.Error();
            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SaveFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnleft_Tapped(object sender, EventArgs e)
        {
            if (!calibrating)
                return;
            if (currentIndex == 0)
            {
                ShowReady(ReadStored());
                return;
            }
            if (!OutputPoint(references[currentIndex - 1]))
                return;
            Highlight(currentIndex, false);
            currentIndex--;
            btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
            Highlight(currentIndex, true);
            liveTimer.Enabled = HasLiveValue;
        }

        private void referenceCell_OnTableCellClick(object sender, EventArgs e)
        {
            int row = ((TableCell)sender).RowNumber;
            if (row == currentIndex && Edit("Calibration_Reference", ref references[row]))
                tbProcess.SetCellText(row, 1, Format(references[row]), TableCell.ActiveForeColor);
        }

        private void actualCell_OnTableCellClick(object sender, EventArgs e)
        {
            int row = ((TableCell)sender).RowNumber;
            if (row == currentIndex && Edit("Calibration_AcutalValue", ref actuals[row]))
                tbProcess.SetCellText(row, 2, Format(actuals[row]), TableCell.ActiveForeColor);
        }

        private bool Edit(string titleKey, ref double value)
        {
            using (NewNumericBox box = new NewNumericBox(double.MinValue, double.MaxValue, Decimals, UnitStr))
            {
                box.Title = StringsManager.GetString(titleKey);
                box.Value = double.IsNaN(value) ? 0 : value;
                box.TextSelected = true;
                if (box.ShowDialog() != DialogResult.OK)
                    return false;
                value = box.Value;
                return true;
            }
        }

        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            if (calibrating && !AskToAbort())
                return;
            InterceptHomeKey = false;
            titleBar.btnHome_Tapped(sender, e);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (calibrating && !AskToAbort())
                return;
            DialogResult = DialogResult.Cancel;
        }

        private static bool AskToAbort()
        {
            return GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }
    }
}
