using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.Core;
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task.RunningInfoForm
{
    /// <summary>
    /// The set points last run for each kind of pressure instrument and range, kept in
    /// Profiles\Task\Setpoints.xml, so a task of the same kind and range starts with them.
    /// </summary>
    public class SetpointsConfig
    {
        public static readonly string ProfilePath = FilePath.Profiles_Task + @"\Setpoints.xml";

        public SetpointsConfig()
        {
            SetpointsList = new List<SetPoints>();
        }

        public List<SetPoints> SetpointsList { get; set; }

        /// <summary>
        /// Reads the kept set points; an empty list when none are kept yet. False when the file
        /// can't be read.
        /// </summary>
        public static bool LoadProfile(out SetpointsConfig config)
        {
            config = new SetpointsConfig();
            try
            {
                if (!File.Exists(ProfilePath))
                    return true;
                using (FileStream stream = File.OpenRead(ProfilePath))
                    config = (SetpointsConfig)new XmlSerializer(typeof(SetpointsConfig)).Deserialize(stream);
                if (config.SetpointsList == null)
                    config.SetpointsList = new List<SetPoints>();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(SetpointsConfig), "Setpoints not read: " + ex.Message);
                config = null;
                return false;
            }
        }

        public static bool SaveProfile(SetpointsConfig config)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ProfilePath));
                using (FileStream stream = File.Create(ProfilePath))
                    new XmlSerializer(typeof(SetpointsConfig)).Serialize(stream, config);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(SetpointsConfig), "Setpoints not saved: " + ex.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// The set points of one kind of instrument over one range: its category, unit, pressure
    /// type and range, the range's decimals and the instrument's tolerance.
    /// </summary>
    public class SetPoints
    {
        public SetPoints()
        {
            Points = new List<double>();
        }

        public SetPoints(InstrumentCategory category, int unitID, PressureType pType, int decimals, double rangeLrv, double rangeUrv,
            TValue tolerance, List<double> points)
        {
            Category = category;
            UnitID = unitID;
            PType = pType;
            Decimals = decimals;
            RangeLrv = rangeLrv;
            RangeUrv = rangeUrv;
            Tolerance = tolerance;
            Points = points ?? new List<double>();
        }

        public InstrumentCategory Category { get; set; }
        public int UnitID { get; set; }
        public PressureType PType { get; set; }
        public int Decimals { get; set; }
        public double RangeLrv { get; set; }
        public double RangeUrv { get; set; }
        public TValue Tolerance { get; set; }
        public List<double> Points { get; set; }
    }
}
