/*
 * Maps a function key to a set of wiring-diagram entries and shows them in a modal
 * WireDisplayForm. The static constructor fills two shared lists of Pair objects, each joining a
 * label, partly localized through StringsManager, with an image from ImagesManager.Wiring. show
 * picks entries from channelWires by fixed position, or hands over a whole list, then opens the
 * dialog at startIndex. Because selection is by index, the switch in show depends on the order of
 * the Add calls in the constructor.
 */
using System.Collections.Generic;
using System.Text;
using VALBERA.Windows;
using VALBERA.Resources;

namespace VALBERA.UI.WireHelper
{
    public class Helper
    {
        /// <summary>
        /// Positions are relied on by show: for example, 0 is the V/Hz measure entry, 3 the V/24V
        /// entry, 9 and 10 the TC measure and output entries, and 15 and 16 the two Fieldbus
        /// entries.
        /// </summary>
        public static List<Pair> channelWires;
        public static List<Pair> taskWires;

        /// <summary>
        /// Runs once, before the first use of any Helper member, so labels are looked up through
        /// StringsManager at that moment and are not re-read by later calls to show.
        /// </summary>
        static Helper()
        {
            List<Pair> channelWiresTmp = new List<Pair>();
            channelWiresTmp.Add(new Pair("V/Hz/Pulse/Switch " + StringsManager.GetString("Measure"), ImagesManager.Wiring.Wiring_EMV));
            channelWiresTmp.Add(new Pair("mA " + StringsManager.GetString("Measure"), ImagesManager.Wiring.Wiring_EMmASink));
            channelWiresTmp.Add(new Pair("mA&24V " + StringsManager.GetString("Measure"), ImagesManager.Wiring.Wiring_EMmASRC));
            channelWiresTmp.Add(new Pair("V/24V&&Switch&24V", ImagesManager.Wiring.Wiring_V24V));
            channelWiresTmp.Add(new Pair("RTD " + StringsManager.GetString("Measure"), ImagesManager.Wiring.Wiring_RTDM));
            channelWiresTmp.Add(new Pair("V/Pulse/Hz" + StringsManager.GetString("Task_Output"), ImagesManager.Wiring.Wiring_ESV));
            channelWiresTmp.Add(new Pair("mA Sink " + StringsManager.GetString("Task_Output"), ImagesManager.Wiring.Wiring_ESmASink));
            channelWiresTmp.Add(new Pair("mA SRC " + StringsManager.GetString("Task_Output"), ImagesManager.Wiring.Wiring_ESmASRC));
            channelWiresTmp.Add(new Pair("RTD temperature " + StringsManager.GetString("Task_Output"), ImagesManager.Wiring.Wiring_RTDS));
            channelWiresTmp.Add(new Pair("TC " + StringsManager.GetString("Measure"), ImagesManager.Wiring.Wiring_TC));
            channelWiresTmp.Add(new Pair("TC " + StringsManager.GetString("Task_Output"), ImagesManager.Wiring.Wiring_TCS));
            channelWiresTmp.Add(new Pair("ACM", ImagesManager.Wiring.Wiring_ACM));
            channelWiresTmp.Add(new Pair("Hart " + StringsManager.GetString("HART_IPIR"), ImagesManager.Wiring.Wiring_HARTIRIP));
            channelWiresTmp.Add(new Pair("Hart " + StringsManager.GetString("HART_EPER"), ImagesManager.Wiring.Wiring_HARTEREP));
            channelWiresTmp.Add(new Pair("Hart " + StringsManager.GetString("ValveOpeningGauge"), ImagesManager.Wiring.Wiring_HART_Valve));
            channelWiresTmp.Add(new Pair(StringsManager.GetString("Fieldbus_IPower"), ImagesManager.Wiring.FieldbusWireHelp_IP));
            channelWiresTmp.Add(new Pair(StringsManager.GetString("Fieldbus_EPower"), ImagesManager.Wiring.FieldbusWireHelp_EP));
            // The list is built in a local and assigned only once complete, so channelWires is
            // either null or fully populated with its 17 entries.
            channelWires = channelWiresTmp;

            // taskWires is reached only by the "TASK" key in show, which hands over the whole
            // list, so its order sets only the order in the dialog.
            taskWires = new List<Pair>();
            taskWires.Add(new Pair(StringsManager.GetString("Calibration Transmitter"), ImagesManager.Wiring.Wiring_Calibrationtransmitter));
            taskWires.Add(new Pair(StringsManager.GetString("Calibration P/I Transmitter"), ImagesManager.Wiring.Wiring_PItransmitter));
            taskWires.Add(new Pair(StringsManager.GetString("Calibration I/P Transmitter"), ImagesManager.Wiring.Wiring_IPtransmitter));
            taskWires.Add(new Pair(StringsManager.GetString("Calibration TC Transmitter"), ImagesManager.Wiring.Wiring_TCTransmitter));
            taskWires.Add(new Pair(StringsManager.GetString("Calibration RTD Transmitter"), ImagesManager.Wiring.Wiring_RTDTransmitter));
            taskWires.Add(new Pair(StringsManager.GetString("Calibration Temperatrue"), ImagesManager.Wiring.Wiring_CalibrationTemperature));
            taskWires.Add(new Pair(StringsManager.GetString("Calibration TemperatrueSwitch"), ImagesManager.Wiring.Wiring_CalibrationTemperatureSwitch));
        }

        /// <summary>
        /// Does nothing itself, but as a first use of the class it makes the static constructor
        /// run, building both lists before show is ever called.
        /// </summary>
        public static void Initial()
        {
            return;
        }

        /// <summary>
        /// An unmatched functionKey reaches no case, so the dialog gets an empty list. startIndex counts
        /// within the list handed to the form, not within channelWires.
        /// </summary>
        public static void show(string functionKey, int startIndex)
        {
            List<Pair> wireStats = new List<Pair>();
            switch (functionKey)
            {
                case "EMV":
                    wireStats.Add(channelWires[0]);
                    break;
                // Yields two entries, indices 0 and 3, so startIndex 1 opens on the V/24V diagram.
                case "EMV&24V":
                    wireStats.Add(channelWires[0]);
                    wireStats.Add(channelWires[3]);
                    break;
                case "EMMA":
                    // GetRange(1, 2) takes indices 1 and 2, the mA sink and mA with 24V measure
                    // entries.
                    wireStats.AddRange(channelWires.GetRange(1, 2));
                    break;
                case "ESV":
                    wireStats.Add(channelWires[5]);
                    break;
                case "ESMA":
                    // GetRange(6, 2) takes indices 6 and 7, the mA Sink and mA SRC output entries.
                    wireStats.AddRange(channelWires.GetRange(6, 2));
                    break;
                case "RTDM":
                    wireStats.Add(channelWires[4]);
                    break;
                case "RTDS":
                    wireStats.Add(channelWires[8]);
                    break;
                case "TCM":
                    wireStats.Add(channelWires[9]);
                    break;
                case "TCS":
                    wireStats.Add(channelWires[10]);
                    break;
                case "ACM":
                    wireStats.Add(channelWires[11]);
                    break;
                // Indices 12 to 14, the Hart entries, are not picked by any key; they appear only
                // through "CHANNEL".
                case "FIELDBUS":
                    wireStats.Add(channelWires[15]);
                    wireStats.Add(channelWires[16]);
                    break;

                case "CHANNEL"://通道接线
                    // Assigns the shared static list itself rather than a copy, so the form gets
                    // the same instance that every later call to show also uses.
                    wireStats = channelWires;
                    break;
                case "TASK":
                    wireStats = taskWires;
                    break;
            }
            // ShowDialog blocks until the dialog closes; the using block then disposes the form.
            using (WireDisplayForm wireForm = new WireDisplayForm(wireStats, startIndex))
            {
                wireForm.ShowDialog();
            }
        }
    }
}
