/*
 * Registers the thermal calculator as an application: it supplies a localized name and two images,
 * opens the calculator form as a modal dialog that is disposed once it closes, and on factory
 * restore resets the stored sensor choice to type 1 with the Pt100_385 RTD name.
 */
using System.Drawing;
using VALBERA.App.Base;
using SelreFen.IO.Profile;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using VALBERA.Resources;

namespace VALBERA.App.ThermalCalculator
{
    /// <summary>
    /// 热电偶/铂电阻温度计算器
    /// </summary>
    public class ThermalCalculatorApp : ApplicationBase
    {

        #region Overrides

        public override string AppName
        {
            get { return StringsManager.GetString("Applications_ThermalCalculator"); }
        }

        public override Image AppImage
        {
            get
            {
                return ImagesManager.Application.Thermal;
            }
        }

        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.Thermal_Active;
            }
        }

        public override void Open()
        {
            // ShowDialog blocks until the user closes the form, so the using block disposes it
            // only after the dialog ends.
            using (ThermalCalculatorForm form = new ThermalCalculatorForm())
            {
                form.ShowDialog();
            }
        }

        public override void FactoryRestore(Roles role)
        {
            // Each setter writes to the profile only when its value changes, so a restore when
            // these values are already set writes nothing.
            ThermalSettings.iSensorType = 1;
            ThermalSettings.SensorName = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385.Name;
        }

        #endregion
    }
}
