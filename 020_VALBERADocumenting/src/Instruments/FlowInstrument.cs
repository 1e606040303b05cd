/*
 * Base for flow instruments that adds a decimal-place count to Instrument. The count is set by the
 * full constructor, carried over by the name-and-number copy, taken over by Edit from another flow
 * instrument, and read when loading from a DIFlowInstrument. All other instrument data is handled
 * by the Instrument base.
 */
using System;

using VALBERA.Module.Functions;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;




using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// 流量仪器
    /// </summary>
    public abstract class FlowInstrument : Instrument
    {
        /// <summary>
        /// 小数位数
        /// </summary>
        public int Decimals { get { return decimals; } set { decimals = value; } }
        /// <summary>
        /// Stays 0 unless a constructor or Edit supplies a value.
        /// </summary>
        private int decimals = 0;

        #region ctor
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="sn">位号</param>
        /// <param name="note">备注</param>
        /// <param name="manufacturer">制造商</param>
        /// <param name="owner">所有者</param>
        /// <param name="location">安装地点</param>
        /// <param name="model">型号</param>
        /// <param name="creationFlag">创建标志</param>
        /// <param name="input">输入量设置</param>
        /// <param name="xferFunction">传递函数</param>
        /// <param name="error">误差加权</param>
        /// <param name="testInfo">检定附加信息</param>
        /// <param name="groupID">任务组id</param>
        /// <param name="resultCount">检定数</param>
        /// <param name="searchKey">自定义搜索条件</param>
        public FlowInstrument(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, int decimalNum)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, 
            xferFunction, error, testInfo, groupID, resultCount, searchKey)
        {
            this.Decimals = decimalNum;
        }

        /// <summary>
        /// 拷贝一个流量仪器，除位号和名称外，复制所有属性。
        /// </summary>
        /// <param name="device"></param>
        public FlowInstrument(FlowInstrument device, string name, string sn)
            : base(device, name, sn)
        {
            // The copy keeps the source's decimal count; name and sn go to the base copy
            // constructor and are not copied from the device.
            this.Decimals = device.Decimals;
        }
        #endregion

        #region editing
        /// <summary>
        /// 编辑流量仪器
        /// </summary>
        /// <param name="srcInstrument">其他类仪器</param>
        public override void Edit(Instrument srcInstrument)
        {
            // Only a FlowInstrument source supplies Decimals; any other instrument, or null,
            // leaves the current count unchanged before the base edit runs.
            FlowInstrument flow = srcInstrument as FlowInstrument;
            if (flow != null)
            {
                this.Decimals = flow.Decimals;
            }
            base.Edit(srcInstrument);
        }
        #endregion

        #region ConvertDIFlowInstrument
        internal FlowInstrument(DIFlowInstrument diInstrument)
            : base(diInstrument)
        {
            // Decimals is read from the data interface object after the base constructor has
            // loaded the shared properties, and the value is then written to the info log.
            this.Decimals = diInstrument.Decimals;
            LogHelper.WriteInfo(typeof(int), "---" + this.Decimals.ToString());
        }
        #endregion
    }
}
