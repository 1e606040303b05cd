/*
 * Shows the differential pressure module's two sensor serial numbers and its stored zero offset,
 * and lets the user clear that offset. The constructor reads everything from
 * DifferentialPressureModuleConfig once. It sets the serial labels, resolves the display unit from
 * UnitID, works out how many decimals to show, and renders the offset converted from kPa. Tapping
 * the cancel-zero button writes zero back to the config, refreshes the offset label and closes the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Core.Settings;
using VALBERA.Resources;
using VALBERA.UI.Components;

namespace VALBERA.App.DifferentialPressureModule
{
    public class CancelZeroForm:ucForm
    {
        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private VALBERA.Windows.Forms.ucListItem lbPB;
        private VALBERA.Windows.Forms.ucListItem lbPA;
        private int _decimals = 1;
        private VALBERA.Windows.Forms.ucListItem lbZeroOffset;
        private VALBERA.Windows.Forms.ucButton lbCancleZero;

        // 总单位
        private Unit UnifyUnit { get; set; }
        
        #region 构造器
        public CancelZeroForm()
        {
            InitializeComponent();
            // 设置页标题区域
            this.ucTitleBar.Title = StringsManager.GetString("WLAN_Advanced");
            this.ucTitleBar.Style = TitleBarStyle.Back;

            this.lbPA.TailText = DifferentialPressureModuleConfig.PASN;
            this.lbPB.TailText = DifferentialPressureModuleConfig.PBSN;
            this.UnifyUnit = Units.GetUnitById(DifferentialPressureModuleConfig.UnitID);
            //获取小数位数
            var _digits = TextConverter.Integerbits((long)Math.Max(Math.Abs(DifferentialPressureModuleConfig.LRV),Math.Abs(DifferentialPressureModuleConfig.URV)));
            if(_digits < DifferentialPressureModuleConfig.Resolution)
            {
                _decimals = DifferentialPressureModuleConfig.Resolution - _digits;
            }
            else
            {
                _decimals = 0;
            }

            this.lbCancleZero.Text = StringsManager.GetString("Calibration_CancelZero");

            this.lbCancleZero.Tapped += new EventHandler(lbCancleZero_Tapped);

            // The stored offset is in kPa, so it is converted to the display unit before
            // formatting.
            this.lbZeroOffset.TailText = TextConverter.Format(Unit.Convert(DifferentialPressureModuleConfig.ZeroOffset, PressureUnit.kPa, this.UnifyUnit),this._decimals)
                                            + this.UnifyUnit;
        }
        #endregion

        #region DISPOSE
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        #endregion

        private void lbCancleZero_Tapped(object sender, EventArgs e)
        {
            DifferentialPressureModuleConfig.ZeroOffset = 0;
            this.lbZeroOffset.TailText = TextConverter.Format(DifferentialPressureModuleConfig.ZeroOffset,this._decimals) + this.UnifyUnit.Name;
            this.Close();
        }

        #region WINDOWS 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lbPB = new VALBERA.Windows.Forms.ucListItem();
            this.lbPA = new VALBERA.Windows.Forms.ucListItem();
            this.lbZeroOffset = new VALBERA.Windows.Forms.ucListItem();
            this.lbCancleZero = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.Default;
            this.ucTitleBar.TabIndex = 0;
            // 
            // lbPB
            // 
            this.lbPB.HeadText = "ExtB";
            this.lbPB.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Button;
            this.lbPB.LocalizableHeadTextKeyword = "ExtB";
            this.lbPB.Location = new System.Drawing.Point(0, 270);
            this.lbPB.Name = "lbPB";
            this.lbPB.Size = new System.Drawing.Size(480, 75);
            this.lbPB.TabIndex = 20;
            this.lbPB.TouchEnabled = false;
            // 
            // lbPA
            // 
            this.lbPA.HeadText = "ExtA";
            this.lbPA.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Button;
            this.lbPA.LocalizableHeadTextKeyword = "ExtA";
            this.lbPA.Location = new System.Drawing.Point(0, 195);
            this.lbPA.Name = "lbPA";
            this.lbPA.Size = new System.Drawing.Size(480, 75);
            this.lbPA.TabIndex = 19;
            this.lbPA.TouchEnabled = false;
            // 
            // lbZeroOffset
            // 
            this.lbZeroOffset.HeadText = "ZeroOffset";
            this.lbZeroOffset.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Button;
            this.lbZeroOffset.LocalizableHeadTextKeyword = "ZeroOffset";
            this.lbZeroOffset.Location = new System.Drawing.Point(0, 120);
            this.lbZeroOffset.Name = "lbZeroOffset";
            this.lbZeroOffset.Size = new System.Drawing.Size(480, 75);
            this.lbZeroOffset.TabIndex = 21;
            this.lbZeroOffset.TouchEnabled = false;
            // 
            // lbCancleZero
            // 
            this.lbCancleZero.CancelSelectedColor = false;
            this.lbCancleZero.IsDefaultColorKey = true;
            this.lbCancleZero.Location = new System.Drawing.Point(0, 740);
            this.lbCancleZero.Name = "lbCancleZero";
            this.lbCancleZero.Size = new System.Drawing.Size(480, 60);
            this.lbCancleZero.TabIndex = 22;
            this.lbCancleZero.TextHeight = 50;
            this.lbCancleZero.TextMarin = 0;
            this.lbCancleZero.TouchEnabled = false;
            this.lbCancleZero.TransParent = false;
            // 
            // CancelZeroForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lbZeroOffset);
            this.Controls.Add(this.lbPB);
            this.Controls.Add(this.lbPA);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.lbCancleZero);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CancelZeroForm";
            this.Text = "CancelZeroForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
