/*
 * Builds a test-running screen with one panel per channel: measuring channels get a measure panel
 * and all others a source panel, stacked below the title bar. A title-bar menu entry toggles sync
 * mode, which shows the run button, moves the panels up to make room for it and pushes the sync
 * flag into every panel. The run button then starts or pauses output on all source panels
 * together, alternating on each tap. The panel lists filled here are the same ones the designer's
 * Dispose walks.
 */
using System;
using System.Collections.Generic;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using SelreFen.IO.Log;
using VALBERA.App.MultiChannelController.View;
using VALBERA.App.MultiChannelController.Base;
using SelreFen.OS;

namespace VALBERA.App.MultiChannelController.Form
{
    public partial class MultiChannelTestRunningForm : ucForm
    {
        public MultiChannelTestRunningForm(List<BaseChannel> channels)
        {
            try { 
            InitializeComponent(); 
            _channels = channels;

            this.titleBar.Title = StringsManager.GetString("Title_MultiChannelController");
            // With DialogResult None the back button does not close the form by itself; closing
            // waits for the confirmation in LeftButton_Tapped.
            this.titleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.titleBar.LeftButton.Image = ImagesManager.General.Back;
            this.titleBar.RightButton.Image = ImagesManager.Menu.BottomMenu;
            this.titleBar.LeftButton.Tapped += LeftButton_Tapped;
            this.titleBar.RightButton.Tapped += RightButton_Tapped;

            this._flipTabControl.FooterHeight = 15;
            this.menu = new MultiChannelController.View.MultiMenu();
            this.menu.MenuMultiSync.ClickedHandler += this.OnMultiSyncClicke;
            // isSyncOutput starts false, so the run button stays hidden until sync mode is
            // switched on from the menu.
            this.btnRun.Visible = this.isSyncOutput;

            this.InitChannelItem();

            // These loops run after InitChannelItem because the panel lists are empty before it;
            // every source panel starts unsynced and paused.
            foreach (var panel in sources)
            {
                panel.IsSycnOutput = this.isSyncOutput;
                panel.IsPauseOutput = this.isStopSyncOutput;
            }

            foreach (var panel in measures)
            {
                panel.IsSycnOutput = this.isSyncOutput;
            }
            }
            catch (Exception Ex)
            {
                // Only the stack trace is logged, and the exception is swallowed, so the form can
                // still open with some or none of its panels.
                LogHelper.WriteDebug(typeof(MultiChannelTestRunningForm), Ex.StackTrace);
            }
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            menu.Show(this.titleBar.RightButton, UI.Components.MenuPopupDirection.Center);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(
                StringsManager.GetString("Msg_AskToExitTest"),
                StringsManager.GetString("Title_MultiChannelController"),
                System.Windows.Forms.MessageBoxButtons.OKCancel,
                System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
            {
                // Setting DialogResult ends the form when it is shown modally; Cancel leaves the
                // test running.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void btnRun_Tapped(object sender, EventArgs e)
        {
            // isStopSyncOutput is true while output is paused. The first tap sets IsPauseOutput
            // false on every source, calls Output and shows the Stop image; the second tap pauses
            // them and restores Run.
            foreach (var panel in sources)
            {
                panel.IsPauseOutput = !this.isStopSyncOutput;
                if (isStopSyncOutput)
                {
                    panel.Output();
                    // The image is set inside the loop, so with no source panels only the flag
                    // below flips.
                    btnRun.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Stop;
                }
                else 
                {
                    btnRun.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
                }
            }
            this.isStopSyncOutput = !this.isStopSyncOutput;
        }

        void OnMultiSyncClicke(Object sender, EventArgs e)
        {
                this.isSyncOutput = !this.isSyncOutput;
                UIHelper.UIThread(this, () =>
                {
                if (this.isSyncOutput)
                {
                    menu.MenuMultiSync.Image=VALBERA.Resources.ImagesManager.Menu.menuMultiSync;
                    btnRun.Visible = true;

                }
                else
                {
                    menu.MenuMultiSync.Image=VALBERA.Resources.ImagesManager.Menu.menuMultiNoSync;
                    btnRun.Visible = false;
                }

                // Integer division: with 3 channels height is 20, so the panel tagged 2 moves 40
                // pixels. Panel 0 never moves, and the lowest panel moves up to roughly the
                // 60-pixel height of the run button.
                int height = 60 / _channels.Count;
                // Every mode switch returns to the paused state, matching the Run image the button
                // starts with.
                isStopSyncOutput = true;
                foreach (var panel in sources)
                {
                    if (this.isSyncOutput)
                    {

                        // Turning sync off moves each panel back down by the same amount, because
                        // height depends only on the channel count.
                        panel.Location = new System.Drawing.Point(panel.Location.X, panel.Location.Y - ((int)(panel.Tag) * height));
                    }
                    else
                    {
                        panel.Location = new System.Drawing.Point(panel.Location.X, panel.Location.Y + ((int)(panel.Tag) * height));
                    }
                        panel.IsSycnOutput = this.isSyncOutput;
                        panel.IsPauseOutput = this.isStopSyncOutput;
                    }
                    foreach (var panel in measures)
                    {

                        if (this.isSyncOutput)
                        {
                            panel.Location = new System.Drawing.Point(panel.Location.X, panel.Location.Y - ((int)(panel.Tag) * height));
                        }
                        else
                        {
                            panel.Location = new System.Drawing.Point(panel.Location.X, panel.Location.Y + ((int)(panel.Tag) * height));
                        }
                        panel.IsSycnOutput = this.isSyncOutput;
                    }
                },
            null);
        }

        public void InitChannelItem()
        {
            try { 
            // The channel count itself is cast to the layout enum, so each count selects its own
            // panel layout.
            ChannelLayoutStyle layoutstyle = (ChannelLayoutStyle)this._channels.Count;
            UI.Base.MutilChannel.MultiChannelManager.Entity.SetChannels(this._channels);
            if (this._channels != null && this._channels.Count > 0)
            {
                for (int i = 0; i < this._channels.Count; i++)
                {
                    var channel = this._channels[i];
                    if (channel.IsCanMeasure)
                    {
                        var mes = new ucMeasurePanel(channel);
                        mes.LayoutStyle = layoutstyle;
                        // Panels stack from y 120, the top of the flip tab area, each offset by
                        // its index times its own height.
                        mes.Location = new System.Drawing.Point(0, 120 + (i * mes.Height));
                        mes.Parent = this;
                        // The index stored in Tag is what OnMultiSyncClicke multiplies to shift
                        // this panel.
                        mes.Tag = i;
                        measures.Add(mes);
                    }
                    else
                    {
                        var src = new ucSourcePanel(channel);
                        src.LayoutStyle = layoutstyle;

                            src.Location = new System.Drawing.Point(0, 120 + (i * src.Height));
                        src.Parent = this;
                        src.Tag = i;
                        sources.Add(src);
                    }
                }
            }
            }
            catch (Exception Ex){
                LogHelper.WriteDebug(typeof(MultiChannelTestRunningForm), Ex.Message+Ex.StackTrace);
            }
        }
    }
}
