using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;

namespace VALBERA.Documenting
{
    /// <summary>
    /// A test task: the instrument it tests, read from TaskData.db.
    /// </summary>
    public class TTask
    {
        public TTask(Instrument instrument)
        {
            Instrument = instrument;
        }

        public Instrument Instrument { get; set; }

        public Guid ID
        {
            get { return Instrument.ID; }
        }

        public string Name
        {
            get { return Instrument.Name; }
        }

        public string SN
        {
            get { return Instrument.SN; }
        }

        public InstrumentCategory Category
        {
            get { return Instrument.InstrumentCategory; }
        }

        public int ResultCount
        {
            get { return Instrument.ResultCount; }
        }

        public Guid GroupID
        {
            get { return Instrument.GroupID; }
        }
    }
}
