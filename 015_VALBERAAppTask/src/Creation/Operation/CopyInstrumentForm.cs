/*
 * Shows an instrument's name and serial number as two tappable list rows, lets the user retype
 * either one through a keypad dialog, and exposes the final texts through Name and SN. The
 * constructor fills the rows from its arguments and wires both rows to one tap handler. Edits live
 * only in the rows until OnClosed copies them back, so callers should read Name and SN after the
 * form has closed.
 */
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace VALBERA.App.Task.Creation.Operation
{
    public partial class CopyInstrumentForm : ucForm
    {
        #region PROPERTIES

        public string Name { get; private set; }
        public string SN { get; private set; }
        #endregion

        #region CONSTRUCTORS

        public CopyInstrumentForm(string name, string sn)
        {
            this.InitializeComponent();
            // Layout stays suspended while titles and texts are set, and is resumed without
            // forcing an immediate layout pass.
            this.SuspendLayout();

            this.Name = name;
            this.SN = sn;
            this.titleBar.Title = StringsManager.GetString("Copy");
            this.titleBar.Style = TitleBarStyle.CloseCancel;

            this.lbSN.HeadText = StringsManager.GetString("SN");
            this.lbName.HeadText = StringsManager.GetString("Name");

            this.lbName.TailText = this.Name;
            this.lbSN.TailText = this.SN;

            // Both rows share this handler, which works on whichever row raised the tap.
            this.lbName.Tapped += keypadEdit_Tapped;
            this.lbSN.Tapped += keypadEdit_Tapped;
            
            this.ResumeLayout(false);
        }

        private void keypadEdit_Tapped(object sender, EventArgs e)
        {
            ucListItem li = sender as ucListItem;
            if(li != null)
            {
                KeypadBox keypadBox = new KeypadBox();
                keypadBox.PadText = li.TailText;
                // Input is capped at 20 characters; the row keeps its old text unless the keypad
                // returns OK.
                keypadBox.MaxLength = 20;
                keypadBox.Title = li.HeadText;
                if (keypadBox.ShowDialog() == DialogResult.OK)
                {
                    li.TailText = keypadBox.PadText;
                }
                keypadBox.Dispose();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // This runs on every close, so Name and SN take whatever the rows show at that moment.
            this.SN = this.lbSN.TailText;
            this.Name = this.lbName.TailText;
            base.OnClosed(e);
        }
        #endregion
    }
}
