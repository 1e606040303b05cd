namespace SelreFen.SensorLib.Enums
{
	/// <summary>
	/// 统计比较算符
	/// </summary>
	public enum MathCompare
	{
		Equal = 0,	// 等于
		Greater = 1,// 大于a>b
		Less = 2,// 小于a<b
		/// <summary>
		/// Values jump to 11 and 12, so code cannot assume contiguous numbering.
		/// </summary>
		GreaterOrEqual = 11,// 大于等于>=
		LessOrEqual = 12,// 小于等于<=
	}
}
