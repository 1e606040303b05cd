using ProtoBuf;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.DataInterface.XFerFunction
{
    /// <summary>
    /// A transfer function as stored: its kind and its input and output ranges.
    /// </summary>
    [ProtoContract]
    public class DIXferFunction
    {
        [ProtoMember(1)]
        public XferFunType FunType { get; set; }
        [ProtoMember(2)]
        public DITRange InputRange { get; set; }
        [ProtoMember(3)]
        public DITRange OutputRange { get; set; }

        public DIXferFunction()
        {
        }

        public DIXferFunction(TXferFunction function)
        {
            FunType = function.FunType;
            InputRange = function.InputRange;
            OutputRange = function.OutputRange;
        }

        public static implicit operator DIXferFunction(TXferFunction function)
        {
            return function == null ? null : new DIXferFunction(function);
        }

        public static implicit operator TXferFunction(DIXferFunction function)
        {
            if (function == null)
                return null;
            return new TStandardXferFunction(function.FunType, function.InputRange, function.OutputRange);
        }
    }
}
