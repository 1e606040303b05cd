/*
 * Defines the ES voltage channel with a 0 to 15 V range. The constructor builds both its inner and
 * working range and labels its task with a localized measure-voltage string. ItemText shows the
 * scaled output range when a transfer function is set, and the plain channel range otherwise.
 */
using System;
using VALBERA.Module;
using VALBERA.Resources;
using static VALBERA.Module.ElectricS.ElectricityS;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.Module.ElectricS.Channels
{
    /// <summary>
    /// ES的电压通道类
    /// </summary>
    public class ESVoltageChannel : ElectricSChannel
    {
        private ChannelConfigs.ESVRange IndexValue;

        public ESVoltageChannel() 
            : base(new Guid(0, (short)100, (short)1, 0, 0, 0, 0, 0, 0, 0, 21), "(0~15)V", Base.FunctionType.ESV, 2
                , new Common.TRange("V", 6, 0, 15, ElectricUnit.V, "", 0, 15, 6), ImagesManager.Channel.VOut, ImagesManager.Channel.VOut_Active)
        {
            this.InnerRange = new Common.TRange("V", 6, 0, 15, ElectricUnit.V, "", 0, 15, 6);
            this.Range = new Common.TRange(this.InnerRange);
            this.TaskName = StringsManager.GetString("Measure_Voltage");
        }

        public override string ItemText
        {
            get
            {
                // With a transfer function, the label is built from the scale configuration's
                // output LRV, URV, decimal count and unit name instead of from the channel range.
                if (this._tXferFunction != null)
                {
                    return TextConverter.FormatRange((float)this.ChannelSettings.ScaleConfig.OutputLrv, (float)this.ChannelSettings.ScaleConfig.OutputUrv, this.ChannelSettings.ScaleConfig.OutputDecimals)
                        + this.ChannelSettings.ScaleConfig.OutputUnitName;
                }
                return this.Range.RangeTextWithoutUnit + this.UnitName;
            }
        }

        private ChannelConfigs.ESVRange index { get => IndexValue; set => IndexValue = value; }

        private static object obj = new object();
    }
}
