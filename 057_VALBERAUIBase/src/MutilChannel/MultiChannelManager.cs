/*
 * Keeps one shared record of a multi-channel session. A list of channels is split into a clock
 * channel, measuring channels and source channels, and each capture pairs the clock's current
 * reading with the text readings of the other channels. Captures happen on demand through
 * SaveTimeData, or in automatic mode from a thread-pool loop that polls the clock and captures
 * each time it reaches the next setpoint. Start, Stop and the IsAuto setter drive the running flag
 * and raise stop-record notifications, while setpoint changes and each capture raise the
 * record-value notification. Start zeroes the system auto-backlight-off setting and Stop writes
 * back the value saved by initAutoBacklightOffOption, so unless that method ran first, Stop
 * restores 0.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Windows.Forms;
using SelreFen.SensorLib;
using VALBERA.Module.ElectricS.Channels;
using System.Windows.Forms;
using VALBERA.Resources;
using SelreFen.IO.Log;

namespace VALBERA.UI.Base.MutilChannel
{
    public class MultiChannelManager
    {
        /// <summary>
        /// Lock object used only by Entity to create the shared instance.
        /// </summary>
        private static object syncObject = new object();
        /// <summary>
        /// 线程安全
        /// </summary>
        private static volatile MultiChannelManager entity = null;
        /// <summary>
        /// Channels whose IsCanMeasure is true, rebuilt by SetChannels.
        /// </summary>
        private List<BaseChannel> measureChannels;
        /// <summary>
        /// Every non-clock channel that cannot measure, rebuilt by SetChannels.
        /// </summary>
        private List<BaseChannel> sourceChannels;
        /// <summary>
        /// Captures in the order they were taken; emptied by SetChannels and ClearTimeData.
        /// </summary>
        private List<ClockTimeData> ClockData;
        /// <summary>
        /// Clock times at which automatic recording captures, compared after Math.Floor; starts as
        /// 5 and 10.
        /// </summary>
        private List<double> setPoints;

        /// <summary>
        /// Last Clock-type channel handed to SetChannels, or null if there was none or it is not an
        /// ESClockChannel; while null, SaveTimeData and RecordThread do nothing.
        /// </summary>
        private ESClockChannel clockChannel;
        private bool isAuto;
        /// <summary>
        /// System auto-backlight-off value saved by initAutoBacklightOffOption and written back by
        /// Stop.
        /// </summary>
        private int AutoBacklightOffOption;
        /// <summary>
        /// Loop condition of RecordThread; clearing it from Stop or the IsAuto setter ends the loop
        /// after its current pass.
        /// </summary>
        private bool isRunning;
        private OnStopRecordEventHandler stopRecordHandler;
        private OnRecordTypeChangeEventHandler recordTypeChangeHandler;
        private OnRecordValueChangeEventHandler recordValueChangeHandler;
        /// <summary>
        /// Index into setPoints of the next automatic capture target, which also equals the number
        /// of automatic captures taken in this run.
        /// </summary>
        private int recordIndex;
        /// <summary>
        /// Trimmed clock text from the most recent capture attempt.
        /// </summary>
        private string pointValue;

        public event OnStopRecordEventHandler onStopRecord
        {
            add
            {
                this.stopRecordHandler += value;
            }
            remove
            {
                this.stopRecordHandler -= value;
            }
        }

        public event OnRecordTypeChangeEventHandler onRecordTypeChange
        {
            add
            {
                this.recordTypeChangeHandler += value;
            }
            remove
            {
                this.recordTypeChangeHandler -= value;
            }
        }

        public event OnRecordValueChangeEventHandler onRecordValueChange
        {
            add
            {
                this.recordValueChangeHandler += value;
            }
            remove
            {
                this.recordValueChangeHandler -= value;
            }
        }

        /// <summary>
        /// 测量时钟列表
        /// </summary>
        public List<double> Setpoints
        {
            get { return setPoints; }
            set
            {
                if (value != null)
                {
                    // Replaces the contents rather than the reference, then sorts ascending so
                    // RecordThread meets the targets in increasing time order.
                    setPoints.Clear();
                    setPoints.AddRange(value);
                    setPoints.Sort();

                    if (recordValueChangeHandler != null)
                    {
                        recordValueChangeHandler();
                    }
                }
            }
        }

        /// <summary>
        /// 增加测量时钟
        /// </summary>
        /// <param name="points">测量时钟列表</param>
        public void AddPoints(List<double> points)
        {
            if (points != null)
            {
                // Appends without re-sorting; RecordThread walks the list in stored order.
                setPoints.AddRange(points);
                if (recordValueChangeHandler != null)
                {
                    recordValueChangeHandler();
                }
            }
        }

        /// <summary>
        /// 清除测量时钟
        /// </summary>
        public void ClearPoints()
        {
            setPoints.Clear();
            if (recordValueChangeHandler != null)
            {
                recordValueChangeHandler();
            }
        }

        /// <summary>
        /// 表示是否为自动测量
        /// </summary>
        public bool IsAuto
        {
            get
            {
                return this.isAuto;
            }
            set
            {
                // Any assignment, even of the same value, marks recording stopped, notifies stop
                // listeners and resets the index, so a mode change ends any automatic run in
                // progress.
                this.isAuto = value;
                if (recordTypeChangeHandler != null)
                {
                    recordTypeChangeHandler(this.isAuto);
                }

                this.isRunning = false;
                if (stopRecordHandler != null)
                {
                    stopRecordHandler(true);
                }

                this.recordIndex = 0;
            }
        }

        /// <summary>
        /// 初始化自动背光关闭选项的值
        /// </summary>
        public void initAutoBacklightOffOption()
        {
            // Saved so Stop can put the setting back after Start sets it to 0.
            this.AutoBacklightOffOption = VALBERA.Core.Settings.SystemSettings.AutoBacklightOffOption;
        }

        /// <summary>
        /// 自动测量的次数
        /// </summary>
        public int RecordCount
        {
            get
            {
                // Counts setpoints, not captures taken.
                return this.setPoints.Count;
            }
        }

        /// <summary>
        /// 测量列表
        /// </summary>
        public List<BaseChannel> MeasureChannels
        {
            get
            {
                return this.measureChannels;
            }
        }

        /// <summary>
        /// 输出列表
        /// </summary>
        public List<BaseChannel> SourceChannels
        {
            get
            {
                return this.sourceChannels;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later captures and clears.
        /// </summary>
        public List<ClockTimeData> GetClockData()
        {
            return this.ClockData;
        }

        public int RecordIndex
        {
            get { return this.recordIndex; }
        }


        public string ValueText
        {
            // Adds a seconds unit to the last clock text, e.g. "12.5" reads "12.5 s".
            get { return pointValue + " s"; }
            set { pointValue = value; }
        }

        /// <summary>
        /// 得到线程安全的实例对象
        /// </summary>
        public static MultiChannelManager Entity
        {
            get
            {
                // Double-checked locking: the volatile field lets later calls skip the lock, and
                // the inner check stops two threads that both passed the outer check from each
                // creating an instance.
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new MultiChannelManager();
                        }
                    }
                }

                return entity;
            }
        }

        private OnRunningEventHandler onRunning;
        public event OnRunningEventHandler OnRunning
        {
            add { this.onRunning += value; }
            remove { this.onRunning -= value; }
        }


        /// <summary>
        /// Channels are only taken over when something subscribes to OnRunning; with no subscriber
        /// the call does nothing.
        /// </summary>
        public void TiggerRunning(List<BaseChannel> channels)
        {
            if (this.onRunning != null)
            {
                // Passes an empty name and a running state of true.
                this.onRunning("", true, channels);
                SetChannels(channels);
            }

        }
        public void TiggerRunning(String name, bool isRun, List<BaseChannel> channels)
        {
            if (this.onRunning != null)
            {
                this.onRunning(name, isRun, channels);
                SetChannels(channels);
            }
        }

        /// <summary>
        /// Rebuilds the channel split from scratch and, at the end, drops captures from the
        /// previous channel set so old rows never mix with the new columns.
        /// </summary>
        public void SetChannels(List<BaseChannel> channels)
        {
            this.clockChannel = null;
            this.measureChannels.Clear();
            this.sourceChannels.Clear();

            if (channels != null && channels.Count > 0)
            {
                foreach (BaseChannel channel in channels)
                {
                    // A later clock channel replaces an earlier one; the "as" cast leaves null for
                    // a clock that is not an ESClockChannel.
                    if (channel.FunctionType == FunctionType.Clock)
                    {
                        this.clockChannel = channel as ESClockChannel;
                    }
                    else
                    {
                        if (channel.IsCanMeasure == true)
                        {
                            this.measureChannels.Add(channel);
                        }
                        else
                        {
                            this.sourceChannels.Add(channel);
                        }
                    }
                }
            }

            this.ClockData.Clear();
        }

        public void SaveTimeData()
        {
            if (null == this.clockChannel)
            {
                return;
            }

            try
            {
                this.pointValue = this.clockChannel.PVText.Trim();
                // A non-numeric clock text throws here; the catch logs the stack trace and nothing
                // is added, though pointValue already holds the text.
                double myTime = double.Parse(this.clockChannel.PVText.Trim());
                List<ClockData> temp = new List<ClockData>();
                // Readings are stored as text, measuring channels first and then source channels,
                // in list order.
                foreach (BaseChannel channel in measureChannels)
                {
                    temp.Add(new ClockData(channel.FunctionType, channel.PVText));
                }
                foreach (BaseChannel channel in sourceChannels)
                {
                    temp.Add(new ClockData(channel.FunctionType, channel.PVText));
                }

                // The sound prompt plays before the capture is stored and listeners are told.
                VALBERA.Core.Sound.Prompt();
                this.ClockData.Add(new ClockTimeData(myTime, temp));
                if (this.recordValueChangeHandler != null)
                {
                    this.recordValueChangeHandler();
                }
            }
            catch (Exception ex)
            {
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(MultiChannelManager), ex.StackTrace);
            }
        }

        public void ClearTimeData()
        {
            this.ClockData.Clear();
        }

        /// <summary>
        /// 开测
        /// </summary>
        public void Start()
        {
            // Tells listeners recording is no longer stopped.
            if (this.stopRecordHandler != null)
            {
                this.stopRecordHandler(false);
            }


            // Only automatic mode starts the background loop; in manual mode captures come from
            // direct SaveTimeData calls.
            if (this.isAuto)
            {
                this.isRunning = true;
                this.recordIndex = 0;
                ThreadPool.QueueUserWorkItem(new WaitCallback(RecordThread));
            }

            // Backlight auto-off is disabled for the run in both modes.
            VALBERA.Core.Settings.SystemSettings.AutoBacklightOffOption = 0;
        }

        /// <summary>
        /// 测量完
        /// </summary>
        public void Stop()
        {
            this.isRunning = false;
            if (this.stopRecordHandler != null)
            {
                this.stopRecordHandler(true);
            }

            VALBERA.Core.Settings.SystemSettings.AutoBacklightOffOption = this.AutoBacklightOffOption;
        }

        /// <summary>
        /// 自动测量开启线程
        /// </summary>
        /// <param name="status">状态</param>
        public void RecordThread(Object status)
        {
            // With no setpoints or no clock channel, automatic recording stops at once and reports the stop.
            if (this.setPoints.Count <= 0 || this.clockChannel == null)
            {
                this.isRunning = false;
                if (this.stopRecordHandler != null)
                {
                    this.stopRecordHandler(true);
                }
                return;
            }

            this.recordIndex = 0;

            // Short pause before the first clock read.
            Thread.Sleep(500);

            double setValue = this.setPoints[this.recordIndex];
            double clockValue = clockChannel.PV.Value;
            // Checked once before the loop, so a clock already at or past the first target
            // captures at once; e.g. setpoints 5 and 10 with the clock at 7.3 give 5 <= 7, one
            // capture, and the target becomes 10.
            if (Math.Floor(setValue) <= Math.Floor(clockValue))
            {
                this.SaveTimeData();

                this.recordIndex++;
                if (this.recordIndex < this.setPoints.Count)
                {
                    setValue = this.setPoints[this.recordIndex];
                }
            }

            // Polls about every 30 ms and takes at most one capture per pass; e.g. target 10 with
            // the clock at 10.2 gives 10 <= 10 and captures, so a clock already past several
            // targets catches up one per pass.
            while (this.isRunning)
            {
                try
                {
                    // Ends the loop once every setpoint has been captured.
                    if (this.recordIndex >= this.setPoints.Count)
                    {
                        break;
                    }

                    double val = clockChannel.PV.Value;

                    if (Math.Floor(setValue) <= Math.Floor(val))
                    {
                        this.SaveTimeData();

                        this.recordIndex++;
                        setValue = this.setPoints[this.recordIndex];
                    }
                    Thread.Sleep(30);
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop goes on while isRunning stays true.
                    LogHelper.WriteDebug(typeof(MultiChannelManager), ex.StackTrace);
                }
            }

            // Stop listeners are told both when all setpoints are done and when isRunning was
            // cleared elsewhere.
            if (this.stopRecordHandler != null)
            {
                this.stopRecordHandler(true);
            }
            this.isRunning = false;
        }

        public MultiChannelManager()
        {
            this.measureChannels = new List<BaseChannel>();
            this.sourceChannels = new List<BaseChannel>();
            this.ClockData = new List<ClockTimeData>();
            // Default targets of 5 and 10 on the clock.
            this.setPoints = new List<double>() { 5, 10 };
            this.clockChannel = null;
            this.isAuto = false;
            this.AutoBacklightOffOption = 0;
            this.isRunning = false;
            this.recordIndex = 0;
            // Makes ValueText read "0 s" before any capture.
            this.pointValue = "0";
            this.onRunning = null;
        }
    }

    /// <summary>
    /// One channel reading inside a capture: the channel's function type and its value text.
    /// </summary>
    public class ClockData
    {
        private FunctionType channelType = FunctionType.Invalid;
        private String value;

        public FunctionType ChannelType
        {
            get { return this.channelType; }
        }

        public String Value
        {
            get { return this.value; }
        }

        public ClockData(FunctionType type, String value)
        {
            this.channelType = type;
            this.value = value;
        }
    }

    /// <summary>
    /// One capture: the clock time and the channel readings taken with it.
    /// </summary>
    public class ClockTimeData
    {
        private List<ClockData> data = new List<ClockData>();
        private double time;

        public double Time
        {
            get { return this.time; }
            private set { this.time = value; }
        }

        public List<ClockData> Data
        {
            get { return this.data; }
        }

        public ClockTimeData(double time, List<ClockData> data)
        {
            this.Time = time;
            // Copies the entries into its own list, so later changes to the caller's list do not
            // alter the capture.
            this.data.AddRange(data);
        }
    }
}
