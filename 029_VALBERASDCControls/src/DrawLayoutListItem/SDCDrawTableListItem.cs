/*
 * Lets a list item open a table of submenu entries for a draw layout when tapped. On a tap, the
 * sending grid is disabled and a timer is started. A worker thread fills the layout through
 * FillSelfForTable while the tapping thread loops until the worker sets a flag or the timer's tick
 * count hits its limit. The timer thread, the worker and the tap handler share timeCount and the
 * two flags. After a timeout, the layout contents are destroyed and a message popup is shown.
 * Otherwise a modal item list form is opened over the layout, which is destroyed when the form
 * closes.
 */
using System;
using System.Text;
using VALBERA.SDCControls.Forms;
using SDCModule.SDCDrawClass;
using SDCDrawClass = SDCModule.SDCDrawClass;
using SDCModule;
using System.Windows.Forms;
using VALBERA.SDCControls.BaseComponent;
using System.Threading;
using VALBERA.UI.Components.PopupForms;
using VALBERA.SDCControls.Resources;
using SelreFen.IO.Log;

namespace VALBERA.SDCControls.DrawLayoutListItem
{
    /// <summary>
    /// 復合式ListItem
    /// 是在DrawLayout下的表格List Item
    /// </summary>
    public class SDCDrawTableListItem : SDCDrawLayoutListItem
    {
        /// <summary>
        /// Tick limit before the fetch is abandoned. With the first tick at 50 ms and later ticks
        /// every 500 ms, tick 120 arrives at 50 + 119 × 500 = 59,550 ms, about one minute.
        /// </summary>
        const byte MaxTimeCount = 120;

        /// <summary>
        /// Kept for the item's lifetime so the splash popup opened during the wait can be closed
        /// with the same ID.
        /// </summary>
        Guid showSplashingPopupID = Guid.NewGuid();
        private bool showSplashingPopupFlag = false;

        protected SDCDrawTableListItem() : base()
        {

        }

        public SDCDrawTableListItem(SDCDrawClass.SDCDrawLayout ddData)
            : base(ddData)
        {
            // A due time of Infinite keeps the timer idle until a tap calls Change; the protected
            // constructor leaves it null.
            timer = new System.Threading.Timer(new TimerCallback(TimeCallBackHandler), null, Timeout.Infinite, 1000);
        }


        /// <summary>
        /// Refreshes the header text from the layout label and leaves it unchanged once the layout
        /// is disposed.
        /// </summary>
        public override void Rebuild()
        {
            //依指定DrawIdx來更新所屬Label
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                HeadText = ddDrawData.GetLabel();
            }
        }

        private System.Threading.Timer timer = null;
        private byte timeCount = 0;

        /// <summary>
        /// Set by the worker thread after FillSelfForTable returns, and read by the wait loop in
        /// the tap handler.
        /// </summary>
        private bool fillSelfForTableFlag = false;

        private void TimeCallBackHandler(object sth)
        {
            // Runs on a thread-pool thread, and the wait loop uses this counter as its clock.
            timeCount++;
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (ddDrawData != null && ddDrawData.IsDisposed == false)
                {
                    if (ddDrawData is SDCDrawLayout)
                    {
                        //SDCListItem 此值为False,等待讯息回应，完成後再设回True
                        (sender as ucSDCDrawBasePageGrid).Enabled = false;
                        //start wait timer
                        if (timer != null)
                        {
                            timeCount = 0;
                            // The first tick comes after 50 ms and then one every 500 ms, so
                            // timeCount reaches 3 at about 1050 ms.
                            timer.Change(50, 500);
                        }

                        showSplashingPopupFlag = false;

                        fillSelfForTableFlag = false;
                        Thread thGetFillForTable = new Thread(delegate()
                        {
                            SDCDrawLayout dl = ddDrawData as SDCDrawLayout;
                            uint symbolID = ddDrawData.SymbolID;
                            menuHist par = new menuHist();
                            par.parentStyle = (menuItemDrawingStyles)23;
                            dl.FillSelfForTable(symbolID, par);
                            fillSelfForTableFlag = true;
                        });
                        thGetFillForTable.Start();
                        // Holds the tapping thread here until the worker finishes or the limit is
                        // reached; the splash popup appears only after the third tick.
                        while (timeCount < MaxTimeCount && fillSelfForTableFlag == false)
                        {
                            if (timeCount >= 3)
                            {
                                GlobalPopupManager.ShowSplashingPopup(showSplashingPopupID, SDCControlResourceManager.GetString("SDC_GET_SUBMENU"), SDCControlResourceManager.GetString("SDC_HART_Setup"));
                                showSplashingPopupFlag = true;
                            }
                        }
                        (sender as ucSDCDrawBasePageGrid).Enabled = true;
                        // Stops the timer but keeps timeCount, so the check below can tell a
                        // timeout from a completed fill.
                        timer.Change(Timeout.Infinite, 500);
                        if (showSplashingPopupFlag) GlobalPopupManager.CloseSplashingPopup(showSplashingPopupID);

                        // On timeout the worker is aborted, the partly filled layout is destroyed
                        // and the grid is never opened.
                        if (timeCount >= MaxTimeCount)
                        {
                            try
                            {
                                thGetFillForTable.Abort();
                            }
                            catch (Exception thEx)
                            {
                                LogHelper.WriteDebug(this.GetType(), "Thread.Abort() err:" + thEx.Message);
                            }
                            LogHelper.WriteDebug(this.GetType(), "FillSelfForTable() Timeout : Failed to get the submenu---:" + ddDrawData.GetLabel());
                            timeCount = 0;
                            if (ddDrawData != null && ddDrawData.IsDisposed == false) ddDrawData.Destroy(ddDrawData.SymbolID);
                            GlobalPopupManager.ShowMessagePopup(SDCControlResourceManager.GetString("SDC_GET_SUBMENU_TIMEOUT"), SDCControlResourceManager.GetString("SDC_HART_Setup"), MessageBoxButtons.OK, MessageBoxIcon.Information, 5000);
                            return;
                        }


                        // Shown modally only when InitialForm returns true; exceptions from the
                        // dialog go to the console and do not reach the outer catch.
                        using (SDCDrawItemListForm grid = new SDCDrawItemListForm(ddDrawData, true))
                        {
                            if (grid.InitialForm())
                            {
                                try
                                {
                                    grid.ShowDialog();
                                }
                                catch (Exception es)
                                {
                                    Console.WriteLine("Get Exception<<<<<<<<");
                                    Console.WriteLine(es.ToString());
                                    Console.WriteLine("Get Exception<<<<<<<<");
                                }
                            }
                        }
                        // The layout contents are destroyed after the dialog closes, so every tap
                        // fetches the table again.
                        if (ddDrawData != null && ddDrawData.IsDisposed == false)
                            ddDrawData.Destroy(ddDrawData.SymbolID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is only logged, so the tap handler does not
                // throw to its caller.
                LogHelper.WriteDebug(this.GetType(), "ItemClicked Excute Err:" + ex.Message);
            }
        }

        /// <summary>
        /// Adds no cleanup of its own and leaves disposal to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
            base.Dispose(disposing);
        }
    }
}
