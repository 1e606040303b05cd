using System;
using System.Windows.Forms;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// Single entry point for opening the HART screens by name ("PollingForm", "SupplyConfig"),
    /// handed to the measure menu as its ShowHartForms. A name is the form's class in this
    /// namespace.
    /// </summary>
    public class HartFormManager
    {
        /// <summary>
        /// Shows the named form modally and returns its DialogResult; None when no such form
        /// exists.
        /// </summary>
        public static object ShowHartForms(string formName)
        {
            Type type = typeof(HartFormManager).Assembly.GetType(typeof(HartFormManager).Namespace + "." + formName);
            if (type == null || !typeof(Form).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                return DialogResult.None;

            using (Form form = (Form)Activator.CreateInstance(type))
            {
                return form.ShowDialog();
            }
        }
    }
}
