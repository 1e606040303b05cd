/*
 * Declares entry points into SDCDll.dll for image items and their frames, and wraps the ones that
 * need checks or copying into managed objects. A caller gets frame handles from a device handle
 * and an image index through GethCframe or GethCframeList, then reads a frame's bytes with
 * GetImageData or its language code with GethCframeLangueCode. Native arrays and strings that the
 * wrappers copy are released afterwards through SDCGeneralInterface helpers, so managed callers
 * only ever hold copies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    internal class SDChCimageItemInterface
    {
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDCGethCframeList(IntPtr currentDevice, int imageIndex, out IntPtr hCFramePtrArray, out int hCFramePtrArraySize);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDCGethCframe(IntPtr currentDevice, int hCimageIndex, [MarshalAs(UnmanagedType.LPWStr)]string languageCode, out IntPtr targethCframePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int SDCGethCimageListCount(IntPtr currentDevice);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCimageItemGetLinkItem(IntPtr hCImageItemPtr, ref IntPtr imageLinkItem);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        protected static extern RETURNCODE SDChCimageItemGetLinkString(IntPtr hCimageItemPtr, out IntPtr linkString);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int SDChCimageItemGetImageIndex(IntPtr hCimageItemPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool SDChCimageItemIsLinkString(IntPtr hCimageItemPtr);

        /// <summary>
        /// Returns a Unicode string of the languageCode of the Image.
        /// </summary>
        /// <param name="hCframePtr"></param>
        /// <param name="holdCstringPtr"></param>
        /// <returns></returns>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        protected static extern IntPtr SDChCframeGetLanguageCode(IntPtr hCframePtr, out String holdCstringPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern uint SDChCframeGetSize(IntPtr hCframePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDChCframeGetData(IntPtr hCframePtr);

        /// <summary>
        /// Wrapper for SDCGethCframe, tests parameters and language code.
        /// </summary>
        /// <param name="currentDevice"></param>
        /// <param name="hCimageIndex"></param>
        /// <param name="languageCode"></param>
        /// <param name="targethCframePtr"></param>
        /// <returns></returns>
        public static RETURNCODE GethCframe(IntPtr currentDevice, int hCimageIndex, string languageCode, out IntPtr targethCframePtr)
        {
            // Set before any check so that every early return leaves the caller with IntPtr.Zero
            // rather than an unassigned handle.
            targethCframePtr = IntPtr.Zero;
            if (currentDevice == IntPtr.Zero || hCimageIndex < 0)
            {
                return RETURNCODE.FAILURE;
            }

            // Only these five bar-delimited codes pass through unchanged; anything else, including
            // null or "en" without bars, is replaced, so "|pt|" becomes "|en|".
            if(languageCode != "|en|" && languageCode != "|es|" && languageCode != "|fr|" && languageCode != "|de|" && languageCode != "|it|")
            {
                languageCode = "|en|";
            }

            return SDCGethCframe(currentDevice, hCimageIndex, languageCode, out targethCframePtr);
        }

        public static RETURNCODE GethCframeList(IntPtr currentDevice, int hCimageIndex, out List<IntPtr> imageList)
        {
            // The list stays null on a bad handle or index, on a native failure, and also when the
            // native call succeeds with a size of 0, so a SUCCESS result can still come with a
            // null list.
            imageList = null;

            if (currentDevice == IntPtr.Zero || hCimageIndex < 0)
            {
                return RETURNCODE.FAILURE;
            }

            RETURNCODE retval = RETURNCODE.SUCCESS;
            IntPtr imageArray = IntPtr.Zero;
            int imageArraySize = 0;
            retval = SDCGethCframeList(currentDevice, hCimageIndex, out imageArray, out imageArraySize);
            if (retval == RETURNCODE.SUCCESS && imageArraySize > 0)
            {
                // Copy the data as list of IntPtr.
                retval = SDCGeneralInterface.CopyPtrArrayToPtrList(out imageList, imageArray, imageArraySize);
            }

            // Reached on every path past the argument check, including a failed native call or an
            // empty result, once any copy into the list is done.
            SDCGeneralInterface.SDCDeleteTempPtrArray(imageArray);

            return retval;
        }

        /// <summary>
        /// Wrapper for SDChCframeGetLanguageCode, tests parameters and language code.
        /// </summary>
        /// <param name="hCframePtr"></param>
        /// <returns></returns>
        public static string GethCframeLangueCode(IntPtr hCframePtr)
        {
            if(hCframePtr == IntPtr.Zero)
            {
                return String.Empty;
            }

            String retval = String.Empty;
            String holdPtr;
            // The text comes from the returned pointer, not from the out string; a zero pointer
            // leaves the result as an empty string.
            IntPtr langPtr = SDChCframeGetLanguageCode(hCframePtr, out holdPtr);
            if(langPtr != IntPtr.Zero)
            {
                retval = Marshal.PtrToStringUni(langPtr);
            }

            return retval;
        }

        /// <summary>
        /// Returns null when the handle is zero, the native data pointer is zero, or the reported
        /// size is 0; otherwise returns a new array of exactly that many bytes.
        /// </summary>
        public static byte[] GetImageData(IntPtr hCframePtr)
        {
            byte[] imageData = null;

            IntPtr pImageData = IntPtr.Zero;
            uint imageDataSize = 0;
            if (hCframePtr != IntPtr.Zero)
            {
                pImageData = SDChCframeGetData(hCframePtr);
                // The size is read separately from the pointer, and both must be nonzero before
                // anything is copied.
                imageDataSize = SDChCframeGetSize(hCframePtr);

                if(pImageData != IntPtr.Zero && imageDataSize != 0)
                {
                    imageData = new byte[imageDataSize];
                    Marshal.Copy(pImageData, imageData, 0, (int)imageDataSize);
                }
            }

            return imageData;
        }

        public static String GetLinkString(IntPtr hCframePtr)
        {
            String retval = String.Empty;

            IntPtr pLinkString = IntPtr.Zero;
            if(hCframePtr != IntPtr.Zero)
            {
                // An empty string results from a failed call or a zero pointer; with a zero handle
                // the native call is skipped and the string stays empty.
                if (SDChCimageItemGetLinkString(hCframePtr, out pLinkString) == RETURNCODE.SUCCESS && pLinkString != IntPtr.Zero)
                {
                    retval = Marshal.PtrToStringUni(pLinkString);
                }
                else
                {
                    retval = String.Empty;
                }

                // Runs after the Unicode text has been copied into a managed string, and on the
                // failure path too, so the native buffer is released either way.
                SDCGeneralInterface.SDCDeleteWchartArray(pLinkString);
            }


            return retval;
        }
    }
}
