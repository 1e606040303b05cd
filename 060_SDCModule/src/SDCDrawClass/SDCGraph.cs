using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A DD graph: its waveforms, and the subscribe list of their variables refreshed every
    /// cycle time.
    /// </summary>
    public class SDCGraph
    {
        public IntPtr hCgraphPtr { get; protected set; }
        public String Label { get; protected set; }
        public String Help { get; protected set; }
        public UInt32 CycleTime { get; protected set; }
        public List<IntPtr> WaveformDataList { get; protected set; }
        public IntPtr SubscribeList { get; protected set; }
        public int SubscribeListSize { get; protected set; }

        public SDCGraph(String label, String help, IntPtr hcgraphPtr)
        {
            this.Label = label;
            this.Help = help;
            this.hCgraphPtr = hcgraphPtr;
            this.SubscribeList = SDCGeneralInterface.SDCConstructSubscribeList();
            this.SubscribeListSize = 0;
        }

        /// <summary>
        /// Reads the cycle time and the waveforms, and subscribes each waveform's variables.
        /// FAILURE when any read fails; what was read is kept.
        /// </summary>
        public RETURNCODE InitialGraph()
        {
            if (this.hCgraphPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            RETURNCODE ret = RETURNCODE.SUCCESS;
            uint cycleTime;
            if (SDChCgraphInterface.SDChCgraphGetCycleTime(this.hCgraphPtr, out cycleTime) == RETURNCODE.SUCCESS)
            {
                this.CycleTime = cycleTime;
            }
            else
            {
                ret = RETURNCODE.FAILURE;
            }
            List<IntPtr> waveforms;
            if (SDChCgraphInterface.GethCwaveformList(this.hCgraphPtr, out waveforms) == RETURNCODE.SUCCESS)
            {
                this.WaveformDataList = waveforms;
                int subscribeListSize = this.SubscribeListSize;
                foreach (IntPtr waveform in waveforms)
                {
                    if (SDChCgraphInterface.SDChCwaveformAddToSubscribeList(waveform, this.SubscribeList, ref subscribeListSize) != RETURNCODE.SUCCESS)
                    {
                        ret = RETURNCODE.FAILURE;
                    }
                }
                this.SubscribeListSize = subscribeListSize;
            }
            else
            {
                ret = RETURNCODE.FAILURE;
            }
            return ret;
        }
    }
}
