/*
 * Describes one command by its request and reply data items, and converts between those items and
 * bytes in both directions.
 */
using System.Collections.Generic;
using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.FieldBus.HART
{
    public interface ICommand
    {
        string Name { get; }
        ushort Number { get; }
        OperationTypes Operation { get; }
        LogicTypes Logic { get; }
        List<DataItem> Request { get; }
        List<DataItem> Reply { get; }

        List<ResponseCode> ResponseCodes { get;}
        byte[] GetRequestData();

        /// <summary>
        /// Parses length bytes of resDatas starting at startIndex and returns whether parsing
        /// succeeded.
        /// </summary>
        bool ParseReplyData(byte[] resDatas, int startIndex, int length);

    }
}
