/*
 * Holds one name and value row for the fieldbus PD tag or device ID configuration screen, with a
 * flag for whether the value may be edited.
 */
namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    /// <summary>
    /// 现场总线PD TAG或者设备ID配置显示界面
    /// Name:设置的名称
    /// Label:名称对应的翻译
    /// Value:名称的值
    /// isCanEdit:该值是否可以编辑
    /// </summary>
    public class FieldbusConfigItemInfo
    {
        public string Name = string.Empty;
        public string Label = string.Empty;
        public string Value = string.Empty;
        public bool IsCanEdit = false;

        public FieldbusConfigItemInfo(string name, string label, string value, bool isCanEdit)
        {
            this.Name = name;
            this.Label = label;
            this.Value = value;
            this.IsCanEdit = isCanEdit;
        }

        /// <summary>
        /// Label keeps its empty-string initializer here, because no label is passed or derived
        /// from the name.
        /// </summary>
        public FieldbusConfigItemInfo(string name, string value, bool isCanEdit)
        {
            this.Name = name;
            this.Value = value;
            this.IsCanEdit = isCanEdit;
        }
    }
}
