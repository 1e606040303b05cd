/*
 * Builds three lookup tables once per process and uses two of them to open a wiring display
 * dialog. Each table maps a wiring-help enum to a pair made of a label, assembled from
 * StringsManager text, and a Wiring.Wirehelp key. The static constructor fills all three tables
 * before any static member of HelperNew is used, so calling the empty Initial forces that build
 * early. show maps a HelperGroupType to a list of pairs taken from channelWires or taskWires,
 * trimming HART and fieldbus entries for the CHANNEL group according to VALBERAHost flags, and
 * hands the list and a start index to WireDisplayNewForm. Labels are fixed when the tables are
 * built, but the flags are read again on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALBERA.Core.Settings;
using VALBERA.Resources;

namespace VALBERA.UI.WireHelper
{
    /// <summary>
    /// Chooses which entries show gathers from the tables; more than one member can draw on the
    /// same channel entry, as EMV and EMV24V both do.
    /// </summary>
    public enum HelperGroupType {
        EMV,
        EMV24V,
        EMMA,
        ESV,
        ESMA,
        RTDM,
        RTDS,
        TCM,
        TCS,
        ACM,
        FIELDBUS,
        CURRENTOUTPUT,
        CHANNEL,
        TASK,
        // 013 Airtightness's wiring help for the pressure module and the external pressure
        // module; no wiring picture of either ships.
        PressureChannel,
        ExPressureModule,
    }

    /// <summary>
    /// Keys of channelWires. Unknown and the EM_ members are never added, so indexing channelWires
    /// with any of them throws KeyNotFoundException.
    /// </summary>
    public enum HelperType {
        Unknown,
        V_Hz_Pulse_Switch_Measure,
        mA,
        mA24V,
        V24V_Switch24V,
        V_Pulse_Hz_Output,
        mASRC,
        mASRCMeasure,
        mASink,
        mASinkMeasure,
        RTDMeasure,
        RTDOutput,
        TCMeasure,
        TCOutput,
        ACM,
        HART_IPIR,
        HART_EPER,
        HART_EPIR,
        HART_EPER_Loop,
        HART_ValveOpeningGauge,
        Fieldbus_IPower,
        Fieldbus_EPower,
        ExtOutput_24V,
        ExtOutput_mASRC,
        ExtOutput_mASink,
        // 033's calibration picture for a power meter's items: no table entry, no module here.
        EM_ActiveCurrentA,
        EM_ActiveCurrentBorC,
        EM_Frequency,
        EM_ActiveSingePhaseVoltageCurrentFrequency,
        EM_ActiveSingePhaseReRegularv,
    }

    /// <summary>
    /// Keys of taskWires; the static constructor adds an entry for each of these seven members.
    /// </summary>
    public enum HelperTaskType {
        Transmitter,
        PITransmitter,
        IPTransmitter,
        TC_Transmitter,
        RTD_Transmitter,
        Temperatrue,
        TemperatrueSwitch,
    }

    /// <summary>
    /// Keys of temperatureWires, which receives entries only for RTDM, RTDS, TCM and TCS; indexing
    /// it with Unknown throws KeyNotFoundException.
    /// </summary>
    public enum HelperTemperatureCalType {
        Unknown,
        RTDM,
        RTDS,
        TCM,
        TCS,
        // 033's calibration picture for another temperature module's items: no table entry.
        MCU_Resistance,
        AD_Temperature,
        AD_Temperature_8,
        AD_Temperature_4,
    }

    public class HelperNew
    {
        /// <summary>
        /// Assigned once by the static constructor with 24 entries; show copies it before removing
        /// anything, so the shared table keeps all of them.
        /// </summary>
        public static Dictionary<HelperType, Pair> channelWires;
        public static Dictionary<HelperTaskType, Pair> taskWires;
        /// <summary>
        /// Filled with four entries; show does not read it.
        /// </summary>
        public static Dictionary<HelperTemperatureCalType, Pair> temperatureWires;
        
        /// <summary>
        /// Runs once, before the first use of any static member. Every label is concatenated here,
        /// so StringsManager text is looked up only at this point and later language changes do not
        /// reach the stored labels. Dictionary.Add throws ArgumentException on a repeated key, so
        /// each enum member can be added only once per table.
        /// </summary>
        static HelperNew() {
            #region channel wires
            Dictionary<HelperType, Pair> chtemp = new Dictionary<HelperType, Pair>();
            chtemp.Add(HelperType.V_Hz_Pulse_Switch_Measure, new Pair("V/Hz/Pulse/Switch " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.emV"));
            chtemp.Add(HelperType.mA, new Pair("mA " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.emmASink"));
            chtemp.Add(HelperType.mA24V, new Pair("mA&24V " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.emmASRC"));
            // This label uses no StringsManager text, so it reads the same in every language; the
            // ACM entry below is the same.
            chtemp.Add(HelperType.V24V_Switch24V, new Pair("V&24V/Switch&24V", "Wiring.Wirehelp.V24V"));

            chtemp.Add(HelperType.V_Pulse_Hz_Output, new Pair("V/Pulse/Hz" + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.esV"));
            chtemp.Add(HelperType.mASRC, new Pair("mA SRC " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.esmASRC"));
            chtemp.Add(HelperType.mASRCMeasure, new Pair("mA SRC " + StringsManager.GetString("Wiring_out_meas"), "Wiring.Wirehelp.esmASRC_Measure"));
            chtemp.Add(HelperType.mASink, new Pair("mA Sink " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.esmASink"));
            chtemp.Add(HelperType.mASinkMeasure, new Pair("mA Sink " + StringsManager.GetString("Wiring_out_meas"), "Wiring.Wirehelp.esmASink_Measure"));

            chtemp.Add(HelperType.RTDMeasure, new Pair("RTD " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.RTDM"));
            chtemp.Add(HelperType.RTDOutput, new Pair("RTD " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.RTDS"));
            chtemp.Add(HelperType.TCMeasure, new Pair("TC " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.TC"));
            chtemp.Add(HelperType.TCOutput, new Pair("TC " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.TCS"));
            chtemp.Add(HelperType.ACM, new Pair("ACM", "Wiring.Wirehelp.acm"));
            chtemp.Add(HelperType.HART_IPIR, new Pair("Hart " + StringsManager.GetString("HART_IPIR"), "Wiring.Wirehelp.hartInt"));
            chtemp.Add(HelperType.HART_EPER, new Pair("Hart " + StringsManager.GetString("HART_EPER"), "Wiring.Wirehelp.HartExtAll"));
            chtemp.Add(HelperType.HART_EPIR, new Pair("Hart " + StringsManager.GetString("HART_EPIR"), "Wiring.Wirehelp.HartExtInt"));
            chtemp.Add(HelperType.HART_EPER_Loop, new Pair("Hart " + StringsManager.GetString("HART_EPER_Loop"), "Wiring.Wirehelp.hartExt"));
            chtemp.Add(HelperType.HART_ValveOpeningGauge, new Pair("Hart " + StringsManager.GetString("ValveOpeningGauge"), "Wiring.Wirehelp.HART_Valve"));
            chtemp.Add(HelperType.Fieldbus_IPower, new Pair(StringsManager.GetString("Fieldbus_IPower"), "Wiring.Wirehelp.FieldbusWireHelp_IP"));
            chtemp.Add(HelperType.Fieldbus_EPower, new Pair(StringsManager.GetString("Fieldbus_EPower"), "Wiring.Wirehelp.FieldbusWireHelp_EP"));

            chtemp.Add(HelperType.ExtOutput_24V, new Pair(StringsManager.GetString("Ext_Output") + " 24V", "Wiring.Wirehelp.CurrentOutput24V"));
            chtemp.Add(HelperType.ExtOutput_mASRC, new Pair(StringsManager.GetString("Ext_Output") + " mA SRC " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.CurrentOutputSRC"));
            chtemp.Add(HelperType.ExtOutput_mASink, new Pair(StringsManager.GetString("Ext_Output") + " mA Sink " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.CurrentOutputSink"));
            
            channelWires = chtemp;
            #endregion

            #region task wires
            // Seven entries, one for each HelperTaskType member; the TASK group shows them in the
            // dictionary's enumeration order.
            Dictionary<HelperTaskType, Pair> tasktemp = new Dictionary<HelperTaskType, Pair>();
            tasktemp.Add(HelperTaskType.Transmitter, new Pair(StringsManager.GetString("Calibration Transmitter"), "Wiring.Wirehelp.Calibrationtransmitter"));
            tasktemp.Add(HelperTaskType.IPTransmitter, new Pair(StringsManager.GetString("Calibration P/I Transmitter"), "Wiring.Wirehelp.PItransmitter"));
            tasktemp.Add(HelperTaskType.PITransmitter, new Pair(StringsManager.GetString("Calibration I/P Transmitter"), "Wiring.Wirehelp.IPTransmitter"));
            tasktemp.Add(HelperTaskType.TC_Transmitter, new Pair(StringsManager.GetString("Calibration TC Transmitter"), "Wiring.Wirehelp.tctransmitter"));
            tasktemp.Add(HelperTaskType.RTD_Transmitter, new Pair(StringsManager.GetString("Calibration RTD Transmitter"), "Wiring.Wirehelp.rtdtransmitter"));
            tasktemp.Add(HelperTaskType.Temperatrue, new Pair(StringsManager.GetString("Calibration Temperatrue"), "Wiring.Wirehelp.CalibrationTemperature"));
            tasktemp.Add(HelperTaskType.TemperatrueSwitch, new Pair(StringsManager.GetString("Calibration TemperatrueSwitch"), "Wiring.Wirehelp.CalibrationTemperatrueSwitch"));

            taskWires = tasktemp;
            #endregion

            #region temp_cal_wires
            Dictionary<HelperTemperatureCalType, Pair> caltemp = new Dictionary<HelperTemperatureCalType, Pair>();
            caltemp.Add(HelperTemperatureCalType.RTDM, new Pair("RTD " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.CalRTDMeasure"));
            caltemp.Add(HelperTemperatureCalType.RTDS, new Pair("RTD " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.CalRTDSource"));
            caltemp.Add(HelperTemperatureCalType.TCM, new Pair("TC " + StringsManager.GetString("Measure"), "Wiring.Wirehelp.CalTCMeasure"));
            caltemp.Add(HelperTemperatureCalType.TCS, new Pair("TC " + StringsManager.GetString("Task_Output"), "Wiring.Wirehelp.CalTCSource"));
            
            temperatureWires = caltemp;
            #endregion

        }

        /// <summary>
        /// The body is empty, but calling it still runs the static constructor first, so the tables
        /// and their labels are built at the moment of this call rather than on the first show.
        /// </summary>
        public static void Initial() {
            
        }

        /// <summary>
        /// Gathers the pairs for the group, then shows them in a dialog. startIndex reaches the
        /// form unchanged for every group except CHANNEL, where it is shifted to follow removed
        /// entries.
        /// </summary>
        public static void show(HelperGroupType type, int startIndex) {
            List<Pair> wires = new List<Pair>();

            switch (type)
            {
                // Each case indexes channelWires with keys the static constructor always adds, so
                // these lookups find their entries.
                case HelperGroupType.EMV: {
                    wires.Add(channelWires[HelperType.V_Hz_Pulse_Switch_Measure]);
                    break;
                }
                case HelperGroupType.EMV24V: {
                    wires.Add(channelWires[HelperType.V_Hz_Pulse_Switch_Measure]);
                    wires.Add(channelWires[HelperType.V24V_Switch24V]);
                    break;
                }
                case HelperGroupType.EMMA: {
                    wires.Add(channelWires[HelperType.mA]);
                    wires.Add(channelWires[HelperType.mA24V]);
                    break;
                }
                case HelperGroupType.ESV: {
                    wires.Add(channelWires[HelperType.V_Pulse_Hz_Output]);
                    break;
                }
                case HelperGroupType.ESMA: {
                    wires.Add(channelWires[HelperType.mASRC]);
                    wires.Add(channelWires[HelperType.mASRCMeasure]);
                    wires.Add(channelWires[HelperType.mASink]);
                    wires.Add(channelWires[HelperType.mASinkMeasure]);
                    break;
                }
                case HelperGroupType.RTDM: {
                    wires.Add(channelWires[HelperType.RTDMeasure]);
                    break;
                }
                case HelperGroupType.RTDS: {
                    wires.Add(channelWires[HelperType.RTDOutput]);
                    break;
                }
                case HelperGroupType.TCM: {
                    wires.Add(channelWires[HelperType.TCMeasure]);
                    break;
                }
                case HelperGroupType.TCS: {
                    wires.Add(channelWires[HelperType.TCOutput]);
                    break;
                }
                case HelperGroupType.ACM: {
                    wires.Add(channelWires[HelperType.ACM]);
                    break;
                }
                case HelperGroupType.FIELDBUS: {
                    wires.Add(channelWires[HelperType.Fieldbus_IPower]);
                    wires.Add(channelWires[HelperType.Fieldbus_EPower]);

                    break;
                }
                case HelperGroupType.CURRENTOUTPUT: {
                    wires.Add(channelWires[HelperType.ExtOutput_24V]);
                    wires.Add(channelWires[HelperType.ExtOutput_mASRC]);
                    wires.Add(channelWires[HelperType.ExtOutput_mASink]);
                    
                    break;
                }
                case HelperGroupType.CHANNEL: {
                    // Works on a copy so that the HART and fieldbus removals apply to this call
                    // only; both host flags are read afresh on each call.
                    Dictionary<HelperType, Pair> confingedChannelWires = new Dictionary<HelperType,Pair>(channelWires);
                    if(!VALBERAHost.HARTEnable)
                    {
                        // Remove does nothing for a key that is absent; the count of 19 after
                        // these five removals holds because all five keys are always present in
                        // the copy.
                        confingedChannelWires.Remove(HelperType.HART_EPER);
                        confingedChannelWires.Remove(HelperType.HART_EPER_Loop);
                        confingedChannelWires.Remove(HelperType.HART_EPIR);
                        confingedChannelWires.Remove(HelperType.HART_IPIR);
                        confingedChannelWires.Remove(HelperType.HART_ValveOpeningGauge);
                        // A start index at or past the remaining 19 entries is moved back by the
                        // five removed ones, e.g. 21 becomes 16; lower values, including those of
                        // the removed entries themselves, stay as they are.
                        if(startIndex >= confingedChannelWires.Count)
                        {
                            startIndex -= 5;
                        }
                    }
                    if(!VALBERAHost.FieldbusEnable)
                    {
                        // Removes the two fieldbus entries, leaving 17 entries if HART was removed
                        // too, or 22 if it was kept.
                        confingedChannelWires.Remove(HelperType.Fieldbus_EPower);
                        confingedChannelWires.Remove(HelperType.Fieldbus_IPower);
                        // Same shift for the two fieldbus entries. It applies only when startIndex
                        // lands at or past one less than the count left after both removals.
                        if (startIndex >= confingedChannelWires.Count - 1)
                        {
                            // With HART also removed the test is startIndex >= 16, so the 16 from
                            // the earlier step becomes 14; with HART kept the test is startIndex
                            // >= 21, so 23 becomes 21.
                            startIndex -= 2;
                        }
                    }
                    // The list follows the copy's enumeration order, and the shifted startIndex
                    // travels with it to the form.
                    wires.AddRange(confingedChannelWires.Values);
                    break;
                }
                case HelperGroupType.TASK: {
                    // All seven task pairs, with no filtering by host flags.
                    wires.AddRange(taskWires.Values);
                    break;
                }
                // PressureChannel and ExPressureModule land here; the dialog still opens, with an
                // empty list.
                default: {
                    break;
                }
            }

            // The using block disposes the form once ShowDialog returns.
            using (WireDisplayNewForm form = new WireDisplayNewForm(wires, startIndex))
            {
                form.ShowDialog();
            };
        }

        
    }
    
}
