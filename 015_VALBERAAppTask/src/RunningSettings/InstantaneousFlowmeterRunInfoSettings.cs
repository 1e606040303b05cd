/*
 * Holds the stored run settings for instantaneous flowmeter tasks in one shared static instance
 * and reloads them from a profile file. GetCategoryRunningInfo reads five values from the file
 * named by that instance. If the file is missing, the instance is left unchanged; if any value
 * fails to read or parse, the instance is replaced by defaults equal to its initial ones.
 */
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.RunningSettings
{
	/// <summary>
	/// 计划任务运行信息-瞬时流量计
	/// </summary>
	public class InstantaneousFlowmeterRunInfoSettings : RunInfoSettings
	{
		public static void GetCategoryRunningInfo()
		{
			try
			{
				string config = DPFRuningInfo.FileName;
				if (System.IO.File.Exists(config))
				{
					iProfile iproSystem = new iProfile(config);
					// Values go straight into the existing instance one at a time, so a failure
					// part-way leaves earlier fields updated until the catch replaces the whole
					// instance. Repeat and auto-zero are not read from the file.
					InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo._dwellTimeSeconds = ushort.Parse(iproSystem.GetValue("DPFlowmeterRunInfoSettings", "DwellTimeSeconds"));
					InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo._readingCount = ushort.Parse(iproSystem.GetValue("DPFlowmeterRunInfoSettings", "ReadingCount"));
					InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo._readingIntervalSeconds = ushort.Parse(iproSystem.GetValue("DPFlowmeterRunInfoSettings", "ReadingIntervalSeconds"));
					InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo._setPointsCount = int.Parse(iproSystem.GetValue("DPFlowmeterRunInfoSettings", "SetPointsCount"));
					// Stroke is stored as its integer value and cast back.
					InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo._stroke = (Stroke)int.Parse(iproSystem.GetValue("DPFlowmeterRunInfoSettings", "Stroke"));

				}
				else
				{
					//配置文件不存在
					return;
				}
			}
			catch (System.Exception)
			{
				// Any exception, such as a missing key or a non-numeric value, resets to these
				// defaults: one repeat, one set point, Stroke.Down, 5 s dwell, one reading, 2 s
				// interval and no auto-zero.
				InstantaneousFlowmeterRunInfoSettings.DPFRuningInfo = new InstantaneousFlowmeterRunInfoSettings(autoZero: false
					, repeat: 1
					, setpointsCount: 1
					, stroke: Stroke.Down
					, dwellTimeSeconds: 5
					, readingCount: 1
					, readingIntervalSeconds: 2);
			}
		}

		/// <summary>
		/// The category is fixed to InstantaneousFlowmeter; repeat and auto-zero are passed to the
		/// base.
		/// </summary>
		public InstantaneousFlowmeterRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds)
				 : base(InstrumentCategory.InstantaneousFlowmeter, repeat, autoZero)
		{
			this.SetPointsCount = setpointsCount;
			this.Stroke = stroke;
			this.ReadingCount = readingCount;
			this.ReadingIntervalSeconds = readingIntervalSeconds;
			this.DwellTimeSeconds = dwellTimeSeconds;
		}

		/// <summary>
		/// 当前计划任务运行信息-dpf
		/// </summary>
		public static InstantaneousFlowmeterRunInfoSettings DPFRuningInfo = new InstantaneousFlowmeterRunInfoSettings(false, 1, 1, Stroke.Down, 5, 1, 2);


		int _setPointsCount;
		[iProfileBinding]
		public int SetPointsCount
		{
			set { _setPointsCount = value; }
			get { return _setPointsCount; }
		}

		Stroke _stroke;
		[iProfileBinding]
		public Stroke Stroke
		{
			set { _stroke = value; }
			get { return _stroke; }
		}

		ushort _readingCount;
		[iProfileBinding]
		public ushort ReadingCount
		{
			get { return _readingCount; }
			set { _readingCount = value; }
		}

		ushort _dwellTimeSeconds;
		[iProfileBinding]
		public ushort DwellTimeSeconds
		{
			get { return _dwellTimeSeconds; }
			set { _dwellTimeSeconds = value; }
		}

		ushort _readingIntervalSeconds;
		[iProfileBinding]
		public ushort ReadingIntervalSeconds
		{
			get { return _readingIntervalSeconds; }
			set { _readingIntervalSeconds = value; }
		}
	}
}
