/*
 * Opens the multi-channel controller as an application: it reports a resource title and icons, and
 * its Open method locks the screen, switches the shared channel manager into the multi-channel
 * tester mode, and shows a modal test window. After the window closes, it stops the multi-channel
 * manager, empties its channel lists and restores the earlier mode.
 */
using VALBERA.App.Base;
using System;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Base.MutilChannel;
using VALBERA.Windows;
using VALBERA.App.MultiChannelController.Form;
using SelreFen.IO.Log;

namespace VALBERA.App.MultiChannelController
{
    public class MultiChannelControllerApp : ApplicationBase
    {
        public override string AppName
        {
            get
            {
                return VALBERA.Resources.StringsManager.GetString("Title_MultiChannelController");
            }
        }
        public override Image AppImage
        {
            get
            {
                return ImagesManager.Application.MutilChannel;
            }
        }
        /// <summary>
        /// 标记应用是被选中后的图片
        /// </summary>
        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.MutilChannel_Active;
            }
        }
        public override void Open()
        {
            try
            {
                ScreenLocker.Entity.Enabled = true;
                // The current mode is saved here, before the switch below, so it can be restored
                // later.
                ManagerMode mManagerMode = ChannelManager.Entity.Mode;
                //清理main页面使用过的对象，以免在multiChannelForm的时候double触发事件
                //app是不需要返回主页面的，并且app里面的很多都是独立的，这个时候没问题
                ChannelManager.Entity.Mode = ManagerMode.MultiChannelTester;
                MultiChannelManager.Entity.initAutoBacklightOffOption();
                using (VALBERA.App.MultiChannelController.Form.MultiChannelTestRunningNewForm window = new MultiChannelTestRunningNewForm())
                {
                    // ShowDialog blocks until the window closes, so the cleanup below runs only
                    // after the user leaves the window; the using block then disposes it.
                    window.ShowDialog();
                }
                // The manager stops first, then both channel lists are emptied, so the next Open
                // starts with no channels.
                MultiChannelManager.Entity.Stop();
                MultiChannelManager.Entity.MeasureChannels.Clear();
                MultiChannelManager.Entity.SourceChannels.Clear();
                // Restores the mode saved before switching to the multi-channel mode, so the saved
                // value must be read before the switch.
                ChannelManager.Entity.Mode = mManagerMode;
            }
            catch (Exception e)
            {
                // If any step throws, the steps after it are skipped, so the mode may stay
                // in the multi-channel mode.
                LogHelper.WriteDebug(typeof(MultiChannelControllerApp), e.StackTrace);

            }
            finally
            {
                // This runs even when a step threw, so the screen lock enabled at the start is
                // released.
                ScreenLocker.Entity.Enabled = false;
            }
        }
    }
}
