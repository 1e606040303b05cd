using System;
using System.Reflection;
using SelreFen.IO.Log;
using SelreFen.Protocols.SCPI;

namespace VALBERA.Communication.SCPI
{
    /// <summary>
    /// The system commands of the remote command port: the common commands over ScpiListener's
    /// status registers and error queue, and SYSTem:ERRor. The application's commands are
    /// VALBERA.SCPI.SCPICommand's.
    /// </summary>
    public static class SCPICommand
    {
        /// <summary>
        /// Registers the system commands with ScpiListener and hands it the program's log.
        /// </summary>
        public static void InitialSystemCommands()
        {
            ScpiListener listener = ScpiListener.Entity;
            listener.LogInfo = LogHelper.WriteInfo;
            listener.LogError = LogHelper.WriteError;
            listener.AddCommands(new SCommand[]
            {
                new SCommand("*IDN?", QueryIdentification),
                new SCommand("*CLS", ClearStatus),
                new SCommand("*ESE", SetStandardEventStatusEnable),
                new SCommand("*ESE?", QueryStandardEventStatusEnable),
                new SCommand("*ESR?", QueryStandardEventStatus),
                new SCommand("*SRE", SetStatusByteEnable),
                new SCommand("*SRE?", QueryStatusByteEnable),
                new SCommand("*STB?", QueryStatusByte),
                new SCommand("SYSTem:ERRor[:NEXT]?", QueryError),
            });
        }

        /// <summary>
        /// "&lt;company&gt;,&lt;product&gt;,0,&lt;version&gt;" of the running program (no serial number is kept).
        /// </summary>
        private static bool QueryIdentification(CommandInfo commandInfo)
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            AssemblyCompanyAttribute company = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
            AssemblyName name = assembly.GetName();
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},0,{2}",
                company == null ? string.Empty : company.Company, name.Name, name.Version));
            return true;
        }

        /// <summary>
        /// Empties the error queue and the standard event status register.
        /// </summary>
        private static bool ClearStatus(CommandInfo commandInfo)
        {
            ScpiListener.Entity.ClearErrorQueue();
            ScpiListener.Entity.StandardEventStatus = StandardEventStatusRegister.None;
            return true;
        }

        private static bool SetStandardEventStatusEnable(CommandInfo commandInfo)
        {
            int value;
            if (!TryGetRegisterValue(commandInfo, out value))
                return false;
            ScpiListener.Entity.StandardEventStatusEnable = (StandardEventStatusEnableRegister)value;
            return true;
        }

        private static bool QueryStandardEventStatusEnable(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(((int)ScpiListener.Entity.StandardEventStatusEnable).ToString());
            return true;
        }

        /// <summary>
        /// The register is cleared by reading it.
        /// </summary>
        private static bool QueryStandardEventStatus(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(((int)ScpiListener.Entity.StandardEventStatus).ToString());
            ScpiListener.Entity.StandardEventStatus = StandardEventStatusRegister.None;
            return true;
        }

        private static bool SetStatusByteEnable(CommandInfo commandInfo)
        {
            int value;
            if (!TryGetRegisterValue(commandInfo, out value))
                return false;
            ScpiListener.Entity.StatusByteEnable = (StatusByteEnableRegister)value;
            return true;
        }

        private static bool QueryStatusByteEnable(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(((int)ScpiListener.Entity.StatusByteEnable).ToString());
            return true;
        }

        private static bool QueryStatusByte(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(((int)ScpiListener.Entity.StatusByte).ToString());
            return true;
        }

        /// <summary>
        /// The next entry of the error queue, "0,\"No error\"" when it is empty.
        /// </summary>
        private static bool QueryError(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(ScpiListener.Entity.GetItemFromErrorQueue());
            return true;
        }

        /// <summary>
        /// A register value 0-255; anything else is queued as -224 Illegal parameter value.
        /// </summary>
        private static bool TryGetRegisterValue(CommandInfo commandInfo, out int value)
        {
            value = 0;
            if (commandInfo.ParamInfo.Length == 1 && int.TryParse(commandInfo.ParamInfo[0].Value, out value) && value >= 0 && value <= 255)
                return true;
            string message = string.Format("{0},\"{1};{2}\"", (int)ExecutionError.Illegal_Parameter_Value,
                ExecutionError.Illegal_Parameter_Value.ToString().Replace("_", " "),
                string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart).Trim());
            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.ExecutionError);
            return false;
        }
    }
}
