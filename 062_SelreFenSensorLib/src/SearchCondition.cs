using System.Collections.Generic;

using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib
{
    /// <summary>
    /// What a sensor library search looks for: every sensor (SearchAll), or the sensors of the
    /// listed kinds whose name or serial number contains SensorString, optionally only the
    /// read-only ones or only the others.
    /// </summary>
    public class SearchCondition
    {
        public SearchCondition()
        {
            Types = new List<SensorType>();
            SensorString = string.Empty;
        }

        public bool SearchAll { get; set; }

        public string SensorString { get; set; }

        public List<SensorType> Types { get; private set; }

        public bool IsReadOnlyEnable { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
