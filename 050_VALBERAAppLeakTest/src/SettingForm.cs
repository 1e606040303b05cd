/*
 * Builds a settings dialog for the leak test in which the user picks one pressure channel
 * (external A, external B or differential) and sets pressure type, pressure unit, wait time, test
 * time and leak rate unit. The constructor builds a new LeakTestConfig from
 * LeakTest.Entity.TestConfig, which every handler then edits in place through Config. A
 * module-status handler lays out the channel buttons according to which modules are online and may
 * choose a module for the user. refreshForm updates the button texts and unit label after each
 * change. The OK button sets DialogResult.OK only once a module is chosen, and Closing detaches
 * the status handlers.
 */
using VALBERA.Core;
using Settings = VALBERA.Core.Settings;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using System;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

namespace VALBERA.App.LeakTest
{
    public partial class SettingForm : ucForm
    {
        /// <summary>
        /// Each read goes back to ExternalModules.Entity, so every use sees the channels it
        /// currently holds.
        /// </summary>
        private static ExternalModules ExternalEntity { get { return ExternalModules.Entity; } }

        private LeakTestConfig _config = null;

        public LeakTestConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        /// <summary>
        /// Written only by SetDecimals.
        /// </summary>
        private int _decimals = 0;
        /// <summary>
        /// The order of steps matters here. InitializeForm reads Config, so Config must exist
        /// first. The status handler may then replace PressureModule, PUnit and PType, and the
        /// pressure-type check further down may still force Gauge over that.
        /// </summary>
        public SettingForm()
        {
            InitializeComponent();

            this.SuspendLayout();

            lblPressureUnit.HeadText = StringsManager.GetString("Unit");
            lblWaitTime.HeadText = StringsManager.GetString("LeakTest_WaitTime");
            lblTestTime.HeadText = StringsManager.GetString("LeakTest_TestTime");

            titleBar.Title = StringsManager.GetString("LeakTest_Setting");
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);

            Config = new LeakTestConfig(LeakTest.Entity.TestConfig);
            InitializeForm();


            // Removing the handler before adding it keeps it from being attached twice, because
            // removing a handler that was never added does nothing.
            ExternalEntity.ExtPA.OnModuleStatusChanged -= Entity_OnPressureModuleOnlineStatusChanged;
            ExternalEntity.ExtPB.OnModuleStatusChanged -= Entity_OnPressureModuleOnlineStatusChanged;
            ExternalEntity.ExtDiff.OnModuleStatusChanged -= Entity_OnPressureModuleOnlineStatusChanged;

            ExternalEntity.ExtPA.OnModuleStatusChanged += Entity_OnPressureModuleOnlineStatusChanged;
            ExternalEntity.ExtPB.OnModuleStatusChanged += Entity_OnPressureModuleOnlineStatusChanged;
            ExternalEntity.ExtDiff.OnModuleStatusChanged += Entity_OnPressureModuleOnlineStatusChanged;
            // Runs the layout once by hand, with a null sender, so the buttons match the modules'
            // current online state before any event arrives.
            Entity_OnPressureModuleOnlineStatusChanged(null, ModuleStatus.NotInitlized);
            this.titleBar.RightButton.Enabled = Config.PressureModule != null;


            lcPressureType.LocalizableHeadTextKeyword = "Settings_PressureType";
            lcPressureType.LocalizeableOptionsTextKeywords = new string[] { SelreFen.Application.Core.EnumDescription.GetEnumDescription(PressureType.Gauge), SelreFen.Application.Core.EnumDescription.GetEnumDescription(PressureType.Absolute) };
            lcPressureType.OptionsTexts = new string[] { "", "" };
            // If either A or B cannot switch pressure type, the type selector is locked and the
            // configuration is forced to Gauge.
            if (!ExternalEntity.ExtPA.IsSupportPressureTypeChange || !ExternalEntity.ExtPB.IsSupportPressureTypeChange)//不支持，则置位
            {
                lcPressureType.Enabled = false;
                Config.PType = PressureType.Gauge;
            }
            // Gauge maps to option 0 and every other type maps to 1. The handler at 341 relies on
            // this order when it casts the index back.
            lcPressureType.SelectedIndex = (Config.PType == PressureType.Gauge) ? 0 : 1;

            lcLeakRateUnit.LocalizableHeadTextKeyword = "LeakTest_RateUnit";
            lcLeakRateUnit.LocalizeableOptionsTextKeywords = new string[] { "LeakTest_RateUnit_Sencond", "Leaktest_RateUnit_Minute" };
            lcLeakRateUnit.OptionsTexts = new string[] { "", "" };
            // The enum value is used directly as the option index, so option 0 must be the seconds
            // entry and option 1 the minutes entry.
            lcLeakRateUnit.SelectedIndex = (int)Config.LeakRateUnit;
            lcLeakRateUnit.OnOptionsSelectedChanged += lcLeakRateUnit_OnOptionsSelectedChanged;
            lblTestTime.TailText = Config.TestTime.Text;
            lblWaitTime.TailText = Config.WaitTime.Text;

            refreshForm();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Without a chosen module the tap does nothing and the dialog stays open.
        /// </summary>
        private void RightButton_Tapped(object sender, EventArgs e)
        {
            if (Config.PressureModule != null)
                this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Each button's Tag holds its channel, so the shared tap handler can tell which channel
        /// was picked. The check marks mirror Config.PressureModule.
        /// </summary>
        private void InitializeForm()
        {
            btnEXTA.Tag = ExternalEntity.ExtPA;
            btnEXTB.Tag = ExternalEntity.ExtPB;
            btnEXTDiff.Tag = ExternalEntity.ExtDiff;
            btnEXTA.Checked = Config.PressureModule == ExternalEntity.ExtPA;
            btnEXTB.Checked = Config.PressureModule == ExternalEntity.ExtPB;
            btnEXTDiff.Checked = Config.PressureModule == ExternalEntity.ExtDiff;
            btnEXTA.Image = ExternalEntity.ExtPA.Channel.Image;
            btnEXTB.Image = ExternalEntity.ExtPB.Channel.Image;
            btnEXTDiff.Image = ExternalEntity.ExtDiff.Channel.Image;
            btnEXTA.ActiveImage = ExternalEntity.ExtPA.Channel.ActiveImage;
            btnEXTB.ActiveImage = ExternalEntity.ExtPB.Channel.ActiveImage;
            btnEXTDiff.ActiveImage = ExternalEntity.ExtDiff.Channel.ActiveImage;
        }


        private void btnPressureModule_Tapped(object sender, EventArgs e)
        {
            // Reads the channel back out of the tapped button's Tag, then refreshes the form so
            // decimals and labels follow the new choice.
            Config.PressureModule = (PressureChannel)((ucRadioButton)sender).Tag;
            refreshForm();
        }



        /// <summary>
        /// Buttons for offline modules keep their old text. The differential text is written
        /// whenever the setting is enabled, whether or not the module is online. For example, a
        /// unit named "kPa" with type Absolute shows as "kPa.a".
        /// </summary>
        private void refreshForm()
        {
            SetDecimals();

            string moduleRange = string.Empty;
            if (ExternalEntity.ExtPA.IsOnline)
            {
                moduleRange = GetModuleRangeText(ExternalEntity.ExtPA);
                btnEXTA.Text = moduleRange;
            }

            if (ExternalEntity.ExtPB.IsOnline)
            {
                moduleRange = GetModuleRangeText(ExternalEntity.ExtPB);
                btnEXTB.Text = moduleRange;
            }
            if (Settings.DifferentialPressureModuleConfig.Enable)
            {
                moduleRange = GetModuleRangeText(ExternalEntity.ExtDiff);
                btnEXTDiff.Text = moduleRange;
            }
            string unitName = Config.PUnit.Name + (Config.PType == PressureType.Absolute ? ".a" : "");
            lblPressureUnit.TailText = unitName;
        }

        private void lcPressureType_OnOptionsSelectedChanged(object sender, System.EventArgs e)
        {
            float value = 0;
            if (lcPressureType.SelectedIndex == 0)
                value = -PressureUnit.Convert(100f, PressureUnit.kPa, Config.PUnit);//转换为表压。
            else
                value = PressureUnit.Convert(100f, PressureUnit.kPa, Config.PUnit);//转换为绝压。

            Config.PType = (PressureType)lcPressureType.SelectedIndex;
            refreshForm();
        }

        /// <summary>
        /// The unit list comes from the chosen module's UnitOptions. With no module chosen there
        /// are no options, so it plays an error sound.
        /// </summary>
        private void lblPressureUnit_Tapped(object sender, EventArgs e)
        {
            if (Config.PressureModule != null)
            {
                using (SelectionsBoxForm f = new SelectionsBoxForm(Config.PressureModule.UnitOptions, null))
                {
                    f.Title = StringsManager.GetString("UnitSelect");
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        // The as cast yields null if the chosen item is not a PressureUnit.
                        Config.PUnit = f.unit as PressureUnit;
                        lblPressureUnit.TailText = f.unit.Name;
                        refreshForm();
                    }
                }
            }
            else
            {
                Sound.Error();
            }
        }

        /// <summary>
        /// Two overloads, picked at compile time by the argument's static type; both return the
        /// module's ItemText.
        /// </summary>
        private string GetModuleRangeText(PressureModule module)
        {
            return module.ItemText;
        }
        private string GetModuleRangeText(DifferentialPressureModule module)
        {
            return module.ItemText;
        }

        /// <summary>
        /// The editor starts at the current test time with a floor of zero. The result is cut to
        /// whole seconds, so 90.7 s is stored as 90 s.
        /// </summary>
        private void lblTestTime_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.TimeSpanEditForm dialog = new TimeSpanEditForm(TimeSpan.FromSeconds(Config.TestTime.TotalSecond)))
            {
                dialog.Title = StringsManager.GetString("LeakTest_TestTime");
                dialog.MinTimeSpan = TimeSpan.Zero;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    int second = (int)dialog.TimeSpan.TotalSeconds;
                    Config.TestTime = new Time(second);
                    lblTestTime.TailText = Config.TestTime.Text;
                }
            }
        }

        /// <summary>
        /// Works like the test-time editor: the floor is zero and the result is cut to whole
        /// seconds.
        /// </summary>
        private void lblWaitTime_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.TimeSpanEditForm dialog = new TimeSpanEditForm(TimeSpan.FromSeconds(Config.WaitTime.TotalSecond)))
            {
                dialog.Title = StringsManager.GetString("LeakTest_WaitTime");
                dialog.MinTimeSpan = TimeSpan.Zero;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Config.WaitTime = new Time((int)dialog.TimeSpan.TotalSeconds);
                    lblWaitTime.TailText = Config.WaitTime.Text;
                }
            }
        }



        /// <summary>
        /// Ignores sender and status and rebuilds the layout from each module's IsOnline. The work
        /// runs inside UIHelper.UIThread because module events can be raised away from the form's
        /// thread.
        /// </summary>
        void Entity_OnPressureModuleOnlineStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this, () =>
            {
                this.SuspendLayout();
                int visibleCount = 0;
                if (ExternalEntity.ExtPA.IsOnline)
                {
                    btnEXTA.Text = GetModuleRangeText(ExternalEntity.ExtPA);
                    btnEXTA.Visible = true;
                    btnEXTA.Location = new System.Drawing.Point(5, 125);
                    visibleCount++;
                }
                else
                {
                    btnEXTA.Visible = false;
                }
                if (ExternalEntity.ExtPB.IsOnline)
                {
                    btnEXTB.Text = GetModuleRangeText(ExternalEntity.ExtPB);
                    btnEXTB.Visible = true;
                    // Buttons stack in steps of 75 pixels. If A is offline, B moves up to y=125.
                    // If both are online, B sits at 200.
                    btnEXTB.Location = new System.Drawing.Point(5, 125 + 75 * visibleCount);
                    visibleCount++;
                }
                else
                {
                    btnEXTB.Visible = false;
                }
                // The differential button appears only when both A and B are online and the
                // differential setting is enabled, and then it sits at 125 + 75*2 = 275.
                if (visibleCount == 2 && Settings.DifferentialPressureModuleConfig.Enable)
                {
                    btnEXTDiff.Text = GetModuleRangeText(ExternalEntity.ExtDiff);
                    btnEXTDiff.Visible = true;
                    btnEXTDiff.Location = new System.Drawing.Point(5, 125 + 75 * visibleCount);
                    visibleCount++;
                }
                else
                {
                    btnEXTDiff.Visible = false;
                }
                // The settings panel is placed below the last visible button.
                if (visibleCount == 0)
                {
                    pnlSettings.Location = new System.Drawing.Point(0, 120);
                    Config.PressureModule = null;
                    this.titleBar.RightButton.Enabled = false;
                }
                else if (visibleCount == 1)
                {
                    pnlSettings.Location = new System.Drawing.Point(0, 200);
                    Config.PressureModule = ExternalEntity.ExtPA.IsOnline ? ExternalEntity.ExtPA : ExternalEntity.ExtPB;
                    Config.PUnit = Config.PressureModule.PUnit;
                    Config.PType = Config.PressureModule.PType;
                    this.titleBar.RightButton.Enabled = true;
                }
                else
                {
                    this.titleBar.RightButton.Enabled = true;
                    // For example, three visible buttons put the panel at 125 + 3*75 = 350, and
                    // two visible buttons put it at 275.
                    pnlSettings.Location = new System.Drawing.Point(0, 125 + visibleCount * 75);
                    // The check marks still show the previous state here. If none is set, channel
                    // A becomes the default, along with its unit and type.
                    if (!btnEXTA.Checked && !btnEXTB.Checked && !btnEXTDiff.Checked)
                    {
                        Config.PressureModule = ExternalEntity.ExtPA;
                        Config.PUnit = Config.PressureModule.PUnit;
                        Config.PType = Config.PressureModule.PType;
                    }
                }
                // Syncs the check marks with whatever module the branches above left in Config.
                btnEXTA.Checked = Config.PressureModule == ExternalEntity.ExtPA;
                btnEXTB.Checked = Config.PressureModule == ExternalEntity.ExtPB;
                btnEXTDiff.Checked = Config.PressureModule == ExternalEntity.ExtDiff;
                this.ResumeLayout();
            });
        }



        /// <summary>
        /// Casts the option index straight to LeakRateUnitType, under the same order rule as the
        /// setup in the constructor.
        /// </summary>
        private void lcLeakRateUnit_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            Config.LeakRateUnit = (LeakRateUnitType)lcLeakRateUnit.SelectedIndex;
        }

        /// <summary>
        /// The number of decimals is the module's digit count minus the integer digits of the
        /// larger absolute range bound, clamped at 0. For example, 5 digits and a 3-digit bound
        /// give 2, while 3 digits and a 4-digit bound give 0. With no module, the range is 0..0 and
        /// digits is 3.
        /// </summary>
        private void SetDecimals()
        {
            int digits = Config.PressureModule == null ? 3 : Config.PressureModule.Digits;//含小数也为3位
            double lrv = 0, urv = 0;
            if (Config.PressureModule != null)
            {
                GetModuleLrvUrv(Config.PressureModule, out lrv, out urv);
            }
            int integerDigits = TextConverter.Integerbits((long)Math.Max(Math.Abs(lrv), Math.Abs(urv)));

            _decimals = digits - integerDigits;
            if (_decimals < 0) _decimals = 0;
        }
        /// <summary>
        /// Converts the module's LRV and URV into the configured unit. It then shifts both bounds
        /// by 100 kPa, expressed in that unit, whenever the module's pressure type differs from the
        /// configured one. For example, an absolute module ranging 0..700 kPa shown as gauge in kPa
        /// becomes -100..600. Both bounds are rounded to the module's Decimals.
        /// </summary>
        private void GetModuleLrvUrv(PressureChannel module, out double lrv, out double  urv)
        {
            float f = PressureUnit.Convert(100f, PressureUnit.kPa, Config.PUnit);
            lrv = PressureUnit.Convert(module.LRV, module.PUnit, Config.PUnit);
            urv = PressureUnit.Convert(module.URV, module.PUnit, Config.PUnit);
            if (module.PType == PressureType.Absolute && Config.PType != PressureType.Absolute)
            {
                lrv -= f;
                urv -= f;
            }
            else if (module.PType == PressureType.Gauge && Config.PType == PressureType.Absolute)
            {
                lrv += f;
                urv += f;
            }
            lrv = Math.Round(lrv, module.Decimals);
            urv = Math.Round(urv, module.Decimals);
        }

        /// <summary>
        /// Gives each control a pair of numbers for SetSelectedFeatures, with the first number
        /// running from 1 to 4 and two controls per value. The base class runs its own setup
        /// afterwards.
        /// </summary>
        protected override void SetKeyboardFunctions()
        {
            btnEXTA.SetSelectedFeatures(1, 0);
            btnEXTB.SetSelectedFeatures(1, 1);
            btnEXTDiff.SetSelectedFeatures(2, 0);
            lblPressureUnit.SetSelectedFeatures(2, 1);
            lblWaitTime.SetSelectedFeatures(3, 0);
            lblTestTime.SetSelectedFeatures(3, 1);
            lcLeakRateUnit.SetSelectedFeatures(4, 0);
            lcPressureType.SetSelectedFeatures(4, 1);
            base.SetKeyboardFunctions();
        }

        private bool isQuited = false;
        /// <summary>
        /// Detaches the status handlers from all three modules, so later status events no longer
        /// reach this form once it is closing.
        /// </summary>
        private void SettingForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isQuited = true;
            if (isQuited)
            {
                ExternalEntity.ExtPA.OnModuleStatusChanged -= Entity_OnPressureModuleOnlineStatusChanged;
                ExternalEntity.ExtPB.OnModuleStatusChanged -= Entity_OnPressureModuleOnlineStatusChanged;
                ExternalEntity.ExtDiff.OnModuleStatusChanged -= Entity_OnPressureModuleOnlineStatusChanged;
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
