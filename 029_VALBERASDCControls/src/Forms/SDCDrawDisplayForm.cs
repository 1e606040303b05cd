/*
 * A concrete display form that subscribes to the item's update event. It refreshes the title on
 * label or range updates and the value on data or range updates, and unsubscribes when disposed.
 */
using System;
using VALBERA.SDCControls.DrawBaseListItem;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALBERA.Windows.Forms;
using System.Windows.Forms;
using VALBERA.Resources;
namespace VALBERA.SDCControls.Forms
{
    public class SDCDrawDisplayForm:SDCDrawBaseUpdateDisplayForm
    {
        public SDCDrawDisplayForm()
            : base()
        {
        }
        public SDCDrawDisplayForm(SDCDrawBase ddData)
            : base(ddData)
        {
            if (mainDrawData != null)
            {
                // Removing before adding keeps a single subscription. Delegates with the same
                // target and method compare equal, and removing one that is absent does nothing.
                mainDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
                mainDrawData.SDCControlUpdateEvent += new SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
        }

        protected override bool Update(UpdateType updateType, Int32 symbolID)
        {
            if (mainDrawData != null)
            {
                // A RANGE_UPDATE passes both checks, so it refreshes both the title and the value.
                if (updateType == UpdateType.RANGE_UPDATE || updateType == UpdateType.LABEL_UPDATE)
                {
                    this.Title = mainDrawData.GetLabel();
                }

                if (updateType == UpdateType.RANGE_UPDATE || updateType == UpdateType.DATA_UPDATE)
                {
                    // If the refresh actions fail, the previous text stays on screen.
                    if (mainDrawData.DoRefreshActions() == RETURNCODE.SUCCESS)
                    {
                        this.sdcDisplayBox.Text = mainDrawData.GetDisplayValue();
                    }
                }
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            // Must run before base.Dispose, because the base class sets mainDrawData to null when
            // disposing is true. After that the handler could no longer be removed.
            if (mainDrawData != null)
            {
                mainDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
            base.Dispose(disposing);
        }
    }
}
