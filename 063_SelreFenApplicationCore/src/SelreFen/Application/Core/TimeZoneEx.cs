using System;
using System.Collections.Generic;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A time zone the user can choose, numbered by <see cref="Index"/>.
    /// </summary>
    public class iTimeZoneInfo
    {
        static List<iTimeZoneInfo> _TimeZoneInfoList;

        iTimeZoneInfo(int index, TimeZoneInfo zone)
        {
            Index = index;
            Zone = zone;
        }

        public int Index { get; private set; }

        public TimeZoneInfo Zone { get; private set; }

        public string DisplayName
        {
            get { return Zone.DisplayName; }
        }

        /// <summary>The machine's time zones, ordered by offset, numbered from 0.</summary>
        public static List<iTimeZoneInfo> TimeZoneInfoList
        {
            get
            {
                if (_TimeZoneInfoList == null)
                {
                    List<TimeZoneInfo> zones = new List<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
                    zones.Sort((a, b) => a.BaseUtcOffset != b.BaseUtcOffset ? a.BaseUtcOffset.CompareTo(b.BaseUtcOffset) : string.CompareOrdinal(a.Id, b.Id));
                    List<iTimeZoneInfo> list = new List<iTimeZoneInfo>();
                    for (int i = 0; i < zones.Count; i++)
                        list.Add(new iTimeZoneInfo(i, zones[i]));
                    _TimeZoneInfoList = list;
                }
                return _TimeZoneInfoList;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// The system time zone, kept in the system profile (section TimeZone, key Id, the zone's
    /// id). The machine's own zone is used until one is chosen.
    /// </summary>
    public static class TimeZoneEx
    {
        const string Section = "TimeZone";
        static iProfile _Profile;
        static iTimeZoneInfo _SystemTimeZone;

        /// <summary>
        /// Reads the zone from the profile. With <paramref name="saveDefault"/> the zone in use is
        /// written back, so a new profile gets the machine's zone.
        /// </summary>
        public static void Initialize(iProfile profile, bool saveDefault)
        {
            _Profile = profile;
            if (profile == null)
                return;
            string id = profile.GetValue(Section, "Id", string.Empty);
            iTimeZoneInfo zone = Find(id) ?? Find(TimeZoneInfo.Local.Id);
            if (zone != null)
            {
                _SystemTimeZone = zone;
                if (saveDefault)
                    profile.SetValue(Section, "Id", zone.Zone.Id);
            }
        }

        static iTimeZoneInfo Find(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            return iTimeZoneInfo.TimeZoneInfoList.Find(z => z.Zone.Id == id);
        }

        public static iTimeZoneInfo SystemTimeZone
        {
            get
            {
                if (_SystemTimeZone == null)
                    _SystemTimeZone = Find(TimeZoneInfo.Local.Id) ?? iTimeZoneInfo.TimeZoneInfoList[0];
                return _SystemTimeZone;
            }
            set
            {
                if (value == null)
                    return;
                _SystemTimeZone = value;
                if (_Profile != null)
                    _Profile.SetValue(Section, "Id", value.Zone.Id);
            }
        }

        static TimeZoneInfo Zone
        {
            get
            {
                iTimeZoneInfo zone = _SystemTimeZone;
                return zone == null ? TimeZoneInfo.Local : zone.Zone;
            }
        }

        public static DateTime ToLocal(DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), Zone);
        }

        public static DateTime ToUtc(DateTime local)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), Zone);
        }
    }
}
