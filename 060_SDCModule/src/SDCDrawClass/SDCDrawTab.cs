using System;
using System.Diagnostics;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Little more co complicated than a pages as it has none visual SDC DRAW components that needs contrcutng and populationg
    /// with values.
    /// </summary>
    public class SDCDrawTab : SDCDrawLayout
    {

        /// <summary>
        /// Occurs when [SDC tab rebuild event].
        /// </summary>
        public event SDCContainerRebuildEventHandler SDCTabRebuildEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="SDCDrawTab"/> class.
        /// </summary>
        /// <param name="parentDrawBase">The parent draw base.</param>
        public SDCDrawTab(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_tab, parentDrawBase)
        {
            // A tab starts on its first page.
            this.PageNumber = 0;
        }


        /// <summary>
        /// Nothing is filled in for a tab; always succeeds.
        /// </summary>
        /// <param name="selfSymbolID">The self symbol id.</param>
        /// <param name="parentHistory">The parent history.</param>
        /// <param name="updateMenuTreePtr">The update menu tree PTR.</param>
        /// <returns>
        /// 0 all is OK
        /// </returns>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            return 0;
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <param name="hCmenuTreePtr">The h cmenu tree PTR.</param>
        /// <returns></returns>
        public RETURNCODE AddPage(IntPtr hCmenuTreePtr)
        {
            RETURNCODE returnValue = RETURNCODE.SUCCESS;


            int insertedIndex = -1;
            menuItemDrawingStyles Mds =
                SDChCmenuInterface.SDChCmenuItemGetDrawAs(hCmenuTreePtr);
            // Only menu items drawn as pages belong in a tab; this check is active only in debug
            // builds.
            System.Diagnostics.Debug.Assert(Mds == menuItemDrawingStyles.mds_page);


            SDCDrawBase newChild =
                this.NewDraw(menuItemDrawingStyles.mds_page);

            if (newChild != null)
            {

                // Both copies are overwritten by the out calls below, so the values read here
                // serve only as starting values.
                LeafData construct = newChild.ObjectLocation;
                menuHist history = newChild.ObjectHistory;
                SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out construct, hCmenuTreePtr);
                newChild.ObjectLocation = construct;
                SDChCmenuInterface.SDChCmenuItemGetHistory(hCmenuTreePtr, out history);


                // A page whose relative fill returns 0 is disposed and left out, yet the method
                // still returns SUCCESS; only a failure to create the page returns FAILURE.
                if (newChild.FillRelative(
                       SDChCmenuInterface.hCmenuItemGetRef(hCmenuTreePtr)) != 0)
                {
                    newChild.CopyMenuObjectBoolAttribute(hCmenuTreePtr);
                    newChild.FillSelf(0, history, hCmenuTreePtr);
                    newChild.ObjectHistory = history;

                    // insertedIndex is recorded but not returned.
                    insertedIndex = this.DrawList.Count;
                    this.DrawList.Add(newChild);
                }
                else
                {
                    newChild.Dispose();
                    newChild = null;
                }
            }
            else
            {
                returnValue = RETURNCODE.FAILURE;
            }
            return returnValue;
        }

        /// <summary>
        /// Fills the size.
        /// </summary>
        public override void FillSize()
        {
            int maxWidth = 0;
            int maxHeight = 0;
            // Each page is sized first, so the tab takes the largest width and the largest height
            // over all its pages.
            foreach (SDCDrawBase page in DrawList)
            {
                page.FillSize();
                if (page.ObjectLocation.DrawSize.xPoint > maxWidth)
                {
                    maxWidth = page.ObjectLocation.DrawSize.xPoint;
                }
                if (page.ObjectLocation.DrawSize.yPoint > maxHeight)
                {
                    maxHeight = page.ObjectLocation.DrawSize.yPoint;
                }

            }//end foreach

            LeafData cloned = ObjectLocation;
            cloned.DrawSize.xPoint = maxWidth;
            // One extra row is added to the tallest page, for example a 10 row page gives a tab 11
            // rows high.
            cloned.DrawSize.yPoint = maxHeight + (int)1;
            this.ObjectLocation = cloned;
        }

        /// <summary>
        /// Rebuild the page.
        /// </summary>
        /// <param name="symbolID">The symbol ID.</param>
        /// <returns>Always <c>false</c>.</returns>
        public override bool Rebuild(int symbolID)
        {
            bool returnValue = false;
            // The position is computed here but not used later in the method.
            ControlPoint relativePos = new ControlPoint() { xPoint = 1, yPoint = 1 };
            SDCDrawPage drawPage = null;

            relativePos.xPoint = relativePos.xPoint + (this.ObjectLocation.LeftTopPosition.xPoint - 1);
            relativePos.yPoint = relativePos.yPoint + (this.ObjectLocation.LeftTopPosition.yPoint - 1);

            // The extra row matches the row FillSize adds above the pages.
            relativePos.yPoint += 1;



            // A rebuild already running on the tab itself skips all of its children.
            if (!this.IsRebuilding)
            {
                foreach (SDCDrawBase aDrawing in this.DrawList)
                {
                    // Display types below 6 and tabs count as page-like containers; items of other
                    // types are skipped.
                    if (((int)aDrawing.DisplayType) < 6 ||
                        aDrawing.DisplayType == menuItemDrawingStyles.mds_tab)
                    {
                        // If the entry is not an SDCDrawPage the cast gives null; a nested tab is
                        // then rebuilt on its own and any other entry is skipped.
                        drawPage = aDrawing as SDCDrawPage;
                        if (drawPage == null)
                        {
                            SDCDrawTab nestedTab = aDrawing as SDCDrawTab;
                            if (nestedTab != null)
                            {
                                returnValue = returnValue || nestedTab.Rebuild(symbolID);
                            }
                            continue;
                        }
                        if (drawPage.IsRebuilding)
                        {
                            // A page marked as rebuilding is torn down and rebuilt from its start
                            // tree, and its history is written back afterwards.
                            drawPage.Destroy(drawPage.SymbolID);
                            menuHist history = drawPage.ObjectHistory;
                            drawPage.MenuTree2DrawList(drawPage.StartTreePtr, ref history);
                            drawPage.ObjectHistory = history;
                            drawPage.TriggerRebuild((int)drawPage.SymbolID);
                            if (this.SDCTabRebuildEvent != null)
                            {
                                // The event passes the tab's own symbol ID, not the page's.
                                this.SDCTabRebuildEvent((int)SymbolID);
                            }

                        }
                        else
                        {
                            // Because of the short-circuit, once one page returns true the later
                            // pages are not rebuilt.
                            returnValue = returnValue || drawPage.Rebuild(symbolID);
                        }

                    }
                }//end foreach
            }
            // The collected result is ignored, so callers always get false.
            return false;
        }


    }
}
