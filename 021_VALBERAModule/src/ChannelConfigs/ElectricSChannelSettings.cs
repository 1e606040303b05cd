/*
 * Keeps the per-function feature settings (step, slope, manual step, scale) of an electrical
 * measurement channel and persists them as JSON, one file per function type under the profiles
 * folder's ChannelSettings\ES directory. GetElectricChSettings calls LoadProfile. When the file is
 * missing, LoadProfile writes the defaults; otherwise it deserializes the file and runs Check,
 * which fills in any feature the channel supports but the file lacks and saves again if anything
 * was added. The step, slope and scale setters raise OnChannelFeatureSettingsChanged with the
 * feature that was replaced.
 */
using System;
using VALBERA.Core;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using VALBERA.Module.Base;
using SelreFen.Application.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;
using VALBERA.Module.Common;
using VALBERA.Resources.Themes;
using SelreFen.Formulae;
using SelreFen.IO.Log;
namespace VALBERA.Module.ChannelConfigs
{
	/// <summary>
	/// 电测通道设置.
	/// </summary>
	public class ElectricSChannelSettings : ChannelSettings
	{
		private StepConfig _stepConfig;
		/// <summary>
		/// 阶跃功能设置.
		/// </summary>
		public override StepConfig StepConfig
		{
			get
			{
				return _stepConfig;
			}
			set
			{
				// Null is ignored and an identical reference is not reassigned, so the event fires
				// only when a different non-null config is set.
				if (value != null && _stepConfig != value)
				{
					_stepConfig = value;
					if (OnChannelFeatureSettingsChanged != null)
						OnChannelFeatureSettingsChanged(FeatureType.Step);
				}
			}
		}
		
		private SlopeConfig _slopeConfig;
		/// <summary>
		/// 斜坡功能设置.
		/// </summary>
		public override SlopeConfig SlopeConfig
		{
			get
			{
				return _slopeConfig;
			}
			set
			{
				if (value != null && _slopeConfig != value)
				{
					_slopeConfig = value;
					if (OnChannelFeatureSettingsChanged != null)
						OnChannelFeatureSettingsChanged(FeatureType.Slope);
				}
			}
		}
		
		private ManualStepConfig _ManualStepConfig;
		/// <summary>
		/// 手动增降功能设置.
		/// </summary>
		public override ManualStepConfig ManualStepConfig
		{
			get
			{
				return _ManualStepConfig;
			}
			set
			{
				// Unlike the other feature setters, this one raises no change event.
				if (value != null && _ManualStepConfig != value)
				{
					_ManualStepConfig = value;
				}
			}
		}
		
		private ScaleConfig _scaleConfig;
		/// <summary>
		/// 标度功能设置
		/// </summary>
		public override ScaleConfig ScaleConfig
		{
			get
			{
				return _scaleConfig;
			}
			set
			{
				if (value != null && _scaleConfig != value)
				{
					_scaleConfig = value;
					if (OnChannelFeatureSettingsChanged != null)
						OnChannelFeatureSettingsChanged(FeatureType.Scale);
				}
			}
		}
		
		/// <summary>
		/// Leaves every feature config null; Json.NET can build the object through this constructor
		/// during LoadProfile, and Check then fills the gaps.
		/// </summary>
		public ElectricSChannelSettings()
		{
		}		

		/// <summary>
		/// 构造函数.
		/// </summary>
		/// <param name="channel">通道对象.</param>
		public ElectricSChannelSettings(BaseChannel channel) : base(channel.Digits)
		{
			// Each feature config is created only when the channel reports support for it, except
			// ManualStepConfig, which is always created from the channel's range.
			if (channel.StepSupport)
				StepConfig = new StepConfig(channel.Range);
			
			if (channel.SlopeSupport)
				SlopeConfig = new SlopeConfig(channel.Range);
			
			ManualStepConfig = new ManualStepConfig(channel.Range);
			
			if (channel.ScaleSupport)
				ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange, new TRange(7, 0, 100, new TextualUnit("UNIT"), ""));
		}
		
		private bool Check(BaseChannel channel)
		{
			// Returns true when the loaded settings were already complete; any repair clears bRet,
			// and the repaired object is written once at the end rather than after each fix.
			bool bRet = true;
			// A Digits of 0 is treated as unset and replaced by the channel's digits.
			if (Digits == 0)
			{
				Digits = channel.Digits;
				bRet = false;
			}
			
			if (channel.StepSupport && StepConfig == null)
			{
				StepConfig = new StepConfig(channel.Range);
				bRet = false;
			}
			
			if (channel.SlopeSupport && SlopeConfig == null)
			{
				SlopeConfig = new SlopeConfig(channel.Range);
				bRet = false;
			}
			
			if (ManualStepConfig == null)
			{
				ManualStepConfig = new ManualStepConfig(channel.Range);
				bRet = false;
			}
			
			if (channel.ScaleSupport && ScaleConfig == null)
			{
				ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange, new TRange(7, 0, 100, new TextualUnit("UNIT"), ""));
				bRet = false;
			}
			
			if (!bRet)
			{
				SaveProfile(channel.FunctionType, this);
			}
			
			return bRet;
		}
		
		/// <summary>
		/// 加载配置文件.
		/// </summary>
		/// <param name="channel">通道对象.</param>
		/// <returns>设置对象.</returns>
		protected static bool LoadProfile(BaseChannel channel, out ElectricSChannelSettings config)
		{
			// The file name is the function type's enum name, so all channels with the same
			// function type read and write the same profile.
			string FilePath = string.Format("{0}\\ChannelSettings\\ES\\{1}.config", VALBERA.Core.FilePath.Profiles_Config, channel.FunctionType.ToString());
			
			// A channel-based default is assigned first so config is never null on return, even
			// when an exception makes the method return false.
			config = new ElectricSChannelSettings(channel);
			
			try
			{
				
				if (!File.Exists(FilePath))
				{
					string DirPath = Path.GetDirectoryName(FilePath);
					if (!Directory.Exists(DirPath))
						Directory.CreateDirectory(DirPath);
					File.Create(FilePath).Close();
					// A missing file is first created empty, then filled with the defaults, and
					// the method still reports true.
					SaveProfile(channel.FunctionType, config);
					
					return true;
				}
				
				// TypeNameHandling.All reads the type names that SaveProfile writes; both methods
				// must use the same setting for the round trip to work.
				var settings = new JsonSerializerSettings
				{
					TypeNameHandling = TypeNameHandling.All
				};
				
				StreamReader sr = new StreamReader(FilePath, System.Text.Encoding.UTF8);
				string s = sr.ReadToEnd();
				
				sr.Close();
				sr.Dispose();
				
				config = JsonConvert.DeserializeObject(s, typeof(ElectricSChannelSettings), settings) as ElectricSChannelSettings;
				if (config != null)
					config.Check(channel);
				else
					config = new ElectricSChannelSettings(channel);
				
				// config cannot be null here, so a completed read always returns true; false comes
				// only from the catch.
				return config != null;
			}
			catch (Exception ex)
			{
				LogHelper.WriteDebug(typeof(ElectricSChannelSettings), ex.StackTrace);
				return false;
			}
		}
		
		/// <summary>
		/// 保存配置文件.
		/// </summary>
		/// <param name="funcType">功能类型.</param>
		/// <param name="config">设置对象.</param>
		public static bool SaveProfile(FunctionType funcType, ElectricSChannelSettings config)
		{
			string FilePath = string.Format("{0}\\ChannelSettings\\ES\\{1}.config", VALBERA.Core.FilePath.Profiles_Config, funcType.ToString());
			
			if (!File.Exists(FilePath))
				File.Create(FilePath).Close();
			
			try
			{
				// Append is false, so the file is truncated and holds only the new JSON.
				StreamWriter fileWriter = new StreamWriter(FilePath, false, Encoding.UTF8);
				
				var settings = new JsonSerializerSettings
				{
					TypeNameHandling = TypeNameHandling.All
				};
				
				string jsonText = JsonConvert.SerializeObject(config, Formatting.Indented, settings);
				
				fileWriter.Write(jsonText);
				fileWriter.Flush();
				fileWriter.Close();
				
				return true;
			}
			catch
			{
				return false;
			}
		}
		
		/// <summary>
		/// 获取通道设置
		/// </summary>
		/// <param name="channel">通道</param>
		/// <returns>设置</returns>
		public static ElectricSChannelSettings GetElectricChSettings(BaseChannel channel)
		{
			// The load result is ignored; callers always get an object, either read from the file
			// or built from the channel.
			ElectricSChannelSettings electricConfig = null;
			LoadProfile(channel, out electricConfig);
			return electricConfig;
		}

	}
}
