using System;
using ProtoBuf;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Base;
using VALBERA.Documenting.DataInterface.Error;
using VALBERA.Documenting.DataInterface.Search;
using VALBERA.Documenting.DataInterface.XFerFunction;
using VALBERA.Documenting.Instruments;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// An instrument as stored in TaskData.db. The ProtoInclude tags name the kind of record, so
    /// a tag is never changed or reused.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(DILoopInstrument))]
    [ProtoInclude(101, typeof(DIFlowInstrument))]
    [ProtoInclude(102, typeof(DITemperatureInstrument))]
    [ProtoInclude(103, typeof(DIValveInstrument))]
    [ProtoInclude(104, typeof(DIPressureInstrument))]
    public abstract class DIInstrument
    {
        [ProtoMember(1)]
        public Guid ID { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public string SN { get; set; }
        [ProtoMember(4)]
        public string Note { get; set; }
        [ProtoMember(5)]
        public string Manufacturer { get; set; }
        [ProtoMember(6)]
        public string Owner { get; set; }
        [ProtoMember(7)]
        public string Location { get; set; }
        [ProtoMember(8)]
        public string Model { get; set; }
        [ProtoMember(9)]
        public CreationFlag CreationFlag { get; set; }
        [ProtoMember(10)]
        public InstrumentCategory Category { get; set; }
        [ProtoMember(11)]
        public DITRange InputRange { get; set; }
        [ProtoMember(12)]
        public DITRange OutputRange { get; set; }
        [ProtoMember(13)]
        public DIXferFunction XferFunction { get; set; }
        [ProtoMember(14)]
        public DITError TError { get; set; }
        [ProtoMember(15)]
        public DITTestInfo TestInfo { get; set; }
        [ProtoMember(16)]
        public Guid GroupID { get; set; }
        [ProtoMember(17)]
        public int ResultCount { get; set; }
        [ProtoMember(18)]
        public DITaskFuzzySearchKey SearchKey { get; set; }
        [ProtoMember(19)]
        public DateTime CreateTime { get; set; }
        [ProtoMember(20)]
        public DateTime UpdateTime { get; set; }

        protected DIInstrument()
        {
        }

        protected DIInstrument(Instrument instrument)
        {
            ID = instrument.ID;
            Name = instrument.Name;
            SN = instrument.SN;
            Note = instrument.Note;
            Manufacturer = instrument.Manufacturer;
            Owner = instrument.Owner;
            Location = instrument.Location;
            Model = instrument.Model;
            CreationFlag = instrument.CreationFlag;
            Category = instrument.InstrumentCategory;
            InputRange = instrument.InputRange;
            OutputRange = instrument.OutputRange;
            XferFunction = instrument.XferFunction;
            TError = instrument.TError;
            TestInfo = instrument.TestInfo;
            GroupID = instrument.GroupID;
            ResultCount = instrument.ResultCount;
            SearchKey = instrument.SearchKey;
            CreateTime = instrument.CreateTime;
            UpdateTime = instrument.UpdateTime;
        }

        protected DIInstrument(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output, DIXferFunction xferFunction,
            DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime)
        {
            ID = id;
            Name = name;
            SN = sn;
            Note = note;
            Manufacturer = manufacturer;
            Owner = owner;
            Location = location;
            Model = model;
            CreationFlag = creationFlag;
            Category = category;
            InputRange = input;
            OutputRange = output;
            XferFunction = xferFunction;
            TError = error;
            TestInfo = testInfo;
            GroupID = groupID;
            ResultCount = resultCount;
            SearchKey = searchKey;
            CreateTime = createTime;
            UpdateTime = updateTime;
        }

        /// <summary>
        /// The instrument the record holds.
        /// </summary>
        public abstract Instrument ConvertToInstrument();
    }
}
