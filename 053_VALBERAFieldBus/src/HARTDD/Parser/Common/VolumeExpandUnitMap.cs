/*
 * Translates volume unit codes between HART and system numbering through a static table built from
 * ushort codes. Both lookups scan it linearly and the first match wins. It repeats VolumeUnitMap's
 * fourteen pairs and adds codes 171 and 172; a miss returns false with 0 or -1.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    public class VolumeExpandUnitMap : HUnitMap
    {
        public VolumeExpandUnitMap(ushort hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (VolumeExpandUnitMap map in VolumeExpandUnitMaps)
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

        /// <summary>
        /// Every code in the table is at most 236, so the byte parameter can match each entry.
        /// </summary>
        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (VolumeExpandUnitMap map in VolumeExpandUnitMaps)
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
        /// The added pairs follow 236, so GetSystemUnitId(172) scans all sixteen entries before
        /// returning 1526.
        /// </summary>
        public static VolumeExpandUnitMap[] VolumeExpandUnitMaps = new VolumeExpandUnitMap[]
        {
            new VolumeExpandUnitMap(40, 1048),new VolumeExpandUnitMap(41, 1038),
            new VolumeExpandUnitMap(42, 1049),new VolumeExpandUnitMap(43, 1322),
            new VolumeExpandUnitMap(46, 1051),
            new VolumeExpandUnitMap(110, 1050),new VolumeExpandUnitMap(111, 1044),
            new VolumeExpandUnitMap(112, 1043),new VolumeExpandUnitMap(113, 1042),
            new VolumeExpandUnitMap(124, 1052),new VolumeExpandUnitMap(166, 1521),
            new VolumeExpandUnitMap(167, 1531),new VolumeExpandUnitMap(168, 1053),
            new VolumeExpandUnitMap(236, 1041),
            new VolumeExpandUnitMap(171, 1536),new VolumeExpandUnitMap(172, 1526),
        };
    }
}
