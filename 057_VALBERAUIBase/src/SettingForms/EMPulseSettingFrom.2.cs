/*
 * Lets the user pick a rising or falling trigger edge on a private copy of an EMPulseConfig. The
 * constructor copies the edge flag, shows it in the list, then hooks selection changes, which
 * write the choice back to the copy that the EMPulseConfig property returns.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;

namespace VALBERA.UI.Base.SettingForms
{
    public partial class EMPulseSettingFrom : VALBERA.Windows.Forms.ucForm
    {
        private EMPulseConfig _EMPulseConfig;
        public EMPulseConfig EMPulseConfig
        {
            get { return _EMPulseConfig; }
        }

        public EMPulseSettingFrom(EMPulseConfig config)
        {
            InitializeComponent();

            ucTitleBar.Title = StringsManager.GetString("Setup");
            // The copy takes only IsRisingEdge, so changes made here never touch the caller's
            // config object.
            _EMPulseConfig = new EMPulseConfig(config.IsRisingEdge);

            this.IsRisingEdgeOptionsItem.ForeColor = Color.White;
            
            if (_EMPulseConfig.IsRisingEdge == true)
                this.IsRisingEdgeOptionsItem.SelectedIndex = 0;
            else
                this.IsRisingEdgeOptionsItem.SelectedIndex = 1;
            // The handler is attached after SelectedIndex is set, so that first assignment cannot
            // run it.
            this.IsRisingEdgeOptionsItem.OnOptionsSelectedChanged += ucListOptionsItem_OnOptionsSelectedChanged;        
        }

        #region User Control Event
        private void ucListOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 is RisingEdge, the first option text set in the designer. Any other index
            // counts as a falling edge.
            if (this.IsRisingEdgeOptionsItem.SelectedIndex == 0)
                _EMPulseConfig.IsRisingEdge = true;
            else
                _EMPulseConfig.IsRisingEdge = false;
        }
        #endregion
    }
}
