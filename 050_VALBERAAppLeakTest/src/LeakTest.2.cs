/*
 * Keeps one shared leak-test configuration in static members of Entity and raises static events so
 * subscribers learn of changes to the config, the test state, the remaining time and the
 * preparation-stage value. ReadLeakTestConfig loads the config through ConfigHelper and then
 * notifies subscribers. ChangeLeakTestConfig copies new values into the existing instance and
 * saves it, but raises no event. Each Notify method invokes its event with ?.Invoke, so nothing
 * happens when no handler is subscribed. Because everything is static, every caller shares the
 * same config object and the same events.
 */
using VALBERA.Core.Settings;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using System;
using System.Windows.Forms;

namespace VALBERA.App.LeakTest
{
    public enum LeakRateUnitType
    {
        PerSecond,
        PerMinit
    }

    //泄露测试状态机
    public enum LeakTestState
    {
        // 准备
        Ready,
        // 测试中自动阶段-准备阶段 -初始化状态，
        Run_Prepare,
        // 测试中自动阶段-等待阶段-正压是等待压力达到设定压力，负压是等待真空度达到设定值
        Run_Waiting,
        // 测试中自动阶段-测试阶段
        Run_Testing,
        // 完成
        Complete
    }

    public delegate void OnLeakTestConfigChangedEventHandler(LeakTestConfig config, LeakTestState status);
    public delegate void OnLeakTestRemainTimeChangedEventHandler(int count, int waitTimeTotalSeconds, int testTimeTotalSeconds);
    public delegate void OnLeakTestRunningPrepareValueChangedHandler(double xIndex);
    public delegate void OnLeakTestStateChangedEventHandler(LeakTestState state);

    internal partial class Entity // Config
    {
        /// <summary>
        /// Starts with a default instance, so TestConfig is not null before ReadLeakTestConfig
        /// runs.
        /// </summary>
        internal static LeakTestConfig TestConfig { get; set; } = new LeakTestConfig();
    }

    partial class Entity // Event
    {
        internal static event OnLeakTestConfigChangedEventHandler OnLeakTestConfigChanged;
        internal static event OnLeakTestStateChangedEventHandler OnLeakTestStateChanged;
        internal static event OnLeakTestRemainTimeChangedEventHandler OnLeakTestRemainTimeChanged;
    }

    // for UI
    partial class Entity // Helper
    {
        // common

        #region >>> * Enum <<<

        internal static readonly int TestMax = 5;

        #endregion

        #region >>> * ConfigHelper方法 <<<

        internal static void ReadLeakTestConfig()
        {
            try
            {
                // On success the property gets the returned object, so code still holding the
                // previous reference keeps the old object.
                TestConfig = ConfigHelper.Get(TestConfig);
            }
            catch (Exception ex)
            {
                VALBERA.MessageBox.Send(ex.Message, MessageBoxType.Error);
                // On failure the error is shown and the return skips the notification, so
                // subscribers are not told about a config that was not loaded.
                return; //获取配置文件异常
            }

            NotifyLeakTestConfigChanged();
        }

        internal static void ChangeLeakTestConfig(LeakTestConfig config)
        {
            // Copying is skipped when the caller passes TestConfig itself; otherwise CopyFrom is
            // called on the existing instance, so the shared reference stays the same.
            if (!object.ReferenceEquals(TestConfig, config))
            {
                // object.ReferenceEquals(null, null)==true;
                TestConfig.CopyFrom(config);
            }

            try
            {
                // Saving happens even when nothing was copied; callers that need subscribers
                // updated must call NotifyLeakTestConfigChanged themselves.
                ConfigHelper.Set(TestConfig);
            }
            catch (Exception ex)
            {
                VALBERA.MessageBox.Send(ex.Message, MessageBoxType.Error);
                return; 
            }
        }

        #endregion

        #region >>> * OnLeakTestConfigChangedEvent触发通知方法 <<<

        internal static void NotifyLeakTestConfigChanged()
        {
            // Handlers receive the current config together with the current _Status value in one
            // call.
            OnLeakTestConfigChanged?.Invoke(TestConfig,_Status);
        }
        #endregion

        #region >>> * OnLeakTestRemainTimeChangedEvent触发通知方法 <<<

        internal static void NotifyLeakTestRemainTimeChanged(int count, int waitTimeTotalSeconds, int testTimeTotalSeconds)
        {
            OnLeakTestRemainTimeChanged?.Invoke(count, waitTimeTotalSeconds, testTimeTotalSeconds);
        }
        #endregion
    }

    partial class Entity   // Test
    {
        #region >>> * OnLeakTestRunningPrepareValueChangedEvent事件（LeakTestForm订阅此事件）<<<

        /// <summary>
        /// 准备阶段(阶段一)显示值和阶段完成时间通知
        /// </summary>
        internal static event OnLeakTestRunningPrepareValueChangedHandler OnLeakTestRunningPrepareValueChanged;

        internal static void Notify_OnLeakTestRunningPrepareValueChanged(double xValue)
        {
            // The preparation-stage value is passed to handlers unchanged.
            OnLeakTestRunningPrepareValueChanged?.Invoke(xValue);
        }
        #endregion

        #region >>> * OnLeakTestStateChangedEvent事件（LeakTestForm订阅此事件）<<<
        internal static void NotifyLeakTestStateChanged(LeakTestState state)
        {
            OnLeakTestStateChanged?.Invoke(state);
        }
        #endregion
    }
}
