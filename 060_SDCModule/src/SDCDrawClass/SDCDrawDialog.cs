using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A dialog of the DD menu tree: a layout sized like a menu. A method's menu shows its
    /// options as extern buttons; a one-item dialog wraps a single item shown on its own.
    /// </summary>
    public class SDCDrawDialog : SDCDrawLayout
    {
        /// <summary>
        /// How many options the dialog shows as buttons (0 when it is no method menu).
        /// </summary>
        public int ExternButtonCount { get; set; }

        /// <summary>
        /// Whether the dialog wraps a single item (NewPsuedoDialog).
        /// </summary>
        public bool IsSingleMenuItem { get; set; }

        public SDCDrawDialog(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_dialog, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }
    }
}
