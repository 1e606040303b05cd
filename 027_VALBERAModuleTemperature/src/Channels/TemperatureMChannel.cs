namespace VALBERA.Module.Temperature.Channels
{
	using System.Collections.Generic;
	using System.Drawing;
	using VALBERA.Module.Base;
	using VALBERA.Module.BaseChannels;
	using VALBERA.Module.ChannelConfigs;
	using VALBERA.Module.Common;
	using VALBERA.Module.Functions;
	using SelreFen.Application.Core;
	using SelreFen.Conversion;
	using SelreFen.Formulae.Temperature;

	/// <summary>
	/// 产品通道类，继承自<see cref="BaseChannel"/>实现了以下接口：\n
	/// <see cref="IGetSourceValue"/>\n
	/// 
	/// </summary>
	public class TemperatureMChannel : BaseChannel, IGetSourceValue
	{
		/// <summary>
		/// 单位列表
		/// </summary>
		protected static Dictionary<Unit, bool> _UnitOptions;

		/// <summary>
		/// 同步对象
		/// </summary>
		protected object _syncObject = new object();

		/// <summary>
		/// 所使用的温度传感器，包含温度范围，单位等信息
		/// </summary>
		private TemperatureSensor _sensor = null;

		/// <summary>
		/// 过滤器
		/// </summary>
		protected DataFilter _dataFilter = null;

		/// <summary>
		/// 去皮功能
		/// </summary>
		protected TareFunction _tareFunction = null;

		/// <summary>
		/// 数据统计功能
		/// </summary>
		protected DataStatistics _dataStatisticFunc = null;

		/// <summary>
		/// 转换功能
		/// </summary>
		protected TXferFunction _tXferFunction = null;

		/// <summary>
		/// 通道设置
		/// </summary>
		private TemperatureMChannelSettings _channelSettins = null;

		/// <summary>
		/// 是否正在测量
		/// </summary>
		private bool _isRunning = false;

		/// <summary>
		/// 产品代码
		/// </summary>
		private byte _itemCode;

		/// <summary>
		/// 输入温度范围，采用 量程范围输出类
		/// </summary>
		private TRange _innerRange;

		/// <summary>
		/// 产品通道构造器
		/// </summary>
		/// <param name="id">
		/// 功能ID
		/// </param>
		/// <param name="name">
		/// 功能名称
		/// </param>
		/// <param name="functionType">
		/// 功能类型
		/// </param>
		/// <param name="image">
		/// 功能模式图片
		/// </param>
		/// <param name="active">
		/// 功能运行图片
		/// </param>
		public TemperatureMChannel(System.Guid id, string name, FunctionType functionType, Image image, Image active)
			: base(id, name, functionType, image, active)
		{
		}

		/// <summary>
		/// 功能是否在线
		/// </summary>
		public override bool IsOnline
		{
			get
			{
				// Online only while the module is online and this channel's function type is the
				// current measuring channel's.
				return Temperature.Entity.IsOnline
					&& (Temperature.Entity.CurrentMChannel.FunctionType == this.FunctionType);
			}
		}

		/// <summary>
		/// 是否在运行
		/// </summary>
		public bool IsRunning
		{
			get { return this._isRunning; }
			set { this._isRunning = value; }
		}

		/// <summary>
		/// Gets the type of the channel.
		/// </summary>
		/// <value>
		/// The type of the channel.
		/// </value>
		public override ChannelType ChannelType
		{
			get { return ChannelType.MChannel; }
		}

		/// <summary>
		/// Gets the type of the module.
		/// </summary>
		/// <value>
		/// The type of the module.
		/// </value>
		public override ModuleType ModuleType
		{
			get { return ModuleType.Temperature; }
		}

		/// <summary>
		/// 是否能够测量
		/// 当一个功能不为None，并且被激活，则可以测量
		/// </summary>
		public override bool IsCanMeasure
		{
			get
			{
				// 因为没有单独激活的开关，因此功能只要显示就表示到激活
				return true;
			}
		}

		/// <summary>
		/// 产品代码
		/// </summary>
		public byte ItemCode
		{
			get { return this._itemCode; }
			protected set { this._itemCode = value; }
		}

		/// <summary>
		/// 芯片通道的类型 0表示热电阻 1表示热电偶
		/// </summary>
		public virtual bool IsRTDChannel
		{
			get
			{
				// Base channel reports not RTD.
				return false;
			}
		}

		/// <summary>
		/// 温度传感器
		/// </summary>
		public TemperatureSensor Sensor
		{
			get
			{
				return this._sensor;
			}

			protected set
			{
				// Null is ignored, so once a sensor is set it can be replaced but never cleared.
				if (this._sensor != value && value != null)
				{
					this._sensor = value;
				}
			}
		}

		/// <summary>
		/// 温度范围
		/// </summary>
		public TRange InnerRange
		{
			get { return this._innerRange; }
			protected set { this._innerRange = value; }
		}

		/// <summary>
		/// Gets the t unit.
		/// </summary>
		/// <value>
		/// The t unit.
		/// </value>
		public TemperatureUnit TUnit
		{
			get { return this.Range.Unit as TemperatureUnit; }
		}

		/// <summary>
		/// Gets the unit options.
		/// </summary>
		/// <value>
		/// The unit options.
		/// </value>
		public override Dictionary<Unit, bool> UnitOptions
		{
			get
			{
				// Non-convertible sensors get null, so no unit choice is offered. Needs Sensor to
				// be set.
				if (this.Sensor.IsTemperatureConvertible)
				{
					return _UnitOptions;
				}

				return null;
			}
		}

		/// <summary>
		/// 过滤器
		/// </summary>
		public virtual DataFilter Filter
		{
			get
			{
				// Created lazily from the saved filter config. The first call may itself create
				// the settings.
				if (this._dataFilter == null)
					this._dataFilter = new DataFilter(this.FilterSupport, this.ChannelSettings.FilterConfig);

				return this._dataFilter;
			}
		}

		/// <summary>
		/// 去皮功能
		/// </summary>
		public virtual TareFunction TareFunc
		{
			get
			{
				if (this._tareFunction == null)
					this._tareFunction = new TareFunction(this.TareSupport, this.ChannelSettings.TareConfig);

				return this._tareFunction;
			}
		}

		/// <summary>
		/// 数据统计
		/// </summary>
		public override DataStatistics DataStatisticFunc
		{
			get
			{
				if (this._dataStatisticFunc == null)
					this._dataStatisticFunc = new DataStatistics(this.StatisticSupport, this.ChannelSettings.DataStatisticsConfig);

				return this._dataStatisticFunc;
			}
		}

		/// <summary>
		/// 转换功能
		/// </summary>
		public override TXferFunction TxferFunc
		{
			get
			{
				// Null whenever scaling is disabled.
				return this._tXferFunction;
			}
		}

		/// <summary>
		/// INuchannel属性
		/// </summary>
		public override ChannelSettings ChannelSettings
		{
			get
			{
				// Settings are built on first access only. The field is assigned before the four
				// handlers run, so their reads of ChannelSettings return this object instead of
				// recursing. Each handler also saves, so the first access writes the profile four
				// times.
				if (this._channelSettins == null)
				{
					// 请求Profile管理器获得温度通道Setting
					this._channelSettins = TemperatureMChannelSettings.GetElectricChSettings(this);

					// 绑定通道设置修改事件
					this._channelSettins.OnChannelFeatureSettingsChanged = new OnChannelFeatureSettingsChangedEventHandler(this.ChannelSetting_OnChFuncItemConfigChanged);

					// 触发功能配置事件
					this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
					// Scale runs before Statistics, so its statistics reset acts on a
					// DataStatistics built straight from the saved statistics config.
					this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Scale);
					this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Statistics);
					this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Tare);
				}

				return this._channelSettins;
			}
		}

		/// <summary>
		/// ChannelSetting的具体温度测量通道TemperatureMChannelSettings类型
		/// </summary>
		public TemperatureMChannelSettings TMChannelSettings
		{
			get
			{
				return this.ChannelSettings as TemperatureMChannelSettings;
			}
		}

		/// <summary>
		/// 功能设置修改触发
		/// </summary>
		/// <param name="item">
		/// 类型
		/// </param>
		private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
		{
			switch (item)
			{
				case FeatureType.Filter:
					this.Filter.Config = this.ChannelSettings.FilterConfig;
					this.TriggerOnChannelFeatureStateChanged(item, this.Filter.IsRunning);
					break;
				case FeatureType.Tare:
					this.TareFunc.TareConfig = this.ChannelSettings.TareConfig;
					this.TriggerOnChannelFeatureStateChanged(item, this.TareFunc.IsRunning);
					break;
				case FeatureType.Scale:
					ScaleConfig scaleConfig = this.ChannelSettings.ScaleConfig;
					// Scaling that is missing or disabled drops the transfer function and makes
					// the scaled variable mirror the tared variable's unit and format.
					if (scaleConfig != null && scaleConfig.ScaleEnable)
					{
						this._tXferFunction = new TStandardXferFunction(scaleConfig);

						Unit unit = Units.GetUnitById(scaleConfig.OutputUnitID);
						// A textual unit takes its display name from the scale config. The name is
						// set on the object Units.GetUnitById returned.
						if (unit is TextualUnit) unit.Name = scaleConfig.OutputUnitName;
						TVar.SetUnit(this.ScaledVar, unit, scaleConfig.OutputDigits, scaleConfig.OutputDecimals);
						// Statistics gathered in the old output unit are discarded once the scaled
						// unit changes.
						this.DataStatisticFunc.Reset();
					}
					else
					{
						this._tXferFunction = null;
						TVar.SetUnit(this.ScaledVar, this.TaredVar.Unit, this.TaredVar.Digits, this.TaredVar.Decimals);
						this.DataStatisticFunc.Reset();
					}

					// Raised in both branches, so listeners always learn the scaled unit after a
					// scale config change.
					this.TriggerOnChannelUnitChanged(this.ScaledVar.Unit);
					this.TriggerOnChannelFeatureStateChanged(item, this._tXferFunction != null);
					break;
				case FeatureType.Statistics:
					this.DataStatisticFunc.DataStatisticConfig = this.ChannelSettings.DataStatisticsConfig;
					this.TriggerOnChannelFeatureStateChanged(item, this.DataStatisticFunc.IsRunning);
					break;
			}

			// Every feature change, including the four raised on first settings access, is written
			// to the profile.
			this.SaveChannelSettings();
		}
		
		/// <summary>
		/// 保存配置（Profile）温度通道设置集合
		/// </summary>
		public override void SaveChannelSettings()
		{
			TemperatureMChannelSettings.SaveProfile(this.FunctionType, this.TMChannelSettings);
		}

		/// <summary>
		/// 加载设置
		/// </summary>
		/// <returns>
		/// 成功返回True，否则False
		/// </returns>
		public bool Load()
		{
			return this.Load(false, null);
		}

		/// <summary>
		/// 加载设置
		/// </summary>
		/// <param name="noSave">
		/// 是否不保存
		/// </param>
		/// <param name="config">
		/// 通道配置
		/// </param>
		/// <returns>
		/// 是否加载成功
		/// </returns>
		public virtual bool Load(bool noSave, ChannelConfig config)
		{
			// Base version loads nothing and reports failure.
			return false;
		}

		/// <summary>
		/// 设置处理值
		/// </summary>
		/// <param name="processValues">
		/// 处理值列表
		/// </param>
		/// <returns>
		/// 成功返回True，否则返回False
		/// </returns>
		public virtual bool SetProcessValues(params double[] processValues)
		{
			// Base version accepts no process values and reports failure.
			return false;
		}

		/// <summary>
		/// 设置测量单位
		/// </summary>
		/// <param name="unit">
		/// 测量单位
		/// </param>
		/// <returns>
		/// 成功返回True，否则返回False
		/// </returns>
		public override bool SetUnit(Unit unit)
		{
			TemperatureUnit tUnit = unit as TemperatureUnit;
			if (tUnit == null) return false;
			// Already in this unit: reports success without touching the range or the three
			// variables, and raises no unit event.
			if (tUnit == this.Unit) return true;

			// Read before TRange.SetUnit so the digit count below reuses the decimals the range
			// had in the old unit.
			int dec = Range.Decimals;
			if (TRange.SetUnit(this.Range, tUnit))
			{
				// New digit count is the integer digits of the larger absolute bound of the
				// converted range plus the decimals kept from before. If the converted bounds are
				// -58 and 2732 and there was one decimal, 2732 is the larger, so the result is its
				// integer digit count plus 1. The cast to long drops the fraction first.
				TRange.SetDigits(this.Range, TextConverter.Integerbits((long)System.Math.Max(System.Math.Abs(this.Range.LRV), System.Math.Abs(this.Range.URV))) + dec);
				// Filter, tare and scale variables all take the range's digits and decimals in the
				// new unit, so the whole chain shows one format.
				TVar.SetUnit(this.FilterVar, tUnit, this.Range.Digits, this.Range.Decimals);
				TVar.SetUnit(this.TaredVar, tUnit, this.Range.Digits, this.Range.Decimals);
				TVar.SetUnit(this.ScaledVar, tUnit, this.Range.Digits, this.Range.Decimals);
				this.OnTemperatureUnitChanged(tUnit);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 触发温度单位已修改的事件
		/// </summary>
		/// <param name="unit">
		/// 温度测量单位
		/// </param>
		protected virtual void OnTemperatureUnitChanged(TemperatureUnit unit)
		{
			this.TriggerOnChannelUnitChanged(unit);
		}

		/// <summary>
		/// 当测量值，传感器，量程等被修改后，调用该方法
		/// </summary>
		/// <param name="isValueChanged">
		/// 是否测量值被修改
		/// </param>
		/// <param name="sensorChanged">
		/// 是否传感器被修改
		/// </param>
		public void ResetChannelFunctions(bool isValueChanged, bool sensorChanged)
		{
			// 滤波直接清除
			if (this.ChannelSettings.FilterConfig.Enable) this.Filter.Clear();

			// Tare and scaling are switched off only when the sensor changes. A value change alone
			// only resets statistics.
			if (sensorChanged && this.ChannelSettings.TareConfig != null && this.ChannelSettings.TareConfig.Enable)
			{
				// A copy with Enable cleared is assigned, not an edit of the stored object, so the
				// settings see a new config through the property setter.
				TareConfig tmp = new TareConfig(this.ChannelSettings.TareConfig);
				tmp.Enable = false;
				this.ChannelSettings.TareConfig = tmp;
			}

			if (sensorChanged && this.ChannelSettings.ScaleConfig != null && this.ChannelSettings.ScaleConfig.ScaleEnable)
			{
				ScaleConfig tmp = new ScaleConfig(this.ChannelSettings.ScaleConfig);
				tmp.ScaleEnable = false;
				this.ChannelSettings.ScaleConfig = tmp;
			}

			if ((isValueChanged || sensorChanged) && this.ChannelSettings.DataStatisticsConfig != null
				&& this.ChannelSettings.DataStatisticsConfig.Enable)
			{
				this.DataStatisticFunc.Reset();
			}

			// Saves on every call, even when no config changed.
			this.SaveChannelSettings();
		}

		/// <summary>
		/// 获得测量源值
		/// </summary>
		/// <param name="outputValue">
		/// 输出值
		/// </param>
		/// <param name="outputUnit">
		/// 输出单位
		/// </param>
		/// <param name="isAbsolutePressure">
		/// 是否绝对压力
		/// </param>
		public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
		{
			// Copies the current PV value, decimals and unit. A temperature channel never reports
			// absolute pressure.
			outputValue = new TValue(this.PV.Value, this.PV.Decimals);
			outputUnit = this.PV.Unit;
			isAbsolutePressure = false;
		}

		/// <summary>
		/// 单位列表初始化
		/// </summary>
		static TemperatureMChannel()
		{
            // One shared dictionary for all instances: Celsius, Kelvin and Fahrenheit, each marked
            // true.
            _UnitOptions = new Dictionary<Unit, bool>();
			_UnitOptions.Add(TemperatureUnit.C, true);
			_UnitOptions.Add(TemperatureUnit.K, true);
			_UnitOptions.Add(TemperatureUnit.F, true);
		}
	}
}
