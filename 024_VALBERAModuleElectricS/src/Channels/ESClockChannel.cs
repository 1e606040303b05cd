/*
 * Provides a measure-only clock channel with a 0 to 86400 s range whose value follows a device
 * clock while it runs. Start and Stop switch the clock through Commands.ClockEnable, trying at
 * most twice each, and pair that with Entity's clock-interval start or end; isRun records the
 * outcome. SetProcessValues then uses isRun to decide whether incoming readings are taken or the
 * last tared value is held.
 */
using System;
using VALBERA.Module;
using VALBERA.Resources;
using static VALBERA.Module.ElectricS.ElectricityS;
using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricS.Channels
{
    public class ESClockChannel : ElectricSChannel
    {
        private bool isRun;
        public ESClockChannel()
            : base(new Guid(0, (short)100, (short)1, 0, 0, 0, 0, 0, 0, 0, 27), "(0~86400)s", Base.FunctionType.Clock, 13, new Common.TRange("s", 8, 0, 86400, TimeUnit.s, "", 0, 86400, 9), ImagesManager.Channel.Clock, ImagesManager.Channel.Clock_Active)
        {
            this.InnerRange = new Common.TRange("s", 8, 0, 86400, TimeUnit.s, "", 0, 86400, 8);
            Common.TVar.SetValue(this.TaredVar, 0, Unit);
            this.ScaleSupport = false;
            // The four process variables are taken from TaredVar after it has been set to 0, so
            // the channel starts at 0 s.
            this.FV = TV = SV = PV = TaredVar;
        }

        public override string ItemText
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Together with the two overrides below, this marks the channel as one that can be
        /// measured but cannot act as a source or auto source.
        /// </summary>
        public override bool IsCanMeasure
        {
            get
            {
                return true;
            }
        }

        public override bool IsCanSource
        {
            get
            {
                return false;
            }
        }

        public override bool IsCanAutoSource
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        public bool IsRun
        {
            get
            {
                return isRun;
            }
        }

        /// <summary>
        /// Returns true as soon as one ClockEnable(true) call succeeds, after Entity's clock
        /// interval has started. If both attempts fail, isRun is false and the result is false.
        /// </summary>
        public bool Start()
        {
            for (int i = 0; i < 2; i++)
            {
                if (Commands.ClockEnable(true))
                {
                    Entity.StartClockInterval();
                    isRun = true;
                    break;
                }
                else
                {
                    isRun = false;
                }
            }

            return IsRun;
        }

        /// <summary>
        /// On success, clears isRun and ends the interval. If both attempts fail, isRun and the
        /// interval are left as they were and false is returned.
        /// </summary>
        public bool Stop()
        {
            for (int i = 0; i < 2; i++)
            {
                if (Commands.ClockEnable(false))
                {
                    isRun = false;
                    Entity.EndClockInterval();
                    return true;
                }
            }

            return false;
        }

        public override bool SetProcessValues(params double[] processValues)
        {
            // While stopped, the caller's first value is overwritten with the current tared value,
            // so the reading stays frozen; processValues must hold at least one element.
            if (!this.IsRun)
            {
                processValues[0] = this.TaredVar.Value;
            }
            if (this.SensorRawVar != null)
                Common.TVar.SetValue(this.SensorRawVar, processValues[0], this.Unit);
            if (this.SensorTrimmedVar != null)
                Common.TVar.SetValue(this.SensorTrimmedVar, processValues[0], this.Unit);
            double value = processValues[0];
            Common.TVar.SetValue(this.FilterVar, value, this.Unit);

            Common.TVar.SetValue(this.TaredVar, value, this.Unit);
            // Once every variable holds the new value, the tared-change event fires, followed by
            // the general process-value event.
            this.TriggerOnTaredVarChanged(this.TaredVar);


            this.TriggerOnProcessValueChanged();

            return true;
        }


    }
}
