/*
 * A small control for stepping along the X axis: left and right buttons sit on either side of a
 * title label and a time label, and taps on them are raised again as LeftTapped, RightTapped and
 * SetTimeTapped. It starts disabled, and setting Enable swaps the arrow images and label colors
 * and turns all four children on or off together. The shown time is plain text set by
 * SetTimeValue, separate from the Time property, which only stores a value. Painting builds the
 * whole control in an off-screen bitmap and copies it to the screen in one step.
 */
using System;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using SelreFen.OS;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.App.DataLogger.UI
{
    public partial class ucXControlButton : ucUserControl
    {
        public ucXControlButton()
        {
            InitializeComponent();
            // Layout is suspended while the theme fonts and colors replace the designer values,
            // then resumed once at the end.
            this.SuspendLayout();
            lblX.Font = new Font("Lucida Sans Unicode", 16F);
            lblX.BackColor = VALBERA.Resources.ThemesManager.Theme.LogControlBackColor;
            // The disabled fore color matches the starting _enable value of false, before Enable
            // is ever set.
            lblX.ForeColor = VALBERA.Resources.ThemesManager.Theme.LabelDisabledFore;
            lblTime.Font = new Font("Lucida Sans Unicode", 14F);
            lblTime.BackColor = VALBERA.Resources.ThemesManager.Theme.LogControlBackColor;
            lblTime.ForeColor = VALBERA.Resources.ThemesManager.Theme.LabelDisabledFore;
            btnLeft.BackColor = VALBERA.Resources.ThemesManager.Theme.LogControlBackColor;
            btnRight.BackColor = VALBERA.Resources.ThemesManager.Theme.LogControlBackColor;
            this.ResumeLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //超出ToolBar区域不进行刷新 去除闪烁效果
            Bitmap MemImage = new Bitmap(this.Width, this.Height);
            // All drawing goes to MemGraphics, clipped to the client area, and e.Graphics receives
            // a single DrawImage at the end.
            Graphics MemGraphics = Graphics.FromImage(MemImage);
            Region rg = new Region(this.ClientRectangle);
            MemGraphics.Clip = rg;

            GraphicsHelper.DrawBackground(MemGraphics, this);
            Color FrameColor = ThemesManager.Theme.LogControlBackColor;
            // Draws a rounded rectangle over the full control in the log control background color.
            Native.RoundRect(MemGraphics, System.Drawing.Drawing2D.DashStyle.Solid, 1, FrameColor, FrameColor, new Rectangle(0, 0, this.Width, this.Height), 8, 8);
            e.Graphics.DrawImage(MemImage, 0, 0);

            // The graphics, bitmap and region are created again on every paint, so each one is
            // disposed here.
            MemGraphics.Dispose();
            MemImage.Dispose();
            rg.Dispose();
        }

        private void SetEnable()
        {
            if (_enable)
            {
                btnLeft.Image = ImagesManager.DataLoggerControlPanel.XLeftMove_Active;
                btnRight.Image = ImagesManager.DataLoggerControlPanel.XRightMove_Active;
                lblX.ForeColor = Color.White;
                lblTime.ForeColor = Color.White;
            }
            else
            {
                btnLeft.Image = ImagesManager.DataLoggerControlPanel.XLeftMove;
                btnRight.Image = ImagesManager.DataLoggerControlPanel.XRightMove;
                lblX.ForeColor = VALBERA.Resources.ThemesManager.Theme.LabelDisabledFore;
                lblTime.ForeColor = VALBERA.Resources.ThemesManager.Theme.LabelDisabledFore;
            }
            // All four children follow the single _enable flag, so they are never enabled
            // separately.
            btnRight.Enabled = _enable;
            btnLeft.Enabled = _enable;
            lblTime.Enabled = _enable;
            lblX.Enabled=_enable;
            
        }

        #region 属性
        public event EventHandler LeftTapped;
        public event EventHandler RightTapped;
        public event EventHandler SetTimeTapped;

        private DateTime _time;
        /// <summary>
        /// Only stored; the text in lblTime changes only through SetTimeValue.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        private string _name;
        /// <summary>
        /// Setting the title writes straight through to lblX.
        /// </summary>
        public string Title
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                this.lblX.Text = value;
            }
        }

        private bool _enable = false;

        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
                SetEnable();
            }
        }
        #endregion

        #region 事件
        private void btnLeft_Tapped(object sender, EventArgs e)
        {
            // Raised again with the inner button as sender, not this control.
            if (LeftTapped != null)
            {
                LeftTapped(sender, e);
            }
        }
        private void btnRight_Tapped(object sender, EventArgs e)
        {
            if (RightTapped != null)
            {
                RightTapped(sender, e);
            }

        }

        /// <summary>
        /// lblX and lblTime both route here, so a tap on either label raises SetTimeTapped.
        /// </summary>
        private void Time_Tapped(object sender, EventArgs e)
        {
            if (SetTimeTapped != null)
            {
                SetTimeTapped(sender, e);
            }
        }
        #endregion

        #region 方法
        public void SetTimeValue(string time)
        {
            lblTime.Text = time;
        }
        #endregion
    }
}
