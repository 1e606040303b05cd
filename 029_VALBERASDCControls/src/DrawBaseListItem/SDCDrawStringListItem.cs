/*
 * Wraps an SDCDrawString as a list item whose head text is the item's label, read only when the
 * data is present and not yet disposed.
 */
using VALBERA.Windows.Forms;
using SDCModule.SDCDrawClass;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
namespace VALBERA.SDCControls.DrawBaseListItem
{
    public class SDCDrawStringListItem : SDCDrawBaseListItem
    {

        public SDCDrawStringListItem(SDCDrawString baseData) : this()
        {
            // The reference is kept even when null or disposed; in those cases HeadText keeps its
            // default.
            this.ddDrawData = baseData;
            if (this.ddDrawData!=null && !this.ddDrawData.IsDisposed)
            {
                this.HeadText = this.ddDrawData.GetLabel();
            }
        }
        protected SDCDrawStringListItem() : base() 
        {

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            // The reference is dropped whatever the value of disposing.
            this.ddDrawData = null;
            base.Dispose(disposing);
        }
    }
}
