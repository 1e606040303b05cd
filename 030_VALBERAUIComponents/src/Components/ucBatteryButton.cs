/*
 * Extends the running-info button with a battery status indicator, which is added only when
 * VALBERAHost.BatteryIconEnable is true at construction. The indicator is a 52-by-52 child control
 * at (14, 14), drawn vertically. The constructor subscribes to PowerManager's battery-change event
 * and unsubscribes when the button is disposed. It also pushes the current
 * PowerManager.BatteryInfo once, so the indicator shows a status before the first event arrives.
 * Each update is passed through UIHelper.UIThreadSafe for this control rather than being set
 * directly.
 */
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Core.Settings;
using VALBERA.Core.Power;
using VALBERA.Resources;
using SelreFen.OS;

namespace VALBERA.UI.Components.Components
{
    public class ucBatteryButton : ucRuningInfoButton
    {
        #region Static Fields
        private static readonly Font Big_Header_Font = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
        private static readonly Font Small_Header_Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);

        private static readonly Font Big_Unit_Font = new Font("Arial", 16, FontStyle.Regular);
        private static readonly Font Small_Unit_Font = new Font("Arial", 20, FontStyle.Regular);

        private static readonly Font Big_Value_Font = new Font("Arial", 50, FontStyle.Regular);
        private static readonly Font Small_Value_Font = new Font("Arial", 20, FontStyle.Regular);

        private static readonly Color Header_Color = ThemesManager.Theme.LabelBoxValueTextForeClr;
        private static readonly Color Big_Value_Color = Color.FromArgb(255, 255, 255);
        private static readonly Color Small_Value_Color = Color.FromArgb(155, 155, 155);
        private static readonly Color Bottom_Line_Color = ThemesManager.Theme.WorkspaceBackClr;
        private static readonly Color SelectedBorderColor = ThemesManager.Theme.LabelBoxSelectedBorderClr;

        private static readonly Size Big_Size = new Size(354, 137);
        private static readonly Size Small_Size = new Size(172, 135);

        private static readonly Rectangle Big_Value_Rect = new Rectangle(5, 35, 299, 80);
        private static readonly Rectangle Big_Image_Rect = new Rectangle(0, 35, 354, 80);

        private static readonly Rectangle Small_Value_WithHeaderText_Rect = new Rectangle(5, 65, 142, 45);
        private static readonly Rectangle Small_Value_WithoutHeaderText_Rect = new Rectangle(80, 40, 138, 40);
        private static readonly Rectangle Small_Image_Rect = new Rectangle(0, 0, 80, 80);
        #endregion

        #region Constants
        private const int _HeadPadding = 12;
        private const int _Image_Text_Gap = 3;
        private const int _HeadTextPadding = 45;
        #endregion

        #region Fields
        /// <summary>
        /// Stays null when the battery icon is disabled; in that case the handler is never
        /// subscribed, so nothing reads it.
        /// </summary>
        private ucBatteryStatusIndicator batteryIndicator;
        #endregion

        public ucBatteryButton()
        {
            if (VALBERAHost.BatteryIconEnable)
            {
                batteryIndicator = new ucBatteryStatusIndicator();
                batteryIndicator.Location = new Point(14, 14);
                batteryIndicator.Size = new Size(52, 52);
                batteryIndicator.BackColor = ThemesManager.Theme.ucControlCenterBackClr;
                batteryIndicator.Parent = this;
                batteryIndicator.IsVertical = true;

                PowerManager.OnBatteryStatusInfoChanged += new OnBatteryStatusInfoChangedHandler(PowerManager_OnBatteryStatusInfoChanged);
                // PowerManager's event keeps a reference to this button until the handler is
                // removed. A new delegate over the same method and target compares equal, so this
                // removes the handler added above.
                Disposed += (s, e) => { PowerManager.OnBatteryStatusInfoChanged -= new OnBatteryStatusInfoChangedHandler(PowerManager_OnBatteryStatusInfoChanged); };

                // Called with a null sender so the indicator starts from the current status
                // instead of staying empty until the next change.
                PowerManager_OnBatteryStatusInfoChanged(null, PowerManager.BatteryInfo);
            }
        }

        private void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo batteryStatus)
        {
            // Hands the assignment to UIHelper.UIThreadSafe together with this control instead of
            // setting BatteryStatus directly inside the event handler.
            UIHelper.UIThreadSafe(this, () => { batteryIndicator.BatteryStatus = batteryStatus; });
        }
    }
}
