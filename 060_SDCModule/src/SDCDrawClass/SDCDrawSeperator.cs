/*
 * Models a separator entry in the draw tree that takes nothing from the menu data and always
 * measures as an empty size.
 */
using System;
namespace SDCModule.SDCDrawClass
{
    public class SDCDrawSeperator : SDCDrawBase
    {
        public bool IsRowBreak;

        /// <summary>
        /// The drawing style passed to the base depends only on isRowBreak: 0x11 when it is true
        /// and 0x10 when it is false.
        /// </summary>
        public SDCDrawSeperator(bool isRowBreak, SDCDrawBase parentDrawBase)
            :base((menuItemDrawingStyles)((isRowBreak) ? 0x11 : 0x10),parentDrawBase)
        {
            IsRowBreak = isRowBreak;
        }

        #region Public Member Functions

        /// <summary>
        /// Returns 0 without reading any of its arguments.
        /// </summary>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {           
            return 0;
        }

        public override void FillSize()
        {
            // Clears the size and stores it back, so a separator always measures as empty.
            LeafData objectLocation = ObjectLocation;
            objectLocation.DrawSize.Clear();
            ObjectLocation = objectLocation;
        }
       
        #endregion

        #region Stale Functions
        public override void StaleDynamics()
        {
        }
        #endregion
    }
}
