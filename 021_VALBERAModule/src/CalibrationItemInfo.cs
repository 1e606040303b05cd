/*
 * Holds the fixed description of one calibration item of a channel: its byte ID, display range
 * text, unit, point limit, default calibration points and optional per-point low and high
 * deviation limits. All values come in through the two constructors, and every setter is private,
 * so afterwards only SetCalPoints can change the points and limits. The owning channel is kept by
 * reference and also supplies the item's function type.
 */
using System;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using SelreFen.Application.Core;
using VALBERA.Core;

namespace VALBERA.Module
{
    /// <summary>
    /// 校准项信息.
    /// </summary>
    public class CalibrationItemInfo
    {
        private Byte itemId;

        /// <summary>
        /// 校准项ID.
        /// </summary>
        public Byte ItemId
        {
            get { return itemId; }
            private set { this.itemId = value; }
        }

        /// <summary>
        /// 隶属于的功能.
        /// </summary>
        public FunctionType FunType
        {
            get
            {
                // The function type is not stored but read from the channel on each access, so an
                // item built with a null channel reports FunctionType.Unknown.
                if (Channel != null)
                    return Channel.FunctionType;
                return FunctionType.Unknown;
            }
        }

        private string displayRange;

        /// <summary>
        /// 显示范围.
        /// </summary>
        public string DisplayRange
        {
            get { return displayRange; }
            private set { this.displayRange = value; }
        }

        private Unit unit;

        /// <summary>
        /// 单位.
        /// </summary>
        public Unit CaliItemUnit
        {
            get { return unit; }
            private set { this.unit = value; }
        }

        /// <summary>
        /// Arrays are kept by reference, so changes a caller later makes to the array it passed in
        /// show through DefaultCalPoints, and the reverse.
        /// </summary>
        private Double[] defCalPoints;

        /// <summary>
        /// 默认校准点.
        /// </summary>
        public Double[] DefaultCalPoints
        {
            get { return defCalPoints; }
            private set { this.defCalPoints = value; }
        }

        private Double calPointsLimit;

        /// <summary>
        /// 校准点的限制.
        /// </summary>
        public Double CalPointsLimit
        {
            get { return calPointsLimit; }
            private set { this.calPointsLimit = value; }
        }

        /// <summary>
        /// Stays null when the item is built with the shorter constructor, so readers of
        /// CalSTDLowLimits and CalSTDHighLimits must allow for null.
        /// </summary>
        private Double[] stdLowLimits;

        /// <summary>
        /// 校准点的偏差低限
        /// </summary>
        public Double[] CalSTDLowLimits
        {
            get { return stdLowLimits; }
            private set { this.stdLowLimits = value; }
        }

        private Double[] stdHighLimits;

        /// <summary>
        /// 校准点的偏差高限
        /// </summary>
        public Double[] CalSTDHighLimits
        {
            get { return stdHighLimits; }
            private set { this.stdHighLimits = value; }
        }

        private BaseChannel channel;

        /// <summary>
        /// 该校准项隶属的通道
        /// </summary>
        public BaseChannel Channel
        {
            get { return channel; }
            private set { this.channel = value; }
        }

        /// <summary>
        /// 构造校准项.
        /// </summary>
        public CalibrationItemInfo(BaseChannel channel, Byte calId, String rangeText, Unit unit, Double calPlimit,
                                   Double[] defCalPoints)
        {
            // No argument is checked; a null channel, range text or points array is kept as given.
            this.Channel = channel;
            this.ItemId = calId;
            this.DisplayRange = rangeText;
            this.CaliItemUnit = unit;
            this.CalPointsLimit = calPlimit;
            this.DefaultCalPoints = defCalPoints;
        }

        /// <summary>
        /// 构造校准项.
        /// </summary>
        public CalibrationItemInfo(BaseChannel channel, Byte calId, String rangeText, Unit unit, Double calPlimit,
                                   Double[] defCalPoints, Double[] stdLowLimits, Double[] stdHighLimits)
        {
            this.Channel = channel;
            this.ItemId = calId;
            this.DisplayRange = rangeText;
            this.CaliItemUnit = unit;
            this.CalPointsLimit = calPlimit;
            this.DefaultCalPoints = defCalPoints;
            this.CalSTDLowLimits = stdLowLimits;
            this.CalSTDHighLimits = stdHighLimits;
        }

        /// <summary>
        /// set Cal Points
        /// </summary>
        /// <param name="defCalPoints"></param>
        public void SetCalPoints(Double[] defCalPoints, Double[] stdLowLimits, Double[] stdHighLimits)
        {
            // Replaces all three arrays together, null included, while the ID, range text, unit,
            // point limit and channel keep their constructed values.
            this.DefaultCalPoints = defCalPoints;
            this.CalSTDHighLimits = stdHighLimits;
            this.CalSTDLowLimits = stdLowLimits;
        }


    }
}
