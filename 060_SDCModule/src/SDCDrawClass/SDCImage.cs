/*
 * Wraps a frame handle and, when the handle is non-zero, reads its language code, size and image
 * bytes through SDChCimageItemInterface once, in the constructor.
 */
using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCImage
    {
        public string LanguageCode { get; protected set; }
        public UInt32 ImageSize { get; protected set; }
        public Byte[] ImageData { get; protected set; }
        public IntPtr hCframePtr { get; protected set; }

        public SDCImage(IntPtr hcframePtr)
        {
            this.hCframePtr = hcframePtr;
            // A zero handle skips every read, so LanguageCode and ImageData stay null and
            // ImageSize stays zero.
            if (hcframePtr != IntPtr.Zero)
            {
                LanguageCode = SDChCimageItemInterface.GethCframeLangueCode(this.hCframePtr);
                ImageSize = SDChCimageItemInterface.SDChCframeGetSize(this.hCframePtr);
                ImageData = SDChCimageItemInterface.GetImageData(this.hCframePtr);
            }
        }
    }
}
