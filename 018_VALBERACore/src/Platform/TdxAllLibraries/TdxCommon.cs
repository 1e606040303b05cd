/*
 * Declares shared platform types: a choice between registry-backed and volatile parameter storage,
 * and a three-part unsigned version number.
 */
namespace VALBERA.Core.Platform.TdxAllLibraries
{
    public class TdxCommon
    {
        public enum ParamStorageType
        {
            StoreToRegistry = 0,
            StoreVolatile = 1
        }

        public struct tVersion
        {
            public uint Major;
            public uint Minor;
            public uint Build;
        }
    }
}
