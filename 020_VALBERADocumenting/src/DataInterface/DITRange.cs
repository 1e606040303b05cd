using ProtoBuf;
using SelreFen.Application.Core;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.DataInterface
{
    /// <summary>
    /// A range as stored with an instrument (TRange).
    /// </summary>
    [ProtoContract]
    public class DITRange
    {
        [ProtoMember(1)]
        public string Name { get; set; }
        [ProtoMember(2)]
        public int Digits { get; set; }
        [ProtoMember(3)]
        public int Decimals { get; set; }
        [ProtoMember(4)]
        public double LRV { get; set; }
        [ProtoMember(5)]
        public double URV { get; set; }
        [ProtoMember(6)]
        public DIUnit Unit { get; set; }
        [ProtoMember(7)]
        public string Text { get; set; }
        [ProtoMember(8)]
        public double LrvLimit { get; set; }
        [ProtoMember(9)]
        public double UrvLimit { get; set; }
        [ProtoMember(10)]
        public int DigitsLimit { get; set; }

        public DITRange()
        {
        }

        public DITRange(TRange range)
        {
            Name = range.Name;
            Digits = range.Digits;
            Decimals = range.Decimals;
            LRV = range.LRV;
            URV = range.URV;
            Unit = (DIUnit)range.Unit;
            Text = range.Text;
            LrvLimit = range.LrvLimit;
            UrvLimit = range.UrvLimit;
            DigitsLimit = range.DigitsLimit;
        }

        public static implicit operator DITRange(TRange range)
        {
            return range == null ? null : new DITRange(range);
        }

        public static implicit operator TRange(DITRange range)
        {
            if (range == null)
                return null;
            return new TRange(range.Name ?? string.Empty, range.Digits, range.Decimals, range.LRV, range.URV, (Unit)range.Unit,
                range.Text ?? string.Empty, range.LrvLimit, range.UrvLimit, range.DigitsLimit);
        }
    }
}
