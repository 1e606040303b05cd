/*
 * Combines a text box with a numeric keypad on one 480 by 620 panel, with the keypad placed below
 * the box. Each pad key press is passed to the validation event along with the box's current text
 * and selection state. The value is typed into the box only when that handler returns true, so
 * with no handler subscribed, key presses do nothing. The pad's enter key is forwarded to
 * SDCNumericEditBoxOnPadEnter when it is set.
 */
using System;
using VALBERA.Windows.Forms;
using System.Windows.Forms;
using SDCModule;

namespace VALBERA.SDCControls.Forms
{
	public delegate bool SDCNumericEditBoxIsInputValidEventHandler(string inputValue, Keys key, string editBoxText, bool isEditBoxTextSelected);

	/// <summary>
	/// SDCNumericEditCtrl
    /// 编辑框和数字键盘
	/// </summary>
	public class SDCNumericEditBox : VALBERA.Windows.Forms.ucPanel
	{
        private VALBERA.Windows.Forms.ucNumericKeyPad numericKeyPad;
        private ucTextBox textBox;
        public VALBERA.Windows.Forms.ucNumericKeyPad ucNumericKeyPadNew1
        {
            get { return numericKeyPad; }
            set { numericKeyPad = value; }
        }

        public ucTextBox editBox
        {
            get { return this.textBox; }
            set { this.textBox = value; }
        }

		/// <summary>
		/// 数字输入或者退格事件
		/// </summary>
		public event SDCNumericEditBoxIsInputValidEventHandler SDCNumericEditBoxIsInputValidEvent = null;

        /// <summary>
        /// This is a public delegate field rather than an event, so any caller can replace or
        /// invoke it directly.
        /// </summary>
        public EventHandler SDCNumericEditBoxOnPadEnter = null;

        #region 页面初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public SDCNumericEditBox()
            : base()
        {
            InitializeComponent();
        }
		#endregion

		#region 数字键盘事件处理

		/// <summary>
		/// 触控按钮事件
		/// 检测输入数据
		/// </summary>
		protected virtual void NumericPad_Click(string value, Keys key)
		{
            if (SDCNumericEditBoxIsInputValidEvent != null)
			{
                if (SDCNumericEditBoxIsInputValidEvent(value, key, editBox.Text, editBox.TextSelected))
				{
                    editBox.InputChar(value);
				}
			}
		}
		#endregion

		#region//授权的释放函数
		protected override void Dispose(bool disposing)
		{
            // Clearing the subscriber list drops the references to its handlers before the base
            // panel is disposed.
            SDCNumericEditBoxIsInputValidEvent = null;
			base.Dispose(disposing);
		}

        #endregion
        private void InitializeComponent()
        {
            this.ucNumericKeyPadNew1 = new VALBERA.Windows.Forms.ucNumericKeyPad();
            this.editBox = new ucTextBox();
            SuspendLayout();

            // 
            // ucNumericKeyPadNew1
            // 
            ucNumericKeyPadNew1.IsScientificNum = true;
            this.ucNumericKeyPadNew1.Location = new System.Drawing.Point(0, 270);
            this.ucNumericKeyPadNew1.Name = "ucNumericKeyPadNew1";
            this.ucNumericKeyPadNew1.Size = new System.Drawing.Size(480, 350);
            this.ucNumericKeyPadNew1.TabIndex = 1;
            this.ucNumericKeyPadNew1.OnPadKeyPressed +=
                new OnKeyboardClickEventHander(this.NumericPad_Click);
            this.ucNumericKeyPadNew1.OnPadEnter +=
                new OnPadEnterEventHandler(this.NumericPad_Enter);
            //
            // editBox
            //
            this.editBox.InputIndex = -1;
            this.editBox.Location = new System.Drawing.Point(20, 0);
            this.editBox.MaxLength = 20;
            this.editBox.Size = new System.Drawing.Size(442, 160);
            this.editBox.TabIndex = 0;
            this.editBox.TabStop = true;
            this.editBox.Font = new System.Drawing.Font("Arial", 60);

            this.editBox.BoxStyle = VALBERA.Windows.Forms.BoxStyle.ThinFlat;
            this.Size = new System.Drawing.Size(480, 620);
            this.AutoScroll = false;
            this.Controls.Add(this.ucNumericKeyPadNew1);
            this.Controls.Add(this.editBox);
            ResumeLayout(false);
        }

        protected virtual void NumericPad_Enter(object sender, EventArgs e)
        {
            if (SDCNumericEditBoxOnPadEnter != null)
            {
                SDCNumericEditBoxOnPadEnter(sender, e);
            }
       }
       
    }
}
