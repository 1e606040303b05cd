/*
 * Defines the main-board health checks and hands them to DiagnosisManager once, when the class is
 * first used. Each check is a DiagnosisItem whose delegate reads one live signal: a GPIO flag, a
 * module's online state, the battery, or a voltage in LiveData. The delegate then updates that
 * check's failure counter, stores a result on the item and returns whether the signal is good. The
 * counters are shared static state: consecutive bad readings raise them and one good reading
 * clears them. A check stores its alarm text only once its counter reaches 3. Which checks exist
 * is fixed by the host flags read at that time.
 */
namespace VALBERA.Diagnosis
{
    using SelreFen.Application.ExceptionV2;
    using VALBERA.Core;
    using VALBERA.Core.Power;
    using VALBERA.Core.Settings;
    using VALBERA.Diagnosis.Type;
    using VALBERA.Module;
    using VALBERA.Module.ADCurrent;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.Pressure;
    using VALBERA.Resources;
    using System;
    using System.Collections.Generic;

    public static class MainBoardMapping
    {
        private static ushort _countDigitalSouce;
        private static bool _digitalmASourceEnabled;
        private static ushort _countATMSensor;
        private static ushort _countACMComm;
        private static ushort _countEXTP_PWR;
        private static ushort _countBackLightSource;
        private static ushort _countExpertAC75V;
        private static ushort _countSystemSource;
        private static ushort _countSystem3V3;
        private static ushort _countBatteryComm;
        private static ushort _countBatteryLow;
        private static MainBoardLiveData m_liveData;
        private static int _decimals = 3;
        private static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();
        /// <summary>
        /// Compared against BatteryInfo.RemainingCapacity with &lt;=, so a capacity exactly equal
        /// to this value already counts as low.
        /// </summary>
        private static int SHUTDOWN_POWER_LIMIT = 0x1f4;

        static MainBoardMapping()
        {
            // Set before the items are built, so the digital source check passes without reading
            // LiveData until something enables it.
            DigitalmASourceEnabled = false;
            InitialItems();
            // Runs after InitialItems has filled the list, so the list passed holds every check
            // the host flags allowed.
            DiagnosisManager.Register(_diagItems);
        }

        /// <summary>
        /// Builds each check in turn and appends it to _diagItems. The ATM sensor and ACM checks
        /// are added only if their host flag is true at this moment, so changing a flag later
        /// neither adds nor removes them.
        /// </summary>
        private static void InitialItems()
        {
            // The id given to the item is also the id on every TException it stores, which keeps
            // this check's results apart from the others.
            DiagnosisItem system3V3Item = new DiagnosisItem(BoardType.MainBoard, 0x6f, 0x2710, delegate (DiagnosisItem _item) {
                bool is3V3Online = VALBERA.Core.Platform.Gpios.Is3P3VGood;
                // The counter only rises while it is at most 3, so it stays within 0 to 4. Any
                // good reading sets it back to 0, so only consecutive failures count. A failure
                // that arrives while the counter is already 4 leaves it at 4.
                if (!is3V3Online && (CountSystem3V3 <= 3))
                {
                    CountSystem3V3 = (ushort) (CountSystem3V3 + 1);
                }
                else if (is3V3Online)
                {
                    CountSystem3V3 = 0;
                }
                // Example: three bad reads in a row give 1, 2, 3, and only the third stores the
                // Exception111 alarm. A good read in between restarts the run from 0.
                if (CountSystem3V3 >= 3)
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x6f, RunningDiagnosisManager.LogOption, true, StringsManager.GetString("Exception111"), "", ""));
                }
                else
                {
                    // A result carrying only the id and empty texts replaces any earlier alarm
                    // result once the counter is below 3.
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x6f, "", "", ""));
                }
                // Returns the raw reading rather than the debounced state, so this can be false
                // while no alarm is stored yet.
                return is3V3Online;
            });
            _diagItems.Add(system3V3Item);
            // Reports two ids together in a MultiDiagnosisResult. The alarm text on 0x6e belongs
            // to the battery being offline, and the alarm text on 0x70 belongs to low capacity. At
            // most one of the two carries text on any pass.
            DiagnosisItem batteryItem = new DiagnosisItem(BoardType.MainBoard, 0x6e, 0x2710, delegate (DiagnosisItem _item) {
                bool powerOnline = false;
                if (PowerManager.IsBatteryOnline)
                {
                    // A battery that answers clears the offline run. The capacity counter uses the
                    // same debounce as the 3.3 V check.
                    CountBatteryComm = 0;
                    if ((PowerManager.BatteryInfo.RemainingCapacity <= SHUTDOWN_POWER_LIMIT) && (CountBatteryLow <= 3))
                    {
                        CountBatteryLow = (ushort) (CountBatteryLow + 1);
                    }
                    else if (PowerManager.BatteryInfo.RemainingCapacity > SHUTDOWN_POWER_LIMIT)
                    {
                        CountBatteryLow = 0;
                    }
                    // Example: if capacity is at or below the limit on three passes in a row, the
                    // counter reaches 3, 0x70 gets the Exception112 text and the check returns
                    // false. On the first two of those passes it still returns true.
                    if (CountBatteryLow >= 3)
                    {
                        powerOnline = false;
                        _item.DiagResult = new MultiDiagnosisResult(new List<TException> { new TException(0x6e, "", "", ""), new TException(0x70, RunningDiagnosisManager.LogOption, true, StringsManager.GetString("Exception112"), "", "") });
                    }
                    else
                    {
                        powerOnline = true;
                        _item.DiagResult = new MultiDiagnosisResult(new List<TException> { new TException(0x6e, "", "", ""), new TException(0x70, "", "", "") });
                    }
                }
                else
                {
                    powerOnline = false;
                    // The offline counter rises to at most 4, and 0x6e carries the Exception110
                    // text from the third pass on. The low counter is reset here, so a later low
                    // run after the battery returns starts from 0.
                    if (CountBatteryComm <= 3)
                    {
                        CountBatteryComm = (ushort) (CountBatteryComm + 1);
                    }
                    CountBatteryLow = 0;
                    if (CountBatteryComm >= 3)
                    {
                        _item.DiagResult = new MultiDiagnosisResult(new List<TException> { new TException(0x6e, RunningDiagnosisManager.LogOption, true, StringsManager.GetString("Exception110"), "", ""), new TException(0x70, "", "", "") });
                    }
                    else
                    {
                        _item.DiagResult = new MultiDiagnosisResult(new List<TException> { new TException(0x6e, "", "", ""), new TException(0x70, "", "", "") });
                    }
                }
                // True only when the battery is online and fewer than three low readings have come
                // in a row.
                return powerOnline;
            });
            _diagItems.Add(batteryItem);
            if (VALBERAHost.IsSupportPTypeChange)
            {
                // Same debounce as the 3.3 V check, but the alarm is built with DiagnosisOption
                // instead of LogOption.
                DiagnosisItem atmSensorItem = new DiagnosisItem(BoardType.MainBoard, 0x68, 0x2710, delegate (DiagnosisItem _item) {
                    bool sensorOnline = BMP.Entity.IsOnline;
                    if (!sensorOnline && (CountATMSensor <= 3))
                    {
                        CountATMSensor = (ushort) (CountATMSensor + 1);
                    }
                    else if (sensorOnline)
                    {
                        CountATMSensor = 0;
                    }
                    if (CountATMSensor >= 3)
                    {
                        _item.DiagResult = new SingleDiagnosisResult(new TException(0x68, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception104"), "", ""));
                    }
                    else
                    {
                        _item.DiagResult = new SingleDiagnosisResult(new TException(0x68, "", "", ""));
                    }
                    return sensorOnline;
                });
                _diagItems.Add(atmSensorItem);
            }
            if (VALBERAHost.ACMEnable)
            {
                // Three missed reads of the ACM module's online state in a row store the
                // Exception114 alarm, built with ProptAndLogOption.
                DiagnosisItem acmCommItem = new DiagnosisItem(BoardType.MainBoard, 0x72, 0x2710, delegate (DiagnosisItem _item) {
                    bool acmOnline = VALBERA.Module.ADCurrent.ADCurrent.Entity.IsOnline;
                    if (!acmOnline && (CountACMComm <= 3))
                    {
                        CountACMComm = (ushort) (CountACMComm + 1);
                    }
                    else if (acmOnline)
                    {
                        CountACMComm = 0;
                    }
                    if (CountACMComm >= 3)
                    {
                        _item.DiagResult = new SingleDiagnosisResult(new TException(0x72, RunningDiagnosisManager.ProptAndLogOption, true, StringsManager.GetString("Exception114"), "", ""));
                    }
                    else
                    {
                        _item.DiagResult = new SingleDiagnosisResult(new TException(0x72, "", "", ""));
                    }
                    return acmOnline;
                });
                _diagItems.Add(acmCommItem);
            }
            DiagnosisItem digitalSourceItem = new DiagnosisItem(BoardType.MainBoard, 0x73, 0x2710, delegate (DiagnosisItem _item) {
                // While disabled, the check returns true at once and touches neither its counter
                // nor the stored result, so the last stored result stays in place.
                if (!DigitalmASourceEnabled)
                {
                    return true;
                }
                // Both bounds are inclusive: 20 V and 28 V pass, while 19.9 V or 28.1 V each count
                // as one failure.
                bool mbSouceOnline = (m_liveData.Voltage_DigitalSouceModule >= DiagnosisParams.MB24VOnLowLimit) && (m_liveData.Voltage_DigitalSouceModule <= DiagnosisParams.MB24VOnHighLimit);
                if (!mbSouceOnline && (CountDigitalSouce <= 3))
                {
                    CountDigitalSouce = (ushort) (CountDigitalSouce + 1);
                }
                else if (mbSouceOnline)
                {
                    CountDigitalSouce = 0;
                }
                if (CountDigitalSouce >= 3)
                {
                    // The message is filled with the low limit, the high limit and the reading
                    // rounded to _decimals (3) places; for example, 18.12345 becomes 18.123.
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x73, RunningDiagnosisManager.LogOption, true, string.Format(StringsManager.GetString("Exception115"), new object[] { DiagnosisParams.MB24VOnLowLimit, DiagnosisParams.MB24VOnHighLimit, Math.Round((double) m_liveData.Voltage_DigitalSouceModule, _decimals) }), "", ""));
                }
                else
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x73, "", "", ""));
                }
                return mbSouceOnline;
            });
            _diagItems.Add(digitalSourceItem);
            DiagnosisItem backLightSourceItem = new DiagnosisItem(BoardType.MainBoard, 0x74, 0x2710, delegate (DiagnosisItem _item) {
                // In standby the check returns before reading anything, leaving its counter and
                // stored result as they were.
                if (PowerManager.IsStandByed)
                {
                    return true;
                }
                // Passes from 11 V to 18 V inclusive; a reading of 10.5 V counts as one failure.
                bool backlightOnline = (m_liveData.Voltage_BackLightSource >= DiagnosisParams.BACKLIGHTLowLimit) && (m_liveData.Voltage_BackLightSource <= DiagnosisParams.BACKLIGHTHighLimit);
                if (!backlightOnline && (CountBackLightSource <= 3))
                {
                    CountBackLightSource = (ushort) (CountBackLightSource + 1);
                }
                else if (backlightOnline)
                {
                    CountBackLightSource = 0;
                }
                if (CountBackLightSource >= 3)
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x74, RunningDiagnosisManager.LogOption, true, string.Format(StringsManager.GetString("Exception116"), new object[] { DiagnosisParams.BACKLIGHTLowLimit, DiagnosisParams.BACKLIGHTHighLimit, Math.Round((double) m_liveData.Voltage_BackLightSource, _decimals) }), "", ""));
                }
                else
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x74, "", "", ""));
                }
                return backlightOnline;
            });
            _diagItems.Add(backLightSourceItem);
            DiagnosisItem systemSourceItem = new DiagnosisItem(BoardType.MainBoard, 0x75, 0x2710, delegate (DiagnosisItem _item) {
                // The range is 3 V to 6 V inclusive, with the same three-in-a-row rule and message
                // layout as the backlight check.
                bool systemSourceOnline = (m_liveData.Voltage_SystemSource >= DiagnosisParams.SYSTEMELECTRICLowLimit) && (m_liveData.Voltage_SystemSource <= DiagnosisParams.SYSTEMELECTRICHighLimit);
                if (!systemSourceOnline && (CountSystemSource <= 3))
                {
                    CountSystemSource = (ushort) (CountSystemSource + 1);
                }
                else if (systemSourceOnline)
                {
                    CountSystemSource = 0;
                }
                if (CountSystemSource >= 3)
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x75, RunningDiagnosisManager.LogOption, true, string.Format(StringsManager.GetString("Exception117"), new object[] { DiagnosisParams.SYSTEMELECTRICLowLimit, DiagnosisParams.SYSTEMELECTRICHighLimit, Math.Round((double) m_liveData.Voltage_SystemSource, _decimals) }), "", ""));
                }
                else
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x75, "", "", ""));
                }
                return systemSourceOnline;
            });
            _diagItems.Add(systemSourceItem);
            DiagnosisItem expertAC75VItem = new DiagnosisItem(BoardType.MainBoard, 0x76, 0x2710, delegate (DiagnosisItem _item) {
                // With ACM disabled this is always true, so the counter resets to 0 and no alarm
                // is stored. Otherwise the reading must lie between 6 V and 9 V inclusive.
                bool express75VOnline = (!VALBERAHost.ACMEnable || ((m_liveData.Voltage_ExpertAC75V >= DiagnosisParams.EXPERT75VLowLimit) && (m_liveData.Voltage_ExpertAC75V <= DiagnosisParams.EXPERT75VHighLimit)));
                if (!express75VOnline && (CountExpertAC75V <= 3))
                {
                    CountExpertAC75V = (ushort) (CountExpertAC75V + 1);
                }
                else if (express75VOnline)
                {
                    CountExpertAC75V = 0;
                }
                if (CountExpertAC75V >= 3)
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x76, RunningDiagnosisManager.LogOption, true, string.Format(StringsManager.GetString("Exception118"), new object[] { DiagnosisParams.EXPERT75VLowLimit, DiagnosisParams.EXPERT75VHighLimit, Math.Round((double) m_liveData.Voltage_ExpertAC75V, _decimals) }), "", ""));
                }
                else
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x76, "", "", ""));
                }
                return express75VOnline;
            });
            _diagItems.Add(expertAC75VItem);
            DiagnosisItem extPowerItem = new DiagnosisItem(BoardType.MainBoard, 0x77, 0x2710, delegate (DiagnosisItem _item) {
                // Reads the EXTP flag GPIO; three false reads in a row store the Exception119
                // alarm.
                bool extpwrIsOnline = VALBERA.Core.Platform.Gpios.IsEXTPFLAGGood;
                if (!extpwrIsOnline && (CountEXTP_PWR <= 3))
                {
                    CountEXTP_PWR = (ushort) (CountEXTP_PWR + 1);
                }
                else if (extpwrIsOnline)
                {
                    CountEXTP_PWR = 0;
                }
                if (CountEXTP_PWR >= 3)
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x77, RunningDiagnosisManager.LogOption, true, StringsManager.GetString("Exception119"), "", ""));
                }
                else
                {
                    _item.DiagResult = new SingleDiagnosisResult(new TException(0x77, "", "", ""));
                }
                return extpwrIsOnline;
            });
            _diagItems.Add(extPowerItem);
        }

        /// <summary>
        /// The counter properties are public get/set wrappers, so code outside this class that
        /// writes one changes how many more bad reads the matching check needs before it alarms.
        /// </summary>
        public static ushort CountDigitalSouce
        {
            get
            {
                return _countDigitalSouce;
            }
            set
            {
                _countDigitalSouce = value;
            }
        }

        public static ushort CountATMSensor
        {
            get
            {
                return _countATMSensor;
            }
            set
            {
                _countATMSensor = value;
            }
        }

        public static ushort CountACMComm
        {
            get
            {
                return _countACMComm;
            }
            set
            {
                _countACMComm = value;
            }
        }

        public static ushort CountEXTP_PWR
        {
            get
            {
                return _countEXTP_PWR;
            }
            set
            {
                _countEXTP_PWR = value;
            }
        }

        public static ushort CountBackLightSource
        {
            get
            {
                return _countBackLightSource;
            }
            set
            {
                _countBackLightSource = value;
            }
        }

        public static ushort CountExpertAC75V
        {
            get
            {
                return _countExpertAC75V;
            }
            set
            {
                _countExpertAC75V = value;
            }
        }

        /// <summary>
        /// Gates the digital source check. It is false after class initialisation, and the check
        /// reads LiveData only while it is true.
        /// </summary>
        public static bool DigitalmASourceEnabled
        {
            get
            {
                return _digitalmASourceEnabled;
            }
            set
            {
                _digitalmASourceEnabled = value;
            }
        }

        /// <summary>
        /// The voltage checks read this each time they run, using whatever value is stored at that
        /// moment.
        /// </summary>
        public static MainBoardLiveData LiveData
        {
            get
            {
                return m_liveData;
            }
            set
            {
                m_liveData = value;
            }
        }

        public static ushort CountSystemSource
        {
            get
            {
                return _countSystemSource;
            }
            set
            {
                _countSystemSource = value;
            }
        }

        public static ushort CountSystem3V3
        {
            get
            {
                return _countSystem3V3;
            }
            set
            {
                _countSystem3V3 = value;
            }
        }

        public static ushort CountBatteryComm
        {
            get
            {
                return _countBatteryComm;
            }
            set
            {
                _countBatteryComm = value;
            }
        }

        public static ushort CountBatteryLow
        {
            get
            {
                return _countBatteryLow;
            }
            set
            {
                _countBatteryLow = value;
            }
        }
    }
}
