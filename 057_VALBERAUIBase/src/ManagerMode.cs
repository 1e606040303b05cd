/*
 * Lists eight manager modes, Home (0) through AnologTransmitter (7).
 */
namespace VALBERA.UI.Base
{
    public enum ManagerMode
    {
        Home,
        Calibrator,
        Meter,
        DataLogger,
        Task,
        ChannelCalibration,
        HARTCommunicator,
        AnologTransmitter,

    }
}
