/*
 * Holds the voltage range chosen for a standard voltage channel, and lets two configurations be
 * compared by that range with == and !=.
 */
using System;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// 标准电压通道配置
    /// </summary>
    public class ESVoltageConfig : ChannelConfig
    {
        private ESVRange index;
        /// <summary>
        /// 通道配置索引
        /// </summary>
        public ESVRange Index
        {
            get { return index; }
            set { index = value; }
        }

        public ESVoltageConfig()
        {
        }

        public ESVoltageConfig(ESVRange index)
        {
            this.Index = index;
        }

        public static bool operator ==(ESVoltageConfig config1, ESVoltageConfig config2)
        {
            // The static object.Equals is used for the null test so that this operator does not
            // call itself; two nulls compare equal, and one null against a non-null compares
            // unequal.
            if (object.Equals(config1, null) || object.Equals(config2, null))
                return object.Equals(config1, config2);
            else
            {
                // Two non-null configurations match when their ranges match, so two configs built
                // with the same ESVRange value give true.
                if (config1.Index == config2.Index)
                {
                    return true;
                }
                return false;
            }
        }

        public static bool operator !=(ESVoltageConfig config1, ESVoltageConfig config2)
        {
            // Defined through == so the two operators agree, including on null.
            return !(config1 == config2);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
