using System.Drawing;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm.Components
{
    /// <summary>
    /// The test forms' zero menu: zeroing the input channel and the output channel, each item
    /// shown only while its channel can be zeroed. The form sets the items' handlers and the
    /// Enable flags, then InitialMenuItems lays out what is shown.
    /// </summary>
    public class ucZeroMenu : ucMenu
    {
        private const int ItemWidth = 220;
        private const int ItemHeight = 65;

        public ucZeroMenu()
        {
            IsMenuItemsFixed = true;
            InputZeroItem = NewItem(StringsManager.GetString("Task_InputZero"));
            OutputZeroItem = NewItem(StringsManager.GetString("Task_OutputZero"));
        }

        public ucMenuItem InputZeroItem { get; private set; }
        public ucMenuItem OutputZeroItem { get; private set; }
        public bool InputZeroEnable { get; set; }
        public bool OutputZeroEnable { get; set; }

        private ucMenuItem NewItem(string text)
        {
            ucMenuItem item = new ucMenuItem();
            item.Size = new Size(ItemWidth, ItemHeight);
            item.Border = true;
            item.DownBorder = true;
            item.IsDefaultColorKey = true;
            item.Image = ImagesManager.BottomWhiteButton.Zero;
            item.Text = text;
            item.Parent = this;
            return item;
        }

        /// <summary>
        /// Stacks the enabled items from the top and fits the menu to them.
        /// </summary>
        public void InitialMenuItems()
        {
            int top = 0;
            InputZeroItem.Visible = InputZeroEnable;
            OutputZeroItem.Visible = OutputZeroEnable;
            foreach (ucMenuItem item in new[] { InputZeroItem, OutputZeroItem })
            {
                if (!item.Visible)
                    continue;
                item.Location = new Point(0, top);
                top += ItemHeight;
            }
            Size = new Size(ItemWidth, System.Math.Max(top, ItemHeight));
        }
    }
}
