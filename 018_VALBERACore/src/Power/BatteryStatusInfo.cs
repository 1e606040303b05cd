namespace VALBERA.Core.Power
{
    /// <summary>
    /// One reading of the power state: adapter, battery presence, charge and the gauge's values.
    /// </summary>
    public class BatteryStatusInfo
    {
        public bool IsACOnline { get; private set; }
        public bool IsBatteryOnline { get; private set; }
        /// <summary>The gauge answered with a plausible full capacity.</summary>
        public bool IsBatteryOk { get; private set; }
        /// <summary>mAh</summary>
        public int RemainingCapacity { get; private set; }
        /// <summary>mAh</summary>
        public int FullCapacity { get; private set; }
        /// <summary>mV</summary>
        public int Voltage { get; private set; }
        /// <summary>mA, positive while charging.</summary>
        public int Current { get; private set; }

        public BatteryStatusInfo(bool isACOnline, bool isBatteryOnline, int remainingCapacity, int fullCapacity, int voltage, int current)
        {
            IsACOnline = isACOnline;
            IsBatteryOnline = isBatteryOnline;
            IsBatteryOk = isBatteryOnline && fullCapacity > 0;
            RemainingCapacity = remainingCapacity;
            FullCapacity = fullCapacity;
            Voltage = voltage;
            Current = current;
        }

        /// <summary>0 to 100; 0 without a usable battery.</summary>
        public int LifePercent
        {
            get
            {
                if (!IsBatteryOk) return 0;
                int percent = RemainingCapacity * 100 / FullCapacity;
                return percent > 100 ? 100 : (percent < 0 ? 0 : percent);
            }
        }

        public bool IsCharging { get { return IsACOnline && IsBatteryOk && Current > 0; } }
        public bool IsFullyCharged { get { return IsBatteryOk && RemainingCapacity >= FullCapacity; } }

        /// <summary>The capacities in mAh as text, without the unit (the remote query adds it).</summary>
        public string RemainingCapacityText { get { return RemainingCapacity.ToString(); } }
        public string FullCapacityText { get { return FullCapacity.ToString(); } }

        public override bool Equals(object obj)
        {
            BatteryStatusInfo other = obj as BatteryStatusInfo;
            return other != null && other.IsACOnline == IsACOnline && other.IsBatteryOnline == IsBatteryOnline
                && other.RemainingCapacity == RemainingCapacity && other.FullCapacity == FullCapacity
                && other.Voltage == Voltage && other.Current == Current;
        }

        public override int GetHashCode()
        {
            return RemainingCapacity ^ (Voltage << 8) ^ (Current << 16) ^ (IsACOnline ? 1 : 0);
        }
    }
}
