using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using Xunit;

namespace VALBERA.Tests.Comm
{
    public class RemotePortTests
    {
        /// <summary>A remote peer that keeps the replies it is sent.</summary>
        private class ReplyClient : IClient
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
        private static string Ask(ReplyClient client, string line)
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

            // HART commands need the measure module's HART channel.
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("HART:DEVices?"), client);
            Assert.Equal("-228,\"CanNotExecuteWithCurrentState;HART:DEVices?\"", Ask(client, "SYST:ERR?"));
        }
    }
}
