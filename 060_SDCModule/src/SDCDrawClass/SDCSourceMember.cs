using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// One member variable of a chart source.
    /// </summary>
    public class SDCSourceMember
    {
        public IntPtr hCVarPtr { get; protected set; }

        public SDCSourceMember(IntPtr hCVarPtr)
        {
            this.hCVarPtr = hCVarPtr;
        }
    }
}
