using System;
using System.Globalization;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A date and time shown in the user's formats. The date format and the 12/24-hour choice
    /// are kept in the system profile (section DateTime, keys DateFormat and Is24HourFormat);
    /// the date format is "yyyy-MM-dd" until the profile names another.
    /// </summary>
    public class DateTimeEx
    {
        const string Section = "DateTime";
        public const string DefaultDateFormat = "yyyy-MM-dd";

        static iProfile _Profile;
        static string _DateFormat = DefaultDateFormat;
        static bool _Is24HourFormat = true;

        readonly DateTime _DateTime;

        public DateTimeEx(DateTime dateTime)
        {
            _DateTime = dateTime;
        }

        public DateTimeEx(int year, int month, int day, int hour, int minute, int second)
            : this(new DateTime(year, month, day, hour, minute, second))
        {
        }

        public static implicit operator DateTimeEx(DateTime dateTime)
        {
            return new DateTimeEx(dateTime);
        }

        public static implicit operator DateTime(DateTimeEx dateTime)
        {
            return dateTime._DateTime;
        }

        /// <summary>The profile the formats are read from and written to.</summary>
        public static iProfile Profile
        {
            get { return _Profile; }
            set
            {
                _Profile = value;
                if (value == null)
                    return;
                string format = value.GetValue(Section, "DateFormat", _DateFormat);
                _DateFormat = IsDateFormat(format) ? format : DefaultDateFormat;
                bool is24;
                if (bool.TryParse(value.GetValue(Section, "Is24HourFormat", _Is24HourFormat.ToString()), out is24))
                    _Is24HourFormat = is24;
            }
        }

        static bool IsDateFormat(string format)
        {
            if (string.IsNullOrEmpty(format))
                return false;
            try
            {
                DateTime.Now.ToString(format, CultureInfo.InvariantCulture);
                return format.IndexOf('y') >= 0 && format.IndexOf('M') >= 0 && format.IndexOf('d') >= 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>The date format, such as "yyyy-MM-dd", "MM/dd/yyyy" or "dd/MM/yyyy".</summary>
        public static string DateFormat
        {
            get { return _DateFormat; }
        }

        /// <summary>The date format dates are written with.</summary>
        public static string FinalDateFormat
        {
            get { return _DateFormat; }
        }

        /// <summary>The time format with seconds: "HH:mm:ss", or "hh:mm:ss tt" in 12-hour format.</summary>
        public static string FinalLongTimeFormat
        {
            get { return _Is24HourFormat ? "HH:mm:ss" : "hh:mm:ss tt"; }
        }

        /// <summary>The time format without seconds.</summary>
        public static string FinalShortTimeFormat
        {
            get { return _Is24HourFormat ? "HH:mm" : "hh:mm tt"; }
        }

        public static bool Is24HourFormat
        {
            get { return _Is24HourFormat; }
            set
            {
                _Is24HourFormat = value;
                if (_Profile != null)
                    _Profile.SetValue(Section, "Is24HourFormat", value.ToString());
            }
        }

        /// <summary>The time of the system clock, in the system time zone.</summary>
        public static DateTimeEx Now
        {
            get { return new DateTimeEx(SystemClock.Now); }
        }

        public DateTime DateTime { get { return _DateTime; } }
        public DateTime Date { get { return _DateTime.Date; } }
        public int Year { get { return _DateTime.Year; } }
        public int Month { get { return _DateTime.Month; } }
        public int Day { get { return _DateTime.Day; } }
        public int Hour { get { return _DateTime.Hour; } }
        public int Minute { get { return _DateTime.Minute; } }
        public int Second { get { return _DateTime.Second; } }

        public static string ToDateString(DateTime dateTime)
        {
            return dateTime.ToString(FinalDateFormat, CultureInfo.InvariantCulture);
        }

        public static string ToTimeString(DateTime dateTime)
        {
            return dateTime.ToString(FinalShortTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>Date and time without seconds, joined by the separator.</summary>
        public static string ToDateTimeString(DateTime dateTime, string separator)
        {
            return ToDateString(dateTime) + separator + ToTimeString(dateTime);
        }

        /// <summary>Date and time with seconds, joined by the separator.</summary>
        public static string ToLongDateTimeString(DateTime dateTime, string separator)
        {
            return ToDateString(dateTime) + separator + dateTime.ToString(FinalLongTimeFormat, CultureInfo.InvariantCulture);
        }

        public string ToDateString()
        {
            return ToDateString(_DateTime);
        }

        public string ToTimeString()
        {
            return ToTimeString(_DateTime);
        }

        public string ToLongDateTimeString()
        {
            return ToLongDateTimeString(_DateTime, " ");
        }

        public override string ToString()
        {
            return ToDateTimeString(_DateTime, " ");
        }
    }

    /// <summary>The user's date and time formats on DateTime values.</summary>
    public static class DateTimeExtension
    {
        public static string ToDateTimeString(this DateTime dateTime, string separator)
        {
            return DateTimeEx.ToDateTimeString(dateTime, separator);
        }

        public static string ToLongDateTimeString(this DateTime dateTime, string separator)
        {
            return DateTimeEx.ToLongDateTimeString(dateTime, separator);
        }
    }
}
