/*
 * Defines the aging app, which reuses the leak-test icons and, on Open, turns the backlight off,
 * stops BLE broadcasting, marks aging as running for Sound, and disables loop power and the power
 * manager.
 */
using VALBERA.App.Base;
using VALBERA.BGM111;
using VALBERA.Core;
using VALBERA.Core.Platform;
using VALBERA.Core.Power;
using VALBERA.Core.Settings;
using Configs = VALBERA.Core.Settings.Configs;
using VALBERA.Module.ElectricM;
using VALBERA.Resources;
using System.Drawing;

namespace VALBERA.App.Aging
{
    public class Aging : ApplicationBase
    {
        public override Image AppActiveImage => ImagesManager.Application.LeakTest_Active;

        public override Image AppImage => ImagesManager.Application.LeakTest;

        public override string AppName => StringsManager.GetString("Aging");

        public override void Open()
        {
            BackLight.SetBackLightOff();
            if (Configs.BLESettings.IsOpened)
            {
                BLEService.Instance.StopBroadcasting();
                // Clears the flag after stopping, so the settings no longer report BLE as open.
                Configs.BLESettings.IsOpened = false;
            }
            Sound.AgingExecuting = true;
            ElectricityM.Entity.SetLoopPower(false);
            PowerManager.SetPowerManagerEnabled(false);
        }
    }
}
