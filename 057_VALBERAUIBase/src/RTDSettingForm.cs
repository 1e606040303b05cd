/*
 * Lets the user edit an RTD channel setup on one screen. The constructor builds a new RTDConfig
 * from the one passed in, sets the range choices by mode and calls RTDInit, which shows, hides,
 * places and preselects each row from Config. Each row's change handler writes its selection
 * straight into Config. Only the sensor picker runs RTDInit again, because moving between plain
 * resistance and a named sensor changes which rows apply. The edited values are read back through
 * Config.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;

#endregion

namespace VALBERA.UI.Base
{
    public partial class RTDSettingForm : ucForm
    {
        List<string> SensorTypes;

        public RTDSettingForm(RTDConfig config, bool isMeasure)
        {
            InitializeComponent();

            SuspendLayout();

            // Sensor names from the system RTD list, with the resistance entries removed and a
            // single "Ω" entry put first.
            SensorTypes = RTD.SystemRTDs.Select(i => i.Name).ToList();
            SensorTypes.Remove("100Ω");
            SensorTypes.Remove("400Ω");
            SensorTypes.Remove("4kΩ");
            SensorTypes.Insert(0, "Ω");


            // Handlers change this new object, not the config argument.
            Config = new RTDConfig(config);
            IsMeasure = isMeasure;

            // Auto is offered only outside measure mode, so index 2 exists only then.
            // RangeOptionsItem_OnOptionsSelectedChanged maps index 2 to the 4k sensor with AutoRTD
            // set.
            lbRangeOptions.OptionsTexts = !isMeasure
                                              ? new[] {"400Ω", "4000Ω", "Auto"}
                                              : new[] {"400Ω", "4000Ω"};

            RTDInit();

            ResumeLayout(false);
        }


        public RTDConfig Config { get; set; }

        public bool IsMeasure { get; set; }


        void SensorType_Tapped(object sender, EventArgs e)
        {
            var selected = 0;

            // Both resistance sensors fall under the single "Ω" entry.
            if (Config.Sensor == RTD.RTD_R400 || Config.Sensor == RTD.RTD_R4k)
            {
                selected = SensorTypes.FindIndex(i => i == "Ω");
            }
            else
            {
                selected = SensorTypes.FindIndex(i => i == Config.Sensor.Name);
            }

            using (var form = new SensorMgrForm(Config.Sensor, SensorsGroup.RTD, true, false))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (Config.Sensor.Name != form.Selected.Name)
                    {
                        // The "100Ω" choice means plain resistance. The sensor becomes the 400 or
                        // 4k one by the current range row (index 0 gives 400), and AutoRTD is
                        // cleared. Any named sensor sets AutoRTD instead.
                        if (form.Selected.Name == "100Ω")
                        {
                            Config.AutoRTD = false;
                            Config.Sensor = (lbRangeOptions.SelectedIndex == 0) ? RTD.RTD_R400 : RTD.RTD_R4k;
                        }
                        else
                        {
                            Config.AutoRTD = true;
                            Config.Sensor = form.Selected;
                        }
                        // Rebuilds the rows because the kind of sensor decides which rows are
                        // visible and where they sit.
                        RTDInit();
                    }
                }
            }
        }


        void RTDInit()
        {
            // The wire row appears only in measure mode. An enum value v maps to index v - 2, so 4
            // wires selects index 2, the "4" entry.
            lbWireOptions.Visible = IsMeasure;
            lbWireOptions.SelectedIndex = (int) Config.Wire - 2;

            // Resistance sensors show only the range row. Named sensors show the unit row, and the
            // resolution row only if they can be converted to temperature.
            lbRangeOptions.Visible = Config.Sensor == RTD.RTD_R400 || Config.Sensor == RTD.RTD_R4k;
            TemperatureUnitOptionsItem.Visible = !((Config.Sensor == RTD.RTD_R400) || (Config.Sensor == RTD.RTD_R4k));
            lbResolution.Visible = !((Config.Sensor == RTD.RTD_R400) || (Config.Sensor == RTD.RTD_R4k)) && Config.Sensor.IsTemperatureConvertible;

            if (Config.Sensor == RTD.RTD_R400 || Config.Sensor == RTD.RTD_R4k)
            {
                // Outside measure mode the wire row is hidden, so the next row moves up 75 pixels
                // into its slot at 195.
                lbRangeOptions.Location = IsMeasure ? new System.Drawing.Point(0, 270) : new System.Drawing.Point(0, 195);

                if (Config.Sensor == RTD.RTD_R400)
                {
                    lbRangeOptions.SelectedIndex = 0;
                }
                else if (Config.Sensor == RTD.RTD_R4k && !IsMeasure && Config.AutoRTD)
                {
                    // Auto (index 2) is selected only when it was offered, which is outside
                    // measure mode.
                    lbRangeOptions.SelectedIndex = 2;
                }
                else if (Config.Sensor == RTD.RTD_R4k)
                {
                    lbRangeOptions.SelectedIndex = 1;
                }
                lbSensorType.TailText = "Ω";
            }
            else
            {
                if (Config.Sensor.IsTemperatureConvertible)
                {
                    TemperatureUnitOptionsItem.Location = IsMeasure ? new System.Drawing.Point(0, 270) : new System.Drawing.Point(0, 195);

                    // The indexes follow the C, F, K order of the designer's OptionsTexts. Any
                    // other unit leaves the selection as it was.
                    if (TemperatureUnit.C == Config.TUnit)
                    {
                        TemperatureUnitOptionsItem.SelectedIndex = 0;
                    }
                    else if (TemperatureUnit.F == Config.TUnit)
                    {
                        TemperatureUnitOptionsItem.SelectedIndex = 1;
                    }
                    else if (TemperatureUnit.K == Config.TUnit)
                    {
                        TemperatureUnitOptionsItem.SelectedIndex = 2;
                    }
                }

                // The decimal count is also the index into "0", "0.1", "0.01", "0.001", so 2
                // decimals shows "0.01".
                lbResolution.SelectedIndex = Config.DecimalsForSensor;
                lbResolution.Location = IsMeasure ? new System.Drawing.Point(0, 345) : new System.Drawing.Point(0, 270);


                lbSensorType.TailText = Config.Sensor.ToString();

            }


        }



        void RangeOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            switch (lbRangeOptions.SelectedIndex)
            {
                case 0:
                    Config.Sensor = RTD.RTD_R400;
                    Config.AutoRTD = false;
                    break;
                case 1:
                    Config.Sensor = RTD.RTD_R4k;
                    Config.AutoRTD = false;
                    break;
                case 2:
                    Config.Sensor = RTD.RTD_R4k;
                    Config.AutoRTD = true;
                    break;
            }
        }


        void WireOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Reverses RTDInit's mapping: index 0 gives (Wires)2, which matches the "2" entry.
            Config.Wire = (Wires) (lbWireOptions.SelectedIndex + 2);
        }

        void TemperatureUnitOptionsItem_Tapped(object sender, EventArgs e)
        {
            // While either service flag is set, a unit choice is not written to Config.
            if (FieldbusService.CalibratorMenuFlag || HartService.HartEntrySensorTirmFlag)
            {
                
            }
            else
            {
                switch (TemperatureUnitOptionsItem.SelectedIndex)
                {
                    case 0:
                        Config.TUnit = TemperatureUnit.C;
                        break;
                    case 1:
                        Config.TUnit = TemperatureUnit.F;
                        break;
                    case 2:
                        Config.TUnit = TemperatureUnit.K;
                        break;
                }
            }
        }
        void Resolution_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The index is stored as the decimal count, so "0.001" at index 3 stores 3.
            Config.DecimalsForSensor = lbResolution.SelectedIndex;
        }
    }
}
