using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// An image of the DD menu tree. Its picture is read in the engine's language; an image may
    /// link to another item (opened when the image is tapped) or to a text.
    /// </summary>
    public class SDCDrawImage : SDCDrawBase
    {
        /// <summary>
        /// The picture read by RetrieveImage, else null.
        /// </summary>
        public SDCImage ImageInfo { get; protected set; }

        public SDCDrawImage(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_image, parentDrawBase)
        {
        }

        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero ID keeps the SymbolID already set.
            if (selfSymbolID != 0)
            {
                this.SymbolID = selfSymbolID;
            }
            return 1;
        }

        /// <summary>
        /// Reads the image's picture in the engine's language into ImageInfo.
        /// </summary>
        public RETURNCODE RetrieveImage()
        {
            ImageInfo = null;
            SDCModule m = SDCModule.SDCInstance;
            IntPtr item = this.GetItem();
            if (m == null || item == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            IntPtr frame;
            RETURNCODE ret = SDChCimageItemInterface.GethCframe(m.CurrentSDCDLL.CurrentDevice,
                SDChCimageItemInterface.SDChCimageItemGetImageIndex(item), m.SDCLanguage, out frame);
            if (ret == RETURNCODE.SUCCESS)
            {
                ImageInfo = new SDCImage(frame);
            }
            return ret;
        }

        public bool IsImageLinkToString()
        {
            IntPtr item = this.GetItem();
            return item != IntPtr.Zero && SDChCimageItemInterface.SDChCimageItemIsLinkString(item);
        }

        /// <summary>
        /// The item the image links to, drawn in its own style under this image; null when the
        /// image links to nothing. The caller disposes it.
        /// </summary>
        public SDCDrawBase GetImageLinkItem()
        {
            IntPtr item = this.GetItem();
            IntPtr linkItem = IntPtr.Zero;
            if (item == IntPtr.Zero
                || SDChCimageItemInterface.SDChCimageItemGetLinkItem(item, ref linkItem) != RETURNCODE.SUCCESS
                || linkItem == IntPtr.Zero)
            {
                return null;
            }
            SDCDrawBase linkDraw = NewDraw(linkItem.SDChCmenuItemGetDrawAs());
            if (linkDraw != null && linkDraw.FillRelative(linkItem.hCmenuItemGetRef()) == 0)
            {
                linkDraw.Dispose();
                linkDraw = null;
            }
            return linkDraw;
        }

        public override void StaleDynamics()
        {
        }
    }
}
