/*
 * Defines a protobuf-serializable temperature sensor record that adds three coefficients (Rtp, a5,
 * b5) to the base sensor fields. The full constructor passes the shared fields to the base with
 * the type fixed to ITS_SR5Sensor, then stores the coefficients.
 */
using System;

using SelreFen.SensorLib.Enums;

using ProtoBuf;

namespace SelreFen.SensorLib.Sensors
{
	/// <summary>
	/// 标准电阻传感器 
	/// </summary>
	[ProtoContract]
	public class ITS_SR5Sensor : TemperatureSensorInfo 
	{
		private double _Rtp;
		/// <summary>
		/// Tags 1 to 3 identify these fields in serialized data, so changing them stops existing
		/// data from loading correctly.
		/// </summary>
		[ProtoMember ( 1 )]
		public double Rtp
		{
			set
			{
				_Rtp = value;
			}
			get
			{
				return _Rtp;
			}
		}
		private double _a5 = 0;
		[ProtoMember ( 2 )]
		public double a5
		{
			set
			{
				_a5 = value;
			}
			get
			{
				return _a5;
			}
		}
		private double _b5 = 0;
		[ProtoMember ( 3 )]
		public double b5
		{
			set
			{
				_b5 = value;
			}
			get
			{
				return _b5;
			}
		}

		/// <summary>
		/// Leaves all three coefficients at zero and gives the serializer an empty object to fill.
		/// </summary>
		public ITS_SR5Sensor ()
		{
		}

		public ITS_SR5Sensor ( Guid id, string name,
							int electricalUnitId, int temperatureUnitId,
							double tmin, double tmax, DateTime calibrateDate, int indateDays,
							string sn, string note, double rtp,
							double a, double b )
			:base ( id, name, SensorType.ITS_SR5Sensor, electricalUnitId, temperatureUnitId,
					tmin, tmax, calibrateDate, indateDays, sn, note )
		{
			this.Rtp = rtp;
			// Parameters a and b map to a5 and b5.
			this.a5 = a;
			this.b5 = b;
		}
	}
}
