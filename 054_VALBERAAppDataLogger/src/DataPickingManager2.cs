/*
 * Decides which slice of the recorded time axis a chart shows and how coarse its grid is. The time
 * per sample (_interval), the number of divisions (XAixCount), the division length (XAixDiv, which
 * GetTimeDim rounds to XMinScale times a power of two) and the window start (StartTime) together
 * give the first point index and the point count to draw at the current zoom rate. GetTimeDim is
 * the central step: zoom commands, mode changes and sample-count updates all go through it, and it
 * raises XAixIntervalChanged with the new start and division. GenerateSampleDic and
 * GenerateStatisticDic precompute per-zoom sample counts and statistics segment lengths; the
 * segment lengths feed GetStatisticSegmentLeng. One shared instance is reached through Entity.
 */
using System;
using System.Collections.Generic;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Apps.Chart;
using VALBERA.App.Airtightness;

namespace VALBERA.App.DataLogger
{
    class DataPickingManager2 : IDisposable
    {
        private static object syncObject = new object();
        public delegate void XAixIntervalChangedHandler(int startTime, int interval);
        public event XAixIntervalChangedHandler XAixIntervalChanged = null;

        /// <summary>
        /// Time per sample, in the same unit as XAixDiv and StartTime. GetTimeSpan sets it, and
        /// every point-index calculation divides by it.
        /// </summary>
        double _interval = 0;
        private int currentSamplesCount = 0;
        bool _shrinkEnable = false;
        bool _enlargeEnable = false;
        int xAixDiv = 15;
        string _xAixDivStr = "15s";
        /// <summary>
        /// Min Time Scale
        /// </summary>
        int _XMinScale = 15;
        int startTime = 0;
        // <window time length, statistics segment length>
        Dictionary<int, int> statisticSegmentLengthDic = null;
        /// <summary>
        /// Index of the first point to draw. It is recomputed as ceil(startTime / _interval / zoom
        /// rate) whenever StartTime or XAixDiv is set.
        /// </summary>
        int _pointIndex = 0;

        /// <summary>
        /// Marked volatile for the double-checked lock in Entity. Dispose clears it, so the next
        /// access builds a new instance.
        /// </summary>
        private static volatile DataPickingManager2 _entity = null;
        private int _xAixCount;

        public int XAixCount
        {
            get  { return _xAixCount; }
            set { _xAixCount = value; }
        }

        public static DataPickingManager2 Entity
        {
            get
            {
                // Double-checked: the unlocked test skips the lock once the instance exists, and
                // the locked test stops two threads from both constructing it.
                if (_entity == null)
                    lock (syncObject)
                    {
                        if (_entity == null)
                            _entity = new DataPickingManager2();
                    }
                return _entity;
            }
        }

        public int CurrentSamplesCount
        {
            get { return currentSamplesCount; }
            set
            {
                currentSamplesCount = value;
                if (DataLoggerManager.Entity.Model == DataLoggerModel.Move)
                {
                    // Move mode: once recorded time passes the right edge of the window, the view
                    // scrolls. GetTimeDim then recomputes the division and the start from the
                    // sample count, keeping the same window length.
                    if (currentSamplesCount * _interval > XAixCount * XAixDiv + startTime)
                    {
                        StartTime = (XAixCount - 3) * XAixDiv + startTime;
                        GetTimeDim(ref startTime, XAixCount * XAixDiv, XAixCount);
                    }
                }
                else if (DataLoggerManager.Entity.Model == DataLoggerModel.Eye)
                {
                    // Eye mode keeps the start at 0 and doubles the window length each time the
                    // data outgrows it. For example, 10 divisions of 15 become a 300 span, which
                    // gives a division of 30.
                    if (currentSamplesCount * _interval > XAixCount * XAixDiv)
                    {
                        StartTime = 0;
                        GetTimeDim(ref startTime, XAixCount * XAixDiv * 2, XAixCount);
                        // GetTimeDim moves the start to its aligned value and raises the event.
                        // Resetting to 0 and raising the event again leaves listeners with start
                        // 0.
                        StartTime = 0;
                        if (XAixIntervalChanged != null)
                            XAixIntervalChanged(startTime, XAixDiv);
                    }

                }
            }
        }

        public bool ShrinkEnable
        {
            get { return _shrinkEnable; }
            private set { _shrinkEnable = value; }
        }

        public bool EnlargeEnable
        {
            get { return _enlargeEnable; }
            set { _enlargeEnable = value; }
        }

        public int XAixDiv
        {
            get { return xAixDiv; }
            set
            {
                xAixDiv = value;
                // The zoom rate depends on the new division, so the first point index is
                // recomputed here.
                _pointIndex = (int)Math.Ceiling(startTime / _interval / GetZoomRate());
            }
        }

        public string XAixDivStr
        {
            get { return _xAixDivStr; }
        }

        public int XMinScale
        {
            get { return _XMinScale; }
            set { _XMinScale = value; }
        }

        public int StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                _pointIndex = (int)Math.Ceiling(startTime / _interval / GetZoomRate());
            }
        }

        public bool SetTimeIntervalScale(int sacle)
        {
            // Accepts scales up to 2^(max zoom rate − 1) × XMinScale; anything larger beeps and
            // leaves the view unchanged.
            if (sacle <= Math.Pow(2, GetMaxZoomRate() - 1) * XMinScale)
            {
                // The requested division is sacle × XMinScale; GetTimeDim rounds it up to
                // XMinScale times a power of two.
                int newXAixDiv = sacle * XMinScale;
                newXAixDiv = GetTimeDim(ref startTime, newXAixDiv * XAixCount, XAixCount);
                // Enlarging stops at the largest zoom factor, and shrinking stops at factor 1.
                EnlargeEnable = !(GetZoomRate() == Math.Pow(2, GetMaxZoomRate() - 1));
                ShrinkEnable = !(GetZoomRate() == 1);
                return true;
            }
            else
            {
                VALBERA.Core.Sound.Error();
                return false;
            }
        }

        public bool SetTimeTwoTimeslarger()
        {
            if (EnlargeEnable)
            {
                int newXAixDiv = XAixDiv * 2;
                newXAixDiv = GetTimeDim(ref startTime, newXAixDiv * XAixCount, XAixCount);
                _xAixDivStr = GetXDivTimeStr(XAixDiv);
                // Turns enlarging off when another doubling would pass the largest allowed
                // division, XMinScale × 2^(max zoom rate − 1). The method returns false in every
                // case.
                if (XAixDiv * 2 > XMinScale * Math.Pow(2, GetMaxZoomRate() - 1))
                {
                    EnlargeEnable = false;
                }

                if (!ShrinkEnable)
                {
                    ShrinkEnable = true;
                }
            }
            return false;
        }
        public bool SetTimeTwoTimesSmaller()
        {
            if (ShrinkEnable)
            {
                int newXAixDiv = XAixDiv / 2;
                newXAixDiv = GetTimeDim(ref startTime, newXAixDiv * XAixCount, XAixCount);
                _xAixDivStr = GetXDivTimeStr(XAixDiv);
                // Shrinking stops once the division is down to XMinScale; the method returns false
                // even when it zoomed.
                if (XAixDiv <= XMinScale)
                {
                    ShrinkEnable = false;
                }

                if (!EnlargeEnable)
                {
                    EnlargeEnable = true;
                }
            }
            return false;
        }

        public List<string> GetWindowsLength()
        {
            List<string> resultList = new List<string>();
            for (int i = 0; i < GetMaxZoomRate(); i++)
            {
                // One entry per zoom level, with window length 2^i × XMinScale × XAixCount. For
                // example, 15 × 10 = 150 is formatted as "02:30", and the next level as "05:00".
                resultList.Add(GetXDivTimeStr((int)(Math.Pow(2, i) * XMinScale) * XAixCount));
            }
            return resultList;
        }

            /// <summary>
        /// <ZoomRate, sample number>
        /// </summary>
        public Dictionary<int, int> GenerateSampleDic(double interval, int samples)
        {
            int temp = SelreFen.OS.Native.GetTickCount();
            Dictionary<int, int> sampleSegmentLengthDic = new Dictionary<int, int>();
            int maxZoomRate = GetMaxZoomRate(interval, samples);
            // More than one zoom level means enlarging is possible.
            EnlargeEnable = !(maxZoomRate == 1);
            for (int i = 0; i < maxZoomRate; i++)
            {
                // Maps zoom factor 2^i to the number of samples left after thinning by that
                // factor. For example, 100 samples over three levels give {1:100, 2:50, 4:25}.
                sampleSegmentLengthDic.Add((int)Math.Pow(2, i), (int)Math.Ceiling(samples / (Math.Pow(2, i))));
            }
            return sampleSegmentLengthDic;
        }

        /// <summary>
        /// <window time length, statistics segment length>
        /// <window dim time, window data>
        /// </summary>
        public Dictionary<int, List<int>> GenerateStatisticDic(double interval, int samples)
        {
            // For each zoom level, splits the sample indices into runs that each cover one
            // division of time (windowDim). The runs are returned keyed by the division count,
            // ceil(interval × samples / windowDim), and the number of runs for each division
            // length goes into statisticSegmentLengthDic.
            Dictionary<int, List<int>> segmentNumberDic = new Dictionary<int, List<int>>();

            int maxZoomRate = GetMaxZoomRate(interval, samples);
            statisticSegmentLengthDic = new Dictionary<int, int>();
            List<int> _segmentNumber = new List<int>();
            int windowDim = XMinScale;
            for (int index = 0; index < maxZoomRate; index++)
            {

                _segmentNumber.Clear();
                windowDim = (int)(Math.Pow(2, index) * XMinScale);

                int tempTotalValue = 0;
                int nextIndex = 1;
                while (nextIndex < samples + 1)
                {
                    // Jumps to the index estimated for the next division boundary, then scans
                    // forward to the first index whose time lands in a different division from its
                    // predecessor. For example, with interval 1, 40 samples and windowDim 15: the
                    // boundaries at 15 and 30 give runs of 15 and 15, the scan then passes 40, and
                    // the tail run 40 − 30 = 10 is added, giving [15, 15, 10] under key 3.
                    nextIndex = (int)((_segmentNumber.Count + 1) * windowDim / interval);
                    //Index of nextpoint must be greater than 0 and less than the number of all data collection.
                    for (; nextIndex < samples + 1; nextIndex++)
                    {
                        //Calculate the time which opportune time is greater than windowDim.
                        if (nextIndex > 0 && (int)(nextIndex * interval / windowDim) != (int)((nextIndex - 1) * interval / windowDim))
                        {
                            _segmentNumber.Add(nextIndex - tempTotalValue);
                            tempTotalValue += nextIndex - tempTotalValue;
                            break;
                        }
                    }

                    //If they are not enough to enough, statistics of all values ​​in the end.
                    if (nextIndex >= samples + 1 && tempTotalValue < samples + 1)
                    {
                        _segmentNumber.Add(samples - tempTotalValue);
                    }
                }

                // The list is copied because _segmentNumber is cleared and reused for the next
                // level.
                statisticSegmentLengthDic.Add(windowDim, _segmentNumber.Count);
                segmentNumberDic.Add((int)Math.Ceiling(interval * samples / windowDim), new List<int>(_segmentNumber));
            }
            return segmentNumberDic;
        }

        private int GetMaxZoomRate() 
        {
            int tempZoomRate = 1;

            // Finds the smallest r from 1 to 9 for which 2^r windows exceed the recording length
            // (capped at 7200), else returns 10. r is a count of levels, so the largest zoom
            // factor is 2^(r−1). For example, with XMinScale 15, XAixCount 10 and 1000 seconds:
            // 300 and 600 do not exceed the length and 1200 does, so there are 3 levels with
            // factors 1, 2 and 4.
            int totalSeconds =  Logger.Entity.LoggerConfig.TotalSeconds > 7200 ? 7200 : Logger.Entity.LoggerConfig.TotalSeconds;
            for (; tempZoomRate < 10; tempZoomRate++)
            {
                if (Math.Pow(2, tempZoomRate) * XMinScale * XAixCount > totalSeconds)
                    break;
            }
            return tempZoomRate;
        }

        private int GetMaxZoomRate(double interval,int samples)
        { 
            int tempZoomRate = 1;
            // Same search, but the recording length is interval × samples, truncated to int for
            // the comparison.
            double totalSeconds = interval * samples > 7200 ? 7200 : interval * samples;
            for (; tempZoomRate < 10; tempZoomRate++)
            {
                if (Math.Pow(2, tempZoomRate) * XMinScale * XAixCount > (int) totalSeconds)
                    break;
            }
            return tempZoomRate;
        }

        public int GetZoomRate() 
        {
            // Integer division, so a division that is not an exact multiple of XMinScale is
            // rounded down first.
            return GetZoomRate(XAixDiv / XMinScale);
        }

        private int GetZoomRate(int value)
        {
            // Returns the largest power of two not above value; for example, 6 → 2 × rate(3) → 4 ×
            // rate(1) = 4. Zero and negative values give 1.
            if (value <= 1)
                return 1;
            else
                return 2 * GetZoomRate(value / 2);
        }
        /// <summary>
        /// the first point'index
        /// </summary>
        /// <returns></returns>
        public int GetDrawingPointIndex()
        {
            return _pointIndex;
        }

        public int GetDrawingPointCount()
        {
            // Counts the points up to the window's right edge, minus those before the first index.
            // For example, start 0, 10 divisions of 15, interval 1 and zoom 1 give 150.
            return (int)Math.Ceiling((startTime + XAixCount * XAixDiv) / _interval / GetZoomRate()) - GetDrawingPointIndex();
        }

        public void ModelShift()
        {
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Eye:
                    StartTime = 0;
                    // Eye mode fits the whole recorded time into the window, then pins the start
                    // to 0 before notifying listeners.
                    GetTimeDim(ref startTime, (int)(currentSamplesCount * _interval), XAixCount);
                    StartTime = 0;
                    if (XAixIntervalChanged != null)
                        XAixIntervalChanged(startTime, XAixDiv);
                    break;
                case DataLoggerModel.Move:
                    // Move mode picks a division that suits the recorded length. GetTimeDim then
                    // recomputes and clamps the start for that window, and the zoom flags are
                    // refreshed.
                    StartTime = CaculateNewStartTime(XAixDiv);
                    GetTimeDim(ref startTime, XAixDiv * XAixCount, XAixCount);
                    EnlargeEnable = !(GetZoomRate() == Math.Pow(2, GetMaxZoomRate() - 1));
                    ShrinkEnable = !(GetZoomRate() == 1);
                    break;
                case DataLoggerModel.Statistics:
                    break;
            }
        }
        private int CaculateNewStartTime(int value)
        {
            int newStartTime = 0;
            double temp = currentSamplesCount * _interval;
            // Halves the division until the recorded time exceeds one window at that division or
            // the division reaches XMinScale. The start is aligned down to a multiple of 2 ×
            // value. For example, with elapsed 100, XMinScale 15 and XAixCount 10, starting from
            // 60: windows of 600 and 300 are both longer than 100, so 15 is used, and 100 mod 30 =
            // 10 gives 100 − (10 + 60) = 30.
            if (temp > value * XAixCount || value == XMinScale)
            {
                double i = temp % (value * 2);
                newStartTime = (int)(temp - (i > value ? i : i + 2 * value + value * 2));
                XAixDiv = value;
                _xAixDivStr = GetXDivTimeStr(XAixDiv);
            }
            else
            {
                newStartTime = CaculateNewStartTime(value / 2);
            } 
            return newStartTime;
        }

        public int GetStatisticSegmentLeng()
        {
            // Requires GenerateStatisticDic to have run and XAixDiv to equal one of its window
            // lengths; otherwise the lookup throws KeyNotFoundException.
            return statisticSegmentLengthDic[XAixDiv];
        }

        public int GetStatisticStartIndex()
        {
            // Each statistics segment spans one division, so this is the segment at the window's
            // left edge.
            return startTime / XAixDiv;
        }

        public void SetWindowslength(int magnitude)
        {
            // magnitude 0-3 0 original, 1 2x, 2 4x, 3 8x
            if (magnitude < GetMaxZoomRate())
            {
                // magnitude becomes zoom factor 2^magnitude; values at or above the level count
                // only beep.
                SetTimeIntervalScale((int)Math.Pow(2, magnitude));
            }
            else
            {
                VALBERA.Core.Sound.Error();
            }
        }

        public int GetTimeDim(ref int startTime, int timeInterval, int XAixCount)
        {
            int dd = SelreFen.OS.Native.GetTickCount();
            // A window shorter than XAixCount divisions of XMinScale is widened to that minimum.
            if (timeInterval < XMinScale * XAixCount)
            {
                timeInterval = XMinScale * XAixCount;
            }
            int newStartTime = startTime;
            this.XAixCount = XAixCount;
            int m_maxScale = 60 / XMinScale;
            double midValue = (double)timeInterval / (double)XAixCount;

            // Rounds the division up to XMinScale × 2^n. For example, with XMinScale 15, 10
            // divisions and a span of 400: 40 / 15 ≈ 2.67, log2 ≈ 1.42, so n = 2 and the division
            // is 60.
            int m_timeDimCount = (int)Math.Ceiling((Math.Log10(midValue / XMinScale) / Math.Log10(2)));
            XAixDiv = (int)Math.Pow(2, m_timeDimCount) * XMinScale;
            _xAixDivStr = GetXDivTimeStr(XAixDiv);
            // Offset of the recorded time within a double division; the start ends up aligned to a
            // multiple of 2 × XAixDiv. For example, with time 1000 and division 60: 1000 mod 120 =
            // 40, which is not above 60, so the start is 1000 − 160 − 120 = 720.
            double tempOffsetOfX = _interval * CurrentSamplesCount % (2 * XAixDiv);
            //Area between the current curve and the outline of a rectangle whose width is XAixDiv.
            newStartTime = (int)(_interval * CurrentSamplesCount
                //If the area above is greater than XAixDiv ,width of the current rectangle is the sum of width of two rectangles whose width are XAixDiv.
                //Else width of the current rectangle is only width of one rectangle whose width is XAixDiv.
                - (tempOffsetOfX > XAixDiv ? tempOffsetOfX : tempOffsetOfX + 2 * XAixDiv)
                - 2 * XAixDiv); //Always leave three specified grids empty at right time.
            // Clamped so that short recordings start at 0.
            StartTime = newStartTime > 0 ? newStartTime : 0;

            if (XAixIntervalChanged != null)
            {
                XAixIntervalChanged(startTime, XAixDiv);
            }
            return XAixDiv;
        }
        
        /// <summary>
        /// interval -> ms
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        public int GetTimeSpan(double interval)
        {
            double x_axis_span = 100 * interval;
            int startTime = 0;
            // The sample interval is stored first, because GetTimeDim and the StartTime setter
            // divide by it.
            _interval = interval;
            // Sizes five divisions to about 100 samples using the current XMinScale, then makes
            // the result the new minimum division. For example, with interval 1 and XMinScale 15:
            // 100 / 5 = 20 rounds up to 30, so XMinScale becomes 30 and 150 is returned. These
            // calls go through Entity, not this instance.
            x_axis_span = Entity.GetTimeDim(ref startTime, (int)x_axis_span, 5);
            Entity.XMinScale = (int)x_axis_span;
            return (int)x_axis_span * 5;
        }
        private static string GetXDivTimeStr(int value)
        {
            string str = String.Empty;
            // Formats seconds as hh:mm:ss when there are hours, as mm:ss when there are minutes,
            // and otherwise as e.g. "15 s".
            TimeSpan span = TimeSpan.FromSeconds(value);
            if (span.Hours != 0)
                return string.Format("{0}:{1}:{2}", span.Hours.ToString("D2"), span.Minutes.ToString("D2"), span.Seconds.ToString("D2"));
            else if (span.Minutes != 0)
                return string.Format("{0}:{1}", span.Minutes.ToString("D2"), span.Seconds.ToString("D2"));
            else
                return string.Format("{0} {1}", span.Seconds.ToString("D2"), "s");
        }

        public static double GetDimIntervalValue(double minValue, double maxValue, int maxScale, out double startDim)
        {
            // Picks a 1-2-5 axis step and a start value so that maxScale steps cover minValue to
            // maxValue. Zero steps return the raw range, and an empty or inverted range returns 0;
            // in both cases the start is minValue.
            if (maxScale == 0)
            {
                startDim = minValue;
                return maxValue - minValue;
            }
            else if (minValue >= maxValue)
            {
                startDim = minValue;
                return 0;
            }
            else
            {
                double endDim = maxValue;
                int areaScale = maxScale;
                double dimInterval = 1;

                double areaInterval = (maxValue - minValue) / (maxScale);
                int timeLevel = (int)Math.Floor(Math.Log10(areaInterval));
                double timeValue = Math.Pow(10, timeLevel);
                // First guess of the leading digit, from 1 to 10. For example, a range of 0 to 7
                // over 5 steps gives 1.4, so the level is 0 and the scale is 2.
                int scale = (int)(Math.Ceiling(areaInterval / timeValue));

                do
                {
                    int orig = timeLevel;
                    // Snaps to 1, 2 or 5: 3 and 4 go to 5, and 6 or more go to 1 in the next
                    // decade. Together with the increment at the bottom of the loop, retries move
                    // through 1 → 2 → 5 → 10 → 20 ….
                    switch (scale)
                    {
                        case 0:
                            scale = 1;
                            break;
                        case 1:
                        case 2:
                        case 5:
                            break;
                        case 3:
                        case 4:
                            scale = 5;//4 -> 5
                            break;
                        default:
                            scale = 1;
                            timeLevel++;
                            break;
                    }

                    dimInterval = (scale) * Math.Pow(10, timeLevel);
                    // Centres the range. For 0 to 7 with step 2 over 5 steps, the span is 10, so
                    // the start sits 1.5 below the minimum before it is rounded down to a multiple
                    // of 10^timeLevel.
                    startDim = VALBERA.Core.Helper.Floor(minValue - (((dimInterval * maxScale) + minValue - maxValue) / 2), -orig);
                    startDim = Math.Floor(startDim / Math.Pow(10, timeLevel)) * Math.Pow(10, timeLevel);
                    endDim = startDim + maxScale * dimInterval;

                    // Moves to the next larger step for a retry in case maxValue is still above
                    // endDim.
                    scale++;

                } while (maxValue > endDim);

                return dimInterval;
            }
        }

        public void Dispose()
        {
            // Drops the singleton so the next Entity access builds a fresh instance; no other
            // state is released.
            _entity = null;
        }
    }
}
