/*
 * Packs calibration records into byte telegrams and unpacks them again, in two layouts: a full one
 * with a data-type byte and a linear-correction one without it. Each layout is a header, then
 * PointCount calibration values, then PointCount actual values, then a four-byte date. The
 * decoders read values at a 4-byte stride, so they expect IBitConverter to write each float as
 * exactly four bytes. Each encoder/decoder pair must keep the same field order and float setting
 * for a round trip to return the same record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Conversion;

namespace VALBERA.Module.Common
{
    /// <summary>
    /// Holds one calibration record, pairing each calibration point with the actual value at the
    /// same index.
    /// </summary>
    public class CalibrationData
    {
        private byte _itemID = 0;
        private byte _dataType = 0;
        /// <summary>
        /// Stored separately from the arrays, and it is what the encoders trust to decide how many
        /// values to write.
        /// </summary>
        private byte _pointCount = 0;
        private float[] _calibrationPoints = null;
        private float[] _actualsPoints = null;
        private DateTime _calibrationDate;

        public byte ItemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }

        public byte DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public byte PointCount
        {
            get { return _pointCount; }
            set { _pointCount = value; }
        }

        public float[] CalibrationPoints
        {
            get { return _calibrationPoints; }
            set { _calibrationPoints = value; }
        }

        public float[] ActualsPoints
        {
            get { return _actualsPoints; }
            set { _actualsPoints = value; }
        }

        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set { _calibrationDate = value; }
        }

        public CalibrationData(byte itemID, byte dataType, byte count, float[] caliPoints, float[] standardPoints, DateTime caliDate)
        {
            _itemID = itemID;
            _dataType = dataType;
            _pointCount = count;
            _calibrationPoints = caliPoints;
            _actualsPoints = standardPoints;
            _calibrationDate = caliDate;
        }

        /// <summary>
        /// Lets callers pass double readings, which are narrowed to float through NumericConverter
        /// before storage.
        /// </summary>
        public CalibrationData(byte itemID, byte dataType, byte count, double[] caliPoints, double[] standardPoints, DateTime caliDate)
        {
            _itemID = itemID;
            _dataType = dataType;
            _pointCount = count;
            _calibrationPoints = caliPoints.Select(i => NumericConverter.ConvertToFloat(i)).ToArray();
            _actualsPoints = standardPoints.Select(i => NumericConverter.ConvertToFloat(i)).ToArray();
            _calibrationDate = caliDate;
        }

        /// <summary>
        /// Writes ItemID, DataType and PointCount, then the values and the date. With PointCount 3
        /// the result is 3 + 12 + 12 + 4 = 31 bytes. Both arrays must hold at least PointCount
        /// elements, or the indexing throws.
        /// </summary>
        public static byte[] ConvertToTelegram(CalibrationData data)
        {
            List<byte> tempList = new List<byte>();

            tempList.Add(data.ItemID);
            tempList.Add(data.DataType);
            tempList.Add(data.PointCount);

            for (int i = 0; i < data.PointCount; i++)
                tempList.AddRange(IBitConverter.GetBytes(data.CalibrationPoints[i], false));

            for (int i = 0; i < data.PointCount; i++)
                tempList.AddRange(IBitConverter.GetBytes(data.ActualsPoints[i], false));

            // The year is split into a high byte and a low byte. The decoders rebuild it by
            // shifting the first byte left 8 bits and OR-ing in the second. Only the calendar day
            // is sent, so the time of day is lost.
            tempList.Add((byte)(data.CalibrationDate.Year >> 8));
            tempList.Add((byte)(data.CalibrationDate.Year));
            tempList.Add((byte)(data.CalibrationDate.Month));
            tempList.Add((byte)(data.CalibrationDate.Day));

            return tempList.ToArray();
        }

        /// <summary>
        /// Any failure returns null instead of throwing, including an array too short for the count
        /// it declares or a month or day that DateTime rejects. A count of 0 yields empty arrays,
        /// with the date read from bytes 3 to 6.
        /// </summary>
        public static CalibrationData ConvertToData(byte[] blocks)
        {
            CalibrationData data = null;

            try
            {
                byte tempItemID = blocks[0];
                byte tempDataType = blocks[1];
                byte tempCount = blocks[2];

                int index = 3;

                float[] tempCaliPoints = new float[tempCount];
                for (int i = 0; i < tempCount; i++)
                {
                    tempCaliPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index += 4;
                }

                float[] tempActualsPoints = new float[tempCount];
                for (int i = 0; i < tempCount; i++)
                {
                    tempActualsPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index += 4;
                }

                // Index now points just past the actual values: 3 + 8 × count.
                DateTime tempDate = new DateTime(blocks[index] << 8 | blocks[index + 1], blocks[index + 2], blocks[index + 3]);

                data = new CalibrationData(tempItemID, tempDataType, tempCount, tempCaliPoints, tempActualsPoints, tempDate);
            }
            catch { }

            return data;
        }

        /// <summary>
        /// The same as ConvertToTelegram but without the DataType byte, so the header is only two
        /// bytes. With PointCount 3 the result is 30 bytes.
        /// </summary>
        public static byte[] ConvertToLinearCorrectTelegram(CalibrationData data)
        {
            List<byte> tempList = new List<byte>();

            tempList.Add(data.ItemID);
            tempList.Add(data.PointCount);

            for (int i = 0; i < data.PointCount; i++)
                tempList.AddRange(IBitConverter.GetBytes(data.CalibrationPoints[i], false));

            for (int i = 0; i < data.PointCount; i++)
                tempList.AddRange(IBitConverter.GetBytes(data.ActualsPoints[i], false));

            tempList.Add((byte)(data.CalibrationDate.Year >> 8));
            tempList.Add((byte)(data.CalibrationDate.Year));
            tempList.Add((byte)(data.CalibrationDate.Month));
            tempList.Add((byte)(data.CalibrationDate.Day));

            return tempList.ToArray();
        }

        /// <summary>
        /// Reads the two-byte header, so the values start at index 2. Failures give null here as
        /// well.
        /// </summary>
        public static CalibrationData ConvertToLinearCorrectData(byte[] blocks)
        {
            CalibrationData data = null;

            try
            {
                byte tempItemID = blocks[0];
                byte tempCount = blocks[1];

                int index = 2;

                float[] tempCaliPoints = new float[tempCount];
                for (int i = 0; i < tempCount; i++)
                {
                    tempCaliPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index += 4;
                }

                float[] tempActualsPoints = new float[tempCount];
                for (int i = 0; i < tempCount; i++)
                {
                    tempActualsPoints[i] = IBitConverter.ToSingle(blocks, index, false);
                    index += 4;
                }

                DateTime tempDate = new DateTime(blocks[index] << 8 | blocks[index + 1], blocks[index + 2], blocks[index + 3]);

                // This telegram carries no type byte, so the decoded record gets the fixed value
                // 0x46 as its DataType.
                data = new CalibrationData(tempItemID, (byte)0x46, tempCount, tempCaliPoints, tempActualsPoints, tempDate);
            }
            catch { }

            return data;
        }
    }
}
