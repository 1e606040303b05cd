/*
 * Shows a bit mask as a list of check items, one for each SDCModule.EnumData in CheckItemList, and
 * can rebuild the mask from the checked states. GenerateCheckItemList creates the items in
 * CheckItemList order, and each item keeps its starting state in Tag. In editable mode a tap
 * toggles the item and highlights it while it differs from that starting state; in read-only mode
 * a tap opens a message with the item's status and help text. GetCheckItemsValue depends on the
 * check items being in the same order as CheckItemList.
 */
using System;
using System.Collections.Generic;
using VALBERA.SDCControls.Resources;
using VALBERA.Windows.Forms;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.SDCControls.BaseComponent;

namespace VALBERA.SDCControls.Forms
{
    public class SDCCheckBox : ucSDCBasePageGrid<SDCListItemData>
    {
        public SDCCheckBox()
        {
            this.OnItemClicked = new OnItemClickedHandler(this.PageList_OnItemClicked);
            this.OnDrawItem = new OnDrawItemHandler(this.PageList_OnDrawItem);
        }

        #region public property
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        public List<SDCModule.EnumData> CheckItemList
        {
            get { return this.checkItemList; }
            set { this.checkItemList = value; }
        }
        #endregion

        #region protected field
        /// <summary>
        /// The default BackColor of the first generated item; a toggled item returns to it once its
        /// state matches Tag again.
        /// </summary>
        protected Color originalBitColor;
        #endregion

        #region public methods
        /// <summary>
        /// With bitEnumValue 0x5 and EnumValues 0x1, 0x2 and 0x4, the items come out checked,
        /// unchecked and checked. Returns false when CheckItemList is null or empty. Items are
        /// appended, so a second call adds a second set.
        /// </summary>
        public virtual bool GenerateCheckItemList(uint bitEnumValue)
        {
            bool result = false;
            SDCListItemData item = null;
            if ((this.CheckItemList != null) && (this.CheckItemList.Count > 0))
            {
                foreach (SDCModule.EnumData data in this.CheckItemList)
                {
                    item = GenerateCheckItem(data, ((bitEnumValue & data.EnumValue) != 0));
                    if (item != null)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        protected virtual SDCListItemData GenerateCheckItem(SDCModule.EnumData bitData, bool bitValue)
        {
            SDCListItemData item = new SDCListItemData();
            if (item != null)
            {
                // Captured only once, while it is still empty.
                if (this.originalBitColor.IsEmpty)
                {
                    this.originalBitColor = item.BackColor;
                }
                item.ItemStyle = ListItemStyle.Check;
                item.HeadText = bitData.DescriptionString;
                item.Checked = bitValue;
                item.Help = bitData.HelpString;
                // Tag holds the initial state so Bit_Click can tell whether the user has changed
                // it.
                item.Tag = bitValue;
                this.AddItem(item);
            }
            return item;
        }

        /// <summary>
        /// Single-bit overload: the label, help text and current value come from the SDCDrawBit. It
        /// returns true because the new item is never null.
        /// </summary>
        public virtual bool GenerateCheckItem(SDCModule.SDCDrawClass.SDCDrawBit bitData)
        {
            bool result = false;
            SDCListItemData item = new SDCListItemData();
            if (item != null)
            {
                if (this.originalBitColor.IsEmpty)
                {
                    this.originalBitColor = item.BackColor;
                }
                item.ItemStyle = ListItemStyle.Check;
                item.HeadText = bitData.GetLabel();
                item.Checked = bitData.ReadValue();
                item.Help = bitData.GetHelp();
                item.Tag = bitData.ReadValue();

                this.AddItem(item);
                result = true;
            }
            return result;
        }

        protected void Bit_Click(object sender, EventArgs e)
        {
            SDCListItemData item = sender as SDCListItemData;
            if (item != null)
            {
                if (!this.IsReadOnly)
                {
                    // The highlight marks an unsaved change; toggling back to the Tag value
                    // restores originalBitColor.
                    item.Checked = !item.Checked;
                    if (item.Checked != Convert.ToBoolean(item.Tag))
                    {
                        item.BackColor = SDCControlResourceManager.HighlightColor;
                    }
                    else
                    {
                        item.BackColor = this.originalBitColor;
                    }
                    return;
                }
                // Read-only: shows the item's status and, when help text is present, its help.
                string message = item.HeadText + Environment.NewLine + Environment.NewLine + (item.Checked ? "STATUS:Set" : "STATUS:Clear");
                string help = item.Help;
                if (!string.IsNullOrEmpty(help))
                {
                    message = message + Environment.NewLine + "Help:" + help;
                }
                string title = item.HeadText;
                using (SDCMessageForm dialog1 = new SDCMessageForm())
                {
                    dialog1.MessageBox.Text = message;
                    dialog1.Title = title;
                    dialog1.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The i-th check-style item is paired with checkItemList[i], and other item styles are
        /// skipped without advancing i. With flags 0x1, 0x2 and 0x4, if the first and third are
        /// checked the result is 0x5.
        /// </summary>
        public virtual uint GetCheckItemsValue()
        {
            uint bitsValue = 0;
            int i = 0;
            foreach (SDCListItemData item in this.SDCItemList)
            {
                if (item.ItemStyle == ListItemStyle.Check)
                {
                    bitsValue |= (item.Checked ? checkItemList[i].EnumValue : 0);
                    i++;
                }
            }
            return bitsValue;
        }

        /// <summary>
        /// Reads only the first check-style item, because the loop breaks there; returns false when
        /// there is none.
        /// </summary>
        public virtual bool GetCheckItemValue()
        {
            bool isChecked = false;
            foreach (SDCListItemData item in this.SDCItemList)
            {
                if (item.ItemStyle == ListItemStyle.Check)
                {
                    isChecked |= item.Checked;
                    break;
                }
            }
            return isChecked;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Disabled items ignore taps; an enabled item is passed to Bit_Click as the sender.
        /// </summary>
        protected void PageList_OnItemClicked(SDCListItemData obj)
        {
            if (!obj.Enabled)
                return;
            Bit_Click(obj, null);
        }

        private void PageList_OnDrawItem(Graphics g, SDCListItemData obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Passes !IsReadOnly, plus a flag that is true when at least one more item height fits
            // below this item's rectangle.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle, !this.IsReadOnly, obj.Checked, obj.IsDynamic, itemRect.Bottom <= this.Height - itemRect.Height);
        }
        #endregion

        #region private field
        private bool isReadOnly = false;
        private List<SDCModule.EnumData> checkItemList;
        #endregion
    }
}
