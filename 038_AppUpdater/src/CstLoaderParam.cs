/*
 * Holds the settings for a CST loader as plain get/set properties. Packet length and two response
 * times are 16-bit values. Each of three regions (interrupt vector table, internal flash, external
 * flash) has a 32-bit start address, length and BIN-file offset. Every property reads and writes
 * its backing field directly, with no validation. Keeping a region's address, length and offset
 * consistent is left to the code that fills and reads the object.
 */
using System;

namespace App.Updater
{
    /// <summary>
    /// CST loader的參數
    /// </summary>
    public class CSTLoaderParam
    {
        /// <summary>
        /// The constructor sets nothing, so every value stays zero until a caller assigns it.
        /// </summary>
        public CSTLoaderParam()
        {
        }
        /// <summary>
        /// Packet length is unsigned 16-bit, so it ranges from 0 to 65535.
        /// </summary>
        private UInt16 _packageLength;

        /// <summary>
        /// 封包長度
        /// </summary>
        public UInt16 PackageLength
        {
            get { return _packageLength; }
            set { _packageLength = value; }
        }
        /// <summary>
        /// Assigning a wider integer needs an explicit cast, which wraps in an unchecked context:
        /// 70000 ms becomes 4464 ms, because the largest value this field can hold is 65535, about
        /// 65.5 seconds.
        /// </summary>
        private UInt16 _packageResponseTimeMilliSecond;

        /// <summary>
        /// 封包回應時間
        /// </summary>
        public UInt16 PackageResponseTimeMilliSecond
        {
            get { return _packageResponseTimeMilliSecond; }
            set { _packageResponseTimeMilliSecond = value; }
        }
        private UInt16 _flashEraseResponseTimeMilliSecond;

        /// <summary>
        /// flash抹除時間
        /// </summary>
        public UInt16 FlashEraseResponseTimeMilliSecond
        {
            get { return _flashEraseResponseTimeMilliSecond; }
            set { _flashEraseResponseTimeMilliSecond = value; }
        }
        /// <summary>
        /// The three regions use the same triple of start address, length and offset into the BIN
        /// file. No check ties them together: in unchecked UInt32 arithmetic, a start of 4294967040
        /// plus a length of 512 wraps to 256.
        /// </summary>
        private UInt32 _interruptVectorTableStartAddress;

        /// <summary>
        /// 中斷向量表起始位置
        /// </summary>
        public UInt32 InterruptVectorTableStartAddress
        {
            get { return _interruptVectorTableStartAddress; }
            set { _interruptVectorTableStartAddress = value; }
        }
        private UInt32 _interruptVectorTableLength;

        /// <summary>
        /// 中斷向量表長度
        /// </summary>
        public UInt32 InterruptVectorTableLength
        {
            get { return _interruptVectorTableLength; }
            set { _interruptVectorTableLength = value; }
        }
        private UInt32 _interruptVectorTableOffset_bin;

        /// <summary>
        /// 中斷向量表在BIN檔案裡的起始位置
        /// </summary>
        public UInt32 InterruptVectorTableOffset_bin
        {
            get { return _interruptVectorTableOffset_bin; }
            set { _interruptVectorTableOffset_bin = value; }
        }
        private UInt32 _innerFlashStartAddress;

        /// <summary>
        /// 內部Flash的起始位置
        /// </summary>
        public UInt32 InnerFlashStartAddress
        {
            get { return _innerFlashStartAddress; }
            set { _innerFlashStartAddress = value; }
        }
        private UInt32 _innerFlashLength;

        /// <summary>
        /// 內部Flash的長度
        /// </summary>
        public UInt32 InnerFlashLength
        {
            get { return _innerFlashLength; }
            set { _innerFlashLength = value; }
        }
        private UInt32 _innerFlashOffset_bin;

        /// <summary>
        /// 內部Flash在BIN檔案裡的起始位置
        /// </summary>
        public UInt32 InnerFlashOffset_bin
        {
            get { return _innerFlashOffset_bin; }
            set { _innerFlashOffset_bin = value; }
        }
        /// <summary>
        /// These are zero unless set, which is the same value an unused region would have, so a
        /// zero here does not by itself show whether the region was configured.
        /// </summary>
        private UInt32 _extFlashStartAddress;

        /// <summary>
        /// 外部Flash的起始位置
        /// </summary>
        public UInt32 ExtFlashStartAddress
        {
            get { return _extFlashStartAddress; }
            set { _extFlashStartAddress = value; }
        }
        private UInt32 _extFlashLength;

        /// <summary>
        /// 外部Flash的長度
        /// </summary>
        public UInt32 ExtFlashLength
        {
            get { return _extFlashLength; }
            set { _extFlashLength = value; }
        }
        private UInt32 _extFlashOffset_bin;

        /// <summary>
        /// 外部Flash在BIN檔案裡的起始位置
        /// </summary>
        public UInt32 ExtFlashOffset_bin
        {
            get { return _extFlashOffset_bin; }
            set { _extFlashOffset_bin = value; }
        }
    }
}
