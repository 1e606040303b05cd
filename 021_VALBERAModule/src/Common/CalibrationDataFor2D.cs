/*
 * Holds one two-dimensional calibration record and converts it to and from byte telegrams. The
 * record has a grid of PointCountVoltage by PointCountFrequency measured points with nominal
 * values per axis, or fitted coefficients in ParamPoints. The point telegram comes in two shapes,
 * with or without a gears byte, and each has a matching parser. The parameter telegram carries the
 * coefficients as doubles; when no coefficients are stored, ConvertToTelegramForParam gets them
 * from CalculateParam, which builds a square linear system and solves it with
 * GaussEliminationMethod. Per-cell arrays are flattened with the voltage index outer and the
 * frequency index inner, so cell (i, j) sits at i * PointCountFrequency + j.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Conversion;

namespace VALBERA.Module.Common
{
    /// <summary>
    ///     二维校准数据（直流功率源）
    /// </summary>
    public class CalibrationDataFor2D
    {
        #region 字段

        /// <summary>
        /// 项目ID
        /// </summary>
        private byte _itemID;

        /// <summary>
        /// 数据类型
        /// </summary>
        private byte _dataType;

        /// <summary>
        /// 量程类型
        /// </summary>
        private byte _rangeType;

        /// <summary>
        ///     电压所分点数
        /// </summary>
        private byte _pointCountVoltage;

        /// <summary>
        ///     频率所分点数
        /// </summary>
        private byte _pointCountFrequency;

        /// <summary>
        ///     实际校准的电压点（给出基准值）
        /// </summary>
        private float[] _calibrationVoltage;

        /// <summary>
        ///     实际校准的频率点（给出基准值）
        /// </summary>
        private float[] _calibrationFrequency;

        /// <summary>
        ///     校准过程中的实际测量点电压数据
        /// </summary>
        private float[] _actualPointsVoltage;

        /// <summary>
        ///     校准过程中实际测量点的频率数据
        /// </summary>
        private float[] _actualPointsFrequency;

        /// <summary>
        ///     校准日期
        /// </summary>
        private DateTime _calibrationDate;

        //拟合好的参数结果
        private double[] _param;

        #endregion

        #region 公共属性

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <value>
        /// 项目ID
        /// </value>
        public byte ItemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        /// <value>
        /// 数据类型
        /// </value>
        public byte DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// 量程类型
        /// </summary>
        /// <value>
        /// 量程类型
        /// </value>
        public byte RangeType
        {
            get { return _rangeType; }
            set { _rangeType = value; }
        }

        /// <summary>
        ///     电压所分点数
        /// </summary>
        /// <value>
        /// 电压所分点数
        /// </value>
        public byte PointCountVoltage
        {
            // The counts are bytes, so each axis has at most 255 points. They drive every loop in
            // the converters, so the arrays must be at least as long as the counts imply.
            get { return _pointCountVoltage; }
            set { _pointCountVoltage = value; }
        }

        /// <summary>
        ///     频率所分点数
        /// </summary>
        /// <value>
        /// 频率所分点数
        /// </value>
        public byte PointCountFrequency
        {
            get { return _pointCountFrequency; }
            set { _pointCountFrequency = value; }
        }

        /// <summary>
        ///     实际校准的电压点（给出基准值）
        /// </summary>
        /// <value>
        /// 校准的电压表点
        /// </value>
        public float[] CalibrationPointsVoltage
        {
            // Nominal voltage for each voltage index: PointCountVoltage entries, one per row of
            // the grid.
            get { return _calibrationVoltage; }
            set { _calibrationVoltage = value; }
        }

        /// <summary>
        ///     实际校准的频率点（给出基准值）
        /// </summary>
        /// <value>
        /// 校准的频率数据
        /// </value>
        public float[] CalibrationPointsFrequency
        {
            // Nominal frequency for each frequency index: PointCountFrequency entries.
            get { return _calibrationFrequency; }
            set { _calibrationFrequency = value; }
        }

        /// <summary>
        ///     校准过程中的实际测量点电压数据
        /// </summary>
        /// <value>
        /// 实际电压点
        /// </value>
        public float[] ActualPointsVoltage
        {
            // Measured voltage for each grid cell: PointCountVoltage * PointCountFrequency
            // entries, flattened as i * PointCountFrequency + j.
            get { return _actualPointsVoltage; }
            set { _actualPointsVoltage = value; }
        }

        /// <summary>
        ///     校准过程中实际测量点的频率数据
        /// </summary>
        /// <value>
        /// 实际频率点
        /// </value>
        public float[] ActualPointsFrequency
        {
            get { return _actualPointsFrequency; }
            set { _actualPointsFrequency = value; }
        }

        /// <summary>
        ///     校准日期
        /// </summary>
        /// <value>
        /// 校准的时间
        /// </value>
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set { _calibrationDate = value; }
        }

        /// <summary>
        ///     表明当前对象是否包含标称点
        /// </summary>
        /// <value>
        /// 是否包含标准点
        /// </value>
        public bool IsContaionStandardPoints
        {
            get
            {
                // True only when both nominal arrays exist and their lengths equal the counts. For
                // example, 2 voltage points and 3 frequency points need arrays of lengths 2 and 3.
                return CalibrationPointsFrequency != null && CalibrationPointsVoltage != null
                       && PointCountFrequency == CalibrationPointsFrequency.Length &&
                       PointCountVoltage == CalibrationPointsVoltage.Length;
            }
        }

        /// <summary>
        /// 拟合好的参数
        /// </summary>
        /// <value>
        /// 二维拟合好的参数结果
        /// </value>
        public double[] ParamPoints { get { return _param; } }
        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化<see cref="CalibrationDataFor2D" />类的新实例.
        /// </summary>
        /// <param name="itemID">项目ID</param>
        /// <param name="rangeType">量程类型</param>
        /// <param name="countV">电压点数</param>
        /// <param name="countF">频率点数</param>
        /// <param name="paramPoints">参数点数</param>
        /// <param name="caliDate">校准日期</param>
        public CalibrationDataFor2D(byte itemID, byte rangeType, byte countV, byte countF, double[] paramPoints, DateTime caliDate)
        {
            // Builds a parameter-only record. All point arrays stay null, so
            // IsContaionStandardPoints is false and only the parameter telegram can be built from
            // it.
            _itemID = itemID;
            _rangeType = rangeType;
            _dataType = 0x46;//二维对应编号 F
            _pointCountVoltage = countV;
            _pointCountFrequency = countF;
            _param = paramPoints;
            _calibrationDate = caliDate;
        }

        /// <summary>
        ///     初始化<see cref="CalibrationDataFor2D" />类的新实例.（旧830D定义的数据类型）
        /// </summary>
        /// <param name="itemID">项目ID</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="countV">电压点个数</param>
        /// <param name="countF">频率点个数</param>
        /// <param name="caliPointsV">校准电压点数据</param>
        /// <param name="caliPointsF">校准频率点数据</param>
        /// <param name="standardPointsV">标准电压数据</param>
        /// <param name="standardPointsF">标准频率数据</param>
        /// <param name="caliDate">校准日期</param>
        public CalibrationDataFor2D(byte itemID, byte dataType, byte countV, byte countF, float[] caliPointsV,
            float[] caliPointsF, float[] standardPointsV, float[] standardPointsF, DateTime caliDate)
        {
            // Point record without a range type. RangeType stays 0 and ParamPoints stays null.
            // Both point parsers build their result through this overload.
            _itemID = itemID;
            _dataType = dataType;
            _pointCountVoltage = countV;
            _pointCountFrequency = countF;
            _calibrationVoltage = caliPointsV;
            _calibrationFrequency = caliPointsF;
            _actualPointsVoltage = standardPointsV;
            _actualPointsFrequency = standardPointsF;
            _calibrationDate = caliDate;
        }

        /// <summary>
        ///     初始化<see cref="CalibrationDataFor2D" />类的新实例.
        /// </summary>
        /// <param name="itemID">项目ID</param>
        /// <param name="rangeType">量程类型</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="countV">电压点个数</param>
        /// <param name="countF">频率点个数</param>
        /// <param name="caliPointsV">校准电压点数据</param>
        /// <param name="caliPointsF">校准频率点数据</param>
        /// <param name="standardPointsV">标准电压数据</param>
        /// <param name="standardPointsF">标准频率数据</param>
        /// <param name="caliDate">校准日期</param>
        public CalibrationDataFor2D(byte itemID, byte rangeType, byte dataType, byte countV, byte countF, float[] caliPointsV,
            float[] caliPointsF, float[] standardPointsV, float[] standardPointsF, DateTime caliDate)
        {
            // Same as the nine-argument overload, but it also stores RangeType.
            _itemID = itemID;
            _rangeType = rangeType;
            _dataType = dataType;
            _pointCountVoltage = countV;
            _pointCountFrequency = countF;
            _calibrationVoltage = caliPointsV;
            _calibrationFrequency = caliPointsF;
            _actualPointsVoltage = standardPointsV;
            _actualPointsFrequency = standardPointsF;
            _calibrationDate = caliDate;
        }
        #endregion

        #region 二维校准字段转化为报文

        /// <summary>
        ///     通过档位类型、及数据结构转化为248816报文（点校习惯）
        /// </summary>
        /// <param name="gears">档位类型</param>
        /// <param name="data">所样化的数据</param>
        /// <returns>转化的字符报文</returns>

        public static byte[] ConvertToTelegramFor2D(byte gears, CalibrationDataFor2D data)
        {
            // Layout: item, data type, gears, voltage count, frequency count, nominal voltages,
            // nominal frequencies, measured voltages, measured frequencies, then the date. With 2
            // by 3 points, 4-byte floats give 5 + 8 + 12 + 24 + 24 + 4 = 77 bytes.
            var bytes = new List<byte>();
            bytes.Add(data.ItemID);
            bytes.Add(data.DataType);
            // The gears byte sits between DataType and the counts. ConvertToDataBy2D expects this
            // layout and reads the counts at offsets 3 and 4.
            bytes.Add(gears);
            bytes.Add(data.PointCountVoltage);
            bytes.Add(data.PointCountFrequency);
            for (var i = 0; i < data.PointCountVoltage; i++)
                bytes.AddRange(IBitConverter.GetBytes(data.CalibrationPointsVoltage[i], false));
            for (var i = 0; i < data.PointCountFrequency; i++)
                bytes.AddRange(IBitConverter.GetBytes(data.CalibrationPointsFrequency[i], false));
            // The loop order, voltage outer and frequency inner, writes cells in the same order as
            // the flattened array, so the values go out in array order.
            for (var i = 0; i < data.PointCountVoltage; i++)
                for (var j = 0; j < data.PointCountFrequency; j++)
                    bytes.AddRange(IBitConverter.GetBytes(data.ActualPointsVoltage[i * data.PointCountFrequency + j], false));
            for (var i = 0; i < data.PointCountVoltage; i++)
                for (var j = 0; j < data.PointCountFrequency; j++)
                    bytes.AddRange(IBitConverter.GetBytes(data.ActualPointsFrequency[i * data.PointCountFrequency + j], false));
            // The year is written as two bytes, high byte first, followed by one byte each for
            // month and day. The parsers read it back the same way.
            bytes.Add((byte)(data.CalibrationDate.Year >> 8));
            bytes.Add((byte)(data.CalibrationDate.Year));
            bytes.Add((byte)data.CalibrationDate.Month);
            bytes.Add((byte)data.CalibrationDate.Day);
            return bytes.ToArray();
        }

        /// <summary>
        ///     通过数据结构转化为248816报文（点校习惯）
        /// </summary>
        /// <param name="data">所样化的数据</param>
        /// <returns>转化的字符报文</returns>

        public static byte[] ConvertToTelegramFor2D(CalibrationDataFor2D data)
        {
            // Same as the overload above without the gears byte, so the counts sit at offsets 2
            // and 3 and a 2 by 3 record takes 76 bytes. ConvertToDataBy2DOld reads this layout.
            var bytes = new List<byte>();
            bytes.Add(data.ItemID);
            bytes.Add(data.DataType);
            bytes.Add( data.PointCountVoltage);
            bytes.Add(data.PointCountFrequency);
            for (var i = 0; i < data.PointCountVoltage; i++)
                bytes.AddRange(IBitConverter.GetBytes(data.CalibrationPointsVoltage[i], false));
            for (var i = 0; i < data.PointCountFrequency; i++)
                bytes.AddRange(IBitConverter.GetBytes(data.CalibrationPointsFrequency[i], false));
            for (var i = 0; i < data.PointCountVoltage; i++)
                for (var j = 0; j < data.PointCountFrequency; j++)
                    bytes.AddRange(IBitConverter.GetBytes(data.ActualPointsVoltage[i * data.PointCountFrequency + j], false));
            for (var i = 0; i < data.PointCountVoltage; i++)
                for (var j = 0; j < data.PointCountFrequency; j++)
                    bytes.AddRange(IBitConverter.GetBytes(data.ActualPointsFrequency[i * data.PointCountFrequency + j], false));
            bytes.Add((byte)(data.CalibrationDate.Year >> 8));
            bytes.Add((byte)(data.CalibrationDate.Year));
            bytes.Add((byte)data.CalibrationDate.Month);
            bytes.Add((byte)data.CalibrationDate.Day);
            return bytes.ToArray();
        }

        /// <summary>
        /// 将写一维参数数据式的格式转化为248816报文格式
        /// </summary>
        /// <param name="data">二维的校准数据</param>
        /// <param name="Bytes">转化的字符报文</param>
        /// <returns>若写入则返回true</returns>
        public static bool ConvertToTelegramForParam(CalibrationDataFor2D data, out byte[] Bytes)
        {
            // Bytes stays null whenever the method returns false.
            Bytes = null;
            var param = data.ParamPoints;
            if (param == null)
            {
                // With no stored coefficients, they are fitted from the measured points. A zero
                // count or a singular system makes the fit return null, and then no telegram is
                // built.
                param = CalculateParam(data);
                if (param == null)
                    return false;
            }
            var bytes = new List<byte>();
            bytes.Add(data.ItemID);
            // This telegram carries RangeType at offset 1, not DataType. ConvertToDataByParam
            // reads it back as the range type.
            bytes.Add(data.RangeType);
            bytes.Add(data.PointCountVoltage);
            bytes.Add(data.PointCountFrequency);
            // One 8-byte double per coefficient, so param must hold at least PointCountVoltage *
            // PointCountFrequency values. A 2 by 3 record gives 4 + 48 + 4 = 56 bytes.
            for (var i = 0; i < data.PointCountVoltage * data.PointCountFrequency; i++)
                bytes.AddRange(IBitConverter.GetBytes(param[i], false));
            bytes.Add((byte) (data.CalibrationDate.Year >> 8));
            bytes.Add((byte) (data.CalibrationDate.Year));
            bytes.Add((byte) data.CalibrationDate.Month);
            bytes.Add((byte) data.CalibrationDate.Day);
            Bytes = bytes.ToArray();
            return true;
        }

        /// <summary>
        /// 计算参数
        /// </summary>
        /// <param name="data">二维的校准数据</param>
        /// <returns>拟合好的参数，计算失败则返回null</returns>
        public static double[] CalculateParam(CalibrationDataFor2D data)
        {
            // Stored parameters are reused only when their length equals the product of the two
            // counts.
            if (data.ParamPoints != null && data.ParamPoints.Length == data.PointCountVoltage * data.PointCountFrequency)
                return data.ParamPoints;
            // The two byte counts are multiplied as ints, so the unknown count can reach 255 *
            // 255.
            var count = data.PointCountVoltage * data.PointCountFrequency;
            if (count == 0)
                return null;
            // The system has as many equations as unknowns, one per measured point, so the solved
            // coefficients reproduce every calibration point exactly instead of giving a
            // least-squares fit.
            var matrix = new double[count, count];
            var values = new double[count];
            for (var n = 0; n < count; n++)
            {
                var col = 0;
                for (var i = 0; i < data.PointCountVoltage; i++)
                {
                    for (var j = 0; j < data.PointCountFrequency; j++)
                    {
                        // The term for column i * PointCountFrequency + j is V^i * F^j at measured
                        // point n. With 3 frequency points, i = 1 and j = 2 fill column 5 with V *
                        // F².
                        matrix[n, col] = Math.Pow(data.ActualPointsVoltage[n], i) * Math.Pow(data.ActualPointsFrequency[n], j);
                        col++;
                    }
                }
                // The target is the nominal voltage of the row's voltage group, found by integer
                // division. With 3 frequency points, rows 3 to 5 all use
                // CalibrationPointsVoltage[1].
                values[n] = data.CalibrationPointsVoltage[n / data.PointCountFrequency];
            }
            double[] _result;
            // Coefficients come back in column order, so entry i * PointCountFrequency + j
            // multiplies V^i * F^j.
            if (GaussEliminationMethod(matrix, values, count, count, out _result))
                return _result.ToArray();
            return null;
        }
        #endregion

        #region 根据248816报文格式对于二维校准数据解析

        /// <summary>
        ///     校验报文转化成二维校准数据集
        /// </summary>
        /// <param name="blocks">读取的校验报文</param>
        /// <returns>转化的二维数据集（校验数据）</returns>

        public static CalibrationDataFor2D ConvertToDataBy2D(byte[] blocks)
        {
            // Parses the layout that carries the gears byte. Offset 2 is skipped, and offset 1
            // goes through the nine-argument constructor into DataType, so RangeType stays 0.
            CalibrationDataFor2D cal = null;
            try
            {
                var item = blocks[0];
                var rangetype = blocks[1];
                var voltagePoints = blocks[3];
                var powerPoints = blocks[4];
                // Reading starts after the five header bytes. Each float advances the index by 4.
                var index = 5;
                var vPoints = new float[voltagePoints];
                var pointsPoewer = new float[powerPoints];
                for (var i = 0; i < voltagePoints; i++)
                {
                    vPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                for (var i = 0; i < powerPoints; i++)
                {
                    pointsPoewer[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                var rvPoints = new float[voltagePoints * powerPoints];
                var rfPoints = new float[voltagePoints * powerPoints];
                for (var i = 0; i < voltagePoints * powerPoints; i++)
                {
                    rvPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                for (var i = 0; i < voltagePoints * powerPoints; i++)
                {
                    rfPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                // A month or day outside the calendar range makes DateTime throw, which the catch
                // turns into a null result.
                var date = new DateTime((blocks[index] << 8) | blocks[index + 1], blocks[index + 2], blocks[index + 3]);
                cal = new CalibrationDataFor2D(item, rangetype, voltagePoints, powerPoints, vPoints, pointsPoewer, rvPoints, rfPoints,
                    date);
            }
            catch (Exception ex)
            {
                // A short or malformed telegram, such as one whose counts exceed its length, is
                // logged and gives null.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(CalibrationData), ex.StackTrace);
            }
            return cal;
        }

        /// <summary>
        ///     校验报文转化成二维校准数据集
        /// </summary>
        /// <param name="blocks">读取的校验报文</param>
        /// <returns>转化的二维数据集（校验数据）</returns>

        public static CalibrationDataFor2D ConvertToDataBy2DOld(byte[] blocks)
        {
            // Parses the layout without the gears byte, where the counts sit at offsets 2 and 3
            // and the floats start at offset 4. As in ConvertToDataBy2D, offset 1 ends up in
            // DataType.
            CalibrationDataFor2D cal = null;
            try
            {
                var item = blocks[0];
                var rangetype = blocks[1];
                var voltagePoints = blocks[2];
                var fPoints = blocks[3];
                var index = 4;
                var vPoints = new float[voltagePoints];
                var fPointsF = new float[fPoints];
                for (var i = 0; i < voltagePoints; i++)
                {
                    vPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                for (var i = 0; i < fPoints; i++)
                {
                    fPointsF[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                var rvPoints = new float[voltagePoints * fPoints];
                var rfPoints = new float[voltagePoints * fPoints];
                for (var i = 0; i < voltagePoints * fPoints; i++)
                {
                    rvPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                for (var i = 0; i < voltagePoints * fPoints; i++)
                {
                    rfPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index = index + 4;
                }
                var date = new DateTime((blocks[index] << 8) | blocks[index + 1], blocks[index + 2], blocks[index + 3]);
                cal = new CalibrationDataFor2D(item,rangetype, voltagePoints, fPoints, vPoints, fPointsF, rvPoints, rfPoints,
                    date);
            }
            catch
            {
            }
            // Every parse error is swallowed without logging, so null is the only sign of failure.
            return cal;
        }

        /// <summary>
        /// 转化为二维所拟合的数据
        /// </summary>
        /// <param name="blocks">报文</param>
        /// <returns>二维所拟合的数据</returns>
        public static CalibrationDataFor2D ConvertToDataByParam(byte[] blocks)
        {
            // Parses the parameter telegram written by ConvertToTelegramForParam. DataType comes
            // from the six-argument constructor, not from the telegram.
            CalibrationDataFor2D cal = null;
            try
            {
                var item = blocks[0];
                var rangeType = blocks[1];
                var v = blocks[2];
                var f = blocks[3];
                var index = 4;
                // The number of coefficients is the product of the two count bytes. Each
                // coefficient is read as an 8-byte double.
                var param = new double[v * f];
                for (var i = 0; i < v * f; i++)
                {
                    param[i] = IBitConverter.ToDouble(blocks, index, false);
                    index = index + 8;
                }
                var date = new DateTime((blocks[index] << 8) | blocks[index + 1], blocks[index + 2], blocks[index + 3]);
                cal = new CalibrationDataFor2D(item, rangeType, v, f, param, date);
            }
            catch
            {
            }
            // Null when the telegram is too short or holds an invalid date.
            return cal;
        }
        #endregion

        #region (反)误差函数
        #region 用高斯消去法
        /// <summary>
        /// 求这么多行，这么多列的阵列  _result(最终计算的结果集)
        /// </summary>
        /// <param name="a">左边输入阵列</param>
        /// <param name="b">右边输入阵列</param>
        /// <param name="rowA">左边阵列的行数</param>
        /// <param name="colA">左边阵列的列数</param>
        /// <param name="X">结算结果</param>
        /// <returns>是否计算成功</returns>
        public static bool GaussEliminationMethod(double[,] a, double[] b, int rowA, int colA,out double[] X)
        {
            // X is the empty array whenever the method returns false.
            X=new double[0];
            // 输入阵列
            var A = new double[rowA, colA];
            // 输出阵列
            var B = new double[rowA];
            // 高，长
            var r = rowA;
            var c = colA;
            // 赋值参数
            for (var i = 0; i < r; i++)
                for (var j = 0; j < c; j++)
                    A[i, j] = a[i, j];
            // A and B are working copies, so the caller's matrix and vector are left unchanged.
            for (var i = 0; i < r; i++)
                B[i] = b[i];

            // 计算
            var multiple = new double[r];
            // Forward elimination with partial pivoting. In each column, the row with the largest
            // absolute entry at or below the diagonal is swapped up to reduce rounding error.
            for (var k = 0; k < r - 1; k++)
            {
                // 选主元
                var p = k;
                for (var i = k + 1; i < r; i++)
                    if (Math.Abs(A[i, k]) > Math.Abs(A[p, k])) p = i;
                // 是否有0参数
                if (A[p, k] == 0.0)
                    return false;
                if (p != k)
                {
                    for (var j = 0; j < c; j++)
                    {
                        var t = A[k, j];
                        A[k, j] = A[p, j];
                        A[p, j] = t;
                    }
                    var tb = B[k];
                    B[k] = B[p];
                    B[p] = tb;
                }
                for (var i = k + 1; i < r; i++)
                {
                    // The multipliers for all rows below the pivot are taken before any row
                    // changes, because the update loop then uses the unchanged pivot row.
                    multiple[i] = A[i, k]/A[k, k];
                }
                for (var i = k + 1; i < r; i++)
                {
                    // The column loop runs to r, so callers pass a square system where rowA equals
                    // colA, as CalculateParam does with count and count.
                    for (var j = 0; j < r; j++)
                    {
                        A[i, j] = A[i, j] - multiple[i]*A[k, j];
                    }
                    B[i] = B[i] - multiple[i]*B[k];
                }
            }

            // The elimination loop stops before the last row, so the last diagonal entry is
            // checked separately.
            if (A[r - 1, r - 1] == 0.0)
                return false;
            X = new double[r];
            // Back substitution from the bottom row up. Each X[i] uses the already solved X[j] for
            // j > i.
            X[r - 1] = B[r - 1] / A[r - 1, r - 1];
            for (var i = r - 2; i >= 0; i--)
            {
                var total = 0.0;
                for (var j = i + 1; j < r; j++) total = total + A[i, j]*X[j];
                X[i] = (B[i] - total)/A[i, i];
            }
            return true;
        }
        #endregion
        #endregion


    }
}
