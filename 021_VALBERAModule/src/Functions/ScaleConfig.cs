using SelreFen.Application.Core;
using VALBERA.Module.Common;

namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Scaling of a channel: the input range is mapped onto the output range through the transfer
    /// function XferFuncType. Ranges are kept as plain numbers and unit ids so the settings file
    /// can hold them.
    /// </summary>
    public class ScaleConfig
    {
        public bool ScaleEnable { get; set; }

        public XferFunType XferFuncType { get; set; }

        public double InputLrv { get; set; }
        public double InputUrv { get; set; }
        public int InputUnitID { get; set; }
        public string InputUnitName { get; set; }
        public int InputDigits { get; set; }

        public double OutputLrv { get; set; }
        public double OutputUrv { get; set; }
        public int OutputUnitID { get; set; }
        public string OutputUnitName { get; set; }
        public int OutputDigits { get; set; }
        public int OutputDecimals { get; set; }

        public ScaleConfig()
        {
        }

        public ScaleConfig(bool enable, XferFunType xferFuncType, TRange inputRange, TRange outputRange)
        {
            ScaleEnable = enable;
            XferFuncType = xferFuncType;
            InputLrv = inputRange.LRV;
            InputUrv = inputRange.URV;
            InputUnitID = inputRange.Unit == null ? 0 : inputRange.Unit.Id;
            InputUnitName = inputRange.UnitName;
            InputDigits = inputRange.Digits;
            OutputLrv = outputRange.LRV;
            OutputUrv = outputRange.URV;
            OutputUnitID = outputRange.Unit == null ? 0 : outputRange.Unit.Id;
            OutputUnitName = outputRange.UnitName;
            OutputDigits = outputRange.Digits;
            OutputDecimals = outputRange.Decimals;
        }

        public ScaleConfig(ScaleConfig config)
        {
            ScaleEnable = config.ScaleEnable;
            XferFuncType = config.XferFuncType;
            InputLrv = config.InputLrv;
            InputUrv = config.InputUrv;
            InputUnitID = config.InputUnitID;
            InputUnitName = config.InputUnitName;
            InputDigits = config.InputDigits;
            OutputLrv = config.OutputLrv;
            OutputUrv = config.OutputUrv;
            OutputUnitID = config.OutputUnitID;
            OutputUnitName = config.OutputUnitName;
            OutputDigits = config.OutputDigits;
            OutputDecimals = config.OutputDecimals;
        }

        /// <summary>
        /// The unit with the id, or a textual unit of the stored name for a user-defined one.
        /// </summary>
        internal static Unit UnitOf(int id, string name)
        {
            Unit unit = Units.GetUnitById(id);
            if (unit == null || (!string.IsNullOrEmpty(name) && unit.Name != name))
                unit = new TextualUnit(name ?? string.Empty);
            return unit;
        }

        public TRange GetInputRange()
        {
            return new TRange(string.Empty, InputDigits, InputLrv, InputUrv, UnitOf(InputUnitID, InputUnitName), string.Empty);
        }

        public TRange GetOutputRange()
        {
            return new TRange(string.Empty, OutputDigits, OutputDecimals, OutputLrv, OutputUrv, UnitOf(OutputUnitID, OutputUnitName));
        }
    }
}
