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
    /// A pressure switch: it switches (SetActionType) when its pressure reaches SetPoint, within
    /// the deadband DeadbandMin to DeadbandMax.
    /// </summary>
    public class PressureSwitch : PressureInstrument, ISwitchInstrument
    {
        /// <summary>
        /// The accuracy classes (in percent of span) the creation form offers for switches.
        /// </summary>
        public static readonly float[] AccuracyArray = { 0.5f, 1.0f, 1.5f, 2.0f, 2.5f };

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureSwitch; }
        }

        public TValue SetPoint { get; set; }
        public SwitchSetActionType SetActionType { get; set; }
        public SwitchCategory SwitchCategory { get; set; }
        public double DeadbandMin { get; set; }
        public double DeadbandMax { get; set; }

        public PressureSwitch(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, PressureType pType, TValue setPoint, SwitchSetActionType setActionType,
            SwitchCategory switchCategory, double deadbandMin, double deadbandMax)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, input,
            new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey, pType)
        {
            SetPoint = setPoint;
            SetActionType = setActionType;
            SwitchCategory = switchCategory;
            DeadbandMin = deadbandMin;
            DeadbandMax = deadbandMax;
        }

        public PressureSwitch(PressureSwitch device, string name, string sn)
            : base(device, name, sn)
        {
            CopySwitch(device);
        }

        internal PressureSwitch(DIPressureSwitch diInstrument)
            : base(diInstrument)
        {
            SetPoint = new TValue(diInstrument.SetPoint, diInstrument.SetPointDecimals);
            SetActionType = diInstrument.SetActionType;
            SwitchCategory = diInstrument.SwitchCategory;
            DeadbandMin = diInstrument.DeadbandMin;
            DeadbandMax = diInstrument.DeadbandMax;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            PressureSwitch device = srcInstrument as PressureSwitch;
            if (device != null)
                CopySwitch(device);
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIPressureSwitch(this);
        }

        private void CopySwitch(PressureSwitch device)
        {
            SetPoint = device.SetPoint;
            SetActionType = device.SetActionType;
            SwitchCategory = device.SwitchCategory;
            DeadbandMin = device.DeadbandMin;
            DeadbandMax = device.DeadbandMax;
        }
    }
}
