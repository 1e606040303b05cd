using System;
using System.Threading;
using SelreFen.OS;

namespace SelreFen.Application.Core
{
    public delegate void OnDateTimeChangedHandler(object sender, DateTimeEx dateTime);

    /// <summary>Reads the real-time clock (UTC).</summary>
    public delegate bool GetSystemTimeHandler(out SYSTEMTIME time);

    /// <summary>Writes the real-time clock (UTC).</summary>
    public delegate bool SetSystemTimeHandler(SYSTEMTIME time);

    /// <summary>
    /// The device clock. It starts from the real-time clock, keeps its difference to the
    /// machine's clock, and tells listeners every second the time (in the system time zone).
    /// Setting the time writes the real-time clock.
    /// </summary>
    public static class SystemClock
    {
        static readonly object _Lock = new object();
        static TimeSpan _Offset = TimeSpan.Zero;
        static SetSystemTimeHandler _Setter;
        static Timer _Timer;

        public static event OnDateTimeChangedHandler OnDateTimeChanged;

        /// <summary>UTC time of the device clock.</summary>
        public static DateTime UtcNow
        {
            get { return DateTime.UtcNow + _Offset; }
        }

        /// <summary>Local time of the device clock, in the system time zone.</summary>
        public static DateTime Now
        {
            get { return TimeZoneEx.ToLocal(UtcNow); }
        }

        /// <summary>
        /// Takes the time from the real-time clock and starts the once-a-second notification.
        /// </summary>
        public static void InitializeSystemTime(GetSystemTimeHandler getter, SetSystemTimeHandler setter)
        {
            lock (_Lock)
            {
                _Setter = setter;
                SYSTEMTIME time;
                if (getter != null && getter(out time))
                {
                    try
                    {
                        _Offset = time.ToDateTime() - DateTime.UtcNow;
                    }
                    catch (ArgumentException)
                    {
                        // An invalid clock reading leaves the machine's time.
                        _Offset = TimeSpan.Zero;
                    }
                }
                if (_Timer == null)
                    _Timer = new Timer(Tick, null, 1000, 1000);
            }
        }

        static void Tick(object state)
        {
            OnDateTimeChangedHandler handler = OnDateTimeChanged;
            if (handler != null)
                handler(null, new DateTimeEx(Now));
        }

        /// <summary>
        /// Sets the clock to a local time of the system time zone and writes it to the real-time
        /// clock. False when the real-time clock refuses it; the clock then stays as it was.
        /// </summary>
        public static bool SetSystemTime(DateTimeEx dateTime)
        {
            if (dateTime == null)
                return false;
            DateTime utc = TimeZoneEx.ToUtc(dateTime.DateTime);
            lock (_Lock)
            {
                if (_Setter != null && !_Setter(new SYSTEMTIME(utc)))
                    return false;
                _Offset = utc - DateTime.UtcNow;
            }
            Tick(null);
            return true;
        }

        /// <summary>Stops the notification.</summary>
        public static void Stop()
        {
            lock (_Lock)
            {
                if (_Timer != null)
                {
                    _Timer.Dispose();
                    _Timer = null;
                }
            }
        }
    }
}
