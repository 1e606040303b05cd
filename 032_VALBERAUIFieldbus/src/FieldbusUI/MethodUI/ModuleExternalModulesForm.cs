/*
 * Declares a delegate that takes a form name and returns an object, so callers can attach a
 * handler that shows a form chosen by name.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

using SelreFen.OS;

using VALBERA.Module.ExternalModules;
using VALBERA.Resources;
using VALBERA.Module;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.ElectricM;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Core;

namespace VALBERA.UI.Fieldbus.FieldbusUI.MethodUI
{
    public delegate object ShowHartFormsEventHandler(string formName);
}
