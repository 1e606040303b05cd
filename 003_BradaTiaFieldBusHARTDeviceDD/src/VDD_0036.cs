/*
 * Adapts a HART pressure transmitter so that each trim property setter sends one fixed command
 * with no data and turns any returned error into a HartException. The constructor also attaches a
 * handler for replies to command 0xC0.
 */
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
  public class VDD_0036 : HartPresureTransmitterDevice
  {
    public VDD_0036(Hart hart, UniqueIdentifier uniqIdentifier)
      : base(hart, uniqIdentifier)
    {
      // Registers the reply handler for 0xC0, the same command code that TrimRestore sends.
      this.SensorTrimCommandParsers[(byte)0xC0] = this.Command192_Parser;
    }

    public HartError Command192_Parser(HartFrame rcvFrame)
    {
      // Reports success for any reply without reading the frame.
      return HartError.NoError;
    }

    public override float LowTrimPoint
    {
      set
      {
        HartError error = this.SendCommand(0x83, null); // "Lower Sensor Trimming Point" command
        // A null result also counts as success; only a real error is thrown.
        if (!HartError.IsNullOrNoError(error)) throw new HartException(error);
      }
    }

    public override float HighTrimPoint
    {
      set
      {
        HartError error = this.SendCommand(0x82, null); // "Upper Sensor Trimming Point" command
        if (!HartError.IsNullOrNoError(error)) throw new HartException(error);
      }
    }

    public override byte TrimRestore
    {
      set
      {
        HartError error = this.SendCommand(0xC0, null); // "Restore Trimming Sensor" command
        // The byte written to this property is not part of the request.
        if (!HartError.IsNullOrNoError(error)) throw new HartException(error);
      }
    }
  }
}
