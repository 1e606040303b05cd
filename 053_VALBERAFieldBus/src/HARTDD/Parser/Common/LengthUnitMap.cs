/*
 * Converts length unit codes between HART and system numbering with a five-pair static table.
 * GetHartUnitId searches it front to back by system id and GetSystemUnitId by HART code. A failed
 * lookup returns false with 0 or -1.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{

    public class LengthUnitMap : HUnitMap
    {
        public LengthUnitMap(byte hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {
        }

        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            foreach (LengthUnitMap map in LengthUnitMaps)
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
            foreach (LengthUnitMap map in LengthUnitMaps)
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
        /// HART code 46 is not in this table, so GetSystemUnitId(46) returns false. Code 44 is the
        /// only pair whose system id, 2998, lies outside the 1010 to 1019 run.
        /// </summary>
        public static LengthUnitMap[] LengthUnitMaps = new LengthUnitMap[]
        {
            new LengthUnitMap(44, 2998), new LengthUnitMap(45, 1010),
            new LengthUnitMap(47, 1019), new LengthUnitMap(48, 1012),
            new LengthUnitMap(49, 1013)
        };
    }
}
