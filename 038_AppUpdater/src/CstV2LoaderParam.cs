/*
 * Carries the same twelve loader settings as CSTLoaderParam, with identical names, types and plain
 * get/set behaviour but no doc comments. It declares no base type and no conversion to or from
 * CSTLoaderParam, so values move between the two only by copying each property.
 */
using System;

namespace App.Updater
{
    /// <summary>
    /// With no constructor declared, the implicit default one leaves every field at zero.
    /// </summary>
    public class CstV2LoaderParam
    {
        private UInt16 _packageLength;

        public UInt16 PackageLength
        {
            get { return _packageLength; }
            set { _packageLength = value; }
        }
        /// <summary>
        /// Both response times are unsigned 16-bit, so at most 65535 ms, about 65.5 seconds, can be
        /// stored.
        /// </summary>
        private UInt16 _packageResponseTimeMilliSecond;

        public UInt16 PackageResponseTimeMilliSecond
        {
            get { return _packageResponseTimeMilliSecond; }
            set { _packageResponseTimeMilliSecond = value; }
        }
        private UInt16 _flashEraseResponseTimeMilliSecond;

        public UInt16 FlashEraseResponseTimeMilliSecond
        {
            get { return _flashEraseResponseTimeMilliSecond; }
            set { _flashEraseResponseTimeMilliSecond = value; }
        }
        /// <summary>
        /// Each region keeps its start address, length and offset into the BIN file as separate
        /// 32-bit values, and nothing checks that they agree.
        /// </summary>
        private UInt32 _interruptVectorTableStartAddress;

        public UInt32 InterruptVectorTableStartAddress
        {
            get { return _interruptVectorTableStartAddress; }
            set { _interruptVectorTableStartAddress = value; }
        }
        private UInt32 _interruptVectorTableLength;

        public UInt32 InterruptVectorTableLength
        {
            get { return _interruptVectorTableLength; }
            set { _interruptVectorTableLength = value; }
        }
        private UInt32 _interruptVectorTableOffset_bin;

        public UInt32 InterruptVectorTableOffset_bin
        {
            get { return _interruptVectorTableOffset_bin; }
            set { _interruptVectorTableOffset_bin = value; }
        }
        private UInt32 _innerFlashStartAddress;

        public UInt32 InnerFlashStartAddress
        {
            get { return _innerFlashStartAddress; }
            set { _innerFlashStartAddress = value; }
        }
        private UInt32 _innerFlashLength;

        public UInt32 InnerFlashLength
        {
            get { return _innerFlashLength; }
            set { _innerFlashLength = value; }
        }
        private UInt32 _innerFlashOffset_bin;

        public UInt32 InnerFlashOffset_bin
        {
            get { return _innerFlashOffset_bin; }
            set { _innerFlashOffset_bin = value; }
        }
        /// <summary>
        /// Setting these to zero gives the same state as never assigning them.
        /// </summary>
        private UInt32 _extFlashStartAddress;

        public UInt32 ExtFlashStartAddress
        {
            get { return _extFlashStartAddress; }
            set { _extFlashStartAddress = value; }
        }
        private UInt32 _extFlashLength;

        public UInt32 ExtFlashLength
        {
            get { return _extFlashLength; }
            set { _extFlashLength = value; }
        }
        private UInt32 _extFlashOffset_bin;

        public UInt32 ExtFlashOffset_bin
        {
            get { return _extFlashOffset_bin; }
            set { _extFlashOffset_bin = value; }
        }
    }
}
