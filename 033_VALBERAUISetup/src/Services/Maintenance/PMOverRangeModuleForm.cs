/*
 * Lists the two external pressure modules, A and B, and opens the over-range history form for
 * whichever one is tapped. The calibration role given to the constructor is passed along to that
 * form. Each row is shown only while its module is online, and row B moves up into row A's slot
 * when module A is offline.
 */
using System;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.Pressure;

namespace VALBERA.UI.Setup.Services.Maintenance
{
    public partial class PMOverRangeModuleForm : ucForm
    {
        private readonly CalibrationRole _role;
        /// <summary>
        /// Read on each access, so the online state and image reflect the current module entity.
        /// </summary>
        private static PressureModule ExtPA { get { return ExternalModules.Entity.ExtPA; } }
        private static PressureModule ExtPB { get { return ExternalModules.Entity.ExtPB; } }

        public PMOverRangeModuleForm(CalibrationRole role)
        {
            InitializeComponent();
            SuspendLayout();

            _role = role;

            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = StringsManager.GetString("PModuleOverRangeHistory");

            liExtA.HeadImage = ExtPA.Image;
            liExtA.HeadText = StringsManager.GetString("ExtA");
            liExtA.Tapped += liExtA_Tapped;

            liExtB.HeadImage = ExtPB.Image;
            liExtB.HeadText = StringsManager.GetString("ExtB");
            liExtB.Tapped += liExtB_Tapped;

            liExtA.Visible = ExtPA.IsOnline;
            liExtB.Visible = ExtPB.IsOnline;
            if (!ExtPA.IsOnline)
            {
                // Without this, B would show with an empty gap above it where the hidden A row
                // sits.
                liExtB.Top = liExtA.Top;
                liExtB.Visible = ExtPB.IsOnline;
            }

            ResumeLayout(false);
        }

        private void liExtA_Tapped(object sender, EventArgs e)
        {
            // The row's localized head text is passed along with the module and role, and the
            // dialog is disposed when it returns.
            using (PMOverRangeInfoForm f = new PMOverRangeInfoForm(liExtA.HeadText, ExtPA, _role))
            {
                f.ShowDialog();
            }
        }

        private void liExtB_Tapped(object sender, EventArgs e)
        {
            using (PMOverRangeInfoForm f = new PMOverRangeInfoForm(liExtB.HeadText, ExtPB, _role))
            {
                f.ShowDialog();
            }
        }

    }
}
