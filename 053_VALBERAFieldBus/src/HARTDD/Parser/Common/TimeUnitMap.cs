/*
 * Maps four HART time unit codes, 50 to 53, to system unit ids and back by scanning a static
 * array. It returns the first match, and false with 0 or -1 otherwise.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class TimeUnitMap : HUnitMap
    {
        public TimeUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (TimeUnitMap map in TimeUnitMaps)
            {
                if (map.SystemUnitId == systemUnitId)
                {
                    hartUnitId = map.HartUnitId;
                    return true;
                }
            }

            hartUnitId = 0;
            return false;
        }

        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (TimeUnitMap map in TimeUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// System ids are not in code order: 51 maps to 1054, below 1058 for code 50. So
        /// GetHartUnitId(1054) returns 51 after skipping the first entry.
        /// </summary>
        public static TimeUnitMap[] TimeUnitMaps = new TimeUnitMap[]
        {
            new TimeUnitMap(50, 1058),new TimeUnitMap(51, 1054),
            new TimeUnitMap(52, 1059),new TimeUnitMap(53, 1060)
        };
    }
}
