/*
 * Holds two fixed lists of wiring diagrams, each a Pair of a display label and an image, built
 * once when the static constructor runs. The show method picks entries from these lists by a mode
 * key and passes them, with a starting index, to a modal WireDisplayForm. Because show reaches
 * channel entries by position, the order in which the constructor adds them is a contract between
 * the two. Both lists are shared static state, so a change made to them anywhere affects every
 * later call to show.
 */
using System.Collections.Generic;
using System.Threading;
using VALBERA.Resources;

namespace VALBERA.UI.WireHelper
{
    public class Helper
    {
        /// <summary>
        /// Channel diagrams in a fixed order. Show reads positions 0 through 11 directly, while
        /// positions 12 and 13, the two Hart entries, appear only through the CHANNEL key.
        /// </summary>
        public static List<Pair> channelWires;
        public static List<Pair> taskWires;
        /// <summary>
        /// Each label joins fixed text with a localized string looked up here, so the text is fixed
        /// for the life of the process. Inserting or reordering an entry in this list shifts the
        /// indices that show depends on.
        /// </summary>
        static Helper()
        {
            var tmplist = new List<Pair>();
            tmplist.Add(new Pair("V/Hz/Pulse/Switch " + StringsManager.GetString("Measure"),
                ImagesManager.Wiring.Wiring_EMV));
            tmplist.Add(new Pair("mA " + StringsManager.GetString("Measure"),
                ImagesManager.Wiring.Wiring_EMmASink));
            tmplist.Add(new Pair("mA&24V " + StringsManager.GetString("Measure"),
                ImagesManager.Wiring.Wiring_EMmASRC));
            tmplist.Add(new Pair("V/24V&&Switch&24V",
                ImagesManager.Wiring.Wiring_V24V));
            tmplist.Add(new Pair("RTD " + StringsManager.GetString("Measure"),
                ImagesManager.Wiring.Wiring_RTDM));
            tmplist.Add(new Pair("V/Pulse/Hz" + StringsManager.GetString("Task_Output"),
                ImagesManager.Wiring.Wiring_ESV));
            tmplist.Add(new Pair("mA Sink " + StringsManager.GetString("Task_Output"),
                ImagesManager.Wiring.Wiring_ESmASink));
            tmplist.Add(new Pair("mA SRC " + StringsManager.GetString("Task_Output"),
                ImagesManager.Wiring.Wiring_ESmASRC));
            tmplist.Add(new Pair("RTD temperature " + StringsManager.GetString("Task_Output"),
                ImagesManager.Wiring.Wiring_RTDS));
            tmplist.Add(new Pair("TC " + StringsManager.GetString("Measure"),
                ImagesManager.Wiring.Wiring_TC));
            tmplist.Add(new Pair("TC " + StringsManager.GetString("Task_Output"),
                ImagesManager.Wiring.Wiring_TCS));
            tmplist.Add(new Pair("ACM",
                ImagesManager.Wiring.Wiring_ACM));
            tmplist.Add(new Pair("Hart " + StringsManager.GetString("HART_IPIR"),
                ImagesManager.Wiring.Wiring_HARTIRIP));
            tmplist.Add(new Pair("Hart " + StringsManager.GetString("HART_EPER"),
                ImagesManager.Wiring.Wiring_HARTEREP));
            channelWires = tmplist;

            // Task diagrams are never indexed one by one; show hands over only the whole list,
            // under the TASK key.
            var tasklist = new List<Pair>();
            tasklist.Add(new Pair(StringsManager.GetString("Calibration Transmitter"),
               ImagesManager.Wiring.Wiring_Calibrationtransmitter));
            tasklist.Add(new Pair(StringsManager.GetString("Calibration P/I Transmitter"),
               ImagesManager.Wiring.Wiring_PItransmitter));
            tasklist.Add(new Pair(StringsManager.GetString("Calibration I/P Transmitter"),
               ImagesManager.Wiring.Wiring_IPtransmitter));
            tasklist.Add(new Pair(StringsManager.GetString("Calibration TC Transmitter"),
              ImagesManager.Wiring.Wiring_TCTransmitter));
            tasklist.Add(new Pair(StringsManager.GetString("Calibration RTD Transmitter"),
             ImagesManager.Wiring.Wiring_RTDTransmitter));
            tasklist.Add(new Pair(StringsManager.GetString("Calibration Temperatrue"),
              ImagesManager.Wiring.Wiring_CalibrationTemperature));
            tasklist.Add(new Pair(StringsManager.GetString("Calibration TemperatrueSwitch"),
             ImagesManager.Wiring.Wiring_CalibrationTemperatureSwitch));

            taskWires = tasklist;
        }

        static ThreadStart initialThreadStart;

        public static void Initial()
        {
            var thread = new Thread(() =>
            {
            });
        }

        /// <summary>
        /// Maps a mode key to the diagrams to display and blocks until the dialog closes. An
        /// unmatched key falls to the default case, so the dialog still opens, with an empty
        /// carousel.
        /// </summary>
        public static void show(string str, int startIndex)
        {
            List<Pair> carousel = new List<Pair>();
            switch (str)
            {
                case "EMV":
                    {
                        carousel.Add(channelWires[0]);
                    }
                    break;
                // Pairs the voltage measure diagram at position 0 with the 24V diagram at position
                // 3.
                case "EMV&24V":
                    {
                        carousel.Add(channelWires[0]);
                        carousel.Add(channelWires[3]);
                    }
                    break;
                case "EMMA":
                    {
                        // GetRange(1, 2) copies positions 1 and 2: the mA measure and mA with 24V
                        // measure diagrams.
                        carousel.AddRange(channelWires.GetRange(1, 2));
                    }
                    break;
                case "ESV":
                    {
                        carousel.Add(channelWires[5]);
                    }
                    break;
                case "ESMA":
                    {
                        // Positions 6 and 7: the mA sink and mA source output diagrams.
                        carousel.AddRange(channelWires.GetRange(6, 2));
                    }
                    break;
                case "RTDM":
                    {
                        carousel.Add(channelWires[4]);
                    }
                    break;
                case "RTDS":
                    {
                        carousel.Add(channelWires[8]);
                    }
                    break;
                case "TCM":
                    {
                        carousel.Add(channelWires[9]);
                    }
                    break;
                case "TCS":
                    {
                        carousel.Add(channelWires[10]);
                    }
                    break;
                case "ACM":
                    {
                        carousel.Add(channelWires[11]);
                    }
                    break;

                case "CHANNEL":
                    {
                        // Assigns the shared static list itself rather than a copy, so the form
                        // receives the same instance that channelWires holds.
                        carousel = channelWires;
                    }
                    break;
                case "TASK":
                    {
                        carousel = taskWires;
                    }
                    break;

                default:
                    break;
            }
            // The using block disposes the form once ShowDialog returns.
            using (var wireDisplayForm=new WireDisplayForm(carousel, startIndex))
            {
                wireDisplayForm.ShowDialog();
            }
         
        }
    }
}
