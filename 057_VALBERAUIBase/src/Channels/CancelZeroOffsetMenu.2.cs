/*
 * Builds a borderless 200x150 popup menu holding two 200x75 items stacked vertically, with the
 * cancel-zero-offset item on top and the zero item below. The constructor first runs the designer
 * layout. It then replaces each item's keyword text with its localized string, rounds only the
 * outer corners of the pair, and turns on the bottom border of every child item.
 */
#region

using VALBERA.Resources;
using VALBERA.UI.Components;

#endregion

namespace VALBERA.UI.Base.Channels
{
	/// <summary>
	/// 清零菜单
	/// </summary>
	public class CancelZeroOffsetMenu : ucMenu
	{
		#region 公共字段

		/// <summary>
		/// 取消零点值。
		/// </summary>
		public VALBERA.Windows.Forms.ucMenuItem menuItemCancleZeroOffset;
		
		/// <summary>
		/// 零点值。
		/// </summary>
		public VALBERA.Windows.Forms.ucMenuItem menuItemZero;

		#endregion

		#region 其他

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		private void InitializeComponent()
		{
			this.menuItemCancleZeroOffset = new VALBERA.Windows.Forms.ucMenuItem();
			this.menuItemZero = new VALBERA.Windows.Forms.ucMenuItem();
			this.SuspendLayout();
			// 
			// menuItemCancleZeroOffset
			// 
			this.menuItemCancleZeroOffset.ActiveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(102)))), ((int)(((byte)(239)))));
			this.menuItemCancleZeroOffset.ActiveImage = null;
			this.menuItemCancleZeroOffset.AutoAdjustmentFont = true;
			this.menuItemCancleZeroOffset.Border = true;
			this.menuItemCancleZeroOffset.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
			this.menuItemCancleZeroOffset.BottomLeftRound = false;
			this.menuItemCancleZeroOffset.BottomRightRound = false;
			this.menuItemCancleZeroOffset.ClickedHandler = null;
			this.menuItemCancleZeroOffset.IsDefaultColorKey = true;
			this.menuItemCancleZeroOffset.Layout = VALBERA.Windows.Forms.TextImageLayout.TextOnly;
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
			this.menuItemZero.ActiveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(102)))), ((int)(((byte)(239)))));
			this.menuItemZero.ActiveImage = null;
			this.menuItemZero.AutoAdjustmentFont = true;
			this.menuItemZero.Border = true;
			this.menuItemZero.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
			this.menuItemZero.BottomLeftRound = false;
			this.menuItemZero.BottomRightRound = false;
			this.menuItemZero.ClickedHandler = null;
			this.menuItemZero.IsDefaultColorKey = true;
			this.menuItemZero.Layout = VALBERA.Windows.Forms.TextImageLayout.TextOnly;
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
			components = null;

			InitializeComponent();

			this.SuspendLayout();

			this.menuItemCancleZeroOffset.Text = StringsManager.GetString("CancleZeroOffset");
			this.menuItemZero.Text = StringsManager.GetString("Zero");
			this.menuItemCancleZeroOffset.TopLeftRound = true;
			this.menuItemCancleZeroOffset.TopRightRound = true;
			this.menuItemCancleZeroOffset.Round = true;
			this.menuItemZero.BottomLeftRound = true;
			this.menuItemZero.BottomRightRound = true;
			this.menuItemZero.Round = true;
			// Every control added to this menu must be a ucMenuItem, because the as-cast yields
			// null for any other type and the next line would then throw.
			foreach (var control in this.Controls)
			{
				var menuitem = control as VALBERA.Windows.Forms.ucMenuItem;
				menuitem.DownBorder = true;
			}
			this.ResumeLayout(false);
		}

		#endregion

		private System.ComponentModel.IContainer components;

		#endregion
	}
}
