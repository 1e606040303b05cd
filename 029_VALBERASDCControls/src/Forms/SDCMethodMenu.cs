/*
 * A method-menu dialog that shows up to four options from the SDC method menu data as radio items,
 * with the menu's draw items in the list above them. InitialForm must run after construction: it
 * fills the radio list first, because that count feeds the dialog data, then builds the dialog
 * data and finally runs the base form set-up. Clicking an item stores its index, and OK passes
 * that index back to the menu data as the clicked button.
 */
using System;

using SDCDrawClass = SDCModule.SDCDrawClass;
using System.Collections.Generic;
using VALBERA.UI.Components.PopupForms;
using SDCModule;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    public class SDCMethodMenu : SDCDrawItemListForm
    {
        protected SDCModule.SDCDrawClass.SDCMethodMenuData CurrentMenuData;
        protected SDCComboBox menuBox = null;
        /// <summary>
        /// Index of the chosen option; it stays -1 until an item is clicked.
        /// </summary>
        protected int currentSelection = -1;
        
        public SDCMethodMenu(SDCModule.SDCDrawClass.SDCMethodMenuData menuData,IntPtr showData, IntPtr userInputData)
            :base(menuData, false)
        {
            CurrentMenuData = menuData;
            if (CurrentMenuData != null)
            {
                // The exchange data and symbol ID must be set before InitialForm, which fills the
                // dialog data using that symbol ID.
                CurrentMenuData.SetExchangeData(showData, userInputData);
                CurrentMenuData.SetSymbolID();
                // With null menu data the controls are never created; InitialForm then fails in
                // GenerateMenu before it touches menuBox.
                InitializeComponent();
            }
        }

        private void InitializeComponent()
        {
            menuBox = new SDCComboBox();
            
            this.SuspendLayout();
            titleBar.LeftButton.Tapped += new EventHandler(this.ButtonOK_Tapped);
            menuBox.TopMargin = 10;
            menuBox.BottomMargin = 75;
            menuBox.Location = new Point(0, 330);
            menuBox.Size = new Size(480, 210);
            this.subItemListBox.TopMargin = 10;
            this.subItemListBox.BottomMargin = 75;
            this.subItemListBox.Size = new System.Drawing.Size(480, 210);
            this.subItemListBox.Location = new Point(0, 120);
            Title = "Method Menu";
            AutoScaleMode = AutoScaleMode.Inherit;
            ClientSize = new Size(480, 800);
            this.Controls.Add(menuBox);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SDCMethodMenu";
            this.ResumeLayout(false);
        }

        #region Overrides
        public override bool InitialForm()
        {
            if (GenerateMenu())
            {
                if(GenerateDialogData())
                {
                    bool result = base.InitialForm();
                    // The click handler is hooked up only after the base set-up has run.
                    this.menuBox.OnItemClicked = RadioItem_Click;
                    return result;
                }
            }
            return false; 
        }
        protected bool GenerateDialogData()
        {
            bool result = false;
            SDCModule.SDCDrawClass.SDCDrawDialog dlgData = CurrentMenuData;
            if(dlgData != null)
            {
                // Clears any draw items left from an earlier fill for this symbol, so calling
                // InitialForm again does not add them twice.
                if (dlgData.DrawList.Count > 0)
                {
                    dlgData.Destroy(dlgData.SymbolID);
                }
                SDCModule.menuHist hist = new SDCModule.menuHist
                {
                    dlgInPath = true,
                    grpDepthHit = false,
                    inPopMenu = false,
                    inReview = false,
                    parentStyle = SDCModule.menuItemDrawingStyles.SHOWME,
                    inMethDlg = dlgData.ExternButtonCount > 0 ? true : false,
                    expTblDlg = dlgData.IsSingleMenuItem ? true : false
                };
                LogHelper.WriteDebug(this.GetType(), "FillSelfForTable() Excute...");
                dlgData.FillSelfForTable(dlgData.SymbolID, hist);
                LogHelper.WriteDebug(this.GetType(), "FillSelfForTable() Excute OK");
                result = true;
            }
            return result;
        }
        protected bool GenerateMenu()
        {
            bool result = false;
            if (CurrentMenuData != null)
            {
                List<string> comboList;
                SDCListItemData item = null;
                int index = 0;
                // Fails and adds nothing when the combo list cannot be read or is empty.
                if (CurrentMenuData.GetComboList(out comboList) == SDCModule.RETURNCODE.SUCCESS
                    && comboList.Count > 0)
                {
                    result = true;
                    index = 0;
                    foreach (var itemText in comboList)
                    {
                        // Only the first four entries become radio items. With six entries, items
                        // are tagged 0 to 3 and the loop breaks at the fifth.
                        if (index < 4)
                        {
                            item = new SDCListItemData();
                            if (item != null)
                            {
                                // Tags match the option index: 0 for the first option, 1 for the
                                // second, up to 3 for the fourth.
                                item.Tag = index;
                                item.HeadText = comboList[index];
                                item.ItemStyle = ListItemStyle.RadioButtonOn;
                                menuBox.AddItem(item);
                            }
                            item = null;
                            ++index;
                        }
                        else
                            break;
                    }
                    // Records how many options were shown, at most 4, for GenerateDialogData to
                    // use.
                    CurrentMenuData.ExternButtonCount = index;

                }
            }
            
            return result;
        }
        protected void ButtonOK_Tapped(object sender, EventArgs e)
        {
            // Reports -1 when the user pressed OK without choosing an option.
            CurrentMenuData.SetClickedButton(currentSelection);
        }

        protected void RadioItem_Click(SDCListItemData obj)
        {
            // The tag holds the option index that GenerateMenu stored.
            if(obj != null)
                currentSelection = (int)obj.Tag;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            CurrentMenuData = null;
            base.Dispose(disposing);
        }
    }
}
