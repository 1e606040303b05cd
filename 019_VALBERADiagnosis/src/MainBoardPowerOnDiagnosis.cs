/*
 * Runs the main-board power-on diagnosis. Each PowerOnDiagnosis call first refreshes a shared
 * MainBoardPowerOnLiveData snapshot from the hardware and services, builds the diagnosis item list
 * on the first call only, then executes every item in order. Each item's exceptions become
 * ExceptionManager adds when active, or removals by error code when inactive. The items are
 * closures that read the static _liveData when they execute, so RefreshLivedata has to run before
 * them. The SD card check writes a temp file, copies it to the card and back, and compares MD5
 * hashes after each copy.
 */
using System.Collections.Generic;
using VALBERA.Resources;

using SelreFen.Application.ExceptionV2;

using VALBERA.BGM111;
using VALBERA.Diagnosis.Type;

using System;
using System.Text;

using SelreFen.IO.Profile;

using VALBERA.Module.ADCurrent;
using System.IO;
using System.Security.Cryptography;
using VALBERA.Core;
using VALBERA.Diagnosis.MainBoard;

namespace VALBERA.Diagnosis
{
    /// <summary>
    /// 单板上电诊断
    /// </summary>
    public class MainBoardPowerOnDiagnosis
    {
        /// <summary>
        /// Static flag so InitialItems runs on the first PowerOnDiagnosis call and never again;
        /// host settings read while building the list are not re-read, so later setting changes do
        /// not add or remove items.
        /// </summary>
        private static bool _initialed = false;
        /// <summary>
        /// Items run in the order added: SD card, then Bluetooth, altitude board and ACM, each of
        /// the last three only when its host setting was enabled at first build.
        /// </summary>
        private static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();

        /// <summary>
        /// Created on demand by RefreshLivedata and overwritten field by field on every pass; the
        /// item closures and the public Livedata getter share this single instance.
        /// </summary>
        private static MainBoardPowerOnLiveData _liveData = null;
        public static MainBoardPowerOnLiveData Livedata
        {
            get
            {
                return _liveData;
            }
        }

        private static int _decimals = 3;

        private static int SHUTDOWN_POWER_LIMIT = 500;

        private static ushort _countDigitalSouce = 0;
        public static ushort CountDigitalSouce
        {
            get { return _countDigitalSouce; }
            set { _countDigitalSouce = value; }
        }

        private static ushort _countATMSensor = 0;
        public static ushort CountATMSensor
        {
            get { return _countATMSensor; }
            set { _countATMSensor = value; }
        }

        /// <summary>
        /// Counts consecutive passes in which the ACM module was offline; item 114 sets it back to
        /// 0 on the first online pass and uses it to delay raising the exception.
        /// </summary>
        private static ushort _countACMComm = 0;
        public static ushort CountACMComm
        {
            get { return _countACMComm; }
            set { _countACMComm = value; }
        }

        private static ushort _countEXTP_PWR = 0;
        public static ushort CountEXTP_PWR
        {
            get { return _countEXTP_PWR; }
            set { _countEXTP_PWR = value; }
        }

        private static ushort _countBackLightSource = 0;
        public static ushort CountBackLightSource
        {
            get { return _countBackLightSource; }
            set { _countBackLightSource = value; }
        }

        private static ushort _countExpertAC75V = 0;
        public static ushort CountExpertAC75V
        {
            get { return _countExpertAC75V; }
            set { _countExpertAC75V = value; }
        }

        private static ushort _countSystemSource = 0;
        public static ushort CountSystemSource
        {
            get { return _countSystemSource; }
            set { _countSystemSource = value; }
        }

        private static ushort _countSystem3V3 = 0;
        public static ushort CountSystem3V3
        {
            get { return _countSystem3V3; }
            set { _countSystem3V3 = value; }
        }

        private static ushort _countBatteryComm = 0;
        public static ushort CountBatteryComm
        {
            get { return _countBatteryComm; }
            set { _countBatteryComm = value; }
        }

        private static ushort _countBatteryLow = 0;
        public static ushort CountBatteryLow
        {
            get { return _countBatteryLow; }
            set { _countBatteryLow = value; }
        }
        /// <summary>
        /// 单板上电诊断
        /// </summary>
        public static void PowerOnDiagnosis()
        {
            //刷新诊断项原始数据
            RefreshLivedata();

            // Built after the first refresh, so _liveData is already populated when any item
            // closure first reads it.
            if (!_initialed)
            {
                _initialed = true;
                InitialItems();
            }

            // An exception thrown by any item or by ExceptionManager is swallowed here and ends
            // the pass, so items after the failing one are not run until the next call.
            try
            {
                foreach (IDiagnosisable item in _diagItems)
                {
                    //执行诊断
                    IDiagnosisResult result = item.Execute();

                    //根据诊断结果，决定是否添加或移除异常
                    if (result is SingleDiagnosisResult)
                    {
                        // Example: when the Bluetooth version is empty, item 101 returns an active
                        // exception and it is added; once a version appears, the inactive 101
                        // makes ExceptionManager remove that code.
                        SingleDiagnosisResult singleResult = result as SingleDiagnosisResult;
                        if (singleResult.Exception != null)
                        {
                            if (singleResult.Exception.Active)
                                ExceptionManager.Add(singleResult.Exception);
                            else
                                ExceptionManager.Remove(singleResult.Exception.ErrorCode);
                        }
                    }
                    else if (result is MultiDiagnosisResult)
                    {
                        MultiDiagnosisResult multiResult = result as MultiDiagnosisResult;
                        if (multiResult.Exceptions != null)
                        {
                            // Null entries in the list are skipped; each non-null entry is added
                            // or removed on its own, so one item can raise one code and clear
                            // another in the same pass.
                            foreach (TException exceptionItem in multiResult.Exceptions)
                            {
                                if (exceptionItem != null) 
                                {
                                    if (exceptionItem.Active)
                                        ExceptionManager.Add(exceptionItem);
                                    else
                                        ExceptionManager.Remove(exceptionItem.ErrorCode);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Each DiagnosisItem receives a board type, its error code, a number passed through
        /// unchanged, and a function that stores item.DiagResult and returns whether this pass
        /// succeeded. Entries built from a code and three empty strings are the form the item
        /// comments treat as clearing that code.
        /// </summary>
        private static void InitialItems()
        {
            //加入SD卡诊断项
            DiagnosisItem diagSDCardItem = new DiagnosisItem(BoardType.MainBoard, 102, 10000,
                (item) =>
            {
                // Three outcomes, with 102 and 103 never active together: card missing raises 102
                // and clears 103; card present but failing the read/write check clears 102 and
                // raises 103; card passing clears both.
                bool isSuccess = false;
                if (!_liveData.SdCardExist)
                {
                    isSuccess = false;
                    //SD卡不存在，存在异常1
                    item.DiagResult = new MultiDiagnosisResult(
                        new List<TException>()
                        {
                        new TException(102,RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception102"), "", ""),
                        new TException(103, "", "","")
                        }
                        );
                }
                else
                {
                    // SdCardNormal is only recomputed when the card exists, but this branch is
                    // reached only in that case, so the value read here is from the current pass.
                    isSuccess = _liveData.SdCardNormal;
                    if (!isSuccess)
                    {
                        //SD卡存在，但无法读写或者文件有丢失
                        item.DiagResult = new MultiDiagnosisResult(  
                            new List<TException>()
                            {
                        new TException(102,"", "", ""),
                        new TException(103,RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception103"), "", "")
                            }
                            );
                    }
                    else
                    {
                        //诊断成功，清除掉所有错误项
                        item.DiagResult = new MultiDiagnosisResult(
                                                new List<TException>()
                        {
                            new TException(102, "", "", ""),
                        new TException(103, "", "","")
                            }
                            );
                    }
                }
                return isSuccess;
            }
                );
            _diagItems.Add(diagSDCardItem);
            
            if (Core.Settings.VALBERAHost.BTEnable)
            {
                //加入蓝牙诊断项
                DiagnosisItem diagBluetoothItem = new DiagnosisItem(BoardType.MainBoard, 101, 10000,
                        (item) =>
                        {
                            // Success only requires a non-null, non-empty firmware version;
                            // RefreshLivedata forces an empty string when code 101 is faked, which
                            // makes this fail.
                            bool isSuccess = IsBluetoothNormal(_liveData.BleVersion);

                            if (!isSuccess)
                                item.DiagResult = new SingleDiagnosisResult(new TException(101, RunningDiagnosisManager.ProptAndLogOption, true, StringsManager.GetString("Exception101"), "", ""));
                            else
                                item.DiagResult = new SingleDiagnosisResult(new TException(101, "", "", ""));
                            return isSuccess;
                        }
                        );
                _diagItems.Add(diagBluetoothItem);
            }

            //如果支持海拔板更换，则加入诊断项
            if (Core.Settings.VALBERAHost.IsSupportPTypeChange)
            {
                //加入海拔板硬件诊断项
                DiagnosisItem diagBmp388Item = new DiagnosisItem(BoardType.MainBoard, 104, 10000,
                    (item) =>
                    {
                        // Absence of the chip raises 104 and clears 105 and 106, which depend on
                        // the chip. When the chip is present, 104 is cleared.
                        bool isSuccess = false;
                        // Bmp388Exist is forced false when code 105 is faked in RefreshLivedata,
                        // so faking 105 raises 104 here.
                        if (!_liveData.Bmp388Exist)
                        {
                            isSuccess = false;
                            //硬件不存在，存在异常1
                            item.DiagResult = new MultiDiagnosisResult(
                                new List<TException>()
                                {
                                new TException(104,RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception104"), "", ""),
                                new TException(105, "", "",""),
                                new TException(106, "", "","")
                                }
                                );
                        }
                        else
                        {
                            isSuccess = true;
                            // Only 104 is cleared on success; the states of 105 and 106 are left
                            // to whatever other code sets them.
                            item.DiagResult = new SingleDiagnosisResult(new TException(104, "", "", ""));
                        }
                        return isSuccess;
                    }
                        );
                _diagItems.Add(diagBmp388Item);
            }

            //如果支持ACM模块，则加入诊断项
            if (Core.Settings.VALBERAHost.ACMEnable)
            {
                //加入ACM模块通信诊断项
                DiagnosisItem diagAcmItem = new DiagnosisItem(BoardType.MainBoard, 114, 10000,
                    (item) =>
                    {
                        // The raise is delayed to absorb short dropouts, while the returned flag
                        // reflects only this pass.
                        bool isSuccess = _liveData.ACMModuleOnline;
                        if (!isSuccess)
                        {
                            // Incrementing stops once the count passes 3, so the ushort tops out
                            // at 4 and cannot wrap however long the module stays offline.
                            if (CountACMComm <= 3)
                                CountACMComm++;
                        }
                        else
                        {
                            CountACMComm = 0;
                        }
                        // Trace from 0: offline passes give counts 1, 2, 3; the third consecutive
                        // offline pass raises 114. One online pass resets to 0 and clears 114 on
                        // that same pass.
                        if (CountACMComm >= 3)
                        {
                            item.DiagResult = new SingleDiagnosisResult(new TException(114, RunningDiagnosisManager.ProptAndLogOption, true, StringsManager.GetString("Exception114"), "", ""));
                        }
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException(114, "", "", ""));
                        return isSuccess;
                    }
                        );
                _diagItems.Add(diagAcmItem);
            }            
        }

        /// <summary>
        /// 获取文件的MD5校验码
        /// </summary>
        /// <param name="path">文件的完整目录，包含文件名</param>
        /// <param name="eachReadLength">分块读取时每次读取的字节数</param>
        /// <returns>返回由32个16进制字符组成的校验码</returns>
        private static string GetMD5String(string path, int eachReadLength)
        {
            // Hashes the file in chunks so a large file need not fit in memory; the hash is
            // finalised only by TransformFinalBlock.
            MD5 md5 = new MD5CryptoServiceProvider();
            int bytesLengthRead = 0;//记录每次读取字节流的长度
            FileStream fs = File.Open(path, FileMode.Open);//打开文件
            if (eachReadLength < fs.Length)//判断文件大小是否大于每块的大小
            {
                byte[] buffer = new byte[eachReadLength];
                long offset = 0;
                // Trace with a 2.5 MB file and 1 MB chunks: the loop reads at offsets 0 and 1 MB,
                // stops at 2 MB because 2 MB exceeds 1.5 MB, and the remaining 0.5 MB goes to the
                // final block. For a file of exactly 2 MB the remainder is 0, and an empty final
                // block is valid.
                while (offset <= fs.Length - eachReadLength)//分块进行MD5运算
                {
                    byte[] outBuffer = new byte[buffer.Length];
                    bytesLengthRead = fs.Read(buffer, 0, eachReadLength);
                    md5.TransformBlock(buffer, 0, bytesLengthRead, outBuffer, 0);//MD5运算,多次运算，只是为了将最后一次md5运算结束
                    offset += bytesLengthRead;
                }                
                // Always smaller than eachReadLength once the loop exits, so the cast to int
                // cannot overflow.
                int lest = (int)(fs.Length - offset);//剩下的字节数
                bytesLengthRead = fs.Read(buffer, 0, lest);//将所剩字节读出到buffer
                md5.TransformFinalBlock(buffer, 0, bytesLengthRead);//计算md5运算的最后一轮数据
            }
            else//如果文件大小小于分块的大小
            {
                // Also taken when the file length equals the chunk size, and for an empty file,
                // where an empty final block still yields the MD5 of no data.
                byte[] buffer = new byte[fs.Length];
                int lest = (int)fs.Length;
                bytesLengthRead = fs.Read(buffer, 0, lest);//将所剩字节读出到buffer
                md5.TransformFinalBlock(buffer, 0, lest);//计算md5运算的最后一轮数据
            }
            // BitConverter gives uppercase pairs joined by dashes; removing them leaves 32
            // uppercase hex characters, so callers can compare hashes with ordinary string
            // equality.
            string result = BitConverter.ToString(md5.Hash).Replace("-", "");
            fs.Close();//关闭文件流
            return result;
        }

        /// <summary>
        /// 文件拷贝
        /// </summary>
        /// <param name="srcPath">源文件目录</param>
        /// <param name="destPath">目标文件目录</param>
        /// <param name="eachReadLength">分块读取时每次读取的字节数</param>
        private static void FileCopy(string srcPath, string destPath, int eachReadLength)
        {
            //源文件的字节流
            FileStream fsRead = new FileStream(srcPath, FileMode.Open, FileAccess.Read);
            // OpenOrCreate does not truncate an existing target file; IsSDCardNormal deletes each
            // destination before copying into it.
            FileStream fsWrite = null;
            try
            {
            //目标文件的字节流
            fsWrite = new FileStream(destPath, FileMode.OpenOrCreate, FileAccess.Write);
            int bytesLengthRead = 0;//记录每次读取字节流的长度
            if (eachReadLength < fsRead.Length)//判断文件大小是否大于每块的大小
            {
                byte[] buffer = new byte[eachReadLength];
                long offset = 0;
                // Uses the same chunking rule as GetMD5String: whole chunks while at least one
                // full chunk remains, then the remainder in one final write.
                while (offset <= fsRead.Length - eachReadLength)//分块进行读取
                {
                    bytesLengthRead = fsRead.Read(buffer, 0, eachReadLength);//读字节流
                    fsWrite.Write(buffer, 0, eachReadLength);//写字节流
                    fsWrite.Flush();//清空目标文件的流
                    // Keeps the write position in step with the read position, so every chunk
                    // lands at the same offset in the target as in the source.
                    fsWrite.Position = fsRead.Position;//设置源文件流的位置和目标文件流的位置相同
                    offset += bytesLengthRead;//已经处理了的长度
                }
                int lest = (int)(fsRead.Length - offset);//剩下的字节数
                bytesLengthRead = fsRead.Read(buffer, 0, lest);//将所剩字节读出到buffer
                fsWrite.Write(buffer, 0, lest);//将buffer中存储的字节写入到目标文件中
                fsWrite.Flush();//清空目标文件的流
            }
            else//如果文件大小小于分块的大小
            {
                byte[] buffer = new byte[fsRead.Length];
                fsRead.Read(buffer, 0, buffer.Length);
                fsWrite.Write(buffer, 0, buffer.Length);
                fsWrite.Flush();
            }
            }
            finally
            {
                // Both streams are closed even when a read or write throws; the exception still
                // reaches the caller, which IsSDCardNormal catches.
                fsRead.Close();//关闭源文件的字节流
                if (fsWrite != null) fsWrite.Close();//关闭目标文件的字节流
            }
        }

        /// <summary>
        /// Same rule as the Bluetooth check: any non-null, non-empty version string counts as
        /// normal.
        /// </summary>
        private static bool IsWifiNormal(string version)
        {
            return !string.IsNullOrEmpty(version);
        }

        private static bool IsBluetoothNormal(string SDKVersion)
        {
            return !string.IsNullOrEmpty(SDKVersion);
        }

        /// <summary>
        /// Round-trip check: write a temp file, hash it, copy it to the card and hash the copy,
        /// delete the original, copy it back from the card and hash again. The card passes only if
        /// both copies match; both files are deleted afterwards.
        /// </summary>
        private static bool IsSDCardNormal()
        {
            bool isSuccess = false;
            //SD卡存在（硬件存在层面）
            if (Directory.Exists(FilePath.SDCard))
            {
                //创建文件，可读可写
                string uuid = System.Guid.NewGuid().ToString();//获得GUID值
                // A fresh GUID name keeps this test file apart from any file left by an earlier
                // run, so the existence check normally passes and the file is created.
                string path = string.Format("{0}\\{1}.txt", @"\Temp",uuid);
                bool ret1 = false, ret2 = false;
                if (!File.Exists(path))
                {
                    FileStream fs1 = new FileStream(path, FileMode.Create);
                    string testText = "SDMemory测试";//写入到文件填入的值
                    // Encoded as UTF-16; the exact bytes do not matter, only that they survive
                    // both copies unchanged.
                    byte[] b = System.Text.Encoding.Unicode.GetBytes(testText);
                    fs1.Write(b, 0, b.Length);
                    fs1.Close();
                }

                //计算文件的MD5信息
                string md5_1 = GetMD5String(path, 1024 * 1024);

                //拷贝备份文件
                string bkFilePath = string.Format("{0}\\{1}", FilePath.SDCard , Path.GetFileName(path));
                // Removing a stale copy first matters because FileCopy opens the target without
                // truncating it.
                if (File.Exists(bkFilePath)) File.Delete(bkFilePath);
                try
                {
                    FileCopy(path,bkFilePath, 1024 * 1024);
                }
                catch 
                {
                    // A failed copy onto the card fails the whole check at once; the temp file is
                    // removed first so no test file is left behind.
                    ret1 = false;
                    if (File.Exists(path)) File.Delete(path);
                    return false;
                }
                
                //计算备份文件的MD5信息
                string md5_2 = GetMD5String(bkFilePath, 1024 * 1024);

                //判断MD5信息是否一样
                if (md5_1 != md5_2) ret1 = false;
                else
                    ret1 = true;
                //删除文件
                if (File.Exists(path)) File.Delete(path);//删除源文件

                //写SD卡，回拷文件
                try
                {
                    // Copying back after deleting the original means the card copy is the only
                    // source, so this step tests reading from the card.
                    FileCopy(bkFilePath, path, 1024 * 1024);
                }
                catch
                { 
                    ret2 = false;
                }
                
                //计算回拷文件的MD5信息
                md5_1 = GetMD5String(path, 1024 * 1024);
                //判断MD5信息是否一样
                if (md5_1 != md5_2) ret2 = false;
                    else
                        ret2 = true;
                if (File.Exists(path)) File.Delete(path);
                if (File.Exists(bkFilePath)) File.Delete(bkFilePath);
                // The result is true only when both comparisons matched: a mismatch on the way to
                // the card forces false, otherwise the result of the copy back decides.
                isSuccess = ret1 == false ? false : ret2;
            }
            return isSuccess;
        }

        /// <summary>
        /// Each field is read from its real source unless RunningDiagnosisManager.IsFake reports
        /// that its code is faked, in which case a failing value is stored; the codes are 101, 102,
        /// 103, 105, 106, 107 and 114.
        /// </summary>
        private static void RefreshLivedata()
        {
            if (_liveData == null)
                _liveData = new MainBoardPowerOnLiveData();

            _liveData.BleVersion = RunningDiagnosisManager.IsFake(101) ? "" : BLEService.Instance.FirmwareVersion;

            _liveData.SdCardExist = RunningDiagnosisManager.IsFake(102) ? false : Directory.Exists(FilePath.SDCard);

            // The SD round-trip runs on every pass while a card is present; when no card is
            // present, SdCardNormal keeps its previous value.
            if (_liveData.SdCardExist) _liveData.SdCardNormal = RunningDiagnosisManager.IsFake(103) ? false : IsSDCardNormal();
            
            // The chip counts as present whenever the driver reports a chip ID other than 0.
            _liveData.Bmp388Exist = RunningDiagnosisManager.IsFake(105) ? false : Core.Platform.BMP.BMP388Driver.ChipId != 0;//海拔板是否异常

            _liveData.Bmp388CaliExist = RunningDiagnosisManager.IsFake(106) ? false : Core.Platform.BMP.BMP388.CaliDataExist;//海拔板校准数据存在

            _liveData.Bmp388CaliNormal = RunningDiagnosisManager.IsFake(107) ? false : Core.Platform.BMP.BMP388.CaliDataNormal;//海拔板校准数据正常

            _liveData.ACMModuleOnline = RunningDiagnosisManager.IsFake(114) ? false : ADCurrent.Entity.IsOnline;//ACM模块通信正常

        }
    }
}
