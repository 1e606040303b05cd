/*
 * Page-grid control that shows a single-choice radio list of SDCListItemData rows. A list is built
 * either from EnumData entries, where an item is checked by matching its description text, or from
 * plain strings, where it is checked by matching its position. Clicking an enabled row unchecks
 * every row and checks that one. GetRadioItemsValue reads back the Tag of the first checked row.
 */
using System.Collections.Generic;
using System.Drawing;
using VALBERA.SDCControls.BaseComponent;
using VALBERA.Windows.Forms;
using SDCModule;
using VALBERA.UI.Components;
using System;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// Component for combo box
    /// </summary>
    public class SDCComboBox : ucSDCBasePageGrid<SDCListItemData>
    {
        /// <summary>
        /// Construct
        /// </summary>
        public SDCComboBox()
        {
            // The base grid calls these delegates for clicks and painting, so both handlers are
            // wired before any items are added.
            this.OnItemClicked = PageList_OnItemClicked;
            this.OnDrawItem = PageList_OnDrawItem;
        }

        /// <summary>
        /// Generate radio button list for set value assertion.
        /// </summary>
        public virtual bool GenerateRadioList(List<EnumData> radioItemList, string selectedEnum)
        {
            // The result is true once at least one item has been added, and false for a null or
            // empty list.
            bool returnValue = false;

            SDCListItemData item = null;
            int itemIndex = 0;

            if (radioItemList != null)
            {
                foreach (var radioData in radioItemList)
                {
                   item = GenerateRadioItem(radioData, selectedEnum);

                    if (item != null)
                    {
                        itemIndex++;

                        this.AddItem(item);
                        item = null;

                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Each string gets its zero-based position as a uint Tag. For example, ["Off","On"] with
        /// selectedEnum 1 adds "Off" with Tag 0 and "On" with Tag 1, checked. A negative
        /// selectedEnum matches no row.
        /// </summary>
        public virtual bool GenerateRadioList(List<string> radioItemList, int selectedEnum)
        {
            bool returnValue = false;

            SDCListItemData item = null;
            uint itemIndex = 0;

            if (radioItemList != null)
            {
                foreach (var radioString in radioItemList)
                {
                    // selectedEnum (int) and itemIndex (uint) are both widened to long for the
                    // comparison, so no cast wraps.
                    item = GenerateRadioItem(radioString, itemIndex, (selectedEnum == itemIndex));

                    if (item != null)
                    {
                        itemIndex++;

                        this.AddItem(item);
                        item = null;

                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Create radio button
        /// </summary>
        protected virtual SDCListItemData GenerateRadioItem(EnumData radioData, string selectedEnum)
        {
            SDCListItemData radioItem = new SDCListItemData();
            
            if (radioItem != null)
            {
                radioItem.ItemStyle = ListItemStyle.RADIO;
                radioItem.Tag = radioData.EnumValue;
                radioItem.HeadText = radioData.DescriptionString;

                //set selected status
                if (radioData.DescriptionString == selectedEnum)
                {
                    radioItem.Checked = true;
                }
            }

            return radioItem;
        }

        /// <summary>
        /// Create radio button
        /// </summary>
        protected virtual SDCListItemData GenerateRadioItem(string radioString, uint radioValue, bool isSelected)
        {
            SDCListItemData radioItem = new SDCListItemData();

            if (radioItem != null)
            {
                radioItem.ItemStyle = ListItemStyle.RADIO;
                radioItem.Tag = radioValue;
                radioItem.HeadText = radioString;

                //set selected status
                if (isSelected)
                {
                    radioItem.Checked = true;
                }
            }

            return radioItem;
        }

        /// <summary>
        /// Radio botton clicked event
        /// </summary>
        protected virtual void RadioItem_Click(object sender, EventArgs e)
        {
            // Clicking a row that is already checked leaves the selection unchanged. Otherwise
            // every row is cleared before the clicked one is checked, which keeps at most one
            // checked row.
            SDCListItemData item = sender as SDCListItemData;
            
            if (item != null && item.Checked == false)
            {
                //clean all
                foreach (var radioItem in this.SDCItemList)
                {
                    radioItem.Checked = false;
                }

                item.Checked = true;
            }
        }

        /// <summary>
        /// Get selected radio button value
        /// </summary>
        public virtual int GetRadioItemsValue()
        {
            // This returns -1 when no row is checked. Tag is unboxed as uint, the type the
            // string-list overload stores.
            int returnValue = -1;

            foreach (var radioItem in this.SDCItemList)
            {
                if (radioItem.Checked)
                {
                    returnValue = (int)(uint)radioItem.Tag;
                    break;
                }
            }

            return returnValue;
        }

        protected void PageList_OnItemClicked(SDCListItemData obj)
        {
            // Disabled rows ignore clicks, so their check state cannot change.
            if (obj.Enabled)
            {
                RadioItem_Click(obj, null);
            }
        }

        private void PageList_OnDrawItem(Graphics g, SDCListItemData obj, Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush)
        {
            // The last argument is true when at least one more item height fits below this row.
            // With Height 800 and 70-pixel rows, a row ending at 700 gives true (700 <= 730), and
            // one ending at 770 gives false.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText,
                                       obj.ItemStyle, true,
                                       obj.Checked, obj.IsDynamic, itemRect.Bottom <= Height - itemRect.Height);
        }
    }
}
