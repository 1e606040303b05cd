// Stand-in for the board's smart-battery gauge, read on the device over the SMBus. It answers as
// a healthy, fully charged 2-cell pack on an idle instrument; no hardware is touched.
namespace VALBERA.Core.Platform
{
    public static class SMBus
    {
        private const ushort FullChargeCapacity = 5000;   // mAh
        private const ushort RemainingCapacity = 5000;    // mAh
        private const ushort Voltage = 4150;              // mV
        private const short Current = 0;                  // mA, negative while discharging

        public static bool GetRemainingCapacity(ref ushort capacity) { capacity = RemainingCapacity; return true; }
        public static bool GetFullChargeCapacity(ref ushort capacity) { capacity = FullChargeCapacity; return true; }
        public static bool GetVoltage(ref ushort voltage) { voltage = Voltage; return true; }
        public static bool GetCurrent(ref short current) { current = Current; return true; }
    }
}
