/*
 * Runs a text command service. Raw bytes enter a ten-entry queue through WriteToCommandBuffer, and
 * a worker thread started by the constructor drains that queue in Go, offering each text first to
 * ProcessCommandHandle and then to ProcessCommand. ProcessCommand has ScpiParser split the text
 * into commands and runs the handler registered at each command's index. It then takes replies
 * from the out buffer and sends them to the client as one string. Errors go to an error queue and
 * set bits in status registers, whose enabled bits roll up into the status byte and its
 * RequestService bit.
 */
namespace SelreFen.Protocols.SCPI
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using SelreFen.Comm.Core;

    public class ScpiListener
    {
        /// <summary>
        /// Static, so echo formatting is switched on or off for every instance at once.
        /// </summary>
        private static bool echoEnabled;
        private ScpiParser scpiParser;
        /// <summary>
        /// Kept in step with the parser's custom command list: the handler at index i serves parser
        /// command i, and ProcessCommand looks handlers up by IndexInCustomCommands.
        /// </summary>
        private List<OnCommandEventHandler> CommandHandler;
        /// <summary>
        /// Last text passed to AddItemToErrorQueue; ProcessCommand clears it before each command,
        /// and the echo formatters print it after "ERROR".
        /// </summary>
        private string errorMessage;
        private List<string> errorQueue;
        /// <summary>
        /// -1 means the error queue has no limit.
        /// </summary>
        private int maxCountOfErrorQueue;
        private List<OutBufferElement> outBuffer;
        /// <summary>
        /// Tracks whether outBuffer has elements; each write sets it false and a read that takes
        /// the last element sets it true.
        /// </summary>
        private bool outBufferIsEmpty = true;
        private StatusByteRegister statusByte;
        private StatusByteEnableRegister statusByteEnable;
        private StandardEventStatusRegister standardEventStatus;
        private StandardEventStatusEnableRegister standardEventStatusEnable;
        private QuestionableDataStatusRegister questionableDataStatus;
        private QuestionableDataStatusEnableRegister questionableDataStatusEnable;
        private OperationStatusRegister operationStatus;
        private OperationStatusEnableRegister operationStatusEnable;
        public LogFunctionHandler LogInfo;
        public LogFunctionHandler LogError;
        public Action BeepAction;
        /// <summary>
        /// Set by WriteToCommandBuffer to wake Go when it is waiting on an empty queue.
        /// </summary>
        private AutoResetEvent listenEvent = new AutoResetEvent(false);
        private List<CommandBuffer> commandBuffer = new List<CommandBuffer>();
        /// <summary>
        /// Once commandBuffer holds this many entries, WriteToCommandBuffer drops new input.
        /// </summary>
        private int commandBufferSize = 10;
        /// <summary>
        /// Optional hook that Go tries before ProcessCommand; returning true means the text was
        /// handled and ProcessCommand is skipped.
        /// </summary>
        public Func<string, IClient, bool> ProcessCommandHandle = null;
        /// <summary>
        /// Guards commandBuffer, which callers of WriteToCommandBuffer and the worker thread both
        /// touch.
        /// </summary>
        private object syncObj = new object();
        public delegate void LogFunctionHandler(Type type, string message);

        /// <summary>
        /// Starts with every register clear and an unlimited error queue, then starts a thread
        /// running Go, so each instance built here gets its own worker.
        /// </summary>
        public ScpiListener()
        {
            this.scpiParser = new ScpiParser();
            this.CommandHandler = new List<OnCommandEventHandler>();
            this.errorQueue = new List<string>();
            this.outBuffer = new List<OutBufferElement>();
            this.maxCountOfErrorQueue = -1;
            this.statusByte = StatusByteRegister.None;
            this.statusByteEnable = StatusByteEnableRegister.None;
            this.standardEventStatus = StandardEventStatusRegister.None;
            this.standardEventStatusEnable = StandardEventStatusEnableRegister.None;
            this.questionableDataStatus = QuestionableDataStatusRegister.None;
            this.questionableDataStatusEnable = QuestionableDataStatusEnableRegister.None;
            this.operationStatus = OperationStatusRegister.None;
            this.operationStatusEnable = OperationStatusEnableRegister.None;
            Thread thread = new Thread(new ThreadStart(this.Go));
            thread.Start();
        }

        public static ScpiListener Entity
        {
            get
            {
                return entity;
            }
        }

        public static bool EchoEnabled
        {
            get
            {
                return echoEnabled;
            }
            set
            {
                echoEnabled = value;
            }
        }

        public int MaxCountOfErrorQueue
        {
            get
            {
                return this.maxCountOfErrorQueue;
            }
            set
            {
                this.maxCountOfErrorQueue = value;
            }
        }

        public bool OutBufferIsEmpty
        {
            get
            {
                return this.outBufferIsEmpty;
            }
        }

        /// <summary>
        /// Reports the kind of the oldest element, the one the next read returns; false when empty,
        /// which sends ProcessCommand down the text path.
        /// </summary>
        public bool OutBufferDataIsByte
        {
            get
            {
                if (!this.outBufferIsEmpty)
                {
                    return this.outBuffer[0].IsBytes;
                }
                return false;
            }
        }

        public StatusByteRegister StatusByte
        {
            get
            {
                return this.statusByte;
            }
            // RequestService is derived here and never taken from the caller: it is set only when
            // a bit in value is also enabled in statusByteEnable. Example: with ErrorQueue
            // enabled, assigning ErrorQueue stores ErrorQueue|RequestService; assigning None
            // stores None.
            set
            {
                value &= ~StatusByteRegister.RequestService;
                StatusByteEnableRegister register = this.statusByteEnable & ~StatusByteEnableRegister.RequestService;
                if (((int)value & (int)register) != 0)
                {
                    this.statusByte = value | StatusByteRegister.RequestService;
                }
                else
                {
                    this.statusByte = value;
                }
            }
        }

        public StatusByteEnableRegister StatusByteEnable
        {
            get
            {
                return this.statusByteEnable;
            }
            set
            {
                this.statusByteEnable = value;
            }
        }

        public StandardEventStatusRegister StandardEventStatus
        {
            get
            {
                return this.standardEventStatus;
            }
            // The StandardEvent summary bit is recomputed only when StandardEvent is enabled in
            // statusByteEnable; otherwise it keeps its earlier value. The update goes through the
            // StatusByte setter, so RequestService is recomputed too.
            set
            {
                this.standardEventStatus = value;
                if ((this.statusByteEnable & StatusByteEnableRegister.StandardEvent) != StatusByteEnableRegister.None)
                {
                    if (((int)this.standardEventStatus & (int)this.standardEventStatusEnable) != 0)
                    {
                        this.StatusByte |= StatusByteRegister.StandardEvent;
                    }
                    else
                    {
                        this.StatusByte &= ~StatusByteRegister.StandardEvent;
                    }
                }
            }
        }

        public StandardEventStatusEnableRegister StandardEventStatusEnable
        {
            get
            {
                return this.standardEventStatusEnable;
            }
            set
            {
                this.standardEventStatusEnable = value;
            }
        }

        public QuestionableDataStatusRegister QuestionableDataStatus
        {
            get
            {
                return this.questionableDataStatus;
            }
            // Same roll-up as StandardEventStatus, for the QuestionableData summary bit.
            set
            {
                this.questionableDataStatus = value;
                if ((this.statusByteEnable & StatusByteEnableRegister.QuestionableData) != StatusByteEnableRegister.None)
                {
                    if (((int)this.questionableDataStatus & (int)this.questionableDataStatusEnable) != 0)
                    {
                        this.StatusByte |= StatusByteRegister.QuestionableData;
                    }
                    else
                    {
                        this.StatusByte &= ~StatusByteRegister.QuestionableData;
                    }
                }
            }
        }

        public QuestionableDataStatusEnableRegister QuestionableDataStatusEnable
        {
            get
            {
                return this.questionableDataStatusEnable;
            }
            set
            {
                this.questionableDataStatusEnable = value;
            }
        }

        public OperationStatusRegister OperationStatus
        {
            get
            {
                return this.operationStatus;
            }
            // Same roll-up as StandardEventStatus, for the OperationStatus summary bit.
            set
            {
                this.operationStatus = value;
                if ((this.statusByteEnable & StatusByteEnableRegister.OperationStatus) != StatusByteEnableRegister.None)
                {
                    if (((int)this.operationStatus & (int)this.operationStatusEnable) != 0)
                    {
                        this.StatusByte |= StatusByteRegister.OperationStatus;
                    }
                    else
                    {
                        this.StatusByte &= ~StatusByteRegister.OperationStatus;
                    }
                }
            }
        }

        public OperationStatusEnableRegister OperationStatusEnable
        {
            get
            {
                return this.operationStatusEnable;
            }
            set
            {
                this.operationStatusEnable = value;
            }
        }

        /// <summary>
        /// Builds code,"name;command" from the parse error: the enum's numeric value, its name with
        /// underscores turned into spaces, then header and parameters. With an empty parameter
        /// part, "HEAD " is trimmed to "HEAD".
        /// </summary>
        private string FormatErrorMessage(CommandInfo info)
        {
            string errorName = info.ErrorMessage.ToString().Replace("_", " ");
            string commandText = string.Format("{0} {1}", info.HeaderPart, info.ParamPart);
            return string.Format("{0},\"{1};{2}\"", (int)info.ErrorMessage, errorName, commandText.Trim());
        }

        /// <summary>
        /// With a limit N, entries are added while the count stays below N-1, the Nth slot gets a
        /// fixed overflow entry, and later errors are dropped. Example, N=3: two messages are
        /// added, the third becomes "-350,\"Queue overflow\"", and the fourth is discarded. The
        /// message is always kept in errorMessage and the status bits are always updated; ErrorType
        /// values not listed leave the event register unchanged.
        /// </summary>
        public void AddItemToErrorQueue(string errorMessage, ErrorType errorType)
        {
            this.errorMessage = errorMessage;
            if ((this.maxCountOfErrorQueue == -1) || ((this.errorQueue.Count + 1) < this.maxCountOfErrorQueue))
            {
                this.errorQueue.Add(errorMessage);
            }
            else if ((this.errorQueue.Count + 1) == this.maxCountOfErrorQueue)
            {
                this.errorQueue.Add("-350,\"Queue overflow\"");
            }
            if ((this.statusByteEnable & StatusByteEnableRegister.ErrorQueue) !=
                StatusByteEnableRegister.None)
            {
                this.StatusByte |= StatusByteRegister.ErrorQueue;
            }
            if (errorType == ErrorType.CommandError)
            {
                this.StandardEventStatus |= StandardEventStatusRegister.CommandError;
            }
            else if (errorType == ErrorType.ExecutionError)
            {
                this.StandardEventStatus |= StandardEventStatusRegister.ExecutionError;
            }
            else if (errorType == ErrorType.DeviceSpecificError)
            {
                this.StandardEventStatus |= StandardEventStatusRegister.DeviceSpecificError;
            }
            else if (errorType == ErrorType.QueryError)
            {
                this.StandardEventStatus |= StandardEventStatusRegister.QueryError;
            }
        }

        /// <summary>
        /// Takes the most recently added entry, not the oldest. An empty queue yields "0,\"No
        /// error\"". Once the queue is empty, the ErrorQueue summary bit is cleared, but only while
        /// that bit is enabled.
        /// </summary>
        public string GetItemFromErrorQueue()
        {
            string errorEntry = string.Empty;
            if (this.errorQueue.Count > 0)
            {
                errorEntry = this.errorQueue[this.errorQueue.Count - 1];
                this.errorQueue.RemoveAt(this.errorQueue.Count - 1);
            }
            else
            {
                errorEntry = "0,\"No error\"";
            }
            if ((this.errorQueue.Count == 0) &&
                ((this.statusByteEnable & StatusByteEnableRegister.ErrorQueue) !=
                StatusByteEnableRegister.None))
            {
                this.StatusByte &= ~StatusByteRegister.ErrorQueue;
            }
            return errorEntry;
        }

        public void ClearErrorQueue()
        {
            this.errorQueue.Clear();
            if ((this.statusByteEnable & StatusByteEnableRegister.ErrorQueue) !=
                StatusByteEnableRegister.None)
            {
                this.StatusByte &= ~StatusByteRegister.ErrorQueue;
            }
        }

        public void WriteToOutBuffer(string data)
        {
            this.outBuffer.Add(new OutBufferElement(data, false));
            this.outBufferIsEmpty = false;
        }

        /// <summary>
        /// Null or empty arrays add nothing, so the buffer may stay empty.
        /// </summary>
        public void WriteToOutBuffer(byte[] data)
        {
            if ((data != null) && (data.Length > 0))
            {
                string base64 = Convert.ToBase64String(data);
                this.outBuffer.Add(new OutBufferElement(base64, true));
                this.outBufferIsEmpty = false;
            }
        }

        /// <summary>
        /// Decodes the oldest element from Base64; callers check OutBufferDataIsByte first, because
        /// a text element that is not valid Base64 makes Convert.FromBase64String throw. Returns
        /// null when empty.
        /// </summary>
        public byte[] ReadBytesFromOutBuffer()
        {
            if (!this.outBufferIsEmpty)
            {
                OutBufferElement element = this.outBuffer[0];
                this.outBuffer.RemoveAt(0);
                byte[] buffer = Convert.FromBase64String(element.Data);
                if (this.outBuffer.Count == 0)
                {
                    this.outBufferIsEmpty = true;
                }
                return buffer;
            }
            return null;
        }

        /// <summary>
        /// Returns the oldest element's Data as it is, so a byte element comes back as its Base64
        /// text; returns an empty string when empty.
        /// </summary>
        public string ReadStringFromOutBuffer()
        {
            if (!this.outBufferIsEmpty)
            {
                OutBufferElement element = this.outBuffer[0];
                this.outBuffer.RemoveAt(0);
                if (this.outBuffer.Count == 0)
                {
                    this.outBufferIsEmpty = true;
                }
                return element.Data;
            }
            return string.Empty;
        }

        /// <summary>
        /// Handler list and parser list must change together; adding to only one shifts every later
        /// index and runs the wrong handler.
        /// </summary>
        public void AddCommand(SCommand command)
        {
            this.CommandHandler.Add(command.Handler);
            this.scpiParser.AddCustomCommand(command.Command);
        }

        /// <summary>
        /// An index outside 0..Count is ignored; index equal to Count appends.
        /// </summary>
        public void InsertCommand(int index, SCommand command)
        {
            if ((index >= 0) && (index <= this.CommandHandler.Count))
            {
                this.CommandHandler.Insert(index, command.Handler);
                this.scpiParser.InsertCustomCommand(index, command.Command);
            }
        }

        public void AddCommands(SCommand[] commands)
        {
            foreach (SCommand command in commands)
            {
                this.CommandHandler.Add(command.Handler);
                this.scpiParser.AddCustomCommand(command.Command);
            }
        }

        /// <summary>
        /// Advancing index keeps the array's order in the inserted block.
        /// </summary>
        public void InsertCommands(int index, SCommand[] commands)
        {
            foreach (SCommand command in commands)
            {
                this.InsertCommand(index, command);
                index++;
            }
        }

        /// <summary>
        /// Returns false when the parser reports -1 for the header.
        /// </summary>
        public bool RemoveCommand(string head)
        {
            int index = this.FindCommandIndex(head);
            if (index == -1)
            {
                return false;
            }
            this.CommandHandler.RemoveAt(index);
            this.scpiParser.RemoveCustomCommandAt(index);
            return true;
        }

        /// <summary>
        /// Same removal as RemoveCommand, by position; out-of-range indexes return false.
        /// </summary>
        public bool RemoveCommandAt(int index)
        {
            if ((index < 0) || (index > (this.CommandHandler.Count - 1)))
            {
                return false;
            }
            this.CommandHandler.RemoveAt(index);
            this.scpiParser.RemoveCustomCommandAt(index);
            return true;
        }

        public CustomCommandInfo[] GetCommands()
        {
            return this.scpiParser.GetCustomCommands();
        }

        public CustomCommandInfo GetCommandAt(int index)
        {
            return this.scpiParser.GetCustomCommandAt(index);
        }

        public int FindCommandIndex(string head)
        {
            return this.scpiParser.FindCommandIndex(head);
        }

        public void AddUnit(UnitInfo unit)
        {
            this.scpiParser.AddCustomUnit(unit);
        }

        public void AddUnits(UnitInfo[] units)
        {
            foreach (UnitInfo info in units)
            {
                this.scpiParser.AddCustomUnit(info);
            }
        }

        public bool RemoveUnit(string unitName)
        {
            return this.scpiParser.RemoveCustomUnit(unitName);
        }

        public UnitInfo[] GetUnits()
        {
            return this.scpiParser.GetCustomUnits();
        }

        /// <summary>
        /// Runs the parsed commands in order and stops at the first one that fails. Returns false
        /// on a parse error or a handler exception. Every reply is collected in output and sent
        /// once at the end, so nothing is sent when output is empty.
        /// </summary>
        public bool ProcessCommand(string message, IClient client)
        {
            CommandInfo[] commandsInfo = this.scpiParser.GetCommandsInfo(message);
            bool success = true;
            StringBuilder output = new StringBuilder();
            foreach (CommandInfo info in commandsInfo)
            {
                this.errorMessage = string.Empty;
                if (info.ErrorMessage == CommandError.No_error)
                {
                    try
                    {
                        // Static, shared by all CommandInfo objects; set before each handler so
                        // the handler can reach the sender.
                        CommandInfo.Client = client;
                        info.Success = this.CommandHandler[info.IndexInCustomCommands](info);
                        // Only the oldest out-buffer element is taken per command, read from the
                        // static Entity instance. Bytes go straight to the client, ahead of the
                        // joined text reply.
                        if (this.OutBufferDataIsByte)
                        {
                            byte[] buffer = Entity.ReadBytesFromOutBuffer();
                            client.Send(buffer);
                        }
                        else
                        {
                            string data = Entity.ReadStringFromOutBuffer();
                            this.AppendDataToOutput(info, output, data);
                        }
                        // A handler that returns false stops the remaining commands; no error is
                        // queued on this path and success keeps its value.
                        if (info.Success)
                        {
                            continue;
                        }
                        break;
                    }
                    catch
                    {
                        info.Success = false;
                        string errorName = ExecutionError.Execution_error.ToString().Replace("_", " ");
                        string commandText = string.Format("{0} {1}", info.HeaderPart, info.ParamPart);
                        string errorEntry = string.Format("{0},\"{1};{2}\"", (int)ExecutionError.Execution_error, errorName, commandText.Trim());
                        success = false;
                        this.AddItemToErrorQueue(errorEntry, ErrorType.ExecutionError);
                        this.AppendErrorToOutput(info, output);
                        break;
                    }
                }
                // Reached only when the parser flagged the command, because the success path
                // continues and the exception path breaks first.
                success = false;
                this.AddItemToErrorQueue(this.FormatErrorMessage(info), ErrorType.CommandError);
                this.AppendErrorToOutput(info, output);
                break;
            }
            if (output.Length > 0)
                client.Send(output.ToString());
            return success;
        }

        /// <summary>
        /// A handler that accepts any command and reports success.
        /// </summary>
        public static bool DoNothing(CommandInfo commandInfo)
        {
            return true;
        }

        /// <summary>
        /// Adds text only in echo mode, and never when EchoState is -1, so a failed command is
        /// otherwise silent in the reply.
        /// </summary>
        public void AppendErrorToOutput(CommandInfo info, StringBuilder output)
        {
            if ((info.EchoState != -1) && (info.IsEcho || EchoEnabled))
            {
                if (output.Length > 0)
                {
                    output.Append(";");
                }
                output.Append(string.Format("{0},{1},{2}", info.HeaderPart, "ERROR", this.errorMessage));
            }
        }

        /// <summary>
        /// In echo mode every command gives an entry, e.g. header "FREQ" with data "100" gives
        /// "FREQ,OK,100". Otherwise only non-empty data is added. Entries are joined with ";".
        /// </summary>
        public void AppendDataToOutput(CommandInfo info, StringBuilder output, string data)
        {
            if ((info.EchoState != -1) && (info.IsEcho || EchoEnabled))
            {
                if (output.Length > 0)
                {
                    output.Append(";");
                }
                if (info.Success)
                    output.Append(string.Format("{0},{1},{2}", info.HeaderPart, "OK", data));
                else
                    output.Append(string.Format("{0},{1},{2}", info.HeaderPart, "ERROR", this.errorMessage));
            }
            else
            {
                if (string.IsNullOrEmpty(data)) return;
                if (output.Length > 0)
                {
                    output.Append(";");
                }
                output.Append(data);
            }
        }

        /// <summary>
        /// Rounds halves away from zero by shifting before truncation: 2.5 gives 3, -2.5 gives -3,
        /// -2.4 gives -2.
        /// </summary>
        public static int DecimalRound(float value)
        {
            if (value >= 0.0f)
            {
                return (int)(value + 0.5f);
            }
            return (int)(value - 0.5f);
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and trims whitespace, then NUL characters from both ends;
        /// null arguments or blank text are ignored. When the queue is full the input is dropped,
        /// and the overflow entry and beep happen only if BeepAction is set.
        /// </summary>
        public void WriteToCommandBuffer(byte[] buffer, IClient client)
        {
            string command;

            lock (syncObj)
            {
                if (buffer == null || client == null) return;

                command = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length).Trim().Trim('\0');
                if (string.IsNullOrEmpty(command)) return;

                if (this.commandBuffer.Count < this.commandBufferSize)
                {
                    this.commandBuffer.Add(new CommandBuffer(command, client));
                    this.listenEvent.Set();
                }
                else
                {
                    if (this.BeepAction != null)
                    {
                        this.BeepAction();
                        errorQueue.Add("-350,\"Queue overflow\"");
                    }
                }
            }
        }

        /// <summary>
        /// Worker loop: while entries are queued it handles the head entry, then sleeps 10 ms;
        /// otherwise it blocks on listenEvent until WriteToCommandBuffer signals.
        /// </summary>
        private void Go()
        {
            while (true)
            {
                if (this.commandBuffer.Count > 0)
                {
                    try
                    {
                        try
                        {
                            CommandBuffer cmdBuffer;
                            // Only peeks at the head; the entry stays queued until the finally
                            // block, so the queue still counts it as occupied while it runs.
                            lock (syncObj) cmdBuffer = commandBuffer[0];
                            if (cmdBuffer == null || cmdBuffer.Command == null || cmdBuffer.Client == null)
                            {
                                string error = string.Empty;
                                if (cmdBuffer == null) error = "cmdBuffer is null";
                                else error = string.Format("cmdBuffer.Command and .Client is null: {0}, {1}", (cmdBuffer.Command == null) ? "true" : "false", (cmdBuffer.Client == null) ? "true" : "false");

                                throw new NullReferenceException(error);
                            }

                            string command = cmdBuffer.Command;
                            IClient client = cmdBuffer.Client;
                            // Logs at most the first 200 characters of long commands.
                            if (command.Length > 200)
                            {
                                if (this.LogInfo != null)
                                    LogInfo(typeof(ScpiListener), string.Format("Remote: {0},{1}", client.ToString(), command.Substring(0, 200)));
                            }
                            else
                            {
                                if (this.LogInfo != null)
                                    LogInfo(typeof(ScpiListener), string.Format("Remote: {0},{1}", client.ToString(), command));
                            }
                            // ProcessCommand runs only when the hook is missing or returns false;
                            // the beep follows only if ProcessCommand also fails.
                            if (((ProcessCommandHandle == null) || !ProcessCommandHandle(command, client)) &&
                                !(ProcessCommand(command, client)))
                            {
                                if (this.BeepAction != null)
                                    this.BeepAction();
                            }
                        }
                        catch (System.Net.Sockets.SocketException exception)
                        {
                            // Socket and other exceptions are logged and not rethrown, so one bad
                            // entry does not stop the worker loop.
                            if (this.LogError != null) LogError(this.GetType(), string.Format("iComm: {0}, {1}", exception.Message, exception.ErrorCode));
                        }
                        catch (Exception exception)
                        {
                            if (this.LogError != null) LogError(this.GetType(), string.Format("iComm: {0}", exception.Message));
                        }
                    }
                    finally
                    {
                        // Removes the head even after an exception, so a failing entry cannot
                        // block the queue.
                        lock (syncObj) commandBuffer.RemoveAt(0);
                    }
                    Thread.Sleep(10);
                }
                else
                {
                    this.listenEvent.WaitOne();
                }
            }
        }

        /// <summary>
        /// Created by the static initializer, so its constructor starts the worker thread the first
        /// time the class is initialized.
        /// </summary>
        private static volatile ScpiListener entity = new ScpiListener();
    }
}
