using System;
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
    /// A limit switch on a loop: it switches (SetActionType) when its input reaches SetPoint,
    /// within the deadband DeadbandMin to DeadbandMax; a test sweeps the input over the range in TestTime seconds.
    /// </summary>
    public class LimitSwitch : LoopInstrument, ISwitchInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.LimitSwitch; }
        }

        public TValue SetPoint { get; set; }
        public SwitchSetActionType SetActionType { get; set; }
        public SwitchCategory SwitchCategory { get; set; }
        public double DeadbandMin { get; set; }
        public double DeadbandMax { get; set; }
        /// <summary>
        /// The seconds the test's input takes to sweep the range.
        /// </summary>
        public uint TestTime { get; set; }

        public LimitSwitch(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID,
            int resultCount, TaskFuzzySearchKey searchKey, TValue setPoint, SwitchSetActionType setActionType,
            SwitchCategory switchCategory, double deadbandMin, double deadbandMax, uint testTime)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, input,
            new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey)
        {
            SetPoint = setPoint;
            SetActionType = setActionType;
            SwitchCategory = switchCategory;
            DeadbandMin = deadbandMin;
            DeadbandMax = deadbandMax;
            TestTime = testTime;
        }

        public LimitSwitch(LimitSwitch device, string name, string sn)
            : base(device, name, sn)
        {
            CopySwitch(device);
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            LimitSwitch device = srcInstrument as LimitSwitch;
            if (device != null)
                CopySwitch(device);
        }

        internal LimitSwitch(DILimitSwitch diInstrument)
            : base(diInstrument)
        {
            SetPoint = new TValue(diInstrument.SetPoint, diInstrument.SetPointDecimals);
            SetActionType = diInstrument.SetActionType;
            SwitchCategory = diInstrument.SwitchCategory;
            DeadbandMin = diInstrument.DeadbandMin;
            DeadbandMax = diInstrument.DeadbandMax;
            TestTime = (uint)diInstrument.TestTime;
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DILimitSwitch(this);
        }

        private void CopySwitch(LimitSwitch device)
        {
            SetPoint = device.SetPoint;
            SetActionType = device.SetActionType;
            SwitchCategory = device.SwitchCategory;
            DeadbandMin = device.DeadbandMin;
            DeadbandMax = device.DeadbandMax;
            TestTime = device.TestTime;
        }
    }
}
