/*
 * Drives a single-channel HART temperature transmitter through commands 0x84, 0x85, 0x8A and 0x8B,
 * built on the base temperature device class. The constructor registers reply parsers that copy
 * frame bytes into HValueStatus fields and mark them Good. The request helpers mark the same
 * fields Bad before sending, so a Good status means a reply was parsed since the last request. The
 * overridden properties route reads and writes through these helpers and pass each error code to
 * ManagerPropertyHartError. A sensor trim writes two calibration points: it keeps one existing
 * point and replaces the other with a reference value and the live reading. Lookup methods map
 * sensor, wiring, cold-junction and status codes to display names.
 */
namespace VALBERA.FieldBus.HART.Device.DD
{
    using System.Collections.Generic;
    using VALBERA.FieldBus.HART.Common;
    using VALBERA.FieldBus.HARTDD.Parser.Common;

    /// <summary>
    /// HART 智能温度变送器通用模块通过 DD 语法实现。
    /// </summary>
    public class TestDD : HartTemperatureTransmitterDevice
    {
        #region Fields        
        /// <summary>
        /// 参考值
        /// </summary>
        private float _refValue;

        /// <summary>
        /// 待调校值
        /// </summary>
        private float _dutValue;

        /// <summary>
        /// Trim point count reported by the device. Command138_ParseData fills it, and
        /// ReadTrimPointCount and WriteTrimPointCount mark it Bad before sending.
        /// </summary>
        protected HValueStatus<byte> _iSensor_TrimPointCount;
        /// <summary>
        /// Device-under-test reading paired with the lowest reference value that ReadTrimPoints
        /// found among the stored trim points.
        /// </summary>
        protected HValueStatus<float> _iSensor_TrimPointDutLower;
        /// <summary>
        /// Device-under-test reading paired with the highest reference value that ReadTrimPoints
        /// found among the stored trim points.
        /// </summary>
        protected HValueStatus<float> _iSensor_TrimPointDutUpper;
        #endregion

        #region Supporteds
        /// <summary>
        /// 支持的传感器列表 x1
        /// </summary>
        private Dictionary<byte, string> supportSensors01;

        /// <summary>
        /// 支持的传感器接线制式
        /// </summary>
        private Dictionary<byte, string> supportWires1;

        /// <summary>
        /// 支持的冷端补偿类型 x1
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes01;

        /// <summary>
        /// 支持的传感器状态列表
        /// </summary>
        private Dictionary<byte, string> supportStatus;
        #endregion

        /// <summary>
        /// 初始化一个新的 TestDD 类的新实例。
        /// </summary>
        /// <param name="hart"></param>
        /// <param name="uniqIdentifier"></param>
        public TestDD(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            // NaN stands for "no trim point decoded yet". Command139_ParseData overwrites both
            // values, and ReadTrimPoint copies them out only after a successful send.
            _refValue = float.NaN;
            _dutValue = float.NaN;

            // 支持的传感器列表
            supportSensors01 = new Dictionary<byte, string>()
            {
                { 1, "0_500R" },
                { 2, "0_4000R" },
                { 3, "CU50" },
                { 4, "CU100" },
                { 5, "PT100" },
                { 6, "PT1000" },
                { 7, "100MV" },
                { 8, "B_TC" },
                { 9, "E_TC" },
                { 10, "J_TC" },
                { 11, "K_TC" },
                { 12, "N_TC" },
                { 13, "R_TC" },
                { 14, "S_TC" },
                { 15, "T_TC" }
            };

            // 支持的传感器接线制式
            supportWires1 = new Dictionary<byte, string>()
            {
                { 2, "2Wire" },
                { 3, "3Wire" },
                { 4, "4Wire" }
            };

            // 支持的冷端补偿类型 x1
            supportCJCTypes01 = new Dictionary<byte, string>()
            {
                { 0, "COLD DISABLE" },
                { 1, "COLD INTER" },
                { 2, "COLD EXTER" }
            };

            // 支持的传感器状态列表
            supportStatus = new Dictionary<byte, string>()
            {
                { 0, "IO SUCCESS" },
                { 1, "IO UNDER RANGE" },
                { 2, "IO OVER RANGE" },
                { 4, " IO CHANNEL OPEN" },
                { 8, " IO SHORT CIRCUIT" },
                { 16, " IO CFG ERROR" },
                { 32, " IO UNSUP DATA" },
                { 64, " IO COLD TEMP ERROR" },
                { 128, " IO AD DA ERROR" },
            };

            // The parser keys match the command codes sent below, written in hex: 0x84 = 132, 0x85
            // = 133, 0x8A = 138, 0x8B = 139.
            TemperatureSensorsCommandParsers[132] = Command132_ParseData;
            TemperatureSensorsCommandParsers[133] = Command133_ParseData;
            TemperatureSensorsCommandParsers[138] = Command138_ParseData;
            TemperatureSensorsCommandParsers[139] = Command139_ParseData;
        }

        #region Command CallBack
        /// <summary>
        /// 读取变送器传感器类型，接线制式，冷端补偿类型命令应答报文解析。
        /// </summary>
        /// <param name="rcvFrame">应答帧</param>
        /// <returns>命令执行错误代码</returns>
        private HartError Command132_ParseData(HartFrame rcvFrame)
        {
            // 1 + 1 + 1 + 2 + 1 + 1 + 4 = 13
            if (rcvFrame.DataCount > 13)
            {
                // Reply layout as decoded here: sensor type at byte 0, wiring at byte 2,
                // cold-junction type at byte 4, sensor status at byte 5, and the 4-byte
                // cold-junction fixed value at bytes 10–13. The check DataCount > 13 therefore
                // guarantees that byte 13 exists.
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.Good;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;

                _iCJC_Type_01.Value = rcvFrame.Data[4];
                _iCJC_Type_01.Status = HValueStatus.Good;

                _iSensor_Status_01.Value = rcvFrame.Data[5];
                _iSensor_Status_01.Status = HValueStatus.Good;

                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 10);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }

            // A short frame leaves every field untouched and still returns NoError. The statuses
            // that ReadSensorConfigData set to Bad then stay Bad, which makes the cached-value
            // getters re-read next time.
            return HartError.NoError;
        }

        /// <summary>
        /// 修改传感器类型、接线方式或冷端补偿类型命令应答报文解析。
        /// </summary>
        /// <param name="rcvFrame">应答帧</param>
        /// <returns>命令执行错误代码</returns>
        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            // The 0x85 reply uses the same layout as the request built in WriteSensorType: a
            // leading byte, then type, wiring, CJC type and a 4-byte float at bytes 4–7. This
            // parser does not touch the sensor status.
            if (rcvFrame.DataCount > 7)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.Good;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;

                _iCJC_Type_01.Value = rcvFrame.Data[3];
                _iCJC_Type_01.Status = HValueStatus.Good;

                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 读取变送器校准点个数命令应答报文解析
        /// </summary>
        /// <param name="rcvFrame">应答帧</param>
        /// <returns>命令执行错误代码</returns>
        private HartError Command138_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 1)
            {
                // Byte 1 holds the count. Byte 0 matches the mode byte that ReadTrimPointCount and
                // WriteTrimPointCount put first in their requests.
                _iSensor_TrimPointCount.Value = rcvFrame.Data[1];
                _iSensor_TrimPointCount.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 读取传感器校准点信息命令应答报文解析
        /// </summary>
        /// <param name="rcvFrame">应答帧</param>
        /// <returns>命令执行错误代码</returns>
        private HartError Command139_ParseData(HartFrame rcvFrame)
        {
            // 1 + 4 + 4 = 9
            if (rcvFrame.DataCount > 9)
            {
                // Offsets 2 and 6 follow the 1-byte point index (plus the leading byte). DataCount
                // > 9 guarantees that both 4-byte floats, spanning bytes 2–9, are present.
                _refValue = Hart.BytesToFloat(rcvFrame.Data, 2);
                _dutValue = Hart.BytesToFloat(rcvFrame.Data, 6);
            }

            return HartError.NoError;
        }

        #endregion

        /// <summary>
        /// Exposes the trim point count as last parsed. Its status shows whether a 0x8A reply
        /// arrived after the last request.
        /// </summary>
        public HValueStatus<byte> iSensor_TrimPointCount
        {
            get
            {
                return this._iSensor_TrimPointCount;
            }
            protected set
            {
                this._iSensor_TrimPointCount = value;
            }
        }

        /// <summary>
        /// Returns the device-under-test reading paired with the lowest trim reference. The
        /// reference itself lives in _iSensor_Lower_Trim_Point_01.
        /// </summary>
        public HValueStatus<float> iSensor_TrimPointRefLower
        {
            get
            {
                return this._iSensor_TrimPointDutLower;
            }
            protected set
            {
                this._iSensor_TrimPointDutLower = value;
            }
        }

        /// <summary>
        /// Returns the device-under-test reading paired with the highest trim reference. The
        /// reference itself lives in _iSensor_Upper_Trim_Point_01.
        /// </summary>
        public HValueStatus<float> iSensor_TrimPointRefUpper
        {
            get
            {
                return this._iSensor_TrimPointDutUpper;
            }
            protected set
            {
                this._iSensor_TrimPointDutUpper = value;
            }
        }

        #region 通用支持属性

        /// <summary>
        /// 设备要求校准信息模式
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                // Fixed at two-point range, matching WriteTrim and TrimRestore, which always leave
                // the device with exactly two trim points.
                return TrimInfoMode.TwoPointRange;
            }
        }

        /// <summary>
        /// 变送器输出值 1
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float value = 0;
                // The out value is discarded and the getter returns the _iPV field instead. Read
                // errors go to ManagerPropertyHartError; every getter passes false there, and
                // every setter passes true.
                HartError err = ReadPV(true, out value);
                ManagerPropertyHartError("SensorValue01", err, false);
                return _iPV.Value;
            }
        }

        /// <summary>
        /// 传感器单位 1
        /// </summary>      
        public override byte SensorUnit01
        {
            get
            {
                byte code = 0;
                HartError err = ReadSensorUnitCode(true, out code);
                ManagerPropertyHartError("SensorUnit01", err, false);
                return _iSensor_Unit_Code.Value;
            }
            set
            {
            }
        }

        /// <summary>
        /// 传感器故障状态 1
        /// </summary>
        public override byte SensorStatus01
        {
            get
            {
                // Sensor status is re-read on every access rather than served from the cache,
                // because a fault can appear at any time.
                HartError err = ReadSensorConfigData();
                ManagerPropertyHartError("SensorStatus01", err, false);
                return _iSensor_Status_01.Value;
            }
        }

        /// <summary>
        /// 传感器类型 1
        /// </summary>       
        public override byte SensorType01
        {
            get
            {
                // The type is always re-read, unlike wiring and CJC settings, which are served
                // from the cache while their status is Good.
                HartError err = ReadSensorConfigData();
                ManagerPropertyHartError("SensorType01", err, false);
                return _iSensor_Type_01.Value;
            }

            set
            {
                HartError err = WriteSensorType(SensorConfigEditType.Sensor01Type, value);
                ManagerPropertyHartError("SensorType01", err, true);
            }
        }

        /// <summary>
        /// 传感器类型类别 1
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                // No device read happens here. The class comes from whatever sensor type was last
                // parsed, and stays None until a Good type exists.
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }

                return SensorClass.None;
            }

            protected set
            {
            }
        }

        /// <summary>
        /// 传感器引线制式 1
        /// </summary>
        public override byte Wires01
        {
            get
            {
                // Cached read: the device is queried only when a parse has not run since the last
                // ReadSensorConfigData or WriteSensorType, both of which mark the status Bad.
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadSensorConfigData();
                    ManagerPropertyHartError("Wires01", err, false);
                }

                return _iWire_01.Value;
            }

            set
            {
                // WriteSensorType unboxes the object argument with (byte), which needs a boxed
                // byte. Passing this byte property value satisfies that.
                HartError err = WriteSensorType(SensorConfigEditType.Wires, value);
                ManagerPropertyHartError("Wires01", err, true);
            }
        }

        /// <summary>
        /// 是否支持冷端温度固定值设置 1
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Depends on the cached sensor type via SensorClassType01. It is true only for
                // codes 8–15, the thermocouple entries.
                return SensorClassType01 == SensorClass.TC;
            }
        }

        /// <summary>
        /// 冷端温度补偿类型 1
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                if (!_iCJC_Type_01.IsGood)
                {
                    HartError err = ReadSensorConfigData();
                    ManagerPropertyHartError("CJCType01", err, false);
                }

                return _iCJC_Type_01.Value;
            }

            set
            {
                HartError err = WriteSensorType(SensorConfigEditType.CJCType, value);
                ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        /// <summary>
        /// 冷端温度补偿固定值 1
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError err = ReadSensorConfigData();
                    ManagerPropertyHartError("CJCFixedValue01", err, false);
                }

                return _iCJC_Fixed_Value_01.Value;
            }

            set
            {
                // The value is boxed as a float here, which matches the (float) unbox in the
                // CJCValue case of WriteSensorType.
                HartError err = WriteSensorType(SensorConfigEditType.CJCValue, value);
                ManagerPropertyHartError("CJCFixedValue01", err, true);
            }
        }

        /// <summary>
        /// 传感器调整上限 1
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                // false selects the upper point in WriteTrim. The lower-point setter passes true.
                HartError err = WriteTrim(false, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 传感器调整下限 1
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError err = WriteTrim(true, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 传感器调整复位 1:有效
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                // The assigned byte is ignored, so any assignment triggers a restore of the
                // factory trim range.
                HartError err = TrimRestore();
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

        #endregion

        #region 温度通用指令的组合或扩展

        /// <summary>
        /// 功能：读取变送器传感器类型，接线制式，冷端补偿类型
        /// </summary>
        /// <returns>命令执行错误代码</returns>
        private HartError ReadSensorConfigData()
        {
            // All five values are marked Bad before the request, so a failed or too-short reply
            // never leaves stale data looking Good. Command132_ParseData sets them Good again.
            _iSensor_Type_01.Status = HValueStatus.Bad;
            _iWire_01.Status = HValueStatus.Bad;
            _iCJC_Type_01.Status = HValueStatus.Bad;
            _iSensor_Status_01.Status = HValueStatus.Bad;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Bad;
            return SendCommand(0x84, (byte[])null);
        }

        /// <summary>
        /// 修改传感器类型，接线方式，冷端补偿类型值。
        /// </summary>
        /// <param name="type">修改类型</param>
        /// <param name="value">修改值</param>
        /// <returns>命令执行错误代码</returns>
        private HartError WriteSensorType(SensorConfigEditType type, object value)
        {
            HartError err = HartError.NoError;

            // The 0x85 request always carries all four settings. The current device values are
            // therefore fetched first, so that changing one setting keeps the other three as they
            // are.
            if (!_iSensor_Type_01.IsGood || !_iCJC_Type_01.IsGood ||
                !_iCJC_Fixed_Value_01.IsGood || !_iWire_01.IsGood)
            {
                err = ReadSensorConfigData();
            }

            if (!err.IsNoError)
            {
                return err;
            }

            // Only the selected field is overwritten. The unboxing casts throw
            // InvalidCastException if the boxed type differs, for example an int passed for a byte
            // field.
            switch (type)
            {
                case SensorConfigEditType.Sensor01Type:
                    _iSensor_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.CJCType:
                    _iCJC_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.CJCValue:
                    _iCJC_Fixed_Value_01.Value = (float)value;
                    break;
                case SensorConfigEditType.Wires:
                    _iWire_01.Value = (byte)value;
                    break;
            }

            // All four are marked Bad so the next getter re-reads what the device actually
            // accepted. Command133_ParseData sets them Good from the reply.
            _iSensor_Type_01.Status = HValueStatus.Bad;
            _iWire_01.Status = HValueStatus.Bad;
            _iCJC_Type_01.Status = HValueStatus.Bad;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Bad;

            // Request bytes: a leading 0x00, then type, wiring and CJC type, then the 4-byte
            // float, for 8 bytes in total.
            List<byte> bytes = new List<byte>();
            bytes.Add(0x00);   // length

            bytes.Add(_iSensor_Type_01.Value);
            bytes.Add(_iWire_01.Value);
            bytes.Add(_iCJC_Type_01.Value);
            bytes.AddRange(Hart.FloatToBytes(_iCJC_Fixed_Value_01.Value));

            return SendCommand(0x85, bytes.ToArray());
        }

        /// <summary>
        /// 读取变送器校准点个数命令  命令代码：0x8A
        /// </summary>
        /// <returns>命令执行错误代码</returns>
        private HartError ReadTrimPointCount()
        {
            // Mode byte 0x00 queries the count, while WriteTrimPointCount sends 0x01 to set it. In
            // both cases the reply count lands in _iSensor_TrimPointCount via
            // Command138_ParseData.
            _iSensor_TrimPointCount.Status = HValueStatus.Bad;
            byte[] requestData = new byte[] { 0x00, 0x00 };
            return SendCommand(0x8A, requestData);
        }

        /// <summary>
        /// 写变送器校准点个数命令  命令代码：8A
        /// </summary>
        /// <returns>命令执行错误代码</returns>
        private HartError WriteTrimPointCount()
        {
            _iSensor_TrimPointCount.Status = HValueStatus.Bad;
            // Sets the device to two trim points, which is the layout that WriteTrim and
            // TrimRestore then fill.
            byte[] requestData = new byte[] 
			{
				0x01,   // 设置模式
                0x02    // 双点调整
			};

            return SendCommand(0x8A, requestData);
        }

        /// <summary>
        /// 读取传感器校准点信息命令   命令代码：0x8B
        /// 功    能：命令中可设置为读取某一校准点即校准点 1 和校准点 2 的参考值与待调校值，命令中应包括需要读取的校准点。
        /// 响应数据：byte - 校准点数据 1：供请求的校准点的编码 
        ///           float - 参考值 
        ///           float – 待调校值
        /// </summary>
        /// <param name="index">校准点序列号</param>
        /// <param name="refValue">参考值</param>
        /// <param name="dutValue">待调校值</param>
        /// <returns>命令执行错误代码</returns>
        private HartError ReadTrimPoint(int index, out float refValue, out float dutValue)
        {
            // The out values stay NaN whenever the send reports an error.
            refValue = dutValue = float.NaN;
            int commandNo = 0x8B;
            // A leading 0x00 selects reading, unlike the 0x01 in WriteTrimPoint; the second byte
            // is the 1-based point index.
            byte[] requestData = new byte[] { 0x00, (byte)index };

            HartError err = SendCommand((byte)commandNo, requestData);

            if (err.IsNoError)
            {
                refValue = _refValue;
                dutValue = _dutValue;
            }

            return err;
        }

        /// <summary>
        /// 读取传感器校准点信息命令   命令代码：0x8B
        /// </summary>
        /// <returns>命令执行错误代码</returns>
        private HartError ReadTrimPoints()
        {
            // 读取校准点个数
            HartError err = ReadTrimPointCount();

            // 如果读取命令正确执行
            if (err.IsNoError)
            {
                // All four trim values are marked Bad first. A count of zero therefore returns
                // success with no point marked Good, and WriteTrim then falls back to the sensor
                // limits.
                _iSensor_TrimPointDutLower.Status = _iSensor_TrimPointDutUpper.Status = _iSensor_Upper_Trim_Point_01.Status = _iSensor_Lower_Trim_Point_01.Status = HValueStatus.Bad;

                if (_iSensor_TrimPointCount.Value > 0)
                {
                    // 读取第一个校准点
                    float refValue01, dutValue01;
                    err = ReadTrimPoint(1, out refValue01, out dutValue01);

                    if (err.IsNoError)
                    {
                        // Point 1 seeds both the lower and the upper slot, so a single stored
                        // point gives lower equal to upper.
                        _iSensor_TrimPointDutLower.Value = _iSensor_TrimPointDutUpper.Value = dutValue01;
                        _iSensor_Lower_Trim_Point_01.Value = _iSensor_Upper_Trim_Point_01.Value = refValue01;
                        _iSensor_Lower_Trim_Point_01.Status = _iSensor_Upper_Trim_Point_01.Status = _iSensor_TrimPointDutLower.Status = _iSensor_TrimPointDutUpper.Status = HValueStatus.Good;
                    }

                    // Scans the remaining points while tracking the smallest and largest
                    // reference, each with its paired reading. For example, references 0, 100 and
                    // 50 give lower 0 and upper 100. Any failed read aborts and returns that
                    // error.
                    for (int index = 2; index <= _iSensor_TrimPointCount.Value; index++)
                    {
                        err = ReadTrimPoint(index, out refValue01, out dutValue01);

                        if (err.IsNoError)
                        {
                            if (_iSensor_Lower_Trim_Point_01.Value > refValue01)
                            {
                                _iSensor_TrimPointDutLower.Value = dutValue01;
                                _iSensor_Lower_Trim_Point_01.Value = refValue01;
                            }

                            if (_iSensor_Upper_Trim_Point_01.Value < refValue01)
                            {
                                _iSensor_TrimPointDutUpper.Value = dutValue01;
                                _iSensor_Upper_Trim_Point_01.Value = refValue01;
                            }
                        }
                        else
                        {
                            return err;
                        }
                    }
                }
            }

            return err;
        }

        /// <summary>
        /// 设置校准点信息命令
        /// </summary>
        /// <param name="index">校准点序列号</param>
        /// <param name="refValue">参考值</param>
        /// <param name="dutValue">待调校值</param>
        /// <returns>命令执行错误代码</returns>
        private HartError WriteTrimPoint(int index, float refValue, float dutValue)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add(0x01);   // length
            bytes.Add((byte)index);
            bytes.AddRange(Hart.FloatToBytes(refValue));
            bytes.AddRange(Hart.FloatToBytes(dutValue));
            return SendCommand(0x8B, bytes.ToArray());
        }

        /// <summary>
        /// 对变送器进行传感器调整上限或传感器调整下限调节。
        /// </summary>
        /// <param name="isLower">是否是调整下限，否则是调整上限</param>
        /// <param name="refValue">参考值</param>
        /// <returns>命令执行错误代码</returns>
        private HartError WriteTrim(bool isLower, float refValue)
        {
            // Two-point trim: the new point replaces the lower or upper slot, and the opposite
            // slot keeps its stored point. If the stored point is missing or would not lie on the
            // correct side, the sensor limit from the DD parameter is used as both reference and
            // reading.
            HartError err = HartError.NoError;
            float refValue01 = float.NaN;
            float dutValue01 = float.NaN;

            if (isLower)
            {
                err = ReadTrimPoints();

                if (err.IsNoError)
                {
                    // The stored upper point is kept only if the new lower reference lies strictly
                    // below it. For example, a new lower reference of 5 keeps an upper point at
                    // 100, while 120 falls back to SensorUpperLimit.
                    if (_iSensor_Upper_Trim_Point_01.IsGood && _iSensor_TrimPointDutUpper.IsGood
                        && refValue < _iSensor_Upper_Trim_Point_01.Value)
                    {
                        refValue01 = _iSensor_Upper_Trim_Point_01.Value;
                        dutValue01 = _iSensor_TrimPointDutUpper.Value;
                    }
                    else
                    {
                        // 需要读调整范围
                        SingleParam param = FindParam("SensorUpperLimit") as SingleParam;

                        // The cached parameter value is used when Good. Otherwise the parameter's
                        // own read command is sent, and its value is used only on success.
                        if (param.IsGood)
                        {
                            refValue01 = dutValue01 = param.Value;
                        }
                        else
                        {
                            err = SendCommand(param.ReadCommand, param.ReadCommand.GetRequestData());

                            if (err.IsNoError)
                            {
                                refValue01 = dutValue01 = param.Value;
                            }
                            else
                            {
                                return err;
                            }
                        }
                    }
                }
                else
                {
                    return err;
                }
            }
            else
            {
                err = ReadTrimPoints();

                if (err.IsNoError)
                {
                    // Mirror of the lower case: the stored lower point is kept only when the new
                    // upper reference lies strictly above it.
                    if (_iSensor_Lower_Trim_Point_01.IsGood && _iSensor_TrimPointDutLower.IsGood
                        && refValue > _iSensor_Lower_Trim_Point_01.Value)
                    {
                        refValue01 = _iSensor_Lower_Trim_Point_01.Value;
                        dutValue01 = _iSensor_TrimPointDutLower.Value;
                    }
                    else
                    {
                        // 需要读调整范围
                        SingleParam param = FindParam("SensorLowerLimit") as SingleParam;

                        if (param.IsGood)
                        {
                            refValue01 = dutValue01 = param.Value;
                        }
                        else
                        {
                            err = SendCommand(param.ReadCommand, param.ReadCommand.GetRequestData());

                            if (err.IsNoError)
                            {
                                refValue01 = dutValue01 = param.Value;
                            }
                            else
                            {
                                return err;
                            }
                        }
                    }
                }
                else
                {
                    return err;
                }
            }

            // The live reading becomes the device-under-test value of the new point, so the trim
            // maps the current output onto the given reference.
            float dut = this.SensorValue01;

            // The count is rewritten only when it is unknown or not 2, which saves a command when
            // the device already holds two points.
            if (!_iSensor_TrimPointCount.IsGood || (_iSensor_TrimPointCount.Value != 2))
            {
                err = WriteTrimPointCount();
            }

            if (!err.IsNoError)
            {
                return err;
            }

            // Point 1 always holds the lower pair and point 2 the upper pair. For example, a lower
            // trim at reference 5 with a reading of 5.3 and a kept upper point (100, 99.5) writes
            // (5, 5.3) and then (100, 99.5).
            if (isLower)
            {
                err = WriteTrimPoint(1, refValue, dut);

                if (err.IsNoError)
                {
                    err = WriteTrimPoint(2, refValue01, dutValue01);
                }

                return err;
            }
            else
            {
                err = WriteTrimPoint(1, refValue01, dutValue01);

                if (err.IsNoError)
                {
                    err = WriteTrimPoint(2, refValue, dut);
                }

                return err;
            }
        }

        /// <summary>
        /// 功    能：复位传感器调整，变送器传感器调整约束范围将被修改为出厂时的值。
        /// </summary>
        /// <returns>命令执行错误代码</returns>
        private HartError TrimRestore()
        {
            // Restores the factory range by writing reference equal to reading at both sensor
            // limits, which makes the trim map each limit onto itself.
            HartError err = HartError.NoError;
            float refMinValue = float.NaN;
            float refMaxValue = float.NaN;

            // The lower limit is served from the DD parameter cache when Good and re-read with the
            // parameter's own command otherwise. A failed read stops the restore before anything
            // is written.
            SingleParam param = FindParam("SensorLowerLimit") as SingleParam;

            if (param.IsGood)
            {
                refMinValue = param.Value;
            }
            else
            {
                err = SendCommand(param.ReadCommand, param.ReadCommand.GetRequestData());

                if (err.IsNoError)
                {
                    refMinValue = param.Value;
                }
                else
                {
                    return err;
                }
            }

            SingleParam param01 = FindParam("SensorUpperLimit") as SingleParam;

            if (param01.IsGood)
            {
                refMaxValue = param01.Value;
            }
            else
            {
                err = SendCommand(param01.ReadCommand, param01.ReadCommand.GetRequestData());

                if (err.IsNoError)
                {
                    refMaxValue = param01.Value;
                }
                else
                {
                    return err;
                }
            }

            // Point count 2 is set first, then point 1 at the lower limit and point 2 at the upper
            // limit; each step runs only if the previous one succeeded.
            err = WriteTrimPointCount();

            if (err.IsNoError)
            {
                err = WriteTrimPoint(1, refMinValue, refMinValue);

                if (err.IsNoError)
                {
                    err = WriteTrimPoint(2, refMaxValue, refMaxValue);
                }
            }

            return err;
        }
        #endregion

        #region API 方法

        /// <summary>
        /// Maps the sensor code to its class: 1–2 are Ohm, 7 is mV_V, 8–15 are TC and 3–6 are RTD.
        /// Codes missing from supportSensors01 give None; for example, 11 gives TC and 0 gives
        /// None.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (supportSensors01.ContainsKey(sensorType))
            {
                if (sensorType >= 1 && sensorType <= 2)
                {
                    return SensorClass.Ohm;
                }
                else if (sensorType == 7)
                {
                    return SensorClass.mV_V;
                }
                else if (sensorType >= 8 && sensorType <= 15)
                {
                    return SensorClass.TC;
                }
                else if (sensorType >= 3 && sensorType <= 6)
                {
                    return SensorClass.RTD;
                }
            }

            return SensorClass.None;
        }

        /// <summary>
        /// Only channel 1 has its own table. Unknown codes and other channels fall back to the base
        /// class.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportSensors01.ContainsKey(value))
                    return supportSensors01[value];
                else
                    return base.GetSensorName(sensorNo, value);
            }
            else
                return base.GetSensorName(sensorNo, value);
        }

        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                // Returns the field instance itself, so a caller that changes the dictionary
                // changes the lookups of this object. Other channels get a new empty dictionary.
                return supportSensors01;
            }
            else
            {
                return new Dictionary<byte, string>();
            }
        }

        public override string GetWiresName(byte value)
        {
            // Codes outside 2–4 fall back to the base implementation.
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }

        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }

        public override Dictionary<byte, string> Get2WireName()
        {
            // Builds a fresh dictionary holding only the 2-wire entry taken from supportWires1.
            Dictionary<byte, string> names = new Dictionary<byte, string>();
            names.Add(2, this.supportWires1[2]);
            return names;
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // Channel 1 looks up its own table with a fallback to the base class for unknown
            // codes. Any other channel gets an empty string.
            if (sensorNo == 1)
            {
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
                return string.Empty;
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // The channel number is ignored, and the same shared dictionary is returned for every
            // channel.
            return supportCJCTypes01;
        }

        public override string GetSensorStatusName(byte value)
        {
            string name = string.Empty;

            // Zero has its own entry, because the bit test below can never match key 0.
            if (value == 0)
                return supportStatus[0];

            // Collects every status whose bit is set, in dictionary enumeration order, joined by
            // "|". For example, 5 matches keys 1 and 4 and gives "IO UNDER RANGE| IO CHANNEL
            // OPEN", keeping the leading spaces stored in some names.
            foreach (var item in supportStatus)
            {
                if ((item.Key & value) != 0)
                    name += item.Value + "|";
            }

            // Removes the trailing "|". Any nonzero byte sets at least one of the bits 1 to 128,
            // so name is never empty here.
            return name.Substring(0, name.Length - 1);
        }

        #endregion

        /// <summary>
        /// 传感器配置修改类型
        /// </summary>
        private enum SensorConfigEditType
        {
            /// <summary>
            /// Selects which field WriteSensorType replaces before it resends all four settings.
            /// </summary>
            Sensor01Type = 0,
            CJCType = 1,
            CJCValue = 2,
            Wires = 3,
        }
    }
}
