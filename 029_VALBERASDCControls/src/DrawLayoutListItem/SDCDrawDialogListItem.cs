/*
 * Opens a dialog-type draw item as a modal item list when its list entry is tapped. The tap
 * handler rebuilds the SDCDrawDialog's contents with FillSelf, passing a menuHist that describes
 * the dialog context. It then shows an SDCDrawItemListForm over the same ddDrawData and calls
 * Destroy on the dialog after the form closes. Both constructors defer to SDCDrawLayoutListItem,
 * which holds the ddDrawData the handler reads.
 */
using System;
using VALBERA.Windows;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.Forms;

namespace VALBERA.SDCControls.DrawLayoutListItem
{
    public class SDCDrawDialogListItem : SDCDrawLayoutListItem
    {
        protected SDCDrawDialogListItem():base()
        {}

        public SDCDrawDialogListItem(SDCDrawDialog ddData):base(ddData)
        {
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            // Taps on items whose data is missing, disposed, or not an SDCDrawDialog do nothing.
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                SDCDrawDialog sdd = ddDrawData as SDCDrawDialog;
                if (sdd != null)
                {
                    // Destroy runs here only when DrawList already holds entries, so an earlier
                    // fill is released before FillSelf runs with the same SymbolID.
                    if (sdd.DrawList.Count > 0)
                    {
                        sdd.Destroy(sdd.SymbolID);
                    }

                    // inMethDlg is true when the dialog has any extern buttons, and expTblDlg
                    // follows IsSingleMenuItem.
                    menuHist tbMenuHist = new menuHist()
                    {
                        dlgInPath = true,
                        grpDepthHit = false,
                        inPopMenu = false,
                        inReview = false,
                        parentStyle = menuItemDrawingStyles.SM_SDCDRAWDIALOG,
                        inMethDlg = sdd.ExternButtonCount > 0,
                        expTblDlg = sdd.IsSingleMenuItem,
                    };

                    sdd.FillSelf(sdd.SymbolID, tbMenuHist, IntPtr.Zero);
                    SDCDrawItemListForm itemListForm = new SDCDrawItemListForm(this.ddDrawData,true);
                    try
                    {
                        // The form is shown only if InitialForm succeeds, but it is disposed in
                        // either case.
                        if (itemListForm.InitialForm())
                        {
                            itemListForm.ShowDialog();
                        }
                    }
                    finally
                    {
                        if (itemListForm != null)
                            itemListForm.Dispose();
                    }

                    // This is re-checked after the modal form returns, so Destroy is called only
                    // on data that is still live.
                    if (ddDrawData != null && !ddDrawData.IsDisposed)
                        sdd.Destroy(sdd.SymbolID);
                }
            }
        }
    }
}
