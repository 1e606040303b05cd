using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.Core;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// Edits a list of set points within LRV..URV: one row a point, tapped to enter its value;
    /// the add button appends a point (up to MaxCount), the remove button drops the last (down
    /// to one). After OK the caller reads PointList and PointsCount.
    /// </summary>
    public class SetpointsEditForm : ucForm
    {
        private const int MaxCount = 16;
        private const int RowHeight = 60;
        private const int ListTop = 130;

        private ucTitleBar titleBar;
        private ucButton btnAdd;
        private ucButton btnRemove;
        private readonly List<ucListItem> _rows = new List<ucListItem>();
        private readonly List<double> _points = new List<double>();
        private readonly double _lrv;
        private readonly double _urv;
        private readonly string _unit;
        private readonly int _decimals;

        public string Title { get { return titleBar.Title; } set { titleBar.Title = value; } }

        /// <summary>
        /// The points as edited (a new list; the one passed in is left as it was).
        /// </summary>
        public List<double> PointList { get { return new List<double>(_points); } }

        public int PointsCount { get { return _points.Count; } }

        /// <param name="isFrequency">The place of StepPointSettingForm's isFrequencyChannel; the
        /// callers edit voltages, frequencies and outputs with fixed decimals and pass false.</param>
        public SetpointsEditForm(double lrv, double urv, string unit, int decimals, List<double> points, bool isFrequency)
        {
            _lrv = lrv;
            _urv = urv;
            _unit = unit;
            _decimals = decimals;
            _points.AddRange(points);
            InitializeComponent();
            titleBar.Title = StringsManager.GetString("Setpoint");
            RefreshRows();
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnAdd = new ucButton();
            this.btnRemove = new ucButton();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.CancelOK;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "+";
            this.btnAdd.Size = new Size(220, 60);
            this.btnAdd.Location = new Point(10, 740);
            this.btnAdd.Tapped += new EventHandler(btnAdd_Tapped);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = "-";
            this.btnRemove.Size = new Size(220, 60);
            this.btnRemove.Location = new Point(250, 740);
            this.btnRemove.Tapped += new EventHandler(btnRemove_Tapped);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SetpointsEditForm";
            this.Text = "SetpointsEditForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One row a point, in two columns once they no longer fit in one.
        /// </summary>
        private void RefreshRows()
        {
            this.SuspendLayout();
            while (_rows.Count > _points.Count)
            {
                ucListItem row = _rows[_rows.Count - 1];
                _rows.RemoveAt(_rows.Count - 1);
                Controls.Remove(row);
                row.Dispose();
            }
            while (_rows.Count < _points.Count)
            {
                ucListItem row = new ucListItem();
                row.Tag = _rows.Count;
                row.Tapped += new EventHandler(row_Tapped);
                _rows.Add(row);
                Controls.Add(row);
            }
            bool twoColumns = _points.Count > 8;
            for (int i = 0; i < _rows.Count; i++)
            {
                ucListItem row = _rows[i];
                row.Size = new Size(twoColumns ? 225 : 460, RowHeight - 4);
                row.Location = twoColumns ? new Point(10 + (i % 2) * 235, ListTop + (i / 2) * RowHeight)
                                          : new Point(10, ListTop + i * RowHeight);
                row.HeadText = (i + 1).ToString();
                row.TailText = string.Format("{0} {1}", _points[i].ToString("F" + _decimals), _unit);
            }
            btnAdd.Visible = _points.Count < MaxCount;
            btnRemove.Visible = _points.Count > 1;
            this.ResumeLayout();
        }

        private void row_Tapped(object sender, EventArgs e)
        {
            int index = (int)((Control)sender).Tag;
            using (NewNumericBox box = new NewNumericBox(_lrv, _urv, _decimals, _unit))
            {
                box.Title = titleBar.Title;
                box.Value = _points[index];
                if (box.ShowDialog() == DialogResult.OK)
                {
                    _points[index] = box.Value;
                    RefreshRows();
                }
            }
        }

        /// <summary>
        /// A new point repeats the last one (LRV in an empty list), to be edited.
        /// </summary>
        private void btnAdd_Tapped(object sender, EventArgs e)
        {
            if (_points.Count >= MaxCount)
            {
                Sound.Error();
                return;
            }
            _points.Add(_points.Count > 0 ? _points[_points.Count - 1] : _lrv);
            RefreshRows();
        }

        private void btnRemove_Tapped(object sender, EventArgs e)
        {
            if (_points.Count <= 1)
            {
                Sound.Error();
                return;
            }
            _points.RemoveAt(_points.Count - 1);
            RefreshRows();
        }
    }
}
