/*
 * Serves localized UI text through static methods that all delegate to one shared string resource
 * manager. The manager is built once, over a "lang" folder beside the executing assembly, when the
 * class is first used. Its field is declared after LangRootPath, because static initializers run
 * in textual order; reversing them would hand the manager a null path. Callers choose a language
 * with SetCurrentLanguage, then read text through GetString using the constants in Keys.
 */
using System;

namespace VALBERA.Resources
{
	/// <summary>
	/// 资源字符串管理器
	/// </summary>
	public class StringsManager
	{
		#region 资源语言区域设置

		/// <summary>
		/// 获取当前语言资源
		/// </summary>
		/// <returns>当前语言资源</returns>
		public static SelreFen.Resources.Strings.StringResource GetCurrentStringResource()
		{
			// Can be null before any language is current, which is why IsSimplifiedChinese checks
			// it; callers should do the same.
			return StrResMgr.CurrentStringResource;
		}

		/// <summary>
		/// 设置当前语言
		/// </summary>
		/// <param name="langName">语言名称</param>
		public static void SetCurrentLanguage( string langName )
		{
			// Switches the language for the whole process, since every caller shares the one
			// static manager.
			StrResMgr.SetCurrentLanguage( langName );
		}

		/// <summary>
		/// 加载语言
		/// </summary>
		/// <param name="langName">语言名称</param>
		/// <returns>语言资源字符串信息</returns>
		public static SelreFen.Resources.Strings.StringResource LoadStringResourceInfo( string langName )
		{
			// Returns the manager's resource info for langName and leaves the choice of current
			// language to SetCurrentLanguage.
			return StrResMgr.LoadStringResourceInfo( langName );
		}

		#endregion

		#region 资源字符串

        /// <summary>
        /// 根据键值获取字符串资源
        /// </summary>
        /// <param name="name">键值</param>
        /// <returns>字符串</returns>
        public static string GetString(string name)
        {
            // The result depends on the current language, so the same key can return different
            // text after SetCurrentLanguage.
            return StrResMgr.GetString(name);
        }

        /// <summary>
        /// 简体中文
        /// </summary>
        public static bool IsSimplifiedChinese
        {
            get
            {
                // Without a current resource the answer is false. Otherwise the match ignores
                // case, so "ZH-cn" counts but "zh-TW" does not.
                if (StrResMgr.CurrentStringResource != null)
                    return string.Equals("zh-CN", StrResMgr.CurrentStringResource.LangName, StringComparison.OrdinalIgnoreCase);
                return false;
            }
        }

		/// <summary>
		/// 资源根路径
		/// </summary>
        public static readonly string LangRootPath
            = string.Format("{0}\\{1}",
				System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ),
				@"lang" );

        /// <summary>
        /// 字符串资源管理器
        /// </summary>
		private static readonly SelreFen.Resources.Strings.StringResourceManager StrResMgr
            = new SelreFen.Resources.Strings.StringResourceManager( LangRootPath );

		#endregion

		/// <summary>
		/// String keys, each the name of its text in the language files.
		/// </summary>
		public static class Keys
		{
			/// <summary>
			/// Each value matches its constant name and must equal the key in the language files
			/// exactly, or lookups will not find the text.
			/// </summary>
			public const string Accuracy = "Accuracy";
			public const string HART_Output_Range = "HART_Output_Range";
			public const string Location = "Location";
			public const string Measure_Profibus = "Measure_Profibus";
			public const string Model = "Model";
			public const string Msg_NameSNCannotBeEmpty = "Msg_NameSNCannotBeEmpty";
			public const string Name = "Name";
			public const string Note = "Note";
			public const string Owner = "Owner";
			public const string SN = "SN";
			public const string Sensor_CJCType = "Sensor_CJCType";
			public const string Sensor_CJC_Fixed_Value = "Sensor_CJC_Fixed_Value";
			public const string Sensor_TCAdapter = "Sensor_TCAdapter";
			public const string Sensor_TCAuto = "Sensor_TCAuto";
			public const string Sensor_TCExt = "Sensor_TCExt";
			public const string Sensor_TCFixed = "Sensor_TCFixed";
			public const string Sensor_Type = "Sensor_Type";
			public const string Sensor_Wires = "Sensor_Wires";
			public const string Setpoint = "Setpoint";
			public const string TASK_Manufacturer = "TASK_Manufacturer";
			public const string Task_Input = "Task_Input";
			public const string Task_Output = "Task_Output";
			public const string Task_Title = "Task_Title";
			public const string Task_TransferFunction = "Task_TransferFunction";
		}

	}
}
