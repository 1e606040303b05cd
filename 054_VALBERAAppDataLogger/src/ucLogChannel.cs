/*
 * Displays one channel's live value, unit and icon, and can arrange them in three layouts chosen
 * by Mode. Assigning Channel moves the process-value subscription from the old channel to the new
 * one. After that, value changes are copied into lblValue on the UI thread, but only in modes 0
 * and 1. Mode 2 shows instead the min/max text pushed in through _channelMinMaxValueChanged. Press
 * colours are applied to the whole row on mouse down and restored on mouse up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.BaseChannels;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using SelreFen.OS;
using VALBERA.Module.Base;
using VALBERA.Module.Temperature;
using VALBERA.Module.ElectricM;

namespace VALBERA.App.DataLogger
{
    /// <summary>
    /// 通道控件 0：大图标 1：小图标 2：值-单位极值
    /// </summary>
    public partial class ucLogChannel : ucUserControl
    {
        public ucLogChannel()
        {
            InitializeComponent();
            this.btnClose.Enabled=true;
            this.btnClose.ActivedBackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.btnClose.Image=ImagesManager.Control.Delete;
            this.btnClose.ActiveImage=ImagesManager.Control.DeleteActive;
            // _mode already defaults to 0, so this assignment does not trigger Relayout through
            // the setter; the explicit Relayout call at the end of the constructor does the layout
            // instead.
            this.Mode=0;
            this.lblValue.Font=new Font("Arial", 40F, FontStyle.Bold);
            Border=false;
            this.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.lblValue.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.lblUnit.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.lblImage.Tapped+=new EventHandler(Controls_Tapped);
            this.lblUnit.Tapped += new EventHandler(Controls_Tapped);
            this.lblValue.Tapped += new EventHandler(Controls_Tapped);
            this.lblValue.AutoAdjustmentFont=true;
            this.Relayout();
        }

        void Controls_Tapped(object sender, EventArgs e)
        {
            // Taps on the child labels are raised as taps of the control itself, so a tap anywhere
            // on the row counts as one tap.
            this.OnTap(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.lblValue.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.lblUnit.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.btnClose.BackColor=ThemesManager.Theme.LabelBoxBackColor;
            this.Refresh();
            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Refresh repaints at once, so the pressed colour shows before the base handler runs.
            this.BackColor=ThemesManager.Theme.LabelBoxActivedBackColor;
            this.lblValue.BackColor=ThemesManager.Theme.LabelBoxActivedBackColor;
            this.lblUnit.BackColor=ThemesManager.Theme.LabelBoxActivedBackColor;
            this.btnClose.BackColor=ThemesManager.Theme.LabelBoxActivedBackColor;
            this.Refresh();
            base.OnMouseDown(e);
        }

        private BaseChannel _channel = null;
        private Color _valueTextClr=Color.Empty;
        public BaseChannel Channel
        {
            get { return _channel; }
            set
            {
                // Detaching from the old channel first means a channel that is replaced stops
                // updating this control.
                if(_channel!=null)
                {
                    this._channel.OnProcessValueChanged-=new OnProcessValueChangedEventHandler(Channel_OnProcessValueChanged);
                }
                _channel=value;
                if(_channel!=null)
                {
                    this.lblImage.Image=_channel.ActiveImage;

                    this.lblUnit.Text=_channel.UnitName;
                    this.lblValue.Text=_channel.PVText;

                    // Removing the handler before adding it keeps a single subscription when the
                    // same channel is assigned twice.
                    this._channel.OnProcessValueChanged-=new OnProcessValueChangedEventHandler(Channel_OnProcessValueChanged);
                    this._channel.OnProcessValueChanged+=new OnProcessValueChangedEventHandler(Channel_OnProcessValueChanged);
                }
                else
                {
                    // With no channel, the labels show dash placeholders instead of keeping the
                    // last channel's values.
                    this.lblImage.Image=null;
                    this.lblUnit.Text="---";
                    this.lblValue.Text="------";
                }
            }
        }

        public Color ValueTextClr
        {
            get { return this._valueTextClr; }
            set
            {
                this._valueTextClr=value;
                this.lblValue.ForeColor=value;
            }
        }

        private int _mode ;

        private Image _Img;
        private string _UnitText;
        private string _ValueText;
        public Image Img
        {
            get { return this.lblImage.Image; }
            set
            {
                this._Img=value;
                this.lblImage.Image=value;
            }
        }
        public string UnitText
        {
            get { return this._UnitText; }
            set
            {
                this._UnitText=value;
                this.lblUnit.Text=value;
            }
        }
        public string ValueText
        {
            get { return this._ValueText; }
            set
            {
                this._ValueText=value;
                this.lblValue.Text=value;
            }
        }

        /// <summary>
        /// May be called off the UI thread, so the label update goes through UIHelper.UIThread. The
        /// second delegate it receives detaches this handler from _channel.
        /// </summary>
        public void Channel_OnProcessValueChanged(IChannel sender)
        {
   
            SelreFen.OS.UIHelper.UIThread(this, () =>
            {
                if(this.Mode==1||this.Mode==0)
                {
                    // An offline channel shows "------" in place of its PVText.
                    if(this.Channel.IsOnline)
                    {
                        this.lblValue.Text=((BaseChannel)sender).PVText;                   
                    }
                    else this.lblValue.Text= "------";
                }             
            }
            ,()=>{
                this._channel.OnProcessValueChanged-=new OnProcessValueChangedEventHandler(this.Channel_OnProcessValueChanged);
            }
                );
        }

        public void _channelMinMaxValueChanged(string min,string max)
        {
            SelreFen.OS.UIHelper.UIThread(this, () =>
            {
                if(this.Mode==2)
                {
                    // Example: min "1.2" and max "3.4" are shown as "(1.2,3.4)".
                    this.lblValue.Text=string.Format("({0},{1})", min.ToString(), max.ToString());
                }                
            }
                , () =>
                {
                }
                );
        }

        /// <summary>
        /// 按照显示内容的变化调整控件布局
        /// </summary>
        private void Relayout()
        {
            this.SuspendLayout();
            // Mode 0 is the full 470x80 row with the close button showing. With lblImage 48 high,
            // its Top becomes (80-48)/2=16 and lblRect2 starts at 64, just below the icon.
            if(this._mode==0)
            {
                this.Size=new Size(470, 80);
                this.btnClose.Visible=true;
                this.lblRect1.Size=this.lblRect2.Size=new Size(55, 16);
                this.lblImage.Top=( this.Height-this.lblImage.Height)/2;                
                this.lblRect2.Top=this.lblImage.Bottom;
                this.lblImage.TextImageRelationStyle=TextImageRelationStyle.TextRight;                

                this.lblValue.Size=new Size(220, 80);
                this.lblValue.Location=new Point(50, 0);
                this.lblUnit.Size=new Size(150, 80);
                this.lblUnit.Location=new Point(270, 0);
                this.lblUnit.Font=new Font("Arial", 20F, FontStyle.Bold);
                this.lblUnit.AutoAdjustmentFont=true;
                this.btnClose.Visible=true;
                lblValue.Font=new Font("Arial", 36F, FontStyle.Bold);
                lblUnit.Alignment=Alignment.MiddleLeft;
            }
            else if(this._mode==1)
            {
                this.Size=new Size(470, 70);
                this.btnClose.Visible=false;
                // In mode 1, the spacer height is half of what is left after the image's own
                // height, so one spacer above and one below fill the 70-high row.
                this.lblRect1.Size=this.lblRect2.Size=new Size(55, (this.Height-lblImage.Image.Height)/2);

                this.lblImage.Top=(this.Height-this.lblImage.Height)/2;
                this.lblRect2.Top=this.lblImage.Bottom;

                this.lblValue.Size=new Size(220, 70);
                this.lblValue.Location=new Point(50, 0);
                this.lblUnit.Size=new Size(210, 70);
                this.lblUnit.Location=new Point(270, 0);
                lblUnit.Alignment=Alignment.MiddleLeft;
                lblValue.Font=new Font("Arial", 36F, FontStyle.Bold);
            }
            else
            {
                // Mode 2 is a 232x60 tile: the unit sits right-aligned on the top 30 pixels, and
                // the value, in a smaller font, sits on the bottom 30 pixels.
                this.Size=new Size(232, 60);
                this.lblValue.Visible=this.lblUnit.Visible=this.lblImage.Visible=true;
                this.btnClose.Visible=false;
                this.lblRect1.Size=this.lblRect2.Size=new Size(55, (this.Height-this.lblImage.Image.Height)/2);

                this.lblImage.Top=(this.Height-this.lblImage.Height)/2;
                this.lblRect2.Top=this.lblImage.Bottom;
                this.lblValue.Size=new Size(180, 30);
                this.lblValue.Location=new Point(50, 30);
                this.lblValue.Font=new Font("Arial", 16F, FontStyle.Regular);
                this.lblUnit.Alignment=Alignment.MiddleRight;
                this.lblUnit.Size=new Size(180, 30);
                this.lblUnit.Location=new Point(50, 0);
            }
            this.ResumeLayout();
        }        
    }
}
