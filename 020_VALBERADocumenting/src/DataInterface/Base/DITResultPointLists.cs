using System.Collections.Generic;
using ProtoBuf;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.DataInterface.Base
{
    /// <summary>
    /// The process points of a result as stored, each with its repeat.
    /// </summary>
    [ProtoContract]
    public class DITResultProcessPointList
    {
        [ProtoMember(1)]
        public List<DITResultProcessPoint> Points { get; set; }

        public DITResultProcessPointList()
        {
            Points = new List<DITResultProcessPoint>();
        }

        public static implicit operator DITResultProcessPointList(TResultProcessPointList list)
        {
            if (list == null)
                return null;
            DITResultProcessPointList result = new DITResultProcessPointList();
            foreach (List<TResultProcessPoint> repeat in list)
            {
                foreach (TResultProcessPoint point in repeat)
                    result.Points.Add(new DITResultProcessPoint(point));
            }
            return result;
        }

        public static implicit operator TResultProcessPointList(DITResultProcessPointList list)
        {
            if (list == null)
                return null;
            TResultProcessPointList result = new TResultProcessPointList();
            if (list.Points != null)
            {
                foreach (DITResultProcessPoint point in list.Points)
                    result.AddPoint(point.ConvertToResultPoint());
            }
            return result;
        }
    }

    [ProtoContract]
    public class DITResultProcessPoint
    {
        [ProtoMember(1)]
        public int RepeatIndex { get; set; }
        [ProtoMember(2)]
        public double SetValue { get; set; }
        [ProtoMember(3)]
        public int SetValueDecimals { get; set; }
        [ProtoMember(4)]
        public ProcessDirection ProcessDirection { get; set; }
        [ProtoMember(5)]
        public DITValueList Inputs { get; set; }
        [ProtoMember(6)]
        public DITValueList Outputs { get; set; }
        [ProtoMember(7)]
        public DITValueList SecondOutputs { get; set; }

        public DITResultProcessPoint()
        {
        }

        public DITResultProcessPoint(TResultProcessPoint point)
        {
            RepeatIndex = point.RepeatIndex;
            SetValue = point.SetValue.Value;
            SetValueDecimals = point.SetValue.Decimals;
            ProcessDirection = point.ProcessDirection;
            Inputs = new DITValueList(point.InputProcessValue);
            Outputs = new DITValueList(point.OutputProcessValue);
            SecondOutputs = new DITValueList(point.OutputSecondProcessValue);
        }

        public TResultProcessPoint ConvertToResultPoint()
        {
            return new TResultProcessPoint(RepeatIndex, new TValue(SetValue, SetValueDecimals), ProcessDirection,
                DITValueList.ToValues(Inputs), DITValueList.ToValues(Outputs), DITValueList.ToValues(SecondOutputs));
        }
    }

    /// <summary>
    /// Readings as stored: their values and the decimals each is shown with.
    /// </summary>
    [ProtoContract]
    public class DITValueList
    {
        [ProtoMember(1)]
        public List<double> Values { get; set; }
        [ProtoMember(2)]
        public List<int> Decimals { get; set; }

        public DITValueList()
        {
            Values = new List<double>();
            Decimals = new List<int>();
        }

        public DITValueList(List<TValue> values)
            : this()
        {
            foreach (TValue value in values)
            {
                Values.Add(value.Value);
                Decimals.Add(value.Decimals);
            }
        }

        public static List<TValue> ToValues(DITValueList list)
        {
            List<TValue> values = new List<TValue>();
            for (int i = 0; list != null && list.Values != null && i < list.Values.Count; i++)
                values.Add(new TValue(list.Values[i], list.Decimals != null && i < list.Decimals.Count ? list.Decimals[i] : 0));
            return values;
        }
    }

    /// <summary>
    /// The switching points of one switch contact as stored.
    /// </summary>
    [ProtoContract]
    public class DITResultContactPointList
    {
        [ProtoMember(1)]
        public List<DITResultContactPoint> Points { get; set; }
        [ProtoMember(2)]
        public double SetPoint { get; set; }
        [ProtoMember(3)]
        public int SetPointDecimals { get; set; }
        [ProtoMember(4)]
        public bool HasSetPoint { get; set; }

        public DITResultContactPointList()
        {
            Points = new List<DITResultContactPoint>();
        }

        public static implicit operator DITResultContactPointList(TResultContactPointList list)
        {
            if (list == null)
                return null;
            DITResultContactPointList result = new DITResultContactPointList();
            if (list.SetPoint != null)
            {
                result.HasSetPoint = true;
                result.SetPoint = list.SetPoint.Value;
                result.SetPointDecimals = list.SetPoint.Decimals;
            }
            foreach (TResultContactPoint point in list.Points)
            {
                result.Points.Add(new DITResultContactPoint
                {
                    RepeatIndex = point.RepeatIndex,
                    Status = point.Status,
                    ActionValue = point.ActionValue.Value,
                    ActionValueDecimals = point.ActionValue.Decimals
                });
            }
            return result;
        }

        public static implicit operator TResultContactPointList(DITResultContactPointList list)
        {
            if (list == null)
                return null;
            TResultContactPointList result = new TResultContactPointList(list.HasSetPoint ? new TValue(list.SetPoint, list.SetPointDecimals) : null);
            if (list.Points != null)
            {
                foreach (DITResultContactPoint point in list.Points)
                    result.Add(new TResultContactPoint(point.RepeatIndex, point.Status, new TValue(point.ActionValue, point.ActionValueDecimals)));
            }
            return result;
        }
    }

    [ProtoContract]
    public class DITResultContactPoint
    {
        [ProtoMember(1)]
        public int RepeatIndex { get; set; }
        [ProtoMember(2)]
        public SwitchStatus Status { get; set; }
        [ProtoMember(3)]
        public double ActionValue { get; set; }
        [ProtoMember(4)]
        public int ActionValueDecimals { get; set; }
    }
}
