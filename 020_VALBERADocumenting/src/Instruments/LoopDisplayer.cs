/*
 * Models a loop display instrument whose output can be rescaled from its input through a
 * ScaleConfig. Without enabled scaling, the output range and transfer function mirror the input.
 * With scaling enabled, construction takes the output range from the config's digits, decimals,
 * limits and unit, and the main constructor also maps input to that range linearly. Units are
 * resolved one way throughout: ID 2000 builds a TextualUnit from the stored name, and any other ID
 * is looked up through Units.GetUnitById.
 */
using System;

using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using SelreFen.IO.Log;


using VALBERA.Documenting.DataInterface.Instruments;
using ProtoBuf;


namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// 回路显示器
    /// </summary>
    public class LoopDisplayer : LoopInstrument
    {
        /// <summary>
        /// In the main constructor, a null or disabled config leaves the output equal to the input,
        /// as the base constructor set it up.
        /// </summary>
        private ScaleConfig scaleConfig;
        /// <summary>
        /// 缩放配置
        /// </summary>
        public ScaleConfig ScaleConfig
        {
            get { return scaleConfig; }
            set { scaleConfig = value; }
        }

        #region public static readonly field
        /// <summary>
        /// 处理精度
        /// </summary>
        public static readonly float[] AccuracyArray = new float[] { 0.060f, 0.10f, 0.16f, 0.25f, 0.40f, 0.6f, 1.0f, 1.6f, 2.5f, 4.0f };
        #endregion

        #region overrided properties
        /// <summary>
        /// 仪器分类
        /// </summary>
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.LoopDisplayer; }
        }
        #endregion

        #region ctors

        /// <summary>
        /// 构造函数。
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
        public LoopDisplayer(string name, string sn, string note, string manufacturer, string owner, string location, string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, ScaleConfig scaleConfig)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, input, new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey)
        {
            // Stored as given even when null or disabled; only an enabled config changes the
            // output range and transfer function below.
            this.scaleConfig = scaleConfig;
            if (this.scaleConfig != null && this.scaleConfig.ScaleEnable)
            {
                // Digits, decimals, lower and upper values and unit all come from the config's
                // output settings.
                TRange range = new TRange("", scaleConfig.OutputDigits, scaleConfig.OutputDecimals, 
                    scaleConfig.OutputLrv, scaleConfig.OutputUrv,
                    scaleConfig.OutputUnitID == 2000 ? new TextualUnit(scaleConfig.OutputUnitName) : Units.GetUnitById(scaleConfig.OutputUnitID), "");
                this.OutputRange = range;
                // This linear function maps the input range to the new output range. It replaces the
                // input-to-input function given to the base constructor.
                this.XferFunction = new TStandardXferFunction(XferFunType.Linear, input, range);
            }
        }

        /// <summary>
        /// 复制一个回路显示器
        /// </summary>
        /// <param name="device"></param>
        public LoopDisplayer(LoopDisplayer device, string name, string sn)
            : base(device, name, sn)
        {
            // The copy and the source share the same ScaleConfig object; the output range and
            // transfer function come from the base copy.
            this.ScaleConfig = device.ScaleConfig;
        }
        #endregion

        #region editing member functions
        /// <summary>
        /// 编辑一个回路显示器。
        /// </summary>
        /// <param name="srcInstrument"></param>
        public override void Edit(Instrument srcInstrument)
        {
            // The base edit runs before the config is replaced, and the output range and transfer
            // function are not rebuilt from the new config here; its OutputDecimals goes to the
            // debug log when a config is present.
            base.Edit(srcInstrument);
            this.ScaleConfig = (srcInstrument as LoopDisplayer).ScaleConfig;
            if (ScaleConfig != null)
                LogHelper.WriteDebug(typeof(LoopDisplayer), ScaleConfig.OutputDecimals + "");
        }
        #endregion

        #region method DILoopDisplayer ConvertDILoopDisplayer()
        internal LoopDisplayer(DILoopDisplayer diInstrument)
            : base(diInstrument)
        {
            // Both units follow the same ID rule as the main constructor, so a stored ID of 2000
            // depends on the stored unit name.
            var inputUnit = diInstrument.InputUnitID == 2000 ? new TextualUnit(diInstrument.InputUnitName) : Units.GetUnitById(diInstrument.InputUnitID);
            var outputUnit = diInstrument.OutputUnitID == 2000 ? new TextualUnit(diInstrument.OutputUnitName) : Units.GetUnitById(diInstrument.OutputUnitID);
            // The config is rebuilt from flat fields stored on the data interface object: the
            // enable flag, the transfer function type, and an input and an output range.
            scaleConfig = new ScaleConfig(diInstrument.ScaleEnable, diInstrument.XferFuncType,
                new TRange("", diInstrument.InputDigits, diInstrument.OutputDecimals, diInstrument.InputLrv, diInstrument.InputUrv, inputUnit, ""),
                new TRange("", diInstrument.OutputDigits, diInstrument.OutputDecimals, diInstrument.OutputLrv, diInstrument.OutputUrv, outputUnit, ""));
            // On this path only OutputRange is set; the transfer function stays as the base
            // constructor loaded it.
            if (scaleConfig != null && scaleConfig.ScaleEnable)
            {
                OutputRange = new TRange("", scaleConfig.OutputDigits, scaleConfig.OutputDecimals,
                    scaleConfig.OutputLrv, scaleConfig.OutputUrv,
                    scaleConfig.OutputUnitID == 2000 ? new TextualUnit(scaleConfig.OutputUnitName) : Units.GetUnitById(scaleConfig.OutputUnitID), "");
            }
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            // DILoopDisplayer reads the state to save from this instance.
            return new DILoopDisplayer(this);
        }
        #endregion
    }
}
