using System.Windows;

namespace Bots.TestBench.Metro.Controls
{
    /// <summary>
    /// Base window of the terminal's windows and dialogs; it takes its look from the merged
    /// theme dictionaries (style key "MetroWindowStyle" when the theme has one).
    /// </summary>
    public class MetroWindow : Window
    {
        public MetroWindow()
        {
            if (Application.Current != null)
            {
                var style = Application.Current.TryFindResource("MetroWindowStyle") as Style;
                if (style != null)
                {
                    Style = style;
                }
            }
        }
    }
}
