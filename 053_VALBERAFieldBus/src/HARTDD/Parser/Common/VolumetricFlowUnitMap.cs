/*
 * Converts volumetric flow unit codes between HART and system numbering through a static table of
 * twenty-eight pairs, which both lookups scan from the start. Each hit returns true with the first
 * matching pair's other value. Each miss returns false with 0 for a HART id or -1 for a system id.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class VolumetricFlowUnitMap : HUnitMap
    {
        public VolumetricFlowUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (VolumetricFlowUnitMap map in VolumetricFlowUnitMaps)
            {
                if (map.SystemUnitId == systemUnitId)
                {
                    hartUnitId = map.HartUnitId;
                    return true;
                }
            }

            // A miss leaves zero here, so the caller must test the return value before using
            // hartUnitId.
            hartUnitId = 0;
            return false;
        }

        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            foreach (VolumetricFlowUnitMap map in VolumetricFlowUnitMaps)
            {
                if (map.HartUnitId == hartUnitId)
                {
                    systemUnitId = map.SystemUnitId;
                    return true;
                }
            }

            // HART codes 20 and 21 are absent here, so GetSystemUnitId(20) returns false with -1.
            // Those codes resolve in VelocityUnitMap instead.
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// The table holds codes 15 to 31 except 20 and 21, plus 121 to 123, 130 to 138 and 235.
        /// Each system id occurs once, so GetHartUnitId(1522) can only return 121.
        /// </summary>
        public static VolumetricFlowUnitMap[] VolumetricFlowUnitMaps = new VolumetricFlowUnitMap[]
        {
            new VolumetricFlowUnitMap(15, 1357),
            new VolumetricFlowUnitMap(16, 1363),
            new VolumetricFlowUnitMap(17, 1352),
            new VolumetricFlowUnitMap(18, 1368),
            new VolumetricFlowUnitMap(19, 1349),
            new VolumetricFlowUnitMap(22, 1362),
            new VolumetricFlowUnitMap(23, 1366),
            new VolumetricFlowUnitMap(24, 1351),
            new VolumetricFlowUnitMap(25, 1355),
            new VolumetricFlowUnitMap(26, 1356),
            new VolumetricFlowUnitMap(27, 1359),
            new VolumetricFlowUnitMap(28, 1347),
            new VolumetricFlowUnitMap(29, 1350),
            new VolumetricFlowUnitMap(30, 1369),
            new VolumetricFlowUnitMap(31, 1370),
            new VolumetricFlowUnitMap(121, 1522),
            new VolumetricFlowUnitMap(122, 1534),
            new VolumetricFlowUnitMap(123, 1360),
            new VolumetricFlowUnitMap(130, 1358),
            new VolumetricFlowUnitMap(131, 1348),
            new VolumetricFlowUnitMap(132, 1371),
            new VolumetricFlowUnitMap(133, 1372),
            new VolumetricFlowUnitMap(134, 1373),
            new VolumetricFlowUnitMap(135, 1374),
            new VolumetricFlowUnitMap(136, 1364),
            new VolumetricFlowUnitMap(137, 1367),
            new VolumetricFlowUnitMap(138, 1353),
            new VolumetricFlowUnitMap(235, 1365),
        };

    }
}
