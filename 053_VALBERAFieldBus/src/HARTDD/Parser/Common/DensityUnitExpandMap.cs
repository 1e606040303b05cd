/*
 * Translates between HART density unit codes and system unit ids using a fixed static table of
 * pairs, scanned front to back in both directions. GetHartUnitId searches by system id and
 * GetSystemUnitId by HART code, and each returns the first matching entry's other value. A miss
 * returns false with 0 or -1. The table holds the same sixteen pairs as DensityUnitMap plus codes
 * 170 and 171.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// HART 密度扩展单位映射表
    /// </summary>
    public class DensityUnitExpandMap : HUnitMap
    {
        public DensityUnitExpandMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (DensityUnitExpandMap map in DensityUnitExpandMaps)
            {
                if (map.SystemUnitId == systemUnitId)
                {
                    hartUnitId = map.HartUnitId;
                    return true;
                }
            }

            // A miss leaves 0 in hartUnitId, so callers must check the bool result rather than the
            // out value.
            hartUnitId = 0;
            return false;
        }

        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (DensityUnitExpandMap map in DensityUnitExpandMaps)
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
        /// Since the first match wins, entry order only matters if a key repeats. For example,
        /// GetSystemUnitId(171) returns 1672, while 101 is absent and yields false.
        /// </summary>
        public static DensityUnitExpandMap[] DensityUnitExpandMaps = new DensityUnitExpandMap[]
        {
            new DensityUnitExpandMap(90, 1114),new DensityUnitExpandMap(91, 1100),
            new DensityUnitExpandMap(92, 1097),new DensityUnitExpandMap(93, 1108),
            new DensityUnitExpandMap(94, 1107),new DensityUnitExpandMap(95, 1104),
            new DensityUnitExpandMap(96, 1103),new DensityUnitExpandMap(97, 1105),
            new DensityUnitExpandMap(98, 1106),new DensityUnitExpandMap(99, 1109),
            new DensityUnitExpandMap(100, 1110), new DensityUnitExpandMap(102, 1111),
            new DensityUnitExpandMap(103, 1112), new DensityUnitExpandMap(104, 1113),
            new DensityUnitExpandMap(146, 1676), new DensityUnitExpandMap(147, 1677), 
            new DensityUnitExpandMap(170, 1608), new DensityUnitExpandMap(171, 1672)
        };
    }
}
