/*
 * Modal list of three reference choices. Tapping any item stores that item's Tag, cast to RefType,
 * in Selection and sets DialogResult to OK for the caller.
 */
using System;
                              
using System.Windows.Forms;   
                              
using VALBERA.Resources;  
                              
using VALBERA.UI.Components;
using VALBERA.UI.Base;
namespace VALBERA.UI.HART.Components
{
    /// <summary>
    /// 基準点選択フォーム
    /// </summary>
    public partial class TemperatureRefSelectionForm : VALBERA.Windows.Forms.ucForm
    {
        private RefType cp;

        public RefType Selection
		{
			get { return cp; }
			private set { 
				  cp = value; 
			}
		}

        public TemperatureRefSelectionForm()
        {
            InitializeComponent();
        }
		
		private void listItem_Tapped(object sender, EventArgs e)
        {
			// The designer gives Tag 1 to TemperatureM, 2 to TemperatureS and 0 to
			// External_Reference.
			Selection = (RefType)((VALBERA.Windows.Forms.ucListItem)sender).Tag;
			DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
