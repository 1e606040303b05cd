/*
 * Converts between HART electric unit codes and system unit ids using a six-entry static table.
 * Each lookup searches front to back for the first pair whose system id or HART code matches. A
 * miss returns false with 0 or -1 in the out parameter.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class ElectricUnitMap : HUnitMap
    {
        public ElectricUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (ElectricUnitMap map in ElectricUnitMaps)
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
            foreach (ElectricUnitMap map in ElectricUnitMaps)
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
        /// Entries are not sorted by HART code, which does not affect results because both lookups
        /// scan until a match. For example, GetHartUnitId(1077) reaches the last pair and returns
        /// 38.
        /// </summary>
        public static ElectricUnitMap[] ElectricUnitMaps = new ElectricUnitMap[]
        {
            new ElectricUnitMap(36, 1243),
            new ElectricUnitMap(58, 1240),
            new ElectricUnitMap(39, 1211),
            new ElectricUnitMap(37, 1281),
            new ElectricUnitMap(163, 1284),
            new ElectricUnitMap(38, 1077),
        };
    }
}
