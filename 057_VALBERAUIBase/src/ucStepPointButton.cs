/*
 * A single setpoint entry made of a value button, which shows the formatted number, and a delete
 * button. It reports to its owner through two delegate fields, and every event carries the entry's
 * index from Tag. Tapping the value opens a numeric box bounded by LRV and URV; on OK the decimals
 * are recomputed and ValueChangeEvent fires with the new value. The decimal count comes from the
 * limits and digits, or for frequency channels from ESFrequencyChannel.GetDynamicDecimals, which
 * also rewrites digits.
 */
using System;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.ElectricS.Channels;

namespace VALBERA.UI.Base
{
    public class ucStepPointButton : ucUserControl
    {
        private System.ComponentModel.IContainer components = null;
        public btnCloseHander btnCloseEvent = null;
        public ValueChangeHander ValueChangeEvent = null;
        /// <summary>
        /// Limits for the numeric entry box and for FitDecimal; they stay NaN until the owner sets
        /// them, so they must be assigned before Value.
        /// </summary>
        public double URV = double.NaN;
        public double LRV = double.NaN;
        private ucButton btnValue;
        private ucButton btnDelete;
        public string unit;
        private double _value;
        public int _decimals = 4;
        public int digits = 7;
        public bool isFrequecyChannel = false;
        // Clean up any resources being used.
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
            this.components = new System.ComponentModel.Container();
            this.btnValue = new VALBERA.Windows.Forms.ucButton();
            this.btnDelete = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnValue
            // 
            this.btnValue.Alignment = VALBERA.Windows.Forms.Alignment.AnchorCenterLeft;
            this.btnValue.Location = new System.Drawing.Point(0, 0);
            this.btnValue.Size = new System.Drawing.Size(172, 65);
            // 
            // btnDelete
            // 
            this.btnDelete.IsDefaultColorKey = false;
            this.btnDelete.Location = new System.Drawing.Point(172, 0);
            this.btnDelete.Size = new System.Drawing.Size(50, 65);
            // 
            // ucStepPointButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnValue);
            this.Controls.Add(this.btnDelete);
            this.Size = new System.Drawing.Size(222, 65);
            this.ResumeLayout();

        }


        public int Decimals
        {
            get
            {
                // For frequency channels the getter is not a plain read: on every call it
                // recalculates _decimals and digits from the current value and unit.
                if (isFrequecyChannel)
                {
                    _decimals = ESFrequencyChannel.GetDynamicDecimals(Value, Units.GetUnitByName(unit), out digits);
                }
                return _decimals;
            }
            set
            {
                _decimals = value;
            }
        }

        private int mode = 0;
        /// <summary>
        /// Mode 0 is the wide single-column layout, 452 wide with a 402-wide value part; any other
        /// value gives the narrow 222-wide layout used in two columns. In both cases the delete
        /// button is moved to sit right after the value part.
        /// </summary>
        public int Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                if (mode == 0)
                {
                    this.Size = new System.Drawing.Size(452, 65);
                    btnValue.Size = new System.Drawing.Size(402, 65);
                    btnValue.Alignment = Windows.Forms.Alignment.AnchorCenter;
                    btnValue.Image = ImagesManager.General.Button402w;
                    btnValue.ActiveImage = ImagesManager.General.Button402w_Active;

                    btnDelete.Location = new System.Drawing.Point(402, 0);

                    this.Refresh();
                }
                else
                {
                    this.Size = new System.Drawing.Size(222, 65);
                    btnValue.Size = new System.Drawing.Size(172, 65);
                    btnValue.Alignment = Windows.Forms.Alignment.AnchorCenterLeft;
                    btnValue.TextMarin = 3;
                    btnValue.Image = ImagesManager.General.Button172w;
                    btnValue.ActiveImage = ImagesManager.General.Button172w_Active;

                    btnDelete.Location = new System.Drawing.Point(172, 0);

                    this.Refresh();
                }
            }
        }

        public double Value
        {
            get { return _value; }
            // The setter first recomputes decimals from LRV, URV and digits, then formats through
            // Decimals, so for frequency channels the dynamic count replaces that result.
            set
            {
                _value = value;
                FitDecimal(LRV, URV);
                btnValue.Text = SelreFen.Conversion.TextConverter.Format(_value, Decimals);
            }
        }

        public ucStepPointButton(bool isFrequecyChannel)
        {
            InitializeComponent();
            // Stays -1 until the owner assigns an index.
            Tag = -1;
            this.isFrequecyChannel = isFrequecyChannel;
            btnValue.Tapped += btnValue_Tapped;
            btnDelete.Tapped += btnDelete_Tapped;
            btnValue.AutoAdjustmentFont = true;
            btnValue.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            btnValue.Image = ImagesManager.General.UnitConverterLeft;
            btnValue.ActiveImage = ImagesManager.General.UnitConverterLeftActive;
            btnDelete.Image = ImagesManager.General.Close50w;
            btnDelete.ActiveImage = ImagesManager.General.Close50w_Active;
            btnDelete.TextVisible = false;
        }

        private void RegisterEvent(bool initial)
        {
            btnValue.Tapped -= btnValue_Tapped;
            btnDelete.Tapped -= btnDelete_Tapped;
            if (initial)
            {
                btnValue.Tapped += btnValue_Tapped;
                btnDelete.Tapped += btnDelete_Tapped;
            }
        }

        void btnDelete_Tapped(object sender, EventArgs e)
        {
            // Sends this entry's Tag so the owner knows which position to delete.
            if (btnCloseEvent != null) btnCloseEvent((int)Tag);
        }

        void btnValue_Tapped(object sender, EventArgs e)
        {
            // The entry box opens with the current _decimals as its precision.
            using (Components.NewNumericBox frm = new Components.NewNumericBox(LRV, URV, _decimals, unit))
            {
                frm.Title = StringsManager.GetString("Setpoint");
                frm.Value = Value;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The decimals are worked out again before storing, and the value is written
                    // to _value directly rather than through the Value setter.
                    FitDecimal(LRV, URV);
                    if (isFrequecyChannel)
                    {
                        _decimals = ESFrequencyChannel.GetDynamicDecimals(frm.Value, Units.GetUnitByName(unit), out digits);
                    }
                    _value = frm.Value;
                    btnValue.Text = SelreFen.Conversion.TextConverter.Format(_value, _decimals);

                    // Fires with the index from Tag so the owner can update the matching list
                    // entry.
                    ValueChangeEvent(Value, (int)Tag);
                }
            }
        }

        private void FitDecimal(double lrv, double urv)
        {
            // i is what TextConverter.Integerbits returns for the larger magnitude of the two
            // limits, truncated to long. The result keeps the total at Math.Min(7, digits): with
            // digits 7 and i 3 that gives 4 decimals, and once i reaches that total it gives 0.
            int i = SelreFen.Conversion.TextConverter.Integerbits((long)Math.Max(Math.Abs(lrv), Math.Abs(urv)));
            _decimals = i < Math.Min(7, digits) ? Math.Min(7, digits) - i : 0;
        }
    }
}
