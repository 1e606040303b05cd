using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// 单选列表窗口: a modal form listing options as radio buttons, one of them checked at
    /// start. With closeOnSelect a tap on an option closes the form as OK; otherwise the option
    /// is confirmed with OK. SelectedIndex is the option checked.
    /// </summary>
    public class RadioListForm : ucForm
    {
        /// <summary>
        /// An option: its text and the value the caller binds to it.
        /// </summary>
        public class RadioListItem
        {
            public RadioListItem(string optionText, int value)
            {
                OptionText = optionText;
                Value = value;
            }

            public string OptionText { get; private set; }
            public int Value { get; private set; }
        }

        private const int RowHeight = 70;

        private ucTitleBar titleBar;
        private Panel pnlOptions;
        private readonly bool closeOnSelect;
        private int selectedIndex = -1;

        public RadioListForm(string title, string[] options)
            : this(title, options, -1)
        {
        }

        public RadioListForm(string title, string[] options, int selectedIndex)
            : this(title, ToItems(options), selectedIndex, true)
        {
        }

        public RadioListForm(string title, RadioListItem[] items, int selectedIndex, bool closeOnSelect)
        {
            this.closeOnSelect = closeOnSelect;
            InitializeComponent();
            titleBar.Title = title;
            titleBar.Style = closeOnSelect ? TitleBarStyle.Back : TitleBarStyle.BackOK;
            for (int i = 0; i < items.Length; i++)
            {
                ucRadioButton option = new ucRadioButton();
                option.Text = items[i].OptionText;
                option.Tag = i;
                option.Alignment = Alignment.MiddleLeft;
                option.Bounds = new Rectangle(0, i * RowHeight, pnlOptions.Width, RowHeight);
                option.Checked = i == selectedIndex;
                option.Tapped += option_Tapped;
                pnlOptions.Controls.Add(option);
            }
            this.selectedIndex = selectedIndex;
        }

        private static RadioListItem[] ToItems(string[] options)
        {
            RadioListItem[] items = new RadioListItem[options.Length];
            for (int i = 0; i < options.Length; i++)
                items[i] = new RadioListItem(options[i], i);
            return items;
        }

        /// <summary>
        /// The position of the option checked, or -1.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
        }

        private void option_Tapped(object sender, EventArgs e)
        {
            ucRadioButton option = (ucRadioButton)sender;
            option.Checked = true;
            selectedIndex = (int)option.Tag;
            if (closeOnSelect)
                DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.pnlOptions = new Panel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            // 
            // pnlOptions
            // 
            this.pnlOptions.AutoScroll = true;
            this.pnlOptions.Bounds = new Rectangle(0, 120, 480, 680);
            this.pnlOptions.Name = "pnlOptions";
            // 
            // RadioListForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pnlOptions);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "RadioListForm";
            this.ResumeLayout(false);
        }
    }
}
