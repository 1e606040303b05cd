/*
 * Keeps a duration as hours, minutes and seconds, with a total-seconds view that converts both
 * ways and a text form for display. Every setter ignores negative values, and the total is rebuilt
 * from the three parts on each read.
 */
using System;

namespace VALBERA.App.LeakTest
{
    public class Time
    {
        private int hour;
        private int minute;
        private int second;
        private int totalSecond;
        public Time()
        {
            hour = 0;
            minute = 0;
            second = 0;
            totalSecond = 0;
        }
        public Time(int total)
        {
            // Goes through the setter, so a negative total leaves every field at zero.
            this.TotalSecond = total;
        }
        public int Hour
        {
            get { return hour; }
            set
            {
                if (value >= 0)
                {
                    hour = value;
                }
            }
        }
        public int Minute
        {
            get { return minute; }
            set
            {
                if (value >= 0)
                {
                    minute = value;
                }
            }
        }
        public int Second
        {
            get { return second; }
            set
            {
                if (value >= 0)
                {
                    second = value;
                }
            }
        }
        public int TotalSecond
        {
            get
            {
                // Parts are not normalized, so hour 1, minute 75, second 0 gives 8100.
                totalSecond = hour * 3600 + minute * 60 + second;
                return totalSecond;
            }
            set
            {
                if (value >= 0)
                {
                    totalSecond = value;
                    // Example: 3725 gives hour 1, minute (3725 - 3600) / 60 = 2, second 5.
                    hour = totalSecond / 3600;
                    minute = (totalSecond - hour * 3600) / 60;
                    second = totalSecond - hour * 3600 - minute * 60;
                }
            }
        }
        public string Text
        {
            get
            {
                // Hours are unpadded while minutes and seconds take two digits, so 3725 shows as
                // "1:02:05".
                return String.Format("{0}:{1}:{2}", hour, minute.ToString("d2"), second.ToString("d2"));
            }
        }
    }
}
