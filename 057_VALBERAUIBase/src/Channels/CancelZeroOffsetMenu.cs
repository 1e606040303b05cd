/*
 * Shows a borderless 200×150 popup with two stacked 75-pixel items: cancel zero offset on top and
 * zero below, each with ClickedHandler left null. After the designer setup, the constructor swaps
 * in localized texts. It rounds only the top corners of the first item and the bottom corners of
 * the second. It then turns on the lower border of every child, so every control added to this
 * form must be a ucMenuItem.
 */
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// 取消零位偏移菜单。与其他菜单项不同，用分离的ucMenuItem来实现圆角菜单效果。
    /// </summary>
    public class CancelZeroOffsetMenu : ucMenu
    {
        public VALBERA.Windows.Forms.ucMenuItem menuItemCancleZeroOffset;
        public VALBERA.Windows.Forms.ucMenuItem menuItemZero;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuItemCancleZeroOffset = new VALBERA.Windows.Forms.ucMenuItem();
            this.menuItemZero = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
            // 
            // menuItemCancleZeroOffset
            // 
            this.menuItemCancleZeroOffset.ActiveBackColor = System.Drawing.Color.FromArgb(20, 102, 239);
            this.menuItemCancleZeroOffset.ActiveImage = null;
            this.menuItemCancleZeroOffset.AutoAdjustmentFont = true;
            this.menuItemCancleZeroOffset.Border = true;
            this.menuItemCancleZeroOffset.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.menuItemCancleZeroOffset.BottomLeftRound = false;
            this.menuItemCancleZeroOffset.BottomRightRound = false;
            this.menuItemCancleZeroOffset.ClickedHandler = null;
            this.menuItemCancleZeroOffset.IsDefaultColorKey = true;
            this.menuItemCancleZeroOffset.Layout = VALBERA.Windows.Forms.TextImageLayout.Default;
            this.menuItemCancleZeroOffset.LocalizableTextKeyword = "CancleZeroOffset";
            this.menuItemCancleZeroOffset.Location = new System.Drawing.Point(0, 0);
            this.menuItemCancleZeroOffset.Name = "menuItemCancleZeroOffset";
            this.menuItemCancleZeroOffset.Size = new System.Drawing.Size(200, 75);
            this.menuItemCancleZeroOffset.TabIndex = 5;
            this.menuItemCancleZeroOffset.Text = "CancleZeroOffset";
            this.menuItemCancleZeroOffset.TopLeftRound = false;
            this.menuItemCancleZeroOffset.TopRightRound = false;
            // 
            // menuItemZero
            // 
            this.menuItemZero.ActiveBackColor = System.Drawing.Color.FromArgb(20, 102, 239);
            this.menuItemZero.ActiveImage = null;
            this.menuItemZero.AutoAdjustmentFont = true;
            this.menuItemZero.Border = true;
            this.menuItemZero.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.menuItemZero.BottomLeftRound = false;
            this.menuItemZero.BottomRightRound = false;
            this.menuItemZero.ClickedHandler = null;
            this.menuItemZero.IsDefaultColorKey = true;
            this.menuItemZero.Layout = VALBERA.Windows.Forms.TextImageLayout.Default;
            this.menuItemZero.LocalizableTextKeyword = "Zero";
            this.menuItemZero.Location = new System.Drawing.Point(0, 75);
            this.menuItemZero.Name = "menuItemZero";
            this.menuItemZero.Size = new System.Drawing.Size(200, 75);
            this.menuItemZero.TabIndex = 6;
            this.menuItemZero.Text = "Zero";
            this.menuItemZero.TopLeftRound = false;
            this.menuItemZero.TopRightRound = false;
            // 
            // CancelZeroOffsetMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(200, 150);
            this.Controls.Add(this.menuItemCancleZeroOffset);
            this.Controls.Add(this.menuItemZero);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CancelZeroOffsetMenu";
            this.Text = "CancelZeroOffsetMenu";
            this.ResumeLayout(false);
        }

        public CancelZeroOffsetMenu()
        {
            InitializeComponent();
            // Layout stays suspended until all rounding and border flags are set, so the items are
            // laid out once with their final look.
            this.SuspendLayout();
            this.menuItemCancleZeroOffset.Text = StringsManager.GetString("CancleZeroOffset");
            this.menuItemZero.Text = StringsManager.GetString("Zero");

            //重新实现圆角效果
            //设置第一项为圆角
            this.menuItemCancleZeroOffset.TopLeftRound = true;
            this.menuItemCancleZeroOffset.TopRightRound = true;
            this.menuItemCancleZeroOffset.Round = true;

            //设置左后一项圆角
            this.menuItemZero.BottomLeftRound = true;
            this.menuItemZero.BottomRightRound = true;
            this.menuItemZero.Round = true;

            //设置所有菜单下边框有。从功能可以理解为，对于列表式的菜单项控件（ucMenuItem），需要关闭固定下边框，由画刷来控制下边框的行为。
            foreach (var item in this.Controls)
                (item as ucMenuItem).DownBorder = true;

            this.ResumeLayout(false);
        }
    }
}
