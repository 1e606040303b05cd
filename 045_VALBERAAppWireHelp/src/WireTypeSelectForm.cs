/*
 * Entry screen of the wire help app with two list items: one opens the basic wiring form and the
 * other the typical wiring form, each as a modal dialog disposed when it closes. The constructor
 * sets the title and the home image on the title bar's left button only after InitializeComponent
 * has created it.
 */
using System;
using System.Drawing;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;

namespace VALBERA.App.WireHelp
{
    public class WireTypeSelectForm : ucForm
    {
        
        public WireTypeSelectForm()
        {
            InitializeComponent();

            this.titleBar.Title = StringsManager.GetString("WireHelp");
            this.titleBar.LeftButton.Image = ImagesManager.General.Home;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
      
        ucListItem liBasicWire;
        ucListItem liTaskWire;
        ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;
        
        private void InitializeComponent()
        {
            this.liBasicWire = new VALBERA.Windows.Forms.ucListItem();
            this.liTaskWire = new VALBERA.Windows.Forms.ucListItem();
            titleBar = new ucTitleBar();

            this.SuspendLayout();

            //
            // titleBar
            //
            titleBar = new ucTitleBar();
            titleBar.Location = new System.Drawing.Point(0, 50);
            titleBar.Style = TitleBarStyle.Main;
            //
            // liBasicWire
            //
            this.liBasicWire.Size = new System.Drawing.Size(480, 70);
            this.liBasicWire.Visible = true;
            this.liBasicWire.Location = new System.Drawing.Point(0, 120);
            this.liBasicWire.Tapped += new System.EventHandler(this.LiBasicTapped);
            this.liBasicWire.LocalizableHeadTextKeyword = "BasicWireHelp";

            //
            // liTaskWire
            //
            this.liTaskWire.Size = new System.Drawing.Size(480, 70);
            this.liTaskWire.Visible = true;
            this.liTaskWire.Location = new System.Drawing.Point(0, 190);
            this.liTaskWire.Tapped += new System.EventHandler(this.liTaskTapped);
            this.liTaskWire.LocalizableHeadTextKeyword = "TypicalWireHelp";
            // 
            // WireTypeSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.AutoScroll = false;

            this.Controls.Add(this.liBasicWire);
            this.Controls.Add(this.liTaskWire);
            this.Controls.Add(this.titleBar);

            
            this.ClientSize = new Size(480, 800);
            this.Name = "WireTypeSelectForm";
            this.Text = "WireTypeSelectForm";
            this.ResumeLayout(false);

        }

        void LiBasicTapped(object sender, EventArgs e)
        {
            // A new form is built on every tap, so its page layout is rebuilt each time.
            using (BasicWireForm frm = new BasicWireForm())
            {
                frm.ShowDialog();
            }
        }

        void liTaskTapped(object sender, EventArgs e)
        {
            using (TypicalWireForm frm = new TypicalWireForm())
            {
                frm.ShowDialog();
            }   
        }
    }
}
