/*
 * Sets up the run-configuration screen for a valve opening test. Set points, repeats, stroke and
 * dwell time come from the instrument's saved test info if it has any, otherwise from stored
 * category settings, and are shown as list rows on a flip tab page. When the unit under test is a
 * HART transmitter and HART is enabled, a HART button opens a popup menu for polling, setup and
 * process views. The base form's overrides run the task: they load the reference channels,
 * configure the HART device's process item, save the settings, write test info to the instrument
 * table, build the running point list and wiring image, and open the test form. One AutoResetEvent
 * links each HART search to the device-connected event, so a waiting box can return once the
 * search ends.
 */
namespace VALBERA.App.Task.RunningInfoForm
{
    using System.ComponentModel;
    using System;
    using System.Collections.Generic;
    using VALBERA.App.Task.RunningSettings;
    using VALBERA.Core;
    using VALBERA.Core.Settings;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Base;
    using VALBERA.Documenting.Base.TestInfo;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.DataAccess;
    using VALBERA.Documenting.Instruments.Valve;
    using VALBERA.FieldBus.HART.Device;
    using VALBERA.FieldBus.HARTDD.Parser.Common;
    using VALBERA.Module.Base;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Module.ElectricM;
    using VALBERA.Module.ElectricM.Channels;
    using VALBERA.Module.ElectricM.Hart;
    using VALBERA.Module.ElectricS;
    using VALBERA.Module.ElectricS.Channels;
    using VALBERA.Resources;
    using VALBERA.UI.Base;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.UI.HART;
    using VALBERA.Windows.Forms;
    using System.Drawing;
    using System.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.IO.Log;

    using System.Threading;
    /// <summary>
    /// Run-info form for valve opening tasks. Its overrides fill the input and output channels and
    /// the running info that the test form later consumes.
    /// </summary>
    public class ValveOpeningRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Bottom-row HART button. It is shown only in the HART case, and tapping it pops up
        /// _HARTMenu.
        /// </summary>
        private ucButton btnHART;
        private ucButton btnPA;
        private ucMenuItem itemHartSerach;
        /// <summary>
        /// Enabled or disabled each time the HART menu opens, according to whether a HART device is
        /// connected.
        /// </summary>
        private ucMenuItem itemHartSetup;
        private ucMenuItem itemHartProcess;
        /// <summary>
        /// Shared by every instance of the form. The static constructor loads it once, the
        /// constructor re-reads it when the instrument has no test info, and SaveRunInfoSettings
        /// writes back into it.
        /// </summary>
        private static ValveOpeningRunInfoSettings _RunInfo;

        
 
        /// <summary>
        /// The HART wait event is closed whether or not disposing is set. Setting the field to null
        /// afterwards makes a second Dispose call skip the Close.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {

                components.Dispose();
            }
            if (this._hartConnectedEvent != null)
            {
                this._hartConnectedEvent.Close();
                this._hartConnectedEvent = null;
            }
 
            base.Dispose(disposing);
        }
        private IContainer components = null;
 
       /// <summary>
       /// Both buttons start at the same full-width spot (0,740) at the bottom of the 480x800
       /// client area. The constructor later narrows the HART button and moves it when HART is in
       /// use.
       /// </summary>
       private void InitializeComponent()
        {
            this.btnHART = new ucButton();
            this.btnPA = new ucButton();
            this.SuspendLayout();
            // 
            // btnHART
            // 
            this.btnHART.Location = new Point(0,740);
            this.btnHART.Name = "btnHART";
            this.btnHART.Size = new Size(480,60);
            this.btnHART.TabIndex = 3;
            this.btnHART.TextHeight = 50;
            this.btnHART.TransParent = false;
            this.btnHART.Tapped += new EventHandler(this.btnHART_Tapped);

            this.btnPA.Location = new Point(0,740);
            this.btnPA.Name = "btnPA";
            this.btnPA.Size = new Size(480,60);
            this.btnPA.TabIndex = 3;
            this.btnPA.TextHeight = 50;
            this.btnPA.TransParent = true;
            // 
            // ValveOpeningGaugeRunInfoForm
            // 
            this.AutoScaleDimensions = new SizeF(96F,96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480,800);
            this.Name = "ValveOpeningGaugeRunInfoForm";
            this.Text = "ValveOpeningGaugeRunInfoForm";
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Supply-type combo created in InitializeTabControl. It is fixed to index 2 and disabled
        /// there, and its change handler copies the index into _HARTSupplyType.
        /// </summary>
        private ucListComboItem _lcHARTSupplyType = null;

        private ucMenu _HARTMenu = null;
        /// <summary>
        /// Selects the EMmAConfig used in LoadHARTChannel and the wiring image chosen in
        /// GetRunInfo. The constructor forces it to 2 whatever the saved settings hold.
        /// </summary>
        private int _HARTSupplyType=2;//HART供电方式 0、IPIR，1、EPER，2、ValveOPening Gauge

        /// <summary>
        /// Runs once, before the first instance is created, so every form starts from the persisted
        /// valve-gauge settings.
        /// </summary>
        static ValveOpeningRunInfoForm()
        {
            _RunInfo = ValveOpeningRunInfoSettings.ValveGaugeRunInfo;
            _RunInfo.Load();
        }
        /// <summary>
        /// Read from the UUT in the constructor. It decides whether HART controls are shown and
        /// which reference output channel LoadRefChannels picks.
        /// </summary>
        private TransmitterType _transmitterType = TransmitterType.HART;
        /// <summary>
        /// Process item sent to the device by ConfigHART. The switch there maps each value to the
        /// matching HartProcessItem.
        /// </summary>
        private HARTProcessType _HARTProcessType = HARTProcessType.VBus;
        private bool _loopCurrent = false;
        /// <summary>
        /// Starts unsignalled. Entity_OnHartDeviceConnected sets it, and the wait lambdas in
        /// HARTSearchClick and ConfigHART consume the signal.
        /// </summary>
        private AutoResetEvent _hartConnectedEvent = new AutoResetEvent(false);
        /// <summary>
        /// InitializeComponent has to run first because the buttons it creates are parented and
        /// resized below. Run parameters are then taken from the instrument's test info when
        /// present, or else from the stored category settings. Finally the tab-page rows are filled
        /// and the HART channel is pre-loaded.
        /// </summary>
        public ValveOpeningRunInfoForm(TTask task)
            : base(task)
        {
            this.InitializeComponent();
            this.SuspendLayout();
            this._transmitterType = (UUT as ValveOpening).TransmitterType;
            this._HARTProcessType = (UUT as ValveOpening).HartProcessType;

            this.btnHART.Parent = this;
            this.btnPA.Parent = this;
            this._HARTMenu = new ucMenu();



            if (_task.Instrument.TestInfo != null)
            {
                // When the instrument already carries test info, its process settings take
                // precedence over the stored defaults. They include the explicit set-point list.
                TTransmitterProcessTestSettings settings = _task.Instrument.TestInfo.ProcessSetting as TTransmitterProcessTestSettings;

                _setPointsCount = settings.TestPointList.Count;
                _setPoints.Clear();
                _setPoints.AddRange(settings.TestPointList);
                _readingCount = settings.ReadingTimes;
                _readingIntervalSeconds = settings.ReadingIntervalSeconds;
                _repeat = settings.Repeats;
                _stroke = settings.ProcessMode;
                _dwellTimeSeconds = settings.DwellTimeSeconds;
                _loopCurrent = settings.LoopCurrent;
            }
            else
            {
                // Refreshes the category settings and picks up the static instance again before
                // reading its values.
                ValveOpeningRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = ValveOpeningRunInfoSettings.ValveGaugeRunInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                // Set points are generated from the instrument input range and the requested
                // count. The count is then taken from the resulting list, so the displayed count
                // always matches the list actually produced.
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                _loopCurrent = _RunInfo.LoopCurrent;
                _electricSourceLoopPower = false;
            }

            // These fixed values override both sources. Every run therefore uses one reading, a 2
            // s reading interval and supply type 2.
            _readingCount = 1;
            _readingIntervalSeconds = 2;  
            _HARTSupplyType = 2;  

            btnHART.Image = ImagesManager.BottomWhiteButton.Hart;
            btnPA.Image = ImagesManager.Channel.PA_Active;
            // In the HART case the bottom row is split into three 160-wide buttons across the
            // 480-wide screen. The HART button goes at x=160 and the next-step button at x=320.
            if (this._transmitterType == TransmitterType.HART && VALBERAHost.HARTEnable)
            {
                this.btnHART.Visible = true;
                this.btnPA.Visible = false;
                this._lcHARTSupplyType.Visible = true;
                this.btnPreStep.Size= new System.Drawing.Size(160, 60);
                this.btnNextStep.Size= new System.Drawing.Size(160, 60);
                this.btnHART.Size= new System.Drawing.Size(160, 60);
                this.btnHART.Location = new Point(160,740);
                this.btnNextStep.Location = new Point(320,740);
            }
            else
            {
                this.btnHART.Visible = false;
                this.btnPA.Visible = false;
                this._lcHARTSupplyType.Visible = false;
            }
            InitMenu();


            // The repeat options are "1","2","3" at indices 0..2, so the index is one less than
            // the count; for example, _repeat 3 selects index 2. The stroke enum value is used
            // directly as the option index, so its order must match the stroke option texts.
            this._liSetpoints.TailAdditionalText = this._setPointsCount.ToString();
            this._liSetpoints.TailText = this.ConvertToText(this._setPoints);
            this._lcRepeats.SelectedIndex = this._repeat - 1;
            this._lcStroke.SelectedIndex = (int)this._stroke;
            // Dwell time is shown with an "s" suffix; for example, 5 seconds appears as "5s".
            this._lbDwellTime.TailText = string.Format("{0}s", this._dwellTimeSeconds);
            this._lcHARTSupplyType. SelectedIndex = this._HARTSupplyType;
            EMHartChannel hart = ElectricityM.Entity.HARTChannel;
            // The chained assignment sets both the HART channel's wiring type and the channel
            // profile's loop-power type to mA42.
            EMChannelProfile.HARTLoopPowerType = hart.ConnectWiringType = HartConnectWiringType.mA42;
            // Only when the HART channel loads with this mA configuration are the DCI channel
            // loaded and the source switched to 4-20 mA simulation.
            if (hart.Load(false, new EMmAConfig(false)))
            {
                ChannelManager.Entity.LoadChannel(FunctionType.DCI, null);
                ((ElectricityS.ChannelDic[FunctionType.DCI]) as ESCurrentChannel).Mode = CurrentMode.Simulation42mA;
            }
            this.ResumeLayout(false);
        }
 
        /// <summary>
        /// The tab control runs from y=120 for 620 pixels, so it ends at 740, exactly where the
        /// bottom button row starts. The five rows are 75 high each and sit at y 0, 75, 150, 225
        /// and 300.
        /// </summary>
        protected override void InitializeTabControl()
        {
            this._tabControl = new ucFlipTabControl();
            this._tabControl.Location = new Point(0,120);

            this._tabControl.Size = new Size(480,620);
            this._tabControl.Parent = this;
            // 
            // _tpSettings
            // 
            this._tabPage = new ucFlipTabPage();
            this._tabControl.Controls.Add(this._tabPage);
            // 
            // liSetpoints
            // 
            this._liSetpoints = new ucListItem();
            this._liSetpoints.Location = new System.Drawing.Point(0, 0);
            this._liSetpoints.Size = new System.Drawing.Size(480, 75);
            this._liSetpoints.Parent = _tabPage;
            this._liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            // Tapping the set-points row is handled by liSetpoints_Tapped. The row's tail shows
            // the count and the converted list.
            this._liSetpoints.Tapped += new EventHandler(this.liSetpoints_Tapped);

            // 
            // lcRepeats
            //
            this._lcRepeats = new ucListComboItem();
            this._lcRepeats.Size = new Size(480,75);
            this._lcRepeats.Location = new Point(0,75);
            this._lcRepeats.Alignment = Alignment.Right;
            this._lcRepeats.HeadTextAlignment = Alignment.Left;
            this._lcRepeats.Parent = this._tabPage;
            this._lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            // The three options map to repeat counts 1 to 3. Both the constructor and the repeats
            // handler depend on index = count - 1.
            this._lcRepeats.OptionsTexts = new string[]
				{
					"1",
					"2",
					"3"
				};
            this._lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lcRepeats_OnOptionsSelectedChanged);
            // 
            // lcStroke
            //

            this._lcStroke = new ucListComboItem();
            this._lcStroke.Size = new Size(480,75);
            this._lcStroke.Alignment = Alignment.Right;
            this._lcStroke.HeadTextAlignment = Alignment.Left;
            this._lcStroke.Location = new Point(0,150);
            this._lcStroke.Parent = this._tabPage;
            this._lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            // Option order defines the stroke index: round trip at 0, one way at 1.
            this._lcStroke.OptionsTexts = new string[]
				{
					StringsManager.GetString("Stroke_RoundTrip"),
					StringsManager.GetString("Stroke_Oneway")
                };
            this._lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lcStroke_OnOptionsSelectedChanged);



            // 
            // lbDwellTime
            // 
            this._lbDwellTime = new ucListItem();
            this._lbDwellTime.Location = new Point(0,225);
            this._lbDwellTime.Size = new Size(480,75);
            this._lbDwellTime.Parent = this._tabPage;
            this._lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            this._lbDwellTime.Tapped += new EventHandler(this.lbDwellTime_Tapped);

            // 
            // lcHARTSupplyType
            // 
            this._lcHARTSupplyType = new ucListComboItem();
            this._lcHARTSupplyType.Size = new Size(480,75);
            this._lcHARTSupplyType.Location = new Point(0,300);
            this._lcHARTSupplyType.Alignment = Alignment.Right;
            this._lcHARTSupplyType.HeadTextAlignment = Alignment.Left;
            this._lcHARTSupplyType.Parent = this._tabPage;
            this._lcHARTSupplyType.LocalizableHeadTextKeyword = "HART_ConnectMode";
            this._lcHARTSupplyType.OptionsTexts = new string[]
				{
					StringsManager.GetString("HART_IPIR"),//0
					StringsManager.GetString("HART_EPER"),//1 
                    StringsManager.GetString("ValveOpeningGauge")
				};
            // Fixed at the valve-opening-gauge option and disabled, so the user cannot change the
            // supply type from this row.
            this._lcHARTSupplyType.SelectedIndex = 2;
            this._lcHARTSupplyType.Enabled = false;
            this._lcHARTSupplyType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this._lcHARTSupplyType_OnOptionsSelectedChanged);
        }
 

        /// <summary>
        /// Keeps _HARTSupplyType in step with the combo, so LoadHARTChannel and GetRunInfo see the
        /// same value the row shows.
        /// </summary>
        private void _lcHARTSupplyType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this._HARTSupplyType = this._lcHARTSupplyType.SelectedIndex;
        }

        /// <summary>
        /// Builds three 180x65 menu items stacked at y 0, 65 and 130, which together fill the
        /// 195-pixel height of the menu. Each item's click opens its matching HART view.
        /// </summary>
        private void InitMenu()
        {
            int width = 180;
            int height = 65;
            this._HARTMenu.Size = new System.Drawing.Size(220, 195);

            //搜索
            this.itemHartSerach = new ucMenuItem();
            this.itemHartSerach.Size = new System.Drawing.Size(width, height);
            this.itemHartSerach.Location = new System.Drawing.Point(0, 0);

            this.itemHartSerach.Image = ImagesManager.Menu.Search;
            this.itemHartSerach.ActiveImage = ImagesManager.Menu.Search;
            this.itemHartSerach.IsDefaultColorKey = true;
            this.itemHartSerach.Text = StringsManager.GetString("HART_Polling");
            this.itemHartSerach.ClickedHandler += new EventHandler(this.HARTSearchClick);
            this.itemHartSerach.Parent = this._HARTMenu;

            //设置
            this.itemHartSetup = new ucMenuItem();
            this.itemHartSetup.Size = new System.Drawing.Size(width, height);
            this.itemHartSetup.Location = new System.Drawing.Point(0, height);

            this.itemHartSetup.Image = ImagesManager.Menu.Settings;
            this.itemHartSetup.ActiveImage = ImagesManager.Menu.Settings;
            this.itemHartSetup.IsDefaultColorKey = true;
            this.itemHartSetup.Text = StringsManager.GetString("HART_Setup");
            this.itemHartSetup.ClickedHandler += new EventHandler(this.HARTSetupClick);
            this.itemHartSetup.Parent = this._HARTMenu;

            //运行
            this.itemHartProcess = new ucMenuItem();
            this.itemHartProcess.Size = new System.Drawing.Size(width, height);
            this.itemHartProcess.Location = new System.Drawing.Point(0, height * 2);

            this.itemHartProcess.Image = ImagesManager.Menu.Process;
            this.itemHartProcess.IsDefaultColorKey = true;
            this.itemHartProcess.ActiveImage = ImagesManager.Menu.Process;
            this.itemHartProcess.Text = StringsManager.GetString("HART_Process");
            this.itemHartProcess.ClickedHandler += new EventHandler(this.HARTProcessClick);
            this.itemHartProcess.Parent = this._HARTMenu;
        }
        /// <summary>
        /// Requires ElectricityS to be online and its DCI channel to load; that channel becomes the
        /// input. The output then depends on the transmitter type. Analog units measure mA or V on
        /// ElectricityM, with loop power set from _loopCurrent. HART units use the HART current
        /// channel, which must load and then be configured through ConfigHART. Any other
        /// transmitter type, or HART while HART is disabled, returns false.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            //­­­ Load references. 找 到是否存在符合这台UUT的参考数据。 
            TransmitterType transmitterType = (UUT as ValveOpening).TransmitterType;

            // Default output reference. It is kept in the analog case when the output unit is
            // neither mA nor V.
            ElectricMChannel refOut=ElectricityM.Entity.CurrentChannel;
            bool result = true;

            if (!(ElectricityS.Entity.IsOnline))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoSuitableRef"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                result = false;
                return false;
            }
            else
            {
                if (!ElectricityS.Entity.LoadChannel(FunctionType.DCI))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return false;
                }
                // The input is assigned only after the DCI channel has loaded successfully.
                this._input = ElectricityS.ChannelDic[FunctionType.DCI];

                //Select the presure output meaturement channel.
                if (transmitterType == TransmitterType.Analog)
                {
                    if (UUT.OutputRange.Unit == ElectricUnit.mA) refOut = ElectricityM.ChannelDic[FunctionType.AMADC];
                    else if (UUT.OutputRange.Unit == ElectricUnit.V) refOut = ElectricityM.ChannelDic[FunctionType.VDC];
                    // Loop power is set before the measurement channel loads, so the channel
                    // starts with the chosen supply state.
                    ElectricityM.Entity.SetLoopPower(this._loopCurrent);
                    if (!ElectricityM.Entity.LoadChannel(((BaseChannel)refOut).FunctionType))
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        result = false;
                    }
                    this._output = refOut;
                }
                else if (transmitterType == TransmitterType.HART && VALBERAHost.HARTEnable)
                {
                    (ElectricityS.ChannelDic[FunctionType.DCI] as ESCurrentChannel).Mode = CurrentMode.Simulation42mA;

                    // HART current is the output reference. LoadHARTChannel loads it on
                    // ElectricityM and applies the supply-type configuration.
                    refOut = ElectricityM.ChannelDic[FunctionType.HARTCurrent];

                    if (!LoadHARTChannel())
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        result = false;
                    }
                    // ConfigHART runs only when the HART channel loaded, and both must succeed
                    // for the HART branch to succeed.
                    if (result && ConfigHART()) result = true;
                    else result =  false;

                    this._output = refOut;

                }
                else result = false;
                if (!result) return false;                
                else return true;
            }

        }
        /// <summary>
        /// Copies the current run fields into the shared settings object and persists them. The
        /// next form built without test info starts from these values. It always returns true.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.SetPointsCount = this._setPointsCount;
            _RunInfo.ReadingCount = this._readingCount;
            _RunInfo.Repeat = this._repeat;
            _RunInfo.Stroke = this._stroke;
            _RunInfo.DwellTimeSeconds = this._dwellTimeSeconds;
            _RunInfo.ReadingIntervalSeconds = this._readingIntervalSeconds;
            _RunInfo.HartSupplyType = this._HARTSupplyType;
            _RunInfo.LoopCurrent = this._loopCurrent;
            _RunInfo.Save();
            return true;
        }
        /// <summary>
        /// Replaces the instrument's test info with settings built from the current fields and
        /// writes the instrument back to the table. The constructor's test-info branch reads these
        /// same values on the next run.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {

            ValveOpening instrument = _task.Instrument as ValveOpening;
            TTestInfo teInfo = new Documenting.Base.TTestInfo(new TTransmitterProcessTestSettings(this._repeat, this._stroke, this._readingCount, this._dwellTimeSeconds, this._readingIntervalSeconds, this._setPoints, this._loopCurrent));
            instrument.TestInfo = teInfo;
            InstrumentTableManager.Update(instrument);

            return true;
        }
        /// <summary>
        /// Uses the input channel's range, so LoadRefChannels must have assigned _input before this
        /// runs. When some set points fall outside the control range, the user must confirm before
        /// they are skipped; any answer other than OK aborts.
        /// </summary>
        protected override bool GetRunInfo()
        {
            TValue inputLrv = this._input.Range.LRV; TValue inputUrv = this._input.Range.URV;

            TRunningPointList pointList = new TRunningPointList(
                this._setPoints,
                this._stroke, this._repeat,
                this._dwellTimeSeconds,
                this._readingCount,
                this._readingIntervalSeconds,
                inputLrv, inputUrv);
            if (pointList.IsSetPointAutoSkip())
            {
                DialogResult res = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (res != DialogResult.OK) return false;
            }
            // Analog units use the two-wire image. For HART units, supply type 0 selects the IPIR
            // wiring, and types 1 and 2 both select the EPER wiring.
            Image img = ImagesManager.Wiring.Task_Transmitter_TwoWires;
            if ((UUT as ValveOpening).TransmitterType == TransmitterType.HART)
            {
                if (this._HARTSupplyType == 0) img = ImagesManager.Wiring.Task_HART_IPIR;//0
                else if (this._HARTSupplyType == 1) img = ImagesManager.Wiring.Task_HART_EPER;//1
                else if (this._HARTSupplyType == 2) img = ImagesManager.Wiring.Task_HART_EPER;
            }
            // The running info bundles the wiring image, task, point list and both reference
            // channels. ShowTestForm passes it to the test form.
            _runInfo = new TRunningInfo(img, this._task, pointList, this._input, this._output);
            return true;
        }
        /// <summary>
        /// Shows the typical test form modally and disposes it once it closes. Any exception is
        /// logged and reported to the caller as Cancel.
        /// </summary>
        protected override DialogResult ShowTestForm()
        {
            try
            {
                VALBERA.App.Task.TestForm.TestsForm testsForm = new VALBERA.App.Task.TestForm.TypicalTestForm(_runInfo);
                DialogResult res = testsForm.ShowDialog();
                testsForm.Dispose();
                return res;
            }
            catch (System.Exception ex)
            {
                // The message and stack trace are logged under the pressure transmitter type as
                // the log source.
                LogHelper.WriteInfo(typeof(VALBERA.Documenting.Instruments.PressureTransmitter), "TEST----:" + ex.Message + ex.StackTrace);
                return DialogResult.Cancel;
            }
        }

        #region 。。。 HART相关
        /// <summary>
        /// Setup needs an online device's menu, so its item is enabled only while a HART device is
        /// connected. The menu pops up above the HART button.
        /// </summary>
        private void btnHART_Tapped(object sender, EventArgs e)
        {
            this.itemHartSetup.Enabled = HartService.Entity.IsHartConnected;
            this._HARTMenu.Show(this.btnHART, MenuPopupDirection.PopUp);
        }
        /// <summary>
        /// HART搜索
        /// </summary>
        private void HARTSearchClick(object sender, EventArgs e)
        {

            // The handler is subscribed before the channel is loaded and polling starts, so it
            // cannot miss the connect event. The finally block removes it again, whichever way the
            // method ends.
            try
            {
                HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(this.Entity_OnHartDeviceConnected);
                LoadHARTChannel();

                // Reading starts only when the user confirms the polling form; cancelling leaves
                // the search unstarted.
                if (PollingForm.ShowBox() == DialogResult.OK)
                {
                    HartService.Entity.StartToReadHart(false);

                    // The waiting box blocks on _hartConnectedEvent and returns once
                    // Entity_OnHartDeviceConnected signals the search's end, a device found or none;
                    // a device already connected is read again and signalled the same way.
                    IWaitingMessageBox.Show(StringsManager.GetString("HARTConnectting"), "HART", msgBox => { _hartConnectedEvent.WaitOne(); return DialogResult.OK; });
                }
            }
            catch (Exception ex)
            {
                // Errors during the search are only logged; the user sees no message.
                LogHelper.WriteDebug(typeof(ValveOpeningRunInfoForm), ex.StackTrace);
            }
            finally
            {
                // A new delegate for the same method and target compares equal to the one added,
                // so this removes the earlier subscription. Removing a handler that is not present
                // does nothing.
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(this.Entity_OnHartDeviceConnected);
            }
        }

        /// <summary>
        /// 根据HARTChannel 
        /// </summary>
        private bool LoadHARTChannel()
        {
            // The HART current channel is loaded on the module first. The HART channel is then
            // loaded with an mA configuration chosen by supply type: true for type 0, false for
            // types 1 and 2. A failed load beeps and returns false. Any other supply type skips
            // the load and returns true.
            ElectricityM.Entity.LoadChannel(FunctionType.HARTCurrent);
            EMHartChannel hart = ElectricityM.Entity.HARTChannel;
            switch (this._HARTSupplyType)
            {
                case 0:
                    if (!hart.Load(false, new EMmAConfig(true)))
                    {
                        VALBERA.Core.Sound.Error();
                        return false;
                    }
                    break;
                case 1:
                    if (!hart.Load(false, new EMmAConfig(false)))
                    {
                        VALBERA.Core.Sound.Error();
                        return false;
                    }
                    break;
                case 2:
                    if (!hart.Load(false, new EMmAConfig(false)))
                    {
                        VALBERA.Core.Sound.Error();
                        return false;
                    }
                    break;

            }
            return true;
        }


        /// <summary>
        /// 菜单-设置
        /// </summary>
        private void HARTSetupClick(object sender, EventArgs e)
        {
            // Opens the setup view from the online device's "SetupMenu" child menu. This needs a
            // connected device, which is why btnHART_Tapped enables the item only while one is
            // connected.
            VALBERA.UI.HART.ItemList.ShowSetupForm(HartMenu.FindChildMenu("SetupMenu", VALBERA.Module.ElectricM.Hart.HartService.Entity.HART.OnlineHartDDDevice.Menu));

        }

        //菜单-服务
        private void HARTServiceClick(object sender, EventArgs e)
        {
            // Passes the ServiceMenu child of the online device's menu, together with the module's
            // HART channel.
            VALBERA.UI.HART.ServiceForm.ShowServiceForm(HartMenu.FindChildMenu("ServiceMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu), ElectricityM.Entity.HARTChannel);
        }

        //菜单-运行
        private void HARTProcessClick(object sender, EventArgs e)
        {
            // Opens the process view from the device's "ProcessMenu" child menu, with both flags
            // false.
            VALBERA.UI.HART.ProcessForm.ShowProcessForm(HartMenu.FindChildMenu("ProcessMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu), false, false);
        }
        /// <summary>
        /// A search reports its end either way (a device found, or none); both release the waits.
        /// </summary>
        private void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            // The stored signal remains until one WaitOne consumes it, so a signal raised before
            // the wait starts is not lost.
            _hartConnectedEvent.Set();
        }
        /// <summary>
        /// 配置HART设备在压力校准时的工作状态
        /// </summary>
        private bool ConfigHART()
        {
	        
            try
            { 
            if (!HartService.Entity.IsHartConnected)
            {
                // The handler is subscribed only once the user agrees to connect. Both early
                // returns still pass through the finally block, which removes it.
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToConnectHART"), "HART", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(this.Entity_OnHartDeviceConnected);
                    //开启搜索
                    if (PollingForm.ShowBox() != DialogResult.OK)
                        return false;
                }
                else return false;
                HartService.Entity.StartToReadHart(false);

                // This wait also returns at the search's end, OK only when it found a device. The
                // event is an AutoResetEvent, so one stored signal releases exactly one wait.
                if (IWaitingMessageBox.Show(StringsManager.GetString("HARTConnectting"), "HART", msgBox => { _hartConnectedEvent.WaitOne(); return HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort; }
                    ) != DialogResult.OK) return false;

                // Unsubscribes as soon as the connection wait has finished. The finally block
                // repeats the removal, which does nothing when the handler is already gone.
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(this.Entity_OnHartDeviceConnected);

            }
            // Starts true, so a process type not listed in the switch counts as configured without
            // any call to the device.
            bool bConfiged  = true;
            switch (_HARTProcessType)
            {
                case HARTProcessType.VBus:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.VBUS, false);

                    break;
                case HARTProcessType.Current40:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.Current40, false);

                    break;
                case HARTProcessType.Current50:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.Current50, false);

                    break;
                case HARTProcessType.Current75:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.Current75, false);

                    break;

                case HARTProcessType.Polling:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.Polling, false);

                    break;
                case HARTProcessType.PrimaryValue:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.Primary, false);

                    break;
                case HARTProcessType.HART_DA_DOUT:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.DA_DOUT, false);

                    break;
                case HARTProcessType.DAM_4_20mA:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.DAM_4_20mA, false);

                    break;
                case HARTProcessType.DAA_4_20mA:
                    bConfiged = HartService.Entity.SetProccessItem(HartProcessItem.DAA_4_20mA, false);

                    break;
            }
            if (!bConfiged)
            {
                // The failure message names the process type using the localized string looked up
                // by the enum's description key.
                GlobalPopupManager.ShowMessagePopup(string.Format(StringsManager.GetString("HART_Error_setting_Fail"), StringsManager.GetString(EnumDescription.GetEnumDescription(this._HARTProcessType))), "HART", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return bConfiged;
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(ValveOpeningRunInfoForm), ex.StackTrace);
                return false;
            }
            finally
            {
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(this.Entity_OnHartDeviceConnected);
            }
        }
        /// <summary>
        /// Maps each HARTProcessType to the HartProcessItem of the same meaning, one to one. Any
        /// unmatched value falls back to VBUS.
        /// </summary>
        private HartProcessItem GetHartProcessItem(HARTProcessType type)
        {
            HartProcessItem item = HartProcessItem.VBUS;
            switch (type)
            {
                case HARTProcessType.VBus:
                    item = HartProcessItem.VBUS;
                    break;
                case HARTProcessType.Current40:
                    item = HartProcessItem.Current40;
                    break;
                case HARTProcessType.Current50:
                    item = HartProcessItem.Current50;
                    break;
                case HARTProcessType.Current75:
                    item = HartProcessItem.Current75;
                    break;
                case HARTProcessType.Polling:
                    item = HartProcessItem.Polling;
                    break;
                case HARTProcessType.PrimaryValue:
                    item = HartProcessItem.Primary;
                    break;
                case HARTProcessType.HART_DA_DOUT:
                    item = HartProcessItem.DA_DOUT;
                    break;
                case HARTProcessType.DAM_4_20mA:
                    item = HartProcessItem.DAM_4_20mA;
                    break;
                case HARTProcessType.DAA_4_20mA:
                    item = HartProcessItem.DAA_4_20mA;
                    break;
            }
            return item;
        }
        /// <summary>
        /// Inverse of GetHartProcessItem: PrimaryValue and Primary pair up, and every other value
        /// keeps its name. Any unmatched item falls back to VBus.
        /// </summary>
        private HARTProcessType GetHartProcessType(HartProcessItem hartProcessItem)
        {
            HARTProcessType type = HARTProcessType.VBus;
            switch (hartProcessItem)
            {
                case HartProcessItem.VBUS:
                    type = HARTProcessType.VBus;
                    break;
                case HartProcessItem.Current40:
                    type = HARTProcessType.Current40;
                    break;
                case HartProcessItem.Current50:
                    type = HARTProcessType.Current50;
                    break;
                case HartProcessItem.Current75:
                    type = HARTProcessType.Current75;
                    break;
                case HartProcessItem.Polling:
                    type = HARTProcessType.Polling;
                    break;
                case HartProcessItem.Primary:
                    type = HARTProcessType.PrimaryValue;
                    break;
                case HartProcessItem.DA_DOUT:
                    type = HARTProcessType.HART_DA_DOUT;
                    break;
                case HartProcessItem.DAM_4_20mA:
                    type = HARTProcessType.DAM_4_20mA;
                    break;
                case HartProcessItem.DAA_4_20mA:
                    type = HARTProcessType.DAA_4_20mA;
                    break;
            }
            return type;
        }
        #endregion


    }
}
