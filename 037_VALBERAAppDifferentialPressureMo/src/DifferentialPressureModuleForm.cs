/*
 * Drives a settings and live-view screen for a differential pressure reading built from two
 * external pressure channels, A and B. The constructor loads the stored differential configuration
 * into the controls and subscribes to both channels' status events, which show, hide and
 * reposition the A and B rows. Edits to enable, resolution, range, unit and calculation direction
 * are written straight into Core.Settings.DifferentialPressureModuleConfig. Resolution, range and
 * enable edits first idle a running differential module, and these edits and direction edits set
 * isStatusChange, so closing the form sets the module to Init. A timer tick shows each online
 * channel in the chosen unit and, when enabled, their kPa difference minus a stored zero offset,
 * which the zero button captures from the current readings.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.UI.Base;
using VALBERA.Module.Pressure;
using VALBERA.UI.Base.ModuleInformation;
using VALBERA.Module;
using VALBERA.UI.Components.Components;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components;
using TVar = VALBERA.Module.Common.TVar;
using TPressureVar = VALBERA.Module.Common.TPressureVar;

namespace VALBERA.App.DifferentialPressureModule
{
    public partial class DifferentialPressureModuleForm : ucForm
    {
        /// <summary>
        /// Placeholder shown in the real-time row while the differential calculation is switched
        /// off.
        /// </summary>
        private const string NAN_VALUE = "------";

        /// <summary>
        /// 指定单位
        /// </summary>
        private Unit UnifyUnit { get; set; }

        /// <summary>
        /// Set by the back button just before the timer is disposed; the tick handler does nothing
        /// once it is true.
        /// </summary>
        private bool isExited = false;
        /// <summary>
        /// Decimal places used for every displayed value. It is derived from the resolution and the
        /// integer digits of the range, in the constructor and again after a resolution change.
        /// </summary>
        private int _decimals = 1;
       
        /// <summary>
        /// Set by edits that change the differential configuration; the Closing handler resets the
        /// differential module to Init only when this is true.
        /// </summary>
        private bool isStatusChange = false;
        /// <summary>
        /// 窗口构造
        /// </summary>
        public DifferentialPressureModuleForm()
        {
            InitializeComponent();
            this.SuspendLayout();
            this.ucTitleBar.Title = StringsManager.GetString("DifferentailPressureModule");
          
            ucTitleBar.Style = TitleBarStyle.SmallBackSmallTitleRightImagebutton;
            ucTitleBar.LeftButton.Tapped += LeftButton_Tapped;
            ucTitleBar.RightButton.Tapped += RightButton_Tapped;
            ucTitleBar.RightButton.Image = ImagesManager.General.Zero_Old;
          
            this.ucTitleBar.LeftButton.Image = ImagesManager.General.Home;
            this.ucTitleBar.RightButton.ActiveImage = ImagesManager.General.Zero_Old_Active;
            this.ucTitleBar.IsShowHome = false;

            UnifyUnit = Units.GetUnitById(Core.Settings.DifferentialPressureModuleConfig.UnitID);
            lbEnable.SwitchOn = Core.Settings.DifferentialPressureModuleConfig.Enable;
            // The zero button in the title bar is shown only while the differential calculation is
            // enabled; lbEnable_OnOptionsSelectedChanged keeps it in step afterwards.
            if (lbEnable.SwitchOn)
            {
                this.ucTitleBar.RightButton.Visible = true;
            }
            else
            {
                this.ucTitleBar.RightButton.Visible = false;
            }
            // Integer digits of the larger absolute range bound; the cast to long drops any
            // fraction before the digits are counted.
            int massLength = TextConverter.Integerbits((long)Math.Max(Math.Abs(Core.Settings.DifferentialPressureModuleConfig.LRV), Math.Abs(Core.Settings.DifferentialPressureModuleConfig.URV)));
            // Example: resolution 6 and a range of -100 to 2000, where Integerbits gives 4 for
            // 2000, yields 2 decimals. If the integer digits reach or exceed the resolution, no
            // decimals are shown.
            _decimals = massLength < Core.Settings.DifferentialPressureModuleConfig.Resolution ? Core.Settings.DifferentialPressureModuleConfig.Resolution - massLength : 0;
            RangeItem.TailText = string.Format("({0} ~ {1}){2}", TextConverter.Format(Core.Settings.DifferentialPressureModuleConfig.LRV, _decimals, false),
                TextConverter.Format(Core.Settings.DifferentialPressureModuleConfig.URV, _decimals, false), UnifyUnit);

            // The designer options are "A-B" at index 0 and "B-A" at index 1, so IsATOB selects
            // index 0.
            CalcTypeItem.SelectedIndex = Core.Settings.DifferentialPressureModuleConfig.IsATOB ? 0 : 1;

            // Maps the stored resolution 4 to 7 onto the options "4" to "7"; any other value
            // leaves the selection as the designer set it.
            switch (Core.Settings.DifferentialPressureModuleConfig.Resolution)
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
                case 7:
                    ResolutionItem.SelectedIndex = 3;
                    break;
            }



            // At open, the A and B rows are shown only for channels that are online; later changes
            // arrive through the status events subscribed below.
            if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.IsOnline)
            {
                lbPA.Visible = true;
            }
            else
            {
                lbPA.Visible = false;
            }
            if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.IsOnline)
            {
                lbPB.Visible = true;
            }
            else
            {
                lbPB.Visible = false;
            }

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged += ExtPA_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged += ExtPB_OnModuleStatusChanged;
            this.ResumeLayout(false);
            // The designer puts lbPA at y 570 and lbPB at y 645; with A hidden, B moves up into
            // A's row so no gap is left.
            if (!lbPA.VisibleReal)
            {
                lbPB.Location = new System.Drawing.Point(0, 570);
            }
        }

        #region 通讯连接断开退出窗口

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // The flag is raised before the timer is disposed so that a tick still queued returns
            // without touching the controls.
            this.isExited = true;
            this.tr_realDataUpdate.Enabled = false;
            this.tr_realDataUpdate.Dispose();

        }

        #region 模块连接后作出相应反馈

        #region 模块连接断开作出反馈--压力工程量调零改变
        /// <summary>
        /// 注册作出反馈的模块事件
        /// </summary>
        /// <param name="initial"></param>
        private void RegisterModuleEvents(bool initial)
        {
            // Passing false removes both status handlers; passing true does nothing.
            if (!initial)
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtPA_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtPB_OnModuleStatusChanged;
            }
        }

        /// <summary>
        /// 更改面板是否显示压力A和压力B数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="status"></param>
        private void ExtPB_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            // The row changes run through UIThread; the second action given to it removes both
            // status handlers through RegisterModuleEvents(false).
            this.UIThread(() =>
            {
                if (status != ModuleStatus.Online)
                {
                    lbPB.Visible = false;
                }
                else
                {
                    lbPB.Visible = true;

                    // B moves up only while A is hidden; otherwise it keeps the row that the A
                    // status handler last gave it.
                    if (!lbPA.VisibleReal)
                    {
                        lbPB.Location = new Point(0, 570);
                    }

                }
            },
            () =>
            {
                RegisterModuleEvents(false);
            }
            );

        }

        /// <summary>
        /// 更改面板是否显示压力A和压力B数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="status"></param>
        private void ExtPA_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            this.UIThread(() =>
            {
                // B is repositioned here even if B itself is hidden: up to 570 when A goes away,
                // back to 645 below A when A returns.
                if (status != ModuleStatus.Online)
                {
                    lbPA.Visible = false;
                    lbPB.Location = new Point(0, 570);
                }
                else
                {
                    lbPA.Visible = true;
                    lbPB.Location = new Point(0, 645);
                }
            },
            () =>
            {
                RegisterModuleEvents(false);
            }
            );

        }

        #endregion

        #endregion

        #endregion

        #region zeroMenu变更事件

        private void ResolutionItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Any settings change first idles a running differential module, and isStatusChange
            // makes closing set it to Init.
            SetDifferentialPressureStatus();
            isStatusChange = true;
            // The options are "4" to "7", so the parsed text equals SelectedIndex + 4, the same
            // value written to pConfig.Digits below.
            string resolutionKey = ResolutionItem.OptionsTexts[ResolutionItem.SelectedIndex];
            Core.Settings.DifferentialPressureModuleConfig.Resolution = int.Parse(resolutionKey);
            var pConfig = (VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.CurrentConfig as VALBERA.Module.ChannelConfigs.PressureConfig);
            pConfig.Digits = ResolutionItem.SelectedIndex + 4;
            // Rounds the tare value to the new digit count: its decimals are Digits minus the
            // integer digits of the tare, the formatted text is parsed, narrowed to Single and
            // widened back. For example, 5 digits and a tare with 2 integer digits give 3
            // decimals.
            pConfig.TareConfig.TareValue = Convert.ToDouble((Single)Convert.ToDouble(TextFormat.Format(pConfig.TareConfig.TareValue, pConfig.Digits - TextConverter.Integerbits(pConfig.TareConfig.TareValue))));
            // Pushes the new digit count and rounded tare to the differential module.
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.SetConfig(pConfig);

            // Recomputes _decimals with the same rule as the constructor, now using the new
            // resolution.
            int massLength = TextConverter.Integerbits((long)Math.Max(Math.Abs(Core.Settings.DifferentialPressureModuleConfig.LRV), Math.Abs(Core.Settings.DifferentialPressureModuleConfig.URV)));
            _decimals = massLength < Core.Settings.DifferentialPressureModuleConfig.Resolution ? Core.Settings.DifferentialPressureModuleConfig.Resolution - massLength : 0;
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // Zeroing goes ahead only when the user confirms with OK.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("ZeroMarkedInfo"), StringsManager.GetString("DifferentailPressureModule"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

             double zero = double.NaN;
             TVar pATvar = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.SensorRawVar;
             TVar pBTvar = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.SensorRawVar;

            // Both raw readings must be numbers; if either is NaN the stored offset and serial
            // numbers stay as they were.
            if (!double.IsNaN(pATvar.Value) && !double.IsNaN(pBTvar.Value))
            {
                if (Core.Settings.DifferentialPressureModuleConfig.IsATOB)
                {
                    // The offset is the present difference in kPa in the chosen direction, which
                    // GetRealDataKpa subtracts, so the live value reads zero right after zeroing.
                    // Example: A at 101.3 kPa and B at 100.0 kPa with A-B store 1.3.
                    zero = Unit.Convert(pATvar.Value, pATvar.Unit, PressureUnit.kPa) - Unit.Convert(pBTvar.Value, pBTvar.Unit, PressureUnit.kPa);
                }
                else
                {
                    zero = Unit.Convert(pBTvar.Value, pBTvar.Unit, PressureUnit.kPa) - Unit.Convert(pATvar.Value, pATvar.Unit, PressureUnit.kPa);
                }
                Core.Settings.DifferentialPressureModuleConfig.ZeroOffset =  zero;
                // The serial numbers of both channels are stored together with the offset they
                // produced.
                Core.Settings.DifferentialPressureModuleConfig.PASN = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.SN;
                Core.Settings.DifferentialPressureModuleConfig.PBSN = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.SN;
            }
            
        }

        private void CancleZeroOffsetMenu_Tapped(object sender, EventArgs e)
        {

            // With a zero offset, GetRealDataKpa subtracts nothing from the raw difference.
            Core.Settings.DifferentialPressureModuleConfig.ZeroOffset = 0;

        }
        /// <summary>
        /// Same zeroing as the title-bar button, but the channel serial numbers are not recorded.
        /// </summary>
        private void ZeroMenu_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("ZeroMarkedInfo"), StringsManager.GetString("DifferentailPressureModule"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

             double zero = double.NaN;
             TVar _pATvar = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.SensorRawVar;
             TVar _pBTvar = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.SensorRawVar;

            if (!double.IsNaN(_pATvar.Value) && !double.IsNaN(_pBTvar.Value))
            {
                if (Core.Settings.DifferentialPressureModuleConfig.IsATOB)
                {
                    zero = Unit.Convert(_pATvar.Value, _pATvar.Unit, PressureUnit.kPa) - Unit.Convert(_pBTvar.Value, _pBTvar.Unit, PressureUnit.kPa);
                }
                else
                {
                    zero = Unit.Convert(_pBTvar.Value, _pBTvar.Unit, PressureUnit.kPa) - Unit.Convert(_pATvar.Value, _pATvar.Unit, PressureUnit.kPa);

                }
                Core.Settings.DifferentialPressureModuleConfig.ZeroOffset = zero;
            }
            
        }




        #endregion

        #region 变更量程

        private void RangeItem_Tapped(object sender, EventArgs e)
        {


            // The range box gets the current bounds, their text formatted with _decimals, limits
            // of plus or minus 9.999999e+06, the current unit, and OutputChannelUnitHandle as the
            // handler for its unit button.
            using (var newNumericRangeBox = new NewNumericRangeBox(StringsManager.GetString("Range"), 
                Core.Settings.DifferentialPressureModuleConfig.LRV, 
                Core.Settings.DifferentialPressureModuleConfig.URV, 
                TextConverter.Format(Core.Settings.DifferentialPressureModuleConfig.LRV, _decimals, false), 
                TextConverter.Format(Core.Settings.DifferentialPressureModuleConfig.URV, _decimals, false),
                -9.999999e+06, 9.999999e+06, _decimals, _decimals, true,
                UnifyUnit, true, OutputChannelUnitHandle
                ))
            {
               
                if (newNumericRangeBox.ShowDialog() == DialogResult.OK)
                {


                    // Bounds and unit are stored only when the dialog closes with OK.
                    Core.Settings.DifferentialPressureModuleConfig.LRV = newNumericRangeBox.Lower;
                    Core.Settings.DifferentialPressureModuleConfig.URV = newNumericRangeBox.Upper;
                    UnifyUnit = newNumericRangeBox.Unit;

                    RangeItem.TailText = string.Format("({0} ~ {1}){2}", TextConverter.Format(Core.Settings.DifferentialPressureModuleConfig.LRV, _decimals, false),
                     TextConverter.Format(Core.Settings.DifferentialPressureModuleConfig.URV, _decimals, false), UnifyUnit.Name);

                    // The unit is saved by Id, which the constructor turns back into a Unit with
                    // GetUnitById; the differential module receives the unit as well.
                    Core.Settings.DifferentialPressureModuleConfig.UnitID = UnifyUnit.Id;
                    VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.SetUnit(UnifyUnit);
                    // As with the other edits, a running differential module is idled and the
                    // status change is recorded for closing.
                    SetDifferentialPressureStatus();
                    this.isStatusChange = true;
                }

                
            }

        }

        private void OutputChannelUnitHandle(NewNumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            // Offers the names of all pressure units; the chosen name is turned back into a Unit
            // with GetUnitByName.
            Unit[] units = Units.GetUnits(UnitType.Pressure);
            using (SelectionsBoxForm boxForm = new SelectionsBoxForm(units.Select(i => i.Name).ToList(),null))
            {
                if (boxForm.ShowDialog() == DialogResult.OK)
                {
                    Unit toUnit = Units.GetUnitByName(boxForm.Selected);
                    // Only the range box's unit and its button text change here; the settings
                    // change once the range box closes with OK.
                    btnUnit.Text = toUnit.Name;
                    rangeBox.Unit = toUnit;
                }
            } 
        }
        #endregion



        #region 独立变更使能项

        private void lbEnable_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // A running differential module is idled before the enable setting changes.
            SetDifferentialPressureStatus();
            if (lbEnable.SwitchOn)
            {
                Core.Settings.DifferentialPressureModuleConfig.Enable = true;
                this.ucTitleBar.RightButton.Visible = true;
            }
            else
            {
                Core.Settings.DifferentialPressureModuleConfig.Enable = false;
                this.ucTitleBar.RightButton.Visible = false;
            }
            this.isStatusChange = true;
        }


        #endregion

        #region 独立变更计算类型
        /// <summary>
        /// 独立变更计算类型项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalcTypeItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 is "A-B" and index 1 is "B-A"; any other index leaves IsATOB unchanged.
            switch (CalcTypeItem.SelectedIndex)
            {
                case 0:
                    Core.Settings.DifferentialPressureModuleConfig.IsATOB = true;
                    break;
                case 1:
                    Core.Settings.DifferentialPressureModuleConfig.IsATOB = false;
                    break;
            }
            this.isStatusChange = true;
            // Swapping the direction negates the raw difference, so negating the offset keeps the
            // zero point. Example: A 101.3, B 100.0, offset 1.3 under A-B; under B-A the raw
            // difference is -1.3 and the offset becomes -1.3, so the result is still 0.
            Core.Settings.DifferentialPressureModuleConfig.ZeroOffset *= -1;
        }

        #endregion

        #region 压力数据实时计算
        private void tr_realDataUpdate_Tick(object sender, EventArgs e)
        {
            // After the back button the timer is disposed, so later ticks must not touch the
            // controls.
            if (this.isExited == false)
            {
                PressureChannel pb = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB;
                PressureChannel pa = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;
                TVar _pAtvar = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.SensorRawVar;
                TVar _pBtvar = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.SensorRawVar;

                // Zeroing needs readings from both channels, so the zero button is enabled only
                // while both are online.
                if (pa.IsOnline && pb.IsOnline)
                {
                    this.ucTitleBar.RightButton.Enabled = true;



                }
                else
                {
                    this.ucTitleBar.RightButton.Enabled = false;
                }
                if (pa.IsOnline)
                {
                    // The raw sensor value is converted to the display unit; the ".a" suffix marks
                    // a channel measuring absolute pressure. An offline channel keeps its last
                    // text.
                    lbPA.TailText = TextConverter.Format(Unit.Convert(_pAtvar.Value, _pAtvar.Unit, UnifyUnit), _decimals, false) + UnifyUnit.Name + (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.PType == PressureType.Absolute ? ".a" : "");
                }

                if (pb.IsOnline)
                {
                    lbPB.TailText = TextConverter.Format(Unit.Convert(_pBtvar.Value, _pBtvar.Unit, UnifyUnit), _decimals, false) + UnifyUnit.Name + (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.PType == PressureType.Absolute ? ".a" : "");
                }
                if (Core.Settings.DifferentialPressureModuleConfig.Enable == true)
                {
                    // The differential value is built from each channel's PV value, held in kPa
                    // with type None and the channel's digits and decimals.
                    TPressureVar p1 = new TPressureVar(PressureType.None, PressureUnit.kPa, pa.Digits, pa.Decimals);
                    TPressureVar p2 = new TPressureVar(PressureType.None, PressureUnit.kPa, pb.Digits, pb.Decimals);
                    // The barometric reading from the BMP module, in kPa, is handed to
                    // SetTypeAndValue with each channel's own unit and pressure type.
                    double pBaro = Unit.Convert(VALBERA.Module.Pressure.BMP.Entity.PV.Value, VALBERA.Module.Pressure.BMP.Entity.PV.Unit, PressureUnit.kPa); 
                    TPressureVar.SetTypeAndValue(p1, pa.PV.Value, (PressureUnit)pa.Unit, pa.PType ,pBaro);
                    TPressureVar.SetTypeAndValue(p2, pb.PV.Value, (PressureUnit)pb.Unit, pb.PType, pBaro);
                    // GetRealDataKpa works in kPa; the result is converted to the display unit
                    // before formatting.
                    double realData = Unit.Convert(GetRealDataKpa(p1, p2), PressureUnit.kPa, UnifyUnit);

                    lbRealData.TailText = TextConverter.Format(realData, _decimals, false) + UnifyUnit.Name;
                }
                else
                {
                    
                    lbRealData.TailText = NAN_VALUE;
                }

            }
        }

        #endregion




      

        /// <summary>
        /// 计算差压换算后的数据
        /// </summary>
        /// <param name="pa">压力1</param>
        /// <param name="pB">压力2</param>
        /// <returns></returns>
        private double GetRealDataKpa(TVar pa, TVar pB
            )
        {
            double result = double.NaN;
            if (pa.Value != double.NaN && pB.Value != double.NaN)
            {

                // Both inputs are converted to kPa so the offset, stored in kPa, can be
                // subtracted. Example: A 150 kPa, B 100 kPa, A-B with offset 1.3 gives 48.7 kPa.
                if (Core.Settings.DifferentialPressureModuleConfig.IsATOB)
                {
                    result = Unit.Convert(pa.Value,pa.Unit, PressureUnit.kPa) -Unit.Convert(pB.Value, pB.Unit, PressureUnit.kPa) - Core.Settings.DifferentialPressureModuleConfig.ZeroOffset;
                }
                else
                {
                    result = Unit.Convert(pB.Value, pB.Unit, PressureUnit.kPa) -Unit.Convert(pa.Value, pa.Unit, PressureUnit.kPa) - Core.Settings.DifferentialPressureModuleConfig.ZeroOffset;
                    
                }
            }
            return result;
        }



       

        #region 模块退出弹框
        private void DifferentialPressureModuleForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // The differential module is set to Init on close only if a setting changed while the
            // form was open.
            if (this.isStatusChange)
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.SetModuleStatus(ModuleStatus.Init);
            }
        }

        /// <summary>
        /// 若使能关闭则禁用压差模块
        /// </summary>
        private void SetDifferentialPressureStatus()
        {
            // 压差模块禁用后需要关闭压差压差
            if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.ModuleStatus == ModuleStatus.Running)
            {
                // Only a Running module is moved to Idle; any other status is left as it is.
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtDiff.SetModuleStatus(ModuleStatus.Idle);

            }


        }

        #endregion

        private void lbPA_Tapped(object sender, EventArgs e)
        {
            // Opens the module information dialog for channel A, passing it as a PressureModule
            // with its serial number and software version text.
            BaseChannel tempItem = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;
            using (ModuleInformationForm moduleInformationForm = new ModuleInformationForm(tempItem as PressureModule, (tempItem as PressureModule).SN, (tempItem as PressureModule).SWVersion.ToString()))
            {
                moduleInformationForm.ShowDialog();

            }
        }

        private void lbPB_Tapped(object sender, EventArgs e)
        {

            // Same dialog for channel B.
            BaseChannel tempItem = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB;
            using (ModuleInformationForm moduleInformationForm = new ModuleInformationForm(tempItem as PressureModule, (tempItem as PressureModule).SN, (tempItem as PressureModule).SWVersion.ToString()))
            {
                moduleInformationForm.ShowDialog();

            }
        }

        private void lbZeroOffset_Tapped(object sender, EventArgs e)
        {
            // Shown modally and disposed when it closes; the using block ends only after the
            // dialog returns.
            using (var cancelZeroForm = new CancelZeroForm())
            {
                cancelZeroForm.ShowDialog();
            }
        }



    }
}
