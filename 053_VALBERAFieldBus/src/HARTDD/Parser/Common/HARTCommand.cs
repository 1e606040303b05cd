using System;
using System.Collections.Generic;
using VALBERA.FieldBus.HART;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A HART command as a DD describes it: the parameters its request carries and those its
    /// reply sets, in frame order, and the response codes it may return.
    /// </summary>
    public class HARTCommand : ICommand
    {
        public HARTCommand(string name, ushort number, OperationTypes operation, LogicTypes logic)
        {
            Name = name;
            Number = number;
            Operation = operation;
            Logic = logic;
            Request = new List<DataItem>();
            Reply = new List<DataItem>();
            ResponseCodes = new List<ResponseCode>();
        }

        public string Name { get; private set; }

        public ushort Number { get; private set; }

        public OperationTypes Operation { get; private set; }

        public LogicTypes Logic { get; private set; }

        public List<DataItem> Request { get; private set; }

        public List<DataItem> Reply { get; private set; }

        public List<ResponseCode> ResponseCodes { get; private set; }

        /// <summary>The request's parameters' current values, as big-endian bytes one after the other.</summary>
        public byte[] GetRequestData()
        {
            List<byte> bytes = new List<byte>();
            foreach (DataItem item in Request)
            {
                byte[] value = item.Param.ToBigEndianBytes();
                if (value != null)
                    bytes.AddRange(value);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Sets the reply's parameters from the reply data in order and marks them Good; false
        /// when the data is shorter than the reply's parameters.
        /// </summary>
        public bool ParseReplyData(byte[] resDatas, int startIndex, int length)
        {
            if (resDatas == null)
                return Reply.Count == 0;
            int index = startIndex;
            int end = Math.Min(startIndex + length, resDatas.Length);
            foreach (DataItem item in Reply)
            {
                if (index + item.Param.ByteCount > end || item.Param.SetValue(resDatas, index) == 0)
                    return false;
                item.Param.Status = ParamStatus.Good;
                index += item.Param.ByteCount;
            }
            return true;
        }

        /// <summary>
        /// This command with copy in original's place among its request items, for writing a
        /// copy's value (see Param.Clone); the reply still sets the parameters the DD lists.
        /// </summary>
        internal virtual HARTCommand CloneFor(Param original, Param copy)
        {
            HARTCommand clone = (HARTCommand)MemberwiseClone();
            clone.Request = Request.ConvertAll(item => item.Param == original ? new DataItem(copy) : item);
            return clone;
        }

        public static HARTCommand FindHartCommand(List<HARTCommand> list, ushort number)
        {
            return list == null ? null : list.Find(c => c.Number == number);
        }

        public static HARTCommand FindHartCommand(List<HARTCommand> list, string name)
        {
            return list == null || name == null ? null : list.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
