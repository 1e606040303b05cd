/*
 * Groups a current and a new one-byte address with a tag string as one value type.
 */
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Module;

namespace VALBERA.UI.Fieldbus.FieldbusUI
{
    internal struct AddressTag
    {
        public byte currentAddress;
        public byte newAddress;
        public string tag;
    }
}
