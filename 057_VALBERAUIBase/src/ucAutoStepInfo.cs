/*
 * Shows the progress of the current channel's automatic stepping output as a small painted panel,
 * and drives that stepping through four buttons (back, previous, next, pause/resume) placed on the
 * source form. The constructor records the channel and subscribes to both the electricity and
 * temperature modules. Those subscriptions give it the channel's output manager, and only then can
 * it hook that manager's testing-point event. Output-type changes switch the pause icon, or hide
 * the panel and unhook everything once auto stepping ends. Testing-point changes rebuild the point
 * and repeat texts and the arrow state, then repaint.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Output;
using VALBERA.Module.Temperature;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.Testing;
using VALBERA.Resources;
using VALBERA.UI.Base.Channels;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using OnChannelChangedEventHandler = VALBERA.Module.ElectricS.OnChannelChangedEventHandler;

#endregion

namespace VALBERA.UI.Base
{
    public class ucAutoStepInfo : ucBaseControl
    {
        #region 局部变量

        /// <summary>
        /// Gap in pixels kept at the right of the arrow image; it is also subtracted from both text
        /// rectangles so the text stops before the arrow.
        /// </summary>
        private const int Right_Padding = 5;

        /// <summary>
        /// Loaded once and shared by every instance; OnPaint checks the step image and arrows for
        /// null before drawing them.
        /// </summary>
        private static readonly Image _AutoStepImage = ImagesManager.AutoControlPanel.AutoStep;
        private static readonly Image _UpArrow = ImagesManager.AutoControlPanel.UpArrow;
        private static readonly Image _DownArrow = ImagesManager.AutoControlPanel.DownArrow;

        /// <summary>
        /// Colour of the horizontal divider that splits the panel into the point half and the
        /// repeat half.
        /// </summary>
        private static readonly Color _LineColor = Color.FromArgb(84, 139, 212);
        /// <summary>
        /// Fill and border colour of the rounded rectangle painted behind everything else.
        /// </summary>
        private static readonly Color _Button_BackBolor = ThemesManager.Theme.MainFormControlButtonBackClr;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Module singletons, left null in the designer; RegisterEvent only touches them outside
        /// design time.
        /// </summary>
        private ElectricityS electricity = Utility.IsDesignTime ? null : ElectricityS.Entity;
        private Temperature temperature = Utility.IsDesignTime ? null : Temperature.Entity;
        /// <summary>
        /// Channel whose IOutputable interface supplies the output manager and is stopped by the
        /// back button; it is replaced whenever either module reports a channel change.
        /// </summary>
        private BaseChannel currentChannel;

        /// <summary>
        /// Created here but parented to the source form in Init, so they sit outside this control's
        /// bounds and are shown or hidden together through isVisible.
        /// </summary>
        private ucToolButton btnBreak = new ucToolButton();
        private ucToolButton btnPre = new ucToolButton();
        private ucToolButton btnNext = new ucToolButton();
        private ucToolButton btnPause = new ucToolButton();
        private ucSource sourceForm;
        /// <summary>
        /// Copied from the latest testing point; when a pause arrives while it is true, the arrow
        /// is cleared.
        /// </summary>
        private bool islastInProcess = false;
        private TestingPoint _currentTestPoint = null;
        /// <summary>
        /// Output manager of the current channel; all four buttons do nothing while it is null.
        /// </summary>
        private OutputManager _outputManager = null;
        /// <summary>
        /// Built in AutoTestMethod_OnTestingPointChanged; OnPaint skips each while it is empty, so
        /// no text is drawn before the first testing point.
        /// </summary>
        private string _RepeatText = string.Empty;
        private string _PointText = string.Empty;
        /// <summary>
        /// Read by OnPaint: 0 draws the up arrow, 1 the down arrow, and -1 (the start value) or any
        /// other value draws none.
        /// </summary>
        private int _ProcessStatus = -1;
        private bool isTemperatureChannel = false;
        /// <summary>
        /// Whether OnPaint reserves space at the left for the auto-step image.
        /// </summary>
        private bool _ShowStepImage = true;

        #endregion

        #region 构造函数

        public ucAutoStepInfo(BaseChannel currentChannel, ucSource SourceForm)
        {
            InitializeComponent();

            BackColor = ThemesManager.Theme.BackColor;
            // The paint layout halves Height, so at this size each text row is 25 px tall.
            Size = new Size(100, 50);
            Font = new System.Drawing.Font("Arial", 14, FontStyle.Regular);

            //根据当前是温度通道还是电流暨阻抗通道注册事件
            isTemperatureChannel = currentChannel is TemperatureSChannel;
            this.currentChannel = currentChannel;
            this.sourceForm = SourceForm;

            // RegisterEvent must run first because it fills _outputManager; without it
            // RegisterAutoStepEvent does nothing and no point is shown until the output type next
            // changes.
            RegisterEvent(true);
            RegisterAutoStepEvent(true);

            Init(SourceForm);
        }

        private void Init(ucSource SourceForm)
        {
            // At 120 px wide and x = 0, 120, 240, 360, the buttons form one contiguous 480 px row
            // at y 273 of the source form.
            this.btnBreak.Size = btnPre.Size = btnNext.Size = this.btnPause.Size = new Size(120, 55);

            btnBreak.Location = new Point(0, 273);
            btnPre.Location = new Point(120, 273);
            btnNext.Location = new Point(240, 273);
            btnPause.Location = new Point(360, 273);

            btnBreak.Image = ImagesManager.General.Back;
            btnPre.Image = ImagesManager.General.PrevPage;
            btnNext.Image = ImagesManager.General.NextPage;
            btnPause.Image = ImagesManager.General.Pause;

            // The tags number the buttons left to right; the tap handlers here don't read them.
            btnBreak.Tag = 0;
            btnPre.Tag = 1;
            btnNext.Tag = 2;
            btnPause.Tag = 3;
            this.btnBreak.Parent = btnPre.Parent = btnNext.Parent = btnPause.Parent = SourceForm;
            btnBreak.Tapped += new EventHandler(btnBreak_Tapped);
            btnPre.Tapped += new EventHandler(btnPre_Tapped);
            btnNext.Tapped += new EventHandler(btnNext_Tapped);
            btnPause.Tapped += new EventHandler(btnPause_Tapped);
            this.btnBreak.Visible = this.btnNext.Visible = btnPre.Visible = btnPause.Visible = true;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPause_Tapped(object sender, EventArgs e)
        {
            ucToolButton btn = sender as ucToolButton;
            // This toggles: while running it pauses, while paused it resumes, and in any other
            // output type the tap is ignored. The icon only changes later, when the output-type
            // event reaches _outputManager_OnOutputTypeChanged.
            if (_outputManager != null)
            {
                if (_outputManager.Type == OutputType.AutoOutput)
                {
                    if (!_outputManager.PauseAutoStep())
                        Sound.Error();
                    
                }
                else if (_outputManager.Type == OutputType.AutoOutputPause)
                {
                    if (!_outputManager.ContinueAutoStep())
                        Sound.Error();
                    
                }
            }
        }

        /// <summary>
        /// 下一个
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Tapped(object sender, EventArgs e)
        {
            if (_outputManager != null)
            {
                // The manager does the move; the texts update only when it raises
                // OnTestingPointChanged.
                if (!_outputManager.AutoStepMoveToNext())
                    Sound.Error();
            }
        }

        /// <summary>
        /// 上一个
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPre_Tapped(object sender, EventArgs e)
        {
            if (_outputManager != null)
            {
                if (!_outputManager.AutoStepMoveToPrevious())
                    Sound.Error();
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBreak_Tapped(object sender, EventArgs e)
        {
            if (_outputManager != null)
            {
                // The test method is stopped first, then the auto step, then the channel output,
                // with a beep for each failure. IsExitAutoStep is read after StopOutput to confirm
                // the channel left auto stepping.
                if (_outputManager.AutoTestMethod != null)
                    _outputManager.AutoTestMethod.Stop();

                if (!_outputManager.StopAutoStep())
                    Sound.Error();

                (this.currentChannel as IOutputable).StopOutput();
                if (!(this.currentChannel as IOutputable).IsExitAutoStep)
                    Sound.Error();

            }

            // Only the panel is hidden here; the buttons on the source form are hidden through
            // isVisible once the output type leaves the auto states.
            this.Visible = false;

        }

        /// <summary>
        /// 在模块处注册事件
        /// </summary>
        /// <param name="isRegister"></param>
        private void RegisterEvent(bool isRegister)
        {
            if (!Utility.IsDesignTime)
            {
                // Handlers are removed before they are added, so calling this with true twice
                // never doubles a subscription; with false only the removals happen. Both modules
                // are subscribed for either kind of channel, so a channel change in either one
                // retargets this panel.
                electricity.OnChannelChanged -= new OnChannelChangedEventHandler(electricity_OnChannelChanged);
                temperature.OnSChannelChanged -= new OnSChannelChangedEventHandler(temperature_OnSChannelChanged);
                electricity.OnChannelOutputTypeChanged -= new OnChannelOutputTypeChangedEventHandler(electricity_OnChannelOutputTypeChanged);
                temperature.OnSChannelOutputTypeChanged -= new OnSChannelOutputTypeChangedEventHandler(temperature_OnSChannelOutputTypeChanged);
                if (isRegister)
                {
                    electricity.OnChannelChanged += new OnChannelChangedEventHandler(electricity_OnChannelChanged);
                    electricity.OnChannelOutputTypeChanged += new OnChannelOutputTypeChangedEventHandler(electricity_OnChannelOutputTypeChanged);
                    temperature.OnSChannelChanged += new OnSChannelChangedEventHandler(temperature_OnSChannelChanged);
                    temperature.OnSChannelOutputTypeChanged += new OnSChannelOutputTypeChangedEventHandler(temperature_OnSChannelOutputTypeChanged);
                    // Taken from the channel given to the constructor; the channel-changed
                    // handlers replace it later.
                    _outputManager = (this.currentChannel as IOutputable).OutputManagerEntity;
                    if (isTemperatureChannel)
                    {
                    }
                    else
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 温度模块的输出改变后触发该事件（调用外部事件）
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="type"></param>
        private void temperature_OnSChannelOutputTypeChanged(Temperature entity, OutputType type)
        {
            // The type argument is ignored: the current and previous types come from
            // _outputManager, which the channel-changed handlers keep on the current channel's
            // manager.
            _outputManager_OnOutputTypeChanged(temperature.CurrentSChannel, _outputManager.Type, _outputManager.PreType);
        }

        /// <summary>
        /// 修改当前在哪个模块通道
        /// </summary>
        /// <param name="entity"></param>
        private void temperature_OnSChannelChanged(Temperature entity)
        {
            // The channel is read from Temperature.Entity rather than from the entity argument.
            currentChannel = Temperature.Entity.CurrentSChannel;
            _outputManager = temperature.CurrentSChannel.OutputManagerEntity;
        }

        /// <summary>
        /// 修改输出状态（调用外部事件）
        /// </summary>
        /// <param name="electricity"></param>
        /// <param name="outputType"></param>
        private void electricity_OnChannelOutputTypeChanged(ElectricityS electricity, OutputType outputType)
        {
            _outputManager_OnOutputTypeChanged(electricity.CurrentChannel, _outputManager.Type,_outputManager.PreType);
        }
        /// <summary>
        /// 修改当前在哪个模块
        /// </summary>
        /// <param name="electricity"></param>
        private void electricity_OnChannelChanged(ElectricityS electricity)
        {
            currentChannel = electricity.CurrentChannel;
            _outputManager = electricity.CurrentChannel.OutputManagerEntity;  
        }

        private void electricity_OnSourceChannelOutputTypeChanged(ElectricityS electricity, OutputType type, OutputType preType)
        {
            // Unlike the other output-type handlers, this passes the event's own current and
            // previous types straight through.
            _outputManager_OnOutputTypeChanged(electricity.CurrentChannel, type, preType);
        }
        private void RegisterAutoStepEvent(bool isRegister)
        {
            // With no manager, nothing is hooked or unhooked. Registering removes the handler
            // before adding it, then calls it directly with RunningTestingPoint so a point already
            // in progress shows at once.
            if (_outputManager != null)
            {
                if (isRegister)
                {
                    if (_outputManager.AutoTestMethod != null)
                    {
                        _outputManager.AutoTestMethod.OnTestingPointChanged -= new SimpleAutoTestMethod.OnTestingPointChangedEventHandler(AutoTestMethod_OnTestingPointChanged);
                        _outputManager.AutoTestMethod.OnTestingPointChanged += new SimpleAutoTestMethod.OnTestingPointChangedEventHandler(AutoTestMethod_OnTestingPointChanged);
                        AutoTestMethod_OnTestingPointChanged(_outputManager.AutoTestMethod, _outputManager.AutoTestMethod.RunningTestingPoint);
                    }
                }
                else
                {
                    if (_outputManager.AutoTestMethod != null)
                        _outputManager.AutoTestMethod.OnTestingPointChanged -= new SimpleAutoTestMethod.OnTestingPointChangedEventHandler(AutoTestMethod_OnTestingPointChanged);
                }
            }
        }

        /// <summary>
        /// 这个窗体中的控制数据
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="currentType"></param>
        /// <param name="preType"></param>
        private void _outputManager_OnOutputTypeChanged(IOutputable channel, OutputType currentType, OutputType preType)
        {
            // The first action updates this control through UIHelper.UIThread; the second, which
            // unhooks the module events, is handed to that helper as its alternative action.
            UIHelper.UIThread(this, () =>
            {
                switch (currentType)
                {
                    case OutputType.AutoOutput:
                        // Re-registering on each auto state is harmless because
                        // RegisterAutoStepEvent removes before it adds. It also picks up an
                        // AutoTestMethod that did not exist when the panel was built.
                        RegisterAutoStepEvent(true);
                        this.btnPause.Image = ImagesManager.General.Pause;
                        break;
                    case OutputType.AutoOutputPause:
                        RegisterAutoStepEvent(true);

                        // While paused, the pause button shows the start image and acts as resume.
                        this.btnPause.Image = ImagesManager.General.Start;
                        //自动步进暂停时，如果暂停的是最后一个步进点，再点击一次下一个后，刷执行状态
                        if (islastInProcess)
                        {
                            // Pausing on the last point of a process sets the status to -1, so the
                            // next repaint draws no arrow.
                            _ProcessStatus = -1;
                            this.Refresh();
                        }

                        break;
                    // Any other output type ends auto stepping. The panel and its buttons are
                    // hidden unless the panel is already disposed, and the testing-point event is
                    // unhooked.
                    default:
                        if(!this.IsDisposed)
                        this.isVisible = false;
                        RegisterAutoStepEvent(false);
                        break;
                }
            },
                () =>
                {
                    RegisterEvent(false);
                }
            );
        }

        private void AutoTestMethod_OnTestingPointChanged(SimpleAutoTestMethod testMethod, TestingPoint testingPoint)
        {
            UIHelper.UIThread(this, () =>
            {
                // A null point or a missing manager leaves the previous texts and arrow on screen.
                if ((testingPoint != null) && (_outputManager != null))
                {
                    _currentTestPoint = testingPoint;
                    // Shows one-based repeat over total: RepeatIndex 0 of 5 gives "1/5",
                    // RepeatIndex 120 gives "99+/5", and Repeats of int.MaxValue gives "1/∞".
                    _RepeatText = string.Format("{0}/{1}", (testingPoint.RepeatIndex + 1 > 99 ? "99+" : (testingPoint.RepeatIndex + 1).ToString()), testingPoint.Repeats >= int.MaxValue ? "∞" : testingPoint.Repeats.ToString());
                    // One-based position in the process: ProcessIndex 2 of 10 gives "3/10".
                    _PointText = string.Format("{0}/{1}", (testingPoint.ProcessIndex + 1).ToString(), testingPoint.ProcessCount.ToString());
                    _ProcessStatus = testingPoint.IsUpProcess ? 0 : 1;
                    this.islastInProcess = testingPoint.IsLastInProcess;
                    this.Refresh();
                }
            },
                () =>
                {
                    RegisterAutoStepEvent(false);
                }
            );
        }
        #endregion

        #region 公共属性

        public bool ShowStepImage
        {
            get
            {
                return _ShowStepImage;
            }
            set
            {
                // Setting the same value skips the repaint.
                if (_ShowStepImage != value)
                {
                    _ShowStepImage = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Write-only; it shows or hides the panel and all four buttons together.
        /// </summary>
        public bool isVisible
        {
            set
            {
                this.btnBreak.Visible = btnNext.Visible = btnPause.Visible = btnPre.Visible = this.Visible = value;
            }
        }

        #endregion

        #region 基类实现

        #region 资源释放相关

        /// <summary>
        /// Resources the release.
        /// </summary>
        /// <param name="disposing">if set to <see langword="true"/> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

        #endregion

        #region 私有方法/事件

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion


        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into an off-screen bitmap and copied to the screen in a single
            // DrawImage at the end.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics grap = Graphics.FromImage(bmp);
            grap.Clear(this.BackColor);

            //在整个区域绘制矩形
            Native.RoundRect(grap, System.Drawing.Drawing2D.DashStyle.Solid, 1, _Button_BackBolor, _Button_BackBolor, new Rectangle(0, 0, Width, Height), 8, 8);

            // Left offset for the divider and texts: the step image's width when it is drawn,
            // otherwise 0.
            int wdith = 0;

            if (ShowStepImage && _AutoStepImage != null)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(grap, _AutoStepImage, new Rectangle(0, (Height - _AutoStepImage.Height) / 2, _AutoStepImage.Width, _AutoStepImage.Height));
                wdith = _AutoStepImage.Width;
            }

            Pen LinePen = new Pen(_LineColor, 1);
            // The divider runs at mid-height from 2 px right of the image to 3 px short of the
            // right edge.
            GraphicsHelper.DrawHLine(grap, LinePen, wdith + 2, Width - 3, Height / 2);
            LinePen.Dispose();

            // Both text rows stop before the arrow column: with Width 100, a 30 px image and a 20
            // px arrow, the row is 100 - 20 - 30 - 5 = 45 px wide.
            if (!string.IsNullOrEmpty(_PointText))
                GraphicsHelper.DrawString(grap, _PointText, this.Font, ThemesManager.Theme.LabelBoxValueTextForeClr, new Rectangle(wdith, 0, Width - _UpArrow.Width - wdith - Right_Padding, Height / 2), Alignment.MiddleLeft, true, true);

            if (!string.IsNullOrEmpty(_RepeatText))
                GraphicsHelper.DrawString(grap, _RepeatText, this.Font, Color.FromArgb(0, 182, 63), new Rectangle(wdith, Height / 2, Width - _UpArrow.Width - wdith - Right_Padding, Height / 2), Alignment.MiddleLeft, true);

            // Arrows are right-aligned and centred in the top half: with Height 50 and a 16 px
            // arrow, y = (25 - 16) / 2 = 4.
            switch (_ProcessStatus)
            {
                case 0:
                    if (_UpArrow != null)
                        GraphicsHelper.DrawImageWithDefaultColorKey(grap, _UpArrow, new Rectangle(Width - _UpArrow.Width - Right_Padding, (Height / 2 - _UpArrow.Height) / 2, _UpArrow.Width, _UpArrow.Height));
                    break;
                case 1:
                    if (_DownArrow != null)
                        GraphicsHelper.DrawImageWithDefaultColorKey(grap, _DownArrow, new Rectangle(Width - _DownArrow.Width - Right_Padding, (Height / 2 - _DownArrow.Height) / 2, _DownArrow.Width, _DownArrow.Height));
                    break;
            }
            // The bitmap and its Graphics are disposed only after the copy.
            e.Graphics.DrawImage(bmp, 0, 0);
            bmp.Dispose();
            grap.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole area from its bitmap, so no separate
        /// background pass is drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }


        #endregion
    }
}
