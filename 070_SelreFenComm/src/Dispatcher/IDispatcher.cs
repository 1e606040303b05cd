using SelreFen.Comm.Core;

namespace SelreFen.Comm.Dispatcher
{
    /// <summary>
    /// Sends a command over a link and returns the reply, as its protocol's policy says.
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// The link commands go out on.
        /// </summary>
        IComm Client { get; }

        /// <summary>
        /// The policy used when a command comes without one.
        /// </summary>
        IPolicy DefaultPolicy { get; set; }

        /// <summary>
        /// Executes the command with the default policy.
        /// </summary>
        IResponse Execute(ICommand command);

        /// <summary>
        /// Executes the command with the given policy.
        /// </summary>
        IResponse Execute(ICommand command, IPolicy policy);

        /// <summary>
        /// Executes the command on the given link with the given policy.
        /// </summary>
        IResponse Execute(IComm client, ICommand command, IPolicy policy);
    }

    /// <summary>
    /// A command a dispatcher sends.
    /// </summary>
    public interface ICommand
    {
    }

    /// <summary>
    /// How a dispatcher waits for a reply (timeouts, text style).
    /// </summary>
    public interface IPolicy
    {
    }

    /// <summary>
    /// A reply a dispatcher returns.
    /// </summary>
    public interface IResponse
    {
    }
}
