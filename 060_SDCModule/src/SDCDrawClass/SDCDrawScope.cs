using SDCModule.SDCDataExchange;
using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Represents a draw area for  the Scope
    /// </summary>
    public class SDCDrawScope : SDCDrawBase
    {
        /// <summary>
        /// The size height
        /// </summary>
        private UInt16 m_SizeHeight;

        /// <summary>
        /// The size width
        /// </summary>
        private UInt16 m_SizeWidth;

        /// <summary>
        /// The m_scope type
        /// </summary>
        private itemType m_ScopeType;

        /// <summary>
        /// The  graph for the scope if
        /// maenuItemStyle is <b>mds_scope</b> and <see cref="ScopeType"/> is
        /// <b>iT_Graph</b> the scope type.
        /// </summary>
        private SDCGraph m_graph;

        /// <summary>
        /// chart if maenuItemStyle is <b>mds_scope</b> and <see cref="ScopeType"/> is
        /// <b>iT_Chart</b> about the scope.
        /// </summary>
        private SDCChart m_chart;

        /// <summary>
        /// The m_sub and pub handler
        /// </summary>
        private SDCSubAndPub m_subAndPubHandler;

        /// <summary>
        /// Gets the size height.
        /// </summary>
        public UInt16 SizeHeight
        {
            get { return m_SizeHeight; }
            protected set { m_SizeHeight = value; }
        }

        /// <summary>
        /// Gets the size width.
        /// </summary>
        public UInt16 SizeWidth
        {
            get { return m_SizeWidth; }
            protected set { m_SizeWidth = value; }
        }

        /// <summary>
        /// Gets the type of the scope.
        /// </summary>
        public itemType ScopeType
        {
            get { return m_ScopeType; }
            protected set { m_ScopeType = value; }
        }

        /// <summary>
        /// Gets the graph class data.
        /// </summary>
        public SDCGraph GraphData
        {
            get { return m_graph; }
            protected set { m_graph = value; }
        }

        /// <summary>
        /// Reterieves the Chart of the Scope Graphics
        /// </summary>
        public SDCChart ChartData
        {
            get { return m_chart; }
            protected set { m_chart = value; }
        }

        /// <summary>
        /// Gets thr scope publish and subscribe handle.
        /// </summary>
        public SDCSubAndPub SubAndPubHandler
        {
            get { return m_subAndPubHandler; }
            protected set { m_subAndPubHandler = value; }
        }

        /// <summary>
        /// Constructor .
        /// </summary>
        /// <param name="parentDrawBase"><see cref="SDCDrawBase">SDC Draw Base</see></param>
        public SDCDrawScope(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_scope, parentDrawBase)
        {
            // These defaults are replaced by FillSize, which starts again from 4 by 4 before
            // reading the device item.
            this.SizeHeight = (ushort)16;
            this.SizeWidth = (ushort)5;
            // The scope type stays at this placeholder until InitialScope reads the real type, so
            // StaleDynamics and Subscribe do nothing before then.
            this.ScopeType = itemType.iT_ReservedZeta;
            this.GraphData = null;
            this.ChartData = null;
            // A handler object always exists, so Subscribe and Unsubscribe can read its pointer
            // and handle without a null check.
            this.SubAndPubHandler = new SDCSubAndPub();
        }

        /// <summary>
        /// Nothing is filled in for a scope; always succeeds.
        /// </summary>
        /// <param name="selfSymbolID">The self symbol ID.</param>
        /// <param name="parentHistory">The parent history.</param>
        /// <param name="updateMenuTreePtr">The update menu tree PTR.</param>
        /// <returns>
        /// 0 all is OK
        /// </returns>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            return 0;
        }

        /// <summary>
        /// Fills the size.
        /// </summary>
        public override void FillSize()
        {
            // With no item, or an item that is neither graph nor chart, the scope keeps the 4 by 4
            // size set below.
            IntPtr hCitem = this.GetItem();
            this.SizeHeight = 4;
            this.SizeWidth = 4;
            uint mySize = 0;
            if (hCitem != IntPtr.Zero)
            {
                // The same height and width getters are used for graphs and charts, so a chart's
                // size is read through the graph interface.
                if (SDChCitemBaseInterface.SDChCitemBaseGetType(hCitem) == itemType.iT_Graph)
                {
                    if (SDChCgraphInterface.SDChCgraphGetHeight(hCitem, out mySize) == RETURNCODE.SUCCESS)
                    {
                        // The cast keeps only the low 16 bits, and the value then indexes the size
                        // tables, so a size larger than those tables throws here.
                        this.SizeHeight = (ushort)mySize;
                    }
                    if (SDChCgraphInterface.SDChCgraphGetWidth(hCitem, out mySize) == RETURNCODE.SUCCESS)
                    {
                        this.SizeWidth = (ushort)mySize;
                    }
                }
                else if (SDChCitemBaseInterface.SDChCitemBaseGetType(hCitem) == itemType.iT_Chart)
                {
                    if (SDChCgraphInterface.SDChCgraphGetHeight(hCitem, out mySize) == RETURNCODE.SUCCESS)
                    {
                        this.SizeHeight = (ushort)mySize;
                    }
                    if (SDChCgraphInterface.SDChCgraphGetWidth(hCitem, out mySize) == RETURNCODE.SUCCESS)
                    {
                        this.SizeWidth = (ushort)mySize;
                    }
                }
            }
            // The location is copied out, changed and assigned back as a whole, so the change
            // takes effect through the setter.
            LeafData ary = this.ObjectLocation;
            // Width and height are grid units that index the lookup tables; for example, a width
            // of 4 draws at HorizontalSizes[4].
            ary.DrawSize.xPoint = SDCMacro.HorizontalSizes[this.SizeWidth];
            ary.DrawSize.yPoint = SDCMacro.VerticalSizes[this.SizeHeight];
            this.ObjectLocation = ary;
        }

        /// <summary>
        /// Stales dynamics.
        /// </summary>
        public override void StaleDynamics()
        {
            // Only graphs mark their waveforms as stale; a chart scope does nothing here.
            if (m_ScopeType == itemType.iT_Graph && this.m_graph != null && this.m_graph.WaveformDataList != null)
            {
                foreach (IntPtr waveDataPtr in this.m_graph.WaveformDataList)
                {
                    SDChCgraphInterface.SDChCwaveformMarkDynamicStale(waveDataPtr);
                }// end foreach
            }
        }

        /// <summary>
        /// Initials the scope.
        /// </summary>
        /// <returns></returns>
        public RETURNCODE InitialScope()
        {
            IntPtr hCitem = this.GetItem();
            // Failure is returned when there is no item or its type is neither graph nor chart, so
            // the caller can tell that nothing was built.
            RETURNCODE lastOperation = RETURNCODE.FAILURE;
            if (hCitem != IntPtr.Zero)
            {
                // The type read here decides which of GraphData and ChartData is built; the other
                // one stays null.
                this.ScopeType = SDChCitemBaseInterface.SDChCitemBaseGetType(hCitem);
                if (this.ScopeType == itemType.iT_Graph)
                {
                    this.GraphData = new SDCGraph(this.GetLabel(), this.GetHelp(), hCitem);
                    lastOperation = this.GraphData.InitialGraph();
                }
                else if (this.ScopeType == itemType.iT_Chart)
                {
                    this.ChartData = new SDCChart(this.GetLabel(), this.GetHelp(), hCitem);
                    lastOperation = this.ChartData.InitialChart();
                }
            }
            return lastOperation;
        }

        /// <summary>
        /// Updates the specified update type.
        /// </summary>
        /// <param name="updateType">Type of the update.</param>
        /// <param name="symbolID">The symbol ID.</param>
        /// <returns>
        /// The result of the triggered update.
        /// </returns>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            return this.TriggerUpdate(updateType, symbolID);
        }

        /// <summary>
        /// Subscribes this instance.
        /// </summary>
        /// <returns></returns>
        public RETURNCODE Subscribe()
        {
            IntPtr CurrentDevice = SDCInstance.CurrentSDCDLL.CurrentDevice;
            // This value is set to success only when the subscription is made; the stored handle
            // also shows that it succeeded.
            RETURNCODE lastOperation = RETURNCODE.FAILURE;
            int subscribeHandleLocal = 0;
            // The graph branch needs a native pub/sub pointer and a non-zero cycle time before it
            // subscribes; the chart branch checks neither.
            if (this.ScopeType == itemType.iT_Graph &&
                this.GraphData.SubscribeListSize > 0 &&
                this.SubAndPubHandler.hCPubSubPtr != IntPtr.Zero &&
                this.GraphData.CycleTime != 0)
            {
                if (SDCDeviceInterface.SDChCddbDeviceSubscribe(CurrentDevice, ref subscribeHandleLocal,
                                      this.GraphData.SubscribeList, this.SubAndPubHandler.hCPubSubPtr,
                                      this.GraphData.CycleTime,
                                      0) == RETURNCODE.SUCCESS)
                {
                    // A non-zero handle is what Unsubscribe later takes as proof that a
                    // subscription is active.
                    this.SubAndPubHandler.SubAndPubHandle = subscribeHandleLocal;
                    lastOperation = RETURNCODE.SUCCESS;
                }
                else
                {
                    lastOperation = RETURNCODE.FAILURE;
                }
            }
            else if (this.ScopeType == itemType.iT_Chart &&
                     this.ChartData.SubscribeList != IntPtr.Zero &&
                     this.ChartData.SubscribeListSize > 0)
            {
                if (SDCDeviceInterface.SDChCddbDeviceSubscribe(CurrentDevice, ref subscribeHandleLocal,
                                      this.ChartData.SubscribeList, this.SubAndPubHandler.hCPubSubPtr, this.ChartData.CycleTime,
                                      0) == RETURNCODE.SUCCESS)
                {
                    this.SubAndPubHandler.SubAndPubHandle = subscribeHandleLocal;
                    lastOperation = RETURNCODE.SUCCESS;
                }
                else
                {
                    lastOperation = RETURNCODE.FAILURE;
                }
            }
            return lastOperation;
        }

        /// <summary>
        /// Unsubscribes this instance.
        /// </summary>
        /// <returns></returns>
        public RETURNCODE Unsubscribe()
        {

            IntPtr CurrentDevice = SDCInstance.CurrentSDCDLL.CurrentDevice;
            RETURNCODE lastOperation = RETURNCODE.FAILURE;
            // A handle of 0 means there was never a successful subscription, and FAILURE is
            // returned without calling the device.
            if (this.SubAndPubHandler.SubAndPubHandle != 0)
            {
                // The handle is not reset afterwards, so a second call sends the same handle
                // again.
                lastOperation = SDCDeviceInterface.SDChCddbDeviceUnsubscribe(CurrentDevice,
                                                                             this.SubAndPubHandler.SubAndPubHandle);
            }
            return lastOperation;
        }
    }  // end class SDCDrawScope
} 
