/*
 * Holds five stack timing and node settings as a value type with sequential layout, so interop
 * marshalling passes the fields in their declared order.
 */
using System.Runtime.InteropServices;


namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// Sequential layout makes the marshalled field order follow the declaration order below, so
    /// reordering or retyping a field changes the layout that native code receives.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FFStackConfig
    {
        public ushort slotTime;
        public byte maxReplyDelay;
        public byte minInterPduDelay;
        public byte firstUnpolledNode;
        public byte numUnpolledNode;

        public FFStackConfig(ushort slotTime,byte maxReplyDelay,byte minInterPduDelay,byte firstUnpolledNode,byte numUnpolledNode)
        {
            this.slotTime = slotTime;
            this.maxReplyDelay = maxReplyDelay;
            this.minInterPduDelay = minInterPduDelay;
            this.firstUnpolledNode = firstUnpolledNode;
            this.numUnpolledNode = numUnpolledNode;
        }
    }
}
