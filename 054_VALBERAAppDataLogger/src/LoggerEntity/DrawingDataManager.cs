/*
 * Keeps the plotted points of every data-logger channel in native storage, with one managed
 * wrapper per channel around a native handle. InitializeDrawingDataManagers must run first: it
 * creates the handles and the wrappers and publishes both in static arrays that share the same
 * index. Points are then pushed one at a time through AddPoint. They are read back as a window
 * through GetDrawingDatas, which first asks the native side how many points the window holds and
 * then fills an array of that size. UnnitializeDrawingDataManagers releases all handles in one
 * native call and clears both static arrays.
 */
using System;
using System.Runtime.InteropServices;
using VALBERA.Apps.Chart;
using VALBERA.Module.Base;
using VALBERA.Module.ElectricM;
using VALBERA.Resources;
using VALBERA.Module.Temperature;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.BaseChannels;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    /// <summary>
    /// 提供用于保存数采仪所有通道中所有绘制数据的类
    /// </summary>
    public class DrawingDataManager
    {
        /// <summary>
        /// Native entry points; every call after the initializer takes the handle that
        /// InitializeDrawingDataManagerNative wrote back through its ref argument.
        /// </summary>
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        static extern bool InitializeDrawingDataManagerNative(ref System.IntPtr nativeManager,int sampleCount);
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        static extern void UninitializeDrawingDataManagersNative([In]System.IntPtr[] nativeManagerArray,int managerCount);
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        static extern void AddPointNative(System.IntPtr nativeManager,ref DPoint newPoint);
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        static extern int GetDrawingDatasNative(System.IntPtr nativeManager,int sampleRate,int startIndex,int pointCount,[In,Out]DPoint[] drawingPoints);
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        static extern int GetDrawingDatasCountNative(System.IntPtr nativeManager,int sampleRate,int startIndex,int pointCount);
        [DllImport(DRAWING_DATA_NATIVE_PATH)]
        static extern int GetPointCountNative(System.IntPtr nativeManager);

        /// <summary>
        /// DllImport needs a compile-time constant, so every import above names its library through
        /// this one const.
        /// </summary>
        const string DRAWING_DATA_NATIVE_PATH="VALBERA.App.DataLoggerNative.dll";

        /// <summary>
        /// Native handles, index-aligned with _DrawingDataManagers; this array is what gets passed
        /// back to the native uninitializer.
        /// </summary>
        private static System.IntPtr[] _CDrawingDataManagers=null;
        private static DrawingDataManager[] _DrawingDataManagers=null;
        /// <summary>
        /// Handle owned by this wrapper; it is passed to every native call the instance makes.
        /// </summary>
        private System.IntPtr _CDrawingDataManager=System.IntPtr.Zero;

        private static int _SampleCount = 0;

        /// <summary>
        /// 获取存储各通道绘制数据的类数组
        /// </summary>
        public static DrawingDataManager[] DrawingDataManagers
        {
            get
            {
                return _DrawingDataManagers;
            }
        }

        /// <summary>
        /// Holds the point last passed to AddPoint, or (0,0,"0",Normal) from the constructor if
        /// none has been added yet.
        /// </summary>
        private DPoint _CurrentPoint;
        /// <summary>
        /// 获取通道当前点
        /// </summary>
        public DPoint CurrentPoint
        {
            get
            {
                return this._CurrentPoint;
            }
        }

        /// <summary>
        /// Queried from the native side on every read; nothing is cached here.
        /// </summary>
        public int DataCount
        {
            get
            {
                return GetPointCountNative(this._CDrawingDataManager);
            }
        }

        private DrawingDataManager(System.IntPtr cDrawingDataManager)
        {
            this._CurrentPoint=new DPoint(0,0,"0",DPointType.Normal);
            this._CDrawingDataManager=cDrawingDataManager;
        }

        /// <summary>
        /// 为存储通道中添加绘制数据存储
        /// </summary>
        public void AddPoint(DPoint newPoint)
        {
            // The point is recorded as current before the native store, so CurrentPoint reflects
            // it even while the native call runs.
            this._CurrentPoint=newPoint;
            AddPointNative(this._CDrawingDataManager,ref newPoint);
        }

        /// <summary>
        /// 按当前缩放比例和起始位置获得绘制点
        /// </summary>
        public int GetDrawingDatas(out DPoint[] drawingPoints)
        {
            // Zoom rate and start index come from the shared picking state, so every channel reads
            // the same window. The native side is asked for at most 100 samples from that start.
            int zoomRate=DataPickingManager.Entity.GetZoomRate();
            int startIndex=DataPickingManager.Entity.GetSampleStart();
            drawingPoints=null;
            int drawingCount=GetDrawingDatasCountNative(this._CDrawingDataManager,zoomRate,startIndex,100);

            // If the count is zero or negative, drawingPoints stays null and that count is
            // returned; otherwise the array is sized exactly to the count, and the native fill
            // result is returned.
            if(drawingCount>0)
            {
                drawingPoints=new DPoint[drawingCount];
                return GetDrawingDatasNative(this._CDrawingDataManager,zoomRate,startIndex,drawingCount,drawingPoints);
            }
            return drawingCount;

        }

        /// <summary>
        /// 从指定开始索引、按照指定数量获得所有绘制点
        /// </summary>
        public int GetDrawingDatas(int startIndex,int count,out DPoint[] drawingPoints)
        {
            // A zoom rate of 1 reads the caller's range without thinning, unlike the overload
            // above.
            int zoomRate=1;
            drawingPoints=null;
            int drawingCount=GetDrawingDatasCountNative(this._CDrawingDataManager,zoomRate,startIndex,count);

            if(drawingCount>0)
            {
                drawingPoints=new DPoint[drawingCount];
                return GetDrawingDatasNative(this._CDrawingDataManager,zoomRate,startIndex,drawingCount,drawingPoints);
            }
            return drawingCount;
        }

        /// <summary>
        /// 创建指定数量的绘制数据存储类
        /// </summary>
        public static bool InitializeDrawingDataManagers(int managerCount, int sampleCount,out DrawingDataManager[] drawingDataManagers)
        {
            bool result = false;
            drawingDataManagers=null;
            // When either count is zero or negative, the method returns false and leaves both
            // static arrays as they were.
            if (managerCount>0&&sampleCount>0)
            {
                _SampleCount=sampleCount;
                drawingDataManagers=new DrawingDataManager[managerCount];
                System.IntPtr[] cDrawingDataMangers=new System.IntPtr[managerCount];
                result = true;

                // The handle array is published before the loop so that it exists while the native
                // handles are being created.
                _CDrawingDataManagers=cDrawingDataMangers;
                for (int i=0; i<managerCount; i++)
                {
                    if (InitializeDrawingDataManagerNative(ref cDrawingDataMangers[i], sampleCount))
                    {
                        drawingDataManagers[i]=new DrawingDataManager(cDrawingDataMangers[i]);
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }

                // On a failure at index i, the whole array of managerCount handles goes to the
                // native uninitializer, including slots after i that were never set and still hold
                // IntPtr.Zero. Both static arrays then end up null.
                if (!result)
                {
                    drawingDataManagers=null;
                    UninitializeDrawingDataManagersNative(cDrawingDataMangers, managerCount);
                    _CDrawingDataManagers=null;
                }
                _DrawingDataManagers=drawingDataManagers;
            }
            return result;
        }

        /// <summary>
        /// 销毁绘制数据存储类
        /// </summary>
        public static void UnnitializeDrawingDataManagers()
        {
            // Calling this again does nothing, because the first call sets the static arrays to
            // null.
            if(_CDrawingDataManagers!=null&&_CDrawingDataManagers.Length>0)
            {
                UninitializeDrawingDataManagersNative(DrawingDataManager._CDrawingDataManagers,DrawingDataManager._CDrawingDataManagers.Length);
                DrawingDataManager._CDrawingDataManagers=null;
                DrawingDataManager._DrawingDataManagers=null;
            }            
        }                
    }
}
