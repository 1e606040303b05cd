using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// 智能键盘: a modal form to type a text (PadText) on a full keyboard of four pages (lower
    /// case, upper case, digits, symbols). OK takes the text; an empty text only when
    /// IsEmptyable.
    /// </summary>
    public class KeypadBox : ucForm
    {
        private const string Shift = "Shift";
        private const string Back = "Back";
        private const string Enter = "Enter";
        private const string Numbers = "123";
        private const string Symbols = "#+=";
        private const string Letters = "ABC";
        private const string Space = " ";

        /// <summary>
        /// The keys of each page, row by row.
        /// </summary>
        private static readonly string[][][] Pages = new string[][][]
        {
            new string[][]
            {
                new[] { "q", "w", "e", "r", "t", "y", "u", "i", "o", "p" },
                new[] { "a", "s", "d", "f", "g", "h", "j", "k", "l" },
                new[] { Shift, "z", "x", "c", "v", "b", "n", "m", Back },
                new[] { Numbers, Space, ".", Enter }
            },
            new string[][]
            {
                new[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" },
                new[] { "A", "S", "D", "F", "G", "H", "J", "K", "L" },
                new[] { Shift, "Z", "X", "C", "V", "B", "N", "M", Back },
                new[] { Numbers, Space, ".", Enter }
            },
            new string[][]
            {
                new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
                new[] { "-", "/", ":", ";", "(", ")", "$", "&", "@" },
                new[] { Symbols, ".", ",", "?", "!", "'", "\"", "_", Back },
                new[] { Letters, Space, "#", Enter }
            },
            new string[][]
            {
                new[] { "[", "]", "{", "}", "#", "%", "^", "*", "+", "=" },
                new[] { "_", "\\", "|", "~", "<", ">", "€", "£", "¥" },
                new[] { Numbers, ".", ",", "?", "!", "'", "\"", "`", Back },
                new[] { Letters, Space, "·", Enter }
            }
        };

        private ucTitleBar titleBar;
        private ucTextBox textBox;
        private Panel keyboard;
        private int page = 0;

        public KeypadBox()
        {
            InitializeComponent();
            ShowPage(0);
        }

        #region Properties

        public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }

        /// <summary>
        /// The text shown when the form opens, and the one typed once it closes with OK.
        /// </summary>
        public string PadText
        {
            get { return textBox.Text; }
            set
            {
                textBox.Text = value ?? string.Empty;
                textBox.InputIndex = textBox.Text.Length - 1;
            }
        }

        public int MaxLength
        {
            get { return textBox.MaxLength; }
            set { textBox.MaxLength = value; }
        }

        /// <summary>
        /// Lets OK take an empty text.
        /// </summary>
        public bool IsEmptyable { get; set; }

        #endregion

        /// <summary>
        /// Lays out the keys of a page: ten to a row, wider keys for the rest of the last rows.
        /// </summary>
        private void ShowPage(int index)
        {
            page = index;
            keyboard.SuspendLayout();
            foreach (Control c in keyboard.Controls)
                c.Dispose();
            keyboard.Controls.Clear();
            string[][] rows = Pages[index];
            int keyWidth = keyboard.Width / 10, keyHeight = keyboard.Height / rows.Length;
            for (int r = 0; r < rows.Length; r++)
            {
                string[] keys = rows[r];
                int wide = r == rows.Length - 1 ? 2 : 1;
                int width = r < rows.Length - 1 ? keyWidth : keyWidth * 2;
                int spaceWidth = keyboard.Width - (keys.Length - 1) * width;
                int x = r == 1 ? keyWidth / 2 : 0;
                for (int k = 0; k < keys.Length; k++)
                {
                    string key = keys[k];
                    int w = key == Space ? spaceWidth : (key == Shift || key == Back) && wide == 1 ? keyWidth * 3 / 2 : width;
                    if (r == 2 && (key == Symbols || key == Numbers))
                        w = keyWidth * 3 / 2;
                    ucLabel label = new ucLabel();
                    label.Text = key == Space ? string.Empty : key;
                    label.Tag = key;
                    label.Border = true;
                    label.BackColor = ThemesManager.Theme.ButtonBackClr;
                    label.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
                    label.Bounds = new Rectangle(x, r * keyHeight, w - 2, keyHeight - 2);
                    label.Tapped += key_Tapped;
                    keyboard.Controls.Add(label);
                    x += w;
                }
            }
            keyboard.ResumeLayout(false);
        }

        private void key_Tapped(object sender, EventArgs e)
        {
            string key = (string)((Control)sender).Tag;
            switch (key)
            {
                case Shift:
                    ShowPage(page == 0 ? 1 : 0);
                    break;
                case Numbers:
                    ShowPage(2);
                    break;
                case Symbols:
                    ShowPage(3);
                    break;
                case Letters:
                    ShowPage(0);
                    break;
                case Back:
                    textBox.InputChar(((char)8).ToString());
                    break;
                case Enter:
                    DialogResult = DialogResult.OK;
                    break;
                default:
                    textBox.InputChar(key);
                    break;
            }
        }

        /// <summary>
        /// OK with an empty text closes only when IsEmptyable.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !IsEmptyable && string.IsNullOrEmpty(PadText))
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
                Utils.PromptSound();
            }
            base.OnClosing(e);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.textBox = new ucTextBox();
            this.keyboard = new Panel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.CancelOK;
            // 
            // textBox
            // 
            this.textBox.BoxStyle = BoxStyle.KeypadBox;
            this.textBox.Font = new Font("Lucida Sans Unicode", 24, FontStyle.Regular);
            this.textBox.Location = new Point(20, 160);
            this.textBox.MaxLength = 32;
            this.textBox.Name = "textBox";
            this.textBox.Size = new Size(440, 80);
            // 
            // keyboard
            // 
            this.keyboard.BackColor = ThemesManager.Theme.NumericKeyPadBackClr;
            this.keyboard.Location = new Point(0, 480);
            this.keyboard.Name = "keyboard";
            this.keyboard.Size = new Size(480, 320);
            // 
            // KeypadBox
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = ThemesManager.Theme.WorkspaceBackClr;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.keyboard);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "KeypadBox";
            this.ResumeLayout(false);
        }
    }
}
