using System;
using System.Collections.Generic;
using ProtoBuf;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;

namespace VALBERA.Documenting.DataInterface.Base
{
    /// <summary>
    /// A test result as stored (TResultInfo).
    /// </summary>
    [ProtoContract]
    public class DITResultInfo
    {
        [ProtoMember(1)]
        public Guid ID { get; set; }
        [ProtoMember(2)]
        public Guid TaskID { get; set; }
        [ProtoMember(3)]
        public ResultType ResultType { get; set; }
        [ProtoMember(4)]
        public bool IsPassed { get; set; }
        [ProtoMember(5)]
        public string ExecutePerson { get; set; }
        [ProtoMember(6)]
        public DateTime ExecuteDateTime { get; set; }
        [ProtoMember(7)]
        public double Temperature { get; set; }
        [ProtoMember(8)]
        public DIUnit TemperatureUnit { get; set; }
        [ProtoMember(9)]
        public double Humidity { get; set; }
        [ProtoMember(10)]
        public DITTestInfo TestInfo { get; set; }
        [ProtoMember(11)]
        public List<DITStandardInfo> InputStandards { get; set; }
        [ProtoMember(12)]
        public List<DITStandardInfo> OutputStandards { get; set; }
        [ProtoMember(13)]
        public DITResultData ResultData { get; set; }
        [ProtoMember(14)]
        public string Note { get; set; }

        public DITResultInfo()
        {
        }

        public DITResultInfo(TResultInfo info)
        {
            ID = info.ID;
            TaskID = info.TaskID;
            ResultType = info.ResultType;
            IsPassed = info.IsPassed;
            ExecutePerson = info.ExecutePerson;
            ExecuteDateTime = info.ExecuteDateTime;
            Temperature = info.Temperature;
            TemperatureUnit = (DIUnit)info.TemperatureUnit;
            Humidity = info.Humidity;
            TestInfo = info.TestInfo;
            InputStandards = DITStandardInfo.FromStandards(info.InputStandards);
            OutputStandards = DITStandardInfo.FromStandards(info.OutputStandards);
            ResultData = info.ResultData == null ? null : new DITResultData(info.ResultData);
            Note = info.Note;
        }

        public TResultInfo ConvertToResultInfo()
        {
            return new TResultInfo(ID, TaskID, ResultType, IsPassed, ExecutePerson, ExecuteDateTime, Temperature, (Unit)TemperatureUnit,
                Humidity, TestInfo, DITStandardInfo.ToStandards(InputStandards), DITStandardInfo.ToStandards(OutputStandards),
                ResultData == null ? null : new TResultData(ResultData), Note);
        }
    }

    [ProtoContract]
    public class DITStandardInfo
    {
        [ProtoMember(1)]
        public string ModuleModel { get; set; }
        [ProtoMember(2)]
        public string ModuleSN { get; set; }
        [ProtoMember(3)]
        public string ModuleVersion { get; set; }
        [ProtoMember(4)]
        public string ModuleRange { get; set; }
        [ProtoMember(5)]
        public string ModuleAccuracy { get; set; }

        public static List<DITStandardInfo> FromStandards(TStandardInfo[] standards)
        {
            if (standards == null)
                return null;
            List<DITStandardInfo> list = new List<DITStandardInfo>();
            foreach (TStandardInfo s in standards)
            {
                if (s != null)
                    list.Add(new DITStandardInfo { ModuleModel = s.ModuleModel, ModuleSN = s.ModuleSN, ModuleVersion = s.ModuleVersion, ModuleRange = s.ModuleRange, ModuleAccuracy = s.ModuleAccuracy });
            }
            return list;
        }

        public static TStandardInfo[] ToStandards(List<DITStandardInfo> list)
        {
            if (list == null || list.Count == 0)
                return null;
            return list.ConvertAll(s => new TStandardInfo(s.ModuleModel, s.ModuleSN, s.ModuleVersion, s.ModuleRange, s.ModuleAccuracy)).ToArray();
        }
    }
}
