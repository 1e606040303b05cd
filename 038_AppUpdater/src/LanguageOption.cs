using SelreFen.Comm;
using Diagnostics;

namespace App.Updater
{
	/// <summary>
	/// 语言配置
	/// </summary>
	public class LanguageOption
	{
		/// <summary>
		/// 语言资源名
		/// </summary>
		private string _Language;
		/// <summary>
		/// 语言资源名附加部分
		/// </summary>
		private string _LanguageAppend;
		/// <summary>
		/// 语言排序
		/// </summary>
		private string _LanguageOrder;
		/// <summary>
		/// 语言资源名
		/// </summary>
		public string Language
		{
			// Plain holder with no checks. Any value, including null, is stored and returned as
			// given.
			get { return _Language; }
			set { _Language = value; }
		}
		/// <summary>
		/// 语言资源名附加部分
		/// </summary>
		public string LanguageAppend
		{
			get { return _LanguageAppend; }
			set { _LanguageAppend = value; }
		}
		/// <summary>
		/// 语言排序
		/// </summary>
		public string LanguageOrder
		{
			get { return _LanguageOrder; }
			set { _LanguageOrder = value; }
		}
	}
}
