/*
 * Finds firmware .bin files for the fieldbus communication module, reads the version text stored
 * in the first 64 bytes of each file, and downloads a chosen file to the module through the IPC
 * API. An update runs in a fixed order. It reads the version and picks the FF or PA type from its
 * first two characters, reads the whole file, creates the IPC client, initialises the serial port
 * and resets the module. It then sends the 144-byte header, streams the rest in 136-byte segments,
 * ends the download and resets again. Progress is kept in one static byte that the get and set
 * methods share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelreFen.IO.Log;
using System.Text;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// 现场总线模块固件更新
    /// </summary>
    public class FieldbusFirmwareUpdate
    {
        /// <summary>
        /// Firmware folder under the application startup directory; FileRootPath exposes it
        /// read-only.
        /// </summary>
        static string fileRootPath = SelreFen.OS.Utility.StartupPath + @"\FieldbusService\FFPAFirmware";
        /// <summary>
        /// 总线固件存储路径
        /// </summary>
        static public string FileRootPath
        {
            get { return FieldbusFirmwareUpdate.fileRootPath; }
        }
        /// <summary>
        /// Number of bytes read from the start of a file to find its version. Offset 0 must hold
        /// the marker byte 0x50, and the version text runs from offset 4 to the first zero byte, so
        /// it is at most 60 bytes long.
        /// </summary>
        private const int firmwareVersionMaxLen = 64;
        /// <summary>
        /// The first 144 bytes of a file go to CommModuleFirmwareInitDownload as the header; the
        /// remainder is sent in 136-byte segments, and the last segment may be shorter.
        /// </summary>
        private const int FIRMWARE_HEADER_LEN = 144;
        private const int FIRMWARE_SEGMENT_LEN = 136;
        /// <summary>
        /// Update progress in percent, 0 to 100. It is static, so every caller of the class shares
        /// it, and it is set to 0 when segment transfer starts.
        /// </summary>
        private static byte m_unProgress = 0;

        /// <summary>
        /// 获取固件列表
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        static public List<string> GetFieldbusFirmwarePathList(string strFilePath)
        {
            // Only the top directory is searched, and nothing here catches the exception
            // DirectoryInfo.GetFiles throws when the directory does not exist.
            List<string> fileList = new List<string>();
            DirectoryInfo directoryInfo = new DirectoryInfo(strFilePath);
            FileInfo[] fileInfos = directoryInfo.GetFiles("*.bin");
            foreach (FileInfo fileInfo in fileInfos)
            {
                fileList.Add(fileInfo.FullName);
            }
            return fileList;
        }

        /// <summary>
        /// 获取固件版本信息
        /// </summary>
        /// <param name="listFilePath"></param>
        /// <returns></returns>
        static public Dictionary<string, string> GetFieldbusFirmwareVersionInfo(List<string> listFilePath)
        {
            // Maps version text to file path. Files that cannot be read, are shorter than 64 bytes
            // or lack the 0x50 marker are left out. A null or empty input list returns null, not
            // an empty dictionary.
            Dictionary<string, string> firmwaveList = new Dictionary<string, string>();
            if (listFilePath != null && listFilePath.Count > 0)
            {
                foreach (string item in listFilePath)
                {
                    byte[] fileFirmwareInfo = ReadFirmwareBytes(item, firmwareVersionMaxLen);
                    byte[] v = new byte[firmwareVersionMaxLen];
                    byte vByte = 0;
                    //当读取的数据为64字节时并匹配固件的特殊标记
                    if (fileFirmwareInfo != null && fileFirmwareInfo.Length == firmwareVersionMaxLen && fileFirmwareInfo[0] == 0x50)
                    {
                        // Copies bytes from offset 4 up to the first zero. For example, if offsets
                        // 4 to 9 are non-zero and offset 10 is zero, vByte is 6 and those six
                        // bytes are decoded as UTF-8.
                        for (int i = 4; i < fileFirmwareInfo.Length; i++)
                        {
                            if (fileFirmwareInfo[i] != 0)
                            {
                                v[i - 4] = fileFirmwareInfo[i];
                                vByte++;
                            }
                            else
                                break;
                        }
                    }
                    if (vByte > 0)
                    {
                        string version = Encoding.UTF8.GetString(v, 0, vByte);
                        // When two files carry the same version text, the first file found
                        // is kept.
                        if (!firmwaveList.ContainsKey(version))
                            firmwaveList.Add(version, item);
                    }
                }
                return firmwaveList;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取IPA固件包文件的固件版本信息
        /// </summary>
        /// <param name="listFilePath"></param>
        /// <returns></returns>
        static private string GetFieldbusFirmwareVersionInfo(string listFilePath)
        {
            // Single-file form of the parsing above. It returns null when the file cannot be read,
            // has no marker or has empty version text.
            byte[] fileFirmwareInfo = ReadFirmwareBytes(listFilePath, firmwareVersionMaxLen);
            if (fileFirmwareInfo == null)
                return null;
            byte[] v = new byte[firmwareVersionMaxLen];
            byte vByte = 0;
            //当读取的数据为64字节时并匹配固件的特殊标记
            if (fileFirmwareInfo.Length == firmwareVersionMaxLen && fileFirmwareInfo[0] == 0x50)
            {
                for (int i = 4; i < fileFirmwareInfo.Length; i++)
                {
                    if (fileFirmwareInfo[i] != 0)
                    {
                        v[i - 4] = fileFirmwareInfo[i];
                        vByte++;
                    }
                    else
                        break;
                }
            }
            if (vByte > 0)
            {
                return Encoding.UTF8.GetString(v, 0, vByte);
            }
            else
                return null;
        }

        /// <summary>
        /// 判断是否为当前固件版本
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <param name="updateFirmwareVersion"></param>
        /// <returns></returns>
        static public bool IsCurrentFirmwareVersion(FieldbusType fieldbusType, string updateFirmwareVersion)
        {
            // Reads both version strings directly from FieldbusIpcApi, without the IPC creation,
            // init and reset steps that GetFieldbusVersionInfo below performs. A failed query
            // returns false.
            string FFVersionInfo = null;
            string PAVersionInfo = null;
            short ret = FieldbusIpcApi.GetFieldbusVersionInfo(ref FFVersionInfo, ref PAVersionInfo);
            if (ret == (short)ErrorCodeAPI.FieldbusNoError)
            {
                if (fieldbusType == FieldbusType.FOUNDATION_FIELDBUS)
                {
                    LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "CommModule firmware version after upgrade: " + FFVersionInfo);
                    return updateFirmwareVersion == FFVersionInfo;
                }
                else
                {
                    // Any type other than FOUNDATION_FIELDBUS is compared with the PA version
                    // string.
                    LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "CommModule firmware version after upgrade: " + PAVersionInfo);
                    return updateFirmwareVersion == PAVersionInfo;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// 获取CommModule中的CommModuleVersionInfo信息
        /// </summary>
        /// <param name="FFVersionInfo"></param>
        /// <param name="PAVersionInfo"></param>
        /// <returns></returns>
        static public short GetFieldbusVersionInfo(ref string FFVersionInfo, ref string PAVersionInfo)
        {
            // Return codes: -1 when the IPC client cannot be created or an exception is thrown, -2
            // when serial-port init fails, -3 when the reset fails; otherwise the API's own
            // result.
            short ret = -1;
            try
            {
                if (FieldbusService.FieldbusClientIpcCreateProc() != 0)
                {
                    return ret;
                }
                if (!FieldbusService.FieldbusCommModuleInit(FieldbusService.SerialPortNum))
                {
                    LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "FieldbusCommModuleInit Faield!");
                    return -2;
                }
                // The module must be reset before its version is queried. A successful reset
                // clears both stack config flags and is followed by a 200 ms pause.
                if (FieldbusIpcApi.CommModuleReset() == (short)ErrorCodeAPI.FieldbusNoError)
                {
                    FieldbusService.FFProtocolStackConfigFlag = false;
                    FieldbusService.PAProtocolStackConfigFlag = false;
                    System.Threading.Thread.Sleep(200);
                }
                else
                {
                    LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "FieldbusCommModuleReset Faield!");
                    return -3;
                }
                ret = FieldbusIpcApi.GetFieldbusVersionInfo(ref FFVersionInfo, ref PAVersionInfo);
                return ret;
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "GetFieldbusVersionInfo Exception:" + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// 获取文件数据
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="readDataLen"></param>
        /// <returns></returns>
        static private byte[] ReadFirmwareBytes(string strFilePath, int readDataLen)
        {
            try
            {
                // A readDataLen of 0 reads the whole file. A positive value reads at most that
                // many bytes, and fewer when the file is shorter, which is why callers check the
                // returned length.
                int readLen = 0;//当值为0时读取全部文件数据
                FileStream fileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fileStream);
                if (readDataLen == 0)
                {
                    readLen = (int)fileStream.Length;
                }
                else
                    readLen = readDataLen;
                byte[] data = br.ReadBytes(readLen);
                br.Close();
                fileStream.Close();
                fileStream.Dispose();
                return data;
            }
            catch (System.Exception ex)
            {
                // Any I/O failure, such as a missing file, is logged and gives null.
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "Read Firmware Data Exception:" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 现场总线固件更新
        /// filePath 文件名
        /// 返回0，更新成功
        /// </summary>
        /// <param name="portNum"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        static public short CommModuleFirmwareUpdate(byte portNum, string filePath)
        {
            short result = -1;
            FieldbusType updateType = FieldbusType.FOUNDATION_FIELDBUS;
            // Failure codes in order: -2 for no readable version text or text shorter than two
            // characters, -3 for an unknown type prefix, -4 for a file that is too short, -5 for
            // IPC creation, -6 for init and -7 for reset.
            string firmwareVersion = GetFieldbusFirmwareVersionInfo(filePath);
            if (firmwareVersion == null || firmwareVersion.Length < 2)
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "Read FilePath Firmware Failed!");
                return -2;
            }
            // The first two characters of the version text choose the bus type, and only "FF" and
            // "PA" are accepted.
            if (firmwareVersion.Substring(0, 2) == "FF")
            {
                updateType = FieldbusType.FOUNDATION_FIELDBUS;
            }
            else if (firmwareVersion.Substring(0, 2) == "PA")
            {
                updateType = FieldbusType.PROFIBUS_PA;
            }
            else
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "Firmware Type Information Error!");
                return -3;
            }
            byte[] readFileData = ReadFirmwareBytes(filePath, 0);
            // The file must hold at least the header and one full segment, 144 + 136 = 280 bytes.
            if (readFileData == null || readFileData.Length < FIRMWARE_HEADER_LEN + FIRMWARE_SEGMENT_LEN)
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "Read Firmware Length Error!");
                return -4;
            }
            if (FieldbusService.FieldbusClientIpcCreateProc() != 0)
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "FieldbusClientIpcCreateProc Faield!");
                return -5;
            }
            //不同的串口号需要重新初始化,且此时工程设置没有再初始化过串口
            if (portNum != FieldbusService.SerialPortNum && !FieldbusService.CommModuleInitFlag)
            {
                // The stored port is replaced only while the module has not been initialised; the
                // init call below uses portNum either way.
                FieldbusService.SerialPortNum = portNum;
            }
            if (!FieldbusService.FieldbusCommModuleInit(portNum))
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "FieldbusCommModuleInit Faield!");
                return -6;
            }
            // Same reset step as in GetFieldbusVersionInfo: both stack flags are cleared and there
            // is a 200 ms pause before the header is sent.
            if (FieldbusIpcApi.CommModuleReset() == (short)ErrorCodeAPI.FieldbusNoError)
            {
                FieldbusService.FFProtocolStackConfigFlag = false;
                FieldbusService.PAProtocolStackConfigFlag = false;
                System.Threading.Thread.Sleep(200);
            }
            else
            {
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "Fieldbus CommModuleReset Faield!");
                return -7;
            }
            byte[] firmwareHeader = new byte[FIRMWARE_HEADER_LEN];
            Array.Copy(readFileData, 0, firmwareHeader, 0, FIRMWARE_HEADER_LEN);
            //更新CommModule板卡固件头数据
            for (byte unRetry = 0; unRetry < 5; unRetry++)
            {
                // The header download is tried up to five times, and result keeps the code of the
                // last attempt.
                result = FieldbusIpcApi.CommModuleFirmwareInitDownload(updateType, firmwareHeader);
                if ((int)ErrorCodeAPI.FieldbusNoError == result)
                {
                    break;
                }
            }
            if ((int)ErrorCodeAPI.FieldbusNoError == result)
            {
                //更新CommModule板卡固件数据
                UInt32 dwPos = (UInt32)FIRMWARE_HEADER_LEN;
                // segLen is reduced only for the final partial segment.
                UInt16 segLen = FIRMWARE_SEGMENT_LEN;
                UInt32 segNo = 0;
                byte progress = 0;
                m_unProgress = 0;
                while (true)
                {
                    byte[] firmwareSegData = new byte[segLen];
                    Array.Copy(readFileData, dwPos, firmwareSegData, 0, segLen);
                    result = FieldbusIpcApi.CommModuleFirmwareDownload(segNo, firmwareSegData, segLen);
                    if ((int)ErrorCodeAPI.FieldbusNoError == result)
                    {
                        segNo++;
                        // Progress is the share of the file that lies before this segment. For
                        // example, dwPos 280 in a 466-byte file gives 28000 / 466 = 60.
                        // m_unProgress only rises during the loop.
                        progress = (byte)((dwPos * 100) / readFileData.Length);
                        if (progress > m_unProgress)
                        {
                            m_unProgress = progress;
                        }
                        dwPos += FIRMWARE_SEGMENT_LEN;
                        //如果剩余数据为0则退出循环
                        if (readFileData.Length < dwPos)
                        {
                            // Going past the end of the file undoes the last increment, so segNo
                            // ends as the index of the last segment sent, not the count. For a
                            // 466-byte file, segments at 144, 280 and 416 (50 bytes) are sent,
                            // dwPos reaches 552, and segNo ends at 2.
                            segNo = segNo - 1;
                            break;
                        }
                        //小于136字节
                        if (readFileData.Length - dwPos < FIRMWARE_SEGMENT_LEN)
                        {
                            // The final segment carries only the remaining bytes, for example 466
                            // - 416 = 50.
                            segLen = (UInt16)(readFileData.Length - dwPos);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                //根据上传的固件数据段判断是否全部发送成功
                if (segNo == (readFileData.Length - FIRMWARE_HEADER_LEN) / FIRMWARE_SEGMENT_LEN)
                {
                    // The download is ended only when segNo equals (length - 144) / 136 with
                    // integer division, which is 322 / 136 = 2 for the 466-byte file.
                    result = FieldbusIpcApi.CommModuleFirmwareTermDownload(segNo);
                    if ((UInt16)ErrorCodeAPI.FieldbusNoError == result)
                    {
                        progress = 100;
                        m_unProgress = progress;
                        // After the download ends successfully the module is reset again. The
                        // result of that reset is stored, but success is returned either way.
                        result = FieldbusIpcApi.CommModuleReset();
                        return (short)ErrorCodeAPI.FieldbusNoError;
                    }
                    else
                        LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "---Fieldbus Update Firmware TermDownload Failed!---");
                }
            }
            else
                LogHelper.WriteDebug(typeof(FieldbusFirmwareUpdate), "---Fieldbus Update Firmware Header Failed!---");
            // Otherwise the last API result is returned, which is the failing header, segment or
            // termination code.
            return result;
        }
        /// <summary>
        /// Returns the shared progress byte widened to short.
        /// </summary>
        static public short CommModuleGetFirmwareUpdateProgress()
        {
            return m_unProgress;
        }
        /// <summary>
        /// Lets callers overwrite the shared progress value, for example to set it back to 0 before
        /// a new update.
        /// </summary>
        static public void CommModuleSetFirmwareUpdateProgress(byte updateProgress)
        {
            m_unProgress = updateProgress;
        }
    }
}
