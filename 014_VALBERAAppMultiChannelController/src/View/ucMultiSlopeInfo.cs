/*
 * A Windows Forms control that shows a slope run's progress as "done/total" cycles, with an up or
 * down arrow for the current stage, and adds a pause/continue button and a stop button to a host
 * form. The constructor takes the channel's slope output manager and subscribes to slope-status
 * and output-type events from the ElectricityS and Temperature entities or from the channel
 * itself. Slope-status events set _RepeatText and _ProcessStatus and call Refresh, and OnPaint
 * draws them. Output-type events swap the pause button image, or hide the control and buttons once
 * the output leaves slope mode. Dispose unsubscribes from those events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.Module;
using VALBERA.Core;
using VALBERA.Module.Output;
using SelreFen.OS;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Temperature;
using VALBERA.Module.CurrentOutput;
namespace VALBERA.App.MultiChannelController.View
{
    public class ucMultiSlopeInfo : ucBaseControl
    {
        /// <summary>
        /// Gap in pixels between the right edge and the arrow. It is also taken off the width of
        /// the text rectangle.
        /// </summary>
        private const int Right_Padding = 5;

        private static readonly Image _SlopeImage = ImagesManager.AutoControlPanel.Slope;
        private static readonly Image _UpArrow = ImagesManager.AutoControlPanel.UpArrow;
        private static readonly Image _DownArrow = ImagesManager.AutoControlPanel.DownArrow;

        private static readonly Color _Button_BackBolor = ThemesManager.Theme.MainFormControlButtonBackClr;
        private bool isTemperature;
        /// <summary>
        /// Null at design time. RegisterEvent does nothing at design time, so this field is never
        /// dereferenced there.
        /// </summary>
        private ElectricityS electricity = Utility.IsDesignTime ? null : ElectricityS.Entity;
        /// <summary>
        /// Supplies the SlopeConfig read in the slope-status handler. It is replaced when
        /// ElectricityS selects another channel.
        /// </summary>
        private BaseChannel _currentChannel;
        /// <summary>
        /// Null when the channel's output manager is not an OutputManagerWithSlope. The status
        /// handler then shows "---/---", and the buttons only beep.
        /// </summary>
        private OutputManagerWithSlope slopeOutputManager;
        /// <summary>
        /// Reset to 0 on every slope-status event. It becomes 1 when a steady stage reports
        /// cycleCount at or past CycleTime. The output-type handlers check it to clear the arrow on
        /// hold.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// The electricity channel last subscribed to, kept so Entity_OnChannelChanged can detach
        /// from it after CurrentChannel has moved on.
        /// </summary>
        private VALBERA.Module.Base.IOutputable slopeChannel;

        private System.ComponentModel.IContainer components = null;

        //底下是按钮和循环次数
        private ucButton btnBreak = new ucButton();
        private ucButton btnPause = new ucButton();
        /// <summary>
        /// Host that the two buttons are parented to. They are not children of this control, so
        /// isVisible shows and hides them separately.
        /// </summary>
        private ucUserControl sourceForm;

        public ucMultiSlopeInfo( BaseChannel currentChannel,ucUserControl sourceForm)
        {
            this.InitializeComponent();
            this.BackColor = ThemesManager.Theme.BackColor;
            _currentChannel = currentChannel;
            // Uses an as-cast, so slopeOutputManager is null when the manager has no slope
            // support.
            slopeOutputManager = (currentChannel as VALBERA.Module.Base.IOutputable).OutputManagerEntity as VALBERA.Module.Output.OutputManagerWithSlope;
            this.sourceForm = sourceForm;
            // Subscriptions are made before the buttons are placed. RegisterEvent(true) also sets
            // slopeChannel.
            RegisterEvent(true);
            Init(sourceForm);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs whatever the disposing flag is, so the entities stop raising events into a
            // disposed control.
            RegisterEvent(false);
            base.Dispose(disposing);
        }

        #region 按钮的初始化......
        //初始化按钮
        private void Init(ucUserControl sourseForm)
        {
            // Sizes and locations are in the host form's coordinates, because both buttons are
            // parented to sourceForm.
            btnPause.Size = new Size(100, 55);
            btnBreak.Size = new Size(48, 48);
            btnBreak.Location = new Point(420, 15);
            btnPause.Location = new Point(370, 273);
            btnBreak.Image = ImagesManager.General.Back_48;
            btnBreak.ActiveImage = ImagesManager.General.Back_Active_48;
            btnPause.Image = ImagesManager.BottomWhiteButton.Pause;
            btnPause.BackColor = ThemesManager.Theme.ButtonBackColor;
            btnPause.ActivedBackColor = ThemesManager.Theme.ActiveButtonColor;
            btnPause.Round = true;
            btnBreak.Parent = sourseForm;
            btnPause.Parent = sourseForm;
            // Removing a handler before adding it keeps one subscription even if Init runs again;
            // removing one that was never added does nothing.
            btnBreak.Tapped -= new EventHandler(btnBreak_Tapped);
            btnPause.Tapped -= new EventHandler(btnPause_Tapped);
            btnBreak.Tapped += new EventHandler(btnBreak_Tapped);
            btnPause.Tapped += new EventHandler(btnPause_Tapped);
            btnBreak.Visible = btnPause.Visible = true;
        }
        //slope中的开始和暂停
        void btnPause_Tapped(object sender, EventArgs e)
        {
            if (slopeOutputManager == null)
                return;
            // Slope means running, so a tap pauses; SlopeHold means paused, so a tap continues.
            // Any other type ignores the tap. A false return from the manager plays the error
            // sound.
            if (slopeOutputManager.Type == OutputType.Slope)
            {
                if (!slopeOutputManager.PauseSlope())//暂停
                {
                    Sound.Error();
                }
            }
            else if (slopeOutputManager.Type == OutputType.SlopeHold)
            {
                if (!slopeOutputManager.ContinueSlope())//继续
                {
                    Sound.Error();
                }
            }
        }
        //slope停止
        private void btnBreak_Tapped(object sender, EventArgs e)
        {
            // Short-circuits, so a null manager beeps without calling StopSlope.
            if (slopeOutputManager == null || !slopeOutputManager.StopSlope())//停止
            {
                Sound.Error();
            }
        }

        /// <summary>
        /// Write-only. It toggles this control and both buttons together, then moves the pause
        /// button to x 370 at this control's current Y.
        /// </summary>
        public bool isVisible
        {
            set
            {
                btnBreak.Visible = btnPause.Visible = base.Visible = value;
                btnPause.Location = new Point(370, this.Location.Y);
            }
        }
        #endregion
        #region 注册监听消息事件......
        private void RegisterEvent(bool isRegister)
        {
            if (!Utility.IsDesignTime)
            {
                //item select changed
                electricity.CurrentChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                Temperature.Entity.CurrentSChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                Temperature.Entity.OnSChannelOutputTypeChanged -= Entity_OnSChannelOutputTypeChanged;
                ElectricityS.Entity.OnChannelOutputTypeChanged -= Entity_OnChannelOutputTypeChanged;
                ElectricityS.Entity.OnChannelChanged -= Entity_OnChannelChanged;
                ElectricityS.Entity.OnChannelChanged -= Entity_OnChannelChanged;
                if (_currentChannel is CurrentOutputModule)
                {
                    (_currentChannel as CurrentOutputModule).OnChannelOutputTypeChanged -= ucSlopeInfo_OnChannelOutputTypeChanged;
                    (_currentChannel as CurrentOutputModule).OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                }
                // Both slope-status sources are always subscribed. The output-type source depends
                // on the channel kind: the Temperature entity for a TemperatureSChannel, the
                // module's own events for a CurrentOutputModule, otherwise the ElectricityS
                // entity.
                if (isRegister)
                {
                    //item select changed
                    electricity.CurrentChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                    electricity.CurrentChannel.OnSlopeStatusChanged += CurrentChannel_OnSlopeStatusChanged;
                    // Recorded so the next channel change can detach from this exact channel.
                    slopeChannel = electricity.CurrentChannel;
                    Temperature.Entity.CurrentSChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                    Temperature.Entity.CurrentSChannel.OnSlopeStatusChanged += CurrentChannel_OnSlopeStatusChanged;
                    // Added after the removals above, so it stays subscribed once across repeated
                    // calls.
                    ElectricityS.Entity.OnChannelChanged += Entity_OnChannelChanged;
                    if (_currentChannel is VALBERA.Module.Temperature.Channels.TemperatureSChannel)
                    {
                        Temperature.Entity.OnSChannelOutputTypeChanged += Entity_OnSChannelOutputTypeChanged;
                    }
                    else if (_currentChannel is CurrentOutputModule)
                    {
                        (_currentChannel as CurrentOutputModule).OnChannelOutputTypeChanged += ucSlopeInfo_OnChannelOutputTypeChanged;
                        (_currentChannel as CurrentOutputModule).OnSlopeStatusChanged += CurrentChannel_OnSlopeStatusChanged;
                    }
                    else
                    {
                        ElectricityS.Entity.OnChannelOutputTypeChanged += Entity_OnChannelOutputTypeChanged;
                    }
                }
            }
        }
        /// <summary>
        /// Detaches from slopeChannel first, because electricity.CurrentChannel already returns the
        /// new channel and RegisterEvent's removal would miss the old one. It then re-registers
        /// against the new channel and its manager. The parameter hides the field of the same name.
        /// </summary>
        void Entity_OnChannelChanged(ElectricityS electricity)
        {
            if (slopeChannel != null)
                slopeChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
            RegisterEvent(false);
            _currentChannel = electricity.CurrentChannel;
            slopeOutputManager = electricity.CurrentChannel.OutputManagerEntity as VALBERA.Module.Output.OutputManagerWithSlope;
            RegisterEvent(true);
        }
        /// <summary>
        /// Switches to the Temperature entity's current S channel and re-registers. No prior
        /// unregister is needed, since RegisterEvent removes before adding.
        /// </summary>
        void temperature_OnSChannelChanged(Temperature entity)
        {
            _currentChannel = entity.CurrentSChannel;
            slopeOutputManager = entity.CurrentSChannel.OutputManagerEntity as VALBERA.Module.Output.OutputManagerWithSlope;
            RegisterEvent(true);
        }
        void Entity_OnSChannelOutputTypeChanged(VALBERA.Module.Temperature.Temperature entity, OutputType type)
        {
            // The first delegate updates the UI through UIHelper.UIThread; the second unregisters
            // all handlers.
            UIHelper.UIThread(this, delegate()
            {
                switch (type)
                {
                    // Paused: the button offers Run. If count is 1 the arrow is cleared, e.g.
                    // CycleTime 3 with a last Steady status at cycleCount 3.
                    case OutputType.SlopeHold:
                        //检查暂停的状态
                        btnPause.Image = ImagesManager.BottomWhiteButton.Run;
                        if (count > 0)
                        {
                            _ProcessStatus = -1;
                            this.Refresh();
                        }
                        break;
                    case OutputType.Slope:
                        btnPause.Image = ImagesManager.BottomWhiteButton.Pause;
                        break;
                    // Any other output type means the slope has ended, so the control and both
                    // buttons are hidden unless already disposed.
                    default:
                        if (!this.IsDisposed)
                        {
                            isVisible = false;
                        }
                        break;
                }
            }
            , delegate()
            {
                RegisterEvent(false);
            });
        }
        /// <summary>
        /// Adapts the module's one-argument event; the entity argument is unused by the handler, so
        /// null is passed.
        /// </summary>
        void ucSlopeInfo_OnChannelOutputTypeChanged(OutputType outputType)
        {
            Entity_OnChannelOutputTypeChanged(null, outputType);
        }
        void Entity_OnChannelOutputTypeChanged(VALBERA.Module.ElectricS.ElectricityS electricity, OutputType outputType)
        {
            UIHelper.UIThread(this, delegate()
            {
                switch (outputType)
                {
                    case OutputType.SlopeHold:
                        //检查暂停的状态
                        btnPause.Image = ImagesManager.BottomWhiteButton.Run;
                        if (count > 0)
                        {
                            _ProcessStatus = -1;
                            this.Refresh();
                        }
                        break;
                    case OutputType.Slope:
                        btnPause.Image = ImagesManager.BottomWhiteButton.Pause;
                        break;
                    default:
                        if (!this.IsDisposed)
                        {
                            isVisible = false;
                        }
                        break;
                }
            }
            , delegate()
            {
                RegisterEvent(false);
            });
        }
        #endregion

        #region 是否显示坡度图片......
        public bool ShowSlopImage
        {
            get
            {
                return _ShowSlopImage;
            }
            set
            {
                // Repaints only when the value actually changes.
                if (!(_ShowSlopImage == value))
                {
                    _ShowSlopImage = value;
                    this.Refresh();
                }
            }
        }
        private bool _ShowSlopImage = true;
        #endregion

        #region 坡度更新的消息接收器......
        private void CurrentChannel_OnSlopeStatusChanged(VALBERA.Module.Base.FunctionType funcType, VALBERA.Module.Common.SourceType outputType, byte slopeStage, byte slopeState, uint cycleCount)
        {
            UIHelper.UIThread(this, delegate()
            {
                if (slopeOutputManager != null)
                {
                    // The cycle target comes from the current channel's settings, not from the
                    // event arguments.
                    VALBERA.Module.Functions.SlopeConfig slopeConfig = _currentChannel.ChannelSettings.SlopeConfig;
                    if (slopeConfig != null)
                    {
                        count = 0;
                        // Setup and HoldSetup map to Up; HoldSteady and Steady map to Down. Other
                        // stages keep the previous _ProcessStatus. OnPaint draws the up arrow for
                        // 0, the down arrow for 1, and none for any other value, including -1.
                        switch ((VALBERA.Module.Functions.SlopeStageType)(slopeStage))
                        {

                            case VALBERA.Module.Functions.SlopeStageType.Setup://设置电位
                                this._ProcessStatus = (int)VALBERA.Module.Functions.SlopeControlType.Up;//升
                                break;
                            case VALBERA.Module.Functions.SlopeStageType.HoldSetup:
                                this._ProcessStatus = (int)VALBERA.Module.Functions.SlopeControlType.Up;//升
                                break;
                            case VALBERA.Module.Functions.SlopeStageType.HoldSteady://降
                            case VALBERA.Module.Functions.SlopeStageType.Steady:
                                this._ProcessStatus = (int)VALBERA.Module.Functions.SlopeControlType.Down;
                                // A CycleTime of 0 skips counting. The long cast compares the
                                // unsigned cycleCount numerically.
                                if (slopeConfig.CycleTime != 0)
                                {
                                    if ((long)cycleCount >= slopeConfig.CycleTime)
                                        count++;

                                }
                                break;
                            default:
                                break;
                        }

                        // Example: cycleCount 2 with CycleTime 5 gives "2/5"; CycleTime 0 or
                        // int.MaxValue and above gives "2/∞".
                        _RepeatText = cycleCount.ToString() + "/" + ((slopeConfig.CycleTime < int.MaxValue && slopeConfig.CycleTime != 0) ? slopeConfig.CycleTime.ToString() : "∞");
                        this.Refresh();
                    }
                }
                else
                {
                    // Without a slope manager, a placeholder is shown and no arrow is drawn.
                    this._RepeatText = "---/---";
                    this._ProcessStatus = -1;
                    this.Refresh();
                }
            }
            , delegate()
            {
                RegisterEvent(false);
            });
        }
        #endregion

        #region 痕迹相关数据......
        /// <summary>
        /// Empty until the first status event, so OnPaint skips the text until then.
        /// </summary>
        private string _RepeatText = string.Empty;
        private int _ProcessStatus = -1;
        #endregion

        #region 视图绘制......
        /// <summary>
        /// Draws into an off-screen bitmap and copies it to the screen in one call. Together with
        /// the empty OnPaintBackground, the control is painted in a single pass.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            //清除痕迹
            Bitmap forTemp = new Bitmap(this.Width, this.Height);
            Graphics forTempGraphics = Graphics.FromImage(forTemp);
            forTempGraphics.Clear(ThemesManager.Theme.FormBackColor);

            // X offset where the text starts: 0, or the slope image width when that image is
            // drawn.
            int imageLocation = 0;
            if (ShowSlopImage && _SlopeImage != null)
            {
                // Vertically centred at the left edge.
                GraphicsHelper.DrawImageWithDefaultColorKey(forTempGraphics, _SlopeImage, new Rectangle(0, (Height - _SlopeImage.Height) / 2, _SlopeImage.Width, _SlopeImage.Height));
                imageLocation = _SlopeImage.Width;
            }
            // The text fills the space between the slope image and the arrow area. Example: width
            // 300, image 40, arrow 32 gives a rectangle from x 40 that is 300-32-40-5 = 223 wide.
            if (!string.IsNullOrEmpty(_RepeatText))
            {
                //右边向上 向下的图片显示，左边完成循环是已经存在的
                GraphicsHelper.DrawString(forTempGraphics, _RepeatText, this.Font, Color.FromArgb(0, 182, 63), new Rectangle(imageLocation, 0, this.Width - _UpArrow.Width - imageLocation - Right_Padding, this.Height), Alignment.Center, true);

            }
            switch (_ProcessStatus)
            {
                case 0:
                    if (_UpArrow != null)
                    {
                        // Right-aligned with Right_Padding and vertically centred; the down arrow
                        // below uses the same layout.
                        GraphicsHelper.DrawImageWithDefaultColorKey(forTempGraphics, _UpArrow, new Rectangle(this.Width - _UpArrow.Width - Right_Padding, (this.Height - _UpArrow.Height) / 2, _UpArrow.Width, _UpArrow.Height));
                    }
                    break;
                case 1:
                    if (_DownArrow != null)
                    {
                        GraphicsHelper.DrawImageWithDefaultColorKey(forTempGraphics, _DownArrow, new Rectangle(this.Width - _DownArrow.Width - Right_Padding, (this.Height - _DownArrow.Height) / 2, _DownArrow.Width, _DownArrow.Height));
                    }
                    break;
                default:
                    break;
            }
            //加载背景
            e.Graphics.DrawImage(forTemp, 0, 0);
            // Releases the temporary bitmap and its Graphics after each paint, since a new pair is
            // created on every call.
            forTemp.Dispose();
            forTempGraphics.Dispose();
        }
        /// <summary>
        /// Left empty because OnPaint clears the whole surface itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion
    }
}
