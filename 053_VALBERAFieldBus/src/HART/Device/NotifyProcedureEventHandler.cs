/*
 * Reports how far a procedure has got, as an int percent.
 */
namespace VALBERA.FieldBus.HART.Device
{
    public delegate void NotifyProcedureEventHandler(int percent);
}
