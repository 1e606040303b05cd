using System;

namespace Bots.TestBench.Metro.Resources
{
    /// <summary>
    /// Where the strings of one language stand: Lang/{culture}.xaml in this assembly.
    /// </summary>
    public static class CultureInfo
    {
        public static Uri GetCulture(string culture)
        {
            return new Uri("pack://application:,,,/Bots.TestBench.Metro;component/Lang/" + culture + ".xaml");
        }
    }
}
