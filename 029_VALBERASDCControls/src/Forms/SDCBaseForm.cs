using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.UI.Components;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// Base of the SDC screens (480 x 800): a title bar on top and the SDC tool bar at the foot.
    /// A screen builds its content in InitialForm before it is shown; false means there is
    /// nothing to show. While active, the variables in updateSymbolList are refreshed.
    /// </summary>
    public class SDCBaseForm : ucThreadForm
    {
        protected ucTitleBar titleBar;
        protected SDCToolBar sdcToolBar;

        /// <summary>
        /// The variables the screen shows that the engine keeps refreshed while it is active.
        /// </summary>
        protected List<IntPtr> updateSymbolList = new List<IntPtr>();

        public SDCBaseForm()
        {
            this.titleBar = new ucTitleBar();
            this.sdcToolBar = new SDCToolBar();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.sdcToolBar.Location = new Point(0, 800 - this.sdcToolBar.Height);
            this.sdcToolBar.Name = "sdcToolBar";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.sdcToolBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ResumeLayout(false);
        }

        public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }

        public virtual bool InitialForm()
        {
            return true;
        }

        /// <summary>
        /// An active screen hands its variables to the engine as the ones to refresh.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (updateSymbolList.Count > 0)
            {
                SDCModule.SDCModule.SDCInstance.RefreshActiveVariableList(updateSymbolList);
            }
        }
    }
}
