/*
 * Models a flow integrator: besides the flow instrument data it stores a volume unit, a frequency
 * unit, frequency, voltage, the pulse factor KParam, total flow and permissible error. Its input
 * range is a Hz range whose upper value comes from TotalFlow divided by KParam, and its output
 * range is expressed in FlowUnit. Edit and loading from a DIFlowIntegrator both recompute the two
 * ranges. Conversion back to the data interface first rebuilds the linear transfer function from
 * the current ranges.
 */
using System;

using VALBERA.Module.Functions;
using VALBERA.Module.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// 积算仪
    /// </summary>
    public class FlowIntegrator : FlowInstrument
    {
        /// <summary>
        /// Loading from the data interface rebuilds this from the stored unit name, and the output
        /// range uses it as its unit.
        /// </summary>
        SelreFen.Application.Core.TextualUnit _flowUnit;

        /// <summary>
        /// 体积单位
        /// </summary>
        public SelreFen.Application.Core.TextualUnit FlowUnit
        {
            get { return _flowUnit; }
            set { _flowUnit = value; }
        }

        SelreFen.Application.Core.ElectricUnit _frequencyUnit;
        /// <summary>
        /// 频率单位
        /// </summary>
        public SelreFen.Application.Core.ElectricUnit FrequencyUnit
        {
            get { return _frequencyUnit; }
            set { _frequencyUnit = value; }
        }

        double _frequency;
        /// <summary>
        /// 频率
        /// </summary>
        public double Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        double _voltage;
        /// <summary>
        /// 电压
        /// </summary>
        public double Voltage
        {
            get { return _voltage; }
            set { _voltage = value; }
        }

        /// <summary>
        /// Together with TotalFlow this sets the upper value of the input range; a KParam of 0
        /// gives the fixed 99999 instead of a division.
        /// </summary>
        double _kParam;
        /// <summary>
        /// 累计脉冲系数
        /// </summary>
        public double KParam
        {
            get { return _kParam; }
            set { _kParam = value; }
        }

        double _totalFlow;
        /// <summary>
        /// 累计流量
        /// </summary>
        public double TotalFlow
        {
            get { return _totalFlow; }
            set { _totalFlow = value; }
        }

        double _permissibleeError;
        /// <summary>
        /// 允许误差
        /// </summary>
        public double PermissibleeError
        {
            get { return _permissibleeError; }
            set { _permissibleeError = value; }
        }

        #region public static readonly field

        /// <summary>
        ///  处理精度数组
        /// </summary>
        public static readonly float[] AccuracyArray = new float[] {  0.5f, 1.0f, 1.5f, 2.0f, 2.5f,4.0f };
        #endregion

        #region overrided properties
        /// <summary>
        /// 仪器分类
        /// </summary>
        public override InstrumentCategory InstrumentCategory
        {
            // Fixed for this type, whatever data the object was built from.
            get { return InstrumentCategory.FlowIntegrator; }
        }
        #endregion

        #region ctors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sn"></param>
        /// <param name="note"></param>
        /// <param name="manufacturer"></param>
        /// <param name="owner"></param>
        /// <param name="location"></param>
        /// <param name="model"></param>
        /// <param name="creationFlag"></param>
        /// <param name="input"></param>
        /// <param name="error"></param>
        /// <param name="testInfo"></param>
        public FlowIntegrator(string name, string sn, string note, string manufacturer, string owner, string location, string model,
            CreationFlag creationFlag, TRange input, TRange output, TError error, TTestInfo testInfo,
            Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, int decimalNum, SelreFen.Application.Core.TextualUnit flowUnit, SelreFen.Application.Core.ElectricUnit frequencyUnit,
            double frequency, double volt, double k, double flow, double errorP)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output,
            new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey, decimalNum)
        {
            // By now the base has received the ranges as given and a linear input-to-input
            // transfer function; this body only stores the integrator's own values.
            this.FlowUnit = flowUnit;
            this.FrequencyUnit = frequencyUnit;
            this.Voltage = volt;
            this.Frequency = frequency;
            this.TotalFlow = flow;
            this.KParam = k;
            this.PermissibleeError = errorP;
        }

        /// <summary>
        /// 克隆一个积算仪。
        /// </summary>
        /// <param name="device"></param>
        public FlowIntegrator(FlowIntegrator device, string name, string sn)
            : base(device, name, sn)
        {
            // Copies the integrator values after the base copy has taken the shared ones; name and
            // sn come from the arguments.
            this.FlowUnit = device.FlowUnit;
            this.FrequencyUnit = device.FrequencyUnit;
            this.Voltage = device.Voltage;
            this.Frequency = device.Frequency;
            this.TotalFlow = device.TotalFlow;
            this.KParam = device.KParam;
            this.PermissibleeError = device.PermissibleeError;
        }
        #endregion

        #region editing member functions
        /// <summary>
        /// 编辑积算仪。
        /// </summary>
        /// <param name="srcInstrument"></param>
        public override void Edit(Instrument srcInstrument)
        {
            // A source that is not a FlowIntegrator skips this block, so the integrator values and
            // ranges stay as they are and only the base edit applies.
            FlowIntegrator flow = srcInstrument as FlowIntegrator;
            if (flow != null)
            {
                this.FlowUnit = flow.FlowUnit;
                this.FrequencyUnit = flow.FrequencyUnit;
                this.Voltage = flow.Voltage;
                this.Frequency = flow.Frequency;
                this.TotalFlow = flow.TotalFlow;
                this.KParam = flow.KParam;
                this.PermissibleeError = flow.PermissibleeError;
                // The Hz input range comes from TotalFlow / KParam, capped at 99999. TotalFlow 500
                // with KParam 0.1 gives 5000, while 20000 / 0.1 = 200000 is capped. With KParam 0
                // the upper value is 99999.
                InputRange = new TRange("", 3, 0, KParam == 0 ? 99999 : Math.Min(99999, TotalFlow / KParam), ElectricUnit.Hz, "", 0, 99999);
                // Same shape as the input range, but with 99999 where the input range has its
                // computed bound, and FlowUnit as the unit.
                OutputRange = new TRange("", 6, 0, 99999, this.FlowUnit, "", 0, 99999);

            }
            base.Edit(srcInstrument);
        }
        #endregion

        #region ConvertFlowInstrument
        /// <summary>
        /// DI转换
        /// </summary>
        /// <param name="diInstrument">数据接口类</param>
        internal FlowIntegrator(DIFlowIntegrator diInstrument)
            : base(diInstrument)
        {

            // The base constructor has already loaded the shared values; this body sets them again
            // directly from diInstrument through the properties.
            this.ID = diInstrument.ID;
            this.Name = diInstrument.Name;
            this.SN = diInstrument.SN;
            this.Note = diInstrument.Note;
            this.Owner = diInstrument.Owner;
            this.Location = diInstrument.Location;
            this.Model = diInstrument.Model;
            this.CreationFlag = diInstrument.CreationFlag;
            this.XferFunction = diInstrument.XferFunction;
            this.TError = diInstrument.TError;
            this.CreateTime = diInstrument.CreateTime;
            this.UpdateTime = diInstrument.UpdateTime;
            this.TestInfo = diInstrument.TestInfo;
            this.GroupID = diInstrument.GroupID;
            this.ResultCount = diInstrument.ResultCount;
            this.SearchKey = diInstrument.SearchKey;
            // A result count of 0 clears the search key's OperatorDic to null, so an instrument
            // without results carries no operator dictionary.
            if (this.ResultCount == 0) this.SearchKey.OperatorDic = null;
            this.Decimals = diInstrument.Decimals;
            // Built from OutputRange and InputRange as they stand at this point, before the lines
            // below replace both ranges.
            XferFunction = new TStandardXferFunction(XferFunType.Linear, OutputRange, InputRange);
            // The flow unit is recreated by name as a TextualUnit. The frequency unit is looked up
            // by name and cast with as, which gives null when the name does not resolve to an
            // ElectricUnit.
            this.FlowUnit = new SelreFen.Application.Core.TextualUnit(diInstrument.FlowUnit.Name);
            this.FrequencyUnit = Units.GetUnitByName(diInstrument.FrequencyUnit.Name) as SelreFen.Application.Core.ElectricUnit;
            this.Voltage = diInstrument.Voltage;
            this.Frequency = diInstrument.Frequency;
            this.TotalFlow = diInstrument.TotalFlow;
            this.KParam = diInstrument.KParam;
            this.PermissibleeError = diInstrument.PermissibleeError;
            // Uses the same formula as Edit, applied after KParam and TotalFlow have been read, so
            // the range reflects the loaded values.
            InputRange = new TRange("", 3, 0, KParam == 0 ? 99999 : Math.Min(99999, TotalFlow / KParam), ElectricUnit.Hz, "", 0, 99999);
            OutputRange = new TRange("", 6, 0, 99999, this.FlowUnit, "", 0, 99999);
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            // Rebuilds the transfer function from the current ranges before conversion, so ranges
            // changed through Edit are saved with a matching function. This also updates the
            // property on this object.
            XferFunction = new TStandardXferFunction(XferFunType.Linear, OutputRange, InputRange);
            return new DIFlowIntegrator(this);
        }
        #endregion
    }
}
