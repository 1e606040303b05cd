/*
 * Keeps one native point buffer per channel and wraps each buffer's handle in an instance of this
 * class. The static initializer allocates every buffer at once with a shared capacity, wraps each
 * handle and publishes the array through DrawingDataManagers. The uninitializer releases all
 * buffers together and clears both static arrays. Each instance sends new points to its native
 * buffer and also keeps the latest point in managed memory. Points are read back in two steps: the
 * native side first reports how many points a request yields, then fills an array allocated to
 * that size.
 */
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Apps.Chart;
using System;
using System.Runtime.InteropServices;
namespace VALBERA.App.Airtightness.LoggerEntity
{
    /// <summary>
    /// 用来操作绘图数据的类
    /// 
    /// 注：工作流程如下：
    /// 1. 通过类的静态方法InitializeDrawingDataManagers初始化绘图数据管理类（注意：一次性初始化多个，即多通道），该方法返回DrawingDataManager类的对象数组。该类也是存储绘图数据的地方。
    /// 2. 通过类的静态属性DrawingDataManagers获取绘图数据管理对象数组进行操作。
    /// 3. 调用绘图数据管理对象方法AddPoint添加绘图点（实时读取的数据）。
    /// 4. 该类主要用于存储数据，具体绘图的数据可通过数据选取管理类（DataPickingManager）获取。
    /// 
    /// </summary>
    public class DrawingDataManager
    {
        /// <summary>
        /// Library file name that every DllImport in this class binds to; it is resolved at the
        /// first native call.
        /// </summary>
        private const string DRAWING_DATA_NATIVE_PATH = "VALBERA.App.DataLoggerNative.dll";

        #region 静态属性

        /// <summary>
        /// 绘图数据管理类的静态属性DrawingDataManagers
        /// </summary>
        public static DrawingDataManager[] DrawingDataManagers
        {
            get
            {
                // Null until InitializeDrawingDataManagers succeeds, and set back to null by
                // UnnitializeDrawingDataManagers.
                return _DrawingDataManagers;
            }
        }
        #endregion

        #region 公共属性

        /// <summary>
        /// 获取当前通道点
        /// </summary>
        public DPoint CurrentPoint
        {
            get
            {
                // Holds the point from the latest AddPoint, or the zero point set in the
                // constructor if none has been added, so it can be read without a native call.
                return _CurrentPoint;
            }
        }

        /// <summary>
        /// 获取极所缓存的数据点数
        /// </summary>
        public int DataCount
        {
            get
            {
                // Asked of the native buffer on every read, so the value follows each AddPoint
                // without any managed counter.
                return GetPointCountNative(_CDrawingDataManager);
            }
        }

        #endregion

        #region 公共方法

        

        /// <summary>
        /// 添加绘图点
        /// </summary>
        /// <param name="newPoint">新的绘图点</param>
        public void AddPoint(DPoint newPoint)
        {
            // The managed copy is updated before the native call, and the point is passed by
            // reference as the native signature requires.
            _CurrentPoint = newPoint;
            AddPointNative(_CDrawingDataManager, ref newPoint);
        }

        /// <summary>
        /// 获取绘图数据，该方法使用DataPickingManager的配置
        /// </summary>
        /// <param name="drawingPoints">用来接受绘图数据的数组</param>
        /// <returns>实际获取绘图点数量</returns>
        public int GetDrawingDatas(out DPoint[] drawingPoints)
        {
            // Zoom rate and start index come from the shared DataPickingManager, so this overload
            // returns whatever window that manager currently selects.
            int sampleRate = DataPickingManager.Entity.GetZoomRate();     //获取当前的缩放倍率
            int startIndex = DataPickingManager.Entity.GetSampleStart(); //获取当前需要取样开始的索引

            drawingPoints = null;
            // Requests up to 100 points; the native side replies with how many it can supply for
            // this rate and start, and the array is sized from that reply rather than from 100.
            int count = GetDrawingDatasCountNative(_CDrawingDataManager, sampleRate, startIndex, 100);
            // On a zero or negative reply the out array stays null and the reply itself is
            // returned, so callers must check the count before using drawingPoints.
            if (count > 0)
            {
                drawingPoints = new DPoint[count];
                return GetDrawingDatasNative(_CDrawingDataManager, sampleRate, startIndex, count, drawingPoints);
            }
            else
            { return count; }
        }
        /// <summary>
        /// 获取绘图数据
        /// </summary>
        /// <param name="startIndex">取点开始的index</param>
        /// <param name="count">需要取得点的个数</param>
        /// <param name="drawingPoints">接收绘图点数据的数据</param>
        /// <returns>实际取得点的个数</returns>
        public int GetDrawingDatas(int startIndex, int count, out DPoint[] drawingPoints)
        {
            // A fixed rate of 1 makes this overload ignore the zoom setting; only the caller's
            // start and count define the window.
            int sampleRate = 1;     //缩放比率固定为“1”
            drawingPoints = null;
            // Same count-then-fill sequence as the other overload: the array is sized to what the
            // native side reports, not to the requested count.
            int drawingCount = GetDrawingDatasCountNative(_CDrawingDataManager, sampleRate, startIndex, count);
            if (drawingCount > 0)
            {
                drawingPoints = new DPoint[drawingCount];
                return GetDrawingDatasNative(_CDrawingDataManager, sampleRate, startIndex, drawingCount, drawingPoints);
            }
            else
            { return drawingCount; }
        }
        /// <summary>
        /// 初始化绘图数据管理类
        /// </summary>
        /// <param name="managerCount">需要初始化对象的个数</param>
        /// <param name="sampleCount">每个对象保存数据点数</param>
        /// <param name="drawingDataManagers">接收绘图数据管理类对象的数组</param>
        /// <returns>如果初始化成功返回值为true，否则返回false</returns>
        public static bool InitializeDrawingDataManagers(int managerCount,int sampleCount, out DrawingDataManager[] drawingDataManagers)
        {
            bool bInitialized = false;
            drawingDataManagers = null;
            // Non-positive counts leave the out array null and return false without touching any
            // static state.
            if (managerCount > 0 && sampleCount > 0)
            {
                _SampleCount = sampleCount;
                drawingDataManagers = new DrawingDataManager[managerCount];
                IntPtr[] nativeDrawingDataManagers = new IntPtr[managerCount];
                bInitialized = true;

                // Stored before the loop so the static field refers to the same handle array that
                // the native calls fill in place.
                _CDrawingDataManagers = nativeDrawingDataManagers;
                for (int i = 0; i < managerCount; i++)
                {
                    // Every native buffer gets the same capacity; the loop stops at the first
                    // failure, leaving later slots at IntPtr.Zero.
                    if (InitializeDrawingDataManagerNative(ref nativeDrawingDataManagers[i], sampleCount))
                    {
                        drawingDataManagers[i] = new DrawingDataManager(nativeDrawingDataManagers[i]);
                    }
                    else
                    {
                        bInitialized = false;
                        break;
                    }
                }
                // On failure the whole handle array is passed with its full length to the native
                // release, while any manager array published by an earlier run is left as it was.
                if (!bInitialized)
                {
                    //原生端初始化异常则反初始化原生端已经分配的资源，以免造成内存泄漏
                    drawingDataManagers = null;
                    UninitializeDrawingDataManagersNative(nativeDrawingDataManagers, managerCount);
                    _CDrawingDataManagers = null;
                }
                else
                {
                    // Only a fully successful run is published through DrawingDataManagers.
                    _DrawingDataManagers = drawingDataManagers;
                }
            }
            return bInitialized;
        }

        /// <summary>
        /// 反初始化绘图数据管理类
        /// </summary>
        public static void UnnitializeDrawingDataManagers()
        {
            // The guard makes a second call, or a call before initialization, do nothing.
            if (_CDrawingDataManagers != null && _CDrawingDataManagers.Length > 0)
            {
                UninitializeDrawingDataManagersNative(_CDrawingDataManagers, _CDrawingDataManagers.Length);
                _CDrawingDataManagers = null;
                _DrawingDataManagers = null;
            }
        }
        #endregion

        #region 构造函数

        //私有构造函数，不允许外部调用
        //不允许外部创建本类的实例，只能通过静态方法InitializeDrawingDataManagers创建
        private DrawingDataManager(IntPtr cDrawingDataManager)
        {
            // Gives CurrentPoint a defined value before the first AddPoint.
            _CurrentPoint = new DPoint(0, 0, "0", DPointType.Normal);   //初始化当前点
            _CDrawingDataManager = cDrawingDataManager;
        }
        #endregion

        #region 静态成员变量

        /// <summary>
        /// Kept so UnnitializeDrawingDataManagers can release every native buffer in one call,
        /// using the same array it was created from.
        /// </summary>
        private static IntPtr[] _CDrawingDataManagers = null;   //记录绘图数据管理类原生对象数组的地址
        private static DrawingDataManager[] _DrawingDataManagers = null;    //绘图数据管理类对象数组
        private static int _SampleCount = 0;     //每通道数据的个数

        #endregion

        #region 成员变量

        /// <summary>
        /// Native buffer handle that this instance sends all reads and writes to.
        /// </summary>
        private IntPtr _CDrawingDataManager = IntPtr.Zero;     //绘图数据管理类原生对象的地址
        private DPoint _CurrentPoint;   //当前绘图点

        #endregion

        #region native方法

        /// <summary>
        /// 原生端数据管理类初始化
        /// </summary>
        /// <param name="nativeManager">用来接受原生端创建对象的地址变量</param>
        /// <param name="sampleCount">每通道用来存储数据的个数</param>
        /// <returns>初始化成功返回产为true，否则返回值为false</returns>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        private static extern bool InitializeDrawingDataManagerNative(ref IntPtr nativeManager, int sampleCount);

        /// <summary>
        /// 原生端数据管理类反初始化
        /// </summary>
        /// <param name="nativeManagerArray">指示原生端初始化过的对象地址数组</param>
        /// <param name="managerCount">指示原生端初始化过的对象个数</param>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        private static extern void UninitializeDrawingDataManagersNative([In]IntPtr[] nativeManagerArray,int managerCount);


        /// <summary>
        /// 添加绘图点
        /// </summary>
        /// <param name="nativeManager">原生对象地址</param>
        /// <param name="newPoint">新添加的绘点（通过引用传递数据）</param>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        private static extern void AddPointNative(IntPtr nativeManager, ref DPoint newPoint);

        /// <summary>
        /// 获取绘图数据
        /// </summary>
        /// <param name="nativeManager">原生对象地址</param>
        /// <param name="sampleRate">采样比率</param>
        /// <param name="startIndex">采样开始索引</param>
        /// <param name="pointCount">期望获取的数据个数</param>
        /// <param name="drawingPoints">绘图点数组（用来接受绘图点数据）</param>
        /// <returns>实际返回绘图点的数据</returns>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        private static extern int GetDrawingDatasNative(IntPtr nativeManager,int sampleRate, int startIndex, int pointCount, [In, Out]DPoint[] drawingPoints);

        /// <summary>
        /// 获取绘图数据个数
        /// </summary>
        /// <param name="nativeManager">原生对象地址</param>
        /// <param name="sampleRate">采样比率</param>
        /// <param name="startIndex">采样开始索引</param>
        /// <param name="pointCount">期望获取的数据个数</param>
        /// <returns>实际绘图数据个数</returns>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        private static extern int GetDrawingDatasCountNative(IntPtr nativeManager, int sampleRate, int startIndex, int pointCount);

        /// <summary>
        /// 获取已经存储数据的个数
        /// </summary>
        /// <param name="nativeManager">原生对象地址</param>
        /// <returns>存储有效数据的个数</returns>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        private static extern int GetPointCountNative(IntPtr nativeManager);
        #endregion
    }
}
