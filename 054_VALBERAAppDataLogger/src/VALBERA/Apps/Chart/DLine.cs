using System.Collections.Generic;
using System.Drawing;

namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 线对象
    /// </summary>
    public class DLine
    {
        #region 成员变量

        private string _name;
        private bool _visible = true;

        /// <summary>
        /// 颜色对应表的key
        /// </summary>
        private int _lineClrInt;
        private float _lineWidth = 2f;
        /// <summary>
        /// Only the four-argument constructor creates this pen. The parameterless constructor
        /// leaves it null until LinePen is set.
        /// </summary>
        private Pen _linePen;
        private bool _isYAxisLeft = true;

        private List<DPoint> _data = new List<DPoint>();

        #endregion

        #region 属性

        /// <summary>
        /// 线名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 是否显示线，通道显示不时可将这个值设为false
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// 颜色对应表的key
        /// </summary>
        public int LineClrInt
        {
            // The colour is stored as an ARGB int, and LineClr converts it on every read and
            // write.
            get { return _lineClrInt; }
            set { _lineClrInt = value; }
        }

        /// <summary>
        /// 线颜色
        /// </summary>
        public Color LineClr
        {
            get
            {
                return Color.FromArgb(LineClrInt);
            }
            set
            {
                LineClrInt = value.ToArgb();
            }
        }

        /// <summary>
        /// 线宽
        /// </summary>
        public float LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }

        /// <summary>
        /// 线画笔
        /// </summary>
        public Pen LinePen
        {
            get { return _linePen; }
            set { _linePen = value; }
        }

        /// <summary>
        /// 是否为左Y轴，如果为false则为右Y轴
        /// </summary>
        public bool IsYAxisLeft
        {
            get { return _isYAxisLeft; }
            set { _isYAxisLeft = value; }
        }

        /// <summary>
        /// 线数据
        /// </summary>
        public List<DPoint> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public DLine() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">线名</param>
        /// <param name="color">颜色</param>
        /// <param name="width">线宽</param>
        public DLine(string name, Color color, float width) : this(name, color, width, true) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">线名</param>
        /// <param name="color">颜色</param>
        /// <param name="width">线宽</param>
        /// <param name="isYAxisLeft">是否为左Y轴</param>
        public DLine(string name, Color color, float width, bool isYAxisLeft)
        {
            Name = name;
            LineClr = color;
            LineWidth = width;
            // The pen takes the colour and width once, here. Later changes to LineClr or LineWidth
            // do not update it.
            this._linePen = new Pen(LineClr, LineWidth);
            IsYAxisLeft = isYAxisLeft;
        }

        /// <summary>
        /// 更新线的数据
        /// </summary>
        /// <param name="points">线数据</param>
        public void Update(List<DPoint> points)
        {
            // The existing list is refilled rather than replaced, so other holders of Data see the
            // new points. Passing Data itself clears it first and leaves it empty.
            Data.Clear();
            Data.AddRange(points);
        }

        /// <summary>
        /// 添加一个数据点
        /// </summary>
        /// <param name="point">数据点</param>
        public void Add(DPoint point)
        {
            Data.Add(point);
        }

        /// <summary>
        /// 移除数据点
        /// </summary>
        /// <param name="index">位置</param>
        /// <param name="count">数量</param>
        public void RemoveAt(int index, int count)
        {
            // RemoveRange throws if index or count is negative or if index + count exceeds the
            // point count.
            Data.RemoveRange(index, count);
        }

        #endregion
    }
}
