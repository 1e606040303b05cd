/*
 * Plays short feedback sounds and a repeating over-range alarm. Initialize loads the wave files
 * into static sound properties and sets up the volume. Each play method stays silent when its
 * sound is missing, when AgingExecuting is set or, for some of them, when a system setting
 * disables that beep. The over-range alarm is reference-counted across callers: a timer repeats
 * the alarm sound until every start has been matched by a stop.
 */
using SelreFen.Media.Audios;

namespace VALBERA.Core
{
    public class Sound
    {
        public static void Initialize()
        {
            // Any exception while loading ends the block silently. Sounds created before the
            // failure stay set, the rest stay null, and each play method skips a null sound.
            try
            {
                TouchSound = new Wave(string.Format("{0}\\menusel.wav", FilePath.Waves));
                AlarmSound = new Wave(string.Format("{0}\\infbeg.wav", FilePath.Waves));
                PromptSound = new Wave(string.Format("{0}\\question.wav", FilePath.Waves));
                ErrorSound = new Wave(string.Format("{0}\\exclam.wav", FilePath.Waves));
                CameraSound = new Wave(string.Format("{0}\\camera.wav", FilePath.Waves));
                // The login sound uses the same wave file as the prompt sound.
                LoginSound = new Wave(string.Format("{0}\\question.wav", FilePath.Waves));
                NotifySound = new Wave(string.Format("{0}\\notify.wav", FilePath.Waves));
            }
            catch { }

            // The volume is set up even if a wave file failed to load.
            Platform.Multimedia.InitializeVolume();
        }

        /// <summary>
        /// While this is true, every play method and the over-range tick stay silent.
        /// </summary>
        public static bool AgingExecuting = false;

        private const int OverRangeAlarmInterval = 1300;
        /// <summary>
        /// The timer is created disarmed (due time Infinite), and StartOverRangeAlarm arms it with
        /// a 1300 ms period.
        /// </summary>
        private static System.Threading.Timer _OverRangeAlarmTimer = new System.Threading.Timer(OverRangeAlarmTick, null, System.Threading.Timeout.Infinite, OverRangeAlarmInterval);

        public static void Error()
        {
            if (ErrorSound != null && !AgingExecuting)
            {
                ErrorSound.PlaySound();
            }
        }

        public static void Alarm()
        {
            if (AlarmSound != null && !AgingExecuting)
            {
                AlarmSound.PlaySound();
            }
        }

        public static void Prompt()
        {
            if (Settings.SystemSettings.PromptBeepEnable && PromptSound != null && !AgingExecuting)
            {
                PromptSound.PlaySound();
            }
        }

        public static void Touch()
        {
            if (Settings.SystemSettings.TouchBeepEnable && TouchSound!= null && !AgingExecuting)
            {
                // A touch plays the notify sound, if it is loaded, before the touch sound.
                if (NotifySound != null) NotifySound.PlaySound();
                TouchSound.PlaySound();
            }
        }

        public static void Camera()
        {
            if (Settings.SystemSettings.CameraBeepEnable && CameraSound != null && !AgingExecuting)
            {
                CameraSound.PlaySound();
            }
        }

        public static void Login()
        {
            if (LoginSound != null && !AgingExecuting)
            {
                LoginSound.PlaySound();
            }
        }

        /// <summary>
        /// This counts the outstanding StartOverRangeAlarm calls so the alarm stops only after
        /// every caller has stopped. Access is guarded by syncObject.
        /// </summary>
        private static int _OverRangeAlarmCalledCount = 0;
        private static object syncObject = new object();

        public static void StartOverRangeAlarm()
        {
            lock (syncObject)
            {
                // The first caller fires the alarm at once (due time 0) and then every 1300 ms.
                // Later callers only add to the count.
                if (_OverRangeAlarmCalledCount <= 0)
                {
                    _OverRangeAlarmCalledCount = 1;
                    _OverRangeAlarmTimer.Change(0, OverRangeAlarmInterval);
                }
                else
                    _OverRangeAlarmCalledCount++;
            }
        }

        public static void StopOverRangeAlarm()
        {
            lock (syncObject)
            {
                // For example, two starts give a count of 2. One stop leaves 1 and the alarm keeps
                // running. The second stop reaches 0 and disarms the timer. Extra stops keep the
                // count at 0.
                if (_OverRangeAlarmCalledCount <= 1)
                {
                    _OverRangeAlarmCalledCount = 0;
                    _OverRangeAlarmTimer.Change(System.Threading.Timeout.Infinite, 0);
                }
                else
                {
                    _OverRangeAlarmCalledCount--;
                }
            }
        }

        /// <summary>
        /// This runs on a thread-pool thread. The setting is checked on each tick, so disabling
        /// OverRangeBeepEnable mutes the alarm without changing the count.
        /// </summary>
        private static void OverRangeAlarmTick(object state)
        {
            if (Settings.SystemSettings.OverRangeBeepEnable && !AgingExecuting)
                Sound.Alarm();
        }

        #region Public Properties
        /// <summary>
        /// These properties are plain get/set pairs, so callers can replace a sound after
        /// Initialize. Setting one to null silences its play method.
        /// </summary>
        private static IAudio touchSound = null;
        public static IAudio TouchSound
        {
            get { return Sound.touchSound; }
            set { Sound.touchSound = value; }
        }

        private static IAudio alarmSound = null;
        public static IAudio AlarmSound
        {
            get { return Sound.alarmSound; }
            set { Sound.alarmSound = value; }
        }

        private static IAudio promptSound = null;
        public static IAudio PromptSound
        {
            get { return Sound.promptSound; }
            set { Sound.promptSound = value; }
        }

        private static IAudio errorSound = null;
        public static IAudio ErrorSound
        {
            get { return Sound.errorSound; }
            set { Sound.errorSound = value; }
        }

        private static IAudio cameraSound = null;
        public static IAudio CameraSound
        {
            get { return Sound.cameraSound; }
            set { Sound.cameraSound = value; }
        }

        private static IAudio notifySound = null;
        public static IAudio NotifySound
        {
            get { return Sound.notifySound; }
            set { Sound.notifySound = value; }
        }

        private static IAudio loginSound = null;
        public static IAudio LoginSound
        {
            get { return Sound.loginSound; }
            set { Sound.loginSound = value; }
        }

        #endregion
    }
}
