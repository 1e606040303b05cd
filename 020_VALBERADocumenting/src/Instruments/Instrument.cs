using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// An instrument under test: what it is, where it is, its input and output ranges, the
    /// transfer function between them, its permissible error, how it was last tested, and the
    /// group it is filed in.
    /// </summary>
    public abstract class Instrument
    {
        #region properties
        public Guid ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The tag number.
        /// </summary>
        public string SN { get; set; }
        public string Note { get; set; }
        public string Manufacturer { get; set; }
        public string Owner { get; set; }
        public string Location { get; set; }
        public string Model { get; set; }
        public CreationFlag CreationFlag { get; set; }
        public TRange InputRange { get; set; }
        public TRange OutputRange { get; set; }
        public TXferFunction XferFunction { get; set; }
        public TError TError { get; set; }
        public TTestInfo TestInfo { get; set; }
        public Guid GroupID { get; set; }
        /// <summary>
        /// How many results were saved for the instrument.
        /// </summary>
        public int ResultCount { get; set; }
        public TaskFuzzySearchKey SearchKey { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }

        public abstract InstrumentCategory InstrumentCategory { get; }
        #endregion

        #region ctors
        /// <summary>
        /// A new instrument with a new ID, created now.
        /// </summary>
        protected Instrument(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey)
        {
            ID = Guid.NewGuid();
            Name = name;
            SN = sn;
            Note = note;
            Manufacturer = manufacturer;
            Owner = owner;
            Location = location;
            Model = model;
            CreationFlag = creationFlag;
            InputRange = input;
            OutputRange = output;
            XferFunction = xferFunction;
            TError = error;
            TestInfo = testInfo;
            GroupID = groupID;
            ResultCount = resultCount;
            SearchKey = searchKey;
            CreateTime = DateTime.Now;
            UpdateTime = CreateTime;
        }

        /// <summary>
        /// A copy of device under another name and tag number: a new instrument in the same group,
        /// with the same settings and no results.
        /// </summary>
        protected Instrument(Instrument device, string name, string sn)
            : this(name, sn, device.Note, device.Manufacturer, device.Owner, device.Location, device.Model, device.CreationFlag,
            device.InputRange, device.OutputRange, device.XferFunction, device.TError, device.TestInfo, device.GroupID, 0,
            device.SearchKey == null ? null : new TaskFuzzySearchKey(name, sn, device.SearchKey.Owner, device.SearchKey.Location,
                device.SearchKey.Note, device.SearchKey.Manufacturer))
        {
        }

        /// <summary>
        /// The instrument a stored record holds.
        /// </summary>
        protected Instrument(DIInstrument diInstrument)
        {
            ID = diInstrument.ID;
            Name = diInstrument.Name;
            SN = diInstrument.SN;
            Note = diInstrument.Note;
            Manufacturer = diInstrument.Manufacturer;
            Owner = diInstrument.Owner;
            Location = diInstrument.Location;
            Model = diInstrument.Model;
            CreationFlag = diInstrument.CreationFlag;
            InputRange = diInstrument.InputRange;
            OutputRange = diInstrument.OutputRange;
            XferFunction = diInstrument.XferFunction;
            TError = diInstrument.TError;
            TestInfo = diInstrument.TestInfo;
            GroupID = diInstrument.GroupID;
            ResultCount = diInstrument.ResultCount;
            SearchKey = diInstrument.SearchKey;
            CreateTime = diInstrument.CreateTime;
            UpdateTime = diInstrument.UpdateTime;
        }
        #endregion

        #region output
        /// <summary>
        /// Fits the output to how it is read: an analog output keeps its range and transfer
        /// function; a HART PV and a PA or FF value are the input itself (the input range,
        /// linear); the HART percent of range runs 0 to 100 %; the other HART values keep the
        /// output range given, under the instrument's transfer function.
        /// </summary>
        protected void ResetOutputInfo(TransmitterType transmitterType, HARTProcessType hartProcessType, TRange output)
        {
            XferFunType funType = XferFunction == null ? XferFunType.Linear : XferFunction.FunType;
            if (transmitterType == TransmitterType.PA || transmitterType == TransmitterType.FF
                || (transmitterType == TransmitterType.HART && hartProcessType == HARTProcessType.PV))
            {
                output = new TRange(InputRange);
                funType = XferFunType.Linear;
            }
            else if (transmitterType == TransmitterType.HART && hartProcessType == HARTProcessType.PERCENT)
                output = new TRange(string.Empty, InputRange.Digits, InputRange.Decimals, 0, 100, new TextualUnit("%"));
            if (output == null)
                return;
            OutputRange = output;
            XferFunction = new TStandardXferFunction(funType, InputRange, OutputRange);
        }
        #endregion

        #region editing
        /// <summary>
        /// Takes the settings of srcInstrument, an instrument built from an edit form. The
        /// instrument keeps its ID, group, results, test settings and creation; it is updated now.
        /// </summary>
        public virtual void Edit(Instrument srcInstrument)
        {
            Name = srcInstrument.Name;
            SN = srcInstrument.SN;
            Note = srcInstrument.Note;
            Manufacturer = srcInstrument.Manufacturer;
            Owner = srcInstrument.Owner;
            Location = srcInstrument.Location;
            Model = srcInstrument.Model;
            InputRange = srcInstrument.InputRange;
            OutputRange = srcInstrument.OutputRange;
            XferFunction = srcInstrument.XferFunction;
            TError = srcInstrument.TError;
            if (srcInstrument.SearchKey != null)
            {
                Dictionary<string, int> operators = SearchKey == null ? null : SearchKey.OperatorDic;
                SearchKey = srcInstrument.SearchKey;
                SearchKey.OperatorDic = operators;
            }
            UpdateTime = DateTime.Now;
        }
        #endregion

        /// <summary>
        /// The record the instrument is stored as.
        /// </summary>
        public abstract DIInstrument ConvertToDIInstrument();

        public static explicit operator DIInstrument(Instrument instrument)
        {
            return instrument == null ? null : instrument.ConvertToDIInstrument();
        }
    }
}
