using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Resources;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The unit picker of a scale's output: SelectionsBoxForm offering every pressure,
    /// temperature, electric and general unit; one tap closes it with OK and Selected set.
    /// </summary>
    public class SelectUnitForm : SelectionsBoxForm
    {
        private static readonly UnitType[] OfferedTypes =
        {
            UnitType.Pressure, UnitType.Temperature, UnitType.Electric, UnitType.General
        };

        public SelectUnitForm()
            : base(OfferedUnits(), null)
        {
            Title = StringsManager.GetString("UnitSelect");
        }

        /// <summary>
        /// The unit tapped (null until one is).
        /// </summary>
        public new Unit Selected
        {
            get { return unit; }
        }

        private static Dictionary<Unit, bool> OfferedUnits()
        {
            Dictionary<Unit, bool> units = new Dictionary<Unit, bool>();
            foreach (UnitType type in OfferedTypes)
            {
                foreach (Unit u in Units.GetUnits(type))
                {
                    units[u] = true;
                }
            }
            return units;
        }
    }
}
