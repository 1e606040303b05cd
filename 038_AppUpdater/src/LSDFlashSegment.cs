/*
 * Holds one flash segment as a 16-bit address with a growable byte list of its data; neither
 * property checks its value.
 */
using System;
using System.Collections.Generic;

namespace App.Updater
{
    public class LSDFlashSegment
    {
        private UInt16 address = 0;
        /// <summary>
        /// 地址。
        /// </summary>
        public UInt16 Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Starts as an empty list rather than null, so bytes can be appended at once; the setter
        /// replaces it entirely.
        /// </summary>
        private List<byte> block = new List<byte>();
        /// <summary>
        /// 数据块。
        /// </summary>
        public List<byte> Block
        {
            get { return block; }
            set { block = value; }
        }
    }
}
