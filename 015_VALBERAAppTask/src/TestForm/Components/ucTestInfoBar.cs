/*
 * Draws a one-row status strip for the running point currently under test, showing the cycle
 * count, setpoint, process direction arrow and, for points with several readings, the reading
 * number. Assigning RunningPointList subscribes the control to the list's point-change event. The
 * handler stores the new point on the UI thread, subscribes to that point's reading-index event
 * and repaints. OnPaint composes the whole strip off-screen and copies it to the control in one
 * call.
 */
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Documenting.Base;
using SelreFen.OS;
using SelreFen.Conversion;

namespace VALBERA.App.Task.TestForm.Components
{
    public class ucTestInfoBar : ucUserControl
    {
        #region User Codes
        public ucTestInfoBar()
        {
            InitializeComponent();

            this.BackColor = VALBERA.Resources.ThemesManager.Theme.LabelBoxBackColor;
            this.ForeColor = VALBERA.Resources.ThemesManager.Theme.InfoTextClr;

            this.Font = new Font("Lucida Sans Unicode", 12);
        }

        /// <summary>
        /// Null points and points flagged IsAutoSkip leave the displayed point unchanged, but the
        /// strip is still repainted if it is visible.
        /// </summary>
        void _RunningPointList_OnRunningPointChanged(TRunningPointList sender, TRunningPoint curPoint, TRunningPoint prePoint, RunningPointActionType changedType)
        {
            UIHelper.UIThreadSafe(this, () => 
            {
                if (curPoint != null && !curPoint.IsAutoSkip)
                {
                    this.CurrentPoint = curPoint;

                    if (this.CurrentPoint is TProcessRunningPoint && (this.CurrentPoint as TProcessRunningPoint).ReadingCount > 1)
                    {
                        // Removing before adding keeps the handler from being attached twice when
                        // the same point is reported again. The event is only wired when the point
                        // takes more than one reading, the only case whose display depends on the
                        // index.
                        this.CurrentPoint.OnReadingIndexChanged -= new RunningPointReadingIndexChangedHandler(this.CurrentPoint_OnReadingIndexChanged);
                        this.CurrentPoint.OnReadingIndexChanged += new RunningPointReadingIndexChangedHandler(this.CurrentPoint_OnReadingIndexChanged);
                    }
                }

                if (this.Visible)
                    this.Refresh();
            } );
        }

        void CurrentPoint_OnReadingIndexChanged(TRunningPoint processRunningPoint, int readingIndex, RunningPointActionType actionType)
        {
            UIHelper.UIThreadSafe(this, () => 
            {
                if (this.Visible)
                    this.Refresh();    
            });
        }

        #region Overridable Method

        /// <summary>
        /// Everything is drawn into a bitmap of the control's size and copied to the screen at the
        /// end, after which the graphics, bitmap and clip region are disposed. Without a current
        /// point only the background is drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bmp);
            Region clpRgn = new Region(this.ClientRectangle);
            g.Clip = clpRgn;
            g.Clear(this.BackColor);

            int dtFormat = 0x48800 | 0x4;

            // RepeatIndex is zero-based, so the first of three repeats shows as 1/3. The text
            // columns start at x 5, 210, 430 and 540.
            if (this.CurrentPoint != null)
            {
                //循坏次数
                string text = string.Format("{0} {1}/{2}", StringsManager.GetString("Task_CycleCount"), this.CurrentPoint.RepeatIndex + 1, this.RunningPointList.Repeats);
                Native.DrawText(g, text, this.Font, this.ForeColor, new Rectangle(5, 0, 200, this.Height), dtFormat);

                //设定点
                string point = string.Format("{0}:{1}", StringsManager.GetString("Setpoint"),TextConverter.Format((float)this.CurrentPoint.SetValue, this.CurrentPoint.SetValue.Decimals));
                Native.DrawText(g, point, this.Font, this.ForeColor, new Rectangle(210, 0, 200, this.Height), dtFormat);

                //process direction
                Image dirImage;
                // Any direction other than Up gets the down arrow.
                if (this.CurrentPoint.ProcessDirection ==VALBERA.Documenting.Common.ProcessDirection.Up )
                    dirImage = ImagesManager.General.UpArrow;
                else
                    dirImage = ImagesManager.General.DownArrow;
                GraphicsHelper.DrawImageWithDefaultColorKey(g, dirImage,
                                        new Rectangle(430, (this.Height - dirImage.Height) / 2, dirImage.Width, dirImage.Height),
                                        Alignment.VCenter | Alignment.Right);

                //拍摄次数
                if (this.CurrentPoint is TProcessRunningPoint)
                {
                    TProcessRunningPoint pPoint = this.CurrentPoint as TProcessRunningPoint;
                    // The index wraps by ReadingCount: with 3 readings and CurrentReadingIndex 5,
                    // 5 % 3 + 1 gives 3/3.
                    if (pPoint.ReadingCount > 1)
                    {
                        string strTake = string.Format("{0}/{1}", pPoint.CurrentReadingIndex % pPoint.ReadingCount + 1, pPoint.ReadingCount); ;
                        Native.DrawText(g, strTake, this.Font, this.ForeColor, new Rectangle(540, 0, 195, this.Height), dtFormat);
                    }
                }
                else if (this.CurrentPoint is TContactRunningPoint)
                {
                    TContactRunningPoint cPoint = this.CurrentPoint as TContactRunningPoint;
                    string strTake = StringsManager.GetString("");
                    Native.DrawText(g, strTake, this.Font, this.ForeColor, new Rectangle(540, 0, 195, this.Height), dtFormat);
                }
            }

            e.Graphics.DrawImage(bmp, 0, 0, new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);

            g.Dispose();
            bmp.Dispose();
            clpRgn.Dispose();
        }

        #endregion

        /// <summary>
        /// Last point accepted from the list's change event, read by OnPaint.
        /// </summary>
        private TRunningPoint CurrentPoint
        {
            get { return ct; }
            set { ct = value;  }
        }
        private TRunningPoint ct;
        #endregion

        #region Property
        /// <summary>
        /// Changing the list detaches from the old one and clears the displayed point, so only the
        /// background is drawn until the new list reports a point. Assigning the same list again
        /// does nothing.
        /// </summary>
        public TRunningPointList RunningPointList
        {
            get { return _runningPointList; }
            set 
            {
                if (this._runningPointList != value)
                {
                    if (this._runningPointList != null)
                        this._runningPointList.OnRunningPointChanged -= new RunningPointChangedHandler(this._RunningPointList_OnRunningPointChanged);

                    this._runningPointList = value;
                    this.CurrentPoint = null;
                    if (this._runningPointList != null)
                    {
                        // Removing before adding keeps the control subscribed only once.
                        this._runningPointList.OnRunningPointChanged -= new RunningPointChangedHandler(this._RunningPointList_OnRunningPointChanged);
                        this._runningPointList.OnRunningPointChanged += new RunningPointChangedHandler(this._RunningPointList_OnRunningPointChanged);
                    }
                }
            }
        }
        private TRunningPointList _runningPointList = null;
        #endregion

        #region Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucTestInfoBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ucTestInfoBar";
            this.Size = new System.Drawing.Size(480, 40);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
