/*
 * Draws a battery icon that shows the charge level and, while charging, blinks a lightning mark. A
 * WinForms timer repaints the control every 600 ms. Each paint reads PowerManager and picks one of
 * three pictures: an abnormal-battery image when no battery is online; the fill plus alternating
 * big and small lightning when AC is online and the battery is charging but not full; otherwise
 * the fill alone. The fill rectangle is kept in scaled fields, which OnResize recomputes from
 * background-image pixels to control pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Core.Power;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{    
    public class ucChargingBattery : UserControl
    {
        /// <summary>
        /// Corners of the fill area, in the pixel coordinates of the unscaled background image.
        /// </summary>
        const int LEFT = 19;
        const int TOP = 38;
        const int BOTTOM = 171;
        const int RIGHT = 91;

        int _scaledLeft = 0;
        int _scaledRight = 0;
        int _scaledTop = 0;
        int _scaledBottom = 0;
        int _scaledLightingImageWidth = 0;
        int _scaledLightingImageHeight = 0;

        Image _BatBackgroundImg = ImagesManager.Battery.ChargingBackground;
        Image _LastLightingImage = ImagesManager.Battery.BigLighting;

        System.Windows.Forms.Timer _ChargingTimer = null;

        /// <summary>
        /// Hides Control.Visible with new, so the timer is started or stopped only when the
        /// property is set through a ucChargingBattery reference, not through a Control reference.
        /// </summary>
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                if (value == true)
                {
                    if (null != _ChargingTimer)
                        _ChargingTimer.Enabled = true;
                }
                else
                {
                    if (null != _ChargingTimer)
                        _ChargingTimer.Enabled = false;
                }
            }
        }

        public ucChargingBattery()
        {
            InitializeComponent();

            // The timer is enabled here in the constructor, so the control animates before Visible
            // is ever set.
            _ChargingTimer = new System.Windows.Forms.Timer();
            _ChargingTimer.Tick += new EventHandler(_ChargingTimer_Tick);
            _ChargingTimer.Interval = 600;
            _ChargingTimer.Enabled = true;
        }

        ~ucChargingBattery()
        {
            // Calls the base implementation directly, so the Dispose override below does not run
            // from the finalizer.
            base.Dispose(false);
        }

        void _ChargingTimer_Tick(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Scale factors are control size divided by background image size. For a control twice the
        /// image's size both factors are 2, so LEFT 19 becomes 38 and RIGHT 91 becomes 182. Without
        /// a background image both factors stay 1.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            float xScale = 1;
            float yScale = 1;
            if (null != _BatBackgroundImg)
            {
                xScale = (float)this.Width / _BatBackgroundImg.Width;
                yScale = (float)this.Height / _BatBackgroundImg.Height;
            }

            _scaledLeft = (int)(LEFT * xScale);
            _scaledRight = (int)(RIGHT * xScale);

            _scaledTop = (int)(TOP * yScale);
            _scaledBottom = (int)(BOTTOM * yScale);

            if (null != _LastLightingImage)
            {
                // The lightning size is scaled from whichever image _LastLightingImage holds at
                // resize time and is then used for both lightning images.
                _scaledLightingImageWidth = (int)(_LastLightingImage.Width * xScale);
                _scaledLightingImageHeight = (int)(_LastLightingImage.Height * yScale);
            }
        }

        private void DrawChargingBattery(Graphics g, int batPercent, Image ligthingImage)
        {
            // The fill grows upward from _scaledBottom. At scale 1 the area is 171 - 38 = 133
            // pixels high, so 50 percent fills 6650 / 100 = 66 pixels. Nothing is drawn when the
            // background image is null.
            if (null != _BatBackgroundImg)
            {
                // Create mem bitmap.
                Bitmap bitmap = new Bitmap(Width, Height);
                // Drawing goes into a memory bitmap cleared to the parent's back color, and that
                // bitmap reaches the screen in a single DrawImage call.
                Graphics graphics = Graphics.FromImage(bitmap);
                { // Fill background
                    if (null != this.Parent)
                        graphics.Clear(this.Parent.BackColor);
                }

                // Calc power pixel
                int powerHeightPixel = batPercent * (_scaledBottom - _scaledTop) / 100;

                // paint background
                GraphicsHelper.DrawImageWithDefaultColorKey(graphics, _BatBackgroundImg, new Rectangle(0, 0, Width, Height));   

                // Paint power
                graphics.FillRectangle(new SolidBrush(ThemesManager.Theme.StartingUpBatteryPercentClr), new Rectangle(
                    _scaledLeft, _scaledBottom - powerHeightPixel,
                    (_scaledRight - _scaledLeft), powerHeightPixel));

                // Paint lighting
                if (null != ligthingImage)
                {
                    // Centers the lightning image in the fill area: x = left + (area width - image
                    // width) / 2, and y is found the same way.
                    GraphicsHelper.DrawImageWithDefaultColorKey(graphics, ligthingImage, new Rectangle(
                        _scaledLeft + (_scaledRight - _scaledLeft - _scaledLightingImageWidth) / 2,
                        _scaledTop + (_scaledBottom - _scaledTop - _scaledLightingImageHeight) / 2,
                        _scaledLightingImageWidth,
                        _scaledLightingImageHeight));
                }

                // Real drawing.
                g.DrawImage(bitmap, 0, 0);

                // dispose malloc
                graphics.Dispose();
                graphics = null;
                bitmap.Dispose();
                bitmap = null;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (false == PowerManager.IsBatteryOnline)
            {
                // Create mem bitmap.
                Bitmap bitmap = new Bitmap(Width, Height);
                Graphics graphics = Graphics.FromImage(bitmap);
                { // Fill background
                    if (null != this.Parent)
                        graphics.Clear(this.Parent.BackColor);
                }
                // Draw a cross
                GraphicsHelper.DrawImageWithDefaultColorKey(graphics, ImagesManager.Battery.ChargingAbnormal, new Rectangle(0, 0, Width, Height));

                // Real drawing
                e.Graphics.DrawImage(bitmap, 0, 0);

                // dispose malloc
                graphics.Dispose();
                graphics = null;
                bitmap.Dispose();
                bitmap = null;
            }
            else if (PowerManager.IsACOnline && !PowerManager.BatteryInfo.IsFullyCharged && PowerManager.BatteryInfo.IsCharging)
            {
                // The image flips on every paint, not only on timer ticks, so any repaint switches
                // between big and small lightning.
                if (_LastLightingImage != ImagesManager.Battery.BigLighting)
                    _LastLightingImage = ImagesManager.Battery.BigLighting;
                else
                    _LastLightingImage = ImagesManager.Battery.SmallLighting;
                // Draw animation.
                DrawChargingBattery(e.Graphics, PowerManager.BatteryInfo.LifePercent, _LastLightingImage);
            }
            else
            {
                DrawChargingBattery(e.Graphics, PowerManager.BatteryInfo.LifePercent, null);
            }
        }

        /// <summary>
        /// Left empty because OnPaint covers the control from its memory bitmap; erasing first
        /// would paint the area twice.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // dummy funciton, clear double buffer paint.
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                if (null != _ChargingTimer)
                {
                    // Stops the timer before disposing it, so no further Tick repaints this
                    // control.
                    _ChargingTimer.Enabled = false;
                    _ChargingTimer.Dispose();
                    _ChargingTimer = null;
                }

                // The images came from ImagesManager properties; here the references are only
                // dropped, not disposed.
                _BatBackgroundImg = null;
                _LastLightingImage = null;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
        #endregion
    }
}
