/*
 * Carries one loop-test parameter row: name, display label, engineering unit, value text and a
 * ParamStatus that defaults to STATUS_OK. The label is either passed in directly or derived from
 * the name.
 */
using System;

namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    /// <summary>
    /// 现场总线回路测试的数据实体类型
    /// Name:现场总线参数名称
    /// Label:参数翻译过来的名称,显示在界面上的
    /// Unit:工程单位
    /// Value:参数的值
    /// </summary>
    public class FieldbusProcessItem
    {
        public string Name = string.Empty;
        public string Label = string.Empty;
        public string Unit = string.Empty;
        public string Value = string.Empty;
        public VALBERA.Module.Fieldbus.ParamStatus Status = VALBERA.Module.Fieldbus.ParamStatus.STATUS_OK;
        public FieldbusProcessItem(string name, string label, string unit, string value, VALBERA.Module.Fieldbus.ParamStatus status)
        {
            this.Name = name;
            this.Label = label;
            this.Unit = unit;
            this.Value = value;
            this.Status = status;
        }
        /// <summary>
        /// Label is derived from the name instead of being passed, so a null or empty name leaves
        /// Label null.
        /// </summary>
        public FieldbusProcessItem(string name, string unit, string value, VALBERA.Module.Fieldbus.ParamStatus status)
        {
            this.Name = name;
            this.Label = GetLabel(name);
            this.Unit = unit;
            this.Value = value;
            this.Status = status;
        }

        private string GetLabel(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // Only the first underscore counts, so "AI_PV_SCALE" gives "PV_SCALE". A name
                // without one is returned whole, and "PV_" gives an empty string.
                int j = name.IndexOf("_");
                if (j >= 0)  //如果该分割符存在
                {
                    return name.Substring(j + 1, name.Length - (j + 1));
                }
                else
                {
                    return name;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
