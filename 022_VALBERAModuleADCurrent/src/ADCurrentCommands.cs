/*
 * Wraps each operation of the AD current meter module as an iCppiV2Telegram request. A method
 * builds a small byte block and sends it with a command code to the device at Address through the
 * inherited Dispatcher. It casts the reply to iCppiV2Telegram and reports success through
 * iCppiV2Telegram.IsStatusOk. Reads decode the reply Block with LiveData.Parse or the
 * CalibrationData and CalibrationDataFor2D converters. Writes first stamp the data's DataType from
 * the CalibrationRole and then serialize it. Only GetLiveData and the gear-taking
 * GetCalibrationDataAC catch exceptions; the rest let them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Cppi;
using SelreFen.Comm.Dispatcher;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using SelreFen.IO.Log;
using VALBERA.Module.Common;
using SelreFen.Conversion;
using VALBERA.Module.ChannelConfigs;

namespace VALBERA.Module.ADCurrent
{
    /// <summary>
    /// AD电流表命令类
    /// </summary>
    public class ADCurrentCommands : CppiCommands_V2
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="serialCommClient"></param>
        /// <param name="address"></param>
        public ADCurrentCommands(IComm serialCommClient, byte address)
            : base(serialCommClient, address)
        {
        }

        /// <summary>
        /// 设置测量类型
        /// </summary>
        /// <param name="acmType"></param>
        /// <param name="is50HzSuppression"></param>
        /// <returns></returns>
        public bool SetMeasureItem(VALBERA.Module.ChannelConfigs.ACMType acmType, bool is50HzSuppression)
        {
            // The request block is two bytes: the measure type as its enum value, then the
            // mains-frequency flag.
            List<byte> block = new List<byte>();
            block.Add((byte)acmType);
            block.Add((is50HzSuppression ? (byte)0 : (byte)1));//zero-50hz power supply; one-60Hz power supply

            // The reply is cast with as, so a reply of another telegram type becomes null before
            // the status check; this command uses policy values (100,100), unlike the other
            // commands.
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0x28, block.ToArray()), new iCppiV2Policy(100,100)) as iCppiV2Telegram;
            // Success depends only on the reported status; no reply payload is read for this
            // command.
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读测量值及附加实时量
        /// </summary>
        /// <param name="original"></param>
        /// <param name="liveData"></param>
        /// <returns></returns>
        public bool GetLiveData(bool original,out LiveData liveData)
        {
            // Any exception from building, sending or parsing is logged at debug level and turned
            // into a false result with a default LiveData instead of being rethrown.
            try
            {
                 //原始值：1为读取原始值，1以外读取校准后的值
                byte _original = (byte)(original ? 1 : 0);
                List<byte> block = new List<byte>();
                // The one-byte block asks for raw (1) or calibrated (0) readings; LiveData.Parse
                // then reads from the reply itself whether raw fields were returned.
                block.Add(_original);

                var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0x2A, block.ToArray()),
                    new iCppiV2Policy(500, 200)) as iCppiV2Telegram;
                if (iCppiV2Telegram.IsStatusOk(rt))
                {
                    // Parse's own result is returned, so an OK status with a too-short block still
                    // yields false.
                    return LiveData.Parse(rt.Block, out liveData);
                }
               
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(ADCurrentCommands), ex.Message + ex.StackTrace);
            }

            // Reached on a non-OK status or after a caught exception; the out parameter must be
            // assigned on this path, so a default LiveData is returned.
            liveData = new LiveData();
            return false;
        }


        /// <summary>
        /// 调零
        /// </summary>
        /// <param name="cancel"></param>
        /// <returns></returns>
        public bool Zero(bool cancel)
        {
          
            // cancel true sends 0 and cancel false sends 1 under command 0x2B.
            byte command = (byte)(cancel ? 0 : 1);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0x2B, new byte[] { command }),
                new iCppiV2Policy(500, 200)) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置校准量程序号
        /// </summary>
        /// <param name="rangeIndex"></param>
        /// <returns></returns>
        public bool SetRangeIndex(byte rangeIndex)
        {

            // No policy is passed here, so the single-argument Dispatcher.Execute overload is
            // used.
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0x2C, new byte[] { rangeIndex })) as iCppiV2Telegram;

            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                return true;
            }
            return false;
        }

        #region 直流电校准值
        /// <summary>
        /// 设置校准值(直流电)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetCalibrationDataDC(CalibrationRole role, CalibrationData data)
        {
            // DataType is written into the caller's object before serializing, so the object keeps
            // the role-specific type after the call; High maps to type C and any other role to U.
            data.DataType = (byte)((role == CalibrationRole.High) ? CalibrationTelegramType.C : CalibrationTelegramType.U);
            // DC write codes: 0x46 for High, 0x47 for every other role; the reads below pair them
            // with 0x48 and 0x49.
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x46 : 0x47);
            // ConvertToTelegram serializes data, including the DataType just set, as the request
            // block.
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, CalibrationData.ConvertToTelegram(data)), new iCppiV2Policy(500,1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;
          
            return false;
        }

        /// <summary>
        /// 读出校准值(直流电)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool GetCalibrationDataDC(CalibrationRole role, int itemID, out CalibrationData data)
        {
            // data is cleared first so it is null whenever false is returned.
            data = null;
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x48 : 0x49);
            List<byte> itemBlock = new List<byte>();
            // itemID is truncated to one byte, so 300 is sent as 44; only 0 to 255 reach the
            // device unchanged.
            itemBlock.Add((byte)itemID);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, itemBlock.ToArray()),
                new iCppiV2Policy(500, 1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                // The whole reply block is handed to ConvertToData; its length is not checked
                // here.
                data = CalibrationData.ConvertToData(rt.Block);
                return true;
            }
            return false;
        }
        #endregion

        #region 频率校准值
        /// <summary>
        /// 读出校准值(频率)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool GetCalibrationDataHz(CalibrationRole role, int itemID, out CalibrationData data)
        {
            data = null;
            // Frequency read codes: 0x42 for High, 0x43 otherwise; the request is the single item
            // byte, as in the DC read.
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x42 : 0x43);
            List<byte> itemBlock = new List<byte>();
            itemBlock.Add((byte)itemID);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, itemBlock.ToArray()),
                new iCppiV2Policy(500, 1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                data = CalibrationData.ConvertToData(rt.Block);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置校准值(频率)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetCalibrationDataHz(CalibrationRole role, CalibrationData data)
        {
            data.DataType = (byte)((role == CalibrationRole.High) ? CalibrationTelegramType.C : CalibrationTelegramType.U);
            // Frequency write codes: 0x40 for High, 0x41 otherwise; the policy's second value is
            // 2000 here against 1000 for the DC write.
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x40 : 0x41);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, CalibrationData.ConvertToTelegram(data)), new iCppiV2Policy(500, 2000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;

            return false;
        }
        #endregion

        #region 交流电校准值
        /// <summary>
        /// 设置校准值(交流电)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetCalibrationDataAC(CalibrationRole role, CalibrationDataFor2D data)
        {
            data.DataType = (byte)((role == CalibrationRole.High) ? CalibrationTelegramType.C : CalibrationTelegramType.U);
            // AC codes are not adjacent: writes use 0x4A for High and 0x44 otherwise, and the
            // reads use 0x4B and 0x45 the same way.
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x4A : 0x44);
            // Uses the single-value iCppiV2Policy(1000), as do both AC read overloads and the
            // gear-taking write.
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, CalibrationDataFor2D.ConvertToTelegramFor2D(data)), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;

            return false;
        }

        /// <summary>
        /// 设置校准值(交流电)(定制产品)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="gears">档位数量</param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetCalibrationDataAC(CalibrationRole role,byte gears, CalibrationDataFor2D data)
        {
            data.DataType = (byte)((role == CalibrationRole.High) ? CalibrationTelegramType.C : CalibrationTelegramType.U);
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x4A : 0x44);
            // The gear count is passed to ConvertToTelegramFor2D so the block is built for that
            // number of gears; codes and role handling match the other overload.
            var blocks = CalibrationDataFor2D.ConvertToTelegramFor2D(gears, data);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, blocks), new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;

            return false;
        }

        /// <summary>
        /// 读出校准值(交流电)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool GetCalibrationDataAC(CalibrationRole role, int itemID, out CalibrationDataFor2D data)
        {
            data = null;
            ushort code = (ushort)((role == CalibrationRole.High) ? 0x4B : 0x45);
            List<byte> itemBlock = new List<byte>();
            itemBlock.Add((byte)itemID);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, itemBlock.ToArray()),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                // Replies are decoded with ConvertToDataBy2DOld here, while the gear-taking
                // overload uses ConvertToDataBy2D; the decoder must match the layout the device
                // returns.
                data = CalibrationDataFor2D.ConvertToDataBy2DOld(rt.Block);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读出校准值(交流电)(定制产品)
        /// </summary>
        /// <param name="role"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool GetCalibrationDataAC(CalibrationRole role, int itemID,byte gears, out CalibrationDataFor2D data)
        {
            // null is assigned before the try so the out parameter is set even when an exception
            // is caught.
            data = null;
            try
            {
                ushort code = (ushort)((role == CalibrationRole.High) ? 0x4B : 0x45);
                List<byte> itemBlock = new List<byte>();
                // The single request byte carries gears.
                itemBlock.Add(gears);
                var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, itemBlock.ToArray()),
                    new iCppiV2Policy(1000)) as iCppiV2Telegram;
                if (iCppiV2Telegram.IsStatusOk(rt))
                {
                    data = CalibrationDataFor2D.ConvertToDataBy2D(rt.Block);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged at info level with only its stack trace, and the method
                // then returns false with data null.
                LogHelper.WriteInfo(typeof(ADCurrentCommands), ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        ///设置校准值(交流电) -传输矫正参数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetCalibrationDataACParam(CalibrationDataFor2D data)
        {
            // Parameter writes use type C and code 0x4C regardless of role.
            data.DataType = (byte)CalibrationTelegramType.C;
            ushort code = 0x4C;
            byte[] blocks ;
            // If the data cannot be converted, the method returns false without sending anything.
            if (!CalibrationDataFor2D.ConvertToTelegramForParam(data, out blocks))
                return false;
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, blocks), new iCppiV2Policy(500, 3000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;

            return false;
        }

        /// <summary>
        /// 读出校准值(交流电) -传输矫正参数
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool GetCalibrationDataACParam(int itemID, byte rangeType,out CalibrationDataFor2D data)
        {
            data = null;
            ushort code = 0x4D;
            List<byte> blocks = new List<byte>();
            // Two-byte request: the item number truncated to a byte, then rangeType.
            blocks.Add((byte)itemID);
            blocks.Add(rangeType);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, blocks.ToArray()),
                new iCppiV2Policy(500,1000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                data = CalibrationDataFor2D.ConvertToDataByParam(rt.Block);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置修正系数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetCalibrationCorrectDataAC(CalibrationDataFor2D data)
        {
            data.DataType = (byte)CalibrationTelegramType.C;
            ushort code = 0x4E;
            // Correction factors are written under 0x4E with type C and the same 2D serializer as
            // the plain AC write.
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, CalibrationDataFor2D.ConvertToTelegramFor2D(data)), new iCppiV2Policy(500,3000)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;

            return false;
        }

        /// <summary>
        /// 读取修正系数
        /// </summary>
        /// <param name="role"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool GetCalibrationCorrectDataAC(CalibrationRole role, int itemID, out CalibrationDataFor2D data)
        {
            data = null;
            // The code is fixed at 0x4F for every role; the reply uses the older 2D decoder, as in
            // the AC read without gears.
            ushort code = 0x4F;
            List<byte> blocks = new List<byte>();
            blocks.Add((byte)itemID);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, code, blocks.ToArray()),
                new iCppiV2Policy(500,1500)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                data = CalibrationDataFor2D.ConvertToDataBy2DOld(rt.Block);
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 还原出厂设置
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool RestoreCalibrationData(int itemID)
        {
            // The item number is sent as one byte under 0x50.
            List<byte> blocks = new List<byte>();
            blocks.Add((byte)itemID);
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0x50, blocks.ToArray()),
                new iCppiV2Policy(500,1000)) as iCppiV2Telegram;
            
            if (iCppiV2Telegram.IsStatusOk(rt))
                return true;
            return false;
        }

        /// <summary>
        /// Sends command 0x63 with no block and no policy, returning only whether the status was
        /// OK.
        /// </summary>
        public bool Update()
        {
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0x63)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                return true;
            }
            return false;
        }

        public string GetLoaderInfo()
        {
            var rt = Dispatcher.Execute(new iCppiV2Telegram(Address, 0xF0)) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(rt))
            {
                // The whole reply block is decoded as ASCII text.
                return Encoding.ASCII.GetString(rt.Block, 0, rt.Block.Length);
            }
          
            // A non-OK reply gives an empty string rather than null.
            return string.Empty;
        }
    }
}
