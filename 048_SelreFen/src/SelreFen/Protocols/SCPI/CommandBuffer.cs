using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// A received command line waiting in ScpiListener's queue, with the client to answer.
    /// </summary>
    public class CommandBuffer
    {
        public CommandBuffer(string command, IClient client)
        {
            this.Command = command;
            this.Client = client;
        }

        public string Command { get; private set; }

        public IClient Client { get; private set; }
    }

    /// <summary>
    /// Carries out one parsed command; false stops the rest of the line.
    /// </summary>
    public delegate bool OnCommandEventHandler(CommandInfo commandInfo);

    /// <summary>
    /// A unit the parser knows by name.
    /// </summary>
    public class UnitInfo
    {
        public UnitInfo(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
