/*
 * Shows a setup screen where the user picks one of the two external pressure modules
 * (Entity.ExtPA, Entity.ExtPB), a pressure type, a unit and a test running time. The constructor
 * seeds the fields from the module passed in and from TestConfig. It then subscribes to both
 * modules' status events and runs the status handler once, so the module buttons and the panel
 * below them are laid out for whichever modules are online. Taps update _currentModule, _unit,
 * _pType or _testTimeSeconds and call refreshForm to redraw the texts. Closing the form detaches
 * the status handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using static VALBERA.Module.Pressure.ExternalModules;
using VALBERA.Module.Pressure;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using VALBERA.Core;
using System.Reflection;
using VALBERA.App.PSVTest.Properties;
using VALBERA.Module;

namespace VALBERA.App.PSVTest
{
    public partial class ConfigrationForm : ucForm
    {
        /// <summary>
        /// Test running time in seconds; it starts from TestConfig and is clamped to 60..3600 only
        /// when edited here.
        /// </summary>
        public int _testTimeSeconds;
        public PressureUnit _unit = PressureUnit.kPa;
        public PressureType _pType = PressureType.Absolute;
        public PressureModule _currentModule = null;
        /// <summary>
        /// Decimal places computed by SetDecimals from the selected module's digits and range.
        /// </summary>
        int _decimals = 0; 

        bool isQuited = false;

        public ConfigrationForm(PressureModule module)
        {
            this.InitializeComponent();
            // Paired with ResumeLayout at the end so the many property changes below are laid out
            // once.
            this.SuspendLayout();
            this._currentModule = module;
            // _currentModule must already be assigned so the radio buttons' Checked state matches
            // the given module.
            this.InitializeForm();
            this.titleBar.Title = StringsManager.GetString("Setup");
            this.titleBar.RightButton.Image = ImagesManager.General.Ok;
            this.titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            this.btnBack.Image = ImagesManager.General.Back;
            this.btnMenu.Image = ImagesManager.General.Ok;
            // Option index 0 is Gauge and 1 is Absolute; the SelectedIndex mapping and
            // liPType_OnOptionsSelectedChanged depend on this order.
            this.liPType.LocalizeableOptionsTextKeywords = new string[] { SelreFen.Application.Core.EnumDescription.GetEnumDescription(SelreFen.Application.Core.PressureType.Gauge), SelreFen.Application.Core.EnumDescription.GetEnumDescription(SelreFen.Application.Core.PressureType.Absolute) };
            this.liPType.OptionsTexts = new string[] { string.Empty, string.Empty };
            this._testTimeSeconds = TestConfig.TestTimeSeconds;
            this.liTestTime.TailText = VALBERA.Core.Helper.GetTimeStr(_testTimeSeconds);
            // With a null module the defaults kPa and Absolute stay in effect.
            if (_currentModule != null)
            {
                this._unit = _currentModule.PUnit;
                this._pType = _currentModule.PType;
                // Modules that cannot change pressure type hide the combo, so the type stays the
                // module's own.
                if (module.IsSupportPressureTypeChange)
                    this.liPType.SelectedIndex = this._pType == PressureType.Absolute ? 1 : 0;
                else
                    liPType.Visible = false;
            }
            this.liPType.SelectedIndex = this._pType == PressureType.Absolute ? 1 : 0;
            // Absolute units get an ".a" suffix, e.g. kPa is shown as "kPa.a"; refreshForm applies
            // the same rule.
            this.liPUnit.TailText = this._pType == PressureType.Absolute ? (_unit.Name + ".a") : _unit.Name;
 
            // Besides subscribing, this runs the status handler once, which may replace
            // _currentModule with an online module.
            RegisterEvent(true);
            base.Closing += new System.ComponentModel.CancelEventHandler(this.SettingForm_Closing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Removes the handler from both modules first, so repeated calls never attach it twice;
        /// with initial true it re-attaches it and forces one layout pass with a status of -1.
        /// </summary>
        void RegisterEvent(bool initial)
        {
            Entity.ExtPA.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
            Entity.ExtPB.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);

            if (initial)
            {
                Entity.ExtPA.OnModuleStatusChanged += new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
                Entity.ExtPB.OnModuleStatusChanged += new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
 
                ExtPA_OnModuleStatusChanged(null, (VALBERA.Module.Base.ModuleStatus)(-1));
            }
        }

        /// <summary>
        /// Shared by both modules' events; sender and status are not read, and the layout is
        /// rebuilt from the IsOnline flags alone.
        /// </summary>
        void ExtPA_OnModuleStatusChanged(VALBERA.Module.Base.IModule sender, VALBERA.Module.Base.ModuleStatus status)
        {
            UIHelper.UIThread(this, () =>
            {
                this.SuspendLayout();
                int extCount = 0;
                if (Entity.ExtPA.IsOnline)
                {
                    this.btnEXTA.Text = GetModuleRangeText(Entity.ExtPA);
                    this.btnEXTA.Visible = true;
                    this.btnEXTA.Location = new Point(5, 125);
                    extCount++;
                }
                else
                    this.btnEXTA.Visible = false;

                if (Entity.ExtPB.IsOnline)
                {
                    this.btnEXTB.Text = GetModuleRangeText(Entity.ExtPB);
                    this.btnEXTB.Visible = true;
                    // Online buttons stack from y 125 in 75-pixel steps: if only ExtPB is online
                    // it sits at 125, and with both online it sits at 200.
                    this.btnEXTB.Location = new Point(5, 125 + extCount * 75);
                    extCount++;
                }
                else
                    this.btnEXTB.Visible = false;

                // The panel moves below the visible buttons: y 120 with none, 200 with one, 275
                // with two. With none, no module is selected and OK is disabled.
                if (extCount == 0)
                {
                    this.panel.Location = new Point(0, 120);
                    _currentModule = null;
                    this.titleBar.RightButton.Enabled = false;
                }
                else if (extCount == 1)
                {
                    this.titleBar.RightButton.Enabled = true;
                    this.panel.Location = new Point(0, 200);
                    // A single online module becomes the selection automatically.
                    _currentModule = Entity.ExtPA.IsOnline ? Entity.ExtPA : (PressureModule)Entity.ExtPB;
                }
                else if (extCount == 2)
                {
                    this.titleBar.RightButton.Enabled = true;
                    this.panel.Location = new Point(0, 275);
                    // With both online, an existing checked choice is kept; otherwise ExtPA is
                    // chosen.
                    if (!this.btnEXTA.Checked && !this.btnEXTB.Checked)
                    {
                        _currentModule = Entity.ExtPA;
                    }
                }

                // Check states are derived again from _currentModule, so only the selected
                // module's button ends up checked, or none.
                this.btnEXTA.Checked = this._currentModule == Entity.ExtPA;
                this.btnEXTB.Checked = _currentModule == Entity.ExtPB;
                this.ResumeLayout();
            });
        }

        /// <summary>
        /// Tags each radio button with its module so btnPressureModule_Tapped can recover it from
        /// sender, and sets their images and initial checks.
        /// </summary>
        void InitializeForm()
        {
            this.btnEXTA.Tag = Entity.ExtPA;
            this.btnEXTB.Tag = Entity.ExtPB;
            this.btnEXTA.Checked = _currentModule == Entity.ExtPA;
            this.btnEXTB.Checked = _currentModule == Entity.ExtPB;
            this.btnEXTA.Image = Entity.ExtPA.Channel.Image;
            this.btnEXTB.Image = Entity.ExtPB.Channel.Image;
            this.btnEXTA.ActiveImage = Entity.ExtPA.Channel.ActiveImage;
            this.btnEXTB.ActiveImage = Entity.ExtPB.Channel.ActiveImage;
        }

        private void btnPressureModule_Tapped(object sender, EventArgs e)
        {
            // Both radio buttons share this handler; the Tag set in InitializeForm tells which
            // module was tapped.
            _currentModule = (PressureModule)((ucRadioButton)sender).Tag;
            refreshForm();
        }

        /// <summary>
        /// Recomputes decimals, refreshes the texts of online module buttons and rebuilds the unit
        /// text from _unit and _pType.
        /// </summary>
        private void refreshForm()
        {
            SetDecimals();
            if (Entity.ExtPA.IsOnline)
                this.btnEXTA.Text = GetModuleRangeText(Entity.ExtPA);
            if (Entity.ExtPB.IsOnline)
                this.btnEXTB.Text = GetModuleRangeText(Entity.ExtPB);

            StringBuilder sb = new StringBuilder(_unit.Name);
            this.liPUnit.TailText = sb.Append(_pType == PressureType.Absolute ? ".a" : "").ToString();
        }

        private string GetModuleRangeText(PressureModule pressureModule)
        {
            return pressureModule.ItemText;
        }

        void SetDecimals()
        {
            // Without a module, 3 digits and a zero range are assumed.
            int decimals = _currentModule == null ? 3 : _currentModule.Digits;
            double min = 0, max = 0;
            if (_currentModule != null) {
                GetModuleLrvUrv(_currentModule, out min, out max);
            }

            // The integer digits of the larger absolute range end are subtracted from the module's
            // digits and clamped at 0; e.g. Digits 5 with 3 integer digits leaves 2 decimals.
            int ints = TextConverter.Integerbits((long)Math.Max(Math.Abs(min), Math.Abs(max)));
            _decimals = decimals - ints;
            if (_decimals < 0) _decimals = 0;
        }

        /// <summary>
        /// Converts module's LRV and URV into _currentModule's unit. When the pressure types
        /// differ, it adds or subtracts a 100 kPa offset converted into that unit, then rounds to
        /// module.Decimals. E.g. an Absolute 0..200 kPa module against a Gauge kPa selection gives
        /// -100..100.
        /// </summary>
        void GetModuleLrvUrv(PressureModule module, out double lrv, out double urv)
        {
            double atmp = SelreFen.Application.Core.Unit.Convert(100, SelreFen.Application.Core.PressureUnit.kPa, _currentModule.PUnit);
            lrv = SelreFen.Application.Core.Unit.Convert(module.LRV, module.PUnit, _currentModule.PUnit);
            urv = SelreFen.Application.Core.Unit.Convert(module.URV, module.PUnit, _currentModule.PUnit);

            if (module.PType == PressureType.Absolute && _currentModule.PType != PressureType.Absolute)
            {
                lrv -= atmp;
                urv -= atmp;
            }
            
            if (module.PType == PressureType.Gauge && _currentModule.PType == PressureType.Absolute)
            {
                lrv += atmp;
                urv += atmp;
            }

            lrv = Math.Round(lrv, module.Decimals);
            urv = Math.Round(urv, module.Decimals);
        }

        void RightButton_Tapped(object sender, EventArgs e)
        {
            // Ignored without a selection; otherwise the status handler is detached before the
            // dialog result closes the form.
            if (_currentModule != null)
            {
                RegisterEvent(false);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void liTestTime_Tapped(object sender, EventArgs e)
        {
            TimeSpan ts = TimeSpan.FromSeconds(_testTimeSeconds);
            using (TimeSpanEditForm form = new TimeSpanEditForm(ts))
            {
                form.Title = StringsManager.GetString("RunningTime");
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The entered time is clamped to 60..3600 seconds, e.g. 30 s becomes 60 and
                    // two hours becomes 3600, then stored both locally and in TestConfig.
                    int sec = (int)form.TimeSpan.TotalSeconds;
                    if (sec < 60)
                        sec = 60;
                    if (sec > 3600)
                        sec = 3600;
                    _testTimeSeconds = sec;
                    this.liTestTime.TailText = VALBERA.Core.Helper.GetTimeStr(_testTimeSeconds);
                    TestConfig.TestTimeSeconds = sec;
                }
            }
        }

        private void liPUnit_Tapped(object sender, EventArgs e)
        {
            if (_currentModule != null)
            {
                // Offers the selected module's unit options; with no module selected an error
                // sound plays instead.
                using (SelectionsBoxForm form = new SelectionsBoxForm(_currentModule.UnitOptions, null))
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _unit = (PressureUnit)form.unit;
                        // This shows the bare unit name, but refreshForm right after rewrites it
                        // with ".a" when the type is Absolute.
                        this.liPUnit.TailText = form.unit.Name;
                        refreshForm();
                    }
                }
            }
            else
            {
                VALBERA.Core.Sound.Error();
            }
        }

        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 maps to Gauge and any other index to Absolute, matching the option order set
            // in the constructor.
            _pType = this.liPType.SelectedIndex == 0 ? PressureType.Gauge : PressureType.Absolute;
            refreshForm();
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Detaches the status handler when the form closes, so the modules' events stop calling
        /// into this form.
        /// </summary>
        private void SettingForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.isQuited = true;
            if (isQuited)
            {
                RegisterEvent(false);
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
