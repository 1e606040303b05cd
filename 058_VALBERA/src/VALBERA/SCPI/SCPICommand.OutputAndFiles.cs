/*
 * Serves SCPI queries and commands for the current source channel's output settings, system
 * memory, disk space and the device file system: listing, existence checks, Base64 writes, reads,
 * zip extraction, deletion, INI-style settings and CRC or MD5 checks. Each handler takes a
 * CommandInfo, reads its positional ParamInfo values and either writes a reply with
 * ScpiListener.Entity.WriteToOutBuffer and returns true, or queues an error with
 * AddMessageToErrorQueue and returns false. Most path and settings parameters arrive wrapped in
 * one delimiter character at each end. Substring(1, Length - 2) strips them, so most handlers
 * reject values of two characters or fewer first.
 */
namespace VALBERA.SCPI
{
    using VALBERA.Module.ADCurrent.Channels;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.Base;
    using VALBERA.Module.ElectricM.Channels;
    using VALBERA.Module.ElectricS;
    using VALBERA.Module.ElectricS.Channels;
    using VALBERA.Module.Temperature;
    using VALBERA.Module.Temperature.Channels;
    using System;
    using System.Text;
    using System.Runtime.InteropServices;
    using SelreFen.Protocols.SCPI;
    using SelreFen.CRC;
    using SelreFen.OS;
    using System.IO;
    using SelreFen.IO.Log;
    using System.Security.Cryptography;
    using SelreFen.IO.Zip;
    using SelreFen.IO.Profile;
    using SelreFen.CRC;
    using VALBERA.UI.Base;
    using VALBERA.UI.HART;

    public partial class SCPICommand
    {
        // Output Port 相关指令
        #region Output Port

        private static bool GetOutputValue(CommandInfo commandInfo)
        {
            // Only "ES" and "TMS" pick a channel. Any other first parameter leaves it null, and
            // that ends in Execution_Error below.
            BaseChannel channel = null;
            switch (commandInfo.ParamInfo[0].Value)
            {
                case "ES":
                    channel = ElectricityS.Entity.CurrentChannel;
                    break;
                /* 温度-Source */
                case "TMS":
                    channel = Temperature.Entity.CurrentSChannel;
                    break;
                default:
                    break;
            }
            // Null also covers a recognised module that has no current channel, so both cases give
            // the same error.
            if (channel == null)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }
            else
            {
                string result = string.Empty;
                // The reply is a comma-separated list whose field count depends on the function
                // type. The first field is always FunctionTypes.FirstName of the type.
                switch (channel.FunctionType)
                {
                    #region 电流-Source
                    case FunctionType.ES_mA:
                    case FunctionType.ES_Percent:
                    case FunctionType.ES_CTOut_HartCurrentOut:
                    case FunctionType.ES_V:
                    case FunctionType.ES_mV:
                    case FunctionType.ES_Ohm:
                        ElectricSChannel r_S1 = (ElectricSChannel)channel;
                        // Three fields: name, target in display unit and unit id. A 12 mA target
                        // gives "<name>,12,<unit id>".
                        result = string.Format("{0},{1},{2}", FunctionTypes.FirstName(r_S1.FunctionType), r_S1.TargetInDisplayUnit, r_S1.Unit.Id);
                        break;
                    case FunctionType.ES_Pulse:
                        ElectricSChannel r_S2 = (ElectricSChannel)channel;
                        // Pulse output has no unit field, so the reply has only name and target.
                        result = string.Format("{0},{1}", FunctionTypes.FirstName(r_S2.FunctionType), r_S2.TargetInDisplayUnit);
                        break;
                    case FunctionType.ES_Diod_Test:
                    case FunctionType.Diode_Test:
                    case FunctionType.Continuity_Test:
                        // These test functions report the live PV text and the PV's unit, not a
                        // target. They use BaseChannel members only, so no cast is needed.
                        result = string.Format("{0},{1},{2}", FunctionTypes.FirstName(channel.FunctionType), channel.PVText, channel.PV.Unit.Id);
                        break;
                    #endregion
                    #region 温度-Source
                    case FunctionType.TS_RTD:
                        RTD_SChannel r_S5 = (RTD_SChannel)channel;
                        // A sensor that converts to temperature adds a fourth field: the channel's
                        // Target property, placed after the display-unit value and unit id.
                        if (r_S5.Sensor.IsTemperatureConvertible)
                        {
                            result = string.Format("{0},{1},{2},{3}", FunctionTypes.FirstName(r_S5.FunctionType), r_S5.TargetInDisplayUnit, r_S5.Unit.Id, r_S5.Target);
                        }
                        else
                        {
                            result = string.Format("{0},{1},{2}", FunctionTypes.FirstName(r_S5.FunctionType), r_S5.TargetInDisplayUnit, r_S5.Unit.Id);
                        }
                        break;
                    case FunctionType.TS_TC:
                        TC_SChannel r_S6 = (TC_SChannel)channel;
                        if (r_S6.Sensor.IsTemperatureConvertible)
                        {
                            // The CJC part itself holds a comma, so a convertible thermocouple
                            // reply has seven items: name, display target, unit id, Target, the
                            // literal "mV", CJC value text and CJC unit id.
                            string cjc = string.Format("{0},{1}", r_S6.CjcChannel.CurrentCjc.ValueText, r_S6.CjcChannel.CurrentCjc.Unit.Id);
                            result = string.Format("{0},{1},{2},{3},{4},{5}", FunctionTypes.FirstName(r_S6.FunctionType), r_S6.TargetInDisplayUnit, r_S6.Unit.Id, r_S6.Target, "mV", cjc);
                        }
                        else
                        {
                            result = string.Format("{0},{1},{2}", FunctionTypes.FirstName(r_S6.FunctionType), r_S6.TargetInDisplayUnit, r_S6.Unit.Id);
                        }
                        break;
                    #endregion
                    // Any other function type on the selected channel is an execution error, and
                    // nothing is written to the output buffer.
                    default:
                        AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                        return false;
                }
                // Written only after one of the format cases above has set result.
                ScpiListener.Entity.WriteToOutBuffer(result);
                return true;
            }
        }

        /// <summary>
        /// 请求输出端口功能。
        /// </summary>
        private static bool GetOutputFunction(CommandInfo commandInfo)
        {
            // Uses the same channel selection as GetOutputValue, but replies with the function's
            // first name only.
            BaseChannel channel = null;
            switch (commandInfo.ParamInfo[0].Value)
            {
                case "ES":
                    channel = ElectricityS.Entity.CurrentChannel;
                    break;
                /* 温度-Source */
                case "TMS":
                    channel = Temperature.Entity.CurrentSChannel;
                    break;
                default:
                    break;
            }
            if (channel == null)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer(FunctionTypes.FirstName(channel.FunctionType));
                return true;
            }
        }

        #endregion


        // 用于系统相关指令
        #region
        private static bool QueryMMemoryFreeSize(CommandInfo commandInfo)
        {
            OSMemoryStatus ms = new OSMemoryStatus();
            // Windows memory status calls expect the caller to set dwLength to the structure's
            // size before the call.
            ms.dwLength = Marshal.SizeOf(ms);

            Native.GlobalMemoryStatusCE(ref ms);
            // The reply is available memory, then used memory computed as total minus available.
            // With 67108864 total and 20971520 available, it is "20971520,46137344".
            string data = string.Format("{0},{1}", ms.dwAvailPhys, ms.dwTotalPhys - ms.dwAvailPhys);
            ScpiListener.Entity.WriteToOutBuffer(data);
            return true;

        }

        private static bool QueryDiskFreeSize(CommandInfo commandInfo)
        {
            // Strips the enclosing delimiters to get the path that is passed to the native disk
            // query.
            string path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            ulong all = 0, used = 0, free = 0;
            if (!Native.GetDiskFreeSpaceEx(path, ref all, ref used, ref free))
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            // The reply gives the variable named free first and then the one named used. It does
            // not include the total.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", free, used));
            return true;

        }

        private static bool QueryMMemoryCatalog(CommandInfo commandInfo)
        {
            // Default directory, used when the parameter is empty.
            string path = "FlashDisk";
            //无参返回flash目录
            if (commandInfo.ParamInfo[0].Value != string.Empty)
            {
                // A non-empty value of two characters or fewer is rejected as an illegal value. It
                // does not fall back to the default.
                if (commandInfo.ParamInfo[0].Value.Length>2)
                {
                    path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Illegal_Parameter_Value, commandInfo);
                    return false;
                }
            }

            DirectoryInfo info = new DirectoryInfo(path);
            if (!info.Exists)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            // Lists immediate children only. Each subdirectory's size comes from the recursive
            // DirSize.
            FileSystemInfo[] fsInfos = info.GetFileSystemInfos();
            string data = string.Empty;
            long size = 0;
            foreach (FileSystemInfo fsInfo in fsInfos)
            {
                if (fsInfo is DirectoryInfo)
                {
                    long tmpsize = DirSize((DirectoryInfo)fsInfo);
                    // Each entry starts with a comma, so the total can be put in front afterwards
                    // without joining logic.
                    data += string.Format(",\"{0}\",\"DIRECTORY\",{1}", fsInfo.Name, tmpsize);
                    size += tmpsize;
                }
                else
                {
                    data += string.Format(",\"{0}\",\"FILE\",{1}", fsInfo.Name, ((FileInfo)fsInfo).Length);
                    size += ((FileInfo)fsInfo).Length;
                }
            }
            // A 100-byte file "a.txt" and a directory "D" holding 50 bytes give
            // 150,"a.txt","FILE",100,"D","DIRECTORY",50, with entries in enumeration order. An
            // empty directory replies "0".
            data = size.ToString() + data;
            ScpiListener.Entity.WriteToOutBuffer(data);
            return true;

        }

        private static bool QueryFileIsExist(CommandInfo commandInfo)
        {
            string strFile = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_Parameter_Value, commandInfo);
                return false;
            }

            bool ret = File.Exists(strFile);
            // bool.ToString gives "True" or "False". Upper-casing makes the reply "TRUE" or
            // "FALSE".
            ScpiListener.Entity.WriteToOutBuffer(ret.ToString().ToUpper());
            return true;
        }

        private static bool QueryDirectoryIsExist(CommandInfo commandInfo)
        {
            string strFile = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_Parameter_Value, commandInfo);
                return false;
            }

            bool ret = Directory.Exists(strFile);
            // Same reply format as the file check. Directory.Exists is false for a path that names
            // a file.
            ScpiListener.Entity.WriteToOutBuffer(ret.ToString().ToUpper());
            return true;
        }

        /// <summary>
        /// Replaces or extends an existing file with Base64-decoded bytes. This handler never
        /// creates a file.
        /// </summary>
        private static bool WriteFile(CommandInfo commandInfo)
        {
            string strFile = string.Empty;

            if (!(commandInfo.ParamInfo[0].Value.Length > 2))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            // The file must already exist. FileMode.Truncate also requires an existing file.
            if (!File.Exists(strFile))
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
                return false;
            }

            FileMode m = FileMode.Truncate;
            string strData = commandInfo.ParamInfo[1].Value;
            // Empty data is rejected before decoding, so this handler cannot be used to empty a
            // file.
            if (string.IsNullOrEmpty(strData))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }
            // Only the exact spelling "APPend" switches to append. Any other third value truncates
            // first.
            if (commandInfo.ParamInfo[2].Value == "APPend")
            {
                m = FileMode.Append;
            }

            byte[] buffer = Convert.FromBase64String(strData);
            FileStream fs = new FileStream(strFile, m, FileAccess.Write);
            using (fs)
            {
                // Logs the decoded byte count before writing.
                LogHelper.WriteInfo(typeof(SCommand), buffer.Length.ToString());
                fs.Write(buffer, 0, buffer.Length);
            }

            return true;
        }

        private static bool ReadFile(CommandInfo commandInfo)
        {
            string strFile = string.Empty;

            if (!(commandInfo.ParamInfo[0].Value.Length > 2))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);

            if (File.Exists(strFile))
            {
                string fileText = string.Empty;
                FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                using (fs)
                {

                    // The whole file is decoded as UTF-8 and returned as one text reply.
                    StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                    using (sr)
                    {
                        fileText = sr.ReadToEnd();
                    }
                }

                ScpiListener.Entity.WriteToOutBuffer(fileText);
                return true;

            }
            AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
            return false;

        }

        private static bool UnpackFile(CommandInfo commandInfo)
        {
            string strFile = string.Empty;
            string source = string.Empty;
            string password = string.Empty;
            // Both the archive path and the destination must be longer than two characters. The
            // password is optional and stays empty when not given.
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }


            if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
            {
                password = commandInfo.ParamInfo[2].Value;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            source = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            if (File.Exists(strFile))
            {
                // The destination is created before extraction, so it remains even if extraction
                // fails.
                if (!Directory.Exists(source))
                {
                    Directory.CreateDirectory(source);
                }
                ZipHelper z = new ZipHelper();
                // ZipHelper.Extract's result alone decides success. A successful unpack writes no
                // reply.
                bool extracted = z.Extract(strFile, password, source);
                if (extracted)
                {
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
            return false;

        }

        private static bool DeleteFile(CommandInfo commandInfo)
        {
            string strFile = string.Empty;

            if (!(commandInfo.ParamInfo[0].Value.Length > 2))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            // File.Exists is false for a directory, so giving a directory path reports
            // File_Name_Not_Found.
            if (File.Exists(strFile))
            {
                File.Delete(strFile);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
            return false;
        }

        private static bool DeleteDirectory(CommandInfo commandInfo)
        {
            string strFile = string.Empty;

            if (!(commandInfo.ParamInfo[0].Value.Length > 2))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (Directory.Exists(strFile))
            {
                // Any second value except "0", including an empty one, deletes the directory with
                // its contents. With "0", Directory.Delete throws IOException if the directory is
                // not empty.
                bool recursive = commandInfo.ParamInfo[1].Value != "0";
                Directory.Delete(strFile, recursive);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
            return false;
        }


        private static bool WriteToConfigFile(CommandInfo commandInfo)
        {
            string fileLoc = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            fileLoc = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            // The second parameter, once stripped, carries the Section, Key and Value fields,
            // which iProfile.GetValueFrom extracts by name.
            string paramStr = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);

            iProfile profile = new iProfile(fileLoc);
            string section = iProfile.GetValueFrom(paramStr, "Section");
            string value = iProfile.GetValueFrom(paramStr, "Value");
            string key = iProfile.GetValueFrom(paramStr, "Key");
            // The target file is not checked for existence first. SetValue's boolean result alone
            // decides between success and Execution_Error.
            if (!profile.SetValue(section, key, value))
            {
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 从配置文件中Read数据
        /// </summary>
        private static bool ReadFromConfigFile(CommandInfo commandInfo)
        {
            string fileLoc = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            fileLoc = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string paramStr = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);

            // The file must exist before CheckSectionKey opens it.
            if (!File.Exists(fileLoc))
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
                return false;
            }
            string section = iProfile.GetValueFrom(paramStr, "Section");
            string key = iProfile.GetValueFrom(paramStr, "key");
            iProfile profile = new iProfile(fileLoc);

            //CheckSectionKey 未考虑注释掉的部分， 只检验合法与否
            int ret = CheckSectionKey(fileLoc, section, key);
            // 1 means the section is missing and 2 means the key is missing. 0 reads the value and
            // replies with it in double quotes, so a stored 5 replies "5" with its quotes.
            switch (ret)
            {
                case 1:
                    AddMessageToErrorQueue(CustomError.Setion_name_not_found, commandInfo);
                    return false;
                case 2:
                    AddMessageToErrorQueue(CustomError.Key_name_not_found, commandInfo);
                    return false;
                default:
                    string s = profile.GetValue(section, key);
                    ScpiListener.Entity.WriteToOutBuffer(string.Format("\"{0}\"", s));
                    return true;
            }
        }

        /// <summary>
        /// Decodes a Base64 chunk, checks its CRC-16 against the third parameter and then appends
        /// it, creating the file and its directory if needed. Repeated calls build a file chunk by
        /// chunk, in order.
        /// </summary>
        private static bool WriteFileWiCheck(CommandInfo commandInfo)
        {
            string strFile = string.Empty;

            if (!(commandInfo.ParamInfo[0].Value.Length > 2))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);

            FileStream fs = null;
            try
            {
                // Bad Base64, a non-numeric or out-of-range CRC, and I/O failures all throw here
                // and become Execution_Error in the catch.
                byte[] buffer = Convert.FromBase64String(commandInfo.ParamInfo[1].Value);

                // The CRC is given in decimal, 0 to 65535. A CRC of 0x1234 is sent as "4660".
                ushort localCRC = ushort.Parse(commandInfo.ParamInfo[2].Value);
                // The cast keeps the low 16 bits of Sum, the same way QueryFileMD5 computes its
                // CRC reply.
                ushort crc = (ushort)(new CRCEntity(CRCCoding.TX_CRC_16).Sum(buffer));
                if (localCRC != crc)
                {
                    AddMessageToErrorQueue(CustomError.Data_CRC_Error, commandInfo);
                    return false;
                }
                FileMode m = FileMode.Append;
                if (!File.Exists(strFile))
                {
                    // GetDirectoryName is empty for a bare file name, so no directory is created
                    // in that case.
                    string strDicPath = Path.GetDirectoryName(strFile);
                    if (strDicPath.Length > 0) Directory.CreateDirectory(strDicPath);
                    fs = new FileStream(strFile, FileMode.Create);
                }
                else
                {
                    fs = new FileStream(strFile, m);
                }

                // Returning from inside try still runs finally, which closes the stream on both
                // success and failure.
                fs.Write(buffer, 0, buffer.Length);
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        private static bool QueryFileMD5(CommandInfo commandInfo)
        {
            string strFile = string.Empty;

            if (!(commandInfo.ParamInfo[0].Value.Length > 2))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            strFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);


            if (File.Exists(strFile))
            {
                // The whole file is loaded into one buffer the size of the file before hashing.
                FileStream file = new FileStream(strFile, FileMode.Open);
                byte[] buffer = new byte[file.Length];
                file.Read(buffer, 0, buffer.Length);
                file.Close();

                // "MD5", in any case, sends the raw 16-byte hash through the byte-array overload.
                // Any other value, including empty, replies with the CRC-16 as decimal text.
                if (commandInfo.ParamInfo[1].Value.ToUpper() == "MD5")
                {
                    MD5 md5 = MD5.Create();
                    byte[] hash = md5.ComputeHash(buffer, 0, buffer.Length);
                    ScpiListener.Entity.WriteToOutBuffer(hash);
                }
                else
                {
                    ushort crc = (ushort)(new CRCEntity(CRCCoding.TX_CRC_16).Sum(buffer));
                    ScpiListener.Entity.WriteToOutBuffer(crc.ToString());
                }
                return true;
            }

            AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
            return false;

        }

        private static bool QueryUsbDirectory(CommandInfo commandInfo)
        {
            int count = Native.GetUsbDiskCount();
            string[] volumes = Native.GetUsbDiskVolumes();
            StringBuilder stringBuilder = new StringBuilder();

            // The reply is the count, then each volume name, each followed by ';'. Two volumes
            // give "2;<vol1>;<vol2>;", and none gives "0;".
            stringBuilder.Append(count.ToString() + ";");
            foreach (string name in volumes)
            {
                stringBuilder.Append(name + ";");
            }

            ScpiListener.Entity.WriteToOutBuffer(stringBuilder.ToString());
            return true;
        }

        #endregion

        /// <summary>
        /// Adds the lengths of the files directly in d, then recurses into every subdirectory. A
        /// 10-byte file plus a subfolder holding 5 bytes gives 15.
        /// </summary>
        private static long DirSize(DirectoryInfo d)
        {
            long count = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                count += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                count += DirSize(di);
            }
            return count;
        }


        /// <summary>
        /// 根据段落名寻找到键，如果段落和键均存在，返回0；
        /// 如果段落存在但键不存在返回2；如果段落和键均不存在，返回1.
        /// </summary>
        private static int CheckSectionKey(string file, string section, string key)
        {
            //查找是否存在指定的Section,然后在Section后的行中进行搜索
            StreamReader sr = File.OpenText(file);
            // The whole file is read into one string before the line scan.
            string value = sr.ReadToEnd();
            sr.Close();
            // CRLF is turned into LF first. The split below still separates any lone CR or LF.
            value = value.Replace("\r\n", "\n");

            string[] arr = value.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            if (arr != null && arr.Length > 0)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    // Tabs are removed anywhere in the line, but spaces are not trimmed. The
                    // header must equal "[section]" exactly, ignoring case.
                    string item = arr[i].Replace("\t", string.Empty);
                    // Only the first matching header is checked, because every path inside
                    // returns. A later duplicate section is never searched.
                    if (item.Equals(string.Format("[{0}]", section), StringComparison.InvariantCultureIgnoreCase))
                    {
                        //开始验证是否存在Key
                        for (int k = i + 1; k < arr.Length; k++)
                        {
                            //Section level item,dose not exist value.
                            item = arr[k].Replace("\t", string.Empty);
                            // Reaching the next header ends the section, so the key is reported
                            // missing with 2.
                            if (item.StartsWith("[") && item.EndsWith("]"))
                            {
                                //没有找到对应的key,不返回默认值.
                                return 2;
                            }

                            // A line without '=' yields one element, so the whole trimmed line is
                            // compared with the key.
                            string[] v = item.Split(new char[] { '=' });
                            if (v != null)
                            {
                                v[0] = v[0].Trim();
                                if (v[0].Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    //验证一切均正常
                                    return 0;
                                }
                            }
                        }
                        //没有找到对应的key,不返回默认值.
                        return 2;
                    }
                }
            }
            // Reached when no line matches the section header, including for an empty file.
            return 1;
        }

        private static bool IsCalibratorMode
        {
            // True only when the channel manager is in Calibrator mode.
            get { return ChannelManager.Entity.Mode == ManagerMode.Calibrator; }
        }

        private static bool IsMCHOnline
        {
            get
            {
                // Checks only the first slot of CurrentChannels. It counts as online whenever that
                // slot is non-null.
                BaseChannel channel = ChannelManager.Entity.CurrentChannels[0];
                return !(channel == null);
            }
        }
    }
}
