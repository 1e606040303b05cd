using System;
using System.IO;
using System.Text.RegularExpressions;
using SelreFen.Protocols.SCPI;
using SelreFen.IO.Log;
using VALBERA.Module.Pressure;

namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// "&lt;slot&gt;:&lt;module command&gt;", e.g. "2:MEAS?": the slot is the module's bus address.
        /// </summary>
        private static readonly Regex _ForwardModuleCommandRegex = new Regex(@"^\d+:");

        /// <summary>
        /// "UPDate:&lt;file name&gt;,&lt;Base64 of the package&gt;": a package sent over the remote port.
        /// </summary>
        private static readonly Regex _ForwardToUpdateCommandRegex = new Regex(@"^UPD(ATE)?:", RegexOptions.IgnoreCase);

        /// <summary>
        /// Sends commandText to the external pressure module whose address is slot and writes its
        /// reply data to the out buffer; nothing is written when no such module is there.
        /// </summary>
        public static void FwModuleCommand(byte slot, string commandText)
        {
            ExternalModules modules = ExternalModules.Entity;
            PModuleCommands commands = null;
            if (modules.ExtPA != null && modules.ExtPA.PMCommands.Address == slot)
                commands = modules.ExtPA.PMCommands;
            else if (modules.ExtPB != null && modules.ExtPB.PMCommands.Address == slot)
                commands = modules.ExtPB.PMCommands;
            if (commands == null)
                return;

            string data;
            commands.ForwardCommand(commandText, out data);
            ScpiListener.Entity.WriteToOutBuffer(data);
        }

        /// <summary>
        /// Saves the package of commandText ("&lt;file name&gt;,&lt;Base64 data&gt;") under
        /// FilePath.AppUpdateZipPath, where the update screen looks for it. False when the text is
        /// not of that form or the file can't be written.
        /// </summary>
        private static bool DownloadUpdateZip(string commandText)
        {
            int comma = commandText.IndexOf(',');
            if (comma <= 0)
                return false;
            try
            {
                string name = Path.GetFileName(commandText.Substring(0, comma).Trim());
                byte[] data = Convert.FromBase64String(commandText.Substring(comma + 1).Trim());
                Directory.CreateDirectory(VALBERA.Core.FilePath.AppUpdateZipPath);
                File.WriteAllBytes(Path.Combine(VALBERA.Core.FilePath.AppUpdateZipPath, name), data);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(typeof(SCPICommand), ex.Message);
                return false;
            }
        }
    }
}
