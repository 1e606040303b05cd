/*
 * Lets the user edit a pressure channel's measurement settings on a 480x800 touch form: resolution
 * digits, gauge or absolute type, reading rate, stability detection and tare. The constructor
 * builds a new PressureConfig from the one passed in and fills each row's text from it. LayoutForm
 * then moves the rows onto flip-tab pages, using one page or two depending on
 * IsSupportReadRateChange. Each row's tap or change handler opens a numeric or selection dialog
 * and writes the result into Config, so the caller reads the edited values from Config, not from
 * the object it passed. Pressurechannel must be assigned afterwards: it enables 7-digit resolution
 * for quartz sensors, and without it the tare unit row does nothing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.BaseChannels;

namespace VALBERA.UI.Base.SettingForms
{
    public class PressureSettingFrom : ucForm
    {
        public PressureSettingFrom(PressureConfig config)
        {
            InitializeComponent();
            // Layout stays suspended while rows are filled and re-parented; ResumeLayout at the
            // end applies all the moves at once.
            SuspendLayout();

            // Adds 9·10^i for i = 0..6, so Max ends as 9 + 90 + … + 9000000 = 9999999, the largest
            // 7-digit value. TareItem_Tapped uses it as the tare bound ±Max.
            for (int i = 0; i < 7; i++)
            {
                Max = Max + Convert.ToInt32(Math.Pow(10, i) * 9);
            }
            // The handlers edit this new object, not the caller's config. The sub-configs are
            // built by passing the caller's ones to their constructors.
            Config = new PressureConfig();
            Config.Digits = config.Digits;
            Config.PType = config.PType;
            Config.UnitID =  config.UnitID;
            Config.IsSupportReadRateChange = config.IsSupportReadRateChange;
            Config.PMReadingRate = config.PMReadingRate;
            Config.FilterConfig = new VALBERA.Module.Functions.FilterConfig(config.FilterConfig);
            Config.StableConfig = new VALBERA.Module.Functions.StableConfig(config.StableConfig);
            Config.DataStatisticsConfig.Enable = config.DataStatisticsConfig.Enable;
            
            
            Config.TareConfig = new VALBERA.Module.Functions.TareConfig(config.TareConfig);

            this.lbtnRate.HeadText = StringsManager.GetString("Reading_Rate");
            // The rate label uses the same "N times per second" format that lbtnRate_Tapped
            // rewrites after an edit.
            this.lbtnRate.TailText = string.Format("{0}{1}", config.PMReadingRate.ToString(), StringsManager.GetString("TimesPerSec"));
           
            //Pressure type
            switch (config.PType)
            {
                // Only Gauge and Absolute map to an index. Any other PType leaves the combo at its
                // designer default.
                case PressureType.Gauge:
                    PressureTypeItem.SelectedIndex = 0;
                    break;
                case PressureType.Absolute:
                    PressureTypeItem.SelectedIndex = 1;
                    break;
            }

            //Tare
            TareItem.Enabled = lbTareUnit.Enabled = TareEnableSwitch.SwitchOn = Config.TareConfig.Enable;
            ucTitleBar1.Title = StringsManager.GetString("Measure_Pressure");
            this.TareEnableSwitch.HeadText = StringsManager.GetString("Tare") + StringsManager.GetString("Settings_HeadCorrection_Enable");
            StabilityTimeItem.Enabled = StableToleranceItem.Enabled = StabilityEnableSwitch.SwitchOn = Config.StableConfig.Enable;
            StabilityTimeItem.TailText = string.Format("{0}s", Config.StableConfig.StableTimeSeconds.ToString());
            StableToleranceItem.TailText = string.Format("±{0}%F.S", VALBERA.Core.TextFormat.Format(Config.StableConfig.StableTolerance, 3));
            // The tare text gets Digits minus Integerbits(value) decimals. For example, Digits 5
            // with Integerbits 2 shows 3 decimals. Here the integer-part count is taken from the
            // caller's tare value, not from Config's.
            TareItem.TailText = VALBERA.Core.TextFormat.Format(Config.TareConfig.TareValue, Config.Digits - SelreFen.Conversion.TextConverter.Integerbits(config.TareConfig.TareValue));
            PressureUnit unit = Units.GetUnitById(Config.TareConfig.UnitID) as PressureUnit;
            lbTareUnit.TailText =string.Format("{0}",unit.Name);
            // Only 4, 5 and 6 are mapped here. A 7-digit config gets its index from the
            // Pressurechannel setter or from the derived differential form, both of which offer a
            // fourth option.
            switch (config.Digits)
            {
                case 4:
                    ResolutionItem.SelectedIndex = 0;
                    break;
                case 5:
                    ResolutionItem.SelectedIndex = 1;
                    break;
                case 6:
                    ResolutionItem.SelectedIndex = 2;
                    break;
            }
            // LayoutForm must run after InitializeComponent, because it re-parents the controls
            // that method creates. RefreshConstrlStyle must come after the Enabled flags above are
            // set.
            LayoutForm();
            RefreshConstrlStyle();
            ResumeLayout();
        }
        /// <summary>
        /// Runs the full one-argument constructor first, so the rows here are already placed by
        /// LayoutForm.
        /// </summary>
        public PressureSettingFrom(PressureConfig config, bool isDiff)
            : this(config)
        {
            // Hides the type row and moves each row into the slot of the row listed after it. The
            // assignments run in this order so that each location is read before it is
            // overwritten. With no rate row, positions go from Stability 150, Tolerance 225, Time
            // 300, TareEnable 375, Tare 450, Unit 525 to Stability 75, Tolerance 150, Time 225,
            // TareEnable 300, Tare 375, Unit 450.
            if (isDiff)
            {
                PressureTypeItem.Visible = false;
                lbTareUnit.Location = TareItem.Location;
                TareItem.Location = TareEnableSwitch.Location;
                TareEnableSwitch.Location = StabilityTimeItem.Location;
                StabilityTimeItem.Location = StableToleranceItem.Location;
                StableToleranceItem.Location = StabilityEnableSwitch.Location;
                StabilityEnableSwitch.Location = PressureTypeItem.Location;
            }
        }

        /// <summary>
        /// Created only once, in LayoutForm. Their being non-null is the guard against a second
        /// layout.
        /// </summary>
        private ucFlipTabControl fliptabControl = null;
        private ucFlipTabPage page = null;
        /// <summary>
        /// The form's pages are laid out once, by the constructor; a later call finds them made.
        /// </summary>
        public void LayoutForm()
        {
            if (fliptabControl != null)
                return;
            // The tab control sits at y = 120, below the title bar at y = 50. Rows keep their
            // designer positions, which are now measured from the page's top.
            fliptabControl = new ucFlipTabControl();
            fliptabControl.Size = new System.Drawing.Size(480,680);
            fliptabControl.Location = new System.Drawing.Point(0, 120);
            fliptabControl.Parent = this;
            page = new ucFlipTabPage();
            page.Location = new System.Drawing.Point(0, 120);
            page.Size = new System.Drawing.Size(480,680);
            page.Parent = fliptabControl;

            // Without rate control, the rate row at y = 150 is hidden. The rows after it move up
            // one 75-pixel slot to close the gap: 225 becomes 150, and so on. The tare unit is
            // fixed at 525, directly under TareItem's new 450, so all rows fit on one page.
            if (!this.Config.IsSupportReadRateChange)
            {
                lbtnRate.Visible = false;
                ResolutionItem.Parent = page;
                PressureTypeItem.Parent = page;
                StabilityEnableSwitch.Parent = page;
                StabilityTimeItem.Parent = page;
                StableToleranceItem.Parent = page;
                TareEnableSwitch.Parent = page;
                TareItem.Parent = page;
                lbTareUnit.Parent = page;
                lbTareUnit.Location = new System.Drawing.Point(0, 525);
                StabilityEnableSwitch.Top -= 75;
                StableToleranceItem.Top -= 75;
                StabilityTimeItem.Top -= 75;
                TareEnableSwitch.Top -= 75;
                TareItem.Top -= 75;
            }
            else
            {
                lbtnRate.Parent = page;
                ResolutionItem.Parent = page;
                PressureTypeItem.Parent = page;
                StabilityEnableSwitch.Parent = page;
                StabilityTimeItem.Parent = page;
                StableToleranceItem.Parent = page;
                TareEnableSwitch.Parent = page;
                TareItem.Parent = page;
                // With the rate row shown, the eight rows fill the first page. A second page is
                // created for the tare unit row, and from here on the page field refers to that
                // second page.
                page = new ucFlipTabPage();
                page.Location = new System.Drawing.Point(0, 120);
                page.Size = new System.Drawing.Size(480,680);
                page.Parent = fliptabControl;
                lbTareUnit.Parent = page;
            }
        }

        /// <summary>
        /// The range row this form offers, or -1: it has no multi-range choice, so the channel's
        /// range stays.
        /// </summary>
        public int GetMultiRangeIndex()
        {
            return -1;
        }

        /// <summary>
        /// Setting a channel swaps the resolution options and then re-selects Digits − 4. For
        /// example, Digits 6 gives index 2. A quartz sensor gets a fourth option, "7".
        /// </summary>
        public Module.BaseChannels.PressureChannel Pressurechannel 
        {
            get 
            { 
                return _pressurechannel; 
            }
            set
            {
                _pressurechannel = value;
                if (_pressurechannel != null)
                {
                    //4, 5, 6 degits resolution
                    if (_pressurechannel.IsQuartzSensor)
                    {
                        //7 degits resolution
                        ResolutionItem.OptionsTexts = new string[] { "4", "5", "6", "7" };  
                    }
                    else
                        ResolutionItem.OptionsTexts = new string[] { "4", "5", "6" };

                    ResolutionItem.SelectedIndex = Config.Digits - 4;
                }
            }
        }
        /// <summary>
        /// Sum computed in the constructor. It ends at 9999999.
        /// </summary>
        private int Max = 0;

        /// <summary>
        /// Left null until Pressurechannel is assigned. lbTareUnit_Tapped checks it before opening
        /// the unit list.
        /// </summary>
        protected PressureChannel _pressurechannel = null;

        private void PressureTypeItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 means Gauge. Any other index means Absolute, matching the option order set
            // in InitializeComponent.
            if (PressureTypeItem.SelectedIndex == 0)
            {
                Config.PType = PressureType.Gauge;
            }
            else
                Config.PType = PressureType.Absolute;
        }

        /// <summary>
        /// Greys out rows whose Enabled flag is false. The switch handlers call it after each
        /// toggle, because setting Enabled alone does not change the style.
        /// </summary>
        private void RefreshConstrlStyle()
        {
            TareItem.ItemStyle = TareItem.Enabled ? ListItemStyle.Default : ListItemStyle.Disable;
            lbTareUnit.ItemStyle = lbTareUnit.Enabled ? ListItemStyle.Default : ListItemStyle.Disable;
            StabilityTimeItem.ItemStyle = StabilityTimeItem.Enabled ? ListItemStyle.Default : ListItemStyle.Disable;
            StableToleranceItem.ItemStyle = StableToleranceItem.Enabled ? ListItemStyle.Default : ListItemStyle.Disable;
        }

        private void ResolutionItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The option index maps back to digits as index + 4. For example, index 3 gives 7
            // digits.
            Config.Digits = ResolutionItem.SelectedIndex + 4;
            // Rounds the stored tare to the new resolution by formatting it with Digits −
            // Integerbits decimals and parsing the text back. Unlike GetDicimals, this path does
            // not clamp the decimal count at zero. The label is rebuilt from the rounded value, so
            // both match.
            Config.TareConfig.TareValue = (float)Convert.ToDouble(VALBERA.Core.TextFormat.Format(Config.TareConfig.TareValue, Config.Digits - SelreFen.Conversion.TextConverter.Integerbits(Config.TareConfig.TareValue)));
            TareItem.TailText = VALBERA.Core.TextFormat.Format(Config.TareConfig.TareValue, Config.Digits - SelreFen.Conversion.TextConverter.Integerbits(Config.TareConfig.TareValue));
        }

        public PressureConfig Config;

        private void lbtnRate_Tapped(object sender, EventArgs e)
        {
            // The arguments are two bounds and a decimal count, as TareItem_Tapped uses them:
            // whole rates from 1 to 10.
            using (NewNumericBox numbox = new NewNumericBox(1, 10, 0))
            {
                numbox.Title = lbtnRate.Text;
                numbox.Style = VALBERA.Windows.Forms.TextStyle.Int;
                numbox.Value = Config.PMReadingRate;
                // Config and the label change only on OK. Cancelling leaves both untouched.
                if (numbox.ShowDialog() == DialogResult.OK)
                {
                    Config.PMReadingRate = (int)numbox.Value;
                    lbtnRate.TailText = string.Format("{0}{1}", Config.PMReadingRate.ToString(), StringsManager.GetString("TimesPerSec"));                
                }
            }
        }

        private void TareEnableSwitch_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The chained assignment reads the switch once and copies it into the config flag and
            // both tare rows' Enabled state.
            TareItem.Enabled = lbTareUnit.Enabled = Config.TareConfig.Enable = TareEnableSwitch.SwitchOn;
            RefreshConstrlStyle();
        }

        private void TareItem_Tapped(object sender, EventArgs e)
        {
            // With a tare of "0", or text that does not parse, the dialog allows 6 decimals.
            // Otherwise it allows as many decimals as the current resolution leaves after the
            // value's integer part.
            int value = 6;
            if (TareItem.TailText != "0")
            {
                double temp;
                if (SelreFen.Conversion.TextConverter.TryParse(TareItem.TailText, out temp))
                {
                    value = GetDicimals(temp);
                }
            }

            using (NewNumericBox numbox = new NewNumericBox(-Max, Max, value))
            {
                numbox.Title = StringsManager.GetString("Tare");
                numbox.Value = Config.TareConfig.TareValue;
                if (numbox.ShowDialog() == DialogResult.OK)
                {
                    // Formats the entered value, then stores the parsed text rather than the raw
                    // value. Config and the label therefore hold the same rounded number.
                    string text = VALBERA.Core.TextFormat.Format(numbox.Value, GetDicimals(numbox.Value), false);
                    Config.TareConfig.TareValue = double.Parse(text);
                    TareItem.TailText = text;
                }
            }
        }

        /// <summary>
        /// Decimal places left after the integer part within Digits, never negative. For example,
        /// Digits 4 with Integerbits 6 gives −2, which becomes 0.
        /// </summary>
        private int GetDicimals(double value)
        {
            int decimals = Config.Digits - SelreFen.Conversion.TextConverter.Integerbits(value);
            return decimals < 0 ? 0 : decimals;
        }

        private void StableToleranceItem_Tapped(object sender, EventArgs e)
        {
            // The tolerance is bounded to 0.003–1 with 3 decimals. It is shown as ±value percent
            // of full scale.
            using (NewNumericBox numbox = new NewNumericBox(0.003, 1,3))
            {
                numbox.Title = StringsManager.GetString("Stable_Tolerance");
                numbox.Value = Config.StableConfig.StableTolerance;
                if (numbox.ShowDialog() == DialogResult.OK)
                {
                    // Rounded to 3 places so the stored value matches the 3-decimal text in the
                    // label.
                    Config.StableConfig.StableTolerance =Math.Round(numbox.Value,3) ;
                    StableToleranceItem.TailText = string.Format("±{0}%F.S", VALBERA.Core.TextFormat.Format(Config.StableConfig.StableTolerance, 3, false));
                }
            }
        }

        private void StabilityTimeItem_Tapped(object sender, EventArgs e)
        {
            // The stability time is entered as a whole number of seconds from 1 to 60.
            using (NewNumericBox numbox = new NewNumericBox(1, 60, 0))
            {
                numbox.Style =VALBERA.Windows.Forms.TextStyle.Int;
                numbox.Value = Config.StableConfig.StableTimeSeconds;
                numbox.Title = StringsManager.GetString("Stable_TimeSeconds");
                if (numbox.ShowDialog() == DialogResult.OK)
                {
                    Config.StableConfig.StableTimeSeconds = (int)numbox.Value;
                    StabilityTimeItem.TailText = string.Format("{0}s", Config.StableConfig.StableTimeSeconds.ToString());
                }
            }
        }

        private void StabilityEnableSwitch_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Same pattern as the tare switch: one read of the switch drives the config flag and
            // the two stability rows, then the styles refresh.
            StabilityTimeItem.Enabled = StableToleranceItem.Enabled = Config.StableConfig.Enable = StabilityEnableSwitch.SwitchOn;
            RefreshConstrlStyle();
        }

        private void lbTareUnit_Tapped(object sender, EventArgs e)
        {
            if (_pressurechannel != null)
            {
                // Offers the channel's unit names. The chosen name is resolved through Units to
                // store its Id and to show the unit's own Name.
                using (SelectionsBoxForm forms = new SelectionsBoxForm(_pressurechannel.UnitOptions, null))
                {
                    if (forms.ShowDialog() == DialogResult.OK)
                    {
                        Config.TareConfig.UnitID = Units.GetUnitByName(forms.Selected).Id;
                        lbTareUnit.TailText = string.Format("{0}",Units.GetUnitByName(forms.Selected).Name);
                          
                    }
                }
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose
        #region Windows Form Design

        private System.ComponentModel.IContainer components = null;

        #region private void InitializeComponent()

        /// <summary>
        /// Places each row in a 75-pixel slot with its designer position: Resolution 0, Type 75,
        /// Rate 150, Stability 225, Tolerance 300, Time 375, TareEnable 450, Tare 525. LayoutForm
        /// and the differential constructor move them after this.
        /// </summary>
        private void InitializeComponent()
        {
            this.StableToleranceItem = new VALBERA.Windows.Forms.ucListItem();
            this.StabilityTimeItem = new VALBERA.Windows.Forms.ucListItem();
            this.StabilityEnableSwitch = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.ResolutionItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.PressureTypeItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.TareItem = new VALBERA.Windows.Forms.ucListItem();
            this.TareEnableSwitch = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.lbtnRate = new VALBERA.Windows.Forms.ucListItem();
            this.lbTareUnit = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // StableToleranceItem
            this.StableToleranceItem.HeadText = "Stable_Tolerance";
            this.StableToleranceItem.LocalizableHeadTextKeyword = "Stable_Tolerance";
            this.StableToleranceItem.LocalizableTextKeyword = "Stable_Tolerance";
            this.StableToleranceItem.Location = new System.Drawing.Point(0, 300);
            this.StableToleranceItem.Name = "StableToleranceItem";
            this.StableToleranceItem.Size = new System.Drawing.Size(480, 75);
            this.StableToleranceItem.TabIndex = 4;
            this.StableToleranceItem.Text = "Stable_Tolerance";
            this.StableToleranceItem.Tapped += new System.EventHandler(this.StableToleranceItem_Tapped);
            // StabilityTimeItem
            this.StabilityTimeItem.HeadText = "Stable_TimeSeconds";
            this.StabilityTimeItem.LocalizableHeadTextKeyword = "Stable_TimeSeconds";
            this.StabilityTimeItem.LocalizableTextKeyword = "Stable_TimeSeconds";
            this.StabilityTimeItem.Location = new System.Drawing.Point(0, 375);
            this.StabilityTimeItem.Name = "StabilityTimeItem";
            this.StabilityTimeItem.Size = new System.Drawing.Size(480, 75);
            this.StabilityTimeItem.TabIndex = 5;
            this.StabilityTimeItem.Text = "Stable_TimeSeconds";
            this.StabilityTimeItem.Tapped += new System.EventHandler(this.StabilityTimeItem_Tapped);
            // StabilityEnableSwitch
            this.StabilityEnableSwitch.BottomBorder = false;
            this.StabilityEnableSwitch.HeadText = "Stable_Enable";
            this.StabilityEnableSwitch.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.middleleft;
            this.StabilityEnableSwitch.IsShowColon = false;
            this.StabilityEnableSwitch.LocalizableHeadTextKeyword = "Stable_Enable";
            this.StabilityEnableSwitch.Location = new System.Drawing.Point(0, 225);
            this.StabilityEnableSwitch.Name = "StabilityEnableSwitch";
            this.StabilityEnableSwitch.OptionsPaddingLeft = 240;
            this.StabilityEnableSwitch.Size = new System.Drawing.Size(480, 75);
            this.StabilityEnableSwitch.SwitchOn = false;
            this.StabilityEnableSwitch.TabIndex = 3;
            this.StabilityEnableSwitch.TopBorder = false;
            this.StabilityEnableSwitch.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.StabilityEnableSwitch_OnOptionsSelectedChanged);
            // ResolutionItem
            this.ResolutionItem.Alignment = VALBERA.Windows.Forms.Alignment.middleright;
            this.ResolutionItem.HeadText = "Resolution";
            this.ResolutionItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.middleleft;
            this.ResolutionItem.HeadTextWidth = 240;
            this.ResolutionItem.TailTextColor = System.Drawing.Color.White;
            this.ResolutionItem.LocalizableHeadTextKeyword = "Resolution";
            this.ResolutionItem.LocalizeableOptionsTextKeywords = null;
            this.ResolutionItem.Location = new System.Drawing.Point(0, 0);
            this.ResolutionItem.Name = "ResolutionItem";
            this.ResolutionItem.OptionsTexts = new string[] {
        "4",
        "5",
        "6"};
            this.ResolutionItem.Size = new System.Drawing.Size(480, 75);
            this.ResolutionItem.TabIndex = 1;
            this.ResolutionItem.TailImageVisible = true;
            this.ResolutionItem.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.ResolutionItem_OnOptionsSelectedChanged);
            // PressureTypeItem
            this.PressureTypeItem.Alignment = VALBERA.Windows.Forms.Alignment.middleright;
            this.PressureTypeItem.HeadText = "Model_PressureType";
            this.PressureTypeItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.middleleft;
            this.PressureTypeItem.HeadTextWidth = 240;
            this.PressureTypeItem.TailTextColor = System.Drawing.Color.White;
            this.PressureTypeItem.LocalizableHeadTextKeyword = "Model_PressureType";
            this.PressureTypeItem.LocalizeableOptionsTextKeywords = new string[] {
        "Msg_PressureType_Gauge",
        "Msg_PressureType_Absolute"};
            this.PressureTypeItem.Location = new System.Drawing.Point(0, 75);
            this.PressureTypeItem.Name = "PressureTypeItem";
            this.PressureTypeItem.OptionsTexts = new string[] {
        "Msg_PressureType_Gauge",
        "Msg_PressureType_Absolute"};
            this.PressureTypeItem.Size = new System.Drawing.Size(480, 75);
            this.PressureTypeItem.TabIndex = 2;
            this.PressureTypeItem.TailImageVisible = true;
            this.PressureTypeItem.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.PressureTypeItem_OnOptionsSelectedChanged);
            // TareItem
            this.TareItem.HeadText = "Tare";
            this.TareItem.LocalizableHeadTextKeyword = "Tare";
            this.TareItem.LocalizableTextKeyword = "Tare";
            this.TareItem.Location = new System.Drawing.Point(0, 525);
            this.TareItem.Name = "TareItem";
            this.TareItem.Size = new System.Drawing.Size(480, 75);
            this.TareItem.TabIndex = 9;
            this.TareItem.Text = "Tare";
            this.TareItem.Tapped += new System.EventHandler(this.TareItem_Tapped);
            // TareEnableSwitch
            this.TareEnableSwitch.Alignment = VALBERA.Windows.Forms.Alignment.middlecenter;
            this.TareEnableSwitch.BottomBorder = false;
            this.TareEnableSwitch.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.middleleft;
            this.TareEnableSwitch.IsShowColon = false;
            this.TareEnableSwitch.LocalizableHeadTextKeyword = "";
            this.TareEnableSwitch.Location = new System.Drawing.Point(0, 450);
            this.TareEnableSwitch.Name = "TareEnableSwitch";
            this.TareEnableSwitch.OptionsPaddingLeft = 240;
            this.TareEnableSwitch.Size = new System.Drawing.Size(480, 75);
            this.TareEnableSwitch.SwitchOn = false;
            this.TareEnableSwitch.TabIndex = 8;
            this.TareEnableSwitch.Text = "ucLabelSwitch1";
            this.TareEnableSwitch.TopBorder = false;
            this.TareEnableSwitch.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.TareEnableSwitch_OnOptionsSelectedChanged);
            // ucTitleBar1
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = VALBERA.UI.Components.TitleBarStyle.GreatTitle;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar1.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ucTitleBar1.TabIndex = 0;
            // lbtnRate
            this.lbtnRate.LocalizableHeadTextKeyword = "";
            this.lbtnRate.Location = new System.Drawing.Point(0, 150);
            this.lbtnRate.Name = "lbtnRate";
            this.lbtnRate.Size = new System.Drawing.Size(480, 75);
            this.lbtnRate.TabIndex = 10;
            this.lbtnRate.Tapped += new System.EventHandler(this.lbtnRate_Tapped);
            // lbTareUnit
            this.lbTareUnit.HeadText = "Tare_Pressure_Unit";
            this.lbTareUnit.LocalizableHeadTextKeyword = "Tare_Pressure_Unit";
            this.lbTareUnit.Location = new System.Drawing.Point(0, 0);
            this.lbTareUnit.Name = "lbTareUnit";
            this.lbTareUnit.Size = new System.Drawing.Size(480, 75);
            this.lbTareUnit.TabIndex = 11;
            this.lbTareUnit.Tapped += new System.EventHandler(this.lbTareUnit_Tapped);
            // PressureSettingFrom
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucTitleBar1);
            this.Controls.Add(this.ResolutionItem);
            this.Controls.Add(this.PressureTypeItem);
            this.Controls.Add(this.lbtnRate);
            this.Controls.Add(this.TareEnableSwitch);
            this.Controls.Add(this.TareItem);
            this.Controls.Add(this.StableToleranceItem);
            this.Controls.Add(this.StabilityTimeItem);
            this.Controls.Add(this.StabilityEnableSwitch);
            this.Controls.Add(this.lbTareUnit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PressureSettingFrom";
            this.Text = "PressureSetting";
            this.ResumeLayout(false);
        }
        #endregion

        private VALBERA.Windows.Forms.ucListComboItem PressureTypeItem;
        private VALBERA.Windows.Forms.ucListItem TareItem;
        private VALBERA.Windows.Forms.ucLabelSwitch TareEnableSwitch;
        /// <summary>
        /// Protected so the derived differential form can replace the options with 4–7 and select
        /// its own index.
        /// </summary>
        protected VALBERA.Windows.Forms.ucListComboItem ResolutionItem;
        private VALBERA.Windows.Forms.ucListItem StableToleranceItem;
        private VALBERA.Windows.Forms.ucListItem StabilityTimeItem;
        private VALBERA.Windows.Forms.ucLabelSwitch StabilityEnableSwitch;
        private VALBERA.UI.Components.ucTitleBar ucTitleBar1;
        private VALBERA.Windows.Forms.ucListItem lbtnRate;
        private VALBERA.Windows.Forms.ucListItem lbTareUnit;
        #endregion
    }
}
