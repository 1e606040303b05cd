/*
 * Maps HART volume unit codes to system unit ids and back with fourteen static pairs, scanned in
 * array order by both lookups. A hit returns true with the counterpart; a miss returns false with
 * 0 or -1.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class VolumeUnitMap : HUnitMap
    {
        public VolumeUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (VolumeUnitMap map in VolumeUnitMaps)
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
            foreach (VolumeUnitMap map in VolumeUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            // HART codes 44, 45 and 47 to 109 fall in gaps of this table. For example,
            // GetSystemUnitId(44) returns false with -1.
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// Code 43 maps to 1322, which FlowmeterUnitMap also pairs with code 73. Which HART code a
        /// system id yields therefore depends on the table the caller consults.
        /// </summary>
        public static VolumeUnitMap[] VolumeUnitMaps = new VolumeUnitMap[]
        {
            new VolumeUnitMap(40, 1048), new VolumeUnitMap(41, 1038),
            new VolumeUnitMap(42, 1049), new VolumeUnitMap(43, 1322),new VolumeUnitMap(46, 1051),
            new VolumeUnitMap(110, 1050),new VolumeUnitMap(111, 1044),
            new VolumeUnitMap(112, 1043),new VolumeUnitMap(113, 1042),
            new VolumeUnitMap(124, 1052),new VolumeUnitMap(166, 1521),
            new VolumeUnitMap(167, 1531),
            new VolumeUnitMap(168, 1053),
            new VolumeUnitMap(236, 1041),
        };
    }
}
