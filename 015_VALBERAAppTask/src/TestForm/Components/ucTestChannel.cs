/*
 * Shows one test channel on a 480 by 150 panel. The constructor hides every child control.
 * Assigning TestCH then lays out and reveals only the labels that suit the channel's concrete
 * type, subscribes to its events and replays its current state so the panel fills at once. Later
 * channel events reach the TestCH_ handlers, which run their updates through UIHelper.UIThread and
 * pick the target label by channel type and by whether a scale is enabled. setScaleConfig stores a
 * scale and transfer function those handlers use to show a converted value with the raw reading
 * beneath it, and OnPaint draws the rounded, optionally darkened background off-screen.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Module.Common;
using VALBERA.App.Task.TestForm.Channels;
using VALBERA.Module.Functions;
using VALBERA.Core;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Module.Base;
using SelreFen.Conversion;
using SelreFen.OS;
using VALBERA.Documenting.Common;
using SelreFen.Application.Core;
using VALBERA.Windows.Drawing;

namespace VALBERA.App.Task.TestForm.Components
{
    /// <summary>
    /// The layout is driven almost entirely by the TestCH setter, so the designer positions in
    /// InitializeComponent are mostly overwritten once a channel is assigned.
    /// </summary>
    public class ucTestChannel : ucUserControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Read from the theme once, when the control is built; the value label and input boxes
        /// reuse it so they blend with the panel.
        /// </summary>
        private Color defaultBackColor = ThemesManager.Theme.WorkspaceBackClr;
        /// <summary>
        /// Chooses between the range text with or without its unit; both the ChannelRangeWithUnit
        /// and Range setters consult it when writing lblRange.
        /// </summary>
        private bool channelRangeWithUnit = false;

        public EventHandler TextBoxTapped
        {
            set
            {
                // Removing before adding means that setting the property again with the same
                // delegate leaves it attached once rather than twice; a different delegate set
                // earlier stays attached.
                _textBoxTapped = value;
                textInputBox.Tapped -= _textBoxTapped;
                textInputBox.Tapped += _textBoxTapped;
            }
            get { return _textBoxTapped; }
        }

        public bool ChannelRangeWithUnit
        {
            set 
            {
                channelRangeWithUnit = value;

                // Before any Range is assigned there is nothing to redraw, so only the flag is
                // stored and the Range setter applies it later.
                if (Range != null)
                { 
                    if (value)
                    {
                        lblRange.Text = _range.RangeText;
                    }
                    else
                    {
                        lblRange.Text = _range.RangeTextWithoutUnit;
                    }
                }
            }
            get { return channelRangeWithUnit; }
        }
        
        ucLabel lblRange;
        ucLabel lblUnit;
        ucNumericLabel lblValue;
        ucLabel lblTappedInfo;
        ucLabel lblSwitchStatus;
        ucLabel textInputBox;
        private EventHandler _textBoxTapped = null;
        private ScaleConfig scaleConfig = null;
        private EventHandler _textTempBoxTapped = null;
        ucLabel lblRangeImage;
        ucLabel txtTempCoeffiBox;
        ucLabel lblTempUnit;
        ucLabel lblChannelType;
        ucLabel lblScale;
        private TStandardXferFunction TxferFunc;
        /// <summary>
        /// Number of decimals used when the PV handler formats numeric values itself; channels
        /// whose text is shown as pvText are not affected.
        /// </summary>
        private int decimals = 4;
        /// <summary>
        /// Set either by callers or by setScaleConfig, which builds it from the scale's output
        /// settings.
        /// </summary>
        private TRange _range = null;
        private TestChannel _testCH = null;

        private bool isInputChannel = false;
        private bool isShowTransmitterValue = false;

        private ucTransmitterBar tmTransmitterValue;

        public EventHandler TextTempBoxTapped
        {
            set
            {
                // Same remove-then-add pattern as TextBoxTapped, applied to the temperature
                // coefficient box.
                _textTempBoxTapped = value;
                txtTempCoeffiBox.Tapped -= _textTempBoxTapped;
                txtTempCoeffiBox.Tapped += _textTempBoxTapped;
            }
            get { return _textTempBoxTapped; }
        }

        public TRange Range
        {
            set
            {
                // Writes lblRange according to channelRangeWithUnit and always refreshes lblUnit,
                // so changing the scale output unit also changes the unit shown.
                _range = value;
                if (channelRangeWithUnit)
                {
                    lblRange.Text = _range.RangeText;
                }
                else
                {
                    lblRange.Text = _range.RangeTextWithoutUnit;
                }
                lblUnit.Text = _range.UnitName;
            }
            get { return _range; }
        }

        public int Decimals
        {
            set { decimals = value; }
            get { return decimals; }
        }

        /// <summary>
        /// Assigning a channel configures the whole panel for that channel type; the getter just
        /// returns the stored channel.
        /// </summary>
        public TestChannel TestCH
        {
            get { return _testCH; }
            set
            {

                // A null assignment is ignored, so the previous channel and its layout stay in
                // place.
                if (value != null)
                {
                    // UnRegisterEvents is called on the channel being replaced before the new one
                    // is stored and subscribed.
                    if (_testCH != null)
                        _testCH.UnRegisterEvents();

                    _testCH = value;

                    // Common layout for every channel type: icon at top left, range text beside
                    // it, unit on the right and the large value in the middle.
                    lblRangeImage.Visible = true;
                    lblRangeImage.Size = new Size(50, 50);
                    lblRangeImage.Location = new System.Drawing.Point(5, 5);


                    lblRange.Visible = true;
                    lblRange.Size = new Size(250, 24);
                    lblRange.Location = new System.Drawing.Point(55, 18);
                    lblRange.Font = new Font("Arial", 14F, FontStyle.Regular);

                    lblUnit.Visible = true;
                    lblUnit.Size = new Size(150, 24);
                    lblUnit.Location = new System.Drawing.Point(250, 32);
                    lblUnit.Font = new Font("Arial", 14F, FontStyle.Regular);


                    lblValue.Visible = true;
                    lblValue.Size = new Size(300, 50);
                    lblValue.BackColor = defaultBackColor;
                    lblValue.Font = new Font("Arial", 36F, FontStyle.Bold);
                    lblValue.Location = new System.Drawing.Point(100, 70);

                    // The channel's icon is shown next to the range text.
                    lblRangeImage.Image = _testCH.ActiveImage; ;

                    // Subscribed for every channel type here, before the type-specific branches
                    // below run.
                    _testCH.OnPVTextChanged += new TestChannel.OnPVTextChangeHandler(TestCH_OnPVTextChanged);
                    _testCH.OnStableChanged += new TestChannel.OnStableChangeHandler(TestCH_OnStableChanged);
                    _testCH.OnPVOverRanged += new TestChannel.OnPVOverRangeHandler(TestCH_OnPVOverRanged);

                    // Measuring channels (pressure, electric, fieldbus, temperature) show their
                    // reading in lblValue, so the editable boxes, tapped info and switch status
                    // are hidden.
                    if (_testCH is PressureTestChannel)
                    {
                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = this.textInputBox.Visible = this.lblTappedInfo.Visible = this.lblSwitchStatus.Visible = false;
                        // Replays the current state through the handlers so the value colour is
                        // right before any event fires. Both calls set lblValue.ForeColor, so the
                        // stable call runs last and decides: over-range true with stable false
                        // ends in the highlight colour, not the alarm colour.
                        TestCH_OnPVOverRanged(_testCH, (_testCH as PressureTestChannel).IsOverRange);
                        TestCH_OnStableChanged(_testCH, (_testCH as PressureTestChannel).IsStabled);
                    }
                    else if (_testCH is ElectricTestChannel)
                    {
                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = this.textInputBox.Visible = this.lblTappedInfo.Visible = this.lblSwitchStatus.Visible = false;
                        TestCH_OnPVOverRanged(_testCH, (_testCH as ElectricTestChannel).IsOverRange);
                        TestCH_OnStableChanged(_testCH, (_testCH as ElectricTestChannel).IsStabled);
                    }
                    else if (_testCH is FieldbusTestChannel)
                    {
                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = this.textInputBox.Visible = this.lblTappedInfo.Visible = this.lblSwitchStatus.Visible = false;
                        TestCH_OnPVOverRanged(_testCH, (_testCH as FieldbusTestChannel).IsOverRange);
                        TestCH_OnStableChanged(_testCH, (_testCH as FieldbusTestChannel).IsStabled);
                    }
                    else if (_testCH is VALBERA.App.Task.TestForm.Channels.IndicationTestChannel)
                    {
                        this.lblSwitchStatus.Visible = lblValue.Visible = false;

                        lblRangeImage.Visible = true;
                        lblRangeImage.Size = new Size(50, 50);
                        lblRangeImage.Location = new System.Drawing.Point(5, 5);


                        lblRange.Visible = true;
                        lblRange.Size = new Size(250, 24);
                        lblRange.Location = new System.Drawing.Point(55, 18);
                        lblRange.Font = new Font("Arial", 14F, FontStyle.Regular);
                        // With temperature compensation enabled, the temperature box and its °C
                        // label go at the upper left, and the unit label moves down to sit beside
                        // the main input box at 240,85.
                        if ((_testCH as IndicationTestChannel).TemCoeffiEnable)
                        {
                            lblTempUnit.Visible = true;
                            lblTempUnit.Size = new Size(120, 24);
                            lblTempUnit.Location = new System.Drawing.Point(240, 40);
                            lblTempUnit.Font = new Font("Arial", 14F, FontStyle.Regular);

                            txtTempCoeffiBox.Visible = true;
                            txtTempCoeffiBox.Border = true;
                            txtTempCoeffiBox.DashBorder = true;
                            txtTempCoeffiBox.Size = new System.Drawing.Size(220, 40);
                            txtTempCoeffiBox.Location = new System.Drawing.Point(20, 40);
                            txtTempCoeffiBox.BackColor = defaultBackColor;
                            txtTempCoeffiBox.ForeColor = Color.FromArgb(0, 56, 225);
                            txtTempCoeffiBox.Font = new Font("Arial", 36F, FontStyle.Bold);

                            lblUnit.Visible = true;
                            lblUnit.Size = new Size(120, 24);
                            lblUnit.Location = new System.Drawing.Point(240, 85);
                            lblUnit.Font = new Font("Arial", 14F, FontStyle.Regular);

                            textInputBox.Visible = true;
                            textInputBox.Border = true;
                            textInputBox.DashBorder = true;
                            textInputBox.Size = new System.Drawing.Size(300, 50);
                            textInputBox.Location = new System.Drawing.Point(100, 70);
                            textInputBox.BackColor = defaultBackColor;
                            textInputBox.ForeColor = Color.FromArgb(0, 56, 225);
                            textInputBox.Font = new Font("Arial", 36F, FontStyle.Bold);

                            lblTempUnit.Text = "°C";
                            // Placeholder shown until SetTempCoeffiBoxText supplies a value.
                            this.txtTempCoeffiBox.Text = "------";
                        }
                        else
                        {
                            // Without temperature compensation, the unit returns to its common
                            // position and the tapped-info label is shown only when the channel
                            // has tapping enabled.
                            this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = false;

                            lblUnit.Visible = true;
                            lblUnit.Size = new Size(150, 24);
                            lblUnit.Location = new System.Drawing.Point(250, 32);
                            lblUnit.Font = new Font("Arial", 14F, FontStyle.Regular);

                            textInputBox.Visible = true;
                            textInputBox.Border = true;
                            textInputBox.DashBorder = true;
                            textInputBox.Size = new System.Drawing.Size(300, 50);
                            textInputBox.Location = new System.Drawing.Point(100, 70);
                            textInputBox.BackColor = defaultBackColor;
                            textInputBox.ForeColor = Color.FromArgb(0, 56, 225);
                            textInputBox.Font = new Font("Arial", 36F, FontStyle.Bold);

                            if ((_testCH as IndicationTestChannel).TappedEnable)
                            {
                                lblTappedInfo.Visible = true;
                                lblTappedInfo.Size = new System.Drawing.Size(150, 24);
                                lblTappedInfo.Font = new Font("Arial", 14F, FontStyle.Regular);
                                lblTappedInfo.Location = new System.Drawing.Point(40, 40);
                                // Starts with the localized not-tapped text; SetTappedInfoText
                                // replaces it later.
                                lblTappedInfo.Text = StringsManager.GetString("Task_NotTapped");
                            }
                            else
                                lblTappedInfo.Visible = false;

                        }
                        lblRangeImage.Image = _testCH.ActiveImage; ;
                        // Indication-style channels take their range text from the channel itself,
                        // without the unit, rather than from the Range property.
                        this.lblRange.Text = _testCH.RangeTextWithoutUnit;
                        // In unit readout format the channel's unit text is shown; any other
                        // format shows the localized scale caption instead.
                        lblUnit.Text = (_testCH as IndicationTestChannel).ReadoutFormat == ReadoutFormatType.Unit ? _testCH.UnitText : StringsManager.GetString("ReadoutFormat_Scale");
                        _testCH.OnPVTextChanged += new TestChannel.OnPVTextChangeHandler(TestCH_OnPVTextChanged);
                        // Seeds the input box from the channel's current PV so it does not keep
                        // the constructor's "0" until the first change event.
                        TestCH_OnPVTextChanged(_testCH, (_testCH as IndicationTestChannel).PVText, (_testCH as IndicationTestChannel).PV);
                    }
                    else if (_testCH is TemperatureTestChannel)
                    {
                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = this.textInputBox.Visible = this.lblTappedInfo.Visible = this.lblSwitchStatus.Visible = false;
                        TestCH_OnPVOverRanged(_testCH, (_testCH as TemperatureTestChannel).IsOverRange);
                        TestCH_OnStableChanged(_testCH, (_testCH as TemperatureTestChannel).IsStabled);
                    }
                    else if (_testCH is TemperatureIndicatorTestChannel)
                    {
                        // Temperature and loop indicators follow the indication layout, with the
                        // input box in the value position but no tapped or temperature coefficient
                        // fields.
                        this.lblSwitchStatus.Visible = lblValue.Visible = lblTappedInfo.Visible = false;

                        lblRangeImage.Visible = true;
                        lblRangeImage.Size = new Size(50, 50);
                        lblRangeImage.Location = new System.Drawing.Point(5, 5);

                        lblRange.Visible = true;
                        lblRange.Size = new Size(250, 24);
                        lblRange.Location = new System.Drawing.Point(55, 18);
                        lblRange.Font = new Font("Arial", 14F, FontStyle.Regular);

                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = false;
                        lblUnit.Visible = true;
                        lblUnit.Size = new Size(150, 24)  ;
                        lblUnit.Location = new System.Drawing.Point(250, 32);
                        lblUnit.Font = new Font("Arial", 14F, FontStyle.Regular);

                        textInputBox.Visible = true;
                        textInputBox.Border = true;
                        textInputBox.DashBorder = true;
                        textInputBox.Size = new System.Drawing.Size(300, 50);
                        textInputBox.Location = new System.Drawing.Point(100, 70);
                        textInputBox.BackColor = defaultBackColor;
                        textInputBox.ForeColor = Color.FromArgb(0, 56, 225);
                        textInputBox.Font = new Font("Arial", 36F, FontStyle.Bold);

                        lblRangeImage.Image = _testCH.ActiveImage; ;
                        this.lblRange.Text = _testCH.RangeTextWithoutUnit;
                        lblUnit.Text = _testCH.UnitText;

                        // Seeds the input box from the current PV, as for indication channels.
                        TestCH_OnPVTextChanged(_testCH, (_testCH as TemperatureIndicatorTestChannel).PVText, (_testCH as TemperatureIndicatorTestChannel).PV);
                    }
                    else if (TestCH is LoopIndicatorTestChannel)
                    {
                        this.lblSwitchStatus.Visible = lblValue.Visible = lblTappedInfo.Visible = false;

                        lblRangeImage.Visible = true;
                        lblRangeImage.Size = new Size(50, 50);
                        lblRangeImage.Location = new System.Drawing.Point(5, 5);

                        lblRange.Visible = true;
                        lblRange.Size = new Size(250, 24);
                        lblRange.Location = new System.Drawing.Point(55, 18);
                        lblRange.Font = new Font("Arial", 14F, FontStyle.Regular);

                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = false;
                        lblUnit.Visible = true;
                        lblUnit.Size = new Size(150, 24);
                        lblUnit.Location = new System.Drawing.Point(250, 32);
                        lblUnit.Font = new Font("Arial", 14F, FontStyle.Regular);

                        textInputBox.Visible = true;
                        textInputBox.Border = true;
                        textInputBox.DashBorder = true;
                        textInputBox.Size = new System.Drawing.Size(300, 50);
                        textInputBox.Location = new System.Drawing.Point(100, 70);
                        textInputBox.BackColor = defaultBackColor;
                        textInputBox.ForeColor = Color.FromArgb(0, 56, 225);
                        textInputBox.Font = new Font("Arial", 36F, FontStyle.Bold);

                        lblRangeImage.Image = _testCH.ActiveImage; ;
                        this.lblRange.Text = _testCH.RangeTextWithoutUnit;
                        lblUnit.Text = _testCH.UnitText;

                        TestCH_OnPVTextChanged(_testCH, (_testCH as LoopIndicatorTestChannel).PVText, (_testCH as LoopIndicatorTestChannel).PV);
                    }
                    else if (_testCH is SwitchTestChannel)
                    {
                        // Switch channels show no numeric value or unit, only the open or closed
                        // status image in the middle of the panel.
                        this.lblTempUnit.Visible = this.txtTempCoeffiBox.Visible = this.textInputBox.Visible = this.lblTappedInfo.Visible = this.lblUnit.Visible = lblValue.Visible = false;

                        lblRangeImage.Visible = true;
                        lblRangeImage.Size = new Size(50, 50);
                        lblRangeImage.Location = new System.Drawing.Point(5, 5);

                        lblRange.Visible = true;
                        lblRange.Size = new Size(250, 24);
                        lblRange.Location = new System.Drawing.Point(55, 18);
                        lblRange.Font = new Font("Arial", 14F, FontStyle.Regular);

                        lblSwitchStatus.Visible = true;
                        lblSwitchStatus.Size = new Size(300, 70);
                        lblSwitchStatus.Location = new System.Drawing.Point(100, 70);

                        lblRangeImage.Image = _testCH.ActiveImage; ;
                        this.lblRange.Text = _testCH.RangeTextWithoutUnit;
                        // Switch status comes from its own event, added on top of the PV
                        // subscription made for every type.
                        _testCH.OnSwitchStatusChanged += new TestChannel.OnSwitchStatusChangeHandler(TestCH_OnSwitchStatusChanged);
                        // The initial status is read from the switch channel registered in
                        // ElectricityM.ChannelDic under FunctionType.Switch, not from the test
                        // channel.
                        EMSwitchChannel emCH = ElectricityM.ChannelDic[FunctionType.Switch] as EMSwitchChannel;
                        // The most recent action is the last list entry; an empty list passes a
                        // new SwitchAction so the handler still gets a value.
                        TestCH_OnSwitchStatusChanged(_testCH, emCH.CurrentStatus, emCH.ActionList.Count <= 0 ? new SwitchAction() : emCH.ActionList[emCH.ActionList.Count - 1]);

                    }
                }
            }
        }
        /// <summary>
        /// Showing the tag makes lblChannelType visible; true labels the panel REF, false labels it
        /// DUT.
        /// </summary>
        public bool IsInputChannel 
        {
            set
            {
                this.isInputChannel = value;
                this.lblChannelType.Visible = true;
                this.lblChannelType.Text = value ? "REF" : "DUT";
            }
            get { return isInputChannel; }
        }

        public bool IsShowTransmitterValue 
        {
            set 
            {
                this.isShowTransmitterValue = value;
                // The transmitter bar shares its strip at the bottom with lblScale.
                this.tmTransmitterValue.Visible = value;
            }
            get { return isShowTransmitterValue; }
        }

        #region initial
        public ucTestChannel()
        {
            // After initialization, every child is hidden and lblValue starts empty. The TestCH
            // setter, IsInputChannel, IsShowTransmitterValue and setScaleConfig each reveal only
            // what they need.
            InitializeComponent();
            BorderColor = ThemesManager.Theme.LabelBoderClr;
            
            this.BackColor = defaultBackColor;
            // The input box starts at "0" so an indication-style channel never shows an empty box.
            textInputBox.Text = "0"; ;
            foreach(object obj in this.Controls)
            {
                (obj as ucBaseControl).Visible = false;
            }
        }

        /// <summary>
        /// Standard designer disposal: the components container is disposed only when disposing and
        /// not null, then the base control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and adds all twelve children. The positions here are designer defaults, and the
        /// TestCH setter replaces most of them.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRange = new ucLabel();
            this.lblUnit = new ucLabel();
            this.lblValue = new ucNumericLabel();
            this.lblTappedInfo = new ucLabel();
            this.lblSwitchStatus = new ucLabel();
            this.textInputBox = new ucLabel();
            this.lblRangeImage = new ucLabel();
            this.txtTempCoeffiBox = new ucLabel();
            this.lblTempUnit = new ucLabel();
            this.lblChannelType = new ucLabel();
            this.tmTransmitterValue = new ucTransmitterBar();
            this.lblScale = new ucLabel();
            this.SuspendLayout();
            // 
            // lblRange
            // 
            this.lblRange.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblRange.DashBorder = false;
            this.lblRange.Location = new System.Drawing.Point(5, 5);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(150, 30);
            this.lblRange.TabIndex = 0;
            this.lblRange.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblUnit
            // 
            this.lblUnit.DashBorder = false;
            this.lblUnit.Location = new System.Drawing.Point(360, 40);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(100, 60);
            this.lblUnit.TabIndex = 0;
            this.lblUnit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblValue
            // 
            this.lblValue.DashBorder = false;
            this.lblValue.Location = new System.Drawing.Point(5, 40);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(350, 60);
            this.lblValue.TabIndex = 1;
            this.lblValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblTappedInfo
            // 
            this.lblTappedInfo.DashBorder = false;
            this.lblTappedInfo.Location = new System.Drawing.Point(217, 5);
            this.lblTappedInfo.Name = "lblTappedInfo";
            this.lblTappedInfo.Size = new System.Drawing.Size(100, 30);
            this.lblTappedInfo.TabIndex = 0;
            this.lblTappedInfo.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblSwitchStatus
            // 
            this.lblSwitchStatus.DashBorder = false;
            this.lblSwitchStatus.Location = new System.Drawing.Point(111, 97);
            this.lblSwitchStatus.Name = "lblSwitchStatus";
            this.lblSwitchStatus.Size = new System.Drawing.Size(100, 30);
            this.lblSwitchStatus.TabIndex = 0;
            this.lblSwitchStatus.IsDefaultColorKey = true;
            this.lblSwitchStatus.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // textInputBox
            // 
            this.textInputBox.Border = true;
            this.textInputBox.Location = new System.Drawing.Point(50, 40);
            this.textInputBox.Name = "textInputBox";
            this.textInputBox.Size = new System.Drawing.Size(350, 60);
            this.textInputBox.TabIndex = 2;
            this.textInputBox.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblRangeImage
            // 
            this.lblRangeImage.DashBorder = false;
            this.lblRangeImage.Location = new System.Drawing.Point(323, 5);
            this.lblRangeImage.Name = "lblRangeImage";
            this.lblRangeImage.Size = new System.Drawing.Size(32, 35);
            this.lblRangeImage.TabIndex = 0;
            this.lblRangeImage.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // txtTempCoeffiBox
            // 
            this.txtTempCoeffiBox.Border = true;
            this.txtTempCoeffiBox.Location = new System.Drawing.Point(217, 60);
            this.txtTempCoeffiBox.Name = "txtTempCoeffiBox";
            this.txtTempCoeffiBox.Size = new System.Drawing.Size(100, 30);
            this.txtTempCoeffiBox.TabIndex = 3;
            this.txtTempCoeffiBox.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblTempUnit
            // 
            this.lblTempUnit.DashBorder = false;
            this.lblTempUnit.Location = new System.Drawing.Point(323, 46);
            this.lblTempUnit.Name = "lblTempUnit";
            this.lblTempUnit.Size = new System.Drawing.Size(32, 30);
            this.lblTempUnit.TabIndex = 4;
            this.lblTempUnit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // lblChannelType
            // 
            this.lblChannelType.Alignment = VALBERA.Windows.Forms.Alignment.TopRight;
            this.lblChannelType.Location = new System.Drawing.Point(400, 0);
            this.lblChannelType.Name = "lblChannelType";
            this.lblChannelType.Size = new System.Drawing.Size(80, 30);
            this.lblChannelType.TabIndex = 0;
            this.lblChannelType.Visible = false;
            this.lblChannelType.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            // 
            // plTransmitterValue
            // 
            this.tmTransmitterValue.Name = "plTransmitterValue";
            this.tmTransmitterValue.Location = new System.Drawing.Point(0, 115);
            this.tmTransmitterValue.Size = new System.Drawing.Size(480, 30);
            this.tmTransmitterValue.TabIndex = 0;
            this.tmTransmitterValue.Visible = false;
            // 
            // lblScale
            // 
            this.lblScale.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblScale.DashBorder = false;
            this.lblScale.Location = new System.Drawing.Point(0, 115);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(480, 30);
            this.lblScale.TabIndex = 0;
            this.lblScale.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextAboveImage;
            this.lblScale.Visible = false;
            // 
            // ucTestChannel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.textInputBox);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblRangeImage);
            this.Controls.Add(this.lblTappedInfo);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblSwitchStatus);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.txtTempCoeffiBox);
            this.Controls.Add(this.lblTempUnit);
            this.Controls.Add(this.lblChannelType);
            this.Controls.Add(this.tmTransmitterValue);
            this.Controls.Add(this.lblScale);
            this.Name = "ucTestChannel";
            this.Size = new System.Drawing.Size(480, 150);
            this.ResumeLayout(false);

        }
        #endregion

        #region DrawBackground
        /// <summary>
        /// Draws to an off-screen bitmap and copies it to the screen in one DrawImage call. Every
        /// bitmap, graphics object and pen created here is disposed before returning.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap memBitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(memBitmap);
            g.Clear(this.BackColor);
            GraphicsHelper.DrawBackground(g, this);
            // Rounds the corners with a 16 by 16 radius, filled and outlined in the panel's own
            // back colour.
            SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, this.BackColor, this.BackColor, new Rectangle(0, 0, Width, Height), 16, 16);
            // The bottom border is drawn one pixel above the bottom edge so it stays inside the
            // client area.
            if (BottomBorder)
            {
                Pen borderPen = new Pen(BorderColor);
                g.DrawLine(borderPen, 0, Height - 1, Width, Height - 1);
                borderPen.Dispose();
            }
            if (Weakened)
            {
                // MakeDarker returns a new bitmap, so the undarkened one is disposed and memBitmap
                // now refers to the darker copy.
                Bitmap weakenBitmap = memBitmap;
                memBitmap = VALBERA.Windows.Drawing.ImageConverter.MakeDarker(weakenBitmap);
                weakenBitmap.Dispose();
            }
            e.Graphics.DrawImage(memBitmap, 0, 0);
            g.Dispose();
            memBitmap.Dispose();
        }
        #endregion

        #region TestCH response
        /// <summary>
        /// PV change handler, also called directly by the TestCH setter to seed the display. The
        /// first matching branch wins: indication channels always write to textInputBox, even when
        /// a scale is enabled, while other types reach the scale branch only after that check.
        /// </summary>
        private void TestCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            // The second delegate detaches this handler from the channel held now. A new delegate
            // with the same target and method compares equal, so -= removes the existing
            // subscription.
            UIHelper.UIThread(this.lblValue,
                 delegate()
                 {
                     if (testCh is IndicationTestChannel)
                     {
                         textInputBox.Text = TextConverter.Format((double)pv, this.decimals);
                     }
                     else if (this.scaleConfig != null && this.scaleConfig.ScaleEnable)
                     {
                         // Loop indicators show their main reading in textInputBox, other channels
                         // in lblValue.
                         if (testCh is LoopIndicatorTestChannel)
                         {
                             this.SetScaleValue(TextFormat.Format((double)pv, this.decimals), this.scaleConfig.InputUnitName);
                             textInputBox.Text = TextFormat.Format(this.TxferFunc.GetNominalOutput(pv.Value), this.decimals);
                         }
                         else
                         {
                             this.SetScaleValue(TextFormat.Format((double)pv, this.decimals), this.scaleConfig.InputUnitName);
                             this.lblValue.Text = TextFormat.Format(this.TxferFunc.GetNominalOutput(pv.Value), this.decimals);
                         }
                     }
                     else if (testCh is TemperatureIndicatorTestChannel)
                     {
                         textInputBox.Text = TextConverter.Format((double)pv, this.decimals);
                     }
                     else if (testCh is LoopIndicatorTestChannel)
                     {
                         textInputBox.Text = TextConverter.Format((double)pv, this.decimals);
                     }
                     else
                     {
                         // Measuring channels show the channel's own formatted text, so Decimals
                         // has no effect here.
                         this.lblValue.Text = pvText;
                     }

                     // Fills an empty unit label from the electric channel's PV unit the first
                     // time one is reported; once lblUnit has text, later PV units are ignored.
                     if (string.IsNullOrEmpty(this.lblUnit.Text) && testCh is ElectricTestChannel && !string.IsNullOrEmpty(testCh.PVUnitText))
                     {
                         this.lblUnit.Text = testCh.PVUnitText;
                         SelreFen.IO.Log.LogHelper.WriteDebug(this.GetType(), "hartPVUnit: " + testCh.PVUnitText);
                     }

                 },
                 delegate() { if (_testCH != null) _testCH.OnPVTextChanged -= new TestChannel.OnPVTextChangeHandler(TestCH_OnPVTextChanged); }
                 );
        }
        /// <summary>
        /// Colours the value black-box style: the theme's stable colour once the reading is stable,
        /// the highlight colour while it is still settling.
        /// </summary>
        private void TestCH_OnStableChanged(TestChannel testCh, bool stabled)
        {
            UIHelper.UIThread(this.lblValue,
                 delegate()
                 {
                     this.lblValue.ForeColor = stabled ? ThemesManager.Theme.StabledTextClr : ThemesManager.Theme.HighlightTextClr;
                 },
                 delegate() { if (_testCH != null) _testCH.OnStableChanged -= new TestChannel.OnStableChangeHandler(TestCH_OnStableChanged); }
                 );
        }
        /// <summary>
        /// Over-range turns the value the alarm colour and otherwise resets it to the highlight
        /// colour, which can overwrite a stable colour set just before.
        /// </summary>
        private void TestCH_OnPVOverRanged(TestChannel testCh, bool isOverRange)
        {
            UIHelper.UIThread(this.lblValue,
                 delegate()
                 {
                     this.lblValue.ForeColor = isOverRange ? ThemesManager.Theme.AlarmTextClr : ThemesManager.Theme.HighlightTextClr;
                 },
                 delegate() { if (_testCH != null) _testCH.OnPVOverRanged -= new TestChannel.OnPVOverRangeHandler(TestCH_OnPVOverRanged); }
                 );
        }
        /// <summary>
        /// Only the status decides the image, closed or open; the action argument is accepted but
        /// not used.
        /// </summary>
        private void TestCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, VALBERA.Module.Base.SwitchAction action)
        {
            UIHelper.UIThread(this.lblValue,
                 delegate()
                 {
                     this.lblSwitchStatus.Image = status == SwitchStatus.Closed ? ImagesManager.MainScreen.SwitchClosed_Middle : ImagesManager.MainScreen.SwitchOpen_Middle;
                 },
                 delegate() { if (_testCH != null) _testCH.OnSwitchStatusChanged -= new TestChannel.OnSwitchStatusChangeHandler(TestCH_OnSwitchStatusChanged); }
                 );
        }
        /// <summary>
        /// Used by the host to replace the initial not-tapped text once tapping state changes.
        /// </summary>
        public void SetTappedInfoText(string text)
        {
            this.lblTappedInfo.Text = text;
        }
        /// <summary>
        /// Replaces the "------" placeholder set when temperature compensation is enabled.
        /// </summary>
        public void SetTempCoeffiBoxText(string text)
        {
            this.txtTempCoeffiBox.Text = text;
        }
        #endregion

        #region Scale
        /// <summary>
        /// A null config is ignored and keeps any earlier scale. Call this before PV updates
        /// arrive, since the PV handler checks scaleConfig to decide whether to convert values.
        /// </summary>
        public void setScaleConfig(ScaleConfig scaleConfig)
        {
            if (scaleConfig != null)
            {
                this.scaleConfig = scaleConfig;
                this.TxferFunc = new VALBERA.Module.Functions.TStandardXferFunction(scaleConfig);
                // Assigning Range updates lblRange and lblUnit to the scale's output span and
                // unit. Unit ID 2000 takes the free-text OutputUnitName as a TextualUnit, and any
                // other ID is looked up through Units.GetUnitById.
                this.Range = new VALBERA.Module.Common.TRange("", scaleConfig.OutputDigits, scaleConfig.OutputDecimals, scaleConfig.OutputLrv, scaleConfig.OutputUrv, scaleConfig.OutputUnitID == 2000 ? new TextualUnit(scaleConfig.OutputUnitName) : Units.GetUnitById(scaleConfig.OutputUnitID), "");
                // lblScale, which shows the raw input value, is visible only while scaling is
                // enabled.
                this.lblScale.Visible = scaleConfig.ScaleEnable;
            }
        }

        /// <summary>
        /// Text goes straight to the transmitter bar, which is shown only when
        /// IsShowTransmitterValue is true.
        /// </summary>
        public void SetTransmitterValue(string valueText, string unitText)
        {
            this.tmTransmitterValue.SetTransmitterValue(valueText, unitText);
        }

        public void SetScaleValue(string valueText, string unitText)
        {
            // Value and unit are joined with one space, for example "12.5" and "mA" become "12.5
            // mA".
            this.lblScale.Text = valueText + " " + unitText;
        }
        #endregion
    }
}
