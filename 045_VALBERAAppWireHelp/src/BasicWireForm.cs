/*
 * Builds the basic wiring help screen: a title bar and fourteen list items, each tagged with an
 * integer that the tap handler passes to WireHelper.Helper.show under "CHANNEL".
 * InitializeComponent must run first, because Relayout reads the items back from the form's
 * Controls by index and moves them onto flip-tab pages of at most eight rows. The two HART items
 * are shown only when VALBERAHost.HARTEnable is set.
 */
using System;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Core.Settings;

namespace VALBERA.App.WireHelp
{     
    public class BasicWireForm : ucForm
    {
        private ucListItem liEMV;
        private ucListItem liEMMASink;
        private ucListItem liEMMASRC;
        private ucListItem liEMV24V;
        private ucListItem liESV;
        private ucListItem liESMASink;
        private ucListItem liESMASRC;
        private ucListItem liRTDM;
        private ucListItem liRTDS;
        private ucListItem liTC;
        private ucListItem liTCS;
        private ucListItem liACM;
        private ucListItem liIRIP;
        private ucListItem liEREP;
        private ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;

        public BasicWireForm()
        {
            InitializeComponent();

            this.titleBar.Title = StringsManager.GetString("BasicWireHelp");
            Relayout(); 
           

            // Visibility is set after Relayout, so a hidden HART item keeps its row and leaves a
            // blank slot at the bottom of its page.
            liIRIP.Visible = VALBERAHost.HARTEnable;
            liEREP.Visible = VALBERAHost.HARTEnable;
        }

        private void Relayout()
        {
           var flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            flipTabControl.Size = new System.Drawing.Size(480, 680);
            flipTabControl.Location = new System.Drawing.Point(0, 120);
            var page = new VALBERA.Windows.Forms.ucFlipTabPage();
            page.Size = new System.Drawing.Size(480, 680);
            page.Location = new System.Drawing.Point(0, 0);
            page.Parent = flipTabControl;
            // With the title bar and fourteen items, (15 - 1) % 8 = 6, so the page made above gets
            // the six highest-indexed items, filled upward from y = 70 * 5 = 350, and the loop
            // opens one more page for the other eight.
            var indexPerPage = (this.Controls.Count - 1) % 8;
            var listIndex = 14;
            while (listIndex>0)
            {
                //We have 8 items per tab
                if (indexPerPage == 0) {                   
                    page = new ucFlipTabPage();
                    page.Size = new System.Drawing.Size(480, 680);
                    page.Location = new System.Drawing.Point(0, 0);
                    page.Parent = flipTabControl;
                    indexPerPage = 8;
                }
                
                this.Controls[listIndex].Location = new System.Drawing.Point(0, 70 * (indexPerPage - 1));
                // Walking indices downward matters: setting Parent removes the control from
                // this.Controls, and taking the last one each time keeps lower indices valid.
                this.Controls[listIndex].Parent = page;
                indexPerPage--;
                listIndex--;
            }

            //Adjusted the firstindex and second
            var first = flipTabControl.Controls[0];
            var second = flipTabControl.Controls[1];
            // Pages were created holding the later items first, so re-adding them in reverse puts
            // the page with the first eight items ahead.
            flipTabControl.Controls.Clear();
            second.Parent = flipTabControl;
            first.Parent = flipTabControl;
            flipTabControl.Parent = this;
        }

        void OnListItemTapped(object sender, EventArgs e)
        {
            // Tag holds the int set in InitializeComponent.
            VALBERA.UI.WireHelper.Helper.show("CHANNEL", (int)((ucListItem)sender).Tag);
        }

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
            this.liEMV = new VALBERA.Windows.Forms.ucListItem();
            this.liEMMASink = new VALBERA.Windows.Forms.ucListItem();
            this.liEMMASRC = new VALBERA.Windows.Forms.ucListItem();
            this.liEMV24V = new VALBERA.Windows.Forms.ucListItem();
            this.liESV = new VALBERA.Windows.Forms.ucListItem();
            this.liESMASink = new VALBERA.Windows.Forms.ucListItem();
            this.liESMASRC = new VALBERA.Windows.Forms.ucListItem();
            this.liRTDM = new VALBERA.Windows.Forms.ucListItem();
            this.liRTDS = new VALBERA.Windows.Forms.ucListItem();
            this.liTC = new VALBERA.Windows.Forms.ucListItem();
            this.liTCS = new VALBERA.Windows.Forms.ucListItem();
            this.liACM = new VALBERA.Windows.Forms.ucListItem();
            this.liEREP = new VALBERA.Windows.Forms.ucListItem();
            this.liIRIP = new VALBERA.Windows.Forms.ucListItem();
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();

            //
            //titleBar
            //
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = TitleBarStyle.Main;

            // 
            // liEMV
            // 
            this.liEMV.Location = new System.Drawing.Point(0, 120);
            this.liEMV.Size = new System.Drawing.Size(480, 70);
            this.liEMV.Tag = 0;
            this.liEMV.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liEMV.HeadText = "V/Hz/Pulse/Switch " + StringsManager.GetString("Measure");
            //
            //liEMV24V
            //
            this.liEMV24V.Location = new System.Drawing.Point(0, 120);
            this.liEMV24V.Size = new System.Drawing.Size(480, 70);
            this.liEMV24V.Tag = 3;
            this.liEMV24V.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liEMV24V.HeadText = "V/24V&&Switch&24V";
            
            // 
            // liEMMASink
            // 
            this.liEMMASink.Location = new System.Drawing.Point(0, 190);
            this.liEMMASink.Size = new System.Drawing.Size(480, 70);
            this.liEMMASink.Tag = 1;
            this.liEMMASink.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liEMMASink.HeadText = "mA " + StringsManager.GetString("Measure");

            //
            //liEMMASRC
            //
            this.liEMMASRC.Location = new System.Drawing.Point(0, 190);
            this.liEMMASRC.Size = new System.Drawing.Size(480, 70);
            this.liEMMASRC.Tag = 2;
            this.liEMMASRC.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liEMMASRC.HeadText = "mA&24V " + StringsManager.GetString("Measure");
	   
            //
            // liESV
            //           
            this.liESV.Location = new System.Drawing.Point(0, 260);
            this.liESV.Size = new System.Drawing.Size(480, 70);
            this.liESV.Tag = 5;
            this.liESV.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liESV.HeadText = "V/Pulse/Hz " + StringsManager.GetString("Task_Output");

            // 
            // liESMASink
            // 
            this.liESMASink.Location = new System.Drawing.Point(0, 330);
            this.liESMASink.Size = new System.Drawing.Size(480, 70);
            this.liESMASink.Tag = 6;
            this.liESMASink.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liESMASink.HeadText = "mA Sink " + StringsManager.GetString("Task_Output");

            // 
            // liESMASRC
            // 
            this.liESMASRC.Location = new System.Drawing.Point(0, 330);
            this.liESMASRC.Size = new System.Drawing.Size(480, 70);
            this.liESMASRC.Tag = 7;
            this.liESMASRC.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liESMASRC.HeadText = "mA SRC " + StringsManager.GetString("Task_Output");

            // 
            // liRTDM
            // 
            this.liRTDM.Location = new System.Drawing.Point(0, 400);
            this.liRTDM.Size = new System.Drawing.Size(480, 70);
            this.liRTDM.Tag = 4;
            this.liRTDM.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liRTDM.HeadText = "RTD " + StringsManager.GetString("Measure");

            // 
            // liRTDS
            // 
            this.liRTDS.Location = new System.Drawing.Point(0, 400);
            this.liRTDS.Size = new System.Drawing.Size(480, 70);
            this.liRTDS.Tag = 8;
            this.liRTDS.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liRTDS.HeadText = "RTD " + StringsManager.GetString("Task_Output");

            // 
            // liTC
            // 
            this.liTC.Location = new System.Drawing.Point(0, 470);
            this.liTC.Size = new System.Drawing.Size(480, 70);
            this.liTC.Tag = 9;
            this.liTC.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liTC.HeadText = "TC " + StringsManager.GetString("Measure");

            // 
            // liTCS
            // 
            this.liTCS.Location = new System.Drawing.Point(0, 470);
            this.liTCS.Size = new System.Drawing.Size(480, 70);
            this.liTCS.Tag = 10;
            this.liTCS.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liTCS.HeadText = "TC " + StringsManager.GetString("Task_Output");

            // 
            // liACM
            // 
           
            this.liACM.Location = new System.Drawing.Point(0, 470);
            this.liACM.Size = new System.Drawing.Size(480, 70);
            this.liACM.Tag = 11;
            this.liACM.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liACM.LocalizableHeadTextKeyword = "ACM";

            //
            // liEREP
            //
            this.liEREP.Location = new System.Drawing.Point(0, 400);
            this.liEREP.Size = new System.Drawing.Size(480, 70);
            this.liEREP.Tag = 13;
            this.liEREP.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liEREP.HeadText = "Hart "+ StringsManager.GetString("HART_EPER");

            //
            // liIRIP
            //
            this.liIRIP.Location = new System.Drawing.Point(0, 400);
            this.liIRIP.Size = new System.Drawing.Size(480, 70);
            this.liIRIP.Tag = 12;
            this.liIRIP.Tapped += new System.EventHandler(this.OnListItemTapped);
            this.liIRIP.HeadText = "Hart " + StringsManager.GetString("HART_IPIR");

            // 
            // BasicWireForm
            // 
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);

            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liEMV);
            this.Controls.Add(this.liEMMASink);
            this.Controls.Add(this.liEMMASRC);
            this.Controls.Add(this.liEMV24V);
            this.Controls.Add(this.liESV);
            this.Controls.Add(this.liESMASink);
            this.Controls.Add(this.liESMASRC);
            this.Controls.Add(this.liRTDM); 
            this.Controls.Add(this.liRTDS);
            this.Controls.Add(this.liTC);
            this.Controls.Add(this.liTCS);
            this.Controls.Add(this.liACM);
            this.Controls.Add(this.liIRIP);
            this.Controls.Add(this.liEREP);


            this.Text = "BasicWireForm";
            this.AutoScroll = true;
        }

    
    }
}
