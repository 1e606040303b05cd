using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;

namespace VALBERA.App.ThermalCalculator
{
    /// <summary>
    /// 热电偶/铂电阻温度计算器: the sensor kept in ThermalSettings, a temperature and the electrical
    /// value (mV for a thermocouple, Ω for a resistance thermometer) it gives. Entering either value
    /// computes the other through the sensor.
    /// </summary>
    public class ThermalCalculatorForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucSensorLabe lblSensor;
        private ucSensorLabe lblTemperature;
        private ucSensorLabe lblElectrical;

        private TemperatureSensor _sensor;
        private double _temperature;

        public ThermalCalculatorForm()
        {
            InitializeComponent();
            _sensor = ThermalSettings.GetSensor() ?? RTD.Pt100_385;
            _temperature = Math.Max(_sensor.TMin, Math.Min(_sensor.TMax, 0));
            RefreshValues();
        }

        /// <summary>
        /// The sensor in use; the values are recomputed from the temperature.
        /// </summary>
        public TemperatureSensor Sensor
        {
            get { return _sensor; }
        }

        public double Temperature
        {
            get { return _temperature; }
        }

        /// <summary>
        /// The electrical value of the temperature through the sensor.
        /// </summary>
        public double Electrical
        {
            get { return _sensor.ConvertToElectrical(_temperature); }
        }

        private string ElectricalUnit
        {
            get { return _sensor is TC ? "mV" : "Ω"; }
        }

        /// <summary>
        /// Sets the sensor by its type (0 thermocouple, 1 RTD) and name, and keeps the choice in
        /// ThermalSettings; the temperature is kept within the new sensor's range.
        /// </summary>
        public void SetSensor(TemperatureSensor sensor)
        {
            _sensor = sensor;
            ThermalSettings.iSensorType = sensor is TC ? 0 : 1;
            ThermalSettings.SensorCheckUse = sensor is TC ? 0x40 : 0x80;
            ThermalSettings.SensorName = sensor.Name;
            SetTemperature(_temperature);
        }

        public void SetTemperature(double celsius)
        {
            _temperature = Math.Max(_sensor.TMin, Math.Min(_sensor.TMax, celsius));
            RefreshValues();
        }

        public void SetElectrical(double value)
        {
            SetTemperature(_sensor.ConvertToTemperature(value));
        }

        private void RefreshValues()
        {
            lblSensor.FirstValueText = _sensor.Name;
            lblTemperature.FirstValueText = string.Format("{0:F3} °C", _temperature);
            lblElectrical.FirstValueText = string.Format("{0:F4} {1}", Electrical, ElectricalUnit);
            lblSensor.Invalidate();
            lblTemperature.Invalidate();
            lblElectrical.Invalidate();
        }

        private void lblSensor_Tapped(object sender, EventArgs e)
        {
            List<TemperatureSensor> sensors = new List<TemperatureSensor>();
            sensors.AddRange(RTD.SystemRTDs.ToArray());
            sensors.AddRange(TC.InnerTCs.ToArray());
            List<string> names = sensors.ConvertAll(s => s.Name);
            using (SelectionsBoxForm form = new SelectionsBoxForm(names, names.IndexOf(_sensor.Name)))
            {
                form.Title = lblSensor.HeadText;
                if (form.ShowDialog() == DialogResult.OK && names.Contains(form.Selected))
                {
                    SetSensor(sensors[names.IndexOf(form.Selected)]);
                }
            }
        }

        private void lblTemperature_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox box = new NewNumericBox(_sensor.TMin, _sensor.TMax, 3, "°C"))
            {
                box.Title = lblTemperature.HeadText;
                box.Value = _temperature;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    SetTemperature(box.Value);
                }
            }
        }

        private void lblElectrical_Tapped(object sender, EventArgs e)
        {
            double low = _sensor.ConvertToElectrical(_sensor.TMin);
            double high = _sensor.ConvertToElectrical(_sensor.TMax);
            using (NewNumericBox box = new NewNumericBox(Math.Min(low, high), Math.Max(low, high), 4, ElectricalUnit))
            {
                box.Title = lblElectrical.HeadText;
                box.Value = Electrical;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    SetElectrical(box.Value);
                }
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.lblSensor = new ucSensorLabe();
            this.lblTemperature = new ucSensorLabe();
            this.lblElectrical = new ucSensorLabe();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.LocalizableTitleKeyword = "Applications_ThermalCalculator";
            this.titleBar.Style = TitleBarStyle.Cancel;
            // 
            // lblSensor
            // 
            this.lblSensor.Location = new System.Drawing.Point(15, 130);
            this.lblSensor.Name = "lblSensor";
            this.lblSensor.HeadText = StringsManager.GetString("Sensor");
            this.lblSensor.Tapped += new EventHandler(lblSensor_Tapped);
            // 
            // lblTemperature
            // 
            this.lblTemperature.Location = new System.Drawing.Point(15, 218);
            this.lblTemperature.Name = "lblTemperature";
            this.lblTemperature.HeadText = StringsManager.GetString("Temperature");
            this.lblTemperature.Tapped += new EventHandler(lblTemperature_Tapped);
            // 
            // lblElectrical
            // 
            this.lblElectrical.Location = new System.Drawing.Point(15, 306);
            this.lblElectrical.Name = "lblElectrical";
            this.lblElectrical.HeadText = StringsManager.GetString("Electrical");
            this.lblElectrical.Tapped += new EventHandler(lblElectrical_Tapped);
            // 
            // ThermalCalculatorForm
            // 
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lblElectrical);
            this.Controls.Add(this.lblTemperature);
            this.Controls.Add(this.lblSensor);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ThermalCalculatorForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
