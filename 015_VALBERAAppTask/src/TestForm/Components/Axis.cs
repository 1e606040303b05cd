/*
 * Maps a numeric or time range onto a pixel length for a chart axis. The visible range starts at
 * OriginVale plus OffsetValue and covers Scale value units per pixel over PixelLength pixels.
 * Initialize sets the origin, grid size and scale from a min/max pair, OffsetValue scrolls the
 * range within its limits, and Format turns values into label text.
 */
using System;
using System.Windows.Forms;
using SelreFen.Conversion;

namespace VALBERA.App.Task.TestForm.Components
{
	public class Axis
	{
		string title;
		bool isScroll;
		int gridPixelLength = 50;
		int pixelLength;
		int gridCount = 5;
		int decimals = -1;
		/// <summary>
		/// Value units per pixel. GridValue, OffsetPixel and Upper are all derived from it.
		/// </summary>
		double scale = 0.1;
		double originVale;
		double offsetValue = 0;
		double offsetValueLower = double.MinValue;
		double offsetValeUpper = double.MaxValue;
		CoordinateFormat valueType = CoordinateFormat.Numeric;                                                     

		#region 属性
		public string Title
		{
			get { return title; }
			set 
			{
				title = value;
			}
		}

		/// <summary>
		/// 是否支持滚屏模式
		/// </summary>
		public bool IsScroll
		{
			get
			{
				return isScroll;
			}
			set
			{
				isScroll = value;
			}
		}

		/// <summary>
		/// 每格点数
		/// </summary>
		public int GridPixelLength
		{
			get
			{
				return gridPixelLength;
			}
			set
			{
				gridPixelLength = value;
			}
		}

		/// <summary>
		/// 每格对应值
		/// </summary>
		public double GridValue
		{
			get
			{ return scale * (double)GridPixelLength; }
			// Keeps the grid pixel length and rescales instead; zero or negative values are
			// ignored. For example, a 50-pixel grid set to 10 gives a scale of 0.2.
			set
			{ if (value > 0)scale = value / (double)GridPixelLength; }
		}

		/// <summary>
		/// 刻度数
		/// </summary>
		public int GridCount
		{
			get
			{
				return gridCount;
			}
			set
			{
				gridCount = value;
			}
		}

		/// <summary>
		/// X轴总长度、Y轴总高度（单位：像素）
		/// </summary>
		public int PixelLength
		{
			get
			{
				return pixelLength;
			}
			set
			{
				pixelLength = value;
			}
		}

		/// <summary>
		/// 小数位
		/// </summary>
		public int Decimals
		{
			get { return decimals; }
			set { decimals = value; }
		}

		/// <summary>
		/// 原始值
		/// </summary>
		public double OriginVale
		{
			get
			{
				return originVale;
			}
			set
			{
				originVale = value;
			}
		}
		/// <summary>
		/// 比例
		/// </summary>
		public double Scale
		{
			get
			{
				return scale;
			}
			set
			{
				if (scale > 0)
					scale = value;
			}
		}

		/// <summary>
		/// 偏移量
		/// </summary>
		public double OffsetValue
		{
			get
			{
				return offsetValue;
			}
			set
			{
				// Clamps to the range from OffsetValueLower to OffsetValeUpper. Both limits are
				// virtual, so a subclass can change them. The Lower setter writes the offset
				// without this clamp.
				if (value < this.OffsetValueLower )
					offsetValue = this.OffsetValueLower;
				else if (value > this.OffsetValeUpper)
					offsetValue = this.OffsetValeUpper;
				else
					offsetValue = value;
			}
		}

		/// <summary>
		/// 偏移量下限
		/// </summary>
		public virtual  double OffsetValueLower
		{
			get
			{
				return this.offsetValueLower;
			}
			set
			{
				this.offsetValueLower = value;
			}
		}

		public virtual double OffsetValeUpper
		{
			get
			{
				return this.offsetValeUpper;
			}
			set
			{
				this.offsetValeUpper = value;
			}
		}

		/// <summary>
		/// 坐标显示格式
		/// </summary>
		public CoordinateFormat CoorFormat
		{
			get
			{ 
				return valueType; 
			}
			set
			{
				valueType = value;
			}
		}

		/// <summary>
		/// 计算偏移量像素
		/// </summary>
		public int OffsetPixel
		{
			get
			{
				// Rounded up to whole pixels: an offset of 0.25 with a scale of 0.1 gives 2.5, so
				// 3 pixels.
				return (int)Math.Ceiling(this.OffsetValue / this.scale);
			}
		}

		/// <summary>
		/// 数据范围下限
		/// </summary>
		public virtual double Lower
		{
			get
			{
				return originVale + offsetValue;
			}
			set
			{
				// Moves the start by changing only the offset; the origin and scale stay as they
				// are.
				offsetValue = value - originVale;
			}
		}

		/// <summary>
		/// 数据范围的上限
		/// </summary>
		public virtual double Upper
		{
			get
			{
				// The end is the start plus the value covered by all pixels. For example, origin
				// 0, offset 10 and scale 0.25 over 400 px gives 110.
				return originVale + offsetValue + scale * pixelLength;
			}
			set
			{
				// Keeps the start fixed and recomputes the scale; a PixelLength of zero makes the
				// scale infinite or NaN.
				scale = (value - (originVale + offsetValue)) / pixelLength;
			}
		}
		#endregion

		#region 函数
		public Axis()
		{

		}
		public Axis(int pixelLength)
		{
			this.pixelLength = pixelLength;
		}

		public virtual string Format(double value)
		{
			if (CoorFormat == CoordinateFormat.Numeric)
			{
				// A negative decimals count, including the default of -1, means plain ToString
				// with no rounding.
				if (decimals < 0)
					return value.ToString();
				else
				{
					value = Math.Round(value, decimals);
					if (Double.IsNaN(value) || Double.IsInfinity(value))
					{
						// NaN and infinite values get this placeholder only when decimals is set.
						return "------";
					}
					else
					{
						return TextConverter.Format((float)value, decimals, false);
					}
				}
			}
			else
			{
				// In time mode the value is in seconds, and only the hours, minutes and seconds
				// components are shown. So 3725 gives 01:02:05, anything under an hour shows as
				// mm:ss, and whole days drop out.
				TimeSpan SpanValue = TimeSpan.FromSeconds(value);
				if (SpanValue.Hours == 0)
					return string.Format("{0}:{1}"
						, SpanValue.Minutes.ToString("D2"), SpanValue.Seconds.ToString("D2"));
				else
					return string.Format("{0}:{1}:{2}", SpanValue.Hours.ToString("D2")
						, SpanValue.Minutes.ToString("D2"), SpanValue.Seconds.ToString("D2"));
			}
		}

		public void Initialize(double minimumValue, double maximumValue, int gridCount)
		{
			// Bounds given in either order are put into ascending order.
			if (minimumValue > maximumValue)
			{
				double temp = minimumValue;
				minimumValue = maximumValue;
				maximumValue = temp;
			}
			this.gridCount = gridCount;
			// Uses integer division: 400 px with 5 grids gives 80 px per grid. A gridCount of zero
			// throws DivideByZeroException, and fewer pixels than grids gives 0 px per grid.
			gridPixelLength = pixelLength / gridCount;
			// For a range of 0 to 100 over 5 grids of 80 px, this gives 100 / 5 / 80 = 0.25 per
			// pixel. OffsetValue is not reset here, so an earlier offset still shifts the range.
			scale = (maximumValue - minimumValue) / gridCount / gridPixelLength;
			originVale = minimumValue;
		}
		#endregion
	}
}
