/*
 * Turns a number of seconds into the time label of a chart's X axis.
 */
namespace VALBERA.App.AirtightnessTest.Tool
{
    public class GlobalUtil
    {
        /// <summary>
        /// 获取X轴单位表示转换成s, m, h
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetXDivTimeStr(int value)
        {
            // 3725 gives hour 1, minute 2, second 5 and "1:02:05"; 125 gives "02:05"; 45 gives "45
            // s".
            int hour = value / 3600;
            int minute = (value - hour * 3600) / 60;
            int second = (value - hour * 3600 - minute * 60);
            if (hour != 0)
                return string.Format("{0}:{1}:{2}", hour, minute.ToString("D2"), second.ToString("D2"));
            else if (minute != 0)
                return string.Format("{0}:{1}", minute.ToString("D2"), second.ToString("D2"));
            else
                return string.Format("{0} {1}", second.ToString("D2"),"s");
        }
    }
}
