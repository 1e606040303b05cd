using System.Collections.Generic;

using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricM.Hart
{
    /// <summary>
    /// The HART side of the electrical measure module: the HART master, the process item the
    /// HART channel shows and the variables, units and range of the connected device. Without a
    /// connected device the variables are not known (NaN, no unit) and the loop current is
    /// what the channel shows.
    /// </summary>
    public class HartService
    {
        private static readonly object syncObject = new object();
        private static HartService entity;

        public static HartService Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new HartService();
                    }
                }
                return entity;
            }
        }

        private HartService()
        {
            HART = new VALBERA.FieldBus.HART.Hart();
            ProccessItem = HartProcessItem.LoopCurrent;
            DictProcessVariableResolution = new Dictionary<string, byte>();
            PVUnit = SVUnit = TVUnit = FVUnit = StaticPVUnit = Unit.Empty;
            HartPVValue = HartLRV = HartURV = HartLowerLimit = HartUpperLimit = double.NaN;
        }

        public VALBERA.FieldBus.HART.Hart HART { get; private set; }

        /// <summary>
        /// True while a HART device answers.
        /// </summary>
        public bool IsHartConnected { get; private set; }

        public HartProcessItem ProccessItem { get; private set; }

        /// <summary>
        /// The name of the chosen process item, in the user's language.
        /// </summary>
        public string ProccessItemText
        {
            get { return VALBERA.Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(ProccessItem)); }
        }

        /// <summary>
        /// Chooses what the HART channel shows.
        /// </summary>
        public void SetProccessItem(HartProcessItem item)
        {
            ProccessItem = item;
        }

        public Unit PVUnit { get; private set; }
        public Unit SVUnit { get; private set; }
        public Unit TVUnit { get; private set; }
        public Unit FVUnit { get; private set; }
        public Unit StaticPVUnit { get; private set; }

        /// <summary>
        /// The value of the chosen process item.
        /// </summary>
        public double HartPVValue { get; private set; }

        public double HartLRV { get; private set; }
        public double HartURV { get; private set; }
        public double HartLowerLimit { get; private set; }
        public double HartUpperLimit { get; private set; }

        /// <summary>
        /// Decimals shown for each process variable, by its name (PV, SV, ...).
        /// </summary>
        public Dictionary<string, byte> DictProcessVariableResolution { get; private set; }
    }
}
