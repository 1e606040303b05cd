/*
 * Shows, for a given calibration role, a two-column table of channel names and their calibration
 * dates, read from each attached measurement module. The constructor builds the title bar and
 * table. OnLoad starts a background thread that queries the modules in a fixed order: ElectricM,
 * ElectricS, temperature, ADCurrent, the BMP388 barometric sensor, and then external pressure
 * modules A and B. Each record found is added through UpdateRecord. Closing the form sets a flag
 * that the worker checks before each module group, and any exception ends the reading quietly,
 * leaving the rows already added in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.Core.Platform;
using VALBERA.Module;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Temperature;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Pressure;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.OS;
using RTD = SelreFen.Formulae.Temperature.RTDS.RTD;
using TCS = SelreFen.Formulae.Temperature.TCS;
using BMP388 = VALBERA.Core.Platform.BMP.BMP388;
using BMPCalibrationPointData = VALBERA.Core.Platform.BMP.BMPCalibrationPointData;

namespace VALBERA.UI.Setup.Calibration.Calibration
{
    public partial class CalibrationDateInfoForm : ucForm
    {
        /// <summary>
        /// The four ElectricM channels whose dates are listed, taken from ElectricityM.ChannelDic
        /// when the type is initialised; the array order is the order of their rows in the table.
        /// </summary>
        public static ElectricMChannel[] EMCanCalibrateChannels = new ElectricMChannel[]
        {
            VALBERA.Module.ElectricM.ElectricityM.ChannelDic[FunctionType.EM_AI],
            VALBERA.Module.ElectricM.ElectricityM.ChannelDic[FunctionType.EM_AO],
            VALBERA.Module.ElectricM.ElectricityM.ChannelDic[FunctionType.EM_Vout],
           VALBERA.Module.ElectricM.ElectricityM.ChannelDic[FunctionType.EM_Preferece],
        };
        /// <summary>
        /// Created in code rather than in the designer part, so it is only laid out in the
        /// constructor.
        /// </summary>
        private ucTable tbProcess;
        private ucTitleBar ucTitleBar;
        /// <summary>
        /// Passed to every calibration-data request, and also decides which returned data types are
        /// accepted (see the test in ReadCalibrationDataThread).
        /// </summary>
        private CalibrationRole Role { get; set; }

        /// <summary>
        /// Width of each of the two table columns; two columns of 235 give 470, which matches the
        /// table width set in the constructor.
        /// </summary>
        private int width = 235;

        public CalibrationDateInfoForm(CalibrationRole role)
        {
            this.InitializeComponent();
            this.Role = role;
            this.ucTitleBar.Title = StringsManager.GetString("CalibrationDate");
            // The designer sets the style to Cancel; here it becomes OkCancel. The left button's
            // own DialogResult is cleared, so closing from that button goes through
            // LeftButton_Tapped instead.
            this.ucTitleBar.Style = TitleBarStyle.OkCancel;
            this.ucTitleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ucTitleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            this.tbProcess = new ucTable();
            this.tbProcess.Size = new System.Drawing.Size(470, 620);
            this.tbProcess.Location = new System.Drawing.Point(1, 130);
            this.tbProcess.Visible = false;
            this.tbProcess.ColumnHeadAlwaysVisible = true;
            this.tbProcess.ColumnHeadHeight = 70;
            this.tbProcess.Visible = true;
            // The first column has an empty header and holds the channel labels; the second holds
            // the formatted dates.
            this.tbProcess.AddColumn("", width);
            this.tbProcess.AddColumn(StringsManager.GetString("CalibrationDate"), width);
            this.Controls.Add(this.tbProcess);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Device reads run on a background thread started after base.OnLoad, so the form can
            // appear while data arrives. IsBackground means the thread does not keep the process
            // alive once the application exits.
            new System.Threading.Thread(ReadCalibrationDataThread) { IsBackground = true, Priority = System.Threading.ThreadPriority.AboveNormal }.Start();
        }


        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown WinForms form closes it, which leads to
            // OnClosing and sets the stop flag for the worker.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Called from the worker thread. The row is added inside a delegate handed to
        /// UIHelper.UIThread with this form, rather than touching the table directly from the
        /// worker.
        /// </summary>
        private void UpdateRecord(string channelName, string calibrationDate)
        {
            UIHelper.UIThread(this, delegate
            {
                // A record with an empty label or an empty date string is dropped without a row.
                if (!string.IsNullOrEmpty(channelName) && !string.IsNullOrEmpty(calibrationDate))
                {
                    this.tbProcess.AddRow(new string[] { channelName, calibrationDate });
                }
            });
        }

        /// <summary>
        /// Set by OnClosing and read by the worker only at the start of each module group, so a
        /// group that has already begun still finishes its requests.
        /// </summary>
        public bool _bExitRunningThread = false;

        /// <summary>
        /// Reads each module group in turn. Every item goes through the same steps: look up its
        /// CalibrationItemInfo, request the data for Role, apply the data-type test, and add a row
        /// if the test passes.
        /// </summary>
        private void ReadCalibrationDataThread()
        {
            try
            {
                // ElectricM channels are skipped entirely when that module is not online.
                if (!_bExitRunningThread && ElectricityM.Entity.IsOnline)
                {
                    foreach (ElectricMChannel tempChannel in EMCanCalibrateChannels)
                    {
                        CalibrationData calData;
                        CalibrationItemInfo calItemInfo = ElectricityM.GetCalItemInfo(tempChannel.FunctionType);
                        ElectricityM.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                        // Acceptance rule, repeated for every item below. DataType 0x4f is
                        // accepted for any role, 0x46 only for the Factory role, and 0x55 only for
                        // the Customer or Domestic roles. For example, a Customer role receiving
                        // 0x46 gets no row, and a null result is never shown.
                        if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                        {
                            UpdateRecord(tempChannel.Name, calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                        }
                        calData = null;
                    }
                }
                if (!_bExitRunningThread && ElectricityS.Entity.IsOnline)
                {
                    ElectricSChannel[] canCalibrateChannels;
                    // On ES2 hardware six entries are checked. Two of them are HzOut channels
                    // built here with item codes 0x03 and 0x09 and fresh Guids, and they are
                    // labelled by their names "(0.01~50K)Hz" and "Sine". Other hardware checks
                    // three channels taken from the dictionary.
                    if (ElectricityS.Entity.isES2)
                    {
                        canCalibrateChannels = new ElectricSChannel[]
                        {
                            ElectricityS.ChannelDic[FunctionType.DI_Pulse],
                            ElectricityS.ChannelDic[FunctionType.DI_Freq],
                            ElectricityS.ChannelDic[FunctionType.ESOther],
                            ElectricityS.ChannelDic[FunctionType.Loop24],
                            new ElectricSChannel(Guid.NewGuid(), "(0.01~50K)Hz", FunctionType.HzOut, 0x03, new TRange[] { new TRange("Hz", 6, 0.01, 50000, ElectricUnit.Hz, "", 0, 50050, 7) }, ImagesManager.Channel.Ch_HzOut, ImagesManager.Channel.Ch_HzOut_Active),
                            new ElectricSChannel(Guid.NewGuid(), "Sine", FunctionType.HzOut, 0x09, new TRange[] { new TRange("Hz", 6, 0.01, 50000, ElectricUnit.Hz, "", 0, 50050, 7) }, ImagesManager.Channel.Ch_HzOut, ImagesManager.Channel.Ch_HzOut_Active),
                        };
                    }
                    else
                    {
                        canCalibrateChannels = new ElectricSChannel[]
                        {
                            ElectricityS.ChannelDic[FunctionType.Loop24],
                            ElectricityS.ChannelDic[FunctionType.Panel24],
                            ElectricityS.ChannelDic[FunctionType.HzOut],
                        };
                    }
                    foreach (ElectricSChannel sChannel in canCalibrateChannels)
                    {
                        ChannelConfig config = null;
                        switch (sChannel.FunctionType)
                        {                            
                            case FunctionType.HzOut:
                                config = new ESFrequencyConfig(ElectricUnit.Hz, 5);
                                break;
                        }
                        CalibrationData calData;
                        // The lookup passes ItemCode as well as FunctionType, which is the only
                        // thing that separates the two ES2 HzOut entries.
                        CalibrationItemInfo calItemInfo = ElectricityS.GetCalItemInfo(sChannel.FunctionType, (sChannel as ElectricSChannel).ItemCode);
                        ElectricityS.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                        if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                        {
                            UpdateRecord(sChannel.Name, calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                        }
                        calData = null;
                    }
                }
                // Unlike the ElectricM and ElectricS groups, the temperature group has no online
                // check before its requests.
                if(!_bExitRunningThread)
                {
                    CalibrationData calData;
                    // The two boolean arguments select the item. (TC, false, true) is labelled
                    // CJC, and (TC, false, false) below is labelled TC mV measure.
                    CalibrationItemInfo calItemInfo = Temperature.GetCalItemInfo(FunctionType.TC, false, true);
                    Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                    if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                    {
                        UpdateRecord(StringsManager.GetString("CJC"), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                    calItemInfo = Temperature.GetCalItemInfo(FunctionType.TC, false, false);
                    calData = null;
                    TCConfig tcConfigMV = new TCConfig(TCS.TC.mV, null, 3, CJCType.InternalCJC, 0, null, Wires.TwoWire);
                    Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                    if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                    {
                        UpdateRecord(string.Format("TC mV{0}", StringsManager.GetString("Measure")), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                    }

                    calItemInfo = Temperature.GetCalItemInfo(FunctionType.RTD, false, false);
                    calData = null;
                    RTDConfig rtdConfig_R400 = new RTDConfig(RTD.RTD_R400, TemperatureUnit.C, Wires.FourWire, 3);
                    // RTD items are read only if the lookup returns an item and ChannelManager can
                    // load that function with the given RTD config. If either fails, the row is
                    // skipped and the group continues.
                    if (calItemInfo != null && ChannelManager.Entity.LoadChannel(calItemInfo.FunType, rtdConfig_R400))
                    {
                        Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                        if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                        {
                            UpdateRecord(string.Format("RTD 400{0}", StringsManager.GetString("Measure")), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                        }
                    }
                    // The second argument set to true selects the item labelled 4K; false above
                    // gave the 400 item.
                    calItemInfo = Temperature.GetCalItemInfo(FunctionType.RTD, true, false);
                    calData = null;
                    RTDConfig rtdConfig_R4K = new RTDConfig(RTD.RTD_R4k, TemperatureUnit.C, Wires.FourWire, 2);
                    if (calItemInfo != null && ChannelManager.Entity.LoadChannel(calItemInfo.FunType, rtdConfig_R4K))
                    {
                        Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                        if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                        {
                            UpdateRecord(string.Format("RTD 4K{0}", StringsManager.GetString("Measure")), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                        }
                    }
                    calItemInfo = Temperature.GetCalItemInfo(FunctionType.RTD_Source, false, false);
                    calData = null;
                    // The source variants reuse the same variables, now with two-wire configs,
                    // under the same lookup and load checks.
                    rtdConfig_R400 = new RTDConfig(RTD.RTD_R400, TemperatureUnit.C, Wires.TwoWire, 3);
                    if (calItemInfo != null && ChannelManager.Entity.LoadChannel(calItemInfo.FunType, rtdConfig_R400))
                    {
                        Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                        if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                        {
                            UpdateRecord(string.Format("RTD 400{0}", StringsManager.GetString("Source")), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                        }
                    }
                    calItemInfo = Temperature.GetCalItemInfo(FunctionType.RTD_Source, true, false);
                    calData = null;
                    rtdConfig_R4K = new RTDConfig(RTD.RTD_R4k, TemperatureUnit.C, Wires.TwoWire, 2);
                    if (calItemInfo != null && ChannelManager.Entity.LoadChannel(calItemInfo.FunType, rtdConfig_R4K))
                    {
                        Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                        if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                        {
                            UpdateRecord(string.Format("RTD 4K{0}", StringsManager.GetString("Source")), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                        }
                    }
                    // This item has no null check and no channel load. If the lookup returns null,
                    // the dereference throws and the outer catch ends all later groups.
                    calItemInfo = Temperature.GetCalItemInfo(FunctionType.TC_Source, false, false);
                    calData = null;
                    Temperature.Commands.GetCalibrationData(this.Role, calItemInfo.ItemId, out calData);
                    if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                    {
                        UpdateRecord(string.Format("TC mV{0}", StringsManager.GetString("Source")), calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                }
                if (!_bExitRunningThread)
                {
                    CalibrationData calData;
                    // DC and Hz return CalibrationData, while AC returns CalibrationDataFor2D; all
                    // three use the same data-type rule.
                    ADCurrent.Commands.GetCalibrationDataDC(this.Role, ADCurrent.GetDCCalItemInfo.ItemId, out calData);
                    if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                    {
                        UpdateRecord("DC", calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                    CalibrationDataFor2D pdata_AC = null;
                    ADCurrent.Commands.GetCalibrationDataAC(this.Role, ADCurrent.GetACCalItemId, out pdata_AC);
                    if (pdata_AC != null && (pdata_AC.DataType == 0x4f || (pdata_AC.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (pdata_AC.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                    {
                        UpdateRecord("AC", pdata_AC.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                    calData = null;
                    ADCurrent.Commands.GetCalibrationDataHz(this.Role, ADCurrent.GetHzCalItemInfo.ItemId, out calData);
                    if (calData != null && (calData.DataType == 0x4f || (calData.DataType == 0x46 && this.Role == CalibrationRole.Factory) || (calData.DataType == 0x55 && (this.Role == CalibrationRole.Customer || this.Role == CalibrationRole.Domestic))))
                    {
                        UpdateRecord("HZ", calData.CalibrationDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                }
                if(!_bExitRunningThread)
                {
                    // DateTime.MinValue marks that no usable date was found; a row is only added
                    // once a real date replaces it.
                    DateTime calDate = DateTime.MinValue;

                    BMPCalibrationPointData data;
                    // A failed read is normalised to null data, which the checks below then
                    // reject.
                    if (!BMP388.ReadSinglePointCalibrationData(Role, out data))
                        data = null;

                    int year, month, day;
                    BMP388.ReadCalibrationDate(data, out year, out month, out day);
                    // The date is built only for data flagged 0x3C with positive year, month and
                    // day. An out-of-range value such as month 13 would make the DateTime
                    // constructor throw, and the outer catch would end the reading.
                    if (data != null && data.Flag == 0x3C
                        && year > 0 && month > 0 && day > 0)
                        calDate = new DateTime(year, month, day);


                    // A row also needs MeaValues present, in addition to the flag and a built
                    // date.
                    if (data != null && data.Flag == 0x3C && data.MeaValues != null && calDate != DateTime.MinValue)
                    {
                        UpdateRecord(string.Format("ATM{0}", VALBERA.Resources.StringsManager.GetString("Calibration_SinglePoint")), calDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                    // Reset before the multi-point read so that a date from the single-point data
                    // cannot carry over into the multi-point row.
                    calDate = DateTime.MinValue;
                    data = null;
                    if (!BMP388.ReadMultiPointCalibrationData(Role, out data))
                        data = null;

                    BMP388.ReadCalibrationDate(data, out year, out month, out day);

                    if (data != null && data.Flag == 0x3C
                        && year > 0 && month > 0 && day > 0)
                        calDate = new DateTime(year, month, day);
                    if (data != null && data.Flag == 0x3C && data.MeaValues != null && calDate != DateTime.MinValue)
                    {
                        UpdateRecord(string.Format("ATM{0}", VALBERA.Resources.StringsManager.GetString("Calibration_DualPoints")), calDate.ToString(DateTimeEx.FinalDateFormat));
                    }
                }
                // The external modules are cast to BaseChannel only to read IsOnline. GetCalDate
                // returns the date already as a string, which is shown unchanged, not reformatted
                // with FinalDateFormat.
                if (!_bExitRunningThread && (ExternalModules.Entity.ExtPA as BaseChannel).IsOnline)
                {
                    PressureModule extPA = ExternalModules.Entity.ExtPA;
                    string date;
                    if (extPA.PMCommands.GetCalDate(extPA.Model, extPA.SWVersion, Role, out date))
                    {
                        // With a module named P1, the label is "ExtA(P1)". The ExtB label below
                        // has no parentheses and gives "ExtBP1".
                        UpdateRecord(string.Format("ExtA({0})", (extPA as PressureChannel).Name), date);
                    }
                }
                if (!_bExitRunningThread && (ExternalModules.Entity.ExtPB as BaseChannel).IsOnline)
                {
                    PressureModule extPB = ExternalModules.Entity.ExtPB;
                    string date;
                    if (extPB.PMCommands.GetCalDate(extPB.Model, extPB.SWVersion, Role, out date))
                    {
                        UpdateRecord(string.Format("ExtB{0}", (extPB as PressureChannel).Name), date);
                    }
                }
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// The stop flag only stops groups not yet started; rows for groups already underway can
        /// still be queued after the close begins.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            _bExitRunningThread = true;
        }


    }
}
