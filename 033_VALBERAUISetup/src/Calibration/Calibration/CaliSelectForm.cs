using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.Calibration.Calibration
{
    /// <summary>
    /// The calibration screen of a pressure module (an external probe or the barometer): the
    /// rows its commands offer, as on CalibrationSelectForm: cancel zero while the channel has
    /// zero enabled, the multi-point calibration of an external probe (its calibration
    /// commands), and restore (Service) or clear (every other role) of its calibration data.
    /// </summary>
    public class CaliSelectForm : ucForm
    {
        private const int ItemHeight = 60;

        protected readonly CalibrationRole Role;
        private readonly BaseChannel channel;
        private readonly ucTitleBar titleBar = new ucTitleBar();
        private int nextTop;

        public string Title
        {
            get { return titleBar.Title; }
            set { titleBar.Title = value; }
        }

        public CaliSelectForm(CalibrationRole role, PressureModule module)
            : this(role, module, delegate { return module.PMCommands.Restore(module.Model, module.SWVersion, role); },
                  module is BMP ? null : new EventHandler(delegate { Calibrate(role, module); }))
        {
        }

        protected CaliSelectForm(CalibrationRole role, BaseChannel channel, Func<bool> restore)
            : this(role, channel, restore, null)
        {
        }

        /// <summary>
        /// restore is null for a module whose commands restore nothing, calibrate for one with no
        /// point calibration.
        /// </summary>
        private CaliSelectForm(CalibrationRole role, BaseChannel channel, Func<bool> restore, EventHandler calibrate)
        {
            Role = role;
            this.channel = channel;
            Size = new Size(ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            BackColor = ThemesManager.Theme.BackColor;
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = channel.Name;
            titleBar.Location = new Point(0, 50);
            Controls.Add(titleBar);
            nextTop = titleBar.Bottom;

            if (channel.ZeroEnable)
                AddRow(StringsManager.GetString("Calibration_CancelZero"), liCancelZero_Tapped);
            if (calibrate != null)
                AddRow(StringsManager.GetString("Calibration_MultiplePoints"), calibrate);
            if (restore != null)
                AddRow(StringsManager.GetString(role == CalibrationRole.Service ? "Calibration_Restore" : "Calibration_Clear"),
                    delegate { Restore(restore); });
        }

        private void AddRow(string text, EventHandler tapped)
        {
            ucListItem item = new ucListItem();
            item.Bounds = new Rectangle(0, nextTop, ucBaseControl.NormalWidth, ItemHeight);
            item.HeadText = text;
            item.Border = true;
            item.Tapped += tapped;
            Controls.Add(item);
            nextTop += ItemHeight;
        }

        private static void Calibrate(CalibrationRole role, PressureModule module)
        {
            using (PMCalibrationProcessForm form = new PMCalibrationProcessForm(role, module))
            {
                form.Title = module.Name;
                form.ShowDialog();
            }
        }

        private void liCancelZero_Tapped(object sender, EventArgs e)
        {
            if (Ask("Calibration_Msg_AskCancelZero"))
                Tell(channel.CancelZero(), "Calibration_Msg_CancelZeroSuccessed", "Calibration_Msg_CancelZeroFailed");
        }

        private void Restore(Func<bool> restore)
        {
            if (Ask("Calibration_Msg_AskToResotre"))
                Tell(restore(), "Calibration_Msg_RestoreSucceed", "Calibration_Msg_RestoreFailed");
        }

        private static bool Ask(string key)
        {
            return GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(key), StringsManager.GetString("Services_Calibration"),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        private static void Tell(bool succeeded, string succeededKey, string failedKey)
        {
            if (!succeeded)
                Sound.Error();
            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(succeeded ? succeededKey : failedKey), StringsManager.GetString("Services_Calibration"),
                MessageBoxButtons.OK, succeeded ? MessageBoxIcon.Hand : MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// The calibration screen of the barometer, BMP.Entity.
    /// </summary>
    public class BMPCalSelectForm : CaliSelectForm
    {
        public BMPCalSelectForm(CalibrationRole role)
            : base(role, BMP.Entity)
        {
        }
    }

    /// <summary>
    /// The calibration screen of an external current output module: its commands restore
    /// calibration data only by item number, which no caller names, so it offers cancel zero.
    /// </summary>
    public class CaliOutputSelectForm : CaliSelectForm
    {
        public CaliOutputSelectForm(CalibrationRole role, VALBERA.Module.CurrentOutput.CurrentOutputModule module)
            : base(role, module, null)
        {
        }
    }
}
