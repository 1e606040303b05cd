/*
 * Shows the progress of a slope output run on the channel that is current in the electricity or
 * temperature module, and hosts Stop and Pause/Continue buttons for that run on the owning
 * ucSource. Slope status events from both modules' current channels set a stage arrow and a
 * "cycle/total" text, which OnPaint draws. Output-type events swap the pause button's image
 * between Start and Pause, and any type other than Slope or SlopePaused hides the control and its
 * buttons. When either module changes its current channel, the stored channel and manager are
 * replaced and every subscription is rebuilt.
 */
using System;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using System.Drawing;
using VALBERA.Module.Base;
using VALBERA.Module.Output;
using VALBERA.Module.Functions;
using System.Drawing.Drawing2D;
using VALBERA.UI.Base.Channels;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Temperature;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;

namespace VALBERA.UI.Base
{
    public class ucSlopeInfo : ucBaseControl
    {
        private const int Right_Padding = 5;
        private readonly static Image _SlopeImage = ImagesManager.AutoControlPanel.Slope;
        private readonly static Image _UpArrow = ImagesManager.AutoControlPanel.UpArrow;
        private readonly static Image _DownArrow = ImagesManager.AutoControlPanel.DownArrow;
        private readonly static Color _Button_BackBolor = VALBERA.Resources.ThemesManager.Theme.MainFormControlButtonBackClr;


        /// <summary>
        /// Holds the stage arrow drawn by OnPaint: -1 draws none, 0 the up arrow, 1 the down arrow.
        /// </summary>
        private bool isTemperature;
        private BaseChannel _currentChannel;
        private OutputManagerWithSlope slopeOutputManager;

        private System.ComponentModel.IContainer components = null;
        private Temperature temperature = Temperature.Entity;
        /// <summary>
        /// Stays null at design time; RegisterEvent skips all work then, so it is never
        /// dereferenced there.
        /// </summary>
        private ElectricityS electricity= Utility.IsDesignTime?null: ElectricityS.Entity;
        /// <summary>
        /// Set to 1 only when the last status update was in stage 2 or 3 and reached the configured
        /// cycle total; a later SlopePaused event then clears the arrow.
        /// </summary>
        private int count = 0;
        private string _RepeatText = string.Empty;
        private int _ProcessStatus = -1;
        private ucToolButton btnBreak = new ucToolButton();
        private ucToolButton btnPause = new ucToolButton();
        private ucSource sourceForm;
        /// <summary>
        /// Detaches the slope status handler from the channel objects that were current when it was
        /// attached, so they can still be released after the modules switch CurrentChannel.
        /// </summary>
        private Action unhookSlope;

        public ucSlopeInfo(BaseChannel currentChannel, ucSource sourceForm)
        {
            InitializeComponent();

            BackColor = ThemesManager.Theme.BackColor;

            _currentChannel = currentChannel;

            // slopeOutputManager is null when the channel's manager is not an
            // OutputManagerWithSlope; both button handlers check for that before acting.
            slopeOutputManager = (currentChannel as IOutputable).OutputManagerEntity as OutputManagerWithSlope;

            this.sourceForm = sourceForm;


            // Subscriptions must exist before Init shows the buttons, so that the first status and
            // output-type events already reach this control.
            RegisterEvent(true);
            Init(sourceForm);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs even when disposing is false, so the module singletons stop holding references
            // to this control through their events.
            RegisterEvent(false);
            base.Dispose(disposing);
        }


        private void Init(ucSource sourseForm)
        {
            // The buttons are parented to sourceForm rather than to this control, so they are
            // positioned in its coordinates and must be hidden through isVisible.
            btnBreak.Size = btnPause.Size = new Size(120, 55);
            btnBreak.Location = new Point(240, 273);
            btnPause.Location = new Point(360, 273);
            btnBreak.Image = ImagesManager.General.Back;
            btnPause.Image = ImagesManager.General.Pause;
            btnBreak.Parent = sourseForm;
            btnPause.Parent = sourseForm;
            // Removing before adding keeps exactly one handler attached to each button.
            btnBreak.Tapped -= btnBreak_Tapped;
            btnPause.Tapped -= btnPause_Tapped;
            btnBreak.Tapped += btnBreak_Tapped;
            btnPause.Tapped += btnPause_Tapped;
            btnBreak.Visible = btnPause.Visible = true;

        }

        /// <summary>
        /// Acts only while the manager reports Slope or SlopePaused; any other type makes the tap
        /// do nothing, and a refused pause or continue plays the error sound.
        /// </summary>
        private void btnPause_Tapped(object sender, EventArgs e)
        {
            if (slopeOutputManager == null)
            {
                return;
            }
            if (slopeOutputManager.Type == OutputType.Slope)//运行状态
            {
                if (!slopeOutputManager.PauseSlope())
                {
                    Sound.Error();
                }
            }
            else if (slopeOutputManager.Type == OutputType.SlopePaused)//暂停状态
            {
                if (!slopeOutputManager.ContinueSlope())
                {
                    Sound.Error();
                }
            }
        }

        private void btnBreak_Tapped(object sender, EventArgs e)
        {
            // A missing manager and a refused stop both end in the error sound.
            if (slopeOutputManager == null || !slopeOutputManager.StopSlope())
            {
                Sound.Error();
            }
        }
        public bool isVisible
        {
            set
            {
                // Write-only: hides or shows this control together with the two buttons hosted on
                // sourceForm.
                btnBreak.Visible = btnPause.Visible = Visible = value;
            }
        }
        public bool ShowSlopImage
        {
            get
            {
                return _ShowSlopImage;
            }

            set
            {
                // Repaints only on a real change, so setting the same value costs nothing.
                if (_ShowSlopImage != value)
                {
                    _ShowSlopImage = value;
                    this.Refresh();
                }
            }
        }
        private bool _ShowSlopImage = true;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private void RegisterEvent(bool isRegister)
        {
            if (!Utility.IsDesignTime)
            {
                // Detaches from the previously captured channels first, because the modules'
                // current channels may have changed since the last call.
                if (unhookSlope != null)
                {
                    unhookSlope();
                    unhookSlope = null;
                }
                electricity.CurrentChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                Temperature.Entity.CurrentSChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                Temperature.Entity.OnSChannelOutputTypeChanged -= Entity_OnSChannelOutputTypeChanged;
                ElectricityS.Entity.OnChannelOutputTypeChanged -= Entity_OnChannelOutputTypeChanged;

                temperature.OnSChannelChanged -= temperature_OnSChannelChanged;
                ElectricityS.Entity.OnChannelChanged -= Entity_OnChannelChanged;

                temperature.OnSChannelChanged -= temperature_OnSChannelChanged;
                ElectricityS.Entity.OnChannelChanged -= Entity_OnChannelChanged;


                // Everything above runs for both registering and unregistering, so a call with
                // true always starts from no subscriptions and never stacks handlers.
                if (isRegister)
                {
                    electricity.CurrentChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                    electricity.CurrentChannel.OnSlopeStatusChanged += CurrentChannel_OnSlopeStatusChanged;

                    Temperature.Entity.CurrentSChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                    Temperature.Entity.CurrentSChannel.OnSlopeStatusChanged += CurrentChannel_OnSlopeStatusChanged;

                    // Captures the channels now, so unhookSlope detaches from these objects and
                    // not from whatever is current later.
                    var eChannel = electricity.CurrentChannel;
                    var tChannel = Temperature.Entity.CurrentSChannel;
                    unhookSlope = () =>
                    {
                        eChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                        tChannel.OnSlopeStatusChanged -= CurrentChannel_OnSlopeStatusChanged;
                    };

                    temperature.OnSChannelChanged += temperature_OnSChannelChanged;

                    ElectricityS.Entity.OnChannelChanged += Entity_OnChannelChanged;

                    // Only the output-type event of the module that owns the starting channel type
                    // is attached; the slope status handler is attached to both modules' current
                    // channels.
                    if (_currentChannel is TemperatureSChannel)
                    {
                        Temperature.Entity.OnSChannelOutputTypeChanged += Entity_OnSChannelOutputTypeChanged;
                    }
                    else
                    {
                        ElectricityS.Entity.OnChannelOutputTypeChanged += Entity_OnChannelOutputTypeChanged;
                    }
                }
            }
        }

        void Entity_OnChannelChanged(ElectricityS electricity)
        {
            _currentChannel = electricity.CurrentChannel;

            // Takes the new channel's manager, which may be null, then rebuilds all subscriptions
            // against the new current channels.
            slopeOutputManager = electricity.CurrentChannel.OutputManagerEntity as OutputManagerWithSlope;

            RegisterEvent(true);
        }

        void temperature_OnSChannelChanged(Temperature entity)
        {
            _currentChannel = entity.CurrentSChannel;

            slopeOutputManager = entity.CurrentSChannel.OutputManagerEntity as OutputManagerWithSlope;

            RegisterEvent(true);
        }

        #region 通道状态改变
        /// <summary>
        /// The second delegate given to UIHelper.UIThread detaches every handler this control
        /// holds.
        /// </summary>
        void Entity_OnSChannelOutputTypeChanged(Temperature entity, OutputType type)
        {
            UIHelper.UIThread(this, () =>
            {
                switch (type)
                {
                    case OutputType.SlopePaused:
                        btnPause.Image = ImagesManager.General.Start;
                        if (count > 0)
                        {
                            _ProcessStatus = -1;
                            Refresh();
                        }
                        break;
                    case OutputType.Slope:
                        btnPause.Image = ImagesManager.General.Pause;
                        break;
                    default:
                        // Hides the control whenever the output leaves the slope states; the
                        // IsDisposed check avoids touching a disposed control.
                        if (!IsDisposed)
                        {
                            isVisible = false;
                        }
                        break;
                }

            }, () =>
            {
                RegisterEvent(false);
            });
        }

        /// <summary>
        /// Same handling as the temperature variant, for output-type changes reported by the
        /// electricity module.
        /// </summary>
        void Entity_OnChannelOutputTypeChanged(ElectricityS electricity, OutputType outputType)
        {
            UIHelper.UIThread(this, () =>
            {
                switch (outputType)
                {
                    case OutputType.SlopePaused:
                        btnPause.Image = ImagesManager.General.Start;
                        if (count > 0)
                        {
                            _ProcessStatus = -1;
                            Refresh();
                        }
                        break;
                    case OutputType.Slope:
                        btnPause.Image = ImagesManager.General.Pause;
                        break;
                    default:
                        if (!IsDisposed)
                        {
                            isVisible = false;
                        }
                        break;
                }

            }, () =>
            {
                RegisterEvent(false);
            });
        }
        #endregion
        /// <summary>
        /// Rebuilds the arrow state and cycle text from each status update; count is reset first,
        /// so only the latest update decides whether the final cycle was reached.
        /// </summary>
        void CurrentChannel_OnSlopeStatusChanged(FunctionType funcType, VALBERA.Module.Common.SourceType outputType, byte slopeStage, byte slopeState, uint cycleCount)
        {
            UIHelper.UIThread(this, () =>
            {
                if (slopeOutputManager != null)
                {
                    SlopeConfig slopeConfig = _currentChannel.ChannelSettings.SlopeConfig;
                    if (slopeConfig != null)
                    {
                        count = 0;
                        switch (slopeStage)
                        {
                            // Stages 0 and 1 show the up arrow, stages 2 and 3 the down arrow; any
                            // other stage keeps the previous arrow.
                            case 0:
                                _ProcessStatus = 0;
                                break;
                            case 1:
                                _ProcessStatus = 0;
                                break;
                            case 2:
                            case 3:
                                _ProcessStatus = 1;
                                // Example: CycleTime 5, cycleCount 5, stage 2 gives the down
                                // arrow, count 1 and the text "5/5"; a CycleTime of 0 is never
                                // counted as reached.
                                if (slopeConfig.CycleTime != 0 && cycleCount >= slopeConfig.CycleTime)
                                {
                                    count++;
                                }
                                break;
                        }
                        // A CycleTime of 0, or one not below Int32.MaxValue, is shown as
                        // unbounded, for example "3/∞".
                        _RepeatText = String.Format("{0}/{1}", cycleCount.ToString(), slopeConfig.CycleTime < Int32.MaxValue && slopeConfig.CycleTime != 0 ? slopeConfig.CycleTime.ToString() : "∞");
                        Refresh();
                    }
                }
                else
                {
                    // Without a slope manager, placeholder text is shown and the arrow is cleared.
                    _RepeatText = "---/---";
                    _ProcessStatus = -1;
                    Refresh();
                }

            }
            , () =>
            {
                RegisterEvent(false);
            });


        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws into an off-screen bitmap and copies it in one call; both bitmap and Graphics
            // are disposed afterwards.
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(BackColor);

            Native.RoundRect(g, DashStyle.Solid, 1, _Button_BackBolor, _Button_BackBolor, new Rectangle(0, 0, Width, Height), 8, 8);

            //绘图区域
            int xx = 0;
            if (ShowSlopImage)
            {
                if (_SlopeImage != null)
                {
                    // The slope image is centred vertically at the left edge, and xx moves the
                    // text area past it.
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, _SlopeImage, new Rectangle(0, (Height - _SlopeImage.Height) / 2, _SlopeImage.Width, _SlopeImage.Height));
                    xx = _SlopeImage.Width;
                }
            }

            //斜渗进度
            if (!string.IsNullOrEmpty(_RepeatText))
            {
                // The text is right-aligned in the space between the image and the arrow; with
                // Width 200, a 24-pixel arrow and xx 40, the rectangle runs from x 40 for 131
                // pixels.
                GraphicsHelper.DrawString(g, _RepeatText, Font, Color.FromArgb(0, 182, 63), new Rectangle(xx, 0, Width - _UpArrow.Width - xx - Right_Padding, Height), Alignment.MiddleRight, true);
            }


            switch (_ProcessStatus)
            {
                case 0:
                    if (_UpArrow != null)
                    {
                        // With Width 200 and a 24-pixel arrow, it is drawn at x 171, leaving
                        // Right_Padding at the right edge.
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, _UpArrow, new Rectangle(Width - _UpArrow.Width - Right_Padding, (Height - _UpArrow.Height) / 2, _UpArrow.Width, _UpArrow.Height));
                    }
                    break;
                case 1:
                    if (_DownArrow != null)
                    {
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, _DownArrow, new Rectangle(Width - _DownArrow.Width - Right_Padding, (Height - _DownArrow.Height) / 2, _DownArrow.Width, _DownArrow.Height));
                    }
                    break;
            }
            e.Graphics.DrawImage(bmp, 0, 0);

            bmp.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint clears and fills the whole area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
    }
}
