/*
 * Translates unit codes between HART numbering and the application's own unit IDs, using tables of
 * code pairs. HMapCollection merges several category tables and one extra pair into a single array
 * sorted by HART code, built on first access and then cached. The general lookups scan that array
 * in order and take the first match. The class-code overload of GetSystemUnitId searches one
 * category table for known measurement classes and uses the merged array only for other classes.
 * PressureUnitMap keeps its own table and lookups, and the merged array does not include that
 * table.
 */
using System;
using System.Collections.Generic;
using SelreFen.Application.Core;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// Unit code mapping. store the unit mapping elements.
    /// </summary>
    public class HUnitMaps
    {
        /// <summary>
        /// Stays null until HMapCollection first reads it; after that the same array is returned on
        /// every call.
        /// </summary>
        private static HUnitMap[] _HMapCollection = null;

        /// <summary>
        /// The map collection.
        /// </summary>
        public static HUnitMap[] HMapCollection
        {
            get
            {
                if (_HMapCollection == null)
                {
                    List<HUnitMap> allLis = new List<HUnitMap>();
                    allLis.AddRange(PreessureExpandUnitMap.PreessureExpandUnitMaps);
                    allLis.AddRange(TemperatureUnitMap.TemperatureUnitMaps);
                    allLis.AddRange(ElectricUnitMap.ElectricUnitMaps);
                    allLis.AddRange(FlowmeterUnitMap.FlowmeterUnitMaps);
                    allLis.AddRange(VolumeUnitMap.VolumeUnitMaps);
                    allLis.AddRange(VolumetricFlowUnitMap.VolumetricFlowUnitMaps);
                    allLis.AddRange(MassUnitMap.MassUnitMaps);
                    allLis.AddRange(DensityUnitMap.DensityUnitMaps);
                    allLis.AddRange(HARTUnitMap.HARTUnitMaps);
                    allLis.AddRange(LengthUnitMap.LengthUnitMaps);
                    allLis.AddRange(TimeUnitMap.TimeUnitMaps);
                    allLis.AddRange(MiscellaneousUnitMap.MiscellaneousUnitMaps);
                    allLis.Add(new HUnitMap(57, 1342));
                    // Entries are ordered by HART code only. List.Sort is not stable, so when two
                    // tables map the same HART code, the first-match lookups below are not
                    // guaranteed to find one table's entry before the other's.
                    allLis.Sort(SortByCodeAsc);
                    _HMapCollection = allLis.ToArray();
                }
                return _HMapCollection;
            }
        }

        private static int SortByCodeAsc(HUnitMap x, HUnitMap y)
        {
            // Comparison used by List.Sort: nulls sort before any map, and non-null maps compare
            // by HartUnitId alone, returning -1, 0 or 1.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    if (x.HartUnitId > y.HartUnitId)
                        return 1;
                    else if (x.HartUnitId < y.HartUnitId)
                        return -1;
                    else
                        return 0;
                }
            }
        }

        /// <summary>
        /// Convert the system unit code to the Hart unit code.
        /// </summary>
        /// <param name="systemUnitId">System unit code.</param>
        /// <param name="hartUnitId">Hart unit code.</param>
        /// <returns>return true, The operation was successful.</returns>
        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            // Scans the merged array in HART-code order, so when several maps share a system ID,
            // the one with the lowest HART code wins. On a miss the out value stays 0 and the
            // result is false.
            hartUnitId = 0;
            foreach (var humap in HMapCollection)
            {
                if (humap.SystemUnitId == systemUnitId)
                {
                    hartUnitId = humap.HartUnitId;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert the Hart unit code to the system unit code.
        /// </summary>
        /// <param name="ClassCode">Measurement type.</param>
        /// <param name="hartUnitId">the Hart unit code</param>
        /// <param name="systemUnitId">the system unit code.</param>
        /// <returns>return true, The operation was successful.</returns>
        public static bool GetSystemUnitId(byte ClassCode, ushort hartUnitId, out int systemUnitId)
        {
            systemUnitId = 0;

            // Each listed class code searches only its own table and returns false on a miss,
            // without trying the merged array. Several of these tables, such as VelocityUnitMap,
            // VolumetricFlowExpandUnitMap and VolumeExpandUnitMap, are not part of HMapCollection,
            // so results can differ from the class-free overload.
            switch (ClassCode)
            {
                //存在扩展单位，需特别单位映射
                case 64: // temperature
                    foreach (var item in TemperatureUnitMap.TemperatureUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 65: // pressure
                    foreach (var item in PreessureExpandUnitMap.PreessureExpandUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 66: // volumetric flow
                    foreach (var item in VolumetricFlowExpandUnitMap.VolumetricFlowExpandUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 67: // velocity
                    foreach (var item in VelocityUnitMap.VelocityUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 68: // volume
                    foreach (var item in VolumeExpandUnitMap.VolumeExpandUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 69: // length
                    foreach (var item in LengthUnitMap.LengthUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 70: // time
                    foreach (var item in TimeUnitMap.TimeUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 71: // mass
                    foreach (var item in MassUnitMap.MassUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 72: // flowmeter
                    foreach (var item in FlowmeterUnitMap.FlowmeterUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                case 73: // density
                    foreach (var item in DensityUnitExpandMap.DensityUnitExpandMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                // Three class codes share the electric table.
                case 83: // electric
                case 84:
                case 85:
                    foreach (var item in ElectricUnitMap.ElectricUnitMaps)
                    {
                        if (item.HartUnitId == hartUnitId)
                        {
                            systemUnitId = item.SystemUnitId;
                            return true;
                        }
                    }
                    return false;
                default:
                    break;
            }

            // Reached only for class codes without a case above; the first match in HART-code
            // order is returned.
            foreach (var hartMap in HMapCollection)
            {
                if (hartMap.HartUnitId == hartUnitId)
                {
                    systemUnitId = hartMap.SystemUnitId;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert the Hart unit code to the system unit code.
        /// </summary>
        /// <param name="hartUnitId">the Hart unit code</param>
        /// <param name="systemUnitId">the system unit code.</param>
        /// <returns>return true, The operation was successful.</returns>
        public static bool GetSystemUnitId(ushort hartUnitId, out int systemUnitId)
        {
            // Ignores the measurement class, so a HART code found in several category tables
            // resolves to whichever entry sorts first. On a miss the out value is 0.
            systemUnitId = 0;

            foreach (var hartMap in HMapCollection)
            {
                if (hartMap.HartUnitId == hartUnitId)
                {
                    systemUnitId = hartMap.SystemUnitId;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert the Hart unit code to the system unit code.
        /// </summary>
        /// <param name="hartUnitId">Hart unit code.</param>
        /// <returns>return system unit, The operation was failed, return a textual unit.</returns>
        public static SelreFen.Application.Core.Unit GetSystemUnitId(ushort hartUnitId)
        {
            int systemUnitId;
            // The decimal text of the code stands in whenever the code has no mapping or
            // Units.GetUnitById gives a null or empty unit. Example: an unmapped HART code 250
            // yields a TextualUnit with the text "250".
            if(GetSystemUnitId(hartUnitId, out systemUnitId))
            {
                var unit = SelreFen.Application.Core.Units.GetUnitById(systemUnitId);
                if (SelreFen.Application.Core.Unit.IsNullOrEmpty(unit))
                {
                    return new TextualUnit(hartUnitId.ToString());
                }
                else
                    return unit;
            }
            else
            {
                return new TextualUnit(hartUnitId.ToString());
            }
        }
    }

    /// <summary>
    /// Define the unit code map. base type.
    /// </summary>
    public class HUnitMap
    {
        /// <summary>
        /// Protected so subclasses can set them; other code reads them only through the properties
        /// below.
        /// </summary>
        protected ushort hartUnitId;
        protected int systemUnitId;

        /// <summary>
        /// data to be exchanged by Hart communication.
        /// </summary>
        public ushort HartUnitId
        {
            get { return this.hartUnitId; }
        }

        /// <summary>
        /// data to be used internally.
        /// </summary>
        public int SystemUnitId
        {
            get { return this.systemUnitId; }
        }

        /// <summary>
        /// Create a coding table element instance.
        /// </summary>
        /// <param name="hartCode">Hart Unit id.</param>
        /// <param name="systemUnitId">System Unit id.</param>
        public HUnitMap(ushort hartCode, int systemUnitId)
        {
            this.hartUnitId = hartCode;
            this.systemUnitId = systemUnitId;
        }
    }

    /// <summary>
    /// Pressure unit code map.
    /// </summary>
    public class PressureUnitMap : HUnitMap
    {
        public PressureUnitMap(ushort hartCode, int systemUnitId)
            : base(hartCode, systemUnitId)
        {

        }

        /// <summary>
        /// Converts Pressure system unit code to the Hart unit code.
        /// </summary>
        /// <param name="systemUnitId">Pressure system unit code.</param>
        /// <param name="hartUnitId">Hart unit code.</param>
        /// <returns>return true, The operation was successful.</returns>
        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            // Searches only PressureUnitMaps and takes the first match by system ID; on a miss the
            // out value is 0 and the result is false.
            foreach (var p in PressureUnitMaps)
            {
                if (p.SystemUnitId == systemUnitId)
                {
                    hartUnitId = p.HartUnitId;
                    return true;
                }
            }
            hartUnitId = 0;
            return false;
        }
        
        /// <summary>
        /// Converts the Hart unit code to Pressure system unit code.
        /// </summary>
        /// <param name="hartUnitId">Hart unit code.</param>
        /// <param name="systemUnitId">Pressure system unit code.</param>
        /// <returns>return true, The operation was successful.</returns>
        public static bool GetSystemUnitId(byte hartUnitId, out int systemUnitId)
        {
            // Takes a byte, so only HART codes up to 255 can be looked up. On a miss the out value
            // is -1, not the 0 the other lookups give, so test the return value rather than the
            // out value.
            foreach (var p in PressureUnitMaps)
            {
                if (p.HartUnitId == hartUnitId)
                {
                    systemUnitId = p.SystemUnitId;
                    return true;
                }
            }
            systemUnitId = -1;
            return false;
        }

        /// <summary>
        /// Pairs of HART code and system unit ID. Lookups stop at the first match, so entry order
        /// matters only if a code or ID repeats.
        /// </summary>
        public static PressureUnitMap[] PressureUnitMaps = new PressureUnitMap[]{
            new PressureUnitMap(1, 1148),
            new PressureUnitMap(2, 1156),
            new PressureUnitMap(3, 1154),
            new PressureUnitMap(4, 1151),
            new PressureUnitMap(5, 1158),
            new PressureUnitMap(6, 1141),
            new PressureUnitMap(7, 1137),
            new PressureUnitMap(8, 1138),
            new PressureUnitMap(9, 1144),
            new PressureUnitMap(10, 1145),
            new PressureUnitMap(11, 1130),
            new PressureUnitMap(12, 1133),
            new PressureUnitMap(13, 1139),
            new PressureUnitMap(14, 1140),
            new PressureUnitMap(145, 2005),
            new PressureUnitMap(237, 1132),
            new PressureUnitMap(238, 1147),
            new PressureUnitMap(239, 1150),
        };
    }

}
