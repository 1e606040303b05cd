/*
 * Holds three HART-to-system unit pairs and offers the same two linear lookups as the other maps.
 * Each reports success through its bool result and leaves 0 or -1 in the out value on a miss.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class MiscellaneousUnitMap : HUnitMap
    {
        public MiscellaneousUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (MiscellaneousUnitMap map in MiscellaneousUnitMaps)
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
            foreach (MiscellaneousUnitMap map in MiscellaneousUnitMaps)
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
        /// With so few entries, any HART code other than 59, 101 or 107 fails. For example,
        /// GetHartUnitId(1426) returns 101, while GetSystemUnitId(60) returns false with -1.
        /// </summary>
        public static MiscellaneousUnitMap[] MiscellaneousUnitMaps = new MiscellaneousUnitMap[]
        {
            new MiscellaneousUnitMap(59, 1422),
            new MiscellaneousUnitMap(101, 1426),
            new MiscellaneousUnitMap(107, 1427),
        };
    }
}
