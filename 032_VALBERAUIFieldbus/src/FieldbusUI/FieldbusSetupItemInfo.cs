/*
 * Describes one entry of the fieldbus setup menu: parameter name, raw label, translated display
 * label, unit, a value kept in Tag, and flags for menu, editable and dynamic entries. Every
 * constructor fills TranslatedLabel from a "Fieldbus_Label_" resource key built from Label.
 * Constructors that take no label first derive it from the name by cutting at the first
 * underscore. Entries created as menus become editable. IsDynamic and param are not set by any
 * constructor here.
 */
using System;
using System.Text;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Fieldbus;

namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    public class FieldbusSetupItemInfo
    {
        /// <summary>
        /// Only the constructor that takes a status string sets this; items from the other
        /// constructors leave it null.
        /// </summary>
        public string Status;
        /// <summary>
        /// 现场总线的参数名称
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// 现场总线设置的标签
        /// </summary>
        public string Label = string.Empty;
        /// <summary>
        /// Name翻译过来的标签,该是要显示在界面的标签
        /// </summary>
        public string TranslatedLabel = string.Empty;  //翻译过来的标签

        /// <summary>
        /// 参数的单位
        /// </summary>
        public string Unit = string.Empty;

        /// <summary>
        /// 参数的值
        /// </summary>
        public object Tag = null;

        /// <summary>
        /// 是否要显示菜单
        /// </summary>
        public bool IsMenu = false;

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public bool IsCanEdit = false;

        /// <summary>
        /// 是否为动态菜单
        /// </summary>
        public bool IsDynamic = false;

        /// <summary>
        /// 菜单项对应的参数
        /// </summary>
        public VALBERA.Module.Fieldbus.Param param = null;
        /// <summary>
        /// This form leaves Unit empty and Tag null, so GetTagOrValueString returns null for it.
        /// </summary>
        public FieldbusSetupItemInfo(string name, string label, bool isMenu)
        {
            this.Name = name;
            this.Label = label;
            // Translation is keyed on Label rather than Name, so a null or empty label gives an
            // empty TranslatedLabel.
            this.TranslatedLabel = GetTranslatedLabel(Label);
            this.IsMenu = isMenu;
            if (IsMenu)   //如果是菜单的就可以进入编辑的菜单
            {
                IsCanEdit = true;
            }
        }

        /// <summary>
        /// Label is cut from the name, and the value string is kept as Tag.
        /// </summary>
        public FieldbusSetupItemInfo(string name, string unit, string value, bool isMenu)
        {
            this.Name = name;
            this.Label = GetLabel(name);
            this.TranslatedLabel = GetTranslatedLabel(Label);
            this.Unit = unit;
            this.Tag = value;
            this.IsMenu = isMenu;
            if (IsMenu)   //如果是菜单的就可以进入编辑的菜单
            {
                IsCanEdit = true;
            }
        }

        /// <summary>
        /// Unlike the constructor above, the label is taken as given rather than derived from the
        /// name.
        /// </summary>
        public FieldbusSetupItemInfo(string name, string label, string unit, string value, bool isMenu)
        {
            this.Name = name;
            this.Label = label;
            this.TranslatedLabel = GetTranslatedLabel(Label);
            this.Unit = unit;
            this.Tag = value;
            this.IsMenu = isMenu;
            if (IsMenu)   //如果是菜单的就可以进入编辑的菜单
            {
                IsCanEdit = true;
            }
        }

        public FieldbusSetupItemInfo(string name, string unit, string value, string status)
        {
            this.Name = name;
            this.Label = GetLabel(name);
            this.TranslatedLabel = GetTranslatedLabel(Label);
            this.Unit = unit;
            this.Tag = value;
            this.Status = status;
            // IsMenu is forced to false, so the check below never makes a status item editable.
            this.IsMenu = false;
            if (IsMenu)   //如果是菜单的就可以进入编辑的菜单
            {
                IsCanEdit = true;
            }
        }

        /// <summary>
        /// 获取参数名称对应的标签
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetLabel(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // For example, "TB_SENSOR_TYPE" gives "SENSOR_TYPE"; a null or empty name returns
                // null.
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


        /// <summary>
        /// 将指定现场总线的label翻译过来的结果
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public static string GetTranslatedLabel(string label)
        {
            if (!string.IsNullOrEmpty(label))
            {
                // For example, label "PV" builds the key "Fieldbus_Label_PV".
                string temp = string.Format("Fieldbus_Label_{0}", label);
                string result = StringsManager.GetString(temp);
                // An empty result, or one equal to the key itself, counts as untranslated and
                // gives string.Empty. Any other result is returned with surrounding whitespace
                // trimmed.
                if (!string.IsNullOrEmpty(result) && temp != result)
                {
                    return result.Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Value为T_CalibrationItem类型的构造函数
        /// </summary>
        /// <param name="label">参数的标签</param>
        /// <param name="unit">参数的单位</param>
        /// <param name="Value">T_CalibrationItem类型的值</param>
        /// <param name="isMenu">是否菜单</param>
        public FieldbusSetupItemInfo(string label, string unit, VALBERA.Module.Fieldbus.T_CalibrationItem Value, bool isMenu)
        {
            // Name stays empty here; Tag holds the calibration item object itself rather than a
            // string.
            this.Tag = Value;
            this.Unit = unit;
            this.Label = label;
            this.TranslatedLabel = GetTranslatedLabel(Label);
            this.IsMenu = isMenu;
            if (IsMenu)   //如果是菜单的就可以进入编辑的菜单
            {
                IsCanEdit = true;
            }
        }

        /// <summary>
        /// 返回Tag的字符串格式,如果Tag为空的话就返回空值
        /// </summary>
        /// <returns></returns>
        public string GetTagOrValueString()
        {
            // String values set by the constructors come back unchanged, while a calibration item
            // comes back through its own ToString.
            if (Tag != null)
            {
                return Tag.ToString();
            }
            return null;
        }
    }



}
