/*
 * Models one menu tree node with an immutable name and menu code, plus a child list that callers
 * fill through the getter.
 */
using System.Collections.Generic;

namespace VALBERA.Module.Fieldbus
{
    public class FieldbusMenu
    {
        public readonly string strName;
        public readonly MenuCode emMenuCode;
        private List<FieldbusMenu> subMenu_;

        public FieldbusMenu(string strName, MenuCode emMenuCode)
        {
            this.strName = strName;
            this.emMenuCode = emMenuCode;
            // Starts empty so children can be added at once without a null check; the private
            // setter keeps outside code from replacing the list.
            this.subMenu = new List<FieldbusMenu>();
        }


        #region Links & relations

        public List<FieldbusMenu> subMenu
        {
            get
            {
                return subMenu_;
            }
            private set
            {
                subMenu_ = value;
            }
        }

        #endregion
    }
}
