using System;
using System.Reflection;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using VALBERA.Core;

namespace VALBERA.SCPI
{
    /// <summary>
    /// The application's command table: each handler of this class under its command header.
    /// <para>
    /// Headers: where a handler's comment names its command ("SCPI命令:Date? ("Q")"), that header;
    /// the Trace and ...Beep handlers without one take their family's form (Trace_Start,
    /// OverRange_Beep), and Trace_Data takes a numeric suffix, as the handler reads one. These
    /// are written in capitals: they have no short form (their mixed case would give one-letter
    /// short forms that clash), and case is ignored, so "Touch_Beep?" is taken as written.
    /// Any other header comes from the handler's name: Get or Query makes a query ('?'), Set a
    /// setting, and Read (a reply) a query; other verbs (Write, Delete, Unpack) stay the first
    /// key; each further word is a key, in long form with its short form in capitals (the
    /// first four letters, three when the fourth is a vowel; words of up to four letters and
    /// abbreviations in capitals whole), as the Version? parameters show ("APPLication",
    /// "BT:FIRMware"); the words To, From, Is, Wi and Or and a last State are left out.
    /// </para>
    /// <para>
    /// Handlers are named, not referenced, so that the table builds while a handler's file is
    /// left out of the build; such a header stays unregistered and is answered as an undefined
    /// header.
    /// </para>
    /// </summary>
    public partial class SCPICommand
    {
        private struct CommandEntry
        {
            public readonly string Header;
            public readonly string Handler;

            public CommandEntry(string header, string handler)
            {
                this.Header = header;
                this.Handler = handler;
            }
        }

        private static readonly CommandEntry[] applicationCommands = new CommandEntry[]
            {
                // SCPICommand.ErrorQueueAndHart.cs
                new CommandEntry("HART:SUPPly:MODE?", "QueryHartSupplyMode"),
                new CommandEntry("HART:SUPPly:MODE", "SetHartSupplyMode"),
                new CommandEntry("HART:SEARch", "SetHartToSearch"),
                new CommandEntry("HART:DEVices?", "QueryHartDevices"),
                new CommandEntry("HART:CONNect:DEVice", "SetHartToConnectDevice"),
                new CommandEntry("HART:DEVice:CONNected?", "QueryHartDeviceConnected"),
                new CommandEntry("HART:DEVice:INFO?", "QueryHartDeviceInfo"),
                new CommandEntry("HART:DEVice:SENSor:INFO?", "QueryHartDeviceSensorInfo"),
                // SCPICommand.System.cs
                new CommandEntry("EXT_CON?", "GetExtOnlingStatus"),
                new CommandEntry("DEVICE_TYPE?", "GetModule"),
                new CommandEntry("DEVICE_TYPE", "SetModule"),
                new CommandEntry("SW_VERSION?", "GetSWVersion"),
                new CommandEntry("CHECK_CODE?", "GetCheckCode"),
                new CommandEntry("DIAGNOSIS_CODE?", "GetErrorCode"),
                new CommandEntry("HW_VERSION?", "GetHWVersion"),
                new CommandEntry("TRACE_CAT?", "QueryTraceCatalog"),
                new CommandEntry("TRACE_DATA#?", "QueryTraceData"),
                new CommandEntry("TRACE_START", "StartTrace"),
                new CommandEntry("TRACE_STOP", "StopTrace"),
                new CommandEntry("TRACE_STATE?", "QueryTraceState"),
                new CommandEntry("ERROR_MESSAGE?", "QueryErrorMessage"),
                new CommandEntry("SCREEN_LOCK?", "QueryScreenLockState"),
                new CommandEntry("SCREEN_LOCK", "SetScreenLockState"),
                new CommandEntry("VERSION?", "GetVersion"),
                new CommandEntry("DATE?", "GetSystemDate"),
                new CommandEntry("DATE", "SetSystemDate"),
                new CommandEntry("TIME?", "GetSystemTime"),
                new CommandEntry("TIME", "SetSystemTime"),
                new CommandEntry("TIME_FORMAT?", "GetSystemTimeFormat"),
                new CommandEntry("TIME_FORMAT", "SetSystemTimeFormat"),
                new CommandEntry("TOUCH_BEEP?", "QueryTouchBeepState"),
                new CommandEntry("TOUCH_BEEP", "SetTouchBeepState"),
                new CommandEntry("PROMPT_BEEP?", "QueryPromptBeepState"),
                new CommandEntry("PROMPT_BEEP", "SetPromptBeepState"),
                // SCPICommand.Calibrator.cs
                new CommandEntry("CALibrator:LOWer:OUTPut:VALue?", "GetCalibratorLowerOutputValue"),
                new CommandEntry("CALibrator:OUTPut:VALue", "SetCalibratorOutputValue"),
                new CommandEntry("CALibrator:OUTPut:VALue:RAW", "SetCalibratorOutputValueOrRaw"),
                new CommandEntry("CALibrator:OUTPut:FUNCtion?", "GetCalibratorOutputFunction"),
                new CommandEntry("CALibrator:OUTPut:FUNCtion", "SetCalibratorOutputFunction"),
                new CommandEntry("CALibrator:OUTPut:RANGe:INFO?", "GetCalibratorOutputRangeInfo"),
                new CommandEntry("CALibrator:OUTPut:TC:CONFig?", "GetCalibratorOutputTCConfig"),
                new CommandEntry("CALibrator:OUTPut:TC:CONFig", "SetCalibratorOutputTCConfig"),
                new CommandEntry("CALibrator:OUTPut:RTD:CONFig?", "GetCalibratorOutputRTDConfig"),
                new CommandEntry("CALibrator:OUTPut:RTD:CONFig", "SetCalibratorOutputRTDConfig"),
                new CommandEntry("CALibrator:OUTPut:PULSe:CONFig?", "GetCalibratorOutputPulseConfig"),
                // SCPICommand.OutputAndFiles.cs
                new CommandEntry("OUTPut:VALue?", "GetOutputValue"),
                new CommandEntry("OUTPut:FUNCtion?", "GetOutputFunction"),
                new CommandEntry("MMEMory:FREE:SIZE?", "QueryMMemoryFreeSize"),
                new CommandEntry("DISK:FREE:SIZE?", "QueryDiskFreeSize"),
                new CommandEntry("MMEMory:CATalog?", "QueryMMemoryCatalog"),
                new CommandEntry("FILE:EXISt?", "QueryFileIsExist"),
                new CommandEntry("DIRectory:EXISt?", "QueryDirectoryIsExist"),
                new CommandEntry("WRITe:FILE", "WriteFile"),
                new CommandEntry("READ:FILE?", "ReadFile"),
                new CommandEntry("UNPack:FILE", "UnpackFile"),
                new CommandEntry("DELete:FILE", "DeleteFile"),
                new CommandEntry("DELete:DIRectory", "DeleteDirectory"),
                new CommandEntry("WRITe:CONFig:FILE", "WriteToConfigFile"),
                new CommandEntry("READ:CONFig:FILE?", "ReadFromConfigFile"),
                new CommandEntry("WRITe:FILE:CHECk", "WriteFileWiCheck"),
                new CommandEntry("FILE:MD5?", "QueryFileMD5"),
                new CommandEntry("USB:DIRectory?", "QueryUsbDirectory"),
                // SCPICommand.cs
                new CommandEntry("ACMAC2:CALibrate:DATA?", "GetACMAC2CalibrateData"),
                new CommandEntry("ACMAC2:CALibrate:DATA", "SetACMAC2CalibrateData"),
                new CommandEntry("ACMAC:PARam:CALibrate:DATA", "SetACMACParamCalibrateData"),
                new CommandEntry("ACMAC:PARam:CALibrate:DATA?", "GetACMACParamCalibrateData"),
                // SCPICommand_SPME.cs
                new CommandEntry("CALibrator:OUTPut:PULSe:CONFig", "SetCalibratorOutputPulseConfig"),
                new CommandEntry("OUTPut:PULSe:STOP", "SetOutputPulseStop"),
                new CommandEntry("CALibrator:OUTPut:FREQuency:CONFig?", "GetCalibratorOutputFrequencyConfig"),
                new CommandEntry("CALibrator:OUTPut:FREQuency:CONFig", "SetCalibratorOutputFrequencyConfig"),
                new CommandEntry("ES:DA:CODE", "SetESDAcode"),
                new CommandEntry("SOURce:EXT:UNIT?", "GetSourceExtUnit"),
                new CommandEntry("SOURce:EXT:UNIT", "SetSourceExtUnit"),
                new CommandEntry("SOURce:EXT:DECimal?", "GetSourceExtDecimal"),
                new CommandEntry("SOURce:EXT:DECimal", "SetSourceExtDecimal"),
                new CommandEntry("SOURce:EXT:PTYPe?", "GetSourceExtPType"),
                new CommandEntry("SOURce:EXT:PTYPe", "SetSourceExtPType"),
                new CommandEntry("SOURce:PRESsure:STABled?", "QuerySourcePressureStabled"),
                new CommandEntry("SOURce:PRESsure:STABled:ENABle?", "QuerySourcePressureStabledEnable"),
                new CommandEntry("SOURce:PRESsure:STABled:ENABle", "SetSourcePressureStabledEnable"),
                new CommandEntry("SOURce:PRESsure:STABled:CONFig?", "QuerySourcePressureStabledConfig"),
                new CommandEntry("SOURce:PRESsure:STABled:CONFig", "SetSourcePressureStabledConfig"),
                new CommandEntry("SOURce:PRESsure:TARE:ENABle?", "QuerySourcePressureTareEnable"),
                new CommandEntry("SOURce:PRESsure:TARE:ENABle", "SetSourcePressureTareEnable"),
                new CommandEntry("SOURce:PRESsure:TARE:CONFig?", "QuerySourcePressureTareConfig"),
                new CommandEntry("SOURce:PRESsure:TARE:CONFig", "SetSourcePressureTareConfig"),
                // SCPICommands.cs
                new CommandEntry("OVERRANGE_BEEP?", "QueryOverRangeBeepState"),
                new CommandEntry("OVERRANGE_BEEP", "SetOverRangeBeepState"),
                new CommandEntry("STABLE_BEEP?", "QueryStableBeepState"),
                new CommandEntry("STABLE_BEEP", "SetStableBeepState"),
                new CommandEntry("SNAPSHOT_BEEP?", "QuerySnapshotBeepState"),
                new CommandEntry("SNAPSHOT_BEEP", "SetSnapshotBeepState"),
                new CommandEntry("SOUNd:VOLume?", "GetSoundVolume"),
                new CommandEntry("SOUNd:VOLume", "SetSoundVolume"),
                new CommandEntry("LANGuage?", "QueryLanguage"),
                new CommandEntry("LANGuage", "SetLanguage"),
                new CommandEntry("LANGuage:STR?", "QueryLanguageStr"),
                new CommandEntry("LANGuage:STR", "SetLanguageStr"),
                new CommandEntry("DISPlay:BRIGhtness?", "QueryDisplayBrightness"),
                new CommandEntry("DISPlay:BRIGhtness", "SetDisplayBrightness"),
                new CommandEntry("BATTery:ONLine?", "QueryBatteryOnline"),
                new CommandEntry("BATTery:STATus?", "QueryBatteryStatus"),
                new CommandEntry("BATTery:CAPacity?", "QueryBatteryCapacity"),
                new CommandEntry("BATTery:CURRent?", "QueryBatteryCurrent"),
                new CommandEntry("BATTery:BACKlight?", "QueryBatteryBacklight"),
                new CommandEntry("BATTery:BACKlight", "SetBatterryBacklightState"),
                new CommandEntry("BATTery:BACKlight:TIME?", "QueryBatteryBacklightTime"),
                new CommandEntry("BATTery:BACKlight:TIME", "SetBatteryBacklightTime"),
                new CommandEntry("BATTery:SLEep:TIME?", "QueryBatterySleepTime"),
                new CommandEntry("BATTery:SLEep:TIME", "SetBatterySleepTime"),
                new CommandEntry("BATTery:POWer:OFF:TIME?", "QueryBatteryPowerOffTime"),
                new CommandEntry("BATTery:POWer:OFF:TIME", "SetBatteryPowerOffTime"),
                new CommandEntry("BLUetooth?", "QueryBlueToothState"),
                new CommandEntry("BLUetooth", "SetBlueToothState"),
                new CommandEntry("BLUetooth:NAME?", "QueryBlueToothName"),
                new CommandEntry("BLUetooth:NAME", "SetBlueToothName"),
                new CommandEntry("CALibrator:OUTPut:VALue?", "GetCalibratorOutputValue"),
                new CommandEntry("CALibrator:TARGet:VALue?", "GetCalibratorTargetValue")
            };

        /// <summary>
        /// Registers the application's commands with ScpiListener and hands it the module command
        /// forwarding and the error beep.
        /// </summary>
        public static void InitialApplicationCommands()
        {
            ScpiListener listener = ScpiListener.Entity;
            foreach (CommandEntry entry in applicationCommands)
            {
                OnCommandEventHandler handler = CreateHandler<OnCommandEventHandler>(entry.Handler);
                if (handler != null)
                    listener.AddCommand(new SCommand(entry.Header, handler));
            }
            listener.ProcessCommandHandle = CreateHandler<Func<string, IClient, bool>>("ProcessForwardModuleCommand");
            listener.BeepAction = Sound.Error;
        }

        /// <summary>
        /// The system commands (*IDN?, *CLS, SYSTem:ERRor? ...).
        /// </summary>
        public static void InitialSystemCommands()
        {
            VALBERA.Communication.SCPI.SCPICommand.InitialSystemCommands();
        }

        private static T CreateHandler<T>(string name) where T : class
        {
            MethodInfo method = typeof(SCPICommand).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return method == null ? null : Delegate.CreateDelegate(typeof(T), method) as T;
        }
    }
}
