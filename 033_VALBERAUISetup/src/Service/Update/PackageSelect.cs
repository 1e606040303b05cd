/*
 * Lets the user pick one update package from a list of files, shown as a column of radio buttons
 * on a scrolling panel. Each button's tag holds the file's full path, the first button starts
 * checked, and SelectedItem returns the path of the button most recently checked.
 */
using System;
using System.Windows.Forms;
using System.IO;


namespace VALBERA.UI.Setup.Service.Update
{
    public class PackageSelect : VALBERA.Windows.Forms.ucForm
    {
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucPanel ucPanel1;
        private string selectedItem;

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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.ucPanel1 = new VALBERA.Windows.Forms.ucPanel();
            this.SuspendLayout();
            //
            // titleBar
            //
            this.titleBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.titleBar.LocalizableTitleKeyword = "VALBERA_Update_Package";
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CloseOKTextBoxStyle;
            this.titleBar.TabIndex = 3;
            this.titleBar.Title = "VALBERA_Update_Package";
            // 
            // ucPanel1
            // 
            this.ucPanel1.AutoScroll = true;
            this.ucPanel1.Location = new System.Drawing.Point(0, 70);
            this.ucPanel1.Name = "ucPanel1";
            this.ucPanel1.Size = new System.Drawing.Size(480, 730);
            //
            // PackageSelect
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucPanel1);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PackageSelect";
            this.Text = "PackageSelect";
            this.ResumeLayout(false);

        }
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PackageSelect(FileSystemInfo[] packages)
        {
            //
            //  Required to initial
            //
            InitializeComponent();

            
            this.StatusBarVisible = false;

            ucPanel1.AutoScroll = true;

            // Buttons sit 85 px apart starting at y 75, so the third lands at 245; the label drops
            // the file extension.
            for (int i = 0; i < packages.Length; i++)
            {
                VALBERA.Windows.Forms.ucRadioButton radioButton = new VALBERA.Windows.Forms.ucRadioButton();
                radioButton.Size = new System.Drawing.Size(400, 80);
                radioButton.Location = new System.Drawing.Point(40, 85 * i + 75);
                radioButton.Tag = packages[i].FullName;
                radioButton.Text = Path.GetFileNameWithoutExtension(packages[i].FullName);
                radioButton.Parent = ucPanel1;
                radioButton.CheckedChanged += new EventHandler(rbtn_CheckedChanged);
                if (i == 0)
                    radioButton.Checked = true;
            }
            // Preselects the first package directly; an empty array throws here.
            selectedItem = packages[0].FullName;
        }
        #endregion

        public string SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        private void rbtn_CheckedChanged(object sender, EventArgs e)
        {
            VALBERA.Windows.Forms.ucRadioButton selectedRBtn = (VALBERA.Windows.Forms.ucRadioButton)sender;
            // Unchecking the previous button raises the event too, so only the newly checked one
            // updates the selection.
            if(selectedRBtn.Checked)
                selectedItem = (string)selectedRBtn.Tag;
        }
    }
}
