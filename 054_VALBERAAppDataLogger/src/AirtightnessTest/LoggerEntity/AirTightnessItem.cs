/*
 * Holds one airtightness sample as display text for the results table; Logger.CollectData builds
 * one per sample and passes it to OnDataAdd.
 */
namespace VALBERA.App.AirtightnessTest.LoggerEntity
{
    public class AirTightnessItem
    {
        /// <summary>
        /// time is the sample's count, not seconds, and the texts are kept exactly as formatted for
        /// the row.
        /// </summary>
        int time;
        string pressureText;
        string atmText;
        string temperatureText;
        string airTightnessText;

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        public string PressureText
        {
            get { return pressureText; }
            set { pressureText = value; }
        }
        
        public string ATMText
        {
            get { return atmText; }
            set { atmText = value; }
        }

        public string TemperatureText
        {
            get { return temperatureText; }
            set { temperatureText = value; }
        }

        /// <summary>
        /// "0" for the first sample, "NaN" when a channel was offline, and otherwise the value
        /// rounded to three decimals.
        /// </summary>
        public string AirTightnessText
        {
            get
            {
                return airTightnessText;
            }
            set { airTightnessText = value; }
        }

        public AirTightnessItem(int time, string pressureText,string atmText ,string temperatureText, string airTightnessText)
        {
            this.time = time;
            this.pressureText = pressureText;
            this.atmText = atmText;
            this.temperatureText = temperatureText;
            this.airTightnessText = airTightnessText;
        }
    }
}
