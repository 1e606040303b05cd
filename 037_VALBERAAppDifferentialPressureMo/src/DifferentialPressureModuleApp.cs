/*
 * Registers the differential pressure module as an application with a localized name and normal
 * and active icons, and opens its main form as a modal dialog.
 */
using VALBERA.App.Base;
using System.Text;
using System.Drawing;
using VALBERA.Resources;
using SelreFen.Application.Core;
using VALBERA.Module.BaseChannels;
using static VALBERA.Module.Pressure.ExternalModules;

namespace VALBERA.App.DifferentialPressureModule
{
    public class DifferentialPressureModuleApp : ApplicationBase
    {
        public override string AppName
        {
            get { return StringsManager.GetString("DifferentailPressureModule"); }
        }

        public override Image AppImage
        {
            get { return ImagesManager.Application.DifferentialPressure; }
        }

        public override Image AppActiveImage
        {
            get { return ImagesManager.Application.DifferentialPressure_Active; }
        }

        public override void Open()
        {
            // The ExtDiff channel's over-range alarm is on only while the dialog is shown, since
            // ShowDialog blocks until the form closes. It is switched off again before the form is
            // disposed.
            using(var f =new DifferentialPressureModuleForm())
            {
                Entity.ExtDiff.OverRangeAlarmEnabled = true;//打开模块通道超量程报警功能，关闭是为了校准操作
                f.ShowDialog();
                Entity.ExtDiff.OverRangeAlarmEnabled = false;
            }
        }

        public override void FactoryRestore(Roles role)
        {
        }


    }
}
