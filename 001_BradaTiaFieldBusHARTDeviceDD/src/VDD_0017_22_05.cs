/*
 * Maps a dual-input HART temperature transmitter onto the base temperature-device model. Property
 * getters and setters send device-specific commands through SendCommand, and the parsers
 * registered in the constructor decode each reply into cached HValueStatus fields. Before a
 * request, the helper marks the fields it expects to refresh as Invalid, and only a parser that
 * finds enough reply data marks them Good again, so getters that re-read on !IsGood retry after a
 * short reply. On the wire a sensor type is a class byte plus an index within that class, while
 * callers see flat codes from supportSensors01 and supportSensors02, and WriteSensorType and
 * GetFlatSensorType translate between the two by matching names. Writing either sensor's type
 * sends both sensors' settings in one Command 191 frame, so the other sensor's cached class and
 * type must be current.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Common;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Overrides the base transmitter's sensor properties. Apart from the two bias fields and
    /// _iLoopControlMode, the _i fields it reads and writes are inherited, since this class does
    /// not declare them.
    /// </summary>
    public class VDD_0017_22_05 : HartTemperatureTransmitterDevice
    {
        // 传感器自定义属性 1
        protected HValueStatus<float> _iSensor_Bias_01;

        // 传感器自定义属性 2
        protected HValueStatus<float> _iSensor_Bias_02;

        // 回路控制模式 type
        protected byte _iLoopControlMode;

        // 枚举类型
        enum MySensorClass : byte
        {
            /// <summary>
            /// Class codes as they appear in byte 0 of the Command 136/137 replies and in bytes 0
            /// and 2 of the Command 191 frame. MV, TC, RTD and OHMS each select the matching
            /// per-class dictionary below, and None (4) marks a sensor 2 that is switched off.
            /// </summary>
            MV = 0,
            TC = 1,
            RTD = 2,
            OHMS = 3,
            None = 4
        }

        // 温度类型的列表
        private Dictionary<byte, string> supportSensors01 = new Dictionary<byte, string>
            {
                { 0, "MV 125" },
                { 1, "MV 1200" },
                { 2, "TC Type E" },
                { 3, "TC Type J" },
                { 4, "TC Type K" },
                { 5, "TC Type N" },
                { 6, "TC Type T" },
                { 7, "TC Type S" },
                { 8, "TC Type R" },
                { 9, "TC Type B" },
                { 10, "RTD Pt 25" },
                { 11, "RTD Pt 100" },
                { 12, "RTD Pt 200" },
                { 13, "RTD Pt 500" },
                { 14, "RTD Pt 1000" },
                { 15, "OHMS 500" },
                { 16, "OHM 2K" },
                { 17, "OHM 3K" },
                { 18, "TC Type C (W5W26)" },
                { 19, "RTD Ni120" },
                { 20, "RTD Cu10" }
            };

        /// <summary>
        /// Flat codes for sensor 2: the same 0–20 entries as supportSensors01 plus 31 "None".
        /// supportSensors01 groups its codes in the ranges WriteSensorType tests: 0–1 MV, 2–9 and
        /// 18 TC, 10–14 and 19–20 RTD, 15–17 OHMS. Only this list contains "None", so
        /// GetFlatSensorType turns an unknown class or index into 31 for sensor 2. WriteSensorType
        /// treats 31 as the request to switch sensor 2 off.
        /// </summary>
        private Dictionary<byte, string> supportSensors02 = new Dictionary<byte, string>
            {
                { 0, "MV 125" },
                { 1, "MV 1200" },
                { 2, "TC Type E" },
                { 3, "TC Type J" },
                { 4, "TC Type K" },
                { 5, "TC Type N" },
                { 6, "TC Type T" },
                { 7, "TC Type S" },
                { 8, "TC Type R" },
                { 9, "TC Type B" },
                { 10, "RTD Pt 25" },
                { 11, "RTD Pt 100" },
                { 12, "RTD Pt 200" },
                { 13, "RTD Pt 500" },
                { 14, "RTD Pt 1000" },
                { 15, "OHMS 500" },
                { 16, "OHM 2K" },
                { 17, "OHM 3K" },
                { 18, "TC Type C (W5W26)" },
                { 19, "RTD Ni120" },
                { 20, "RTD Cu10" },
                { 31, "None" }
            };

        /// <summary>
        /// Each per-class list maps the index used on the wire within one class to a name. The
        /// names must equal the flat-list names character for character, because every translation
        /// in this class compares strings rather than computing offsets.
        /// </summary>
        protected Dictionary<byte, string> supportSensorsMV = new Dictionary<byte, string>
            {
                { 0, "MV 125" },
                { 1, "MV 1200" }
            };

        /// <summary>
        /// The flat code is not the TC index plus a fixed offset. Index 2 "TC Type K" is flat 4,
        /// but index 8 "TC Type C (W5W26)" is flat 18, after the RTD and OHMS blocks.
        /// </summary>
        protected Dictionary<byte, string> supportSensorsTC = new Dictionary<byte, string>
            {
                { 0, "TC Type E" },
                { 1, "TC Type J" },
                { 2, "TC Type K" },
                { 3, "TC Type N" },
                { 4, "TC Type T" },
                { 5, "TC Type S" },
                { 6, "TC Type R" },
                { 7, "TC Type B" },
                { 8, "TC Type C (W5W26)" }
            };

        /// <summary>
        /// Indices 0–4 correspond to flat 10–14. Indices 5 "RTD Ni120" and 6 "RTD Cu10" correspond
        /// to flat 19 and 20.
        /// </summary>
        protected Dictionary<byte, string> supportSensorsRTD = new Dictionary<byte, string>
            {
                { 0, "RTD Pt 25" },
                { 1, "RTD Pt 100" },
                { 2, "RTD Pt 200" },
                { 3, "RTD Pt 500" },
                { 4, "RTD Pt 1000" },
                { 5, "RTD Ni120" },
                { 6, "RTD Cu10" }
            };

        /// <summary>
        /// OHMS indices 0–2 correspond to flat codes 15–17. Note that only the first name is
        /// spelled "OHMS", so edits must keep both lists identical.
        /// </summary>
        protected Dictionary<byte, string> supportSensorsOHM = new Dictionary<byte, string>
            {
                { 0, "OHMS 500" },
                { 1, "OHM 2K" },
                { 2, "OHM 3K" }
            };

        // 线制类型的列表
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>
            {
                { 0, "2Wire" },
                { 1, "3Wire" },
                { 2, "4Wire" }
            };

        /// <summary>
        /// Sensor 2 offers only wire codes 0 and 1, returned by GetSensor02WiresNames.
        /// supportWires1 above adds code 2, "4Wire", and a sensor 1 RTD set to code 2 makes
        /// WriteSensorType switch sensor 2 off.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>
            {
                { 0, "2Wire" },
                { 1, "3Wire" }
            };

        // CJC Type类型
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>
            {
                { 0, "Internal" },
                { 2, "Fixed" }
            };

        // 回路控制模式类型
        private Dictionary<byte, string> supportLoopControlMode = new Dictionary<byte, string>
            {
                { 0, "Average" },
                { 1, "Differential" },
                { 2, "Sensor 1" },
                { 3, "Sensor 2" },
                { 4, "Redundant" },
                { 5, "Split Range" },
            };

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="hart">HART 通讯对象</param>
        /// <param name="uniqIdentifier">物理位号</param>
        public VDD_0017_22_05(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Each parser below is referenced only from this table, keyed by command number, so a
            // new reply needs both a SendCommand call and an entry here. Command31_ParseData,
            // under key 31, tells the trim replies apart by ExCommand.
            TemperatureSensorsCommandParsers[135] = Command135_ParseData;
            TemperatureSensorsCommandParsers[136] = Command136_ParseData;
            TemperatureSensorsCommandParsers[137] = Command137_ParseData;
            TemperatureSensorsCommandParsers[179] = Command179_ParseData;
            TemperatureSensorsCommandParsers[185] = Command185_ParseData;
            TemperatureSensorsCommandParsers[188] = Command188_ParseData;
            TemperatureSensorsCommandParsers[189] = Command189_ParseData;
            TemperatureSensorsCommandParsers[191] = Command191_ParseData;
            TemperatureSensorsCommandParsers[193] = Command193_ParseData;
            TemperatureSensorsCommandParsers[194] = Command194_ParseData;
            TemperatureSensorsCommandParsers[197] = Command197_ParseData;
            TemperatureSensorsCommandParsers[202] = Command202_ParseData;
            TemperatureSensorsCommandParsers[203] = Command203_ParseData;
            TemperatureSensorsCommandParsers[31] = Command31_ParseData;
            // The (byte) casts leave the key values 130, 131 and 133 unchanged. They are the same
            // numbers as the uncast literals above.
            TemperatureSensorsCommandParsers[(byte)130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[(byte)131] = Command131_ParseData;
            TemperatureSensorsCommandParsers[(byte)133] = Command133_ParseData;
        }

        #region 值解析函数
        /// <summary>
        /// Command135 Read Sensor CJC Sensor Specification
        /// </summary>
        private HartError Command135_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 20 00 00 01 XX XX
            // XX XX 42 96 00 00
            if (rcvFrame.DataCount >= 12)
            {
                // At least 12 data bytes are needed because the fixed value is read from bytes
                // 8–11, and the CJC type is byte 5. A shorter reply leaves both fields at whatever
                // status the sending helper set, Invalid after ReadSensorsExtraConfiguration.
                _iCJC_Type_01.Value = rcvFrame.Data[5];
                _iCJC_Type_01.Status = HValueStatus.Good;

                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }

            // Parsers here never report an error. A short or empty reply shows only as fields that
            // stay not Good, which the !IsGood checks in the getters then retry.
            return HartError.NoError;
        }

        /// <summary>
        /// Command136 Read Sensor 1 Configuration
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 41 00 00 07 XX 09 01 46 1C 00 00 3E 23 33 33
            if (rcvFrame.DataCount >= 11)
            {
                // Layout: byte 0 class, byte 1 type, byte 2 wire code, bytes 3–6 two-wire offset
                // and bytes 7–10 bias, hence the 11-byte minimum. Byte 1 is stored as received,
                // without the GetFlatSensorType translation that Command191_ParseData applies to
                // the same field.
                _iSensor_Class_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Class_Type_01.Status = HValueStatus.Good;

                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.Good;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;

                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;

                // The bias lives only in this class's own field and is exposed through
                // iSensor_Bias_01. ReadSensorConfig(1) invalidates it together with the other four
                // sensor 1 values.
                _iSensor_Bias_01.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
                _iSensor_Bias_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command137 Read Sensor 2 Configuration
        /// </summary>
        private HartError Command137_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 41 00 00 07 XX 09 01 46 1C 00 00 3E 23 33 33
            if (rcvFrame.DataCount >= 11)
            {
                // Same layout as Command 136, filling the sensor 2 fields. ReadSensorConfig(2)
                // invalidated all five of them before the request.
                _iSensor_Class_Type_02.Value = rcvFrame.Data[0];
                _iSensor_Class_Type_02.Status = HValueStatus.Good;

                _iSensor_Type_02.Value = rcvFrame.Data[1];
                _iSensor_Type_02.Status = HValueStatus.Good;

                _iWire_02.Value = rcvFrame.Data[2];
                _iWire_02.Status = HValueStatus.Good;

                _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;

                _iSensor_Bias_02.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
                _iSensor_Bias_02.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command179 Read Sensor Info
        /// </summary>
        private HartError Command179_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 0c 00 00 38 XX XX XX XX XX XX XX XX XX XX XX XX 
            // XX XX XX XX
            if (rcvFrame.DataCount > 0)
            {
                // Three consecutive four-byte floats: sensor 1 upper limit at offset 0, sensor 1
                // lower limit at 4 and sensor 2 upper limit at 8. The sensor 2 lower limit comes
                // from Command 185 instead. The branch runs whenever DataCount is above zero.
                _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_Upper_Limit_01.Status = HValueStatus.Good;

                _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Lower_Limit_01.Status = HValueStatus.Good;

                _iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_Upper_Limit_02.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command185 Read Sensor 2 Info
        /// </summary>
        private HartError Command185_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 0c 00 00 38 XX XX XX XX XX XX XX XX XX XX XX XX 
            // XX XX XX XX
            if (rcvFrame.DataCount > 0)
            {
                // Only sensor 2's lower limit is carried here, as the float at offset 0.
                // ReadSensorInfo2 invalidates just this one field.
                _iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_Lower_Limit_02.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command188 Read Control Loop Mode
        /// </summary>
        private HartError Command188_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 0c 00 00 38 XX 00 XX XX XX XX XX XX XX XX XX XX 
            // XX XX XX XX XX XX
            if (rcvFrame.DataCount > 0)
            {
                // The loop mode is a plain byte without a status flag. A reply with no data leaves
                // the previous value, 0 before the first successful read, which
                // GetLoopControlModeName names "Average".
                _iLoopControlMode = rcvFrame.Data[0];
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command189 Write Control Loop Mode
        /// </summary>
        private HartError Command189_ParseData(HartFrame rcvFrame)
        {
            // 02 xx 00 0c 00 00 38 XX 00 XX XX XX XX XX XX XX XX XX XX 
            // XX XX XX XX XX XX
            if (rcvFrame.DataCount > 0)
            {
                // The write reply echoes the mode, so the same field is updated as for a read.
                _iLoopControlMode = rcvFrame.Data[0];
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command191 Write Sensor Type
        /// </summary>
        private HartError Command191_ParseData(HartFrame rcvFrame)
        {
            // 报文过短
            if (rcvFrame.DataCount >= 4)
            {
                // The reply carries the four bytes WriteSensorType sent: class and in-class index
                // for sensor 1, then for sensor 2. Each pair is turned back into a flat code, so
                // bytes {2,1,1,2} give sensor 1 flat 11 "RTD Pt 100" and sensor 2 flat 4 "TC Type
                // K".
                _iSensor_Class_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Class_Type_01.Status = HValueStatus.Good;

                _iSensor_Type_01.Value = GetFlatSensorType(rcvFrame.Data[0], rcvFrame.Data[1], supportSensors01);
                _iSensor_Type_01.Status = HValueStatus.Good;

                _iSensor_Class_Type_02.Value = rcvFrame.Data[2];
                _iSensor_Class_Type_02.Status = HValueStatus.Good;

                _iSensor_Type_02.Value = GetFlatSensorType(rcvFrame.Data[2], rcvFrame.Data[3], supportSensors02);
                _iSensor_Type_02.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 由类别和类别内索引得到平铺列表中的传感器类型
        /// </summary>
        private byte GetFlatSensorType(byte sensorClass, byte index, Dictionary<byte, string> flatList)
        {
            // Class bytes outside 0–3, including None (4), leave classList null. Any index then
            // falls through to the name "None".
            Dictionary<byte, string> classList = null;
            switch (sensorClass)
            {
                case (byte)MySensorClass.MV:
                    classList = supportSensorsMV;
                    break;
                case (byte)MySensorClass.TC:
                    classList = supportSensorsTC;
                    break;
                case (byte)MySensorClass.RTD:
                    classList = supportSensorsRTD;
                    break;
                case (byte)MySensorClass.OHMS:
                    classList = supportSensorsOHM;
                    break;
            }

            // An unknown class or an index missing from its class list becomes "None". For
            // example, class 4 with index 0 gives "None", which supportSensors02 maps to 31.
            string name = (classList != null && classList.ContainsKey(index)) ? classList[index] : "None";
            // The dictionaries map code to name, so finding a code by name needs a linear scan.
            // The first entry whose name matches wins.
            foreach (var keyValue in flatList)
            {
                if (keyValue.Value.Equals(name))
                {
                    return keyValue.Key;
                }
            }

            // Reached when the name is absent from the flat list. For sensor 1 this holds for
            // every "None" case, so class 4 with index 0 returns 0 and SensorType01 would report
            // "MV 125".
            return index;
        }

        /// <summary>
        /// Command193 Write Sensor 1 Wires
        /// </summary>
        private HartError Command193_ParseData(HartFrame rcvFrame)
        {
            // 设置成功无RETURN，无实际数据的返回

            // 报文过短
            if (rcvFrame.DataCount > 0)
            {
                // WriteWires sends the wire code as the only data byte, and the reply's byte 0
                // holds the code again.
                _iWire_01.Value = rcvFrame.Data[0];
                _iWire_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command194 Write Sensor 2 Wires
        /// </summary>
        private HartError Command194_ParseData(HartFrame rcvFrame)
        {
            // 设置成功无RETURN，无实际数据的返回

            // 报文过短
            if (rcvFrame.DataCount > 0)
            {
                // Sensor 2 counterpart of the Command 193 parser, refreshing _iWire_02 after
                // WriteWires(2, ...).
                _iWire_02.Value = rcvFrame.Data[0];
                _iWire_02.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command197 Written CJC type
        /// </summary>
        private HartError Command197_ParseData(HartFrame rcvFrame)
        {
            // 设置成功无RETURN，无实际数据的返回

            // 报文过短
            if (rcvFrame.DataCount > 0)
            {
                // Refreshes only the CJC type. The fixed value keeps its own status, because
                // WriteCjCType invalidated just this field.
                _iCJC_Type_01.Value = rcvFrame.Data[0];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command202 Write CJC Fixed Value
        /// </summary>
        private HartError Command202_ParseData(HartFrame rcvFrame)
        {
            // 设置成功无RETURN，无实际数据的返回

            // 报文过短
            if (rcvFrame.DataCount >= 4)
            {
                // Reads the fixed value back from the four reply bytes that WriteCJCFixedValue
                // sent.
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command203 Written Sensor 1 Configuration
        /// </summary>
        private HartError Command203_ParseData(HartFrame rcvFrame)
        {
            // 设置成功无RETURN，无实际数据的返回

            // 报文过短
            if (rcvFrame.DataCount >= 4)
            {
                // Only sensor 1's offset is refreshed here. Sensor2WireOffset01's setter sends
                // this command without first invalidating the cache.
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }


        /// <summary>
        /// Command31(0164E4) Read Sensor Trim
        /// </summary>
        private HartError Command31_ParseData(HartFrame rcvFrame)
        {
            // Response

            if (rcvFrame.DataCount > 0)
            {
                // ExCommand selects which trim value the reply holds. An ExCommand matching no
                // case leaves every field untouched.
                switch (rcvFrame.ExCommand)
                {
                    // 0xfd16 and 0xfd17 are the codes that WriteSensorTrimUpperLimit and
                    // WriteSensorTrimLowerLimit pass to SendCommand. Each reply carries one float
                    // at offset 0.
                    case 0xfd16:// Command0164E6 命令
                        if (rcvFrame.DataCount >= 4)  // 报文过短
                        {
                            _iSensor_Trim_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                            _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Good;
                        }
                        break;
                    case 0xfd17:// Command0164E7 命令
                        if (rcvFrame.DataCount >= 4)  // 报文过短
                        {
                            _iSensor_Trim_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                            _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Good;
                        }
                        break;
                    // 0xfd18 and 0xfd19 fill the sensor 2 trim limits one at a time, in the same
                    // way as the two sensor 1 cases above.
                    case 0xfd18:// Command0164E8 命令
                        if (rcvFrame.DataCount >= 4)  // 报文过短
                        {
                            _iSensor_Trim_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                            _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Good;
                        }
                        break;
                    case 0xfd19:// Command0164E9 命令
                        if (rcvFrame.DataCount >= 4)  // 报文过短
                        {
                            _iSensor_Trim_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                            _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Good;
                        }
                        break;
                    case 0xfd1a:// Command0164EA 命令
                        // 0xfd1a carries both sensor 1 limits, upper at offset 0 and lower at 4,
                        // so it needs eight bytes. ReadSensorTrimLimit sends this code, and it
                        // invalidated both fields beforehand.
                        if (rcvFrame.DataCount >= 8)  // 报文过短
                        {
                            _iSensor_Trim_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                            _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Good;
                            _iSensor_Trim_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                            _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Good;
                        }
                        break;
                    // 0xfd1b is the sensor 2 twin of 0xfd1a, with the same offsets and the same
                    // eight-byte minimum.
                    case 0xfd1b:// Command0164EB 命令
                        if (rcvFrame.DataCount >= 8)  // 报文过短
                        {
                            _iSensor_Trim_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                            _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Good;
                            _iSensor_Trim_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                            _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Good;
                        }
                        break;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Command130 Trim Sensor 1 Upper Point
        /// </summary>
        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            // The trim and restore commands 130, 131 and 133 leave no state to update. Their
            // parsers accept any frame and report success.
            return HartError.NoError;
        }

        /// <summary>
        /// Command131 Trim Sensor 1 Lower Point
        /// </summary>
        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// Command133 Restore Sensor 1 Factory Trim
        /// </summary>
        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// Reports TrimInfoMode.Value to the base class. GetTrimInfo below supplies the values by
        /// reading sensor 1's trim limits.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Value; }
        }

        /// <summary>
        /// 第二路传感器开关标志
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            // Fixed at true, so sensor 2 properties are always offered, even when the device
            // reports class None for it.
            get { return true; }
        }

        #endregion

        #region 属性读写

        /// <summary>
        /// 传感器 1 类型
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                SensorClass st = SensorClass.UnknownAndInValid;

                // Re-reads Command 136 only while the cached class is not Good, for example after
                // ReadSensorConfig or WriteSensorType invalidated it. A Good cache is returned
                // without a request.
                if (!_iSensor_Class_Type_01.IsGood)
                {
                    HartError err = ReadSensorConfig(1);
                    ManagerPropertyHartError("SensorClassType01", err, false);
                }

                if (_iSensor_Class_Type_01.IsGood)
                {
                    // Class 4 (None) and any unknown byte fall to default and keep
                    // UnknownAndInValid.
                    switch (_iSensor_Class_Type_01.Value)
                    {
                        case (byte)MySensorClass.MV:
                            st = SensorClass.MV;
                            break;
                        case (byte)MySensorClass.TC:
                            st = SensorClass.TC;
                            break;
                        case (byte)MySensorClass.RTD:
                            st = SensorClass.RTD;
                            break;
                        case (byte)MySensorClass.OHMS:
                            st = SensorClass.OHMS;
                            break;

                            // None / None 无温度传感器
                        default:
                            break;
                    }
                }

                return st;
            }
            // The assigned value is ignored. The class changes by writing a sensor type, whose
            // Command 191 reply sets the class field.
            protected set
            {

            }
        }

        /// <summary>
        /// 传感器 2 类型
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                SensorClass st = SensorClass.UnknownAndInValid;

                // Same lazy re-read as for sensor 1, using Command 137.
                if (!_iSensor_Class_Type_02.IsGood)
                {
                    HartError err = ReadSensorConfig(2);
                    ManagerPropertyHartError("SensorClassType02", err, false);
                }

                if (_iSensor_Class_Type_02.IsGood)
                {
                    switch (_iSensor_Class_Type_02.Value)
                    {
                        case (byte)MySensorClass.MV:
                            st = SensorClass.MV;
                            break;
                        case (byte)MySensorClass.TC:
                            st = SensorClass.TC;
                            break;
                        case (byte)MySensorClass.RTD:
                            st = SensorClass.RTD;
                            break;
                        case (byte)MySensorClass.OHMS:
                            st = SensorClass.OHMS;
                            break;
                        // None is listed explicitly here, but it yields the same UnknownAndInValid
                        // as the default branch.
                        case (byte)MySensorClass.None:
                            st = SensorClass.UnknownAndInValid;
                            break;

                        default:
                            break;
                    }
                }

                return st;
            }
            protected set
            {

            }
        }


        /// <summary>
        /// 温度传感器测量值 1
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float value;

                // Sends a request on every access. The out value is returned whatever err holds,
                // and err is only handed to ManagerPropertyHartError.
                HartError err = ReadVolatileTV(true, out value);
                ManagerPropertyHartError("SensorValue01", err, false);

                return value;
            }
        }

        /// <summary>
        /// 温度传感器测量值 2
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                float value;

                // Sensor 2's measurement comes from ReadVolatileFV, where sensor 1 uses
                // ReadVolatileTV.
                HartError err = ReadVolatileFV(true, out value);
                ManagerPropertyHartError("SensorValue02", err, false);

                return value;
            }
        }

        /// <summary>
        /// 温度传感器单位 1
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte value;

                // Reads the unit through the base PV unit helpers, and the setter writes through
                // WritePVUnit.
                HartError err = ReadPVUnitCode(false, out value);
                ManagerPropertyHartError("SensorUnit01", err, false);

                return value;
            }
            set
            {
                HartError err = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }

        /// <summary>
        /// 例：MV125
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                // Always sends Command 136, even when the cache is Good. The value field is
                // returned regardless of its status, so a failed read yields the last value
                // stored.
                HartError err = ReadSensorConfig(1);
                ManagerPropertyHartError("SensorType01", err, false);

                return _iSensor_Type_01.Value;
            }
            set
            {
                // WriteSensorType sends both sensors' settings. After this call the class and type
                // of both sensors are invalid until the Command 191 reply arrives.
                HartError err = WriteSensorType(1, value);
                ManagerPropertyHartError("SensorType01", err, true);
            }
        }

        /// <summary>
        /// 例：MV125
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                // Always sends Command 137 and returns the value field whatever its status. A 137
                // reply stores the raw in-class index, not a flat code.
                HartError err = ReadSensorConfig(2);
                ManagerPropertyHartError("SensorType02", err, false);

                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError err = WriteSensorType(2, value);
                ManagerPropertyHartError("SensorType02", err, true);
            }
        }

        /// <summary>
        /// 传感器 1 线制类型,参照手册115页
        /// </summary>
        public override byte Wires01
        {
            get
            {
                // Reads the configuration only when the wire cache is not Good. A Good cache
                // avoids sending Command 136.
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadSensorConfig(1);
                    ManagerPropertyHartError("Wires01", err, false);
                }

                return _iWire_01.Value;
            }
            set
            {
                // For an MV or TC sensor, wire codes above 2 are dropped without a command or an
                // error report. Reading SensorClassType01 here may itself send Command 136 when
                // its cache is not Good.
                if (value > 2 && (SensorClassType01 == SensorClass.MV || SensorClassType01 == SensorClass.TC))
                {
                    return;
                }

                HartError err = WriteWires(1, value);
                ManagerPropertyHartError("Wires01", err, true);
            }
        }

        /// <summary>
        /// 传感器 2 线制类型
        /// </summary>
        public override byte Wires02
        {
            get
            {
                if (!_iWire_02.IsGood)
                {
                    HartError err = ReadSensorConfig(2);
                    ManagerPropertyHartError("Wires02", err, false);
                }

                return _iWire_02.Value;
            }
            set
            {
                // Same guard as Wires01, based on sensor 2's class, which may trigger Command 137.
                if (value > 2 && (SensorClassType02 == SensorClass.MV || SensorClassType02 == SensorClass.TC))
                {
                    return;
                }

                HartError err = WriteWires(2, value);
                ManagerPropertyHartError("Wires02", err, true);
            }
        }

        /// <summary>
        /// CJC 固定值是否使能
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            // True only while sensor 1 is a thermocouple. Evaluating it can send Command 136
            // through SensorClassType01.
            get { return SensorClassType01 == SensorClass.TC; }
        }

        /// <summary>
        /// CJC 类型
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                // Sends Command 135 on every read. That refreshes the fixed value as well as the
                // type.
                HartError err = ReadSensorsExtraConfiguration();
                ManagerPropertyHartError("CJCType01", err, false);

                return _iCJC_Type_01.Value;
            }
            set
            {
                HartError err = WriteCjCType(value);
                ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        /// <summary>
        /// CJC 固定值
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                // Sends Command 135 only when the fixed value is not Good. A preceding CJCType01
                // read has usually refreshed it already.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError err = ReadSensorsExtraConfiguration();
                    ManagerPropertyHartError("CJCFixedValue01", err, false);
                }

                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError err = WriteCJCFixedValue(value);
                ManagerPropertyHartError("CJCFixedValue01", err, true);
            }
        }

        /// <summary>
        /// 是否能够设置传感器 1 的 2 线制偏移
        /// 如果type为RTD，且wire是2线制，才能设置2线制线制电阻值，使得设置生效。
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Returns false unless both the type and wire values report Good status. Then it
                // is true only for RTD or OHMS with wire code 0, which supportWires1 names
                // "2Wire".
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                {
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.OHMS)
                        && iWire_01.Value == 0;
                }

                return false;
            }
        }

        /// <summary>
        /// 传感器 2 是否可以设置2线制偏移
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                // Same rule for sensor 2, where wire code 0 is also "2Wire" in supportWires2.
                if (iSensor_Type_02.Status == HValueStatus.Good && iWire_02.Status == HValueStatus.Good)
                {
                    return (SensorClassType02 == SensorClass.RTD || SensorClassType02 == SensorClass.OHMS)
                        && iWire_02.Value == 0;
                }
                return false;
            }
        }
        /// <summary>
        /// 2 线制偏移值 1
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                // Every read sends Command 136, which also refreshes the class, type, wire and
                // bias of sensor 1.
                HartError err = ReadSensorConfig(1);
                ManagerPropertyHartError("Sensor2WireOffset01", err, false);

                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError err = WriteSensor2WireOffset01(value);
                ManagerPropertyHartError("Sensor2WireOffset01", err, true);
            }
        }

        /// <summary>
        /// 2 线制偏移值 2
        /// </summary>
        public override float Sensor2WireOffset02
        {
            get
            {
                // Every read sends Command 137 and returns the value field whatever its status.
                HartError err = ReadSensorConfig(2);
                ManagerPropertyHartError("Sensor2WireOffset02", err, false);

                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError err = WriteSensor2WireOffset02(value);
                ManagerPropertyHartError("Sensor2WireOffset02", err, true);
            }
        }

        /// <summary>
        /// 温度传感器上限值 1 (连接双路 MV 传感器，且 Loop Control Mode 设定为 Split Range，此处为 Sensor 1 上限值)
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                // Each of the three limit getters served by Command 179 sends it again. A single
                // reply refreshes all three fields.
                HartError err = ReadSensorInfo();
                ManagerPropertyHartError("SensorUpperLimit01", err, false);

                return _iSensor_Upper_Limit_01.Value;
            }
        }

        /// <summary>
        /// 温度传感器下限值 1 (连接双路 MV 传感器，且 Loop Control Mode 设定为 Split Range，此处为 Sensor 1 下限值)
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                HartError err = ReadSensorInfo();
                ManagerPropertyHartError("SensorLowerLimit01", err, false);

                return _iSensor_Lower_Limit_01.Value;
            }
        }

        /// <summary>
        /// 传感器 2 上限值 (连接双路 MV 传感器，且 Loop Control Mode 设定为 Split Range)
        /// </summary>
        public override float SensorUpperLimit02
        {
            get
            {
                HartError err = ReadSensorInfo();
                ManagerPropertyHartError("SensorUpperLimit02", err, false);

                return _iSensor_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// 传感器 2 下限值 2 (连接双路 MV 传感器，且 Loop Control Mode 设定为 Split Range)
        /// </summary>
        public override float SensorLowerLimit02
        {
            get
            {
                // Sensor 2's lower limit is the only one read through Command 185.
                HartError err = ReadSensorInfo2();
                ManagerPropertyHartError("SensorLowerLimit02", err, false);

                return _iSensor_Lower_Limit_02.Value;
            }
        }
        /// <summary>
        /// 传感器微调上限值 1
        /// </summary>
        public override float SensorTrimUpperLimit01
        {
            get
            {
                // Both trim getters send the 0xfd1a request, which fills upper and lower together.
                HartError err = ReadSensorTrimLimit();
                ManagerPropertyHartError("SensorTrimUpperLimit01", err, false);

                return _iSensor_Trim_Upper_Limit_01.Value;
            }
            set
            {
                // Invalidates only the upper limit before sending. The 0xfd16 reply restores it
                // through Command31_ParseData.
                HartError err = WriteSensorTrimUpperLimit(value);
                ManagerPropertyHartError("SensorTrimUpperLimit01", err, true);
            }
        }

        /// <summary>
        /// 传感器微调下限值 1
        /// </summary>
        public override float SensorTrimLowerLimit01
        {
            get
            {
                HartError err = ReadSensorTrimLimit();
                ManagerPropertyHartError("SensorTrimLowerLimit01", err, false);

                return _iSensor_Trim_Lower_Limit_01.Value;
            }
            set
            {
                HartError err = WriteSensorTrimLowerLimit(value);
                ManagerPropertyHartError("SensorTrimLowerLimit01", err, true);
            }
        }

        /// <summary>
        /// 温度传感器 1 下限微调值 -- 不可读，采用写默认值
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                // The assigned value is discarded. Command 131 goes out without data, and its
                // parser ignores the reply.
                HartError err = WriteLowerTrimValue();
                ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 温度传感器 1 上限微调值 -- 不可读，采用写默认值
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                // The value is discarded here too. Command 130 is sent without data.
                HartError err = WriteUpperTrimValue();
                ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 温度传感器 1 微调恢复  -- 不可读，采用写默认值
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                // Any assigned byte triggers Command 133 with no data.
                HartError err = ResetSensorTrim();
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }
        #endregion

        #region 私有属性读写
        /// <summary>
        /// 传感器自定义属性 1
        /// </summary>
        public HValueStatus<float> iSensor_Bias_01
        {
            // Exposes the bias cache filled by Command 136. The protected setter replaces the
            // stored field itself.
            get { return _iSensor_Bias_01; }
            protected set { _iSensor_Bias_01 = value; }
        }

        /// <summary>
        /// 传感器自定义属性 2
        /// </summary>
        public HValueStatus<float> iSensor_Bias_02
        {
            get { return _iSensor_Bias_02; }
            protected set { _iSensor_Bias_02 = value; }
        }

        /// <summary>
        /// 回路控制模式
        /// </summary>
        public string LoopControlMode
        {
            get
            {
                // Sends Command 188 on every read. A reply byte outside 0–5 yields an empty name,
                // and a reply without data names the previous byte.
                HartError err = ReadControlLoopMode();
                ManagerPropertyHartError("LoopControlMode", err, true);
                return GetLoopControlModeName(_iLoopControlMode);
            }
        }
        #endregion

        #region 私有命令操作方法

        /// <summary>
        /// 读取CJC 属性 和 CJC固定值属性
        /// </summary>
        private HartError ReadSensorsExtraConfiguration()
        {
            // 下发前设置为无效状态
            _iCJC_Type_01.Status = HValueStatus.Invalid;
            // Both CJC values are invalidated because the single Command 135 reply carries both.
            _iCJC_Fixed_Value_01.Status = HValueStatus.Invalid;

            // Command 135 Read Sensor CJC Sensor Specification
            return SendCommand(135, null);
        }

        /// <summary>
        /// 写入CJC 属性
        /// </summary>
        private HartError WriteCjCType(byte cjcType)
        {
            // 下发前设置为无效状态
            _iCJC_Type_01.Status = HValueStatus.Invalid;

            // Command 197 Writes CJC type
            return SendCommand(197, new byte[] { cjcType });
        }

        /// <summary>
        /// 写指定 CJC 固定值
        /// </summary>
        private HartError WriteCJCFixedValue(float value)
        {
            // 下发前设置为无效状态
            _iCJC_Fixed_Value_01.Status = HValueStatus.Invalid;

            // Uses Hart.FloatToBytes, while the offset and trim writers build their bytes with
            // BitConverter and Array.Reverse.
            return SendCommand(202, Hart.FloatToBytes(value));
        }

        /// <summary>
        /// 读取传感器配置信息属性 包含：
        /// iSensor_Class_Type_01
        /// iSensor_Type_01
        /// iWire_01
        /// iSensor_2Wire_Offset_01
        /// </summary>
        private HartError ReadSensorConfig(int sensorNo)
        {
            // Invalidates all five values that the 136 or 137 reply carries. Only the parser sets
            // them back to Good, so a short reply leaves them to be re-read.
            if (sensorNo == 1)
            {
                // 下发前设置为无效状态
                _iSensor_Class_Type_01.Status = HValueStatus.Invalid;
                _iSensor_Type_01.Status = HValueStatus.Invalid;
                _iWire_01.Status = HValueStatus.Invalid;
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Invalid;
                _iSensor_Bias_01.Status = HValueStatus.Invalid;

                return SendCommand(136, null);
            }
            else if (sensorNo == 2)
            {
                // 下发前设置为无效状态
                _iSensor_Class_Type_02.Status = HValueStatus.Invalid;
                _iSensor_Type_02.Status = HValueStatus.Invalid;
                _iWire_02.Status = HValueStatus.Invalid;
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Invalid;
                _iSensor_Bias_02.Status = HValueStatus.Invalid;

                return SendCommand(137, null);
            }

            // A sensor number other than 1 or 2 sends nothing and reports NoError.
            return HartError.NoError;
        }

        /// <summary>
        /// 写入传感器类型
        /// </summary>
        private HartError WriteSensorType(int sensorNo, byte type)
        {
            // Frame layout: buf[0] sensor 1 class, buf[1] sensor 1 in-class index, buf[2] sensor 2
            // class, buf[3] sensor 2 in-class index. A type matching no branch leaves the affected
            // bytes at zero.
            byte[] buf = new byte[4];

            switch (sensorNo)
            {
                // 写传感器1
                case 1:
                    // ohm
                    if (type >= 15 && type <= 17)
                    {
                        // Flat codes 15–17 are the OHMS block of supportSensors01. The loop finds
                        // the in-class index whose name matches, for example flat 16 "OHM 2K"
                        // gives index 1.
                        buf[0] = (byte)MySensorClass.OHMS;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsOHM)
                        {
                            if (keyValue.Value.Equals(supportSensors01[type]))
                            {
                                buf[1] = keyValue.Key;
                            }
                        }

                        // Sensor 2 keeps its cached setting only when its class is OHMS. Any other
                        // class is sent as None with index 0, switching sensor 2 off.
                        switch (_iSensor_Class_Type_02.Value)
                        {
                            case (byte)MySensorClass.OHMS:
                                buf[2] = (byte)MySensorClass.OHMS;
                                // std::map导出有时乱序,需要遍历map查找索引
                                foreach (var keyValue in supportSensorsOHM)
                                {
                                    // The lookup requires the cached sensor 2 type to be a key of
                                    // supportSensors02, otherwise the Dictionary indexer throws
                                    // KeyNotFoundException.
                                    if (keyValue.Value.Equals(supportSensors02[_iSensor_Type_02.Value]))
                                    {
                                        buf[3] = keyValue.Key;
                                    }
                                }
                                break;

                            // 传感器 2 默认无
                            default:
                                buf[2] = (byte)MySensorClass.None;
                                buf[3] = 0;
                                break;
                        }
                    }
                    else if (type == 0 || type == 1)
                    {
                        // Flat codes 0 and 1 are MV. Sensor 2 is kept only if its cached class is
                        // also MV.
                        buf[0] = (byte)MySensorClass.MV;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsMV)
                        {
                            if (keyValue.Value.Equals(supportSensors01[type]))
                            {
                                buf[1] = keyValue.Key;
                            }
                        }

                        switch (_iSensor_Class_Type_02.Value)
                        {
                            case (byte)MySensorClass.MV:
                                buf[2] = (byte)MySensorClass.MV;
                                // std::map导出有时乱序,需要遍历map查找索引
                                foreach (var keyValue in supportSensorsMV)
                                {
                                    if (keyValue.Value.Equals(supportSensors02[_iSensor_Type_02.Value]))
                                    {
                                        buf[3] = keyValue.Key;
                                    }
                                }
                                break;

                            // 传感器 2 默认无
                            default:
                                buf[2] = (byte)MySensorClass.None;
                                buf[3] = 0;
                                break;
                        }
                    }
                    // tc
                    else if ((type >= 2 && type <= 9) || type == 18)
                    {
                        // Thermocouple flat codes. Sensor 2 is kept when its cached class is TC or
                        // RTD, and anything else becomes None.
                        buf[0] = (byte)MySensorClass.TC;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsTC)
                        {
                            if (keyValue.Value.Equals(supportSensors01[type]))
                            {
                                buf[1] = keyValue.Key;
                            }
                        }

                        switch (_iSensor_Class_Type_02.Value)
                        {
                            case (byte)MySensorClass.TC:
                                buf[2] = (byte)MySensorClass.TC;
                                // std::map导出有时乱序,需要遍历map查找索引
                                foreach (var keyValue in supportSensorsTC)
                                {
                                    if (keyValue.Value.Equals(supportSensors02[_iSensor_Type_02.Value]))
                                    {
                                        buf[3] = keyValue.Key;
                                    }
                                }
                                break;
                            case (byte)MySensorClass.RTD:
                                // std::map导出有时乱序,需要遍历map查找索引
                                buf[2] = (byte)MySensorClass.RTD;
                                foreach (var keyValue in supportSensorsRTD)
                                {
                                    if (keyValue.Value.Equals(supportSensors02[_iSensor_Type_02.Value]))
                                    {
                                        buf[3] = keyValue.Key;
                                    }
                                }
                                break;

                            // 传感器 2 默认无
                            default:
                                buf[2] = (byte)MySensorClass.None;
                                buf[3] = 0;
                                break;
                        }
                    }
                    // rtd
                    else if ((type >= 10 && type <= 14) || (type >= 19 && type <= 20))
                    {
                        // For RTD, WriteSensorType(1, 11) gives buf[0]=2 and buf[1]=1. With sensor
                        // 2 cached as TC flat 4, buf becomes {2,1,1,2}.
                        buf[0] = (byte)MySensorClass.RTD;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsRTD)
                        {
                            if (keyValue.Value.Equals(supportSensors01[type]))
                            {
                                buf[1] = keyValue.Key;
                            }
                        }

                        switch (_iSensor_Class_Type_02.Value)
                        {
                            case (byte)MySensorClass.TC:
                                buf[2] = (byte)MySensorClass.TC;
                                // std::map导出有时乱序,需要遍历map查找索引
                                foreach (var keyValue in supportSensorsTC)
                                {
                                    if (keyValue.Value.Equals(supportSensors02[_iSensor_Type_02.Value]))
                                    {
                                        buf[3] = keyValue.Key;
                                    }
                                }
                                break;
                            case (byte)MySensorClass.RTD:
                                // std::map导出有时乱序,需要遍历map查找索引
                                buf[2] = (byte)MySensorClass.RTD;
                                foreach (var keyValue in supportSensorsRTD)
                                {
                                    if (keyValue.Value.Equals(supportSensors02[_iSensor_Type_02.Value]))
                                    {
                                        buf[3] = keyValue.Key;
                                    }
                                }
                                break;

                            // 传感器 2 默认无
                            default:
                                buf[2] = (byte)MySensorClass.None;
                                buf[3] = 0;
                                break;
                        }
                    }
                    break;

                // 写传感器2
                case 2:
                    // For a sensor 2 write, sensor 1's class and index are re-encoded from the
                    // cache. If sensor 1's cached class matches no case, buf[0] and buf[1] stay 0.
                    switch (_iSensor_Class_Type_01.Value)
                    {
                        case (byte)MySensorClass.OHMS:
                            buf[0] = (byte)MySensorClass.OHMS;
                            // std::map导出有时乱序,需要遍历map查找索引
                            foreach (var keyValue in supportSensorsOHM)
                            {
                                if (keyValue.Value.Equals(supportSensors01[_iSensor_Type_01.Value]))
                                {
                                    buf[1] = keyValue.Key;
                                }
                            }
                            break;
                        case (byte)MySensorClass.MV:
                            buf[0] = (byte)MySensorClass.MV;
                            // std::map导出有时乱序,需要遍历map查找索引
                            foreach (var keyValue in supportSensorsMV)
                            {
                                if (keyValue.Value.Equals(supportSensors01[_iSensor_Type_01.Value]))
                                {
                                    buf[1] = keyValue.Key;
                                }
                            }
                            break;
                        case (byte)MySensorClass.TC:
                            buf[0] = (byte)MySensorClass.TC;
                            // std::map导出有时乱序,需要遍历map查找索引
                            foreach (var keyValue in supportSensorsTC)
                            {
                                if (keyValue.Value.Equals(supportSensors01[_iSensor_Type_01.Value]))
                                {
                                    buf[1] = keyValue.Key;
                                }
                            }
                            // CJC 类型为 1 时，传感器 2 设为 None
                            if (CJCType01 == 1)
                            {
                                // Reading CJCType01 sends Command 135. When it reports 1, the
                                // requested type is replaced by 31, so sensor 2 is switched off.
                                type = 31;
                            }
                            break;
                        case (byte)MySensorClass.RTD:
                            buf[0] = (byte)MySensorClass.RTD;
                            // std::map导出有时乱序,需要遍历map查找索引
                            foreach (var keyValue in supportSensorsRTD)
                            {
                                if (keyValue.Value.Equals(supportSensors01[_iSensor_Type_01.Value]))
                                {
                                    buf[1] = keyValue.Key;
                                }
                            }
                            // Wire为4线制时，传感器 2 设为 None
                            if (Wires01 == 2)
                            {
                                // Wires01 code 2 is "4Wire" in supportWires1, and sensor 2 is then
                                // switched off the same way.
                                type = 31;
                            }
                            break;
                    }

                    // ohm
                    if (type >= 15 && type <= 17)
                    {
                        // The requested sensor 2 type is mapped by the same ranges as for sensor
                        // 1, but always looked up in supportSensors02.
                        buf[2] = (byte)MySensorClass.OHMS;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsOHM)
                        {
                            if (keyValue.Value.Equals(supportSensors02[type]))
                            {
                                buf[3] = keyValue.Key;
                            }
                        }
                    }
                    else if (type == 0 || type == 1)
                    {
                        buf[2] = (byte)MySensorClass.MV;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsMV)
                        {
                            if (keyValue.Value.Equals(supportSensors02[type]))
                            {
                                buf[3] = keyValue.Key;
                            }
                        }
                    }
                    // tc
                    else if ((type >= 2 && type <= 9) || type == 18)
                    {
                        buf[2] = (byte)MySensorClass.TC;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsTC)
                        {
                            if (keyValue.Value.Equals(supportSensors02[type]))
                            {
                                buf[3] = keyValue.Key;
                            }
                        }
                    }
                    // rtd
                    else if ((type >= 10 && type <= 14) || (type >= 19 && type <= 20))
                    {
                        buf[2] = (byte)MySensorClass.RTD;
                        // std::map导出有时乱序,需要遍历map查找索引
                        foreach (var keyValue in supportSensorsRTD)
                        {
                            if (keyValue.Value.Equals(supportSensors02[type]))
                            {
                                buf[3] = keyValue.Key;
                            }
                        }
                    }
                    // none
                    else if (type == 31)
                    {
                        // Type 31 sends class None with index 0. With sensor 1 cached as MV flat 1
                        // "MV 1200", the frame is {0,1,4,0}.
                        buf[2] = (byte)MySensorClass.None;
                        buf[3] = 0;
                    }
                    break;
            }

            // The four class and type caches are invalidated only after buf is built, because
            // building it reads them. The Command 191 reply sets all four back to Good.
            _iSensor_Class_Type_01.Status = HValueStatus.Invalid;
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iSensor_Class_Type_02.Status = HValueStatus.Invalid;
            _iSensor_Type_02.Status = HValueStatus.Invalid;

            return SendCommand(191, buf);
        }

        /// <summary>
        /// 写传感器相连的线制
        /// </summary>
        private HartError WriteWires(int sensorNo, byte wire)
        {
            // Invalidates only the wire cache of the chosen sensor. A sensor number other than 1
            // or 2 sends nothing and returns NoError.
            if (sensorNo == 1)
            {
                _iWire_01.Status = HValueStatus.Invalid;
                return SendCommand(193, new byte[] { wire });           // Command 193 Write Sensor 1 Wires
            }
            else if (sensorNo == 2)
            {
                _iWire_02.Status = HValueStatus.Invalid;
                return SendCommand(194, new byte[] { wire });           // Command 194 Write Sensor 2 Wires
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 写传感器 1 2线制偏移
        /// </summary>
        private HartError WriteSensor2WireOffset01(float value)
        {
            // BitConverter yields the host byte order, and reversing it gives the most significant
            // byte first on a little-endian host. For example, 1.5f becomes 3F C0 00 00.
            byte[] byteFloat = BitConverter.GetBytes(value);

            Array.Reverse(byteFloat);

            List<byte> buf = new List<byte>();
            buf.AddRange(byteFloat);

            return SendCommand(203, buf.ToArray());
        }

        /// <summary>
        /// 写传感器 2 2线制偏移
        /// </summary>
        private HartError WriteSensor2WireOffset02(float value)
        {
            byte[] byteFloat = BitConverter.GetBytes(value);

            Array.Reverse(byteFloat);

            List<byte> buf = new List<byte>();
            buf.AddRange(byteFloat);

            // Sensor 2's offset goes out as Command 204, built the same way as the sensor 1 frame.
            return SendCommand(204, buf.ToArray());
        }

        /// <summary>
        /// 读取上下限相关信息
        /// </summary>
        private HartError ReadSensorInfo()
        {
            // 下发前设置为无效状态
            _iSensor_Lower_Limit_01.Status = HValueStatus.Invalid;
            // The three fields carried by the Command 179 reply are invalidated together.
            _iSensor_Upper_Limit_01.Status = HValueStatus.Invalid;
            _iSensor_Upper_Limit_02.Status = HValueStatus.Invalid;

            return SendCommand(179, null);
        }

        /// <summary>
        /// 读取传感器 2 上下限相关信息
        /// </summary>
        private HartError ReadSensorInfo2()
        {
            // 下发前设置为无效状态
            _iSensor_Lower_Limit_02.Status = HValueStatus.Invalid;

            return SendCommand(185, null);
        }

        /// <summary>
        /// 根据传感器类型获取传感器类型名称
        /// </summary>
        /// <param name="sensorClassType">传感器类型</param>
        /// <returns>获取传感器类型名称</returns>
        protected SensorClass GetSensorClass(byte sensorClassType)
        {
            // Gives the same class mapping as the SensorClassType getters but works on any byte
            // passed in, without reading the device.
            switch (sensorClassType)
            {
                case (byte)MySensorClass.MV:
                    return SensorClass.MV;
                case (byte)MySensorClass.TC:
                    return SensorClass.TC;
                case (byte)MySensorClass.RTD:
                    return SensorClass.RTD;
                case (byte)MySensorClass.OHMS:
                    return SensorClass.OHMS;
                case (byte)MySensorClass.None:
                    return SensorClass.UnknownAndInValid;

                default:
                    return SensorClass.UnknownAndInValid;
            }
        }

        /// <summary>
        /// 读取传感器微调值信息属性
        /// </summary>
        private HartError ReadSensorTrimLimit()
        {
            // 下发前设置为无效状态
            _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Invalid;
            // Only sensor 1's trim limits are invalidated, matching the 0xfd1a reply, which
            // carries just those two.
            _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Invalid;

            // Command 31, Request 0x0164EA Read Sensor Trim 
            return SendCommand((ushort)0xfd1a, null);
        }

        /// <summary>
        /// 写入微调 Upper Limit 值 
        /// </summary>
        private HartError WriteSensorTrimUpperLimit(float value)
        {
            // Same float encoding as WriteSensor2WireOffset01, with the most significant byte
            // first on a little-endian host.
            byte[] byteFloat = BitConverter.GetBytes(value);
            Array.Reverse(byteFloat);
            List<byte> buf = new List<byte>();
            buf.AddRange(byteFloat);

            // 下发前设置为无效状态
            _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Invalid;

            // Command 31, Request 0x0164E6 Request Sensor Trim Upper Limit
            return SendCommand((ushort)0xfd16, buf.ToArray());
        }

        /// <summary>
        /// 写入微调 Lower Limit 值
        /// </summary>
        private HartError WriteSensorTrimLowerLimit(float value)
        {
            // The lower limit uses the same four-byte encoding. The 0xfd17 reply restores its
            // status.
            byte[] byteFloat = BitConverter.GetBytes(value);
            Array.Reverse(byteFloat);
            List<byte> buf = new List<byte>();
            buf.AddRange(byteFloat);

            // 下发前设置为无效状态
            _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Invalid;

            // Command 31, Request 0x0164E7 Request Sensor Trim Lower Limit
            return SendCommand((ushort)0xfd17, buf.ToArray());
        }

        /// <summary>
        /// 写入微调下限值
        /// </summary>
        private HartError WriteLowerTrimValue()
        {
            // The request carries no data, so the trim point is chosen by the device, not by this
            // code.
            return SendCommand(131, null);
        }

        /// <summary>
        /// 写入微调上限值
        /// </summary>
        private HartError WriteUpperTrimValue()
        {
            return SendCommand(130, null);
        }

        /// <summary>
        /// 微调值复位
        /// </summary>
        private HartError ResetSensorTrim()
        {
            // Restore carries no data. The cached trim limits are not invalidated, so they show
            // old values until the next read.
            return SendCommand(133, null);
        }

        /// <summary>
        /// 读取回路控制模式
        /// </summary>
        private HartError ReadControlLoopMode()
        {
            // The reply byte goes to _iLoopControlMode through Command188_ParseData.
            return SendCommand(188, null);
        }

        /// <summary>
        /// 写入回路控制模式
        /// </summary>
        private HartError WriteControlLoopMode(byte loopcontrol)
        {
            // Sends the mode as one data byte, and Command189_ParseData stores the echoed byte.
            return SendCommand(189, new byte[] { loopcontrol });
        }

        #endregion

        /// <summary>
        /// 获取微调值信息
        /// </summary>
        /// <param name="sensorNo">传感器编号 1-- 传感器1、2-- 传感器2</param>
        /// <param name="trimInfo">微调值</param>
        /// <param name="lrv">低微调值</param>
        /// <param name="urv">高微调值</param>
        public override bool GetTrimInfo(int sensorNo, out String[] trimInfo, out float lrv, out float urv)
        {
            bool isSucceed = false;
            // The base call supplies lrv and urv, which this method leaves as the base set them.
            // Only trimInfo is replaced.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            // 测量值微调
            trimInfo = null;
            // Each property read sends the 0xfd1a request, so two requests go out. Both read
            // sensor 1 whatever sensorNo is.
            float lt = SensorTrimLowerLimit01;
            float ur = SensorTrimUpperLimit01;

            // Order is upper then lower. ToString uses the current culture, so 1.5 may appear as
            // "1,5".
            trimInfo = new String[] { ur.ToString(), lt.ToString() };
            isSucceed = true;

            // Returns true on every path, even when the trim reads failed.
            return isSucceed;
        }

        /// <summary>
        /// 获取回路控制模式类型的名称
        /// </summary>
        public string GetLoopControlModeName(byte value)
        {
            // Codes 0–5 have names, and any other byte returns string.Empty.
            if (supportLoopControlMode.ContainsKey(value))
            {
                return supportLoopControlMode[value];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 传感器类型命令说明 获取传感器类型名称
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>获取传感器类型名称</returns>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportSensors01.ContainsKey(value))
                {
                    return supportSensors01[value];
                }
                else
                {
                    return base.GetSensorName(sensorNo, value);
                }
            }
            else if (sensorNo == 2)
            {
                // Checks the cached class byte, not its status. A stale None still yields "None"
                // whatever value is passed.
                if (_iSensor_Class_Type_02.Value == (byte)MySensorClass.None)
                {
                    return "None";
                }

                if (supportSensors02.ContainsKey(value))
                {
                    return supportSensors02[value];
                }
                else
                {
                    return base.GetSensorName(sensorNo, value);
                }
            }
            else
            {
                return base.GetSensorName(sensorNo, value);
            }
        }

        /// <summary>
        /// 传感器类型命令说明 获取传感器类型的列表
        /// </summary>
        /// <param name="sensorNo">传感器通道号</param>
        /// <returns>获取传感器类型的列表</returns>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                // Returns the field's own dictionary, not a copy. A caller that changes it also
                // changes the lookups in WriteSensorType and GetFlatSensorType.
                return supportSensors01;
            }
            else if (sensorNo == 2)
            {
                return supportSensors02;
            }
            else
            {
                return new Dictionary<byte, string>();
            }
        }

        /// <summary>
        /// 线制命令说明 返回线制类型名称的列表
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>线制类型名称</returns>
        public override string GetWiresName(byte value)
        {
            // Names come from the three-entry sensor 1 list for any caller, and codes outside 0–2
            // go to the base.
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }

        /// <summary>
        /// 线制命令说明 返回线制类型的列表
        /// </summary>
        /// <returns>返回线制类型的列表</returns>
        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }

        /// <summary>
        /// 获取传感器2的线制类型的名称列表
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            // Returns the two-entry list, so a sensor 2 selection cannot offer "4Wire".
            return supportWires2;
        }

        /// <summary>
        /// 获取线制固定为 2线的名称
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> dic = new Dictionary<byte, string>();

            // A new dictionary holding only code 0, "2Wire", copied by value from supportWires1.
            dic.Add(0, supportWires1[0]);

            return dic;
        }

        /// <summary>
        /// 获取CJC类型的名称
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>线制类型名称</returns>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                // Only keys 0 and 2 have names here, so code 1 is named by the base class.
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                else
                {
                    return base.GetCJCTypeName(1, value);
                }
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// 获取CJC类型的名称列表
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // The same two-entry list is returned for any sensorNo, although GetCJCTypeName names
            // types only for sensor 1.
            return supportCJCTypes01;
        }
    }
}
