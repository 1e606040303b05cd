using System;
using System.Collections.Generic;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A node of a DD's menu tree: a menu with its child nodes, or a parameter shown in a menu.
    /// </summary>
    public class HartMenu
    {
        public HartMenu(string name, string label, MenuType type, Param param)
        {
            Name = name;
            Label = label;
            Type = type;
            Param = param;
            Children = new List<HartMenu>();
        }

        public string Name { get; private set; }

        public string Label { get; private set; }

        public MenuType Type { get; private set; }

        /// <summary>The parameter a Param node shows; null for a menu.</summary>
        public Param Param { get; private set; }

        public List<HartMenu> Children { get; private set; }

        /// <summary>The node of that name in the tree under menu (menu itself included), searched depth first; null when none.</summary>
        public static HartMenu FindChildMenu(string name, HartMenu menu)
        {
            if (menu == null || name == null)
                return null;
            if (string.Equals(menu.Name, name, StringComparison.OrdinalIgnoreCase))
                return menu;
            foreach (HartMenu child in menu.Children)
            {
                HartMenu found = FindChildMenu(name, child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
