using System.Drawing;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// The current theme's colours that ucIndexButton reads as ThemeColor.X.
    /// </summary>
    public static class ThemeColor
    {
        public static Color WorkspaceBackClr { get { return ThemesManager.Theme.WorkspaceBackClr; } }
        public static Color ButtonActivedBackClr { get { return ThemesManager.Theme.ButtonActivedBackClr; } }
        public static Color HighlightTextClr { get { return ThemesManager.Theme.HighlightTextClr; } }
        public static Color DisabledTextClr { get { return ThemesManager.Theme.DisabledTextClr; } }
        public static Color LabelBoxSelectedBorderClr { get { return ThemesManager.Theme.LabelBoxSelectedBorderClr; } }
        public static Color ButtonUnTransTextClr { get { return ThemesManager.Theme.ButtonUnTransTextClr; } }
        public static Color ButtonFocusColor { get { return ThemesManager.Theme.ButtonFocusColor; } }
        public static Color ProgressBarForeClr { get { return ThemesManager.Theme.ProgressBarForeClr; } }
    }
}
