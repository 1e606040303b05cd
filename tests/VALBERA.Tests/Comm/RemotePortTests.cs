using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.UI.Base;
using Xunit;

namespace VALBERA.Tests.Comm
{
    /// <summary>
    /// The calibrator's remote commands against the module simulator (run in a process started
    /// through run.sh, as SimulatedMeasureJob is): the channels as the Calibrator screen opens
    /// them, the source set by its remote function names; prints each command with its reply (a
    /// setting's the error queue's), and the measure module's reading of what was set.
    /// </summary>
    public static class SimulatedRemoteCalibratorJob
    {
        public static void Run()
        {
            if (!ElectricityS.Entity.Initialize() || !ElectricityM.Entity.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            ElectricityM.Entity.Start();
            ElectricityS.Entity.Start();
            try
            {
                VALBERA.SCPI.SCPICommand.InitialApplicationCommands();
                VALBERA.Communication.SCPI.SCPICommand.InitialSystemCommands();
                ChannelManager.Entity.Mode = ManagerMode.Calibrator;
                RemotePortTests.ReplyClient client = new RemotePortTests.ReplyClient();
                Source(client, "ElectricS_V", "5", VALBERA.Module.Base.FunctionType.EM_V, 5);
                Source(client, "ElectricS_I", "12", VALBERA.Module.Base.FunctionType.EM_mA, 12);
                Set(client, "CAL:OUTP:VAL 30");
                Set(client, "CAL:OUTP:FUNC ElectricS_Z");
                Print(client, "CAL:OUTP:FUNC?");
                // the pulse output's setting and query name it differently
                Set(client, "CAL:OUTP:FUNC ElectricS_Pulse");
                Set(client, "CAL:OUTP:PULS:CONF 5,100");
                Print(client, "CAL:OUTP:PULS:CONF?");
            }
            finally
            {
                ElectricityS.Entity.Stop();
                ElectricityM.Entity.Stop();
                // the calibrator's channel threads keep the shell running
                Console.Out.Flush();
                Environment.Exit(0);
            }
        }

        private static void Source(RemotePortTests.ReplyClient client, string function, string value, VALBERA.Module.Base.FunctionType measure, double expected)
        {
            Set(client, "CAL:OUTP:FUNC " + function);
            Set(client, "CAL:OUTP:VAL " + value);
            ChannelManager.Entity.LoadChannel(measure);
            var reading = ChannelManager.Entity.CurrentChannels[0];
            var source = ChannelManager.Entity.CurrentChannels[1];
            for (int i = 0; i < 50 && !(Math.Abs(reading.PV.Value - expected) < 1e-6 && Math.Abs(source.PV.Value - expected) < 1e-6); i++)
                Thread.Sleep(100);
            Console.WriteLine("measure {0} {1}", reading.PV.Value, reading.UnitName);
            foreach (string query in new[] { "CAL:OUTP:FUNC?", "CAL:OUTP:VAL?", "CAL:TARG:VAL?", "OUTP:FUNC? ES", "OUTP:VAL? ES" })
                Print(client, query);
        }

        private static void Print(RemotePortTests.ReplyClient client, string line)
        {
            Console.WriteLine(line + " -> " + RemotePortTests.Ask(client, line));
        }

        /// <summary>A setting (it answers nothing; an error stops the rest of its line), then the error queue.</summary>
        private static void Set(RemotePortTests.ReplyClient client, string line)
        {
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(line), client);
            Console.WriteLine(line + " -> " + RemotePortTests.Ask(client, "SYST:ERR?"));
        }
    }

    /// <summary>
    /// The calibrator's TC source set remotely (run through run.sh, as SimulatedRemoteCalibratorJob):
    /// an external compensation with a known RTD, then with a name no RTD has; prints each
    /// command with its reply.
    /// </summary>
    public static class SimulatedRemoteTCConfigJob
    {
        public static void Run()
        {
            if (!VALBERA.Module.Temperature.Temperature.Entity.Initialize() || !ElectricityS.Entity.Initialize() || !ElectricityM.Entity.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            VALBERA.Module.Temperature.Temperature.Entity.Start();
            try
            {
                VALBERA.SCPI.SCPICommand.InitialApplicationCommands();
                VALBERA.Communication.SCPI.SCPICommand.InitialSystemCommands();
                ChannelManager.Entity.Mode = ManagerMode.Calibrator;
                ChannelManager.Entity.LoadChannel(VALBERA.Module.Base.FunctionType.EM_V, null);
                ChannelManager.Entity.LoadChannel(VALBERA.Module.Base.FunctionType.TC_Source, null);
                RemotePortTests.ReplyClient client = new RemotePortTests.ReplyClient();
                foreach (string line in new[] { "CAL:OUTP:TC:CONF K,1001,2,2,,Pt1000(385),3", "CAL:OUTP:TC:CONF K,1001,2,2,,Pt999,4" })
                {
                    ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(line), client);
                    Console.WriteLine(line + " -> " + RemotePortTests.Ask(client, "SYST:ERR?"));
                    Console.WriteLine("CAL:OUTP:TC:CONF? -> " + RemotePortTests.Ask(client, "CAL:OUTP:TC:CONF?"));
                }
            }
            finally
            {
                VALBERA.Module.Temperature.Temperature.Entity.Stop();
                Console.Out.Flush();
                Environment.Exit(0);
            }
        }
    }

    public class RemotePortTests
    {
        /// <summary>A remote peer that keeps the replies it is sent.</summary>
        internal class ReplyClient : IClient
        {
            public readonly BlockingCollection<string> Replies = new BlockingCollection<string>();

            public void Send(string message) { this.Replies.Add(message); }

            public void Send(byte[] buffer) { this.Replies.Add(Encoding.UTF8.GetString(buffer)); }
        }

        private static readonly object registered = Register();

        private static object Register()
        {
            VALBERA.SCPI.SCPICommand.InitialApplicationCommands();
            VALBERA.Communication.SCPI.SCPICommand.InitialSystemCommands();
            return new object();
        }

        /// <summary>A line handed to the listener as the USB client hands it on; the reply.</summary>
        internal static string Ask(ReplyClient client, string line)
        {
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(line + "\r\n"), client);
            string reply;
            Assert.True(client.Replies.TryTake(out reply, 5000), "no reply to " + line);
            return reply;
        }

        [Fact]
        public void SystemCommandsAnswerTheRemotePort()
        {
            Assert.NotNull(registered);
            ReplyClient client = new ReplyClient();
            Assert.Equal("32", Ask(client, "*CLS;*ESE 32;*ESE?"));
            string[] identification = Ask(client, "*IDN?").Split(',');
            Assert.Equal(4, identification.Length);
            Assert.Equal("0", identification[2]);

            // An unknown header is queued as a command error and sets its event bit; the queue is
            // read back in both written forms of SYSTem:ERRor[:NEXT]?.
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("FOO:BAR?"), client);
            Assert.Equal("32", Ask(client, "*ESR?"));
            Assert.Equal("-113,\"Undefined header;FOO:BAR?\"", Ask(client, "SYSTem:ERRor:NEXT?"));
            Assert.Equal("0,\"No error\"", Ask(client, "syst:err?"));

            // A register value out of 0-255 is refused and reported.
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("*SRE 300"), client);
            Assert.Equal("-224,\"Illegal Parameter Value;*SRE 300\"", Ask(client, "SYST:ERR?"));
        }

        [Fact]
        public void AFileWriteWhoseDataIsNotBase64KeepsTheFile()
        {
            Assert.NotNull(registered);
            ReplyClient client = new ReplyClient();
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "kept");
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("*CLS;WRIT:FILE \"" + path + "\",abc,"), client);
            Assert.StartsWith("-200,", Ask(client, "SYST:ERR?"));
            Assert.Equal("kept", System.IO.File.ReadAllText(path));
            System.IO.File.Delete(path);
        }

        [Fact]
        public void EveryHeaderOfTheTableFindsItsHandler()
        {
            Assert.NotNull(registered);
            Type commands = typeof(VALBERA.SCPI.SCPICommand);
            Array table = (Array)commands.GetField("applicationCommands", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(118, table.Length);
            foreach (object entry in table)
            {
                string header = (string)entry.GetType().GetField("Header").GetValue(entry);
                string handler = (string)entry.GetType().GetField("Handler").GetValue(entry);
                Assert.True(commands.GetMethod(handler, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public) != null, header + ": no " + handler);
                // as a command writes it: a '#' key with its number
                Assert.True(ScpiListener.Entity.FindCommandIndex(header.Replace("#", "1")) >= 0, header + " is not registered");
            }
        }

        [Fact]
        public void RemoteFunctionNamesComeBackAsWritten()
        {
            // The handlers reply with these names (ToString()); a code shared with another name
            // would print either one.
            foreach (string name in new[] { "ElectricS_I", "ElectricS_IR", "ElectricS_IWR", "ElectricS_VWR", "ES_Percent", "MA_Output", "TemperatureS_TC" })
                Assert.Equal(name, Enum.Parse(typeof(VALBERA.Module.Base.FunctionType), name).ToString());
        }

        [Fact]
        public void ApplicationCommandsAnswerAndQueueTheirErrors()
        {
            Assert.NotNull(registered);
            ReplyClient client = new ReplyClient();
            Assert.Equal("40", Ask(client, "*CLS;SOUNd:VOLume 40;SOUN:VOL?"));
            Assert.Matches(@"^\d+mAh/\d+mAh$", Ask(client, "BATTery:CAPacity?"));

            // A handler's own error is queued with its code, its name and the command as sent.
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("SOUN:VOL loud"), client);
            Assert.Equal("-272,\"TextDataNotAllowed;SOUN:VOL loud\"", Ask(client, "SYST:ERR?"));
            Assert.Equal("40", Ask(client, "SOUN:VOL?"));

            // A brightness whose scale word is misspelled is refused; the backlight keeps its level.
            Assert.Equal("60", Ask(client, "DISP:BRIG Percentage,60;DISP:BRIG? Percentage"));
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("DISP:BRIG Percent,50"), client);
            Assert.Equal("-272,\"TextDataNotAllowed;DISP:BRIG Percent,50\"", Ask(client, "SYST:ERR?"));
            Assert.Equal("60", Ask(client, "DISP:BRIG? Percentage"));
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("DISP:BRIG? Percent"), client);
            Assert.Equal("-272,\"TextDataNotAllowed;DISP:BRIG? Percent\"", Ask(client, "SYST:ERR?"));

            // HART commands need the measure module's HART channel, the calibrator's its screen.
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("HART:DEVices?"), client);
            Assert.Equal("-228,\"CanNotExecuteWithCurrentState;HART:DEVices?\"", Ask(client, "SYST:ERR?"));
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("CAL:OUTP:VAL 5"), client);
            Assert.Equal("-240,\"CurrentStateIsOutOfControl;CAL:OUTP:VAL 5\"", Ask(client, "SYST:ERR?"));

            // On the Calibrator, a value set under a remote function name is output, measured and
            // read back under that name.
            string[] printed = Simulated.Run(typeof(SimulatedRemoteCalibratorJob), "", 90000).Split('\n');
            Assert.Equal(new[]
                {
                    "CAL:OUTP:FUNC ElectricS_V -> 0,\"No error\"",
                    "CAL:OUTP:VAL 5 -> 0,\"No error\"",
                    "measure 5 V",
                    "CAL:OUTP:FUNC? -> ElectricS_V",
                    "CAL:OUTP:VAL? -> ElectricS_V,5.0000,1240",
                    "CAL:TARG:VAL? -> ElectricS_V,5,1240",
                    "OUTP:FUNC? ES -> ES_V",
                    "OUTP:VAL? ES -> ES_V,5,1240",
                    "CAL:OUTP:FUNC ElectricS_I -> 0,\"No error\"",
                    "CAL:OUTP:VAL 12 -> 0,\"No error\"",
                    "measure 12 mA",
                    "CAL:OUTP:FUNC? -> ElectricS_I",
                    "CAL:OUTP:VAL? -> ElectricS_I,12.0000,1211",
                    "CAL:TARG:VAL? -> ElectricS_I,12,1211",
                    "OUTP:FUNC? ES -> ES_mA",
                    "OUTP:VAL? ES -> ES_mA,12,1211",
                    "CAL:OUTP:VAL 30 -> -226,\"ValueOutOfRange;CAL:OUTP:VAL 30\"",
                    "CAL:OUTP:FUNC ElectricS_Z -> -226,\"ValueOutOfRange;CAL:OUTP:FUNC ElectricS_Z\"",
                    "CAL:OUTP:FUNC? -> ElectricS_I",
                    "CAL:OUTP:FUNC ElectricS_Pulse -> 0,\"No error\"",
                    "CAL:OUTP:PULS:CONF 5,100 -> 0,\"No error\"",
                    "CAL:OUTP:PULS:CONF? -> 5,1240,100,1077",
                },
                printed.Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("CAL:") || l.StartsWith("OUTP:") || l.StartsWith("measure ")).ToArray());
        }

        [Fact]
        public void AnExternalCompensationRTDThatNoSensorNamesKeepsTheOneSet()
        {
            // A name that no RTD has leaves the compensation sensor as it was; the wiring is taken.
            string[] printed = Simulated.Run(typeof(SimulatedRemoteTCConfigJob), "", 90000).Split('\n');
            Assert.Equal(new[]
                {
                    "CAL:OUTP:TC:CONF K,1001,2,2,,Pt1000(385),3 -> 0,\"No error\"",
                    "CAL:OUTP:TC:CONF? -> K,1001,2,Ext,Pt1000,3",
                    "CAL:OUTP:TC:CONF K,1001,2,2,,Pt999,4 -> 0,\"No error\"",
                    "CAL:OUTP:TC:CONF? -> K,1001,2,Ext,Pt1000,4",
                },
                printed.Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("CAL:")).ToArray());
        }
    }
}
