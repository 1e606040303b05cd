/*
 * Translates volumetric flow unit codes between HART and system numbering with a static table. It
 * repeats VolumetricFlowUnitMap's pairs and adds codes 170 to 183 and 187 to 190. Both lookups
 * scan the array from the start and return the first match, so where a system id appears twice,
 * the earlier code wins. A miss returns false with 0 or -1.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 体积流量扩展测量单位映射类
    /// </summary>
    public class VolumetricFlowExpandUnitMap : HUnitMap
    {
        public VolumetricFlowExpandUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        /// <summary>
        /// Repeated system ids make this direction many-to-one: 1522 is paired with both 121 and
        /// 183, and 1523 with both 175 and 182. GetHartUnitId(1522) therefore returns 121 and
        /// GetHartUnitId(1523) returns 175, because those entries come first.
        /// </summary>
        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (VolumetricFlowExpandUnitMap map in VolumetricFlowExpandUnitMaps)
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
        /// Each HART code appears once, so this direction has a single answer. GetSystemUnitId(183)
        /// resolves to 1522 even though the reverse lookup of 1522 gives 121.
        /// </summary>
        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (VolumetricFlowExpandUnitMap map in VolumetricFlowExpandUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            // Codes 184 to 186 are missing from the added block, so GetSystemUnitId(185) ends here
            // with -1.
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// Reordering entries changes which code GetHartUnitId returns for 1522 or 1523, since the
        /// scan stops at the first pair with that system id. Code 235 stays last, after the added
        /// block.
        /// </summary>
        public static VolumetricFlowExpandUnitMap[] VolumetricFlowExpandUnitMaps = new VolumetricFlowExpandUnitMap[]
        {
            new VolumetricFlowExpandUnitMap(15, 1357),
            new VolumetricFlowExpandUnitMap(16, 1363),
            new VolumetricFlowExpandUnitMap(17, 1352),
            new VolumetricFlowExpandUnitMap(18, 1368),
            new VolumetricFlowExpandUnitMap(19, 1349),
            new VolumetricFlowExpandUnitMap(22, 1362),
            new VolumetricFlowExpandUnitMap(23, 1366),
            new VolumetricFlowExpandUnitMap(24, 1351),
            new VolumetricFlowExpandUnitMap(25, 1355),
            new VolumetricFlowExpandUnitMap(26, 1356),
            new VolumetricFlowExpandUnitMap(27, 1359),
            new VolumetricFlowExpandUnitMap(28, 1347),
            new VolumetricFlowExpandUnitMap(29, 1350),
            new VolumetricFlowExpandUnitMap(30, 1369),
            new VolumetricFlowExpandUnitMap(31, 1370),
            new VolumetricFlowExpandUnitMap(121, 1522),
            new VolumetricFlowExpandUnitMap(122, 1534),
            new VolumetricFlowExpandUnitMap(123, 1360),
            new VolumetricFlowExpandUnitMap(130, 1358),
            new VolumetricFlowExpandUnitMap(131, 1348),
            new VolumetricFlowExpandUnitMap(132, 1371),
            new VolumetricFlowExpandUnitMap(133, 1372),
            new VolumetricFlowExpandUnitMap(134, 1373),
            new VolumetricFlowExpandUnitMap(135, 1374),
            new VolumetricFlowExpandUnitMap(136, 1364),
            new VolumetricFlowExpandUnitMap(137, 1367),
            new VolumetricFlowExpandUnitMap(138, 1353),

            new VolumetricFlowExpandUnitMap(170, 1634),new VolumetricFlowExpandUnitMap(171, 1633),
            new VolumetricFlowExpandUnitMap(172, 1632),new VolumetricFlowExpandUnitMap(173, 1631),
            new VolumetricFlowExpandUnitMap(174, 1535),new VolumetricFlowExpandUnitMap(175, 1523),
            new VolumetricFlowExpandUnitMap(176, 1532),new VolumetricFlowExpandUnitMap(177, 1540),
            new VolumetricFlowExpandUnitMap(178, 1539),new VolumetricFlowExpandUnitMap(179, 1538),
            new VolumetricFlowExpandUnitMap(180, 1537),new VolumetricFlowExpandUnitMap(181, 1525),
            new VolumetricFlowExpandUnitMap(182, 1523),new VolumetricFlowExpandUnitMap(183, 1522),
            new VolumetricFlowExpandUnitMap(187, 1530),new VolumetricFlowExpandUnitMap(188, 1529),
            new VolumetricFlowExpandUnitMap(189, 1528),
            new VolumetricFlowExpandUnitMap(190, 1527),
            new VolumetricFlowExpandUnitMap(235, 1365),
        };
    }
}
