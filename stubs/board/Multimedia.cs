// Stand-in for the board's audio codec volume (wave-out volume and the codec's gain register).
// The volume is kept in memory; no hardware is touched.
namespace VALBERA.Core.Platform
{
    public static class Multimedia
    {
        private static uint _volume;
        private static uint _audioRegister;

        /// <summary>Starts at the full volume the configuration allows.</summary>
        public static void InitializeVolume()
        {
            _volume = Settings.VALBERAConfiguration.VolumeMax;
            _audioRegister = _volume;
        }

        public static uint GetWaveOutVolume() { return _volume; }

        public static uint GetWaveOutVolumePercent()
        {
            uint max = Settings.VALBERAConfiguration.VolumeMax;
            return max == 0 ? 0 : (uint)System.Math.Round(_volume * 100.0 / max);
        }

        public static bool SetWaveOutVolumePercent(float percent)
        {
            if (percent > 100) percent = 100;
            if (percent < 0) percent = 0;
            _volume = (uint)System.Math.Round(Settings.VALBERAConfiguration.VolumeMax * percent / 100.0);
            return true;
        }

        public static bool SetAudioRegister(uint value) { _audioRegister = value; return true; }
    }
}
