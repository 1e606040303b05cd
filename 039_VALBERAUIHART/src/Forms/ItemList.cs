using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// A menu of the connected HART device's description (DD): a row an entry. A submenu opens
    /// in a list of its own; a parameter shows its value as last read (its table text for an
    /// enumerated one).
    /// </summary>
    public class ItemList : ucForm
    {
        private const int RowHeight = 75;

        protected ucTitleBar titleBar;

        public ItemList(HartMenu menu)
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Title = menu == null ? string.Empty : (string.IsNullOrEmpty(menu.Label) ? menu.Name : menu.Label);
            ucPanel panel = new ucPanel();
            panel.Location = new Point(0, 120);
            panel.Size = new Size(480, 680);
            panel.AutoScroll = true;
            panel.Parent = this;
            if (menu != null)
            {
                for (int i = 0; i < menu.Children.Count; i++)
                {
                    HartMenu child = menu.Children[i];
                    ucListItem item = new ucListItem();
                    item.Location = new Point(0, i * RowHeight);
                    item.Size = new Size(480, RowHeight);
                    item.HeadText = string.IsNullOrEmpty(child.Label) ? child.Name : child.Label;
                    item.TailText = child.Type == MenuType.Param ? ValueText(child.Param) : string.Empty;
                    item.Tag = child;
                    if (child.Type == MenuType.Menu)
                        item.Tapped += new EventHandler(menuItem_Tapped);
                    item.Parent = panel;
                }
            }
            ResumeLayout(false);
        }

        /// <summary>
        /// The device's setup menu; nothing is shown without one (no device).
        /// </summary>
        public static DialogResult ShowSetupForm(HartMenu menu)
        {
            if (menu == null)
                return DialogResult.None;
            using (ItemList form = new ItemList(menu))
                return form.ShowDialog();
        }

        private static string ValueText(Param param)
        {
            if (param == null || !param.IsGood || param.Value == null)
                return "-----";
            uint code;
            if (param.Tables != null && uint.TryParse(Convert.ToString(param.Value), out code) && param.Tables.ContainsKey(code))
                return param.Tables[code];
            return Convert.ToString(param.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void menuItem_Tapped(object sender, EventArgs e)
        {
            using (ItemList form = new ItemList((HartMenu)((ucListItem)sender).Tag))
                form.ShowDialog();
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ItemList";
            this.Text = "ItemList";
            this.ResumeLayout(false);
        }
    }
}
