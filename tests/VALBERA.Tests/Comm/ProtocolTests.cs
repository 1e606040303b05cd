using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.Cppi;
using SelreFen.Protocols.CSTLoaderV2;
using SelreFen.Protocols.SCPI;
using VALBERA.Module.ExternalModules.Fieldbus;
using Xunit;

namespace VALBERA.Tests.Comm
{
    public class ProtocolTests
    {
        /// <summary>A CPPI V2 module that answers every command with its block reversed.</summary>
        private static byte[] CppiModule(byte[] frame)
        {
            iCppiV2Telegram command = iCppiV2Telegram.Parse(new List<byte>(frame));
            return new iCppiV2Telegram(command.Address, command.Code, command.Block.Reverse().ToArray()).Telegram;
        }

        /// <summary>
        /// Modules that share an external port: a current clamp's CPPI dispatcher, which reads the
        /// port in the background, leaves the fieldbus module's reply to the fieldbus exchange,
        /// whose online test counts only a twelve-byte reply.
        /// </summary>
        [Fact]
        public void AnotherModulesDispatcherOnTheSamePortLeavesTheFieldbusReplyAlone()
        {
            byte[] reply = new byte[12];
            MemoryLink link = new MemoryLink(request => request.Length == 8 ? reply : null);
            new AsyncICppiV2Dispatcher(link);
            System.Threading.Thread.Sleep(50);
            FleldbusCommands commands = new FleldbusCommands(new VALBERA.Module.FieldbusDispatcher(link));
            Assert.True(commands.FieldbusModuleOnlineTest());
            reply = new byte[5];
            Assert.False(commands.FieldbusModuleOnlineTest());
        }

        [Fact]
        public void CppiReplyIsDecodedAndOtherFramesArePassedOver()
        {
            MemoryLink link = new MemoryLink(frame =>
                new iCppiV2Telegram(1, 0x2A, new byte[] { 9 }).Telegram.Concat(CppiModule(frame)).ToArray());
            iCppiV2Telegram reply = new iCppiV2Dispatcher(link).Execute(new iCppiV2Telegram(1, 0x28, new byte[] { 1, 2 })) as iCppiV2Telegram;
            Assert.True(iCppiV2Telegram.IsStatusOk(reply));
            Assert.Equal(0x28, reply.Code);
            Assert.Equal(new byte[] { 2, 1 }, reply.Block);
        }

        [Fact]
        public void CppiBadChecksumAndModuleStatusAreNotOk()
        {
            MemoryLink link = new MemoryLink(frame => { byte[] r = CppiModule(frame); r[7] ^= 0xFF; return r; });
            iCppiV2Telegram reply = new iCppiV2Dispatcher(link).Execute(new iCppiV2Telegram(1, 6, new byte[] { 1 })) as iCppiV2Telegram;
            Assert.Equal(iCppiV2TelegramStatus.ChecksumError, reply.Status);
            Assert.False(iCppiV2Telegram.IsStatusOk(reply));

            link = new MemoryLink(frame => new iCppiV2Telegram(1, 6, null, iCppiV2TelegramStatus.UnknownCommand).Telegram);
            reply = new iCppiV2Dispatcher(link).Execute(new iCppiV2Telegram(1, 6)) as iCppiV2Telegram;
            Assert.False(iCppiV2Telegram.IsStatusOk(reply));
        }

        [Fact]
        public void CppiPolicyTimesOutWhenNoReplyComes()
        {
            MemoryLink link = new MemoryLink(frame => null);
            int start = System.Environment.TickCount;
            iCppiV2Telegram reply = new iCppiV2Dispatcher(link).Execute(new iCppiV2Telegram(1, 6), new iCppiV2Policy(50, 100)) as iCppiV2Telegram;
            Assert.Equal(iCppiV2TelegramStatus.Timeout, reply.Status);
            Assert.InRange(System.Environment.TickCount - start, 100, 2000);
        }

        [Fact]
        public void ModuleVersionIsReadAsTextAndAFailedQueryKeepsTheDefault()
        {
            MemoryLink link = new MemoryLink(frame =>
            {
                iCppiV2Telegram command = iCppiV2Telegram.Parse(new List<byte>(frame));
                return command.Code == CppiCommands_V2.GET_FIRMWARE_VERSION
                    ? new iCppiV2Telegram(command.Address, command.Code, Encoding.ASCII.GetBytes("TMS V1.2.3.4\0\r\n")).Telegram
                    : new iCppiV2Telegram(command.Address, command.Code, null, iCppiV2TelegramStatus.UnknownCommand).Telegram;
            });
            CppiCommands_V2 commands = new CppiCommands_V2(link, 3);
            iVersion version;
            Assert.True(commands.GetFirmwareVersion(out version));
            Assert.Equal("TMS", version.Category);
            Assert.Equal(2, version.Minor);
            Assert.False(commands.GetHardwareVersion(out version));
            Assert.Same(iVersion.Default, version);
        }

        [Fact]
        public void AsyncCppiKeepsBurstsApartFromReplies()
        {
            MemoryLink link = new MemoryLink(CppiModule);
            AsyncICppiV2Dispatcher dispatcher = new AsyncICppiV2Dispatcher(link);
            link.Push(new iCppiV2Telegram(1, 0x2A, new byte[] { 7 }).Telegram);
            System.Threading.Thread.Sleep(100);
            iCppiV2Telegram reply = dispatcher.Execute(new iCppiV2Telegram(1, 0x28, new byte[] { 1, 2 })) as iCppiV2Telegram;
            Assert.Equal(new byte[] { 2, 1 }, reply.Block);
            Assert.Equal(new byte[] { 7 }, dispatcher.ReadLastBurstData(true).Block);
            Assert.Null(dispatcher.ReadLastBurstData(true));
        }

        [Fact]
        public void AsciiReplyStatusAndBurstLines()
        {
            MemoryLink link = new MemoryLink(line =>
            {
                string text = Encoding.ASCII.GetString(line);
                return Encoding.ASCII.GetBytes(text == "01R:OVER::\r\n" ? "*P 1.5 kPa\r\n01!V1.02\r\n" : "01?BAD\r\n");
            });
            AsyncAsciiDispatcher dispatcher = new AsyncAsciiDispatcher(link);
            AsciiResponse reply = dispatcher.Execute(new AsciiCommand(1, "R:OVER::", false), new AsciiPolicy(500)) as AsciiResponse;
            Assert.False(AsciiResponse.IsNullOrNotNormalResponse(reply));
            Assert.Equal("V1.02", reply.Data);
            Assert.Equal("*P 1.5 kPa", dispatcher.ReadLastBurstData(false));
            Assert.True(AsciiResponse.IsNullOrNotNormalResponse(dispatcher.Execute(new AsciiCommand(1, "W:X", false)) as AsciiResponse));
            Assert.Null(dispatcher.Execute(new AsciiCommand(2, "R:OVER::", false), new AsciiPolicy(50)));
        }

        [Fact]
        public void LoaderResponseSumsAreChecked()
        {
            byte[] answer = CSTLoaderV2Telegram.Build(0x01, 0x81, 0x02, 0, Encoding.ASCII.GetBytes("V1.0"));
            MemoryLink link = new MemoryLink(frame => answer);
            CSTLoaderV2Dispatcher dispatcher = new CSTLoaderV2Dispatcher(link);
            CSTLoaderV2Response response = dispatcher.Execute(new CSTLoaderV2Command(0x81, 0x01, 0x02)) as CSTLoaderV2Response;
            Assert.True(response.IsOK());
            Assert.Equal("V1.0", Encoding.ASCII.GetString(response.Block));
            answer[answer.Length - 1] ^= 1;
            Assert.False((dispatcher.Execute(new CSTLoaderV2Command(0x81, 0x01, 0x02)) as CSTLoaderV2Response).IsOK());
        }

        [Fact]
        public void AcModuleFirmwareVersionIsAskedInCppiOnTheLoadersLink()
        {
            MemoryLink link = new MemoryLink(frame =>
            {
                iCppiV2Telegram command = iCppiV2Telegram.Parse(new List<byte>(frame));
                return command == null ? null : new iCppiV2Telegram(command.Address, command.Code, Encoding.ASCII.GetBytes("ACM V2.1.0.0\0")).Telegram;
            });
            global::App.Updater.ACM_CSTLoader loader = new global::App.Updater.ACM_CSTLoader("I2C9", 7, 61, 100000, 100);
            loader.Client = link;
            loader.Dispatcher = new CSTLoaderV2Dispatcher(link);
            iVersion version;
            Assert.True(loader.GetFirmwareVersion(out version));
            Assert.Equal(2, version.Major);
        }

        [Fact]
        public void ScpiParserMatchesHeaderFormsAndSplitsParameters()
        {
            ScpiParser parser = new ScpiParser();
            parser.AddCustomCommand("[SOURce]:VOLTage");
            parser.AddCustomCommand("SYSTem:LOG#?");
            parser.AddCustomCommand(":MY:CMD#1:CMD#2");
            CommandInfo[] infos = parser.GetCommandsInfo("volt 1.5,\"a,b\";:SOUR:VOLTAGE 2;SYST:LOG3?;SYST:LOG?;FOO:BAR;MY:CMD3:CMD");
            Assert.Equal(6, infos.Length);
            Assert.Equal(0, infos[0].IndexInCustomCommands);
            Assert.Equal(new[] { "1.5", "\"a,b\"" }, infos[0].ParamInfo.Select(p => p.Value).ToArray());
            Assert.Equal(0, infos[1].IndexInCustomCommands);
            Assert.Equal(new[] { 3 }, infos[2].NumericSuffix);
            Assert.Equal(new[] { 1 }, infos[3].NumericSuffix);
            Assert.Equal(CommandError.Undefined_header, infos[4].ErrorMessage);
            Assert.Equal(new[] { 3, 1 }, infos[5].NumericSuffix);
        }
    }
}
