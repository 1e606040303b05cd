/*
 * Provides a two-button strip that runs and pauses the ESClock channel and saves its timing data.
 * The run button toggles the channel looked up in ElectricityS.ChannelDic. Only when Start or Stop
 * reports success does it swap the icon, enable or disable save, and start or stop
 * MultiChannelManager.Entity. A stop-record event from that manager stops the clock and resets the
 * buttons. Disposal stops a running clock and detaches that event handler.
 */
using VALBERA.Module.Base;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Resources;
using VALBERA.UI.Base.MutilChannel;
using VALBERA.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.OS;

namespace VALBERA.App.MultiChannelController.View
{
    public class ucClockOperate1 : ucBaseControl
    {
        private const int Right_Padding = 5;

        private static readonly Color _LineColor = Color.FromArgb(84, 139, 212);
        private static readonly Color _Button_BackBolor = ThemesManager.Theme.MainFormControlButtonBackClr;//主界面菜单按钮背景色

        private ucButton btnRun = new ucButton();
        public ucButton btnSave = new ucButton();

        private IContainer components = null;


        public ucClockOperate1()
        {
            InitializeComponent();
            BackColor = ThemesManager.Theme.BackColor;
            this.Size = new Size(210, 55);
            this.Font = new Font("Arial", 14);
            Init();
        }

        private void Init()
        {
            btnRun.Size = btnSave.Size = new Size(100, 55);
            btnRun.Location = new Point(0, 0);
            // Save starts at x 110, so with run covering 0 to 99 there is a 10-pixel gap, and save
            // ends exactly at the 210-pixel width set in the constructor.
            btnSave.Location = new Point(110, 0);
            // The icon follows the channel's current IsRun, so a control created while the clock
            // is already running shows Pause instead of Run.
            btnRun.Image = (ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).IsRun ? ImagesManager.BottomWhiteButton.Pause : ImagesManager.BottomWhiteButton.Run;
            btnSave.Image = ImagesManager.BottomWhiteButton.Save;
            btnRun.BackColor = btnSave.BackColor = ThemesManager.Theme.ButtonBackColor;
            btnRun.ActivedBackColor = btnSave.ActivedBackColor = ThemesManager.Theme.ButtonActivedBackClr;
            btnRun.Round = btnSave.Round = true;
            Controls.Add(btnRun);
            Controls.Add(btnSave);

            btnRun.Tapped += new EventHandler(btnRun_Tapped);
            btnSave.Tapped += new EventHandler(btnSave_Tapped);
            // Save stays disabled until a successful start in btnRun_Tapped enables it, and every
            // successful stop disables it again.
            btnSave.Enabled = false;

           

            // This subscription on the shared manager entity is removed again in Dispose, so a
            // disposed control is not called back.
            MultiChannelManager.Entity.onStopRecord += Entity_onStopRecord;
          
        }

        private void Entity_onStopRecord(bool isStop)
        {
            // The isStop argument is not consulted, so the clock is stopped either way. The stop
            // and button reset go to UIHelper.UIThread with this control, and the second delegate
            // detaches this handler from the manager.
            UIHelper.UIThread(this, () =>
            {
                (ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).Stop();
                btnRun.Image = ImagesManager.BottomWhiteButton.Run;
                btnSave.Enabled = false;
            }, () =>
            {
                MultiChannelManager.Entity.onStopRecord -= Entity_onStopRecord;
            });
        }

     

        private void btnSave_Tapped(object sender, EventArgs e)
        {
            LogHelper.WriteDebug(typeof(ucClockOperate1), "dd");
            MultiChannelManager.Entity.SaveTimeData();
        }

        private void btnRun_Tapped(object sender, EventArgs e)
        {
            // Toggles on IsRun. If Start or Stop returns false, the icon, save state and manager
            // are all left as they were, so the buttons keep matching the channel.
            if (!(ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).IsRun)
            {
                if ((ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).Start())
                {
                    btnRun.Image = ImagesManager.BottomWhiteButton.Pause;
                    btnSave.Enabled = true;
                    MultiChannelManager.Entity.Start();
                }
            }
            else
            {
                if ((ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).Stop())
                {
                    btnRun.Image = ImagesManager.BottomWhiteButton.Run;
                    btnSave.Enabled = false;
                    MultiChannelManager.Entity.Stop();
                }
            }
        }

        private void btnReset_Tapped(object sender, System.EventArgs e)
        {
            if ((ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).Start())
            {
                btnRun.Image = ImagesManager.BottomWhiteButton.Pause;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The channel stop and unsubscription sit inside an empty catch, so a failure there
            // still lets base.Dispose run.
            try
            {
                if ((ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).IsRun)
                {
                    (ElectricityS.ChannelDic[FunctionType.ESClock] as ESClockChannel).Stop();
                }
               
                MultiChannelManager.Entity.onStopRecord -= Entity_onStopRecord;
            }
            catch
            {
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion


    }
}
