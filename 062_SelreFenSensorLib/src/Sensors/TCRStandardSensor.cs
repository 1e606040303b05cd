/*
 * A protobuf-serializable standard sensor that extends TCStandardSensor with a parameter type and
 * an array of coefficient correction values. The full constructor hands the shared fields to the
 * base with SensorType.TCRStandardSensor, then fills in the members specific to this class.
 */
using System;
using System.Collections.Generic;
using SelreFen.SensorLib.Enums;
using System.Data.Common;
using ProtoBuf;
using SelreFen.Formulae.Temperature.TCS;

namespace SelreFen.SensorLib.Sensors
{
    //热电阻标准器类
    [ProtoContractAttribute]
    public class TCRStandardSensor : TCStandardSensor
    {
        #region 构造函数
        /// <summary>
        /// Leaves every member at its initializer, so ParamType starts as t68WGr09R.
        /// </summary>
        public TCRStandardSensor()
        {

        }

        public TCRStandardSensor(Guid id, string name, 
            int electricalUnitId, int temperatureUnitId,double tmin, double tmax, 
            DateTime calibrateDate, int indateDays, string sn, string note, string baseTCName, double[] coefficientCorrectionValues)
            : base(id, name, SensorType.TCRStandardSensor, electricalUnitId, temperatureUnitId, tmin, tmax, 
            calibrateDate,indateDays, sn, note)
        {
            BaseTCName = baseTCName;
            // Starts empty; none of the constructor arguments put entries into it.
            SensorParameter = new Dictionary<double, double>();

            // Fixed here rather than taken from an argument, so new instances start with this
            // type.
            ParamType = StandardTCType.t68WGr09R;

            // Keeps the caller's array reference rather than a copy, and a null argument stays
            // null.
            CoefficientCorrectionValues = coefficientCorrectionValues;
        }
        #endregion

        #region 私有成员
        private StandardTCType paramType = StandardTCType.t68WGr09R;
        private double[] _coefficientCorrectionValues;
        #endregion

        #region 公共属性
        /// <summary>
        /// Protobuf tags 3 and 4 identify these fields in serialized data, so changing them breaks
        /// reading data that is already stored.
        /// </summary>
        [ProtoMemberAttribute(3)]
        public StandardTCType ParamType
        {
            get
            {
                return paramType;
            }
            set
            {
                paramType = value;
            }
        }

        [ProtoMemberAttribute(4)]
        public double[] CoefficientCorrectionValues
        {
            get
            {
                return _coefficientCorrectionValues;
            }
            set
            {
                _coefficientCorrectionValues = value;
            }
        }
        #endregion
    }

}
