using System;
using System.Drawing;
using VALBERA.Resources;

namespace VALBERA.App.DataLogger.UI
{
    /// <summary>
    /// A channel's tile on the running screen was tapped: its line is now shown or hidden.
    /// </summary>
    public delegate void OnDataItemChangedEventHandler(int index, bool isChecked);

    /// <summary>
    /// One logged channel on the running screen: the result tile (icon, statistics) whose title is
    /// the live value with its unit. A tap shows or hides the channel's line; a hidden one is drawn
    /// in the disabled colour. Tag holds the channel's index.
    /// </summary>
    public class ucLogChannelDataItem : ucLogResultChannelItem
    {
        public event OnDataItemChangedEventHandler OnDataItemChanged;

        private string _current = string.Empty;
        private string _max = string.Empty;
        private string _min = string.Empty;
        private string _avg = string.Empty;
        private string _pp = string.Empty;
        private string _std = string.Empty;

        public string UnitText { get; set; }

        private Color _valueTextClr = Color.Empty;
        public new Color ValueTextClr
        {
            get { return _valueTextClr; }
            set
            {
                _valueTextClr = value;
                base.ValueTextClr = _checked ? value : ThemesManager.Theme.LabelDisabledFore;
            }
        }

        private bool _checked = true;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                ValueTextClr = _valueTextClr;
            }
        }

        /// <summary>
        /// The live value.
        /// </summary>
        public void updateValue(string value)
        {
            _current = value;
            ShowValues();
        }

        /// <summary>
        /// The latest logged value and the statistics of the logged points.
        /// </summary>
        public void updateTextValue(string current, string max, string min, string avg, string pp, string standardDeviation)
        {
            _current = current;
            _max = max;
            _min = min;
            _avg = avg;
            _pp = pp;
            _std = standardDeviation;
            ShowValues();
        }

        private void ShowValues()
        {
            SetValue(string.Format("{0} {1}", _current, UnitText), _max, _min, _avg, _pp, _std);
        }

        protected override void OnTap(EventArgs e)
        {
            if (!Locked)
            {
                Checked = !Checked;
                if (OnDataItemChanged != null)
                    OnDataItemChanged((int)Tag, Checked);
            }
            base.OnTap(e);
        }
    }
}
