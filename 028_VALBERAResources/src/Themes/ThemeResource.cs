using System.Collections.Generic;
using System.Drawing;

namespace VALBERA.Resources.Themes
{
    /// <summary>
    /// One theme: the colours and metrics the screens read through ThemesManager.Theme, and the
    /// fonts that are shared and so must not be disposed by a control. A theme derives from this
    /// class and passes its name; ThemeResourceManager finds it by that name.
    /// </summary>
    public class ThemeResource
    {
        public ThemeResource(string themeName)
        {
            ThemeName = themeName;
        }

        /// <summary>
        /// The name ThemeResourceManager.CurrentThemeName selects this theme by.
        /// </summary>
        public string ThemeName { get; private set; }

        /// <summary>
        /// Fonts owned by the theme; a control disposes its font only when it is not in this list.
        /// </summary>
        public List<Font> StaticFontList { get; private set; } = new List<Font>();

        public int Button_Round_Diameter { get; set; } = 24;

        public Color AccentColor { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ActiveButtonColor { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ActivedTextClr { get; set; } = Color.FromArgb(255, 255, 255);
        public Color AlarmTextClr { get; set; } = Color.FromArgb(220, 40, 40);
        public Color BackColor { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ButtonActivedBackClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ButtonActivedBorderClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ButtonBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ButtonBackColor { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ButtonBorderClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color ButtonFocusColor { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ButtonUnTransTextClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color DarkLineClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color DataLoggerLableItemTextClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color DiaglogBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color DisabledTextClr { get; set; } = Color.FromArgb(150, 150, 150);
        public Color DynamicValueClr { get; set; } = Color.FromArgb(64, 64, 64);
        public Color ErrorGraphAxisClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color ErrorGraphDwonCurveClr { get; set; } = Color.FromArgb(220, 40, 40);
        public Color ErrorGraphGridClr { get; set; } = Color.FromArgb(200, 200, 200);
        public Color ErrorGraphUpCurveClr { get; set; } = Color.FromArgb(40, 170, 70);
        public Color ErrorTextClr { get; set; } = Color.FromArgb(220, 40, 40);
        public Color FocusedBackClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color FocusedBorderClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color FocusedTextClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ForeColor { get; set; } = Color.FromArgb(30, 30, 30);
        public Color FormBackColor { get; set; } = Color.FromArgb(245, 246, 248);
        public Color HighlightTextClr { get; set; } = Color.FromArgb(255, 255, 255);
        public Color InfoTextClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color LabelBoderClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color LabelBoxActivedBackColor { get; set; } = Color.FromArgb(0, 112, 192);
        public Color LabelBoxBackColor { get; set; } = Color.FromArgb(245, 246, 248);
        public Color LabelBoxHeadTextForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color LabelBoxSelectedBorderClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color LabelBoxTextDisabledForeClr { get; set; } = Color.FromArgb(150, 150, 150);
        public Color LabelBoxValueTextForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color LabelDisabledFore { get; set; } = Color.FromArgb(150, 150, 150);
        public Color LabelForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color LabelSVForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color LightLineClr { get; set; } = Color.FromArgb(200, 200, 200);
        public Color LineClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color ListBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ListDarkBackClr { get; set; } = Color.FromArgb(225, 228, 232);
        public Color ListHeadForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color LogChartGridClr { get; set; } = Color.FromArgb(200, 200, 200);
        public Color LogControlBackColor { get; set; } = Color.FromArgb(245, 246, 248);
        public Color MainFormControlButtonBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color MainMenuActiveBackClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color MainMenuItemTextClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color MenuActiveBackClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color MenuItemBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color MenuSeparateLineClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color MsgBoxWorkspaceBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color NumericKeyPadBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color PageGridBackClr { get; set; } = Color.FromArgb(200, 200, 200);
        public Color PageGridItemActiveBackClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color PageGridItemBackClr { get; set; } = Color.FromArgb(200, 200, 200);
        // A page grid item's texts (name, serial number, time) stand out from its background.
        public Color PageGridItemFirstColor { get; set; } = Color.FromArgb(30, 30, 30);
        public Color PageGridItemSecondColor { get; set; } = Color.FromArgb(70, 70, 70);
        public Color PageGridItemThirdColor { get; set; } = Color.FromArgb(100, 100, 100);
        public Color PanelBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ProgressBarForeClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color ProgressBarTextClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color RadioItemActivedBackColor { get; set; } = Color.FromArgb(0, 112, 192);
        public Color SplashingBoxBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color SplashingBoxForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color SplashingBoxMsgClr { get; set; } = Color.FromArgb(64, 64, 64);
        public Color SplashingBoxWorkspaceBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color StabledTextClr { get; set; } = Color.FromArgb(40, 170, 70);
        public Color StartingUpBatteryPercentClr { get; set; } = Color.FromArgb(64, 64, 64);
        public Color SwitchChartBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color SwitchChartBorderClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color SwitchChartClosedClr { get; set; } = Color.FromArgb(220, 40, 40);
        public Color SwitchChartForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color SwitchChartGridClr { get; set; } = Color.FromArgb(200, 200, 200);
        public Color SwitchChartLineClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color SwitchChartOpenedClr { get; set; } = Color.FromArgb(40, 170, 70);
        public Color SwitchChatSplitLineClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color TabControlBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color TabControlFocusedBackClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color TabControlFocusedForeClr { get; set; } = Color.FromArgb(0, 112, 192);
        public Color TabControlForeClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color TextBoxActivedBorderColor { get; set; } = Color.FromArgb(0, 112, 192);
        public Color TextBoxActivedForeClr { get; set; } = Color.FromArgb(255, 255, 255);
        public Color TextBoxBackClr { get; set; } = Color.FromArgb(30, 30, 30);
        public Color TextBoxBorderClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color ToolBarBorderClr { get; set; } = Color.FromArgb(120, 120, 120);
        public Color WorkspaceBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ucControlCenterBackClr { get; set; } = Color.FromArgb(245, 246, 248);
        public Color ucRunningInfoBackClr { get; set; } = Color.FromArgb(245, 246, 248);
    }
}
